using UnityEngine;


/// <summary>
/// Static entry point for Link setup and for log output through a Java logger class.
/// </summary>
public class LinkSystem
{
    private static AndroidJavaClass m_logger;

    /// <summary>
    /// Linkシステムを初期化します.
    /// サーバ通信時に使用するAPIヘッダ情報を指定します.
    /// </summary>
    /// <param name="linkAccessToken">
    /// 指定のゲームからアクセスして良いサーバであることを識別するためのアクセストークン. 
    /// デフォルト値を使用する場合は、指定不要.
    /// </param>
    /// <param name="linkBaseUrl">
    /// Linkシステムへのアクセスで利用するベースURL.
    /// SDKの設定値を使用する場合は、指定不要.
    /// </param>
    /// <param name="itemDisplayName">
    /// 通信を行うサーバの識別名称.
    /// </param>
    /// <param name="base64PublicKey">Store用ライセンスキー</param>
    public static void Initialize(
       string linkAccessToken = null,
       string linkBaseUrl = null,
       string itemDisplayName = null,
       string base64PublicKey = null
    )
    {
        // Every argument defaults to null and is forwarded unchanged.
        LinkSystemObject.Initialize(linkAccessToken, linkBaseUrl, itemDisplayName, base64PublicKey);
    }

    /// <summary>
    /// The Java class handle is created on first use and then kept for the life of the process.
    /// </summary>
    private static AndroidJavaClass logger()
    {
        if (null == m_logger) {
            m_logger = new AndroidJavaClass("com.aiming.link.common.AimingLinkLogger");
        }
        return m_logger;
    }

    /// <summary>
    /// ログファイルの書き出しを行うかを指定する。
    /// SDKのバージョン1.5からの関数追加となったので関数名はまだ整っていない。
    /// </summary>
    /// <param name="b">出力をする場合:true/出力しない場合:false</param>
    public static void SetDebugEnabled(bool b)
    {
        logger().CallStatic("setDebugEnabled", b);
    }

    /// <summary>
    /// ログファイルの書き出しを行うかのステータスを返却
    /// </summary>
    /// <returns>出力する場合:true/出力しない場合:false</returns>
    public static bool GetDebugEnabled()
    {
        return logger().CallStatic<bool>("isDebugEnabled");
    }

    /// <summary>
    /// ログファイルにログを出力する
    /// </summary>
    /// <param name="text">ログ本文</param>
    public static void Log(string text)
    {
        // The enabled flag is read from Java on every call, so a change made with SetDebugEnabled
        // applies to the next message. Each message gets the "[LINKLIB_Unity] " prefix.
        if (GetDebugEnabled()) {
            LinkNativeLog.show("[LINKLIB_Unity] " + text);
        }
    }
}
