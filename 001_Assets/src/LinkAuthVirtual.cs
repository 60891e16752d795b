/*
 * Implements the auth wrapper without calling Java. A token request succeeds at once with a fixed
 * string, while the other operations only log or do nothing.
 */
using UnityEngine;
using ResultCode = LinkErrorHandle.ResultCode;

internal class VirtualLinkAuthWrapper : LinkAuthWrapperBase {
	public VirtualLinkAuthWrapper() {
	}

	public void AuthInitialize(string linkAccessToken, string linkBaseUrl, string itemDisplayName, string base64PublicKey) {
	}

	public string GetLinkAuthToken() {
		return "DUMMY_LAT";
	}

	public void RequestLinkAuthToken(LinkAuth.OnGotLinkAuthToken onGotLinkAuthToken) {
		if (onGotLinkAuthToken != null) {
			// The delegate runs synchronously, before RequestLinkAuthToken returns, rather than
			// later from a Java callback.
			onGotLinkAuthToken.Invoke(ResultCode.SUCCESS, "DUMMY_LAT");
		}
	}

	public void ClearLinkAuthToken() {
		LinkSystem.Log("Not implemented.");
	}

	public void BackupLinkAccount() {
		LinkSystem.Log("Not Implemented yet.");
	}

	public void RestoreLinkAccount(LinkAuth.OnRestoreLinkAccountEndEvent onRestoreLinkAccountEndEvent) {
		// The delegate is never invoked, so a caller waiting on it gets no answer.
		LinkSystem.Log("Not Implemented yet.");
	}

	public void IsEmailRegistered(LinkAuth.OnIsEmailRegisteredEndEvent onIsEmailRegisteredEndEvent) {
		LinkSystem.Log ("Not Implemented yet.");
	}

	public void DeleteLinkAccount () {
		LinkSystem.Log("Not implemented.");
	}
}
