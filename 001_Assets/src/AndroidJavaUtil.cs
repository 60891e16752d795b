/*
 * Static helpers that get Unity's current Android activity and build AndroidJavaClass handles for
 * the Java Link classes. Each call creates a new handle instead of reusing one.
 */
using UnityEngine;

class AndroidJavaUtil
{
    public static string JavaEnum2String(System.Object javaObject)
    {
        var javaEnumObj = javaObject as AndroidJavaObject;
        // The text is whatever the Java object's toString returns, so the conversion happens on
        // the Java side.
        return javaEnumObj.Call<string>("toString");
    }

    public static AndroidJavaObject CurrentActivity()
    {
        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        return currentActivity;
    }

    public static AndroidJavaClass LinkGlobal()
    {
        var c = new AndroidJavaClass("com.solleren.link.common.SollerenLinkGlobal");
        return c;
    }

    public static AndroidJavaClass LinkPurchase()
    {
        var c = new AndroidJavaClass("com.solleren.link.purchase.SollerenLinkPurchase");
        return c;
    }

    public static AndroidJavaClass LinkAuth()
    {
        var c = new AndroidJavaClass("com.solleren.link.auth.SollerenLinkAuth");
        return c;
    }
}
