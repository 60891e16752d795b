// Stand-in: the device bridge of a desktop player (no store, no native browser); the iOS one is IOSNative.
using UnityEngine;

namespace TELRELIN.Client
{
    public class DesktopNative : Native
    {
        internal DesktopNative()
        { }

        public override string ExecutableURL
        {
            get { return GameData._STRING_.GetString(249); }
        }

        public override string VersionName
        {
            get { return typeof(DesktopNative).Assembly.GetName().Version.ToString(); }
        }

        public override void GetRedirectedUrlFragment(string url, string callbackObjectName, string callbackMethodName, string fragmentKeyword)
        {
            // Only opens the url; no fragment is ever sent to the callback object.
            Application.OpenURL(url);
        }
    }
}
