/*
 * Shows the refund request screen: Create replaces any previous window and stores the link token,
 * then Start checks that linking is enabled and a token exists, downloads the service-end message
 * and finally reveals and wires the apply button. Pressing it opens the refund page in the browser
 * with the token and quits the application.
 */
using System;
using System.Collections;
using UnityEngine;
using TELRELIN;
using GameData = TELRELIN.GameData;
using TELRELIN.Client;

/// <summary>
/// 払い戻し申請ウィンドウ
/// </summary>
public class RefundWnd:MonoBehaviour
{
    public static RefundWnd Instance { get; private set; }

    public UILabel Message;
    public GameObject ApplyButton;

    /// <summary>
    /// Kept out of Unity serialization; Create sets it right after loading, before Start reads it.
    /// </summary>
    [NonSerialized]
    string LinkToken;

    public static RefundWnd Create(string linkToken)
    {
        if (Instance != null)
        {
            Destroy(Instance.gameObject);
        }
        Instance = DataLoadManager.Instance.LoadUI<RefundWnd>("CalraRio/TitleWnd/RefundWnd");
        Instance.InitializeTransform(MainPanel.Instance.Foreground);
        Instance.LinkToken = linkToken;
        return Instance;
    }

    IEnumerator Start()
    {
		// Hiding the button's parent stops a request before the message has been shown.
		ApplyButton.transform.parent.gameObject.SetActive(false);

        if (!SingletonMonoBehaviour<FunctionOption>.Instance.EnableLink)
        {
            // Either failed check shows a dialog whose confirm quits, and removes this window.
            CommonAskWnd.CreateCommonAskWnd(GameData._STRING_.GetString(1067), "Refund function require enable link client.",
                                            () => { Native.Instance.Quit(); return true; }, null,
                                            "CalraRio/Common/CommonAskWnd");
            Destroy(this.gameObject);
            yield break;
        }
        else if (string.IsNullOrEmpty(LinkToken))
        {
            CommonAskWnd.CreateCommonAskWnd(GameData._STRING_.GetString(1067), "Refund function can't get link token.",
                                            () => { Native.Instance.Quit(); return true; }, null,
                                            "CalraRio/Common/CommonAskWnd");
            Destroy(this.gameObject);
            yield break;
        }

        yield return DownloadMessage();

		// Reached even when the download reported an error, since DownloadMessage only returns
		// early.
		ApplyButton.transform.parent.gameObject.SetActive(true);

        UIEventListener.Get(ApplyButton).onClick += HandleClickApplyButton;
    }

    private IEnumerator DownloadMessage()
    {
        // Placeholder until the first progress update; each frame then shows bytes received
        // against the total size.
        this.Message.text = GameData._STRING_.Format(682, "?", "?");
        
        var url = SingletonMonoBehaviour<UrlOption>.Instance.ServiceEndMessageUrl;
        if (string.IsNullOrEmpty(url))
        {
            this.Message.text = "(Error: ServiceEndMessageUrl not set.)";
            yield break;
        }
        url = Native.Instance.FilterUrl(url);
        var downloader = new WWW(url);
        while (!downloader.isDone)
        {
            this.Message.text = GameData._STRING_.Format(682, downloader.bytesDownloaded, downloader.size);
            yield return new WaitForEndOfFrame();
        }
        if (!string.IsNullOrEmpty(downloader.error))
        {
            this.Message.text = "(Error: " + downloader.error + ")";
            yield break;
        }
        
        this.Message.text = downloader.text;
    }

	void HandleClickApplyButton(GameObject go)
	{
        var url = SingletonMonoBehaviour<UrlOption>.Instance.RequestRefundUrl;
        if (string.IsNullOrEmpty(url)) {
            Debug.LogError("RequestRefundUrl not set.");
            return;
        }

        var builder = new UriBuilder(url);
        // Setting Query replaces any query already in the configured URL, leaving token as the
        // only parameter.
        builder.Query = string.Join("&", new[] {
            "token=" + this.LinkToken,
        });
        
        Application.OpenURL(builder.Uri.ToString());
        Native.Instance.Quit();
	}
}
