/*
 * A ranking window that asks the server for ranking data and shows it: three highlight panels (top
 * player, Nova, the player) in a top grid, and the ranked rows in a DataRankingList. Create
 * replaces any earlier instance and runs SetInit, which clones the three panels and wires the two
 * order buttons. Start then posts the first request. Requests carry the static job filter and
 * query type, which outlive the window. SetData takes an M2C_RankingPlayers result and fills the
 * panels and the list. The query-type and job pop-ups route button taps back into SortByAnyCase
 * and FilterByAnyCase.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using TELRELIN.GameData;
using TELRELIN.Data;
using TELRELIN.Network;
using TELRELIN.NetworkTasks;
using TELRELIN.Network.Protocols;

//------------------------------------------------------------------

public class RankingList : BaseWnd
{
    /// <summary>
    /// Records which order button was used last, so a changed query type can resend the same kind
    /// of request.
    /// </summary>
    public enum FilterType : byte
    {
        BtnMeTwenty = 0,                   //  自分周辺20位
        BtnTopTwenty = 1,                //  上位20人
    }

    public static RankingList g_Instance = null;
    public GameObject m_RankingPanelPrefab;
    public RankingPanel m_PanelTopOne;
    public RankingPanel m_PanelNova;
    public RankingPanel m_PanelMe;
    public UIGrid m_GridTop;
    public GameObject m_BtnMyOrder;
    public GameObject m_BtnTopOrder;
    public DataRankingList m_RankingList;
    public UILabel m_JobFilterName;
    public UILabel m_QueryTypeName;

    #region Data method
    private TELRELIN.Network.Protocols.M2C_RankingPlayers m_QueryResult;
    /// <summary>
    /// Every defined query type, in enum order; used to build the sort pop-up and to match a tapped
    /// label back to a type.
    /// </summary>
    private static readonly C2M_RankingGet.QUERY_TYPE[] QueryTypes = Enum.GetValues(typeof(C2M_RankingGet.QUERY_TYPE))
                                       .OfType<C2M_RankingGet.QUERY_TYPE>()
                                       .ToArray();
    public byte m_FilterType;
    /// <summary>
    /// Static, so the chosen job filter (0 when no job is selected) and query type survive when the
    /// window is recreated.
    /// </summary>
    public static UInt32 g_JobFilter = 0;
    public static C2M_RankingGet.QUERY_TYPE g_QueryType = C2M_RankingGet.QUERY_TYPE.BATPWR;
    public TELRELIN.Network.Protocols.M2C_RankingPlayers QueryResult
    {
        get { return m_QueryResult; }
    }
    UIAtlas atlas;
    #endregion   //  --------------------------------------

    /// <summary>
    /// Rebuilds the whole window, passing true for isIgnorePreviousWnd.
    /// </summary>
    public override void Resume()
    {
        base.Resume();
        Create(true);
    }
    public static RankingList Create( bool isIgnorePreviousWnd = false)
    {
        if (g_Instance != null)
        {
            Destroy(g_Instance.gameObject);
        }
        g_Instance = DataLoadManager.Instance.LoadUI<RankingList>("CalraRio/RankingWnd/RankingList");
        g_Instance.transform.parent = MainPanel.Instance.Main;

        g_Instance.SetInit();

        g_Instance.ChangeNowWnd( isIgnorePreviousWnd );

        return g_Instance;
    }
    //=========--  set by Script
    public void SetInit()
    {
        #region Set by Script   +Clone   on Init
        // Panels from an earlier init are destroyed before fresh clones are made, so repeated
        // SetInit calls do not pile up panels.
        if (m_PanelTopOne != null)
        {
            Destroy(m_PanelTopOne.gameObject);
        }
        if (m_PanelNova != null)
        {
            Destroy(m_PanelNova.gameObject);
        }
        if (m_PanelMe != null)
        {
            Destroy(m_PanelMe.gameObject);
        }

        //  Data は、Loginの時に取ってある前提..
        m_PanelTopOne = UnityEngineExtension.Duplicate(m_RankingPanelPrefab, false).GetComponent<RankingPanel>();
        m_PanelNova = UnityEngineExtension.Duplicate(m_RankingPanelPrefab, false).GetComponent<RankingPanel>();
        m_PanelMe = UnityEngineExtension.Duplicate(m_RankingPanelPrefab, false).GetComponent<RankingPanel>();


        m_PanelTopOne.transform.parent = m_GridTop.transform;
        m_PanelTopOne.transform.localPosition = Vector3.zero;
        // The numbered names give the three panels a fixed name order: TopOne, Nova, Me.
        m_PanelTopOne.gameObject.name = "RankingPanel0001(Clone)";  //  Pull->Clone は自動..手動にしてみた
        m_PanelNova.transform.parent = m_GridTop.transform;
        m_PanelNova.transform.localPosition = Vector3.zero;
        m_PanelNova.gameObject.name = "RankingPanel0002(Clone)";
        m_PanelMe.transform.parent = m_GridTop.transform;
        m_PanelMe.transform.localPosition = Vector3.zero;
        m_PanelMe.gameObject.name = "RankingPanel0003(Clone)";

        // The panels stay hidden until SetData finds a player for them.
        m_PanelTopOne.gameObject.SetActive(false);
        m_PanelNova.gameObject.SetActive(false);
        m_PanelMe.gameObject.SetActive(false);
        #endregion                      //  --------------------------------------

        m_JobFilterName.text = string.Empty;
        m_QueryTypeName.text = string.Empty;

        atlas = DataLoadManager.Instance.LoadObject("Atlas/ui_main/ui_main").GetComponent<UIAtlas>();

        // Each button posts its request, then swaps sprites so the pressed button shows k0035 and
        // the other shows k0034.
        UIEventListener.Get(m_BtnMyOrder).onClick+= (x)=>
        {
            OnBtnMe20();
            UISprite my = m_BtnMyOrder.GetComponentInChildren<UISprite>();
            my.atlas = this.atlas;
            my.spriteName = "k0035";
            UISprite top = m_BtnTopOrder.GetComponentInChildren<UISprite>();
            top.atlas = this.atlas;
            top.spriteName = "k0034";
        };

        UIEventListener.Get(m_BtnTopOrder).onClick += (x) =>
        {
            OnBtnTop20();
            UISprite my = m_BtnMyOrder.GetComponentInChildren<UISprite>();
            my.atlas = this.atlas;
            my.spriteName = "k0034";
            UISprite top = m_BtnTopOrder.GetComponentInChildren<UISprite>();
            top.atlas = this.atlas;
            top.spriteName = "k0035";
        };
    }
    //=========--
    public void ReflashPlayerCover(Int64 playerId)
    {
        // 画面に表示されていれば、画像を変更する
        RankingPanel[] panels = this.GetComponentsInChildren<RankingPanel>(true);
        // The search includes inactive panels, and every panel whose PlayerID matches redraws.
        foreach (var panel in panels) {
            if (panel.PlayerID == playerId) {
                panel.SetDisplay();
            }
        }
    }
    //=========--
    public void SetData( M2C_RankingPlayers m2rp )
    {
        #region Set Sldor Panels
        m_QueryResult = m2rp;
        m_PanelTopOne.SetData(m2rp.topPlayer, RankingPanel.Kind.TopOne);
        // A non-empty name counts as a real entry; only then is the panel shown and drawn.
        if( m2rp.topPlayer.sName != string.Empty )
        {
            m_PanelTopOne.gameObject.SetActive(true);
            m_PanelTopOne.SetDisplay();
        }
        m_PanelNova.SetData(m2rp.novaPlayer, RankingPanel.Kind.Nova);
        if( m2rp.novaPlayer.sName != string.Empty )
        {
            m_PanelNova.gameObject.SetActive(true);
            m_PanelNova.SetDisplay();
        }

        // The Me panel is filled only when the first row's login id is the local player's.
        if (m2rp.rankingPlayers.Length > 0 && m2rp.rankingPlayers[0].login_id == TELRELIN.Data.PlayerParams.Instance.m_lLoginID)
        {
            m_PanelMe.SetData(m2rp.rankingPlayers[0], RankingPanel.Kind.Me);
            m_PanelMe.gameObject.SetActive(true);
        }

        // An empty result leaves the list holding its previous rows.
        if (m2rp.rankingPlayers.Length > 0)
        {
            m_RankingList.SetRankingList(m2rp.rankingPlayers);
        }

        // An unknown job id falls back to string 4474, the same label used for the no-filter
        // button.
        var temp = _JOB_.GetData(m2rp.uJobFilter);
        m_JobFilterName.text = temp != null ? temp.pName : _STRING_.GetString(4474);    // 未指定:4474
        m_QueryTypeName.text = RankingPanel.QueryTypeToString((C2M_RankingGet.QUERY_TYPE)m2rp.cQuertType);
        m_GridTop.repositionNow = true;
        #endregion   //  --------------------------------------  OK
    }
    /// <summary>
    /// Compares the tapped button's label with each query type's display string. The first match
    /// becomes g_QueryType, and the request is resent with the last order used. Text that matches
    /// nothing changes nothing.
    /// </summary>
    public void SortByAnyCase( ItemWndFilterBtn fbt)
    {
        foreach (var q in RankingList.QueryTypes)
        {
            if (RankingPanel.QueryTypeToString(q) == fbt.m_BtnText.text)
            {
                g_QueryType = q;
                m_QueryTypeName.text = RankingPanel.QueryTypeToString(q);
                if (this.m_FilterType == (byte)FilterType.BtnMeTwenty)
                {
                    OnBtnMe20();
                }
                else if (this.m_FilterType == (byte)FilterType.BtnTopTwenty)
                {          // Topの場合
                    OnBtnTop20();
                }
                break;
            }
        }
    }
    /// <summary>
    /// Resets to no filter first, so the ALL button and any unmatched text leave g_JobFilter at 0.
    /// No request is sent here; the filter applies on the next order button press or query change.
    /// </summary>
    public void FilterByAnyCase( ItemWndFilterBtn fbt )
    {
        RankingList.g_JobFilter = 0;
        m_JobFilterName.text = _STRING_.GetString(4474);

        foreach ( var job in _JOB_.GetDataList() )
        {
            if (job.pName == fbt.m_BtnText.text)
            {
                TELRELIN.Logger.Instance.Debug(" FilterByAnyCase Set jobFilter as " + job.pName );
                RankingList.g_JobFilter = job.id;
                m_JobFilterName.text = job.pName;
            }
        }
    }
    public void OnBtnOpenQueryType()
    {
        var btns = new List<FilterBtnParam>();
        // The button id is the query type's enum value.
        foreach (var q in RankingList.QueryTypes)
        {
            btns.Add( new FilterBtnParam(
                        (int)q,
                        RankingPanel.QueryTypeToString(q),
                        SortByAnyCase ,
                        -86f,false ) );
        }
        ///  ranking.mstの中の適当なmeaning_idで..
        ItemWndFilter.Create( 4473 );
        if( ItemWndFilter.g_Instance != null ){
            ItemWndFilter.g_Instance.SetWindowStyle( ItemWndFilter.JOB_WND_STYLE);
            ItemWndFilter.g_Instance.SetButtons( btns );
        }
    }
    public void OnBtnOpenJobFilter()
    {
        var queryTypeNames = new List<System.String>();
        // Index 0 is the ALL entry, and jobs follow in GetDataList order. FilterByAnyCase matches
        // by text, not by this index.
        queryTypeNames.Add(_STRING_.GetString(4474));  // ALL
        foreach (var j in _JOB_.GetDataList())
        {
            queryTypeNames.Add(j.pName);
        }

        var btns = new List<FilterBtnParam>();

        for (int i = 0; i < queryTypeNames.Count; i++) {
            var btnParam = new FilterBtnParam(
                i, queryTypeNames[i], FilterByAnyCase,
                -86f, false);
            btns.Add(btnParam);
        }
        ///  ranking.mstの中の適当なmeaning_idで..
        ItemWndFilter.Create(4472);
        if (ItemWndFilter.g_Instance != null) {
            ItemWndFilter.g_Instance.SetWindowStyle(ItemWndFilter.JOB_WND_STYLE);
            ItemWndFilter.g_Instance.SetButtons(btns);
        }
    }
    /// <summary>
    /// m_FilterType is set after posting so that SortByAnyCase can repeat this kind of request.
    /// </summary>
    public void OnBtnMe20()
    {
        var op = new C2M_RankingGet();
        op.uOrder = 0;      //  自分周辺
        op.uRange = 20;         //  最大、前後20人, 50人, 100人
        op.uJobFilter = RankingList.g_JobFilter;
        op.cQuertType = (byte)RankingList.g_QueryType;
        NetworkTask.PostPacket(op);
        m_FilterType = (byte)FilterType.BtnMeTwenty;
    }
    public void OnBtnTop20()
    {
        var op = new C2M_RankingGet();
        op.uOrder = 1;      // 上位
        op.uRange = 20;         //  最大、前後20人, 50人, 100人
        op.uJobFilter = RankingList.g_JobFilter;
        op.cQuertType = (byte)RankingList.g_QueryType;
        NetworkTask.PostPacket(op);
        m_FilterType = (byte)FilterType.BtnTopTwenty;
    }
    //=========--
    private void OnClose()
    {
        Destroy(gameObject);
    }
    void OnBtnBack()
    {
        BackToPreWnd();
    }
    public void OnBtnExit()
    {
        OnClickExit();
    }
    /// <summary>
    /// The first request is fixed to the around-me range with no job filter and query type 1,
    /// whatever g_JobFilter and g_QueryType hold; m_FilterType is set to match.
    /// </summary>
    protected override void Start()
    {
        base.Start();

        C2M_RankingGet op = new C2M_RankingGet();
        op.uOrder = 0;      //  自分周辺
        op.uRange = 20;         //  最大、前後20人, 50人, 100人
        op.uJobFilter = 0;
        op.cQuertType = 1;
        NetworkTask.PostPacket(op);
        m_FilterType = (byte)FilterType.BtnMeTwenty;
    }
}
