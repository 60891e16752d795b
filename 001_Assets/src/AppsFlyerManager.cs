/*
 * Configures the AppsFlyer SDK once at startup and logs the install attribution that it reports
 * back. Start runs as a coroutine. It keeps this object across scene loads, creates a separate
 * callbacks object, and registers the key, debug mode, ID and conversion-data receivers. After a
 * one-second wait it sets the currency and raises g_Ready for other code to poll.
 */
using UnityEngine;
using System;
using System.Collections;
using TELRELIN.Game.Client;
using TELRELIN;

public class AppsFlyerManager : MonoBehaviour
{
    private const string DEV_KEY = "YOUR_DEV_KEY";
    private const string APP_ID = "YOUR_APP_ID";
    private const string PACKAGE_NAME = "com.example.app";
    private const string GCM_PRJ_NUM = "YOUR_GCM_PROJECT_NUMBER";
    public static bool g_af_login = false;
    public static bool g_Ready = false;

    private bool tokenSent;

    IEnumerator Start()
    {
        DontDestroyOnLoad(this);
        new GameObject("AppsFlyerTrackerCallbacks").AddComponent<AppsFlyerTrackerCallbacks>();
        AppsFlyer.setAppsFlyerKey(DEV_KEY);
        AppsFlyer.setIsDebug(Debug.isDebugBuild);
        AppsFlyer.setAppID(PACKAGE_NAME);
        // The first string names the GameObject that receives the message, so the object created
        // above must keep that exact name.
        AppsFlyer.loadConversionData("AppsFlyerTrackerCallbacks", "onAppOpenAttribution", "onAppOpenAttributionFailure");
        AppsFlyer.loadConversionData("AppsFlyerManager", "didReceiveConversionData", "didReceiveConversionDataWithError");
        AppsFlyer.setGCMProjectNumber(GCM_PRJ_NUM);
        yield return new WaitForSeconds(1.0f);
        AppsFlyer.setCurrencyCode("JPY");        
        g_Ready = true;        
    }

    public void didReceiveConversionData(string conversionData)
    {        
        TELRELIN.Logger.Instance.Notice("AppsFlyerManager:: got conversion data = " + conversionData);
        // The classification is a plain substring test: any payload containing "Non" counts as
        // non-organic, and everything else counts as organic.
        bool bValue = conversionData.Contains("Non");
        TELRELIN.Logger.Instance.Notice(bValue ? "Non-Organic Install" : "Organic Install");
    }
    
    public void didReceiveConversionDataWithError(string error)
    {        
        TELRELIN.Logger.Instance.Notice("AppsFlyerManager:: got conversion data error = " + error);
    }
}
