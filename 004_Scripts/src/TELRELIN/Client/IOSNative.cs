/*
 * Implements Native on iOS by calling functions linked into the app binary.
 * GetRedirectedUrlFragment passes its callback object, method and fragment keyword straight to the
 * native OpenUrl. VersionName is read from the native side, and ExecutableURL comes from the
 * game's string table.
 */
using System.Runtime.InteropServices;

using TELRELIN.Utilities;

namespace TELRELIN.Client
{
    public class IOSNative : Native
    {
        /// <summary>
        /// "__Internal" tells Unity to bind to symbols statically linked into the iOS player rather
        /// than to a separate library.
        /// </summary>
        [DllImport("__Internal", EntryPoint = "AskToBuy")]
        public static extern void AskToBuy(string pProductID, string pTarget, string pMethod);

        [DllImport("__Internal", EntryPoint = "RequestProduct")]
        public static extern void RequestProduct(string pTarget, string pMethod);

        [DllImport("__Internal", EntryPoint = "AskToConfirm")]
        public static extern void AskToConfirm(string TransactionID);

        [DllImport("__Internal", EntryPoint = "OpenUrl")]
        static extern void OpenUrl(string url, string pTarget, string pMethod, string pReceive);

        [DllImport("__Internal", EntryPoint = "GetVersionName")]
        static extern string GetVersionName();

        /// <summary>
        /// Internal, so instances can only be created inside this assembly.
        /// </summary>
        internal IOSNative()
        { }

        public override void GetRedirectedUrlFragment(string url, string callbackObjectName, string callbackMethodName, string fragmentKeyword)
        {
            OpenUrl(url, callbackObjectName, callbackMethodName, fragmentKeyword);
        }


        public override string ExecutableURL
        {
            get {
                return GameData._STRING_.GetString(249);
            }
        }

        public override string VersionName
        {
            get {
                return GetVersionName();
            }
        }

    }
}
