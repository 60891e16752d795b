// Stand-in for the push-notification plugin of the phone builds: a desktop player gets no notify token.
using System.Collections;
using UnityEngine;

public class NotificationPlugin
{
    private static readonly NotificationPlugin instance = new NotificationPlugin();

    public static NotificationPlugin Instance
    {
        get { return instance; }
    }

    /// <summary>
    /// Asks the device for its notify token and hands it to target's method (string token) when it comes; none comes here.
    /// </summary>
    public IEnumerator GetNotifyTokenCo(MonoBehaviour target, string method)
    {
        // Ends at once, so the target's method is never called and no token ever arrives.
        yield break;
    }
}
