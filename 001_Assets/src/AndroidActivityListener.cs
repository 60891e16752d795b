/*
 * Relays Android activity events to the Java LinkAuth and LinkPurchase classes, passing Unity's
 * current activity each time. Java calls these methods through a proxy, and each method only looks
 * up that activity and forwards the call.
 */
using UnityEngine;

public class AndroidActivityListener : AndroidJavaProxy
{
    /// <summary>
    /// The string names the Java interface this proxy implements.
    /// AndroidLinkAuthWrapper.AuthInitialize hands an instance to the activity's setListener.
    /// </summary>
    public AndroidActivityListener()
        : base(@"com.solleren.lapichro.MainActivityListener")
    { }

    public void onResume()
    {
        // Get CurrentActivity
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaUtil.LinkAuth().CallStatic("onResume", currentActivity);
    }

    public void onPause()
    {
        // Get CurrentActivity
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaUtil.LinkAuth().CallStatic("onPause", currentActivity);
    }

    public void onActivityResult(int requestCode, int resultCode, AndroidJavaObject data)
    {
        // Get CurrentActivity
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");

        // Do on LinkPurchase
        if (AndroidJavaUtil.LinkPurchase().CallStatic<bool>("onActivityResult", currentActivity, requestCode, resultCode, data))
            return;

        // Do on LinkAuth
        AndroidJavaUtil.LinkAuth().CallStatic("onActivityResult", currentActivity, requestCode, resultCode, data);
    }
}
