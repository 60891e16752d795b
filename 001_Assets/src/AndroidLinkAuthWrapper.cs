/*
 * Android implementation of LinkAuthWrapperBase that forwards each call to static methods of the
 * Java LinkAuth class, passing Unity's current activity first. AuthInitialize initializes the
 * global Java class with the caller's settings, then the auth class, and registers an
 * AndroidActivityListener so activity lifecycle and result events reach Java. The other methods
 * catch any exception from the bridge, log it through LinkSystem.Log and return normally, so
 * failures show only in the log. Asynchronous results come back through listener objects that are
 * built with the caller's delegate.
 */
using System;
using UnityEngine;

public class AndroidLinkAuthWrapper : LinkAuthWrapperBase
{
    public void AuthInitialize(string linkAccessToken, string linkBaseUrl, string itemDisplayName, string base64PublicKey)
    {
        // Initialize
        AndroidJavaUtil.LinkGlobal().CallStatic<AndroidJavaObject>("initialize",
            AndroidJavaUtil.CurrentActivity(),
            linkAccessToken,
            linkBaseUrl,
            itemDisplayName,
            base64PublicKey
        );

        // Enable engine
        AndroidJavaUtil.LinkAuth().CallStatic("initialize", AndroidJavaUtil.CurrentActivity());

        // Set listener
        AndroidJavaObject activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer")
            .GetStatic<AndroidJavaObject>("currentActivity");
        // setListener is called through AndroidJavaObject.Call on the activity itself, so the
        // activity's Java class has to provide that method.
        activity.Call("setListener", new AndroidActivityListener());
    }

    public string GetLinkAuthToken()
    {
        try
        {
            var ret = AndroidJavaUtil.LinkAuth().CallStatic<string>("getLinkAuthToken",
                AndroidJavaUtil.CurrentActivity());
            return ret;
        }
        catch (System.Exception ex)
        {
            LinkSystem.Log("Exception: " + ex.ToString());

            // On any exception the message is logged and null is returned instead of a token.
            return null;
        }
    }

    public void RequestLinkAuthToken(LinkAuth.OnGotLinkAuthToken onGotLinkAuthToken)
    {
        try
        {
            // The token arrives later through TokenListener, which holds onGotLinkAuthToken. If
            // this call throws, the delegate is never invoked.
            AndroidJavaUtil.LinkAuth().CallStatic("requestLinkAuthToken", AndroidJavaUtil.CurrentActivity(),
                new TokenListener(onGotLinkAuthToken));
        }
        catch (Exception ex)
        {
            LinkSystem.Log("Exception: " + ex.ToString());
        }
    }

    public void ClearLinkAuthToken()
    {
        try
        {
            // The token is cleared by storing an empty string in its place.
            AndroidJavaUtil.LinkAuth().CallStatic("setLinkAuthToken", AndroidJavaUtil.CurrentActivity(), string.Empty);
        }
        catch (Exception ex)
        {
            LinkSystem.Log("Exception: " + ex.ToString());
        }
    }

    public void BackupLinkAccount()
    {
        try
        {
            // BackupLinkAccountListener gets no caller delegate, so no result comes back to the
            // caller. DeleteLinkAccount below works the same way.
            AndroidJavaUtil.LinkAuth().CallStatic("backupLinkAccount", AndroidJavaUtil.CurrentActivity(),
                new BackupLinkAccountListener());
        }
        catch (Exception ex)
        {
            LinkSystem.Log("Exception: " + ex.ToString());
        }
    }

    public void RestoreLinkAccount(LinkAuth.OnRestoreLinkAccountEndEvent onRestoreLinkAccountEndEvent)
    {
        try
        {
            AndroidJavaUtil.LinkAuth().CallStatic("restoreLinkAccount", AndroidJavaUtil.CurrentActivity(),
                new RestoreLinkAccountListener(onRestoreLinkAccountEndEvent));
        }
        catch (Exception ex)
        {
            LinkSystem.Log("Exception: " + ex.ToString());
        }
    }

    public void IsEmailRegistered(LinkAuth.OnIsEmailRegisteredEndEvent onIsEmailRegisteredEndEvent)
    {
        try
        {
            AndroidJavaUtil.LinkAuth().CallStatic("isEmailRegistered", AndroidJavaUtil.CurrentActivity(),
                new IsEmailRegisteredListener(onIsEmailRegisteredEndEvent));
        }
        catch (Exception ex)
        {
            LinkSystem.Log("Exception: " + ex.ToString());
        }
    }

    public void DeleteLinkAccount()
    {
        try
        {
            AndroidJavaUtil.LinkAuth().CallStatic("deleteAccount", AndroidJavaUtil.CurrentActivity(),
                new DeleteAccountListener());
        }
        catch (System.Exception ex)
        {
            LinkSystem.Log("Exception: " + ex.ToString());
        }
    }
}
