// Stand-in for the Java side of the Link SDK (the vendor's sign-in and billing, not rebuilt): its set-up, its log switch
// and the result codes its listeners are given (a Java enum: the wrappers read its name).
using System;

namespace com.solleren.link.common
{
	public static class SollerenLinkGlobal
	{
		/// <summary>The Link server's access settings: there is no Link server to reach, nothing is kept.</summary>
		public static void initialize(object activity, string linkAccessToken, string linkBaseUrl, string itemDisplayName, string base64PublicKey) { }
	}

	public enum SollerenLinkResult
	{
		SUCCESS, AVAILABLE, ERROR_LINKUSER_NOT_FOUND, ERROR_NOT_REGISTERED, ERROR_NO_NEED_TO_RESTORE, ERROR_GOOGLE_PURCHASE_FAILURE,
	}
}

namespace com.aiming.link.common
{
	public static class AimingLinkLogger
	{
		static bool s_DebugEnabled;

		public static void setDebugEnabled(bool enabled) { s_DebugEnabled = enabled; }
		public static bool isDebugEnabled() { return s_DebugEnabled; }
	}
}
