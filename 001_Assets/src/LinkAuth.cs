/// <summary>
/// Gives game code one static entry point for link-account operations and declares the callback
/// types they report through. Every method forwards to a single LinkAuthWrapperBase that impl()
/// creates as an AndroidLinkAuthWrapper on the first call and reuses afterwards. Methods that take
/// a callback wrap the caller's delegate in a lambda that invokes it with the same arguments, so
/// results are relayed exactly as the wrapper reports them.
/// </summary>
public class LinkAuth
{
    public delegate void OnGotLinkAuthToken(LinkErrorHandle.ResultCode resultCode, string linkAuthToken);
    public delegate void OnRestoreLinkAccountEndEvent(LinkErrorHandle.ResultCode resultCode, string linkAuthToken);
    public delegate void OnIsEmailRegisteredEndEvent(LinkErrorHandle.ResultCode resultCode, bool isRegistered, string email);

    private static LinkAuthWrapperBase m_impl = null;

    /// <summary>
    /// The wrapper is chosen in this one place. Any method may be called first, since creation
    /// happens on demand.
    /// </summary>
    private static LinkAuthWrapperBase impl()
    {
        if (null == m_impl) {
            m_impl = new AndroidLinkAuthWrapper();
        }
        return m_impl;
    }


    /// <summary>
    /// Link Systemの認証機能で使用する初期データを登録します.
    /// </summary>
    /// <param name="linkAccessToken">Link Account Service(LAS)へログインするための認証トークン</param>
    /// <param name="linkBaseUrl">接続するLink Account ServerのサーバURL</param>
    /// <param name="itemDisplayName">接続するサーバの表示名. null指定で開発用サーバのデフォルト値を使用</param>
    /// <param name="base64PublicKey">Store用ライセンスキー</param>
    public static void AuthInitialize(string linkAccessToken, string linkBaseUrl, string itemDisplayName, string base64PublicKey)
    {
        impl().AuthInitialize(linkAccessToken, linkBaseUrl, itemDisplayName, base64PublicKey);
    }

    /// <summary>
    /// Link Account Serviceから取得した認証トークンを取得します.
    /// </summary>
    /// <returns>Link Account Serviceから取得した認証トークン.未登録の場合はnull.</returns>
    public static string GetLinkAuthToken()
    {
        return impl().GetLinkAuthToken();
    }

    /// <summary>
    /// LAS認証トークンを新規で取得します.
    /// LAS認証トークンは、一度取得した場合には、LocalDBにキャッシュされます.
    /// 連続で取得しても、サーバ負荷はかかりません.
    /// 認証トークンを削除したい場合には、ClearLinkAuthToken()関数を使用してください.
    /// </summary>
    /// <param name="onGotLinkAuthToken">Link Account Service認証トークン取得時のコールバック.引数はLAサーバ認証トークンです.</param>
    public static void RequestLinkAuthToken(OnGotLinkAuthToken onGotLinkAuthToken)
    {
        // The caller's delegate is captured, not checked. Passing null does not fail here but
        // throws NullReferenceException when the wrapper delivers the result.
        impl().RequestLinkAuthToken((LinkErrorHandle.ResultCode resultCode, string linkAuthToken) =>
        {
            onGotLinkAuthToken.Invoke(resultCode, linkAuthToken);
        });
    }

    /// <summary>
    /// キャッシュされているLink Account Service認証トークンを削除します.
    /// </summary>
    public static void ClearLinkAuthToken()
    {
        impl().ClearLinkAuthToken();
    }

    /// <summary>
    /// アカウントのバックアップを行います.
    /// GCのLinkプロフィールとの関連付けが未処理の場合は、処理を行います.
    /// 本メソッド処理は成否の返却を行いません.
    /// </summary>
    public static void BackupLinkAccount()
    {
        impl().BackupLinkAccount();
    }

    /// <summary>
    /// ユーザに割り振られたリンクコードを元に、LinkユーザＩＤを変更する
    /// つまり、このメソッドによりユーザを復元する。
    /// </summary>
    /// <param name="onRestoreLinkAccountEndEvent">コールバックイベント関数。Link内部処理完了後に呼ばれます。</param>
    public static void RestoreLinkAccount(OnRestoreLinkAccountEndEvent onRestoreLinkAccountEndEvent)
    {
        impl().RestoreLinkAccount((reusltCode, linkAuthToken) =>
        {
            onRestoreLinkAccountEndEvent.Invoke(reusltCode, linkAuthToken);
        });
    }

    /// <summary>
    /// 現在ユーザに保有されているEmailが、Linkユーザ内で使用されているかをチェックする。
    /// </summary>
    /// <param name="onIsEmailRegisteredEndEvent">コールバックイベント関数。Link内部処理完了後に呼ばれます。</param>
    public static void IsEmailRegistered(OnIsEmailRegisteredEndEvent onIsEmailRegisteredEndEvent)
    {
        // Same pass-through as RestoreLinkAccount: the result code, flag and email are relayed
        // unchanged, and a null callback throws only at delivery.
        impl().IsEmailRegistered((LinkErrorHandle.ResultCode resultCode, bool isRegistered, string email) =>
        {
            onIsEmailRegisteredEndEvent(resultCode, isRegistered, email);
        });
    }

    /// <summary>
    /// リンクアカウントを削除します.
    /// サービスを停止する時に使用する想定の処理です.
    /// ゲーム中に使用する処理ではありません.
    /// </summary>
    public static void DeleteLinkAccount()
    {
        // Forwards unconditionally; what deletion does depends entirely on the wrapper created in
        // impl().
        impl().DeleteLinkAccount();
    }
}
