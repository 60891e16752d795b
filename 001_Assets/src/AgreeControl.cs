/*
 * Shows a downloaded EULA text with an agree checkbox and records the player's answer in
 * PlayerPrefs under a key built from the MD5 of that text, so each text version gets its own
 * answer. DownloadEula is a coroutine that fetches the text and assigns Content, whose setter
 * recomputes the hash. The Enter and Esc handlers wired in Awake then write 1 or 0 under
 * EulaPrefKey, hide the panel and raise OnClickAgree or OnClickEsc.
 */
using System;
using System.Collections;
using TELRELIN;
using TELRELIN.Client;
using TELRELIN.Game;
using TELRELIN.Utilities;
using UnityEngine;

public class AgreeControl : MonoBehaviour
{
	public UILabel AgreeLabel;  // Content.
	public UILabel PaginationLabel;

	public UIScrollBar m_ScrollBar;
	public GameObject m_EnterBtn;
	public GameObject m_EscBtn;
	public UISprite m_BtnSprite;
	public UISprite m_CheckTick;
	public UISprite m_CheckTickBackground;

	// 지금 보고 있는 화면 내용 md5 , 실제 화면에 보이는 내용 자체와는 무관하다.
	// 플레이어가 EULA 를 보고 동의하면,
	// 이 Player 는 이 시점의 버전을 본 것이며,
	// 따라서 각 버전에 대해 이 Player가 보았는지 구별할 수 있도록 함.
	private string _Content = "(no content)";
	private string _ContentMD5 = string.Empty;
	public string Content
	{
		get
		{
			return _Content;
		}
		set
		{
			_Content = value;
			// The placeholder text is never hashed, so before any text is loaded EulaPrefKey is
			// the prefix alone.
			_ContentMD5 = value == "(no content)"
				? string.Empty
				: Utility.CalcMD5String(System.Text.Encoding.UTF8.GetBytes(value));
		}
	}
	public string ContentMD5
	{
		get
		{
			return _ContentMD5;
		}
	}
	public string EulaPrefKey
	{
		get
		{
			return "AssentEULA:" + ContentMD5;
		}
	}

	public event Action<AgreeControl> OnClickAgree;
	public event Action<AgreeControl> OnClickEsc;

	private void Awake()
	{
		UIEventListener.Get(m_CheckTickBackground.gameObject).onClick
		+= (GameObject go) =>
		{
			m_CheckTick.enabled = !m_CheckTick.enabled;
			m_BtnSprite.color = m_CheckTick.enabled
				? Color.white
					: Color.gray;
		};
		// This handler is assigned with = rather than +=, so any handler already on this button is
		// replaced; the same holds for Esc below.
		UIEventListener.Get(m_EnterBtn).onClick
		= (GameObject go) =>
		{
			// Enter does nothing until the tick is shown, and the grey or white button colour only
			// signals this.
			if (m_CheckTick.enabled)
			{
				// save EULA key value
				PlayerPrefs.SetInt(EulaPrefKey, 1);
				gameObject.SetActive(false);
				if (OnClickAgree != null) { OnClickAgree(this); }
			}
		};
		// Esc stores 0, which overwrites an earlier agreement stored under the same text hash.
		UIEventListener.Get(m_EscBtn).onClick
		= (GameObject go) =>
		{
			// reset EULA key value
			PlayerPrefs.SetInt(EulaPrefKey, 0);
			gameObject.SetActive(false);
			if (OnClickEsc != null) { OnClickEsc(this); }
		};
	}

	private void Start()
	{
		m_BtnSprite.color = Color.gray;
	}

	public IEnumerator DownloadEula()
	{
		if (SingletonMonoBehaviour<UrlOption>.Instance.Eula == ServerEnvironment.None)
		{
			Logger.Instance.Warning("EULA Url set none");
			yield break;
		}
		var url 
		= SingletonMonoBehaviour<UrlOption>.Instance.EulaUrl;
		if (string.IsNullOrEmpty(url))
		{
			Logger.Instance.Warning("EULA Url is empty");
			yield break;
		}
		Logger.Instance.Debug(url.ToDebuggingString());
		url = Native.Instance.FilterUrl(url);
		var request = new WWW(url);
		yield return request;
		if (string.IsNullOrEmpty(request.error))
		{
			AgreeLabel.text = Content = request.text;
		} 
		else
		{
			// On failure the label keeps its old text, but Content, and so EulaPrefKey, now derive
			// from this error message.
			Content = string.Format("(download fail: {0})",
									request.error);
			Logger.Instance.Warning("Download EULA fail, "
									+ "URL: " + url);
		}   
	}
}
