// Stand-in for the AppsFlyer Unity SDK's AppsFlyerTrackerCallbacks: the object the SDK's native side sends
// its attribution results to. With no service behind the stand-in, nothing is sent to it.
using UnityEngine;

/// <summary>
/// Empty in this stub, unlike the SDK's class, which holds the methods that receive the
/// conversion-data results.
/// </summary>
public class AppsFlyerTrackerCallbacks : MonoBehaviour
{
}
