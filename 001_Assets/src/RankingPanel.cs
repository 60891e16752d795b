using System;
using TELRELIN;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols;
using UnityEngine;

/// <summary>
/// ランキング一覧（スクロール）の項目コンポーネント
/// プレイヤー名、プレイヤーアイコン、メッセージ、ランキング順位が表示されます。
/// </summary>
public class RankingPanel : MonoBehaviour
{
	/// <summary>
	/// Selects which of the four SetData methods SetDisplay runs, and so which labels, icon and
	/// background frame the panel shows.
	/// </summary>
	public enum Kind : byte
	{
		/// <summary>
		/// リスト
		/// </summary>
		List = 0,
		/// <summary>
		/// Topランカー
		/// </summary>
		TopOne = 1,
		/// <summary>
		/// 本日の新人
		/// </summary>
		Nova = 2,
		/// <summary>
		/// 自分
		/// </summary>
		Me = 3,
	}

	/// <summary>
	/// ランカー情報の種別
	/// </summary>
	public Kind m_Kind;

	/// <summary>
	/// パネルのメインコライダー（タップ・ドラッグ用）
	/// </summary>
	public GameObject m_ColliderMain;

	/// <summary>
	/// プレイヤー名ラベル
	/// </summary>
	public UILabel m_PlayerName;
	
	/// <summary>
	/// タイトルラベル（ Topランカー・本日の新人用）
	/// </summary>
	public UILabel m_PlayerTitle;	
	
	/// <summary>
	/// ランキングの説明文ラベル（ 自分用）
	/// </summary>
	public UILabel m_PlayerRankingCaption;
	
	/// <summary>
	/// ランキング値ラベル（ 自分用）
	/// </summary>
	public UILabel m_PlayerRanking;
	
	/// <summary>
	/// ランキング値ラベル
	/// </summary>
	public UILabel m_PlayerRankingBig;	
	
	/// <summary>
	/// 値名
	/// </summary>
	public UILabel m_ValueName;
	
	/// <summary>
	/// 値
	/// </summary>
	public UILabel m_ValueNumber;
	
	/// <summary>
	/// Topランカーアイコンスプライト
	/// </summary>
	public UISprite m_SptIconTopOne;
	
	/// <summary>
	/// 本日の新人アイコンスプライト
	/// </summary>
	public UISprite m_SptIconNova;
	
	/// <summary>
	/// 自分アイコンスプライト
	/// </summary>
	public UISprite m_SptIconMe;
	
	/// <summary>
	/// メインのバーの背景スプライト
	/// </summary>
	public UISprite m_SptMainBG;
	
	/// <summary>
	/// プレイヤー情報アイコンアンカー
	/// </summary>
	public GameObject m_AnchorPlayerIcon;

	/// <summary>
	/// プレイヤーアイコン
	/// </summary>
	public GuildIcon m_PlayerIcon;

	/// <summary>
	/// ランキング情報
	/// </summary>
	TELRELIN.Network.Protocols.M2C_RankingPlayer m_RankingPlayer = null;

	/// <summary>
	/// プレイヤーのID(ログインID)
	/// </summary>
	public long PlayerID
	{
		// Returns 0 until SetData has stored a record.
		get { return (m_RankingPlayer == null) ? 0 : m_RankingPlayer.login_id; }
	}
	
	/// <summary>
	/// ランキング順位
	/// </summary>
	public uint RankingOrder
	{
		// Returns 0 until SetData has stored a record.
		get { return m_RankingPlayer == null ? 0 : m_RankingPlayer.uOrder; }
	}
	
	/// <summary>
	/// ランキングのデータを設定
	/// </summary>
	/// <param name="rp">サーバから返ってきた、ランカーのデータ</param>
	/// <param name="kind">ランカー情報の種別</param>
	public bool SetData(TELRELIN.Network.Protocols.M2C_RankingPlayer rp, Kind kind)
	{
		// A null record is rejected and leaves the previous record and kind in place. The false
		// return lets the caller skip the panel.
		if (rp == null)
		{
			return false;
		}
		m_RankingPlayer = rp;
		m_Kind = kind;
		
		return true;
	}
	
	/// <summary>
	/// ランキング情報を表示する
	/// </summary>
	public void SetDisplay()
	{
		// Every branch reads m_RankingPlayer without a null check, so SetData must have succeeded
		// first. Start calls this, so SetData has to run before the panel's first frame. A kind
		// outside these four cases changes nothing.
		switch (m_Kind)
		{
		case Kind.List : SetDataList(); break;  // リスト
		case Kind.TopOne: SetDataTopOne(); break;  // Topランカー情報
		case Kind.Nova : SetDataNova(); break; // 本日の新人情報
		case Kind.Me: SetDataMe(); break; // 自分情報
		}
	}

	/// <summary>
	/// リスト情報設定
	/// </summary>
	private void SetDataList()
	{
		//プレイヤー名
		m_PlayerName.text = m_RankingPlayer.sName;
		
		// タイトル
		m_PlayerTitle.text = string.Empty;
		
		// ランキングの説明文
		m_PlayerRankingCaption.text = string.Empty;
		
		// ランキング順位
		m_PlayerRanking.text = string.Empty;
		
		// ランキング中の順位の数（大きく表示する方）
		m_PlayerRankingBig.text = TELRELIN.GameData._STRING_.Format(5306, m_RankingPlayer.uOrder);
		
		// アイコン
		SetDataIcon();
		
		// The viewer's own row in the list uses the same Frame0002 background as the Me panel.
		// Every other row uses Frame0003. No badge icon is shown in either case.
		if (m_RankingPlayer.login_id == TELRELIN.Data.PlayerParams.Instance.m_lLoginID)
		{
			m_SptIconTopOne.gameObject.SetActive(false);
			m_SptIconNova.gameObject.SetActive(false);
			m_SptIconMe.gameObject.SetActive(false);
			m_SptMainBG.spriteName = "Frame0002";
		}
		else
		{
			m_SptIconTopOne.gameObject.SetActive(false);
			m_SptIconNova.gameObject.SetActive(false);
			m_SptIconMe.gameObject.SetActive(false);
			m_SptMainBG.spriteName = "Frame0003";
		}
		
		// 値リスト
		SetDataValue(); 
	}
	
	/// <summary>
	/// Topランカー情報設定
	/// </summary>
	private void SetDataTopOne()
	{
		//プレイヤー名
		m_PlayerName.text = m_RankingPlayer.sName;
		
		// タイトル
		m_PlayerTitle.text = TELRELIN.GameData._STRING_.GetString(5303);		
		
		// ランキングの説明文
		m_PlayerRankingCaption.text = string.Empty;
		
		// ランキング順位
		m_PlayerRanking.text = string.Empty;
		
		// ランキング中の順位の数（大きく表示する方）
		m_PlayerRankingBig.text = string.Empty;
		
		// アイコン
		SetDataIcon();
		
		// Topランカーアイコン表示
		m_SptIconTopOne.gameObject.SetActive(true);
		m_SptIconNova.gameObject.SetActive(false);
		m_SptIconMe.gameObject.SetActive(false);
		m_SptMainBG.spriteName = "Frame0004";
		
		// 値リスト
		SetDataValue(); 
	}
	
	/// <summary>
	/// 本日の新人情報設定
	/// </summary>
	private void SetDataNova()
	{
		//プレイヤー名
		m_PlayerName.text = m_RankingPlayer.sName;

		// タイトル
		m_PlayerTitle.text = TELRELIN.GameData._STRING_.GetString(5304);		
		
		// ランキングの説明文
		m_PlayerRankingCaption.text = string.Empty;
		
		// ランキング順位
		m_PlayerRanking.text = string.Empty;
		
		// ランキング中の順位の数（大きく表示する方）
		m_PlayerRankingBig.text = string.Empty;
		
		// アイコン
		SetDataIcon();
		
		// 本日の新人アイコン表示
		m_SptIconTopOne.gameObject.SetActive(false);
		m_SptIconNova.gameObject.SetActive(true);
		m_SptIconMe.gameObject.SetActive(false);
		m_SptMainBG.spriteName = "Frame0003";
		
		// 値リスト
		SetDataValue();
	}
	
	/// <summary>
	/// 自分情報
	/// </summary>
	private void SetDataMe()
	{
		//プレイヤー名
		m_PlayerName.text = m_RankingPlayer.sName;
		
		// タイトル
		m_PlayerTitle.text = string.Empty;
		
		// ランキングの説明文
		m_PlayerRankingCaption.text = TELRELIN.GameData._STRING_.GetString(5305);		
		
		// ランキング順位
		m_PlayerRanking.text = TELRELIN.GameData._STRING_.Format(5306, m_RankingPlayer.uOrder);	
		
		// ランキング中の順位の数（大きく表示する方）
		m_PlayerRankingBig.text = string.Empty;
		
		// アイコン
		SetDataIcon();
		
		// 自分アイコン表示
		m_SptIconTopOne.gameObject.SetActive(false);
		m_SptIconNova.gameObject.SetActive(false);
		m_SptIconMe.gameObject.SetActive(true);
		m_SptMainBG.spriteName = "Frame0002";
		
		// 値リスト
		SetDataValue();
	}
	
	/// <summary>
	/// アイコン設定
	/// </summary>
	private void SetDataIcon()
	{
		// The icon is created once under the anchor and reused on later refreshes.
		if (m_PlayerIcon == null)
		{
			m_PlayerIcon = GuildIcon.Create(m_AnchorPlayerIcon, GuildIcon.Style.Px80, GuildIcon.TYPE.Player);
		}

		m_PlayerIcon.SetPlayerIcon(m_RankingPlayer);
	}
	
	/// <summary>
	/// 値設定
	/// </summary>
	public void SetDataValue()
	{
		// When there is no list instance or query result, the type stays 0. Any type with no case
		// in QueryTypeToString gives an empty caption.
		byte m_RankingType = 0;
		if (RankingList.g_Instance != null && RankingList.g_Instance.QueryResult != null)
		{
			m_RankingType = RankingList.g_Instance.QueryResult.cQuertType;
		}
		
		m_ValueName.text = QueryTypeToString((C2M_RankingGet.QUERY_TYPE)m_RankingType);
		
		m_ValueNumber.text = m_RankingPlayer.uValue.ToString() ;
	}

	/// <summary>
	/// プレイヤー詳細画面を開く
	/// </summary>
	/// <param name="go">対象オブジェクト</param>
    public void OnBtnRankingPlayerDetail(GameObject go)
    {
	    Logger.Instance.Debug("OnBtnRankingPlayerDetail");
    }

    /// <summary>
    /// アイテムスプライトにモノクロフィルターを追加
    /// </summary>
    public void SetGray()
    {
	    // The true argument includes inactive children, so widgets that are hidden now are dimmed
	    // as well.
	    foreach (UIWidget widget in GetComponentsInChildren<UIWidget>(true))
	    {
		    //UICameraやUIPanelをGray化するとランキング一覧のドラッグなどに影響が出るため名前で除外しています
		    if (!widget.gameObject.name.Contains("NoGray"))
		    {
			    // Color.gray is (0.5, 0.5, 0.5, 1), so RGB is halved and alpha is kept. The effect
			    // stacks: white becomes 0.5 after one call and 0.25 after two.
			    widget.color *= Color.gray;
		    }
	    }
    }


    /// <summary>
    /// ランキングのタイプを項目名に変換
    /// </summary>
    /// <param name="qType">タイプ</param>
    /// <returns>項目名</returns>
    public static string QueryTypeToString(C2M_RankingGet.QUERY_TYPE qType)
    {
	    // Query types without a case return this empty string.
	    string strRankingTitle = string.Empty;
	    switch (qType)
	    {
                // 最強の称号
        case C2M_RankingGet.QUERY_TYPE.BATPWR:
            strRankingTitle = TELRELIN.GameData._STRING_.GetString(3523);  //Ranking_Get_5_1
		    break;
            // 最大レベル
        case C2M_RankingGet.QUERY_TYPE.LV:
            strRankingTitle = TELRELIN.GameData._STRING_.GetString(3524);  //Ranking_Get_5_2
		    break;
            // 最大世界
        case C2M_RankingGet.QUERY_TYPE.RANKING_RESTRICTION:
            strRankingTitle = TELRELIN.GameData._STRING_.GetString(3525);  //Ranking_Get_5_3
		    break;
            // 国盗ランキング
        case C2M_RankingGet.QUERY_TYPE.RANKING_COUNTRY:
            strRankingTitle = TELRELIN.GameData._STRING_.GetString(3547);
		    break;
            // 本日の国盗ランキング
        case C2M_RankingGet.QUERY_TYPE.RANKING_COUNTRY_NEGO:
            strRankingTitle = TELRELIN.GameData._STRING_.GetString(3549);  //RankingQueryType_Country_Nego
		    break;
            // 本日の最強ランキング(ゼルフィストランキング）
        case C2M_RankingGet.QUERY_TYPE.RANKING_ARTIFACT_NEGO:
            strRankingTitle = TELRELIN.GameData._STRING_.GetString(3548);  //RankingQueryType_Artifact_Nego
		    break;
            // 「大陸の十聖」  本日のトッププレイヤー
        case C2M_RankingGet.QUERY_TYPE.RANKING_HERO_NEGO:
            strRankingTitle = TELRELIN.GameData._STRING_.GetString(3550);  //RankingQueryType_Hero_Nego
		    break;
            // アリーナ
        case C2M_RankingGet.QUERY_TYPE.RANKING_ARENA:
            strRankingTitle = TELRELIN.GameData._STRING_.GetString(   394);  //RankingQueryType_Arena
		    break;
	    }
	    
	    return strRankingTitle;
    }

    /// <summary>
    /// ランキング情報パネルタップ
    /// </summary>
    /// <param name="go">対象オブジェクト</param>
	public void OnBtnRankingPanelTap(GameObject go)
	{
        Logger.Instance.Debug("OnBtnRankingPanelTap");
    }

    void Start()
    {
        // The layer is copied from the parent, so a parent must exist when Start runs.
        NGUITools.SetLayer(this.gameObject, this.transform.parent.gameObject.layer);
        UIEventDispatcher.Get(m_ColliderMain).onTap += OnBtnRankingPanelTap;
        UIEventDispatcher.Get(m_ColliderMain).onPressed += OnBtnRankingPlayerDetail;
        // This lets drags that start on the panel's collider scroll the enclosing list.
        m_ColliderMain.gameObject.AddComponent<UIDragPanelContents>();
        SetDisplay();
    }
}
