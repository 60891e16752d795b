/// <summary>
/// Authentication contract for linked accounts: AuthInitialize receives an access token, base URL,
/// display name and base64 public key, while token requests, account restore and email checks
/// report back through LinkAuth delegates.
/// </summary>
public interface LinkAuthWrapperBase
{
    void AuthInitialize(
            string linkAccessToken,
            string linkBaseUrl,
            string itemDisplayName,
            string base64PublicKey);

    string GetLinkAuthToken();

    void RequestLinkAuthToken(LinkAuth.OnGotLinkAuthToken onGotLinkAuthToken);

    void ClearLinkAuthToken();

    void BackupLinkAccount();

    void RestoreLinkAccount(LinkAuth.OnRestoreLinkAccountEndEvent onRestoreLinkAccountEndEvent);

    void IsEmailRegistered(LinkAuth.OnIsEmailRegisteredEndEvent onIsEmailRegisteredEndEvent);

    void DeleteLinkAccount();
}
