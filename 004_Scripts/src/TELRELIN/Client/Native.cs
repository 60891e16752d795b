using System;
using UnityEngine;
using TELRELIN.Network.Protocols.Structure;

namespace TELRELIN.Client
{
    /// <summary>
    /// The bridge to the device the client runs on: one implementation per platform.
    /// </summary>
    public abstract class Native
    {
        private static Native instance;

        public static Native Instance
        {
            get
            {
                // Chosen once, on first use: iOS gets IOSNative, and every other platform, Android
                // included, gets DesktopNative.
                if (instance == null)
                {
                    if (Application.platform == RuntimePlatform.IPhonePlayer)
                        instance = new IOSNative();
                    else
                        instance = new DesktopNative();
                }
                return instance;
            }
        }

        /// <summary>
        /// Where the player gets the newest client.
        /// </summary>
        public abstract string ExecutableURL { get; }

        public abstract string VersionName { get; }

        public virtual string DeviceTypeName
        {
            get { return Application.platform.ToString(); }
        }

        /// <summary>
        /// Opens the url and hands the fragment named by fragmentKeyword of the page it redirects to
        /// to callbackMethodName of the object callbackObjectName.
        /// </summary>
        public abstract void GetRedirectedUrlFragment(string url, string callbackObjectName, string callbackMethodName, string fragmentKeyword);

        /// <summary>
        /// What the servers learn of this client at login.
        /// </summary>
        public ClientInfo ClientInfo
        {
            get
            {
                var info = new ClientInfo();
                // Only iOS and Android are named; any other platform reports None.
                info.ClientPlatform = Application.platform == RuntimePlatform.IPhonePlayer ? ClientPlatform.iOS
                    : Application.platform == RuntimePlatform.Android ? ClientPlatform.Android
                    : ClientPlatform.None;
                // The version string of the running operating system.
                info.PlatformVersion = Environment.OSVersion.VersionString;
                info.DeviceInfo = DeviceTypeName;
                return info;
            }
        }

        /// <summary>
        /// Bytes of memory the process uses.
        /// </summary>
        public long UsedMemorySize
        {
            // Physical memory mapped to the process, not only the managed heap.
            get { return Environment.WorkingSet; }
        }

        /// <summary>
        /// The url as this platform may open it.
        /// </summary>
        public virtual string FilterUrl(string url)
        {
            return url;
        }

        public void Quit()
        {
            Application.Quit();
        }

        /// <summary>
        /// Opens the page of the newest client and quits; true closes the asking dialog.
        /// </summary>
        public bool OpenExecutableURLThenExit()
        {
            // The page is opened before Quit so the request goes out while the app still runs.
            Application.OpenURL(ExecutableURL);
            Quit();
            // Always true, so the asking dialog always closes.
            return true;
        }
    }
}
