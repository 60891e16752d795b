// Stand-in for the AppsFlyer Unity SDK's AppsFlyer class (the attribution service is not reached from here):
// it keeps the settings the game hands it and writes each tracked event to the log, nothing is sent.
using System.Collections.Generic;
using UnityEngine;

public static class AppsFlyer
{
	public static string DevKey { get; private set; }
	public static string AppID { get; private set; }
	public static string CurrencyCode { get; private set; }
	public static string CustomerUserID { get; private set; }
	public static bool IsDebug { get; private set; }

	public static void setAppsFlyerKey(string key) { DevKey = key; }
	public static void setIsDebug(bool shouldEnable) { IsDebug = shouldEnable; }
	public static void setAppID(string appID) { AppID = appID; }
	public static void setGCMProjectNumber(string googleGCMNumber) { }
	public static void setCurrencyCode(string currencyCode) { CurrencyCode = currencyCode; }
	public static void setCustomerUserID(string customerUserID) { CustomerUserID = customerUserID; }

	// No install attribution comes back off the service, so the named callbacks are never called.
	public static void loadConversionData(string callbackObject, string callbackMethod, string callbackFailedMethod) { }

	public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
	{
		// This stub logs only while debug is on; the SDK tracks events either way.
		if (IsDebug)
			Debug.Log("AppsFlyer event " + eventName + " " + string.Join(",", eventValues));
	}
}
