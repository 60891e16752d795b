/*
 * Adapts callbacks from the Android auth library's Java listener interfaces to C# delegates. Each
 * class is an AndroidJavaProxy, and Unity routes every Java call to Invoke with the method name
 * and boxed arguments. Invoke dispatches on that name and casts arguments by position. It then
 * either forwards to a stored LinkAuth delegate or only logs. Java enum error codes pass through
 * AndroidJavaUtil.JavaEnum2String and LinkErrorHandle.getResultCode before they reach a delegate.
 * Names that match no branch are ignored, and Invoke returns null.
 */
using UnityEngine;
using ResultCode = LinkErrorHandle.ResultCode;

internal class TokenListener : AndroidJavaProxy {
	private LinkAuth.OnGotLinkAuthToken m_onGotLinkAuthToken;

	/// <summary>
	/// The base string names the Java interface this proxy implements, so it has to match the Java
	/// side exactly.
	/// </summary>
	public TokenListener(LinkAuth.OnGotLinkAuthToken onGotLinkAuthToken) : base("com.aiming.link.auth.AimingLinkAuth$LinkAuthTokenListener") {
		m_onGotLinkAuthToken = onGotLinkAuthToken;
	}

	public override AndroidJavaObject Invoke(
			string methodName,
			object[] javaArgs) {
		if ("onSuccess" == methodName) {
			onSuccess((string) javaArgs[0]);
		} else if ("onFailure" == methodName) {
			// javaArgs[0] is kept as an object because it arrives as a Java enum; onFailure
			// converts it to its name before mapping it.
			onFailure (javaArgs [0], (string)javaArgs [1]);
		}

		return null;
	}

	private void onSuccess(string linkAuthToken) {
		if (m_onGotLinkAuthToken != null) {
			m_onGotLinkAuthToken.Invoke (ResultCode.SUCCESS, linkAuthToken);
		}
	}

	private void onFailure(object errorCode, string details) {
		string errorCodeStr = AndroidJavaUtil.JavaEnum2String(errorCode);
		if (m_onGotLinkAuthToken != null) {
			ResultCode resultCode = LinkErrorHandle.getResultCode (errorCodeStr);
			// On failure the details string is passed in the token position, so the second
			// argument is a token only when the code is SUCCESS.
			m_onGotLinkAuthToken.Invoke(resultCode, details);
		}
	}
}

internal class BackupLinkAccountListener : AndroidJavaProxy {
	public BackupLinkAccountListener() : base("com.aiming.link.auth.AimingLinkAuth$BackupLinkAccountListener") {
	}

	public override AndroidJavaObject Invoke(
			string methodName,
			object[] javaArgs) {
		if ("onEndUi" == methodName) {
			onEndUi();
		}
		return null;
	}

	private void onEndUi() {
		LinkSystem.Log ("backup");
	}
}

internal class RestoreLinkAccountListener : AndroidJavaProxy {
	private LinkAuth.OnRestoreLinkAccountEndEvent m_onRestoreLinkAccountEndEvent;

	public RestoreLinkAccountListener(LinkAuth.OnRestoreLinkAccountEndEvent onRestoreLinkAccountEndEvent) : base("com.aiming.link.auth.AimingLinkAuth$RestoreLinkAccountListener") {
		m_onRestoreLinkAccountEndEvent = onRestoreLinkAccountEndEvent;
	}
	
	public override AndroidJavaObject Invoke(
		string methodName,
		object[] javaArgs) {
		if ("onEndUi" == methodName) {
			// The arguments arrive as a result enum followed by a token string.
			onEndUi(AndroidJavaUtil.JavaEnum2String((javaArgs[0])),(string)(javaArgs[1]));
		}
		return null;
	}
	
	private void onEndUi(string result,string linkAuthToken) {
		ResultCode resultCode = LinkErrorHandle.getResultCode (result);
		// The delegate is invoked without a null check, so the constructor must be given a
		// non-null delegate.
		m_onRestoreLinkAccountEndEvent.Invoke (resultCode,linkAuthToken);
	}
}
internal class IsEmailRegisteredListener : AndroidJavaProxy { 
	
	private LinkAuth.OnIsEmailRegisteredEndEvent m_onIsEmailRegistered;

	public IsEmailRegisteredListener(LinkAuth.OnIsEmailRegisteredEndEvent onIsEmailRegistered) : base("com.aiming.link.auth.AimingLinkAuth$IsEmailRegisteredListener") { 
		LinkSystem.Log ("IsEmailRegisteredListner");
		m_onIsEmailRegistered = onIsEmailRegistered;
	} 
	public override AndroidJavaObject Invoke(string methodName,object[] javaArgs) { 
		if ("onSuccess" == methodName) { 
			onSuccess((string)javaArgs[0]);
		} else if ("onFailure" == methodName) { 
			onFailure(javaArgs [0], (string)javaArgs [1]);
		} 

		return null; 
	} 
	
	private void onSuccess(string email){ 
		if (m_onIsEmailRegistered != null) {
			// Whether an email is registered is decided by whether Java returned an address: a
			// null or "" value gives (SUCCESS, false, ""), and "a@b" gives (SUCCESS, true, "a@b").
			if (email != null && email != string.Empty) {
				m_onIsEmailRegistered.Invoke (ResultCode.SUCCESS, true, email);
			} else {
				m_onIsEmailRegistered.Invoke (ResultCode.SUCCESS, false, string.Empty);
			}
		} 
	} 
	
	private void onFailure(object errorCode,string details){ 
		if (m_onIsEmailRegistered != null) { 
			string errorCodeStr = AndroidJavaUtil.JavaEnum2String(errorCode); 
			ResultCode resultCode = LinkErrorHandle.getResultCode (errorCodeStr); 
			// A failure always reports false with an empty email, and only the mapped code carries
			// the reason.
			m_onIsEmailRegistered.Invoke(resultCode, false, string.Empty); 
		} 
	} 

}
internal class DeleteAccountListener : AndroidJavaProxy {

	public DeleteAccountListener() : base("com.aiming.link.auth.AimingLinkAuth$DeleteAccountListener") {
	}

	public override AndroidJavaObject Invoke(
		string methodName,
		object[] javaArgs) {
		// Every callback name is logged before dispatch, including names that match no branch.
		LinkSystem.Log (methodName);
		if ("onSuccess" == methodName) {
			onSuccess();
		} else if ("onFailure" == methodName) {
			onFailure(javaArgs[0],(string)javaArgs[1]);
		}
		return null;
	}

	private void onSuccess() {
	}

	private void onFailure(object errorCode,string details){
		LinkSystem.Log (details);
	}

}
