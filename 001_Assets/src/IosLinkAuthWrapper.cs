/*
 * Bridges the link-account operations to native functions linked into the app under the
 * "__Internal" library name. Each request method stores the caller's callback in a static field
 * and then calls the native function, passing a static callback method. When native code answers,
 * that method turns the error string into a LinkErrorHandle.ResultCode through getResultCode and
 * invokes the stored callback. The fields are static and shared by all instances. A second request
 * of the same kind made before the first one answers therefore replaces the stored callback, and
 * the first answer goes to the newer caller.
 */
using System.Runtime.InteropServices;
using AOT;

public class IosLinkAuthWrapper : LinkAuthWrapperBase
{
    /// <summary>
    /// Holds the pending token callback between RequestLinkAuthToken and onNativeGotLinkAuthToken;
    /// one slot per operation, shared by every instance.
    /// </summary>
    private static LinkAuth.OnGotLinkAuthToken m_onGotLinkAuthToken;
    private static LinkAuth.OnRestoreLinkAccountEndEvent m_onRestoreLinkAccountEndEvent;
    private static LinkAuth.OnIsEmailRegisteredEndEvent m_onIsEmailRegisteredEndEvent;

    /// <summary>
    /// Native initialization takes three values; base64PublicKey is not forwarded.
    /// </summary>
    public void AuthInitialize(string linkAccessToken, string linkBaseUrl, string itemDisplayName, string base64PublicKey)
    {
        authInitialize(linkAccessToken, linkBaseUrl, itemDisplayName);
    }

    public string GetLinkAuthToken()
    {
        return getLinkAuthToken();
    }

    /// <summary>
    /// Clears the token by writing string.Empty through the native setter rather than through a
    /// separate delete call.
    /// </summary>
    public void ClearLinkAuthToken()
    {
        setLinkAuthToken(string.Empty);
    }

    public void RequestLinkAuthToken(LinkAuth.OnGotLinkAuthToken onGotLinkAuthToken)
    {
        m_onGotLinkAuthToken = onGotLinkAuthToken;
        // A static method is passed, not a lambda, because the MonoPInvokeCallback attribute on it
        // lets native code call back into managed code under ahead-of-time compilation.
        requestLinkAuthToken(onNativeGotLinkAuthToken);
    }

    public void BackupLinkAccount()
    {
        // No caller callback is kept, so the native result reaches only the log and callers cannot
        // learn whether the backup succeeded.
        backupLinkAccount(onNativeFinishedBackupLinkAccount);
    }

    public void RestoreLinkAccount(LinkAuth.OnRestoreLinkAccountEndEvent onRestoreLinkAccountEndEvent)
    {
        m_onRestoreLinkAccountEndEvent = onRestoreLinkAccountEndEvent;
        restoreLinkAccount(onNativeFinishedRestoreLinkAccount);
    }

    public void IsEmailRegistered(LinkAuth.OnIsEmailRegisteredEndEvent onIsEmailRegisteredEndEvent)
    {
        m_onIsEmailRegisteredEndEvent = onIsEmailRegisteredEndEvent;
        isEmailRegistered(onNativeFinishedIsEmailRegistered);
    }

    public void DeleteLinkAccount()
    {
        //not implement
    }


    [DllImport("__Internal")]
    private static extern void authInitialize(string linkAccessToken, string linkBaseUrl, string itemDisplayName);

    [DllImport("__Internal")]
    private static extern string getLinkAuthToken();

    [DllImport("__Internal")]
    private static extern void setLinkAuthToken(string linkAuthToken);

    [DllImport("__Internal")]
    private static extern void requestLinkAuthToken(OnNativeGotLinkAuthToken onNativeGotLinkAuthToken);

    [DllImport("__Internal")]
    private static extern void backupLinkAccount(OnNativeFinishedBackupLinkAccount onNativeFinishedBackupLinkAccount);

    [DllImport("__Internal")]
    private static extern void restoreLinkAccount(OnNativeFinishedRestoreLinkAccount onNativeFinishedRestoreLinkAccount);

    [DllImport("__Internal")]
    private static extern void isEmailRegistered(OnNativeFinishedIsEmailRegistered onNativeFinishedIsEmailRegistered);


    private delegate void OnNativeGotLinkAuthToken(string linkAuthToken, string error);

    [MonoPInvokeCallback(typeof(OnNativeGotLinkAuthToken))]
    private static void onNativeGotLinkAuthToken(string linkAuthToken, string errorCode)
    {
        // A null errorCode means success. Any other string is mapped: "NETWORK" becomes
        // ERROR_NETWORK, and an unlisted string becomes ERROR_UNKNOWN.
        LinkErrorHandle.ResultCode resultCode = null == errorCode ?
                                                LinkErrorHandle.ResultCode.SUCCESS :
                                                LinkErrorHandle.getResultCode(errorCode);
        m_onGotLinkAuthToken(resultCode, linkAuthToken);
    }



    private delegate void OnNativeFinishedBackupLinkAccount(string error);

    [MonoPInvokeCallback(typeof(OnNativeFinishedBackupLinkAccount))]
    private static void onNativeFinishedBackupLinkAccount(string error)
    {
        // Errors go to LinkSystem.Log, which writes only while debug output is enabled.
        if (null != error) {
            LinkSystem.Log("BackupLinkAccount: Error = " + error);
        }
    }



    private delegate void OnNativeFinishedRestoreLinkAccount(string linkAuthToken, string error);

    [MonoPInvokeCallback(typeof(OnNativeFinishedRestoreLinkAccount))]
    private static void onNativeFinishedRestoreLinkAccount(string linkAuthToken, string errorCode)
    {
        // Success needs both a token and no error. A null token with a null errorCode falls to the
        // else branch, where getResultCode(null) hits its default case and gives ERROR_UNKNOWN.
        if ((null != linkAuthToken) && (null == errorCode)) {
            m_onRestoreLinkAccountEndEvent(LinkErrorHandle.ResultCode.SUCCESS, linkAuthToken);
        }
        else {
            m_onRestoreLinkAccountEndEvent(LinkErrorHandle.getResultCode(errorCode), linkAuthToken);
        }
    }



    private delegate void OnNativeFinishedIsEmailRegistered(bool isRegistered, string email, string error);

    [MonoPInvokeCallback(typeof(OnNativeFinishedIsEmailRegistered))]
    private static void onNativeFinishedIsEmailRegistered(bool isRegistered, string email, string errorCode)
    {
        if (null == errorCode) {
            m_onIsEmailRegisteredEndEvent(LinkErrorHandle.ResultCode.SUCCESS, isRegistered, email);
        }
        else {
            // On failure the native isRegistered and email values are dropped, and false and null
            // are reported instead.
            m_onIsEmailRegisteredEndEvent(LinkErrorHandle.getResultCode(errorCode), false, null);
        }
    }
}
