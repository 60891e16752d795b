/*
 * Drives an equipment merge screen: the player picks a target item, then the window slides to a
 * materials list where up to ten other items can be chosen. Each chosen material adds to an
 * experience gain and a money cost kept in one shared DataItemChosen, which feeds three display
 * nodes. Confirming checks that the materials can still raise the target and that the player has
 * enough money, then posts a C2M_ItemMerge packet and moves the result root to an animation page.
 * When AnimeMergeResult receives the new item, a coroutine fills the exp bars, then either plays a
 * level-up animation or shows the old and new items in the result panel. Pages are switched by
 * moving root transforms to positions recorded in Start.
 */
using UnityEngine;
using System.Collections;
using TELRELIN.Game;
using TELRELIN.Game.ItemSystem;
using TELRELIN.Game.Client;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;
using System.Collections.Generic;
using System.Linq;
using TELRELIN;
using TELRELIN.Data;
using TELRELIN.NetworkTasks;
using System;

/// <summary>
/// 装备界面场景
/// </summary>
public class ItemWndMerge : BaseWnd, IItemListUI, IItemMergeUI {

    /// <summary>
    /// Tracks which of the two side-by-side pages m_WndRoot shows; OnBtnBack reads it to decide
    /// whether back leaves the window or returns to the equipment page.
    /// </summary>
    enum SUB_WND :byte {
        EQUIP = 0,
        MATERIAL,
    }
    /// <summary>
    /// Also the page offset: if m_WndRoot starts at x=0, the material page is shown by moving it to
    /// x=-720.
    /// </summary>
    private const int MAX_WIDTH_GAME_FIELD = 720;   // 游戏窗口宽度
    /// <summary>
    /// Enforced in OnBtnMaterialAdd and shown as the second number of the count label.
    /// </summary>
    private const int MAX_NUM_MATERIAL = 10;        // 一次合成能使用的最大材料数量
    /// <summary>
    /// Create destroys any earlier instance before loading a new one, so this always refers to the
    /// newest window.
    /// </summary>
    public static ItemWndMerge g_Instance;

    Vector3 m_posEqp;
    Vector3 m_posMat;
    
    SUB_WND m_WndNow;

    public GameObject m_WndRoot;       //  整体装备界面
    public GameObject m_WndMergeResult;       //  合成结果界面
    /// <summary>
    /// m_posMcfm, m_posMani and m_posMres are the positions of m_WndMergeResultRoot for the
    /// confirm, animation and result pages, all set in Start.
    /// </summary>
    Vector3 m_posMcfm;
    Vector3 m_posMani;
    Vector3 m_posMres;                // 合成结果子界面
    public GameObject m_WndMergeResultRoot;// 合成结果子界面的目标位置

    /// <summary>
    /// SetData registers all three nodes in m_DataChosen, so one UpdateItemDB or exp change
    /// refreshes every node.
    /// </summary>
    public NodeItemChosen m_ItemChosen;     // 所选装备 I
    public NodeItemChosen m_ItemChosenConfirm;     // 所选装备 II
    public NodeItemChosen m_ItemChosenAnime;     // 所选装备 Anime

    /// <summary>
    /// OnBtnResultExit puts the animation node back under this anchor; ReadyToShowResult moves it
    /// under the result anchor.
    /// </summary>
    public GameObject m_ItemChosenAnimeAnchor;     // 所选装备 Anime 锚点1 即保存点
    public GameObject m_ItemChosenResultAnchor;     // 所选装备 Anime 锚点2 即合成结果点

    public UISprite m_BlockerDark;

    /// <summary>
    /// Null until SetData runs; IsProperMaterial returns false while it is null.
    /// </summary>
    DataItemChosen m_DataChosen;   // 以上界面的数据
    public DataItemChosen DataChosen
    {
        get
        {
            return m_DataChosen;
        }
    }

    public NodeItemList    m_ItemListEqp ;  // 道具列表 - 装备
    public NodeItemList    m_ItemListMat ;  // 道具列表 - 材料
    /// <summary>
    /// Snapshot of the material list's selection taken by ItemSelectedUpdate. It is null after
    /// ItemSelectedClear, so ItemSelectedGetItemByIndex and SendOutItemMerge need an update first.
    /// </summary>
    List<DataItemPanel> m_ItemSelected;
    public NodeResultPanel m_ResultPanel;

    public UILabel    m_TextMatSelect ; // 材料选取数量
    private int       m_NumMatSelected;
    /// <summary>
    /// Captured in SendOutItemMerge before the packet is posted, so OnBtnJumpToMres compares the
    /// new reinforce level against the pre-merge one.
    /// </summary>
    public DB_ITEM_DATA   OldItemDB;
    public DB_EQUIP_ITEM_DATA OldEquDB;
    private DB_ITEM_DATA    NewItemDB;
    public DB_EQUIP_ITEM_DATA NewEquDB;
    /// <summary>
    /// Counted in SetData and written to the "EquipCount" preference on both back and exit.
    /// </summary>
    private int m_MergeCount; // 界面打开时玩家拥有的装备的总数(包括装备栏中的), 用于判断是不是解锁了新格子,因为用鼠标选中一个新格子时也会改变. 

    /// <summary>
    /// Builds a fresh window instead of reusing this one, ignoring the previous window.
    /// </summary>
    public override void Resume()
    {
        base.Resume();
        Create(true).SetData();
    }

    /// <summary>
    /// Loads the window prefab and parents it under the main panel.
    /// </summary>
    public static ItemWndMerge Create(bool isIgnorePreviousWnd = false)
    {
        if(g_Instance != null)
        {
            Destroy(g_Instance.gameObject);
        }
        g_Instance = DataLoadManager.Instance.LoadUI<ItemWndMerge>("CalraRio/ItemWnd/ItemWndMerge", true);
        g_Instance.transform.parent = MainPanel.Instance.Main;
		
        g_Instance.ChangeNowWnd(isIgnorePreviousWnd);

        return g_Instance;
    }

    /// <summary>
    /// Must follow Create before any selection happens. A new DataItemChosen discards the earlier
    /// exp and money totals.
    /// </summary>
    public void SetData()
    {
        m_ItemListEqp.SetData(
            NodeItemList.ItemSortType.GetTime,
            false,
            NodeItemList.ItemFilterType.EQP,
            ITEM.UI_GROUP.MERGE_EQP,
            null);

        m_ItemChosen.SetData(ITEM.UI_GROUP.MERGE_MAT);
        m_ItemChosenConfirm.SetData(ITEM.UI_GROUP.MERGE_CFM);
        m_ItemChosenAnime.SetData(ITEM.UI_GROUP.MERGE_ANI);
        
        m_DataChosen = new DataItemChosen();
        m_DataChosen.AddDisplay(m_ItemChosen);
        m_DataChosen.AddDisplay(m_ItemChosenConfirm);
        m_DataChosen.AddDisplay(m_ItemChosenAnime);

        m_WndMergeResult.gameObject.SetActive(false);

        m_MergeCount = PlayerParams.Instance.Items.BagItems.Where(item => _ITEM_EquipExpansion.IsEquipment(item.ItemData)).Count();
    }

    #region 对各种界面控件的响应
    /// <summary>
    /// 只能在批量材料选取界面使用，用来按“取消材料”键后，打开所选择单个装备降低的合成经验 
    /// </summary>
    /// <param name="itdb"></param>
    public void OnBtnMaterialRemove(DB_ITEM_DATA itdb)
    {
        // Mirrors GetExpGain, so removing a material subtracts exactly what adding it added. For
        // example, a same-element weapon with base gain 101 gives 151.5, truncated to 151, both
        // ways. A target must already be chosen.
        float expscale = 1.0f;
        // 添加武器同时兼顾属性因素，前端有提示
        if (itdb.ItemData.IsWeapon() && itdb.ItemData.cMainElement == m_DataChosen.m_DBItem.ItemData.cMainElement)
        {
            expscale += 0.5f;
        }
        long exp = (long)(itdb.GetReinforceExpGain() * expscale);

        long money = itdb.GetReinforceMoneyCost();

        m_DataChosen.UpdateExpGet(-exp);
        m_DataChosen.UpdateMoneyCost(-money);
        // 减少一个材料的个数
        m_NumMatSelected--;
        m_TextMatSelect.text = _STRING_.Format( 4174, m_NumMatSelected, MAX_NUM_MATERIAL );
    }

    /// <summary>
    /// 只能在批量材料选取界面使用，用来过滤掉一些不符合要求的材料装备 
    /// </summary>
    /// <param name="itdb"></param>
    /// <returns></returns>
    public bool IsProperMaterial(DB_ITEM_DATA itdb)
    {
        // Checks run in order and the first failure rejects the material: no target, the target
        // itself, a locked item, an equipped item, an item in equipment set 0, or a material that
        // cannot raise the target.
        if (m_DataChosen == null)
        {
            return false;
        }
        if (m_DataChosen.m_DBItem == null)
        {
            return false;
        }
        if (itdb.UniqID == m_DataChosen.m_DBItem.UniqID)
        {
            // 不能拖自己
            return false;
        }

        if (itdb.IsLocked)
        {
            return false;
        }
        if (PlayerParams.Instance.IsEquipped(itdb))
        {
            return false;
        }
        if (PlayerParams.Instance.IsInEqpset(itdb, 0))
        {
            return false;
        }
        if (!CheckCanReinforce(m_DataChosen.m_DBItem, m_DataChosen.m_EquipData, itdb))
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Returns true when the target is below max reinforce and the material gives positive exp.
    /// Otherwise it returns true only if the material has a base buff in the group of one of the
    /// target's upgradable buffs. Null equip data gives false.
    /// </summary>
    public static bool CheckCanReinforce(DB_ITEM_DATA tergetItem, DB_EQUIP_ITEM_DATA targetEquip, DB_ITEM_DATA materialItem)
    {
        if (targetEquip == null)
        {
            return false;
        }
        if (!targetEquip.IsReinforceMax(tergetItem) && materialItem.GetReinforceExpGain() > 0)
        {
            return true;
        }
        var buffSettings = targetEquip.GetAllBuffs(tergetItem)
            .Select(id => _GAME_SETTING_<uint, _BUFF_>.GetData(id))
            .Where(bs => bs != null && bs.CanUpgrade);
        // Filled on the first upgradable buff, so the material's buffs are never read when the
        // target has none.
        uint[] allBuffIds = null;
        foreach (var buffSetting in buffSettings)
        {
            if (allBuffIds == null)
            {
                allBuffIds = materialItem.GetAllInRankBaseBuffs().ToArray();
            }
            if (allBuffIds.Any(id => TELRELIN.GameData._BUFF_.GroupContainsId(buffSetting.uGroup, id)))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Same-element weapon materials give 1.5x; the cast truncates, e.g. 33 becomes 49.5, then 49.
    /// </summary>
    private long GetExpGain(DB_ITEM_DATA itdb) {
        float expscale = 1.0f;
        if (itdb.ItemData.IsWeapon() && itdb.ItemData.cMainElement == m_DataChosen.m_DBItem.ItemData.cMainElement) {
            expscale += 0.5f;
        }
        return (long)(itdb.GetReinforceExpGain() * expscale);
    }

    /// <summary>
    /// 只能在批量材料选取界面使用，用来选定合成材料的使用
    /// </summary>
    /// <param name="itdb"></param>
    public bool OnBtnMaterialAdd(DB_ITEM_DATA itdb)
    {
        // Suitability is checked before the cap; on false, the totals and the counter stay
        // unchanged.
        if (!IsProperMaterial(itdb))
        {
            return false;
        }
        // With ten materials already chosen, any further add returns false.
        if (MAX_NUM_MATERIAL <= m_NumMatSelected)
        {
            return false;
        }
        long exp = GetExpGain(itdb);

        long money = itdb.GetReinforceMoneyCost();

        m_DataChosen.UpdateExpGet(exp);
        m_DataChosen.UpdateMoneyCost(money);
        //增加一个材料的个数
        m_NumMatSelected++;
        m_TextMatSelect.text = string.Empty+_STRING_.Format(4174, m_NumMatSelected, MAX_NUM_MATERIAL );//添加字符串
        return true;
    }

    //选中一个装备后执行，更新_DataChosen的内容，
    public void OnBtnChooseItem(DB_ITEM_DATA itdb)
    {
        // Resets the label to zero and clears the material selection, because materials are judged
        // against the target that was just replaced.
        m_TextMatSelect.text = string.Empty+_STRING_.Format(4174, 0, MAX_NUM_MATERIAL);//添加字符串
        m_DataChosen.UpdateItemDB(itdb);

        if (m_ItemListMat != null)
        {
            m_ItemListMat.ItemListSelectNone();
        }
    }

    //跳转到材料附魔界面
    public void OnBtnJumpToMat()
    {
        TELRELIN.Logger.Instance.Warning(" WndMerge OnBtnJumpToMat ");
        //方便使用 材料合成装备 的功能
        m_ItemListMat.SetData(
            NodeItemList.ItemSortType.GetTime,
            false,
            NodeItemList.ItemFilterType.EQP,
            ITEM.UI_GROUP.MERGE_MAT,
            null);
        // Refreshes the list before the page slides into view.
        m_ItemListMat.UpdateData(null);

        m_WndRoot.transform.position = m_posMat;
        m_WndNow = SUB_WND.MATERIAL;
    }

    /// <summary>
    /// 用来从材料界面跳回装备界面
    /// </summary>
    public void OnBtnJumpToEqp()
    {
        TELRELIN.Logger.Instance.Warning("OnBtnJumpToEqp");
        m_WndRoot.transform.position = m_posEqp;
        m_WndNow = SUB_WND.EQUIP;
    }

    /// <summary>
    /// 前后更换合成子界面
    /// </summary>
    public void OnBtnJumpToMcfn()
    {
        m_WndMergeResultRoot.transform.position = m_posMcfm;
    }

    public void OnBtnJumpToMani()
    {
        m_WndMergeResultRoot.transform.position = m_posMani;
    }

    public void OnBtnJumpToMres() {
        // When the reinforce level rose, only the level-up animation starts here; otherwise the
        // result panel is shown directly.
        NewEquDB = DB_EQUIP_ITEM_DATA.Load(NewItemDB);
        if (NewEquDB.reinforce > OldEquDB.reinforce) {
            ShowLevelUp();
        }
        else {
            ReadyToShowResult();
        }
    }

    public void ReadyToShowResult() {
        m_ResultPanel.ShowResult(OldItemDB, NewItemDB);
        // Cleared once shown; SendOutItemMerge sets it again for the next merge.
        OldEquDB = null;
        m_WndMergeResultRoot.transform.position = m_posMres;
        m_ItemChosenAnime.transform.parent = m_ItemChosenResultAnchor.transform;
        m_ItemChosenAnime.transform.position = m_ItemChosenResultAnchor.transform.position;
    }

    #endregion

    /// <summary>
    /// 关闭窗口，必须做相应处理
    /// </summary>
    void OnClose()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// 按下back后，回到制作界面
    /// </summary>
    void OnBtnBack()
    {
        // pdb_avatar.dwReinforceTimes ( < 1.7.0 ) 已更名为 ( >= 1.7.0 ) pdb_avatar.dwEquipCount
        // 借助为 pdb_avatar.dwReinforceTimes 设置的 Key: EquipCount ， 险恶用心。
        PlayerPrefs.SetInt("EquipCount", m_MergeCount);
        // Both paths store the equipment count first.
        switch(m_WndNow) {
            case SUB_WND.EQUIP:
                {
                    BackToPreWnd();
                }
                break;
            case SUB_WND.MATERIAL:
                {
                    // When the window opened with an item preselected from ItemWndDetail, the
                    // material page was the entry page, so back leaves the window.
                    if (ItemWndDetail.g_ItemSelected != null)
                    {
                        BackToPreWnd();
                    }
                    else
                    {
                        OnBtnJumpToEqp();
                    }
                }
                break;
            default:
                break;
        }
    }

    public void ItemSelectedClear()
    {
        TELRELIN.Logger.Instance.Debug(" -- -- -- ItemSelectedClear ");
        m_TextMatSelect.text = string.Empty+ _STRING_.Format(4174, 0, MAX_NUM_MATERIAL);//添加字符串
        if (m_ItemSelected != null)
        {
            m_ItemSelected.Clear();
            m_ItemSelected = null;
        }
        m_NumMatSelected = 0;
    }

    /// <summary>
    /// 查看ItemSelectedList中记录的内容变化
    /// </summary>
    public void ItemSelectedUpdate(NodeItemList nil)
    {
        // Drops the old snapshot, then takes the count from the list's current selection.
        ItemSelectedClear();
        m_ItemSelected = nil.GetItemListSelected();
        m_NumMatSelected = m_ItemSelected.Count;
    }

    /// <summary>
    /// 获取点击选择的装备
    /// </summary>
    /// <param name="idx"></param>
    /// <returns></returns>
    public DB_ITEM_DATA ItemSelectedGetItemByIndex(int idx)
    {
        // Only the upper bound is checked, so idx must be non-negative and a snapshot must exist.
        if (idx >= m_ItemSelected.Count)
        {
            return null;
        }
        return m_ItemSelected[idx].m_DBItem;
    }

    //点击合成按钮后，先从批量材料表单里，把选择项存到ItemSelected里，然后
    public void OnBtnMatGoMerge()
    {
        // With no materials selected, the confirm page is not opened.
        ItemSelectedUpdate(m_ItemListMat);
        if (m_NumMatSelected == 0)
        {
            return;
        }
        m_WndMergeResult.gameObject.SetActive(true);

        OnBtnJumpToMcfn();
    }

    /// <summary>
    /// Refreshes the equipment list, puts the animation node back, clears the material selection
    /// and makes the merged item the new target, so a following merge builds on the result.
    /// </summary>
    public void OnBtnResultExit() {
        m_ItemListEqp.UpdateData(null);
        m_WndMergeResult.gameObject.SetActive( false );

        m_ItemChosenAnime.transform.parent = m_ItemChosenAnimeAnchor.transform;
        m_ItemChosenAnime.transform.position = m_ItemChosenAnimeAnchor.transform.position;

        m_ItemListMat.ItemListSelectNone();

        if (NewItemDB != null) {
            m_DataChosen.UpdateItemDB(NewItemDB);
            NewItemDB = null;
        }
    }

    /// <summary>
    /// Closes the result page and reports the error as handled.
    /// </summary>
    public bool EscError() {
        OnBtnResultExit();
        return true;
    }

    public void OnBtnMergeExit()
    {
        m_WndMergeResult.gameObject.SetActive( false );
    }

    public void OnBtnMergeConfirm() {
        TELRELIN.Logger.Instance.Debug(" OnBtnMergeConfirm ");
        var anime = ItemMergeAnime.Create(gameObject);
        anime.SetFlyTo(m_ItemChosenConfirm.m_ItemPanel.m_NodeItem.m_ItemIcon.gameObject);
        anime.SetAndPlay(gameObject);
    }

    /// <summary>
    /// Array form of CheckCanReinforce: the exp check uses the sum of all materials' gains, and the
    /// buff check pools every material's base buffs. On failure it shows a dialog and returns
    /// false.
    /// </summary>
    public static bool CheckCanReinforceOrShowFail(DB_ITEM_DATA targetItem, DB_EQUIP_ITEM_DATA targetEquip, DB_ITEM_DATA[] materialItems) {
        if (targetEquip == null) {
            return false;
        }
        bool canAddExp = false;
        if (!targetEquip.IsReinforceMax(targetItem)) {
            if (canAddExp = materialItems.Sum(m => m.GetReinforceExpGain()) > 0) {
                return true;
            }
        }
        var buffSettings = targetEquip.GetAllBuffs(targetItem)
            .Select(id => _GAME_SETTING_<uint, _BUFF_>.GetData(id))
            .Where(bs => bs != null && bs.CanUpgrade);
        uint[] allBuffIds = null;
        foreach (var buffSetting in buffSettings) {
            if (allBuffIds == null) {
                allBuffIds = materialItems.SelectMany(m => m.GetAllInRankBaseBuffs()).ToArray();
            }
            if (allBuffIds.Any(id => _BUFF_.GroupContainsId(buffSetting.uGroup, id))) {
                return true;
            }
        }
        CommonAskWnd.CreateCommonAskWnd(
            _STRING_.GetString(1011),
            _STRING_.GetString(canAddExp ? 4215u : 4224u),
            null, null, "CalraRio/Common/CommonAskWnd");
        return false;
    }

    /// <summary>
    /// 发送装备合成 
    /// </summary>
    public void SendOutItemMerge()
    {
        // The set keeps one id per UniqID even if a panel appears twice.
        var sacrficeIDs = new HashSet<long>();
        m_ItemSelected.ForEach(panel =>
        {
            sacrficeIDs.Add(panel.m_DBItem.UniqID);
        });

        var materialItems = m_ItemSelected.Select(p => p.m_DBItem).ToArray();

        // Order matters: reinforce check, then money check. Only then is the old state captured
        // and the packet sent, so a refused merge leaves OldItemDB untouched.
        if (!CheckCanReinforceOrShowFail(m_DataChosen.m_DBItem, m_DataChosen.m_EquipData, materialItems)) {
            return;
        }

        if (PlayerParams.Instance.m_lMoney < m_DataChosen.m_moneyCost) {
            CommonAskWnd.CreateCommonAskWnd(_STRING_.GetString(1011), _STRING_.GetString(451), null, null, "CalraRio/Common/CommonAskWnd");
            return;
        }

        OldItemDB = m_DataChosen.m_DBItem;
        OldEquDB = DB_EQUIP_ITEM_DATA.Load(OldItemDB);

        C2M_ItemMerge ff = new C2M_ItemMerge();

        ff.ItemMixType = 0;
        ff.SacrificeItemID = sacrficeIDs.ToArray();
        ff.TargetItemID = m_DataChosen.m_DBItem.UniqID;
        NetworkTask.PostPacket(ff, this);
        // The page moves to the animation without waiting for the reply.
        OnBtnJumpToMani();
    }

    /// <summary>
    /// The stored item is later read by OnBtnJumpToMres and OnBtnResultExit.
    /// </summary>
    public void AnimeMergeResult( DB_ITEM_DATA dbid )
    {
        NewItemDB = dbid;
        StartCoroutine(PlayMergeResult());
    }

    IEnumerator PlayMergeResult() {
        float now = Time.time;
        float lerpTime = 1.0f;// 播放主动耗费/增加点数显示动画的时间
        // Runs for one second. Each frame lerps from the bar's current fill toward the next fill
        // by elapsed/1. Because the start is reread each frame, the bar eases in: from 0.2 toward
        // 0.8 at t=0.5, it becomes 0.5 and starts from there next frame.
        while (Time.time < now + lerpTime)
        {
            for (int i = 0; i < m_DataChosen.m_ListDisplay.Count; i++)
            {
                float expNow = m_DataChosen.m_ListDisplay[i].m_SptExpNow.fillAmount;
                float expNext = m_DataChosen.m_ListDisplay[i].m_SptExpNext.fillAmount;
                float fillFloat = Mathf.Lerp(expNow, expNext, (Time.time-now)/lerpTime);
                m_DataChosen.m_ListDisplay[i].m_SptExpNow.fillAmount = fillFloat;
            }
            yield return null;
        }

        // Commits the gained exp so UpdateDisplay shows the new totals before the result page.
        m_DataChosen.m_expNow += m_DataChosen.m_expGet;
        m_DataChosen.m_expGet = 0;
        m_DataChosen.UpdateDisplay();
        OnBtnJumpToMres();
    }

    private void ShowLevelUp() {
        var levelUpAnime = LevelupAnime.Create(gameObject);
        levelUpAnime.SetActive(true);
        levelUpAnime.ResetAndPlay();
    }

    private void OnBtnExit()
    {
        PlayerPrefs.SetInt("EquipCount", m_MergeCount);
        OnClickExit();
    }

    #region 接口 IItemListUI
    public void ClickCloseButton()
    {
        OnBtnExit();
    }

    public void ClickBackButton()
    {
        OnBtnBack();
    }
    #endregion 接口 IItemListUI

    /// <summary>
    /// When delayUpdate is true, the lists are only marked for a later refresh; otherwise both
    /// refresh now.
    /// </summary>
    public void UpdateItemList(bool delayUpdate = false)
    {
        if (delayUpdate) {
            m_ItemListEqp.NeedUpdate();
            m_ItemListMat.NeedUpdate();
        }
        else {
            m_ItemListEqp.UpdateData(null);
            m_ItemListMat.UpdateData(null);
        }
    }

    /// <summary>
    /// 初始化各个界面的位置记录，以便日后按坐标转换界面
    /// </summary>
    void Start()
    {
        // Positions are taken from the scene layout. The result page is two widths left: an offset
        // of -1440 from the confirm position.
        m_posEqp = m_WndRoot.transform.position;
        m_posMat = m_posEqp + new Vector3(-MAX_WIDTH_GAME_FIELD, 0f, 0f);
         // 界面移动参数记录
        m_posMcfm = m_WndMergeResultRoot.transform.position;
        m_posMani = m_posMcfm + new Vector3(-MAX_WIDTH_GAME_FIELD, 0f, 0f);
        m_posMres = m_posMcfm + new Vector3(-1440f, 0f, 0f);
        // 主ui
        m_WndNow = SUB_WND.EQUIP;

        // If ItemWndDetail supplied an item, the window opens straight on the material page with
        // that item as target.
        StartJumpToMat();
    }

    public void StartJumpToMat()
    {
        if (ItemWndDetail.g_ItemSelected != null)
        {
            OnBtnChooseItem(ItemWndDetail.g_ItemSelected);
            OnBtnJumpToMat();
        }
    }

    /// <summary>
    /// ui按钮点击响应
    /// 合成材料中的“价值推荐”方法
    /// </summary>
    public void OnBtnMatSuggest()
    {
        // Passes the current count so the suggestion can account for materials already chosen.
        m_ItemListMat.MatSuggestSelect( m_NumMatSelected );
    }
}
