/*
 * Shows the player's own character window: stat and element labels, two hexagon charts, job buff
 * lists, a rotating news banner, gift tips, equipment set switching and a 3D character preview.
 * Create destroys any earlier window, loads the prefab, and runs SetInitial before SetData,
 * because SetInitial builds the job row and 3D panel that SetData refreshes. Unity's Start then
 * creates the bottom tabs and jumps to the tab kept in static g_BottomPanelType. The bottom area
 * is one root shifted in 720-unit columns: slide buttons animate it through PreSlideTo and
 * SlideTo, and jump buttons move it at once.
 */
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using TELRELIN;
using TELRELIN.Data;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;
using TELRELIN.NetworkTasks;
using TELRELIN.GameData;
using TELRELIN.Game;
using TELRELIN.Game.AttribSystem;
using Logger = TELRELIN.Logger;

// <summary>
// AttribWnd
// 自身單位資訊
// </summary>
public partial class AttribWnd : BaseWnd
{
    public const string ResourcePath = "CalraRio/AttribWnd/AttribWnd";
    /// <summary>
    /// Cap for the unclaimed-award counter: SetGiftTip prints counts above this as "99+".
    /// </summary>
    const int MAX_WANT = 99;
    /// <summary>
    /// Horizontal spacing between bottom panels; SetInitial places panel k at the root position
    /// shifted left by k times this width.
    /// </summary>
    const int MAX_WIDTH_GAME_FIELD = 720;

    /// <summary>
    /// Order matches the column offsets built in SetInitial (Personal at 0, Visual at four widths
    /// left), and MAX sizes m_AnchorBottoms.
    /// </summary>
    public enum BottomPanelType : byte
    {
        Personal = 0,
        JOB = 1,
        Equip = 2,
        Support = 3,
        Visual = 4,
        MAX = 5,
    }

    /// <summary>
    /// m_PanelNow uses ScrollEnd, Scrolling and Init; m_PanelIsRunning stores Init and ScrollStart
    /// as ints. The negative values are below Init, which is why OnBtnSlideTo refuses to start a
    /// slide while one is running.
    /// </summary>
    internal enum PanelState : int
    {
        ScrollEnd = -2,
        Scrolling = -1,
        Init = 0,
        ScrollStart = 1,
    }

    /// <summary>
    /// Static, so it outlives a destroyed window; Start on the next instance reads it and reopens
    /// the last tab shown.
    /// </summary>
    public static BottomPanelType g_BottomPanelType = BottomPanelType.Personal;
    /// <summary>
    /// One anchor per BottomPanelType, indexed by the enum's value; MakeBottomPanel parents lazily
    /// loaded panels under these.
    /// </summary>
    public GameObject[] m_AnchorBottoms = new GameObject[(int)BottomPanelType.MAX];
    public GameObject m_AnchorBottomTabs;
    public GameObject m_AnchorNewsBanner;
    public GameObject m_BtnNewsBannerToLeft;
    public GameObject m_BtnNewsBannerToRight;
    public GameObject m_BtnNewsBanner;

    public GameObject m_BtnEqpSuppWp;               // 武器套用鈕
    public GameObject m_BtnEqpSuppSh;               // 護甲套用鈕
    public GameObject m_BtnEqpSwitch;               // 第2套，原楓槍的位置
    public UISprite m_EqpSwitchBG;
    public UILabel m_EqpSwitchLabel;

    public NodeHexTri m_hexDiagram;                 //玩家的六角圖
    public NodeHexTri m_hexDiagram2;                 //玩家的六角圖

    public UILabel m_BattlePower;                   //戰鬥力
    public UILabel m_HP;                            //HP
    public UILabel m_SP;                            //SP
    public UILabel m_Attack;                        //攻擊力
    public UILabel m_Defend;                        //防禦力
    public UILabel m_MagicAttack;                   //魔攻
    public UILabel m_MagicDefend;                   //魔防
    public UILabel m_Dodge;                         //迴避值
    public UILabel m_Hit;                           //命中值
    public UILabel m_Critical;                      //暴擊值

    public UILabel m_STR;                           //STR
    public UILabel m_INT;                           //INT
    public UILabel m_FAI;                           //FAI
    public UILabel m_VIT;                           //VIT
    public UILabel m_AGI;                           //AGI
    public UILabel m_DEX;                           //DEX

    public GameObject m_LeftBut;                    //屬性裡的切換按鈕
    public GameObject m_RightBut;                   //屬性裡的切換按鈕

    public GameObject m_Attrib;                     //角色面板
    public GameObject m_AttribArea;                 //屬性
    public GameObject m_ElementArea;                //屬性
    public GameObject m_AreaSelfInfo;               //個人資訊
    public GameObject m_EmotionObj;//表情框Obj
    public UILabel m_EmotionPlayerName;//表情角色名稱
    public Transform m_EmotionInfo;//表情角色資料區
    public Transform m_PlayerInfo;//角色資料區
    public Transform m_EmotionAnchorChar3D;//表情角色錨

    public UILabel m_EmotionMessage;//表情角色簽名檔

    public Transform NodePanelJob;
    public JobPicker JobPicker;

    public GameObject m_ExplanationValue;
    public UILabel m_MainName;                      //主角名稱
    public UILabel m_MainID;                        //ID
    public UISprite m_JobIcon;                      //主角職業圖示
    public UILabel m_JobLV;                         //職業等級
    public UILabel m_LableValueGuile;               //公會
    public UILabel m_MessageLabel;                  //訊息
    public UILabel m_LabelQuantity;                 //道具欄有幾格為數量
    public UILabel m_LableValueServer;              //區服 還有目前的伺服器文字
    public GameObject m_Magnifier;                  //放大的按鈕
    public UILabel m_ServerName;                    //伺服器名稱

    public UIGrid m_ExplanGrid;                     //說明內容
    public UILabel m_JobName;                       //職業名
    public UITable m_CommentTable;                  //職業描述

    public GameObject m_ElementHexAttack;           //角色六角圖
    public GameObject m_ElementHexDefense;          //角色六角圖

    public UILabel m_LightAttack;                   //光屬性攻
    public UILabel m_DarkAttack;                    //黑屬性攻
    public UILabel m_FireAttack;                    //火屬性攻
    public UILabel m_WaterAttack;                   //水屬性攻
    public UILabel m_WindAttack;                    //風屬性攻
    public UILabel m_GroundAttack;                  //土屬性攻

    public UILabel m_LightDefensse;                 //光屬性防
    public UILabel m_DarkDefensse;                  //黑屬性防
    public UILabel m_FireDefensse;                  //火屬性防
    public UILabel m_WaterDefensse;                 //水屬性防
    public UILabel m_WindDefensse;                  //風屬性防
    public UILabel m_GroundDefensse;                //土屬性防

    public GameObject m_PanelRoot;
    public BoxCollider m_BoxCollrJob;
    public BoxCollider m_BoxCollrPro;
    public BoxCollider m_BoxCollrEqp;
    public GameObject m_PanelAttrib;                // 屬性左邊部分
    public GameObject m_PanelElement;               // 屬性左邊部分
    public GameObject m_JobOneRowAnchor;            // 職業清單錨點
    public UIGrid EquipmentGrid;
    public UIGrid EtcEquipmentGrid;

    public GameObject m_AnchorChar3D;
    public GameObject m_Capture;

    public UILabel m_NewAwardText;
    public GameObject m_NewAward;

    public UISprite[] m_EqpRecommendSprite;
    public UISprite[] m_EquipPoint;
    public GameObject m_AnchorEqpSupp;              // 武器/護甲清單

    /// <summary>
    /// Filled by InfoEquipUID from the equip manager and compared in CheckRepeatEqpset to find
    /// items shared between the main set and the weapon or armor sets.
    /// </summary>
    private List<long> EquipItemUID = new List<long>();
    private List<long> SuppWeaponUID = new List<long>();
    private List<long> SuppArmorUID = new List<long>();
    [HideInInspector]
    public string[] EquipComment = new string[5];
    /// <summary>
    /// Only government entries flagged as rolling banners, collected in Start; m_NewsBannerIndex
    /// walks this list with wraparound.
    /// </summary>
    private List<DB_GOVERNMENT_DATA> m_NewsBanners = new List<DB_GOVERNMENT_DATA>();

    public GameObject m_PropertyBtn;
    public UISprite m_PropertySprite;
    public UISprite m_MainMenuBtnPic;
    public GameObject m_PresentSkill;
    public UILabel m_FeatOrNewsButton;
    public UISprite m_FeatOrNewsIcon;
    public UISprite m_FeatFinishTip;

    private int UpPage;      //算出最大頁數

    /// <summary>
    /// Index into m_NewsBanners; can be -1 when the list is empty and the left button is tapped,
    /// which the display methods' range checks reject.
    /// </summary>
    private int m_NewsBannerIndex;
    private NewsBanner m_NewsBanner;
    private EditPlayerMessageWnd m_EditPlayerMessageWnd;
    private NodeJobPanelOneRow m_JobOneRow;
    private AttribBottomTabs m_BottomTabs;
    private AttribBottomSupp m_BottomSupp;
    private AttribBottomVisual m_BottomVisual;
    private PanelEqpSupp m_PanelEqpSupp;    // 裝備欄結構物件

    private PanelState m_PanelNow = PanelState.Init;
    private int m_PanelIsRunning;
    /// <summary>
    /// Panel root positions for each tab, fixed once in SetInitial from the root's world position
    /// at that time.
    /// </summary>
    private Vector3 m_posRoot;
    private Vector3 m_posJob;
    private Vector3 m_posPro;
    private Vector3 m_posEqp;
    private Vector3 m_posEtc;
    private Vector3 m_posVis;

    /// <summary>
    /// Newline-joined comments of the job buffs the current job level has reached, rebuilt by
    /// SetJobBuffList.
    /// </summary>
    private string JobBuffStr;
    [HideInInspector]
    public PanelChar3D m_PanelChar3D;

    /// <summary>
    /// Rebuilds the whole window through Create, which destroys the registered g_Instance first, so
    /// the resumed object is replaced rather than refreshed.
    /// </summary>
    public override void Resume()
    {
        base.Resume();
        Create(true);
    }

    public static AttribWnd g_Instance = null;
    /// <summary>
    /// Only one window lives at a time: an existing instance is destroyed before the new prefab is
    /// loaded and parented under the main panel at local zero. SetInitial must run before SetData,
    /// since it creates m_JobOneRow and m_PanelChar3D; without it UpdateCurrentJobPanel would skip
    /// the job row. ChangeNowWnd then registers the window, passing isIgnorePreviousWnd through.
    /// </summary>
    public static AttribWnd Create(bool isIgnorePreviousWnd = false)
    {
        if (null != g_Instance)
        {
            GameObject.Destroy(g_Instance.gameObject);
        }
        g_Instance = DataLoadManager.Instance.LoadUI<AttribWnd>(ResourcePath);
        g_Instance.transform.parent = MainPanel.Instance.Main;
        g_Instance.transform.localPosition = Vector3.zero;
        g_Instance.SetInitial();
        g_Instance.SetData();
        g_Instance.ChangeNowWnd(isIgnorePreviousWnd);
        return g_Instance;
    }

    /// <summary>
    /// Static helpers so other windows can hide or show the preview; both do nothing when no window
    /// is open.
    /// </summary>
    public static void ShowChar3D()
    {
        if (null != g_Instance)
        {
            g_Instance.m_PanelChar3D.SetActive(true);
        }
    }

    public static void HideChar3D()
    {
        if (null != g_Instance)
        {
            g_Instance.m_PanelChar3D.SetActive(false);
        }
    }

    /// <summary>
    /// Computes the five tab positions from the current root position: Personal uses the root
    /// itself and each later tab sits 720 further left, so Equip is root minus 1440 on x. It also
    /// loads the 3D preview panel, wires the capture button (hidden while the capture frame is open
    /// and shown again on its OnFinished), creates the current-job row once, and draws the element
    /// hexagons and job icon.
    /// </summary>
    public void SetInitial()
    {
        m_posRoot = m_PanelRoot.transform.position;
        m_posPro = m_posRoot;
        m_posJob = m_posRoot + new Vector3(-MAX_WIDTH_GAME_FIELD, 0f, 0f);
        m_posEqp = m_posRoot + new Vector3(-MAX_WIDTH_GAME_FIELD * 2f, 0f, 0f);
        m_posEtc = m_posRoot + new Vector3(-MAX_WIDTH_GAME_FIELD * 3f, 0f, 0f);
        m_posVis = m_posRoot + new Vector3(-MAX_WIDTH_GAME_FIELD * 4f, 0f, 0f);
        m_PanelNow = PanelState.Init;

        // Char3D
        m_PanelChar3D = DataLoadManager.Instance.LoadUI<PanelChar3D>("CalraRio/AttribWnd/PanelChar3D");
        if (null != m_PanelChar3D)
        {
            m_PanelChar3D.SetData(m_AnchorChar3D);
            UIEventListener.Get(m_Capture).onClick += (go) =>
            {
                m_Capture.SetActive(false);
                CharacterCoverCapture frame = CharacterCoverCapture.Create(gameObject, new Vector3(6f,-12f,-220));
                frame.OnFinished += () => m_Capture.SetActive(true);
                frame.SetActive(true);
            };
            m_Capture.SetActive(true);
        }

        // 當前職業清單
        if (null == m_JobOneRow)
        {
            m_JobOneRow = NodeJobPanelOneRow.CreateJobOneRow(m_JobOneRowAnchor);
            m_JobOneRow.gameObject.SetActive(true);
        }

        UpdateHexElement();
        UpdateJobIcon();
    }

    /// <summary>
    /// Called after SetInitial; refreshes the equip set toggle, the support list (only if that tab
    /// was already built), the job row, all labels, the award tip and the feat tip, then sets the
    /// property button's click handler. Plain assignment to onClick replaces any earlier handler,
    /// so repeated calls do not stack handlers.
    /// </summary>
    public void SetData()
    {
        UpdateEquipSetToggle();
        UpdateEqpSuppList();
        UpdateCurrentJobPanel(PlayerParams.Instance.Jobs.CurrentJobData);

        SetDisplayAttrib();
        SetNewAwardIcon();
        ShowFeatFinishTip();
        UIEventListener.Get(m_PropertyBtn).onClick = OpenPresentSkill;
    }

    public void UpdateEquipSetToggle()
    {
        // Set 0 uses the first sprite and any other set uses the second; the label shows the set
        // number plus one, so set 0 reads "1".
        var eqpset = PlayerParams.Instance.EquipManager.GetEqpset(192);
        if (null != eqpset)
        {
            m_EqpSwitchBG.spriteName = (eqpset.CurrentSwitchSet == 0) ?
                                                                        "k0034" :        // 未使用
                                                                        "Button0020";         // 使用中
            m_EqpSwitchLabel.text = (eqpset.CurrentSwitchSet + 1).ToString();

            
        }
    }

    /// <summary>
    /// The support panel is created only when its tab is first shown, so before that this call has
    /// no effect.
    /// </summary>
    public void UpdateEqpSuppList()
    {
        if (null != m_BottomSupp)
        {
            m_BottomSupp.UpdateEqpSuppList();
        }
    }

    /// <summary>
    /// 重新設置所有裝備欄位的顯示
    /// </summary>
    public void UpdateEqpList()
    {
        // Passing false skips inactive slots, so only visible slots reload their items.
        var equipmentSlots = EquipmentGrid.GetComponentsInChildren<NodeEqpSlot>(false);
        foreach (var equipment in equipmentSlots)
        {
            equipment.UpdateItemBasedOnSelfId();
        }

        var etcEquipmentSlots = EtcEquipmentGrid.GetComponentsInChildren<NodeEqpSlot>(false);
        foreach (var equipment in etcEquipmentSlots)
        {
            equipment.UpdateItemBasedOnSelfId();
        }

        if (null != m_BottomVisual)
        {
            m_BottomVisual.UpdateEqpList();
        }
    }
    //設置面板上的屬性
    public void SetDisplayAttrib()
    {
        var player = PlayerParams.Instance;
        var attrs = player.Attribute;

        // Each label is rewritten from the current attribute snapshot; nothing is cached, so
        // calling this again after a stat change is enough to refresh the panel.
        m_BattlePower.text = player.Attribute.Power.ToString();    //運算出來的戰鬥力
        m_HP.text = attrs[_ATTRIB_.Index.MAX_HP].ToString();       //目前血量
        m_SP.text = attrs[_ATTRIB_.Index.MAX_MP].ToString();       //目前魔量

        m_Attack.text = attrs[_ATTRIB_.Index.ATTACK].ToString();          //目前物理攻擊
        m_Defend.text = attrs[_ATTRIB_.Index.DEFEND].ToString();         //目前物理防禦
        m_MagicAttack.text = attrs[_ATTRIB_.Index.MAGIC_ATTACK].ToString();         //目前魔法攻擊
        m_MagicDefend.text = attrs[_ATTRIB_.Index.MAGIC_DEFEND].ToString();        //目前魔法防禦

        m_Dodge.text = attrs[_ATTRIB_.Index.DODGE].ToString();        //目前迴避值
        m_Hit.text = attrs[_ATTRIB_.Index.HIT].ToString();            //目前命中值
        m_Critical.text = attrs[_ATTRIB_.Index.CRITICAL].ToString();  //目前爆擊值

        m_MainName.text = player.m_pName;                      //pm.name主角名稱
        m_MainID.text = player.m_pInviteId;                       //pm.name主角邀請碼(ID)

        //主角屬性屬地
        m_GroundAttack.text = attrs.GetElementDamage(Element.Earth).ToString();
        m_WaterAttack.text = attrs.GetElementDamage(Element.Water).ToString();
        m_FireAttack.text = attrs.GetElementDamage(Element.Fire).ToString();
        m_WindAttack.text = attrs.GetElementDamage(Element.Air).ToString();
        m_LightAttack.text = attrs.GetElementDamage(Element.Light).ToString();
        m_DarkAttack.text = attrs.GetElementDamage(Element.Dark).ToString();

        m_GroundDefensse.text = attrs.GetElementResist(Element.Earth).ToString();
        m_WaterDefensse.text = attrs.GetElementResist(Element.Water).ToString();
        m_FireDefensse.text = attrs.GetElementResist(Element.Fire).ToString();
        m_WindDefensse.text = attrs.GetElementResist(Element.Air).ToString();
        m_LightDefensse.text = attrs.GetElementResist(Element.Light).ToString();
        m_DarkDefensse.text = attrs.GetElementResist(Element.Dark).ToString();

        // Shown later as "count/limit", for example 35 bag items with a limit of 100 gives
        // "35/100".
        int itemCount = player.Items.BagItems.Count();

        m_MessageLabel.text = player.m_pMessage;

        DB_GUILD_DATA gdb = player.Guilds.m_Guild;
        // A missing guild or one with an empty name shows the no-guild text; otherwise the name is
        // followed by two spaces and the guild level.
        if (gdb == null || string.IsNullOrEmpty(gdb.pName))
        {
            m_LableValueGuile.text = _STRING_.GetString(3250);  //無加入公會
        }
        else
        {
            m_LableValueGuile.text = gdb.pName + "  LV: " + gdb.cLevel;
        }

        m_JobName.text = player.Jobs.CurrentJobSetting.pName;
        m_JobLV.text = "LV:" + player.Jobs.CurrentJobData.cLevel;

        m_LabelQuantity.text = itemCount + "/" + player.Items.GetBagItemSlotLimit();

        m_LableValueServer.text = _STRING_.GetString(5211) + "#" + player.MapServerID;

        // Blank when no connection has been selected, so the label never shows a stale name.
        _CONNECTION_ conn = TitleControll.SelectedConnection;
        m_ServerName.text = (null != conn) ? conn.pName : string.Empty;

        // Rebuilds the buff lists and the hexagons, so a full attribute refresh also covers
        // job-dependent content.
        SetJobBuffList();

        UpdateHexElement();
    }

    //更新裝配欄位的顯示
    /// <summary>
    /// 更新裝配欄位的顯示
    /// </summary>
    /// <param name="protocol">傳入的裝配訊息</param>
    public void HandleM2C_EqpsetSave(M2C_EqpsetSave protocol)
    {
        // Forwarded only when the support tab exists; replies that arrive before it is built are
        // not stored.
        if (null != m_BottomSupp)
        {
            m_BottomSupp.HandleM2C_EqpsetSave(protocol);
        }
    }

    /// <summary>
    /// When the new job is found in the player's job data, the job row, the picker, the 3D model
    /// and the main screen job bar are refreshed, and the global waiting-for-ack flag is cleared.
    /// An unknown job skips all of that, including clearing the flag. The equip set overlap check
    /// is started in both cases.
    /// </summary>
    public void HandleM2C_ChangeJob(M2C_ChangeJob protocol)
    {
        Logger.Instance.Notice("M2C_ChangeJob");

        _JOB_ job = protocol.outlook.JobData;
        DB_JOB_DATA dbJob = PlayerParams.Instance.Jobs.GetDataByType(job.id);

        if (null != dbJob)
        {
            UpdateCurrentJobPanel(dbJob);

            if (JobPicker)
            {
                JobPicker.HandleM2C_ChangeJob(protocol);
            }

            if (null != m_PanelChar3D)
            {
                m_PanelChar3D.UpdateModel(protocol.outlook);
            }

            if (null != MainScreenControll.g_Instance)
            {
                MainScreenControll.g_Instance.UpdateJobExpBar();
            }
            NodeJobPanelOneRow.m_isWaitingChangeJobAck = false;

        }
        StartCoroutine(CheckRepeatEqpset());
    }
    public void UpdateChar3D(M2C_Outlook protocol)
    {
        m_PanelChar3D.UpdateModel(protocol);
    }

    /// <summary>
    /// Skipped when SetInitial has not yet created the job row.
    /// </summary>
    public void UpdateCurrentJobPanel(DB_JOB_DATA jdb)
    {
        if (null != m_JobOneRow)
        {
            m_JobOneRow.SetData(119000, jdb);
        }
    }

    //點擊工會訊息板上的往左
    /// <summary>
    /// 點擊消息板的向左圖標調用函數，向左顯示跑馬燈
    /// </summary>
    /// <param name="go">點擊後給的遊戲物件指針</param>
    public void OnTapBannerToLeft(GameObject go)
    {
        // Steps back with wraparound: with three banners and index 0 it moves to 2. With no
        // banners it becomes -1 and UpdateDisplayNewsBanner returns early.
        Logger.Instance.Debug(m_NewsBanners.Count + "=m_NewsBanners.Count OnTapBannerToLeft m_NewsBannerIndex=" + m_NewsBannerIndex);
        m_NewsBannerIndex = ((0 >= m_NewsBannerIndex) ? (m_NewsBanners.Count - 1) : (m_NewsBannerIndex - 1));

        UpdateDisplayNewsBanner();
    }

    //點擊工會訊息板上的往右
    /// <summary>
    /// 點擊消息板的向右圖標調用函數，向右顯示跑馬燈
    /// </summary>
    /// <param name="go">點擊後給的遊戲物件指針</param>
    public void OnTapBannerToRight(GameObject go)
    {
        // Steps forward with wraparound: with three banners and index 2 it returns to 0.
        Logger.Instance.Debug(m_NewsBanners.Count + "=m_NewsBanners.Count OnTapBannerToRight m_NewsBannerIndex=" + m_NewsBannerIndex);
        m_NewsBannerIndex = ((m_NewsBanners.Count <= (m_NewsBannerIndex + 1)) ? 0 : (m_NewsBannerIndex + 1));

        UpdateDisplayNewsBanner();
    }

    public void OnTapBannerShowDetail(GameObject go)
    {
        // The same bounds check as UpdateDisplayNewsBanner guards an empty list or an out-of-range
        // index before a detail window is opened.
        DB_GOVERNMENT_DATA data = null;
        if (0 <= m_NewsBannerIndex && m_NewsBanners.Count > m_NewsBannerIndex)
            data = m_NewsBanners[m_NewsBannerIndex];
        if (null == data)
        {
            Logger.Instance.Debug("  OnTapBannerShowDetail  Get newsDB failed. ");
            return;
        }
        Logger.Instance.Debug("OnTapBannerShowDetail");
        NewsDetail.Create(false);
        if (NewsDetail.g_Instance != null)
        {
            NewsDetail.g_Instance.SetData(data, 1);
        }
    }
    /// <summary>
    /// 更新顯示的跑馬燈著
    /// </summary>
    public void UpdateDisplayNewsBanner()
    {
        // An invalid index leaves the current banner on screen instead of destroying it.
        DB_GOVERNMENT_DATA data = null;
        if (0 <= m_NewsBannerIndex && m_NewsBanners.Count > m_NewsBannerIndex)
            data = m_NewsBanners[m_NewsBannerIndex];
        if (null == data)
        {
            Logger.Instance.Debug("  UpdateDisplayNewsBanner  Get newsDB failed. ");
            return;
        }
        if (null != m_NewsBanner)
        {
            // Each change replaces the banner object instead of reusing it, so only one banner is
            // parented under the anchor at a time.
            GameObject.Destroy(m_NewsBanner.gameObject);
        }

        m_NewsBanner = DataLoadManager.Instance.LoadUI<NewsBanner>("CalraRio/NewsWnd/NewsBanner");
        m_NewsBanner.transform.parent = m_AnchorNewsBanner.transform;
        m_NewsBanner.transform.localPosition = Vector3.zero;
        // The style is set before SetData so the data is shown in rolling style.
        m_NewsBanner.m_Style = NewsBanner.STYLE.ROLLING;
        m_NewsBanner.SetData(data);
    }

    // 關閉此視窗
    private void OnClose()
    {
        GameObject.Destroy(gameObject);
    }

    // 回前視窗
    private void OnBtnBack()
    {
        OnClickExit();
    }

    // 關閉此視窗
    public void OnBtnExit()
    {
        OnClickExit();
    }

    private void OnBtnEqpSetChange()
    {
        // Refused while the tutorial is running; the check also shows its own alert.
        if (TutorialWnd.CheckInTutorialOrAlert())
        {
            return;
        }
        AttribWndEqpset.Create();
    }

    private void OnBtnToAttrib()
    {
        m_PanelAttrib.SetActive(true);
        m_PanelElement.SetActive(false);
    }

    private void OnBtnToElement()
    {
        m_PanelAttrib.SetActive(false);
        m_PanelElement.SetActive(true);
    }

    /// <summary>
    /// Opens the point-allocation window and destroys this one, so returning means recreating this
    /// window.
    /// </summary>
    private void OnBtnUsingPts()
    {
        AttribWndNew.Create(false);
        OnClose();
    }

    /// <summary>
    /// The support panel acts first, then this window is destroyed regardless of whether that panel
    /// exists.
    /// </summary>
    public void OnBtnEqpSuppPickup()
    {
        if (null != m_BottomSupp)
        {
            m_BottomSupp.OnBtnEqpSuppPickup();
        }
        OnClose();
    }

    public void EqpSuppSaveToServer(long[] items)
    {
        if (null != m_BottomSupp)
        {
            m_BottomSupp.EqpSuppSaveToServer(items);
        }
    }

    // 取得是否正滑動當中
    public bool IsSliding()
    {
        return (1 == m_PanelIsRunning);
    }

    // 滑動至職業
    public void OnBtnSlideToJob()
    {
        OnBtnSlideTo(PreSlideTo(BottomPanelType.JOB, m_posJob));
    }

    // 滑動至屬性
    public void OnBtnSlideToPro()
    {
        OnBtnSlideTo(PreSlideTo(BottomPanelType.Personal, m_posPro));
    }

    // 滑動至裝備
    public void OnBtnSlideToEqp()
    {
        OnBtnSlideTo(PreSlideTo(BottomPanelType.Equip, m_posEqp));
    }

    // 滑動至寵物
    public void OnBtnSlideToEtc()
    {
        OnBtnSlideTo(PreSlideTo(BottomPanelType.Support, m_posEtc));
    }

    // 滑動至外觀
    public void OnBtnSlideToVis()
    {
        OnBtnSlideTo(PreSlideTo(BottomPanelType.Visual, m_posVis));
    }


    //--------------
    private void OnBtnSlideTo(IEnumerator coroutine)
    {
        if (m_PanelNow >= PanelState.Init)
        {
            m_PanelNow = PanelState.Scrolling;
            StartCoroutine(coroutine);
        }
    }

    public void OnBtnJumpToPro(GameObject go)
    {
        OnBtnJumpTo(BottomPanelType.Personal, m_posPro);
    }

    public void OnBtnJumpToJob(GameObject go)
    {
        OnBtnJumpTo(BottomPanelType.JOB, m_posJob);
    }

    public void OnBtnJumpToEqp(GameObject go)
    {
        OnBtnJumpTo(BottomPanelType.Equip, m_posEqp);
    }

    public void OnBtnJumpToEtc(GameObject go)
    {
        OnBtnJumpTo(BottomPanelType.Support, m_posEtc);
    }

    public void OnBtnJumpToVis(GameObject go)
    {
        OnBtnJumpTo(BottomPanelType.Visual, m_posVis);
    }

    //--------------
    private void OnBtnJumpTo(BottomPanelType type, Vector3 position)
    {
        g_BottomPanelType = type;
        m_PanelRoot.transform.position = position;
        m_PanelNow = PanelState.Init;
        m_PanelIsRunning = (int)PanelState.Init;

        m_BottomTabs.SetData(type);
        MakeBottomPanel(type);
    }

    // 載入所選擇的屬性欄位
    private void MakeBottomPanel(BottomPanelType type)
    {
        switch (type)
        {
            case BottomPanelType.Personal:
                break;
            case BottomPanelType.Support:
                if (null == m_BottomSupp)
                {
                    m_BottomSupp = DataLoadManager.Instance.LoadUI<AttribBottomSupp>("CalraRio/AttribWnd/AttribBottomSupp");
                    m_BottomSupp.transform.parent = m_AnchorBottoms[(int)type].transform;
                    m_BottomSupp.transform.localPosition = Vector3.zero;
                }
                break;
            case BottomPanelType.Visual:
                if (null == m_BottomVisual)
                {
                    m_BottomVisual = AttribBottomVisual.Create(m_AnchorBottoms[(int)type]);
                }
                break;
        }
    }

    // 載入後開始滑動視窗
    private IEnumerator PreSlideTo(BottomPanelType type, Vector3 position)
    {
        while (m_PanelNow == PanelState.Scrolling)
        {
            if (m_PanelIsRunning == (int)PanelState.Init)
            {
                m_PanelIsRunning = (int)PanelState.ScrollStart;
                StartCoroutine(SlideTo(position, m_PanelRoot));
            }
            yield return null;
        }

        m_PanelRoot.transform.position = position;
        m_PanelNow = PanelState.Init;
        m_PanelIsRunning = (int)PanelState.Init;
        g_BottomPanelType = type;
        yield return null;
    }
    
    //--------------
    private IEnumerator SlideTo(Vector3 posT, GameObject a)
    {
        // Uses real time so the 0.4 second slide runs even when Time.timeScale is paused.
        const float FTotalTime = 0.4f;
        float timeStart = Time.realtimeSinceStartup;

        while (Time.realtimeSinceStartup - timeStart < FTotalTime)
        {
            // Lerps from the current position by the elapsed fraction, so the motion eases out: at
            // 0.1 s the step is 0.25 and the root covers a quarter of the remaining distance in
            // that frame. The loop can stop short of the target, so PreSlideTo snaps to the exact
            // position afterward.
            float step = (Time.realtimeSinceStartup - timeStart) / FTotalTime;
            a.transform.position = Vector3.Lerp(a.transform.position, posT, step);
            yield return null;
        }
        m_PanelNow = PanelState.ScrollEnd;


        yield return null;
    }

    private IEnumerator SlideToOrg001(Vector3 dir, Vector3 posT, GameObject a)
    {
        m_PanelIsRunning = (int)PanelState.ScrollStart;
        const float fStep = 0.35f;
        Vector3 posAnow = a.transform.position;
        Vector3 posTarget = posT;
        // 速簡移動
        int i = 0;
        float f = 66.1f;
        while (i <= 999999)
        {
            float dist = Vector3.Distance(posTarget, posAnow);
            if (dist < 14.3f)
            {
                break;
            }
            else
            {
                f*=fStep;
                if (f < 2.1f)
                {
                    f = 2.1f;
                }
                a.transform.position += dir * f * 10.1f;
                posAnow = a.transform.position;
            }
            yield return null;
        }

        m_PanelNow = PanelState.ScrollEnd;
        yield return null;
    }

    //--------------
    public void ReleasePanelBottom(BottomPanelType type, Vector3 oldPos, SortedList<Vector3, Action> posAction)
    {
        if (TutorialWnd.Instance)
        {
            return;
        }

        if (type == g_BottomPanelType)
        {
            foreach (var keyValue in posAction)
            {
                if (360f >= Vector3.Distance(m_PanelRoot.transform.position, keyValue.Key))
                {
                    keyValue.Value();
                    return ;
                }
            }
            // reset
            m_PanelRoot.transform.position = oldPos;
        }
    }

    //--------------
    public void DragPanelBottom(GameObject go, Vector2 delta, BottomPanelType type, Action toLeft, Action toRight)
    {
        if (TutorialWnd.Instance)
        {
            return;
        }

        if (type == g_BottomPanelType)
        {
            m_PanelRoot.transform.position+= new Vector3(delta.x, 0f, 0f);
            if (2f < delta.y)
            {
                return ;
            }
            else if (-2f < delta.y)
            {
                return ;
            }

            if (6f < delta.x )
            {
                if (null != toLeft)
                {
                    toLeft();
                }
            }

            if (-6f > delta.x)
            {
                if (null != toRight)
                {
                    toRight();
                }
            }
        }
    }
    
    //--------------
    public void ReleasePanelPro()
    {
    }

    //--------------
    public void DragPanelPro(GameObject go, Vector2 delta)
    {
    }

    //--------------
    public void ReleasePanelJob()
    {
    }
    
    //--------------
    public void DragPanelJob(GameObject go, Vector2 delta)
    {
    }

    //--------------
    public void ReleasePanelEqp()
    {

    }

    //--------------
    public void DragPanelEqp(GameObject go, Vector2 delta)
    {

    }



    //--------------
    public void ReleasePanelEtc(GameObject go = null)
    {
    }

    //--------------
    public void DragPanelEtc(GameObject go, Vector2 delta)
    {

    }

    //--------------
    public void ReleasePanelVis()
    {
    }

    //--------------
    public void DragPanelVis(GameObject go, Vector2 delta)
    {

    }
    /// <summary>
    /// 將角色的屬性數據變更為六角圖的資料
    /// </summary>
    /// <param name="ev">角色的屬性</param>
    /// <param name="hBase">角色的基底</param>
    private float GetPlayerHexData(int ev, float hBase)
    {
        float result = ev / hBase;
        result = 0.1f > result ? 0.1f : result;
        return result;
    }
    private void UpdateHexElement()
    {
        // Both charts are reset to unit scale before they are drawn and enlarged to 1.3 when done.
        m_ElementHexAttack.transform.localScale = Vector3.one;
        m_ElementHexDefense.transform.localScale = Vector3.one;

        var attrs = PlayerParams.Instance.Attribute;
        //攻擊
        int maxDamage = attrs.MaxElementDamage;
        // A zero maximum becomes 1 to avoid dividing by zero; every value is then zero and each
        // point sits at the 0.1 floor.
        float hexBase = maxDamage == 0 ? 1 : maxDamage;

        System.Func<Element, float> GetPlayerHexDataCompress = (element) =>
        {
            return GetPlayerHexData(attrs.GetElementDamage(element), hexBase);
        };

        // The six ratios are passed in the order Light, Fire, Air, Dark, Water, Earth, followed by
        // 64; OnAbilityNumber below takes the raw values in the same order.
        m_hexDiagram.OnSetHexDiagram(
            GetPlayerHexDataCompress(Element.Light),
            GetPlayerHexDataCompress(Element.Fire),
            GetPlayerHexDataCompress(Element.Air),
            GetPlayerHexDataCompress(Element.Dark),
            GetPlayerHexDataCompress(Element.Water),
            GetPlayerHexDataCompress(Element.Earth),
            64f);

        m_hexDiagram.OnAbilityNumber(attrs.GetElementDamage(Element.Light),
                                    attrs.GetElementDamage(Element.Fire),
                                    attrs.GetElementDamage(Element.Air),
                                    attrs.GetElementDamage(Element.Dark),
                                    attrs.GetElementDamage(Element.Water),
                                    attrs.GetElementDamage(Element.Earth));
        //防禦

        maxDamage = attrs.MaxElementResist;
        // Resist uses its own maximum, so the two charts are scaled independently.
        hexBase = maxDamage == 0 ? 1 : maxDamage;

        System.Func<Element, float> GetPlayerHexDataCompress2 = (element) =>
        {
            return GetPlayerHexData(attrs.GetElementResist(element), hexBase);
        };

        m_hexDiagram2.OnSetHexDiagram(
            GetPlayerHexDataCompress2(Element.Light),
            GetPlayerHexDataCompress2(Element.Fire),
            GetPlayerHexDataCompress2(Element.Air),
            GetPlayerHexDataCompress2(Element.Dark),
            GetPlayerHexDataCompress2(Element.Water),
            GetPlayerHexDataCompress2(Element.Earth),
            64f);
        m_hexDiagram2.OnAbilityNumber(attrs.GetElementResist(Element.Light),
                                    attrs.GetElementResist(Element.Fire),
                                    attrs.GetElementResist(Element.Air),
                                    attrs.GetElementResist(Element.Dark),
                                    attrs.GetElementResist(Element.Water),
                                    attrs.GetElementResist(Element.Earth));

        m_ElementHexAttack.transform.localScale = new Vector3(1.3f, 1.3f, 1.3f);
        m_ElementHexDefense.transform.localScale = new Vector3(1.3f, 1.3f, 1.3f);
    }


    //===切換UI的上下=================
    public void SwopUp()
    {
        m_LeftBut.SetActive(true);
        m_RightBut.SetActive(false);
        m_Attrib.SetActive(true);

        m_AttribArea.SetActive(false);
        m_ElementArea.SetActive(true);
    }

    public void SwopDown()
    {
        m_LeftBut.SetActive(false);
        m_RightBut.SetActive(true);
        m_Attrib.SetActive(true);

        m_AttribArea.SetActive(true);
        m_ElementArea.SetActive(false);
    }

    #region 更換職業界面

    /// <summary>
    /// The 3D anchor is hidden while the picker is open and shown again only through the picker's
    /// OnBack. Any earlier picker is destroyed first. Picking the job already in use sends nothing;
    /// any other pick posts a change request, and the reply comes back through HandleM2C_ChangeJob.
    /// </summary>
    public void ShowChageJob()
    {
        m_AnchorChar3D.SetActive(false);

        if (this.JobPicker)
        {
            GameObject.Destroy(this.JobPicker.gameObject);
        }
        JobPicker.LoadChangeJob((view) =>
        {
            this.JobPicker = view;
            view.OnBack += (v) =>
            {
                GameObject.Destroy(v.gameObject);
                m_AnchorChar3D.SetActive(true);
            };
            view.OnPick += (v, j) =>
            {
                if (PlayerParams.Instance.Jobs.CurrentType != j)
                {
                    NetworkTask.PostPacket(new TELRELIN.Network.Protocols.C2M_ChangeJob() { job = j });
                };
            };
        });
    }

    #endregion

    public void ShowExplanationValue()
    {
        m_AnchorChar3D.SetActive(false);
        m_Magnifier.SetActive(false);
        m_ExplanationValue.SetActive(true);
    }

    /// <summary>
    /// Resets the first scroll bar found to its start so the next open begins at the top.
    /// </summary>
    public void CloseExplanationValue()
    {
        m_AnchorChar3D.SetActive(true);
        m_Magnifier.SetActive(true);
        m_ExplanationValue.SetActive(false);
        UIScrollBar uib = m_ExplanationValue.GetComponentInChildren<UIScrollBar>();

        if (null != uib)
        {
            uib.scrollValue = 0f;
        }
    }

    // 新聞 (更改為"功能介紹")
    public void OnEtcNews(GameObject go)
    {
        if (TutorialWnd.CheckInTutorialOrAlert())
        {
            return;
        }

        if (SingletonMonoBehaviour<FunctionOption>.Instance.m_bFeatFunc)
        {
            Logger.Instance.Debug("AttribWnd  OnBtnEtcNews->Feat ");
            FeatWnd.Create(false);    
        }
        else
        {
            Logger.Instance.Debug("AttribWnd  OnBtnEtcNews->News ");
            NewsList.Create(false);

        }
        OnClose();
    }

    /// <summary>
    /// 按下禮物區按鈕
    /// </summary>
    public void ClickGiftButtons()
    {
        if (TutorialWnd.CheckInTutorialOrAlert())
        {
            return;
        }
        if (GiftWnd.g_Instance!=null)
        {
            GameObject.Destroy(GiftWnd.g_Instance);
        }
        GiftWnd.Create(false);
    }

    /// <summary>
    /// 覆寫個人訊息
    /// </summary>
    public void OpenEditPlayerMessageWnds()
    {
        if (TutorialWnd.CheckInTutorialOrAlert())
        {
            return;
        }
        if (null == m_EditPlayerMessageWnd)
        {
            m_EditPlayerMessageWnd = EditPlayerMessageWnd.Create();
        }
    }

    /// <summary>
    /// 設置職業的圖片
    /// </summary>
    public void UpdateJobIcon()
    {
        // The sprite name is "job" plus the job id padded to three digits, for example id 7 gives
        // "job007". Nothing changes when there is no current job data.
        DB_JOB_DATA jdb = PlayerParams.Instance.Jobs.CurrentJobData;
        if (null != jdb)
        {
            var job = _JOB_.GetData(jdb.uType);
            m_JobIcon.atlas = DataLoadManager.Instance.LoadAtlas("Data/icon1/icon1");
            m_JobIcon.spriteName = "job" + job.id.ToString("000");
        }
    }

    /// <summary>
    /// 前往道具欄
    /// </summary>
    private void OnBtnItemBags()
    {
        // SetData is called on the new bag through its static instance right after Create, then
        // this window is destroyed.
        ItemWndBag.Create(false);
        ItemWndBag.g_Instance.SetData();
        OnClose();
    }
    /// <summary>
    /// 首次創建設置職業墨佈
    /// </summary>
    public void SetJobBuffList()
    {
        // Old entries are destroyed first so repeated calls do not stack duplicates.
        UnityEngineExtension.DestroyChildrenObjects(m_ExplanGrid);
        UnityEngineExtension.DestroyChildrenObjects(m_CommentTable);

        JobBuffStr = string.Empty;

        var jobs = PlayerParams.Instance.Jobs;

        // Buffs for the current job type are kept only when none of their rules is JOB_BUFF_SHARE,
        // then sorted by required job level. Shared buffs show a shared label and the rest show
        // the required job's name, and missing short or full comments fall back to a default
        // string.
        var buffList = TELRELIN.GameData._JOB_BUFF_.Range(jobs.CurrentType)
                                             .Where(s => s.RuleArgs.Rules.All(r => r != TELRELIN.GameData.BuffRuleArguments.Rule.JOB_BUFF_SHARE))
                                             .OrderBy(s => s.CondJobLv)
                                             .Select(s => new { Level = s.CondJobLv, Target = s.Share ? _STRING_.GetString(4325) : _JOB_.GetData(s.CondJob).pName,
                                                                                               Comment = string.IsNullOrEmpty(s.Comment) ? _STRING_.GetString(4324) : s.Comment,
                                                                                               FullComment = string.IsNullOrEmpty(s.FullComment) ? _STRING_.GetString(4324) : s.FullComment });

        foreach (var v in buffList)
        {
            ExplanText t = ExplanText.Create(m_ExplanGrid.gameObject);
            t.OpenExplanText(v.Level ,v.Target, v.Comment);
            SkillDetail s= SkillDetail.Create(m_CommentTable.gameObject);
            s.SetSkillDetail(v.Level, v.Target, v.Comment, v.FullComment);
            // Only reached buffs enter JobBuffStr: at job level 10 with buffs at levels 5, 10 and
            // 20, the first two comments are joined with newlines.
            if (PlayerParams.Instance.Jobs.CurrentJobLevel >= v.Level)
            {
                JobBuffStr = JobBuffStr + v.Comment + "\n";
            }
        }
        

        // The grid and table lay out their new children on their next update.
        m_ExplanGrid.repositionNow = true;
        m_CommentTable.repositionNow = true;

    }

    /// <summary>
    /// 更新個人資訊
    /// </summary>
    public void UpdataPlayerMessage()
    {
        // Both the main label and the emotion frame label are refreshed, then a prompt window is
        // shown.
        var player = PlayerParams.Instance;

        string str = player.m_pMessage;

        m_MessageLabel.text = str;
        m_EmotionMessage.text = str;

        // 資料改變顯示訊息框 提醒玩家存檔
        CommonAskWnd.CreateCommonAskWnd(_STRING_.GetString(1017), _STRING_.GetString(3126),null,null,"CalraRio/Common/CommonAskWnd");
    }

    protected override void Awake()
    {
        base.Awake();

        // Gift data is requested only when StageSelf has an instance.
        if (StageSelf.g_Instance)
        {
            // 拉取玩家禮物資料
            NetworkTask.PostPacket(new C2M_GetGift { ReloadDB = true });
        }

        GameObject obj = m_BtnEqpSwitch;
        if (null != obj)
        {
            // The switch button is wired here rather than in Start, and only when the field is
            // assigned.
            UIEventDispatcher.Get(obj.gameObject).onTap += OnTapStyleSetSwitchBtn;
        }
    }

    protected override void Start()
    {
        base.Start();
        UIEventDispatcher.Get(m_BtnNewsBannerToLeft.gameObject).onTap += OnTapBannerToLeft;
        UIEventDispatcher.Get(m_BtnNewsBannerToRight.gameObject).onTap += OnTapBannerToRight;
        UIEventDispatcher.Get(m_BtnNewsBanner.gameObject).onTap += OnTapBannerShowDetail;

        // m_BottomTabs must exist before the jump below, since OnBtnJumpTo calls SetData on it.
        if (null == m_BottomTabs)
        {
            m_BottomTabs = AttribBottomTabs.Create(m_AnchorBottomTabs);
        }

        switch (g_BottomPanelType)
        {
            case BottomPanelType.Personal:
                OnBtnJumpToPro(null);
                break;
            case BottomPanelType.JOB:
                OnBtnJumpToJob(null);
                break;
            case BottomPanelType.Equip:
                OnBtnJumpToEqp(null);
                break;
            case BottomPanelType.Support:
                OnBtnJumpToEtc(null);
                break;
            case BottomPanelType.Visual:
                OnBtnJumpToVis(null);
                break;
        }


        if (UpPage == 0)
        {
            m_LeftBut.SetActive(false);
        }

        // 新聞剪彩區設置
        m_NewsBannerIndex = 0;
        // Cleared and rebuilt each time the window starts, with the index reset to 0 so the first
        // rolling banner is shown.
        m_NewsBanners.Clear();
        var gs = PlayerParams.Instance.m_GovernmentList.Values;
        for (int i = 0; i < gs.Count; i++)
        {
            var g = gs[i];
            if (g.IsRollingBanner)
                m_NewsBanners.Add(g);
        }
        UpdateDisplayNewsBanner();
        if (StageMenu.Instance.m_RecomEqpSprite.gameObject.activeSelf)
            StageMenu.Instance.m_RecomEqpSprite.SetActive(false);

        if (SingletonMonoBehaviour<FunctionOption>.Instance.m_bFeatFunc)
        {
            m_FeatOrNewsButton.text = _STRING_.GetString(7097);
            m_FeatOrNewsIcon.spriteName = "k0091";
        }
        else
        {
            m_FeatOrNewsButton.text = _STRING_.GetString(4504);
            m_FeatOrNewsIcon.spriteName = "Icon0047";
        }
    }

    // Call By C# UIEventDispatcher
    public void OnTapStyleSetSwitchBtn(GameObject obj)
    {
        if (TutorialWnd.CheckInTutorialOrAlert())
        {
            return;
        }

        // Asks the server to flip between the two sets: set 0 requests 1, and any other value
        // requests 0. This method only posts the request.
        var eqpset = PlayerParams.Instance.EquipManager.GetEqpset(192);
        if (null != eqpset)
        {
            NetworkTask.PostPacket(new C2M_SwitchEqpset { SwitchSet = (byte)((0 == eqpset.CurrentSwitchSet) ? 1 : 0) });
        }
    }

    public void ClickRankingButton()
    {
        Logger.Instance.Notice("MainMenu::ClickRankingButton");
        if (null != MainScreenControll.g_Instance)
        {
            MainScreenControll.g_Instance.ClickRankingButton();
        }
    }

    public void ClickAutoEqpSet()
    {
        // During either tutorial battle stage an alert is shown instead; the block applies only
        // when both the tutorial and stage windows exist.
        if (null != TutorialWnd.Instance && null != StageWnd.Instance)
        {
            if (StageWnd.Instance.StageID == (uint)GAME_TUTORIAL_STAGE.GAME_TUTORIAL_STAGE_BATTLE_A ||
                StageWnd.Instance.StageID == (uint)GAME_TUTORIAL_STAGE.GAME_TUTORIAL_STAGE_BATTLE_B)
            {
                CommonAskWnd.Alert(903, 0);
                return;
            }
        }

        AutomaticEqpset.Create(192);
    }

    /// <summary>
    /// 設置提示我的未領取道具
    /// </summary>
    public void SetNewAwardIcon()
    {
        // The number of entries in the activity award list drives the award badge.
        var awards = PlayerParams.Instance.Activitys.m_ActivityAwardList.Count();
        
        SetGiftTip(awards);
    }

    /// <summary>
    /// 設置提示我的未領取道具實作
    /// </summary>
    /// <param name="count"></param>
    private void SetGiftTip(int count)
    {
        // Counts up to 99 are printed as they are, so 150 shows "99+"; the badge is hidden at 0.
        if (count <= MAX_WANT)
        {
            m_NewAwardText.text = count.ToString();
        }
        else
        {
            m_NewAwardText.text = "99+";
        }
        m_NewAward.gameObject.SetActive(count > 0);
    }

    /// <summary>
    /// 打開遊戲說明視窗
    /// </summary>
    public void OpenGameDirections()
    {
        // Does nothing if a directions window is already open; otherwise it opens one on the
        // attribute page and destroys this window.
        if (null != GameDirections.g_Instance)
        {
            return;
        }
        GameDirections.Create().WakeUpAttribPage();
        if (null != g_Instance)
        {
            GameObject.Destroy(g_Instance.gameObject);
        }
    }
    /// <summary>
    /// 獲得裝備欄的動態資訊ID
    /// </summary>
    private void InfoEquipUID()
    {
        // Rebuilds the three UID lists from the equip manager for 192, 208 and 209; the values are
        // passed as they stand.
        EquipItemUID.Clear();
        SuppWeaponUID.Clear();
        SuppArmorUID.Clear();
        var manager = PlayerParams.Instance.EquipManager;
        SuppWeaponUID = manager.GetEquipsID(208).ToList();
        SuppArmorUID = manager.GetEquipsID(209).ToList();
        EquipItemUID = manager.GetEquipsID(192).ToList();
    }

    /// <summary>
    /// 申請裝配重試
    /// </summary>
    private IEnumerator CheckRepeatEqpset()
    {
        // The short wait leaves the equip manager time to apply the job change before the sets are
        // compared.
        yield return new WaitForSeconds(0.1f);
        InfoEquipUID();
        // If an item is both in the main set and in the weapon set, the weapon set is resent
        // without the shared items. For example, weapon set {1,2,3} with main set {2,5} sends
        // {1,3}. The armor set below follows the same rule with its own set.
        if (SuppWeaponUID.Intersect(EquipItemUID).Any())
        {
            var itemUID = SuppWeaponUID.Except(EquipItemUID);
            C2M_EqpsetSave send = new C2M_EqpsetSave();
            //讀取武器 頁的 快捷欄位
            send.eqpset = PlayerParams.Instance.EquipManager.GetOrCreateEqpset(208);
            send.eqpset.CurrentSetItems = itemUID.ToArray();
            NetworkTask.PostPacket(send);
        }
        if (SuppArmorUID.Intersect(EquipItemUID).Any())
        {
            var itemUID = SuppArmorUID.Except(EquipItemUID);
            C2M_EqpsetSave send = new C2M_EqpsetSave();
            //讀取護甲 頁的 快捷欄位
            send.eqpset = PlayerParams.Instance.EquipManager.GetOrCreateEqpset(209);
            send.eqpset.CurrentSetItems = itemUID.ToArray();
            NetworkTask.PostPacket(send);
        }
    }

    public void EquipPoint()
    {
        // The equipment tab tip is shown exactly when at least one recommendation sprite is
        // active.
        if (this.m_BottomTabs && this.m_BottomTabs.TipEqp)
        {
            this.m_BottomTabs.TipEqp.SetActive(this.m_EqpRecommendSprite.Any(sprite => sprite.gameObject.activeSelf));
        }
    }

    public void OpenEmotionObj()
    {
        // Moves the self-info block and the 3D panel into the emotion frame, scaled to 1.1, and
        // hides their usual anchors; CloseEmotionObj moves them back to m_PlayerInfo and
        // m_AnchorChar3D.
        m_EmotionPlayerName.text = PlayerParams.Instance.m_pName;
        m_AreaSelfInfo.transform.parent = m_EmotionInfo;
        m_AreaSelfInfo.transform.localPosition = Vector3.zero;

        m_PanelChar3D.transform.parent = m_EmotionAnchorChar3D;
        m_PanelChar3D.transform.localScale = new Vector3(1.1f,1.1f,1.1f);
        m_PanelChar3D.transform.localPosition = Vector3.zero;
        m_EmotionMessage.text = PlayerParams.Instance.m_pMessage;

        m_AnchorChar3D.SetActive(false);
        m_PlayerInfo.SetActive(false);
        m_EmotionObj.SetActive(true);
    }

    public void CloseEmotionObj()
    {
        m_AreaSelfInfo.transform.parent = m_PlayerInfo;
        m_AreaSelfInfo.transform.localPosition = Vector3.zero;

        m_PanelChar3D.transform.parent = m_AnchorChar3D.transform;
        m_PanelChar3D.transform.localScale = new Vector3(1.1f, 1.1f, 1.1f);
        m_PanelChar3D.transform.localPosition = Vector3.zero;

        m_AnchorChar3D.SetActive(true);
        m_PlayerInfo.SetActive(true);
        m_EmotionObj.SetActive(false);

        // When the main screen opened this window only for the player info, closing the emotion
        // frame also closes the window and clears that flag.
        if (MainScreenControll.g_Instance.m_OpenPlayerInfoFlag)
        {
            OnBtnExit();
            MainScreenControll.g_Instance.m_OpenPlayerInfoFlag = false;
        }
    }

    #region 屬性界面切到裝備技能
    public void OpenEquipSkill()
    {
        //打開裝備技能視窗
        EquipSkill.Create(false);
    }
    private void OpenPresentSkill(GameObject obj)
    {
        // Swaps the property and main menu sprites and hides the magnifier and 3D panel while the
        // skill view is open; OnPresentSkillBack, passed as the back callback, restores all four.
        PresentSkill presentSkill = PresentSkill.Create(m_PresentSkill);
        presentSkill.SetData(OnPresentSkillBack);
        m_PropertySprite.spriteName = "property02";
        m_MainMenuBtnPic.spriteName = "main01";
        m_Magnifier.SetActive(false);
        m_PanelChar3D.SetActive(false);

    }
    private void OnPresentSkillBack()
    {
        m_PropertySprite.spriteName = "property01";
        m_MainMenuBtnPic.spriteName = "main02";
        m_Magnifier.SetActive(true);
        m_PanelChar3D.SetActive(true);
    }
    #endregion
    public void OpenSelfGameDirections()
    {
        // Same rule as OpenGameDirections, but it opens the self list page before destroying this
        // window.
        if (null != GameDirections.g_Instance)
        {
            return;
        }
        GameDirections.Create().WakeUpSelfListPage();
        if (null != g_Instance)
        {
            GameObject.Destroy(g_Instance.gameObject);
        }
    }

}
