/*
 * Runs the settings screen. Create loads the window prefab under the main panel, destroying any
 * earlier instance held in g_Instance, then calls InitData. InitData fills the display-limit
 * labels, sets ticks and sliders from current values, and wires each toggle to its handler. Local
 * display options are flipped in GamePrefs and mirrored on their tick objects; some handlers also
 * refresh StageWnd. Server-held character flags are not changed locally: SendReverseFlag posts a
 * reverse request, and RefreshTickArea redraws those ticks from PlayerParams flags. The bug-report
 * button opens a configured URL and appends environment details when its fragment contains
 * collect_env.
 */
using System;
using System.Linq;
using TELRELIN.Client;
using TELRELIN.Data;
using TELRELIN.Game;
using TELRELIN.Tasks;
using TELRELIN.NetworkTasks;
using TELRELIN.Network.Protocols;
using TELRELIN;
using GameData = TELRELIN.GameData;
using TELRELIN.GameData;
using UnityEngine;

/// <summary>
/// 設定オプション画面
/// </summary>
public class SetOptionWnd : BaseWnd
{
	/// <summary>
	/// Holds the window built by Create. Create destroys the previous one first, so this path keeps
	/// at most one instance.
	/// </summary>
	public static SetOptionWnd g_Instance;
	
	/// <summary>
	/// プレイヤー表示人数制限選択肢テキスト
	/// </summary>
	public UILabel[] m_PlayerLimitDisplayOptionButtonLabel = new UILabel[4];
	
	// プレイヤー表示人数制限選択肢ボタン
	public GameObject[] m_PlayerDisplayLimitButton = new GameObject[4];
	
	// プレイヤー表示人数制限選択肢ボタン背景
	public UISprite[] m_PlayerDisplayLimitButtonBG = new UISprite[4];
	
	// PlayerName表示ティック
	public GameObject m_ShowPlayerNameTick;
	
	// MobName表示ティック
	public GameObject m_ShowMobNameTick;
	
	// GainJobEXPMsg表示ティック
	public GameObject m_ShowJobEXPMsgTick;
	
	// ItemGetMsg表示ティック
	public GameObject m_ShowItemGetMsgTick;
	
	// ジャンプ表示ティック
	public GameObject m_ShowJumpTick;
	
	// エフェクト表示ティック
	public GameObject m_ShowEffectTick;
	
	// BroadCastMsg表示ティック
	public GameObject m_ShowBroadCastMsgTick;
	
	// 画面スリープティック
	public GameObject m_ScreenSleepTick;
	
	// アイテム情報表示ティック
	public GameObject m_ShowItemInfoTick;

	// パーティへグループ可ティック
	public GameObject m_EnableGroupInviteTick;

	// 友達へグループ可ティック
	public GameObject m_EnableFriendInviteTick;

	// ギルドへギルド加入可ティック
	public GameObject m_EnableGuildInviteTick;

	// PlayerName表示トグル
	public GameObject ShowPlayerNameToggle;
	
	// MobName表示トグル
	public GameObject ShowMobNameToggle;
	
	// GainJobEXP表示トグル
	public GameObject ShowJobEXPMsgToggle;
	
	// ItemGet表示トグル
	public GameObject ShowItemGetMsgToggle;
	
	// ジャンプ表示トグル
	public GameObject ShowJumpToggle;
	
	// エフェクト表示トグル
	public GameObject ShowEffectToggle;
	
	// BroadCastMsg表示トグル
	public GameObject ShowBroadCastMsgToggle;
	
	// 画面スリープトグル
	public GameObject ScreenSleepToggle;
	
	// アイテム情報表示トグル
	public GameObject ShowItemInfoToggle;
	
	// パーティへグループ可トグル
	public GameObject EnableGroupInviteToggle;
	
	// 友達へグループ可トグル
	public GameObject EnableFriendInviteToggle;
	
	// ギルドへギルド加入可トグル
	public GameObject EnableGuildInviteToggle;

	// ミュージックスライダー
	public UISlider m_MusicSlider;
	
	// サウンドスライダー
	public UISlider m_SoundSlider;

	#region Func Region

	/// <summary>
	/// 開始処理
	/// </summary>
	public void InitData()
	{
		// プレイヤー表示人数制限選択肢テキストの更新
		for (int i = 0; i < m_PlayerLimitDisplayOptionButtonLabel.Length && i < GamePrefs.PLAYER_LIMIT_DISPLAY_OPTION.Length; i++)
		{
			// Only as many labels as both arrays allow are filled. Each label formats one limit
			// value through text entry 5210.
			m_PlayerLimitDisplayOptionButtonLabel[i].text = GameData._STRING_.Format(5210,GamePrefs.PLAYER_LIMIT_DISPLAY_OPTION[i]);
		}

		RefreshTickArea();
		// This highlights the button at the saved index and writes that index back to GamePrefs.
		// The index must lie within the button array.
		ClickPlayerDisplayLimitButton(m_PlayerDisplayLimitButton[GamePrefs.PlayerDisplayLimitIndex]);

		m_SoundSlider.sliderValue = NGUITools.soundVolume;
		// The second AudioSource on the main game object is used as the music source. SetMusic
		// reads the same index, so the two must stay in step.
		AudioSource theAudioSource = SingletonMonoBehaviour<GameMainObject>.Instance.gameObject.GetComponents<AudioSource>()[1];
		m_MusicSlider.sliderValue = theAudioSource.volume;

		// RefreshTickArea does not set the mob-name tick, so it is set here.
		m_ShowMobNameTick.SetActive(GamePrefs.ShowMobName);
		// The broadcast toggle is hidden, but its click handler is still registered below.
		ShowBroadCastMsgToggle.SetActive(false);

		// イベント登録
		UIEventListener.Get(ShowPlayerNameToggle).onClick += ClickShowPlayerNameButton;
		// Handlers are appended with +=. A second InitData on the same instance would fire each
		// flip twice, cancelling it out. Create calls InitData once on each new window.
		UIEventListener.Get(ShowMobNameToggle).onClick += ClickShowMobNameButton;
		UIEventListener.Get(ShowJobEXPMsgToggle).onClick += ClickDisplayGainJobEXPMsg;
		UIEventListener.Get(ShowItemGetMsgToggle).onClick += ClickDisplayItemGetMsg;
		UIEventListener.Get(ShowJumpToggle).onClick += ClickShowJumpButton;
		UIEventListener.Get(ShowEffectToggle).onClick += ClickShowEffectButton;
		UIEventListener.Get(ShowBroadCastMsgToggle).onClick += ClickDisplayBoardcastMsg;
		UIEventListener.Get(ScreenSleepToggle).onClick += ClickScreenSleepButton;
		UIEventListener.Get(ShowItemInfoToggle).onClick += ClickShowItemInfo;
		UIEventListener.Get(EnableGroupInviteToggle).onClick += ClickEnableInviteGroup;
		UIEventListener.Get(EnableFriendInviteToggle).onClick += ClickEnableInviteFriend;
		UIEventListener.Get(EnableGuildInviteToggle).onClick += ClickEnableInviteGuild;
	}

	public void RefreshTickArea()
	{
		var character = PlayerParams.Instance;
		Action<GameObject, CharacterFlag> showTickArea = (GameObject obj, CharacterFlag flag)
			=>
		{
			// A tick shows the inverse of its flag: a set Hide or Disable flag means the option is
			// off, so the tick is hidden.
			obj.SetActive(!character.HasFlag(flag));
		};

		// The player-name, effect, jump, sleep and item-info ticks come from local GamePrefs. The
		// others come from character flags in PlayerParams.
		m_ShowPlayerNameTick.SetActive(GamePrefs.ShowPlayerName);
		showTickArea(m_ShowJobEXPMsgTick,		CharacterFlag.HideGetJobExpMessage);
		showTickArea(m_ShowItemGetMsgTick,		CharacterFlag.HideGetItemMessage);
		showTickArea(m_EnableGroupInviteTick,	CharacterFlag.DisableInviteGroup);
		showTickArea(m_EnableFriendInviteTick,	CharacterFlag.DisableInviteFriend);
		showTickArea(m_EnableGuildInviteTick,	CharacterFlag.DisableInviteGuild);
		m_ShowEffectTick.SetActive(GamePrefs.ShowEffect);
		m_ShowJumpTick.SetActive(GamePrefs.ShowJump);
		m_ScreenSleepTick.SetActive(GamePrefs.ScreenSleep);
		m_ShowItemInfoTick.SetActive(GamePrefs.ShowItemInfo);
	}

	#endregion Func Region

	#region Button_Controll

	/// <summary>
	/// SE音量
	/// </summary>
	public void SetSound()
	{
		// The slider value goes straight to the NGUI sound volume and, unlike music, is not
		// written to PlayerPrefs here.
		NGUITools.soundVolume = m_SoundSlider.sliderValue;
	}
	
	/// <summary>
	/// BGM音量
	/// </summary>
	public void SetMusic()
	{
		AudioSource theAudioSource = SingletonMonoBehaviour<GameMainObject>.Instance.gameObject.GetComponents<AudioSource>()[1];
		theAudioSource.volume = m_MusicSlider.sliderValue;
		// Stored under the BGMusic key so the music level persists in PlayerPrefs.
		PlayerPrefs.SetFloat("BGMusic", m_MusicSlider.sliderValue);
	}
	
	/// <summary>
	/// キャラ名表示ON/OFF
	/// </summary>
	/// <param name="obj">無関係</param>
	public void ClickShowPlayerNameButton(GameObject obj)
	{
		// The preference is flipped first, then the tick mirrors the new value, so the two cannot
		// drift apart.
		GamePrefs.ShowPlayerName = !GamePrefs.ShowPlayerName;
	    m_ShowPlayerNameTick.SetActive(GamePrefs.ShowPlayerName);

	    //すでに生成済みのキャラクターがいないか探し、表示ON/OFFを変更
        if (StageWnd.Instance != null)
        {
            // Characters already on stage are updated at once. With no stage open, only the
            // preference changes.
            StageWnd.Instance.PlayerNameDisplayControl();
        }
	}
	
	/// <summary>
	/// モブ名表示ON/OFF
	/// </summary>
	/// <param name="obj">無関係</param>
	public void ClickShowMobNameButton(GameObject obj)
	{
		GamePrefs.ShowMobName = !GamePrefs.ShowMobName;
		m_ShowMobNameTick.SetActive(GamePrefs.ShowMobName);

        //すでに生成済みのキャラクターがいないか探し、表示ON/OFFを変更
        if (StageWnd.Instance != null)
        {
            StageWnd.Instance.MobNameDisplayControl();
        }
	}
	
	/// <summary>
	/// 画面スリープON/OFF
	/// </summary>
	/// <param name="obj">無関係</param>
	public void ClickScreenSleepButton(GameObject obj)
	{
		GamePrefs.ScreenSleep = !GamePrefs.ScreenSleep;
		m_ScreenSleepTick.SetActive(GamePrefs.ScreenSleep);

		// When sleep is allowed, the device's own timeout applies; otherwise the screen is kept
		// on.
		Screen.sleepTimeout = GamePrefs.ScreenSleep ? SleepTimeout.SystemSetting : SleepTimeout.NeverSleep;
	}
	
	/// <summary>
	/// エフェクト表示ON/OFF
	/// </summary>
	/// <param name="obj">無関係</param>
	public void ClickShowEffectButton(GameObject obj)
	{
		GamePrefs.ShowEffect = !GamePrefs.ShowEffect;
		m_ShowEffectTick.SetActive(GamePrefs.ShowEffect);

        //すでに生成済みのキャラクターがいないか探し、表示ON/OFFを変更
        if (StageWnd.Instance != null)
        {
            StageWnd.Instance.EffectDisplayControl();
        }
	}
	
	/// <summary>
	/// ジャンプ表示ON/OFF
	/// </summary>
	/// <param name="obj">無関係</param>
	public void ClickShowJumpButton(GameObject obj)
	{
		GamePrefs.ShowJump = !GamePrefs.ShowJump;
		m_ShowJumpTick.SetActive(GamePrefs.ShowJump);
	}
	
	/// <summary>
	/// プレイヤー表示人数制限選択肢変更
	/// </summary>
	public void ClickPlayerDisplayLimitButton(GameObject obj)
	{
		for (int i=0;i<m_PlayerDisplayLimitButton.Length;i++)
		{
			// Buttons are matched by world position, not by reference. If several share a
			// position, the highest matching index is the one stored.
			if (m_PlayerDisplayLimitButton[i].transform.position == obj.transform.position)
			{
				m_PlayerDisplayLimitButtonBG[i].spriteName = "Button0011";
				GamePrefs.PlayerDisplayLimitIndex = i;
			}
			else
			{
				m_PlayerDisplayLimitButtonBG[i].spriteName = "Button0010";
			}
		}
	}
	
	/// <summary>
	/// 経験値獲得のメッセージ表示ON/OFF
	/// </summary>
	/// <param name="obj">無関係</param>
	public void ClickDisplayGainJobEXPMsg(GameObject obj)
	{
		// The tick is not changed here. It follows the flag only when RefreshTickArea runs again.
		SendReverseFlag(CharacterFlag.HideGetJobExpMessage);
		
		//表示中なら表示の更新をかける
		if (MainChat.g_Instance.ChatTypeNow == CHAT.TYPE.WORLD)
		{
			// The chat is redrawn only when the world tab is the one showing.
			MainChat.g_Instance.UpdateDisplay();
		}
	}

	/// <summary>
	/// アイテム取得メッセージ表示ON/OFF
	/// </summary>
	/// <param name="obj">無関係</param>
	public void ClickDisplayItemGetMsg(GameObject obj)
	{
		SendReverseFlag(CharacterFlag.HideGetItemMessage);

		//表示中なら表示の更新をかける
		if (MainChat.g_Instance.ChatTypeNow == CHAT.TYPE.WORLD)
		{
			MainChat.g_Instance.UpdateDisplay();
		}
	}

	/// <summary>
	/// システムメッセージの表示ＯＮ／ＯＦＦ（現在未使用です。メッセージウィンドウから該当ボタンが削除）
	/// </summary>
	/// <param name="obj">無関係</param>
	public void ClickDisplayBoardcastMsg(GameObject obj)
    {
		SendReverseFlag(CharacterFlag.HideBroadcaseMessage);
	}

	/// <summary>
	/// パーティへのグループ招待ＯＮ／ＯＦＦ
	/// </summary>
	/// <param name="obj">無関係</param>
	public void ClickEnableInviteGroup(GameObject obj)
	{
		SendReverseFlag(CharacterFlag.DisableInviteGroup);
	}

	/// <summary>
	///　友達からのグループ招待ＯＮ／ＯＦＦ
	/// </summary>
	/// <param name="obj">無関係</param>
	public void ClickEnableInviteFriend(GameObject obj)
	{
		SendReverseFlag(CharacterFlag.DisableInviteFriend);
	}

	/// <summary>
	///　ギルドからのギルド招待ＯＮ／ＯＦＦ
	/// </summary>
	/// <param name="obj">無関係</param>
	public void ClickEnableInviteGuild(GameObject obj)
	{
		SendReverseFlag(CharacterFlag.DisableInviteGuild);
	}

	/// <summary>
	///　フラグの反転をサーバに送信
	/// </summary>
	/// <param name="flag">反転するフラグ</param>
	private void SendReverseFlag(CharacterFlag flag)
	{
		// With add and del both zero, the request carries only the flag to reverse, so the client
		// never needs to know its current value.
		C2M_ModifyCharacterFlag packet = new C2M_ModifyCharacterFlag();
		packet.add = 0;
		packet.del = 0;
		packet.Reverse = flag;
		NetworkTask.PostPacket(packet);
	}

	/// <summary>
	/// アイテム情報表示ON/OFF
	/// </summary>
	/// <param name="obj">無関係</param>
	public void ClickShowItemInfo(GameObject obj)
	{
		GamePrefs.ShowItemInfo = !GamePrefs.ShowItemInfo;
		m_ShowItemInfoTick.SetActive(GamePrefs.ShowItemInfo);
	}

	/// <summary>
	/// チャンネル変更ボタンイベント
	/// </summary>
	public void ClickChannelChange()
	{
	}
	#endregion Button_Controll

	#region switchWebViewS
	/// <summary>
	/// エラー報告
	/// </summary>
	public static string CollectEnvironmentToQueryString(string originalUrl)
	{
		// Null or empty input yields an empty string instead of a URL.
		if (string.IsNullOrEmpty(originalUrl))
		{
			return string.Empty;
		}

		UriBuilder uriBuilder;
		try
		{
			// UriBuilder throws on malformed input. That case is logged and also returns an empty
			// string.
			uriBuilder = new UriBuilder(originalUrl);
		}
		catch (Exception e)
		{
			Logger.Instance.Warning("original not valid uri: " + e);
			return string.Empty;
		}

		string worldName = "";
		if (TitleControll.SelectedConnection != null)
		{
			worldName = TitleControll.SelectedConnection.pName;
		}

		PlayerParams pp = PlayerParams.Instance;
		// UriBuilder.Query includes its leading '?', so an existing query is kept and world is
		// appended after '&'; otherwise the string starts with '?world='. Either way the first
		// character is '?', and it is cut off before assigning back, because the Query setter adds
		// its own. For example, ?a=1 becomes a=1&world=W&invite_id=… before assignment.
		string builder =
			(string.IsNullOrEmpty(uriBuilder.Query) ? "?world=" : uriBuilder.Query + "&world=") +
				WWW.EscapeURL(worldName);

		// ゲーム固有情報も付加する
		builder += "&invite_id=" + pp.m_pInviteId;
		// Text that can hold arbitrary characters is URL-escaped; invite_id is appended as is.
		builder += "&user_name=" + WWW.EscapeURL(pp.m_pName);
		builder += "&app=" + WWW.EscapeURL(Native.Instance.VersionName);
		// The constant is written as eight uppercase hex digits after 0x.
		builder += "&protocol=0x" + 497452007u.ToString("X8");
		builder += "&os=" + WWW.EscapeURL(SystemInfo.operatingSystem);
		builder += "&device=" + WWW.EscapeURL(Native.Instance.DeviceTypeName);

		// 先頭の文字はいらない
		uriBuilder.Query = builder.Substring(1);

		// The fragment is kept, so #collect_env remains at the end of the returned URL.
		return uriBuilder.ToString();
	}

	/// <summary>
	/// 開く
	/// </summary>
	public void ClickErrorReport()
	{
		// When no bug-report environment is configured, the button only logs a warning.
		if (UrlOption.Instance.BugReport == ServerEnvironment.None)
		{
			Debug.LogWarning("break ClickErrorReport with UrlOption.BugReport not set");
			return;
		}
		
		string bugReportUrl = UrlOption.Instance.BugReportUrl;

		//----------
		// 専用のパスの＃がついてたら、環境情報を付ける
		// 例 : http://bugreport.example/bug_report.xhtml#collect_env
		// このオプションつけた状態&や#が必要な場合(すでにクエリがある場合)は　#collect_env&query
		//　　　　　　　　　　　　　　　　　　　　　　　　      　#collect_env&query#
		//----------

		try
		{
			Uri uri = new Uri(bugReportUrl);
			string fragment = uri.Fragment ?? String.Empty;
			// Splitting on both '#' and '&' lets collect_env match anywhere in the fragment. For
			// #collect_env&query the pieces are '', 'collect_env' and 'query'.
			var fragments = fragment.Split('#','&');
			if (fragments.Any(f => f == "collect_env"))
			{
				bugReportUrl = CollectEnvironmentToQueryString(bugReportUrl);
			}
		}
		catch (Exception e)
		{
			// A parse failure only logs; the URL is still opened as configured.
			Logger.Instance.Warning("original not valid uri: " + e);
		}
		
		Application.OpenURL(bugReportUrl);
	}
	#endregion switchWebViewS

#region 戻るボタン制御

	/// <summary>
	///　戻るボタンを押すとウィンドウを閉じる
	/// </summary>
	public void ClickCloseButton()
	{
		OnClickExit();
	}

	/// <summary>
	/// 前のウィンドウに戻る
	/// </summary>
	public void ClickBackButton()
	{
		BackToPreWnd();
	}

	/// <summary>
	/// ウィンドウ復帰時には引数を取り直し作り直し
	/// </summary>
	public override void Resume()
	{
		base.Resume();
		// base.Resume runs first. Create then destroys the instance held in g_Instance and loads a
		// new one, so ticks and sliders show current values.
		Create(true);
	}
	
	public static void Create(bool isResume=false)
	{
		if (g_Instance != null)
        {
            GameObject.Destroy(g_Instance.gameObject);
        }
		// The new window is parented under the main panel at its local origin before InitData
		// runs, and isResume is passed on to ChangeNowWnd.
		g_Instance = DataLoadManager.Instance.LoadUI<SetOptionWnd>("CalraRio/SetWnd/SetOptionWnd", true);
		g_Instance.transform.parent = MainPanel.Instance.Main;
		g_Instance.gameObject.transform.localPosition = Vector3.zero;
		g_Instance.InitData();
		g_Instance.ChangeNowWnd(isResume);
	}
#endregion
}
