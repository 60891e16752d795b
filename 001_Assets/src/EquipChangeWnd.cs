/*
 * Lets the player choose a bag item for one equipment slot and apply it either by using the item
 * on the live equipment or by sending a changed equipment set to the server. Create loads the
 * window and replaces any earlier instance. SetData builds the candidate list and filter popup for
 * the slot in the static g_ChangeType, then hooks the item list's callbacks to this window. Each
 * panel is checked by IsProperEqp; a tap goes through OnPanelTap, which picks a save path with
 * GetSaveMode, posts a packet and resets the static target set id. Because g_ChangeType,
 * g_ChangeEqpSetId and g_NowEquipItem are static, they must hold the wanted slot and set before
 * SetData runs.
 */
using UnityEngine;
using TELRELIN.GameData;
using TELRELIN.Game;
using TELRELIN.Game.ItemSystem;
using TELRELIN.NetworkTasks;
using TELRELIN.Network.Protocols;
using System.Collections.Generic;
using System;
using System.Linq;
using TELRELIN.Game.Client;
using TELRELIN.Data;
using TELRELIN.Network.Protocols.Structure;
using TELRELIN.Game.JobSystem;
using AttribSystem = TELRELIN.Game.AttribSystem;

public class EquipChangeWnd : BaseWnd
{
    /// <summary>
    /// Refreshed by every UpdateUI call from m_NowEquipObj.m_DBItem. IsProperEqp compares UniqID
    /// against it to decide which panel is marked selected and which in-use item may still be
    /// tapped. Being static, it outlives the window and keeps whatever item was last shown.
    /// </summary>
    public static DB_ITEM_DATA g_NowEquipItem; //记录玩家实际装备的物品
    /// <summary>
    /// The values are implicit and run from 0 for GetTime to 31 for EqpElement, so ALL's explicit
    /// 32 sits right after the last member. Any member added after EqpElement would also take the
    /// value 32 and compare equal to ALL.
    /// </summary>
    public enum SortType : byte
    {
        GetTime,
        Reinforce, // 强化等级
        Rank, // 稀有等级
        LevelRequire,
        EqpRank,//装备等级
        EqpLV,//装备等级
        ExpGet,//获得经验
        EqpCount,//附魔数量
        Power, // 战力
        Attack, // 物攻
        Defend, // 物防
        Magic_Attack, // 魔攻
        Magic_Defend, // 魔防
        HP,
        MP,
        STR, // 力量
        VIT, // 体力
        INT, // 智力
        AGI, // 速度
        FAI, // 信仰
        DEX, // 灵巧
        Ground, // 地元素
        Water,  // 水元素
        Fire,   // 火元素
        Wind,   // 风元素
        Light,  // 光元素
        Dark,   // 暗元素
        Dodge,  // 闪避
        Hit,    // 命中
        Critical,   // 暴击
        Skill,  // 技能伤害
        EqpElement, //装备对应元素

        ALL = 32,  // 用来做必须全匹配的兼容。
    }
     
    /// <summary>
    /// The scrolling list of candidate items. SetData gives it a start-up sort, filter and group,
    /// plus the tap, long-press, per-panel check, item source and filter-popup callbacks.
    /// </summary>
    public NodeItemList m_ItemListEqpCh;
    public UIGrid m_Grid;
    public UIScrollBar m_Scroll;  

    /// <summary>
    /// Shows the item currently worn in the slot, or an empty state. UpdateUI copies its m_DBItem
    /// into g_NowEquipItem.
    /// </summary>
    public EquipChangeObj m_NowEquipObj;

    /// <summary>
    /// An instance copy of the slot, written by UpdateUI and read by UpdateNowEquip. MAX is its
    /// default, and GetChangeTypeCaption treats MAX as its own case.
    /// </summary>
    public TELRELIN.GameData.EquipSlot m_EquipChangeType = TELRELIN.GameData.EquipSlot.MAX;// 记录本界面要换取的装备类型
    /// <summary>
    /// Starts as an empty array, so CallBackEqpList returns an empty list rather than failing if
    /// SetDataChangeType has not filled it yet or hit no matching case.
    /// </summary>
    public DB_ITEM_DATA[] m_AllList = new DB_ITEM_DATA[0]; // 等待的筛选列表
    public List<EquipChangeObj> m_EquipChangeList = new List<EquipChangeObj>();
    /// <summary>
    /// Holds the single live window. Create destroys the object it points to before loading a new
    /// one.
    /// </summary>
    public static EquipChangeWnd g_Instance;

    public GameObject m_SelectWnd;
    public UIGrid m_FilterBtnGrid;
    public GameObject m_SelectFilterWnd;

    public GameObject m_FilterDaggerBtn;
    public GameObject m_FilterSwordBtn;
    public GameObject m_FilterEpeeBtn;
    public GameObject m_FilterBowBtn;
    public GameObject m_FilterBookBtn;
    public GameObject m_FilterStickBtn;
    public GameObject m_FilterStaffBtn;
    public GameObject m_FilterDualBtn;
    public GameObject m_FilterGunBtn;
    public GameObject m_FilterBoxingBtn;
    public GameObject m_FilterShiledBtn;
    public GameObject m_FilterRingBtn;
    public GameObject m_FilterWristBtn;


    public GameObject m_SortOrderButton;
    public bool isFilterSmallToBig = false;

    public UILabel m_FilterBtnText;
    public UILabel m_FilterAllTitle;

    public GameObject m_SelectSortWnd;
    public UILabel m_SortBtnText;
    public SortType m_SortType = SortType.GetTime;

    /// <summary>
    /// GetSaveMode returns one of these values, and OnPanelTap switches on it to post either a
    /// use-item packet or an equipment-set save packet.
    /// </summary>
    public enum SAVE_MODE : byte
    {
        USE_ITEM = 0,           //通过使用装备保存（USE）
        EQPSET_SAVE = 1,        //通过直接改变EQP保存（SAVE_ALL)
    }

    /// <summary>
    /// The equipment set that a tap edits. ACTUAL_EQPSET is the default, and GetSaveMode uses it to
    /// choose USE_ITEM for normal slots. It is written only by ChangeEqpsetIdSet and
    /// ChangeEqpsetIdReset, which also start or end EquipManager change mode, so the id and the
    /// mode are switched together.
    /// </summary>
    private static byte g_ChangeEqpSetId = DB_EQPSET_DATA.ACTUAL_EQPSET;

    /// <summary>
    /// The slot being edited, shared across instances. SetDataChangeType, IsProperEqp, GetSaveMode
    /// and OnPanelTap all read this static field rather than m_EquipChangeType.
    /// </summary>
    public static TELRELIN.GameData.EquipSlot g_ChangeType = TELRELIN.GameData.EquipSlot.MAX;

    /// <summary>
    /// Read-only on purpose. Writes go through ChangeEqpsetIdSet and ChangeEqpsetIdReset so that
    /// EquipManager's change mode is updated at the same time.
    /// </summary>
    public static byte ChangeEqpsetId
    {
        get
        {
            return g_ChangeEqpSetId;
        }
    }

    /// <summary>
    /// Called by the close and back buttons and at the end of OnPanelTap. After it runs, the next
    /// window edits live equipment and EquipManager is out of change mode.
    /// </summary>
    public static void ChangeEqpsetIdReset()
    {
        g_ChangeEqpSetId = DB_EQPSET_DATA.ACTUAL_EQPSET;
        PlayerParams.Instance.EquipManager.EndChangeMode();
    }

    /// <summary>
    /// Callers use this before opening the window to make taps edit a stored set instead of the
    /// worn equipment.
    /// </summary>
    public static void ChangeEqpsetIdSet(byte setID)
    {
        g_ChangeEqpSetId = setID;
        PlayerParams.Instance.EquipManager.SetChangeMode(setID);
    }

    /// <summary>
    /// Picks the save path from change mode, slot and target set. Without change mode the answer is
    /// USE_ITEM, even for a SUPP slot. In change mode, SUPP1 to SUPP5 give EQPSET_SAVE. Any other
    /// slot gives USE_ITEM only when the target is ACTUAL_EQPSET. Example: change mode on, slot
    /// HEAD, set id ACTUAL_EQPSET gives USE_ITEM; the same call with set id 2 gives EQPSET_SAVE.
    /// </summary>
    public static SAVE_MODE GetSaveMode()
    {
        if (!PlayerParams.Instance.EquipManager.IsInChangeMode())
        {
            TELRELIN.Logger.Instance.Debug(" GetSaveMode: NOT IsInChangeMode ret USE ");
            return SAVE_MODE.USE_ITEM;
        }

        switch (g_ChangeType)
        {
            case TELRELIN.GameData.EquipSlot.SUPP1:
            case TELRELIN.GameData.EquipSlot.SUPP2:
            case TELRELIN.GameData.EquipSlot.SUPP3:
            case TELRELIN.GameData.EquipSlot.SUPP4:
            case TELRELIN.GameData.EquipSlot.SUPP5: // 副手装备
                TELRELIN.Logger.Instance.Debug(" GetSaveMode: Slot.SUPP ret EQPSET.SAVE ");

                return SAVE_MODE.EQPSET_SAVE;

            default:
                if (EquipChangeWnd.ChangeEqpsetId == DB_EQPSET_DATA.ACTUAL_EQPSET)
                {
                    TELRELIN.Logger.Instance.Debug(" GetSaveMode: Slot.Other & EqpsetID==Actual ret USE ");

                    return SAVE_MODE.USE_ITEM;
                }
                else
                {
                    TELRELIN.Logger.Instance.Debug(" GetSaveMode: Slot.Other & EqpsetID!=Actual ret EQPSET.S ");

                    return SAVE_MODE.EQPSET_SAVE;
                }
        }
    }

    /// <summary>
    /// Builds a title from string 3876 followed by a slot label. MAX repeats 3876, and the five
    /// SUPP slots share label 3886. Every other slot reads label 3877 plus the slot's numeric enum
    /// value; for example, a slot with value 2 reads string 3879. EquipSlot's order must therefore
    /// stay aligned with those string ids.
    /// </summary>
    public static string GetChangeTypeCaption(TELRELIN.GameData.EquipSlot type)
    {
        switch (type)
        {
            case TELRELIN.GameData.EquipSlot.MAX:
                return _STRING_.GetString(3876) + _STRING_.GetString(3876);
            case EquipSlot.SUPP1:
            case EquipSlot.SUPP2:
            case EquipSlot.SUPP3:
            case EquipSlot.SUPP4:
            case EquipSlot.SUPP5:
                return _STRING_.GetString(3876) + _STRING_.GetString(3886);
            default:
                return _STRING_.GetString(3876) + _STRING_.GetString(3877u + (uint)type);
        }
    }

    /// <summary>
    /// Hides the filter popup, stores the slot in both the instance and the static field, and takes
    /// a fresh snapshot of the shown item. It runs from SetData after SetDataChangeType has filled
    /// m_NowEquipObj, and again from every IsProperEqp call.
    /// </summary>
    public void UpdateUI(TELRELIN.GameData.EquipSlot type)
    {
        m_SelectFilterWnd.SetActive(false);
        m_EquipChangeType = type;

        g_ChangeType = type;

        // 更新玩家实际装备信息
        g_NowEquipItem = m_NowEquipObj.m_DBItem;
    }

    /// <summary>
    /// Reloads the shown item from live equipment using the instance slot. g_NowEquipItem keeps the
    /// old item until the next UpdateUI call.
    /// </summary>
    public void UpdateNowEquip()
    {
        var ins = PlayerParams.Instance;
        var eqps = ins.EquipManager;

        var dat = eqps.GetActual(m_EquipChangeType);

        m_NowEquipObj.SetData(dat);
    }

    /// <summary>
    /// Resets before exiting so that change mode and a non-actual set id do not stay active after
    /// the window closes.
    /// </summary>
    public void ClickCloseButton()
    {
        ChangeEqpsetIdReset();
        OnClickExit();
    }

    /// <summary>
    /// If the attribute window exists, it is shown again and this window's object is destroyed.
    /// Otherwise the base class navigation returns to the previous window. Change mode is reset in
    /// both cases.
    /// </summary>
    public void ClickBackButton()
    {
        ChangeEqpsetIdReset();

        if (AttribWnd.g_Instance != null)
        {
            AttribWnd.g_Instance.gameObject.SetActive(true);
            Destroy(gameObject);
        }
        else
        {
            BackToPreWnd();
        }
    }

    /// <summary>
    /// Builds a new window through Create(true), which first destroys whatever g_Instance points
    /// to, then fills the new window from the static slot state.
    /// </summary>
    public override void Resume()
    {
        base.Resume();

        EquipChangeWnd obj = Create(true);
        obj.SetData();
    }

    /// <summary>
    /// The order matters here. SetDataChangeType fills m_AllList, the shown item and the filter
    /// callback. The list is configured next, and UpdateUI runs last so that g_NowEquipItem takes
    /// the item that SetDataChangeType just placed in m_NowEquipObj.
    /// </summary>
    public void SetData()
    {
        SetDataChangeType();

        // The list starts with GetTime sorting, the ALL filter and the EQP_CH_WND group, whatever
        // sort or filter was chosen before.
        m_ItemListEqpCh.SetData(NodeItemList.ItemSortType.GetTime,
            false,
            NodeItemList.ItemFilterType.ALL,
            ITEM.UI_GROUP.EQP_CH_WND);
        m_ItemListEqpCh.m_OnPanelClick = OnPanelTap;
        m_ItemListEqpCh.m_OnPanelPressed = OnPanelPressed;

        // The list gets IsProper as its per-panel check and CallBackEqpList as its item source, so
        // its contents come from m_AllList.
        m_ItemListEqpCh.m_IsProper = IsProper;
        m_ItemListEqpCh.m_GetItemList = CallBackEqpList;

        UpdateUI(g_ChangeType);
    }

    // 依照输入的装备类型设置变量
    public void SetDataChangeType()
    {
        // 获取过滤后的列表
        Func<Func<DB_ITEM_DATA, bool>, DB_ITEM_DATA[]> filterCarry2List = filter =>
            PlayerParams.Instance.Items.BagItems.Where(filter).ToArray();
        
        Func<ItemType, DB_ITEM_DATA[]> carry2List = type => filterCarry2List(i => i.ItemType == type);

        //获取与本装备类型相匹配的ItemType列表
        DB_ITEM_DATA item = PlayerParams.Instance.EquipManager.GetActual(g_ChangeType);

        // When the slot holds nothing, the display is told which slot is empty instead of being
        // given an item.
        if (item != null)
        {
            m_NowEquipObj.SetData(item);
        }
        else
        {
            m_NowEquipObj.Empty(g_ChangeType);
        }

        // The current job's data. Only the weapon, shield and SUPP cases use it, through CanEquip,
        // so only those lists drop items the job cannot equip.
        _JOB_ job = _JOB_.GetData(PlayerParams.Instance.Jobs.CurrentType);

        // Each slot sets the candidate list and, except for the SUPP slots, the filter popup. For
        // MAX or any slot not listed here, neither is touched and m_AllList keeps its earlier
        // contents. The SUPP slots leave m_OnClickFilter at its previous value.
        switch (g_ChangeType)
        {
            case TELRELIN.GameData.EquipSlot.HEAD:
                 m_AllList = carry2List(ItemType.Head);
                 m_ItemListEqpCh.m_OnClickFilter = HeadFilter;
                break;
            case TELRELIN.GameData.EquipSlot.FACE:
                m_AllList = carry2List(ItemType.Face);
                m_ItemListEqpCh.m_OnClickFilter = FaceFilter;
                break;
            case TELRELIN.GameData.EquipSlot.WEAPON:
                m_AllList = filterCarry2List(x => x.ItemData.IsWeapon() && x.ItemData.CanEquip(job));
                m_ItemListEqpCh.m_OnClickFilter = WeaponFilter;
                break;
            case TELRELIN.GameData.EquipSlot.SHIELD:
                m_AllList = filterCarry2List(x => x.ItemType == ItemType.Shield && x.ItemData.CanEquip(job));
                m_ItemListEqpCh.m_OnClickFilter = ShieldFilter;
                break;
            case TELRELIN.GameData.EquipSlot.ARMOR:
                m_AllList = carry2List(ItemType.Armor);
                m_ItemListEqpCh.m_OnClickFilter = ArmorFilter;
                break;
            case TELRELIN.GameData.EquipSlot.SUIT:
                m_AllList = carry2List(ItemType.Suit);
                m_ItemListEqpCh.m_OnClickFilter = SuitFilter;
                break;
            case TELRELIN.GameData.EquipSlot.BACK:
                m_AllList = carry2List(ItemType.Back);
                m_ItemListEqpCh.m_OnClickFilter = BackFilter;
                break;
            case TELRELIN.GameData.EquipSlot.BOOTS:
                m_AllList = carry2List(ItemType.Boots);
                m_ItemListEqpCh.m_OnClickFilter = BootsFilter;
                break;
            case TELRELIN.GameData.EquipSlot.DECORATION:
                m_AllList = carry2List(ItemType.Decoration);
                m_ItemListEqpCh.m_OnClickFilter = DecorationFilter;
                break;
            case TELRELIN.GameData.EquipSlot.RING:
                // Ring slots accept both Ring and Wrist items, matching the two type buttons in
                // RingFilter.
                m_AllList = filterCarry2List(x => x.ItemType == ItemType.Ring || x.ItemType == ItemType.Wrist);
                m_ItemListEqpCh.m_OnClickFilter = RingFilter;
                break;
            case TELRELIN.GameData.EquipSlot.SUPP4:
            case TELRELIN.GameData.EquipSlot.SUPP2:
            case TELRELIN.GameData.EquipSlot.SUPP1:
            case TELRELIN.GameData.EquipSlot.SUPP3:
            case TELRELIN.GameData.EquipSlot.SUPP5:
                // Concatenating onto an empty array produces the same items as the WEAPON case's
                // job-checked weapon list.
                m_AllList = new DB_ITEM_DATA[0];
                m_AllList = m_AllList.Concat(filterCarry2List(x => x.ItemData.IsWeapon() && (x.ItemData.CanEquip(job)))).ToArray();

                break;
        }
    }

    // 创建本窗口
    public static EquipChangeWnd Create(bool isIgnorePreWnd = false)
    {
        // 防止出现多级窗口的情况
        if (g_Instance != null)
        {
            Destroy(g_Instance.gameObject);
        }

        // Loads the window prefab, parents it under the main panel and sets its local z to -20.
        g_Instance = DataLoadManager.Instance.LoadUI<EquipChangeWnd>("CalraRio/EquipWnd/EquipChangeWnd", true);
        g_Instance.transform.parent = MainPanel.Instance.Main;
        g_Instance.gameObject.transform.localPosition = new Vector3(0, 0, -20);

        // Passes the caller's flag on; Resume passes true.
        g_Instance.ChangeNowWnd(isIgnorePreWnd);

        return g_Instance;
    }

    /// <summary>
    /// Returns a fresh List on every call, so changes the item list makes to it do not affect
    /// m_AllList.
    /// </summary>
    public List<DB_ITEM_DATA> CallBackEqpList()
    {
        return m_AllList.ToList();
    }

    public bool IsProper(IItemPanel ip)
    {
        return IsProperEqp(ip);
    }

    //装备用IsProper，只做属性判断，不做功能判断
    public bool IsProperEqp(IItemPanel ip)
    {
        var item = ip.m_DBItem;

        UpdateUI(g_ChangeType);

        switch (g_ChangeType)
        {
            case TELRELIN.GameData.EquipSlot.HEAD:
            case TELRELIN.GameData.EquipSlot.FACE:
            case TELRELIN.GameData.EquipSlot.WEAPON:
            case TELRELIN.GameData.EquipSlot.SHIELD:
            case TELRELIN.GameData.EquipSlot.ARMOR:
            case TELRELIN.GameData.EquipSlot.BACK:
            case TELRELIN.GameData.EquipSlot.SUIT:
            case TELRELIN.GameData.EquipSlot.BOOTS:
            case TELRELIN.GameData.EquipSlot.DECORATION:
            case TELRELIN.GameData.EquipSlot.RING:
            case TELRELIN.GameData.EquipSlot.SUPP4:
            case TELRELIN.GameData.EquipSlot.SUPP2:
            case TELRELIN.GameData.EquipSlot.SUPP1:
            case TELRELIN.GameData.EquipSlot.SUPP3:
            case TELRELIN.GameData.EquipSlot.SUPP5:
                var player = PlayerParams.Instance;
                var equip = player.EquipManager;

                // With no stage instance or no outlook, this block is skipped, so neither the sex
                // check nor this selection mark happens.
                if (StageSelf.g_Instance && StageSelf.g_Instance.m_Outlook != null)
                {
                    /// 身体性别不匹配
                    if (g_NowEquipItem != null && g_NowEquipItem.UniqID == item.UniqID)
                    {
                        // The mark is set before the sex check, so the worn item stays selected
                        // even when the check then rejects it.
                        ip.IsSelected = true;
                    }

                    if (!item.ItemData.ForSex(StageSelf.g_Instance.m_Outlook.Sex)) { return false; }
                }

                DB_EQPSET_DATA eqpset = equip.GetEqpset(DB_EQPSET_DATA.ACTUAL_EQPSET);
                // Despite its name, canUse is true when the item is already placed in the actual
                // set's current items or in one of the two support sets. Such an item then passes
                // only when it is the one shown for this slot. Example: a sword held in the
                // support weapon set is refused while the WEAPON slot shows a different sword.
                bool canUse = eqpset.CurrentSetItems.Contains(item.UniqID) || player.IsInEqpset(item, DB_EQPSET_DATA.SUPP_WEAPON) || player.IsInEqpset(item, DB_EQPSET_DATA.SUPP_SHIELD);
                if (canUse)
                {
                    if (g_NowEquipItem != null && g_NowEquipItem.UniqID == item.UniqID)
                    {
                        ip.IsSelected = true;
                    }
                    else
                    {
                        return false;
                    }
                }

                break;

            default:
                if (item != null && g_NowEquipItem != null && g_NowEquipItem.UniqID == item.UniqID)
                {
                    ip.IsSelected = true;
                }
                break;
        }

        return true;
    }

    /// <summary>
    /// A long press opens the item detail window without running IsProperEqp, so items that cannot
    /// be tapped can still be inspected.
    /// </summary>
    void OnPanelPressed(IItemPanel ip)
    {
        ItemWndDetail.Create(ip.m_DBItem);
    }

    /// <summary>
    /// Returns early when IsProperEqp refuses the item; in that case the set id and change mode are
    /// not reset. Otherwise it posts one packet according to GetSaveMode and then resets the set
    /// id.
    /// </summary>
    void OnPanelTap(IItemPanel ip)
    {
        var item = ip.m_DBItem;
        if (!IsProperEqp(ip)) { return; }

        switch (GetSaveMode())
        {
            case SAVE_MODE.EQPSET_SAVE:
                {
                    var eqpMng = PlayerParams.Instance.EquipManager;

                    C2M_EqpsetSave cmd = new C2M_EqpsetSave();

                    // 获取装备
                    cmd.eqpset = eqpMng.GetOrCreateEqpset(ChangeEqpsetId);
                    cmd.eqpset.uJob = PlayerParams.Instance.Jobs.CurrentType;


                    // 替换装备                   
                    DB_ITEM_DATA newItem = null;
                    // Tapping the item that is already in this slot of the target set leaves
                    // newItem null, so SetEquip clears the slot. Example: the set's HEAD holds the
                    // item with UniqID 7; tapping item 7 clears HEAD, and tapping item 9 places
                    // item 9 there.
                    if (item.UniqID != eqpMng.GetEquipID(ChangeEqpsetId, g_ChangeType))
                    {
                        newItem = item;
                    }

                    // For set id 255 the change is applied twice, first with CurrentSwitchSet 0
                    // and then with 1. The packet carries CurrentSwitchSet 1 and the ids read
                    // after the second SetEquip.
                    if (cmd.eqpset.cId == 255)
                        cmd.eqpset.CurrentSwitchSet = 0;

                    eqpMng.SetEquip(ChangeEqpsetId, g_ChangeType, newItem);


                    // The ids are read after SetEquip, so the packet carries the set with the
                    // change already applied.
                    cmd.eqpset.CurrentSetItems = eqpMng.GetEquipsID(ChangeEqpsetId);

 
                    if (cmd.eqpset.cId == 255)
                    {
                        cmd.eqpset.CurrentSwitchSet = 1;

                        eqpMng.SetEquip(ChangeEqpsetId, g_ChangeType, newItem);

                        cmd.eqpset.CurrentSetItems = eqpMng.GetEquipsID(ChangeEqpsetId);         
                    }


                    //发送数据
                    NetworkTask.PostPacket(cmd);
                    break;
                }
            case SAVE_MODE.USE_ITEM:
                {
                    // Sends only the item's UniqID and passes this window along with the packet.
                    NetworkTask.PostPacket(new C2M_UseItem { item = item.UniqID }, this);
                    break;
                }
        }

        // Runs after either path, so the next window edits live equipment unless ChangeEqpsetIdSet
        // is called again.
        ChangeEqpsetIdReset();
    }

    // 头套
    public static void HeadFilter(INodeItemList nodeList)
    {
        int center = 4180;

        Dictionary<UInt32, FilterBtnSet> dict = new Dictionary<uint, FilterBtnSet>();
        dict.Add(4021, new FilterBtnSet(true, go => nodeList.SetFilter(NodeItemList.ItemFilterType.ALL)));              //si 全部
        dict.Add(4026, new FilterBtnSet(true, go => nodeList.SetFilter(NodeItemList.ItemFilterType.EQUIPPED))); //h 装备中
        dict.Add(4027, new FilterBtnSet(true, go => nodeList.SetFilter(NodeItemList.ItemFilterType.NOT_REINFORCED)));

        dict.Add(5527, new FilterBtnSet(false, null)); //u 品质筛选
        dict.Add(4031, new FilterBtnSet(false, go => nodeList.SetFilter(NodeItemList.ItemFilterType.RANK_N)));           //n
        dict.Add(4032, new FilterBtnSet(false, go => nodeList.SetFilter(NodeItemList.ItemFilterType.RANK_R)));           //R
        dict.Add(4033, new FilterBtnSet(false, go => nodeList.SetFilter(NodeItemList.ItemFilterType.RANK_SR)));          //sr
        dict.Add(4034, new FilterBtnSet(false, go => nodeList.SetFilter(NodeItemList.ItemFilterType.RANK_UR)));          //ur

        dict.Add(5643, new FilterBtnSet(false, null));
        dict.Add(641, new FilterBtnSet(true, go => nodeList.SetFilterElement(AttribSystem.Element.Earth)));
        dict.Add(642, new FilterBtnSet(true, go => nodeList.SetFilterElement(AttribSystem.Element.Water)));
        dict.Add(643, new FilterBtnSet(true, go => nodeList.SetFilterElement(AttribSystem.Element.Fire)));
        dict.Add(644, new FilterBtnSet(true, go => nodeList.SetFilterElement(AttribSystem.Element.Air)));
        dict.Add(645, new FilterBtnSet(true, go => nodeList.SetFilterElement(AttribSystem.Element.Light)));
        dict.Add(646, new FilterBtnSet(true, go => nodeList.SetFilterElement(AttribSystem.Element.Dark)));

        dict.Add(4183, new FilterBtnSet(false, null));
        // This head-type button is the only entry in this method that differs from the other
        // single-type filters.
        dict.Add(3814, new FilterBtnSet(true, go => nodeList.SetFilterItemType(ItemType.Head)));
        dict.Add(1052, new FilterBtnSet(false, null));
        dict.Add(4029, new FilterBtnSet(true, go => nodeList.SetFilter(NodeItemList.ItemFilterType.MATERIAL))); //q  素材
        dict.Add(4030, new FilterBtnSet(true, go => nodeList.SetFilter(NodeItemList.ItemFilterType.SELL))); //jiejing  解禁
        dict.Add(4020, new FilterBtnSet(true, go => nodeList.SetFilter(NodeItemList.ItemFilterType.LOCKED))); //suoding  锁定
        dict.Add(4185, new FilterBtnSet(true, go => nodeList.SetFilter(NodeItemList.ItemFilterType.UNLOCKED))); //wei suoding 未锁定

        // CreateGeneric receives the center id cast to uint, together with the whole map.
        ItemWndFilter.CreateGeneric((uint)center, dict);

    }

    // 脸饰
    public static void FaceFilter(INodeItemList nodeList)
    {
        int center = 4180;

        Dictionary<UInt32, FilterBtnSet> dict = new Dictionary<uint, FilterBtnSet>();
        dict.Add(4021, new FilterBtnSet(true, go => nodeList.SetFilter(NodeItemList.ItemFilterType.ALL)));              //si 全部
        dict.Add(4026, new FilterBtnSet(true, go => nodeList.SetFilter(NodeItemList.ItemFilterType.EQUIPPED))); //h 装备中
        dict.Add(4027, new FilterBtnSet(true, go => nodeList.SetFilter(NodeItemList.ItemFilterType.NOT_REINFORCED)));

        dict.Add(5527, new FilterBtnSet(false, null)); //u 品质筛选
        dict.Add(4031, new FilterBtnSet(false, go => nodeList.SetFilter(NodeItemList.ItemFilterType.RANK_N)));           //n
        dict.Add(4032, new FilterBtnSet(false, go => nodeList.SetFilter(NodeItemList.ItemFilterType.RANK_R)));           //R
        dict.Add(4033, new FilterBtnSet(false, go => nodeList.SetFilter(NodeItemList.ItemFilterType.RANK_SR)));          //sr
        dict.Add(4034, new FilterBtnSet(false, go => nodeList.SetFilter(NodeItemList.ItemFilterType.RANK_UR)));          //ur

        dict.Add(5643, new FilterBtnSet(false, null));
        dict.Add(641, new FilterBtnSet(true, go => nodeList.SetFilterElement(AttribSystem.Element.Earth)));
        dict.Add(642, new FilterBtnSet(true, go => nodeList.SetFilterElement(AttribSystem.Element.Water)));
        dict.Add(643, new FilterBtnSet(true, go => nodeList.SetFilterElement(AttribSystem.Element.Fire)));
        dict.Add(644, new FilterBtnSet(true, go => nodeList.SetFilterElement(AttribSystem.Element.Air)));
        dict.Add(645, new FilterBtnSet(true, go => nodeList.SetFilterElement(AttribSystem.Element.Light)));
        dict.Add(646, new FilterBtnSet(true, go => nodeList.SetFilterElement(AttribSystem.Element.Dark)));

        dict.Add(4183, new FilterBtnSet(false, null));
        dict.Add(3815, new FilterBtnSet(true, go => nodeList.SetFilterItemType(ItemType.Face)));
        dict.Add(1052, new FilterBtnSet(false, null));
        dict.Add(4029, new FilterBtnSet(true, go => nodeList.SetFilter(NodeItemList.ItemFilterType.MATERIAL))); //q  素材
        dict.Add(4030, new FilterBtnSet(true, go => nodeList.SetFilter(NodeItemList.ItemFilterType.SELL))); //jiejing  解禁
        dict.Add(4020, new FilterBtnSet(true, go => nodeList.SetFilter(NodeItemList.ItemFilterType.LOCKED))); //suoding  锁定
        dict.Add(4185, new FilterBtnSet(true, go => nodeList.SetFilter(NodeItemList.ItemFilterType.UNLOCKED))); //wei suoding 未锁定
        // Opens the same generic filter window with the face layout.
        ItemWndFilter.CreateGeneric((uint)center, dict);
    }

    // 武器
    public static void WeaponFilter(INodeItemList nodeList)
    {
        int center = 4180;

        Dictionary<UInt32, FilterBtnSet> dict = new Dictionary<uint, FilterBtnSet>();
        dict.Add(4021, new FilterBtnSet(true, go => nodeList.SetFilter(NodeItemList.ItemFilterType.ALL)));              //si 全部
        dict.Add(4026, new FilterBtnSet(true, go => nodeList.SetFilter(NodeItemList.ItemFilterType.EQUIPPED))); //h 装备中
        dict.Add(4027, new FilterBtnSet(true, go => nodeList.SetFilter(NodeItemList.ItemFilterType.NOT_REINFORCED)));

        dict.Add(5527, new FilterBtnSet(false, null)); //u 品质筛选
        dict.Add(4031, new FilterBtnSet(false, go => nodeList.SetFilter(NodeItemList.ItemFilterType.RANK_N)));           //n
        dict.Add(4032, new FilterBtnSet(false, go => nodeList.SetFilter(NodeItemList.ItemFilterType.RANK_R)));           //R
        dict.Add(4033, new FilterBtnSet(false, go => nodeList.SetFilter(NodeItemList.ItemFilterType.RANK_SR)));          //sr
        dict.Add(4034, new FilterBtnSet(false, go => nodeList.SetFilter(NodeItemList.ItemFilterType.RANK_UR)));          //ur

        dict.Add(5643, new FilterBtnSet(false, null));
        dict.Add(641, new FilterBtnSet(true, go => nodeList.SetFilterElement(AttribSystem.Element.Earth)));
        dict.Add(642, new FilterBtnSet(true, go => nodeList.SetFilterElement(AttribSystem.Element.Water)));
        dict.Add(643, new FilterBtnSet(true, go => nodeList.SetFilterElement(AttribSystem.Element.Fire)));
        dict.Add(644, new FilterBtnSet(true, go => nodeList.SetFilterElement(AttribSystem.Element.Air)));
        dict.Add(645, new FilterBtnSet(true, go => nodeList.SetFilterElement(AttribSystem.Element.Light)));
        dict.Add(646, new FilterBtnSet(true, go => nodeList.SetFilterElement(AttribSystem.Element.Dark)));

        dict.Add(4182, new FilterBtnSet(false, null));
        // Ten weapon-type buttons; each narrows the list to a single ItemType.
        dict.Add(3803, new FilterBtnSet(true, go => nodeList.SetFilterItemType(ItemType.Dagger)));
        dict.Add(3804, new FilterBtnSet(true, go => nodeList.SetFilterItemType(ItemType.Sword)));
        dict.Add(3810, new FilterBtnSet(true, go => nodeList.SetFilterItemType(ItemType.Dual)));
        dict.Add(3806, new FilterBtnSet(true, go => nodeList.SetFilterItemType(ItemType.Bow)));
        dict.Add(3809, new FilterBtnSet(true, go => nodeList.SetFilterItemType(ItemType.Staff)));
        dict.Add(3807, new FilterBtnSet(true, go => nodeList.SetFilterItemType(ItemType.Book)));
        dict.Add(3808, new FilterBtnSet(true, go => nodeList.SetFilterItemType(ItemType.Stick)));
        dict.Add(3805, new FilterBtnSet(true, go => nodeList.SetFilterItemType(ItemType.Epee)));
        dict.Add(3811, new FilterBtnSet(true, go => nodeList.SetFilterItemType(ItemType.Gun)));
        dict.Add(3812, new FilterBtnSet(true, go => nodeList.SetFilterItemType(ItemType.Boxing)));
        dict.Add(1052, new FilterBtnSet(false, null));
        dict.Add(4029, new FilterBtnSet(true, go => nodeList.SetFilter(NodeItemList.ItemFilterType.MATERIAL))); //q  素材
        dict.Add(4030, new FilterBtnSet(true, go => nodeList.SetFilter(NodeItemList.ItemFilterType.SELL))); //jiejing  解禁
        dict.Add(4020, new FilterBtnSet(true, go => nodeList.SetFilter(NodeItemList.ItemFilterType.LOCKED))); //suoding  锁定
        dict.Add(4185, new FilterBtnSet(true, go => nodeList.SetFilter(NodeItemList.ItemFilterType.UNLOCKED))); //wei suoding 未锁定

        // Opens the generic filter window with the weapon layout.
        ItemWndFilter.CreateGeneric((uint)center, dict);

    }

    // 副手
    public static void ShieldFilter(INodeItemList nodeList)
    {
        int center = 4180;

        Dictionary<UInt32, FilterBtnSet> dict = new Dictionary<uint, FilterBtnSet>();
        dict.Add(4021, new FilterBtnSet(true, go => nodeList.SetFilter(NodeItemList.ItemFilterType.ALL)));              //si 全部
        dict.Add(4026, new FilterBtnSet(true, go => nodeList.SetFilter(NodeItemList.ItemFilterType.EQUIPPED))); //h 装备中
        dict.Add(4027, new FilterBtnSet(true, go => nodeList.SetFilter(NodeItemList.ItemFilterType.NOT_REINFORCED)));

        dict.Add(5527, new FilterBtnSet(false, null)); //u 品质筛选
        dict.Add(4031, new FilterBtnSet(false, go => nodeList.SetFilter(NodeItemList.ItemFilterType.RANK_N)));           //n
        dict.Add(4032, new FilterBtnSet(false, go => nodeList.SetFilter(NodeItemList.ItemFilterType.RANK_R)));           //R
        dict.Add(4033, new FilterBtnSet(false, go => nodeList.SetFilter(NodeItemList.ItemFilterType.RANK_SR)));          //sr
        dict.Add(4034, new FilterBtnSet(false, go => nodeList.SetFilter(NodeItemList.ItemFilterType.RANK_UR)));          //ur

        dict.Add(5643, new FilterBtnSet(false, null));
        dict.Add(641, new FilterBtnSet(true, go => nodeList.SetFilterElement(AttribSystem.Element.Earth)));
        dict.Add(642, new FilterBtnSet(true, go => nodeList.SetFilterElement(AttribSystem.Element.Water)));
        dict.Add(643, new FilterBtnSet(true, go => nodeList.SetFilterElement(AttribSystem.Element.Fire)));
        dict.Add(644, new FilterBtnSet(true, go => nodeList.SetFilterElement(AttribSystem.Element.Air)));
        dict.Add(645, new FilterBtnSet(true, go => nodeList.SetFilterElement(AttribSystem.Element.Light)));
        dict.Add(646, new FilterBtnSet(true, go => nodeList.SetFilterElement(AttribSystem.Element.Dark)));

        dict.Add(4183, new FilterBtnSet(false, null));
        dict.Add(3802, new FilterBtnSet(true, go => nodeList.SetFilterItemType(ItemType.Shield)));
        dict.Add(1052, new FilterBtnSet(false, null));
        dict.Add(4029, new FilterBtnSet(true, go => nodeList.SetFilter(NodeItemList.ItemFilterType.MATERIAL))); //q  素材
        dict.Add(4030, new FilterBtnSet(true, go => nodeList.SetFilter(NodeItemList.ItemFilterType.SELL))); //jiejing  解禁
        dict.Add(4020, new FilterBtnSet(true, go => nodeList.SetFilter(NodeItemList.ItemFilterType.LOCKED))); //suoding  锁定
        dict.Add(4185, new FilterBtnSet(true, go => nodeList.SetFilter(NodeItemList.ItemFilterType.UNLOCKED))); //wei suoding 未锁定
        // Opens the generic filter window with the shield layout.
        ItemWndFilter.CreateGeneric((uint)center, dict);
    }

    // 衣服
    public static void ArmorFilter(INodeItemList nodeList)
    {
        int center = 4180;

        Dictionary<UInt32, FilterBtnSet> dict = new Dictionary<uint, FilterBtnSet>();
        dict.Add(4021, new FilterBtnSet(true, go => nodeList.SetFilter(NodeItemList.ItemFilterType.ALL)));              //si 全部
        dict.Add(4026, new FilterBtnSet(true, go => nodeList.SetFilter(NodeItemList.ItemFilterType.EQUIPPED))); //h 装备中
        dict.Add(4027, new FilterBtnSet(true, go => nodeList.SetFilter(NodeItemList.ItemFilterType.NOT_REINFORCED)));

        dict.Add(5527, new FilterBtnSet(false, null)); //u 品质筛选
        dict.Add(4031, new FilterBtnSet(false, go => nodeList.SetFilter(NodeItemList.ItemFilterType.RANK_N)));           //n
        dict.Add(4032, new FilterBtnSet(false, go => nodeList.SetFilter(NodeItemList.ItemFilterType.RANK_R)));           //R
        dict.Add(4033, new FilterBtnSet(false, go => nodeList.SetFilter(NodeItemList.ItemFilterType.RANK_SR)));          //sr
        dict.Add(4034, new FilterBtnSet(false, go => nodeList.SetFilter(NodeItemList.ItemFilterType.RANK_UR)));          //ur

        dict.Add(5643, new FilterBtnSet(false, null));
        dict.Add(641, new FilterBtnSet(true, go => nodeList.SetFilterElement(AttribSystem.Element.Earth)));
        dict.Add(642, new FilterBtnSet(true, go => nodeList.SetFilterElement(AttribSystem.Element.Water)));
        dict.Add(643, new FilterBtnSet(true, go => nodeList.SetFilterElement(AttribSystem.Element.Fire)));
        dict.Add(644, new FilterBtnSet(true, go => nodeList.SetFilterElement(AttribSystem.Element.Air)));
        dict.Add(645, new FilterBtnSet(true, go => nodeList.SetFilterElement(AttribSystem.Element.Light)));
        dict.Add(646, new FilterBtnSet(true, go => nodeList.SetFilterElement(AttribSystem.Element.Dark)));

        dict.Add(4183, new FilterBtnSet(false, null));
        dict.Add(3819, new FilterBtnSet(true, go => nodeList.SetFilterItemType(ItemType.Armor)));
        dict.Add(1052, new FilterBtnSet(false, null));
        dict.Add(4029, new FilterBtnSet(true, go => nodeList.SetFilter(NodeItemList.ItemFilterType.MATERIAL))); //q  素材
        dict.Add(4030, new FilterBtnSet(true, go => nodeList.SetFilter(NodeItemList.ItemFilterType.SELL))); //jiejing  解禁
        dict.Add(4020, new FilterBtnSet(true, go => nodeList.SetFilter(NodeItemList.ItemFilterType.LOCKED))); //suoding  锁定
        dict.Add(4185, new FilterBtnSet(true, go => nodeList.SetFilter(NodeItemList.ItemFilterType.UNLOCKED))); //wei suoding 未锁定
        // Opens the generic filter window with the armor layout.
        ItemWndFilter.CreateGeneric((uint)center, dict);
    }

    // 套装
    public static void SuitFilter(INodeItemList nodeList)
    {
        int center = 4180;

        Dictionary<UInt32, FilterBtnSet> dict = new Dictionary<uint, FilterBtnSet>();
        dict.Add(4021, new FilterBtnSet(true, go => nodeList.SetFilter(NodeItemList.ItemFilterType.ALL)));              //si 全部
        dict.Add(4026, new FilterBtnSet(true, go => nodeList.SetFilter(NodeItemList.ItemFilterType.EQUIPPED))); //h 装备中
        dict.Add(4027, new FilterBtnSet(true, go => nodeList.SetFilter(NodeItemList.ItemFilterType.NOT_REINFORCED)));

        dict.Add(5527, new FilterBtnSet(false, null)); //u 品质筛选
        dict.Add(4031, new FilterBtnSet(false, go => nodeList.SetFilter(NodeItemList.ItemFilterType.RANK_N)));           //n
        dict.Add(4032, new FilterBtnSet(false, go => nodeList.SetFilter(NodeItemList.ItemFilterType.RANK_R)));           //R
        dict.Add(4033, new FilterBtnSet(false, go => nodeList.SetFilter(NodeItemList.ItemFilterType.RANK_SR)));          //sr
        dict.Add(4034, new FilterBtnSet(false, go => nodeList.SetFilter(NodeItemList.ItemFilterType.RANK_UR)));          //ur

        dict.Add(5643, new FilterBtnSet(false, null));
        dict.Add(641, new FilterBtnSet(true, go => nodeList.SetFilterElement(AttribSystem.Element.Earth)));
        dict.Add(642, new FilterBtnSet(true, go => nodeList.SetFilterElement(AttribSystem.Element.Water)));
        dict.Add(643, new FilterBtnSet(true, go => nodeList.SetFilterElement(AttribSystem.Element.Fire)));
        dict.Add(644, new FilterBtnSet(true, go => nodeList.SetFilterElement(AttribSystem.Element.Air)));
        dict.Add(645, new FilterBtnSet(true, go => nodeList.SetFilterElement(AttribSystem.Element.Light)));
        dict.Add(646, new FilterBtnSet(true, go => nodeList.SetFilterElement(AttribSystem.Element.Dark)));

        dict.Add(4183, new FilterBtnSet(false, null));
        dict.Add(3813, new FilterBtnSet(true, go => nodeList.SetFilterItemType(ItemType.Suit)));
        dict.Add(1052, new FilterBtnSet(false, null));
        dict.Add(4029, new FilterBtnSet(true, go => nodeList.SetFilter(NodeItemList.ItemFilterType.MATERIAL))); //q  素材
        dict.Add(4030, new FilterBtnSet(true, go => nodeList.SetFilter(NodeItemList.ItemFilterType.SELL))); //jiejing  解禁
        dict.Add(4020, new FilterBtnSet(true, go => nodeList.SetFilter(NodeItemList.ItemFilterType.LOCKED))); //suoding  锁定
        dict.Add(4185, new FilterBtnSet(true, go => nodeList.SetFilter(NodeItemList.ItemFilterType.UNLOCKED))); //wei suoding 未锁定
        // Opens the generic filter window with the suit layout.
        ItemWndFilter.CreateGeneric((uint)center, dict);
    }

    // 背饰
    public static void BackFilter(INodeItemList nodeList)
    {
        int center = 4180;

        Dictionary<UInt32, FilterBtnSet> dict = new Dictionary<uint, FilterBtnSet>();
        dict.Add(4021, new FilterBtnSet(true, go => nodeList.SetFilter(NodeItemList.ItemFilterType.ALL)));              //si 全部
        dict.Add(4026, new FilterBtnSet(true, go => nodeList.SetFilter(NodeItemList.ItemFilterType.EQUIPPED))); //h 装备中
        dict.Add(4027, new FilterBtnSet(true, go => nodeList.SetFilter(NodeItemList.ItemFilterType.NOT_REINFORCED)));

        dict.Add(5527, new FilterBtnSet(false, null)); //u 品质筛选
        dict.Add(4031, new FilterBtnSet(false, go => nodeList.SetFilter(NodeItemList.ItemFilterType.RANK_N)));           //n
        dict.Add(4032, new FilterBtnSet(false, go => nodeList.SetFilter(NodeItemList.ItemFilterType.RANK_R)));           //R
        dict.Add(4033, new FilterBtnSet(false, go => nodeList.SetFilter(NodeItemList.ItemFilterType.RANK_SR)));          //sr
        dict.Add(4034, new FilterBtnSet(false, go => nodeList.SetFilter(NodeItemList.ItemFilterType.RANK_UR)));          //ur

        dict.Add(5643, new FilterBtnSet(false, null));
        dict.Add(641, new FilterBtnSet(true, go => nodeList.SetFilterElement(AttribSystem.Element.Earth)));
        dict.Add(642, new FilterBtnSet(true, go => nodeList.SetFilterElement(AttribSystem.Element.Water)));
        dict.Add(643, new FilterBtnSet(true, go => nodeList.SetFilterElement(AttribSystem.Element.Fire)));
        dict.Add(644, new FilterBtnSet(true, go => nodeList.SetFilterElement(AttribSystem.Element.Air)));
        dict.Add(645, new FilterBtnSet(true, go => nodeList.SetFilterElement(AttribSystem.Element.Light)));
        dict.Add(646, new FilterBtnSet(true, go => nodeList.SetFilterElement(AttribSystem.Element.Dark)));

        dict.Add(4183, new FilterBtnSet(false, null));
        dict.Add(3816, new FilterBtnSet(true, go => nodeList.SetFilterItemType(ItemType.Back)));
        dict.Add(1052, new FilterBtnSet(false, null));
        dict.Add(4029, new FilterBtnSet(true, go => nodeList.SetFilter(NodeItemList.ItemFilterType.MATERIAL))); //q  素材
        dict.Add(4030, new FilterBtnSet(true, go => nodeList.SetFilter(NodeItemList.ItemFilterType.SELL))); //jiejing  解禁
        dict.Add(4020, new FilterBtnSet(true, go => nodeList.SetFilter(NodeItemList.ItemFilterType.LOCKED))); //suoding  锁定
        dict.Add(4185, new FilterBtnSet(true, go => nodeList.SetFilter(NodeItemList.ItemFilterType.UNLOCKED))); //wei suoding 未锁定
        // Opens the generic filter window with the back-item layout.
        ItemWndFilter.CreateGeneric((uint)center, dict);
    }

    // 鞋
    public static void BootsFilter(INodeItemList nodeList)
    {
        int center = 4180;

        Dictionary<UInt32, FilterBtnSet> dict = new Dictionary<uint, FilterBtnSet>();
        dict.Add(4021, new FilterBtnSet(true, go => nodeList.SetFilter(NodeItemList.ItemFilterType.ALL)));              //si 全部
        dict.Add(4026, new FilterBtnSet(true, go => nodeList.SetFilter(NodeItemList.ItemFilterType.EQUIPPED))); //h 装备中
        dict.Add(4027, new FilterBtnSet(true, go => nodeList.SetFilter(NodeItemList.ItemFilterType.NOT_REINFORCED)));

        dict.Add(5527, new FilterBtnSet(false, null)); //u 品质筛选
        dict.Add(4031, new FilterBtnSet(false, go => nodeList.SetFilter(NodeItemList.ItemFilterType.RANK_N)));           //n
        dict.Add(4032, new FilterBtnSet(false, go => nodeList.SetFilter(NodeItemList.ItemFilterType.RANK_R)));           //R
        dict.Add(4033, new FilterBtnSet(false, go => nodeList.SetFilter(NodeItemList.ItemFilterType.RANK_SR)));          //sr
        dict.Add(4034, new FilterBtnSet(false, go => nodeList.SetFilter(NodeItemList.ItemFilterType.RANK_UR)));          //ur

        dict.Add(5643, new FilterBtnSet(false, null));
        dict.Add(641, new FilterBtnSet(true, go => nodeList.SetFilterElement(AttribSystem.Element.Earth)));
        dict.Add(642, new FilterBtnSet(true, go => nodeList.SetFilterElement(AttribSystem.Element.Water)));
        dict.Add(643, new FilterBtnSet(true, go => nodeList.SetFilterElement(AttribSystem.Element.Fire)));
        dict.Add(644, new FilterBtnSet(true, go => nodeList.SetFilterElement(AttribSystem.Element.Air)));
        dict.Add(645, new FilterBtnSet(true, go => nodeList.SetFilterElement(AttribSystem.Element.Light)));
        dict.Add(646, new FilterBtnSet(true, go => nodeList.SetFilterElement(AttribSystem.Element.Dark)));

        dict.Add(4183, new FilterBtnSet(false, null));
        dict.Add(3821, new FilterBtnSet(true, go => nodeList.SetFilterItemType(ItemType.Boots)));
        dict.Add(1052, new FilterBtnSet(false, null));
        dict.Add(4029, new FilterBtnSet(true, go => nodeList.SetFilter(NodeItemList.ItemFilterType.MATERIAL))); //q  素材
        dict.Add(4030, new FilterBtnSet(true, go => nodeList.SetFilter(NodeItemList.ItemFilterType.SELL))); //jiejing  解禁
        dict.Add(4020, new FilterBtnSet(true, go => nodeList.SetFilter(NodeItemList.ItemFilterType.LOCKED))); //suoding  锁定
        dict.Add(4185, new FilterBtnSet(true, go => nodeList.SetFilter(NodeItemList.ItemFilterType.UNLOCKED))); //wei suoding 未锁定
        // Opens the generic filter window with the boots layout.
        ItemWndFilter.CreateGeneric((uint)center, dict);
    }

    /// <summary>
    /// The same layout as HeadFilter, with a single Decoration type button. SetDataChangeType
    /// attaches it to the DECORATION slot.
    /// </summary>
    public static void DecorationFilter(INodeItemList nodeList)
    {
        int center = 4180;

        Dictionary<UInt32, FilterBtnSet> dict = new Dictionary<uint, FilterBtnSet>();
        dict.Add(4021, new FilterBtnSet(true, go => nodeList.SetFilter(NodeItemList.ItemFilterType.ALL)));              //si 全部
        dict.Add(4026, new FilterBtnSet(true, go => nodeList.SetFilter(NodeItemList.ItemFilterType.EQUIPPED))); //h 装备中
        dict.Add(4027, new FilterBtnSet(true, go => nodeList.SetFilter(NodeItemList.ItemFilterType.NOT_REINFORCED)));

        dict.Add(5527, new FilterBtnSet(false, null)); //u 品质筛选
        dict.Add(4031, new FilterBtnSet(false, go => nodeList.SetFilter(NodeItemList.ItemFilterType.RANK_N)));           //n
        dict.Add(4032, new FilterBtnSet(false, go => nodeList.SetFilter(NodeItemList.ItemFilterType.RANK_R)));           //R
        dict.Add(4033, new FilterBtnSet(false, go => nodeList.SetFilter(NodeItemList.ItemFilterType.RANK_SR)));          //sr
        dict.Add(4034, new FilterBtnSet(false, go => nodeList.SetFilter(NodeItemList.ItemFilterType.RANK_UR)));          //ur

        dict.Add(5643, new FilterBtnSet(false, null));
        dict.Add(641, new FilterBtnSet(true, go => nodeList.SetFilterElement(AttribSystem.Element.Earth)));
        dict.Add(642, new FilterBtnSet(true, go => nodeList.SetFilterElement(AttribSystem.Element.Water)));
        dict.Add(643, new FilterBtnSet(true, go => nodeList.SetFilterElement(AttribSystem.Element.Fire)));
        dict.Add(644, new FilterBtnSet(true, go => nodeList.SetFilterElement(AttribSystem.Element.Air)));
        dict.Add(645, new FilterBtnSet(true, go => nodeList.SetFilterElement(AttribSystem.Element.Light)));
        dict.Add(646, new FilterBtnSet(true, go => nodeList.SetFilterElement(AttribSystem.Element.Dark)));

        dict.Add(4183, new FilterBtnSet(false, null));
        dict.Add(3822, new FilterBtnSet(true, go => nodeList.SetFilterItemType(ItemType.Decoration)));
        dict.Add(1052, new FilterBtnSet(false, null));
        dict.Add(4029, new FilterBtnSet(true, go => nodeList.SetFilter(NodeItemList.ItemFilterType.MATERIAL))); //q  素材
        dict.Add(4030, new FilterBtnSet(true, go => nodeList.SetFilter(NodeItemList.ItemFilterType.SELL))); //jiejing  解禁
        dict.Add(4020, new FilterBtnSet(true, go => nodeList.SetFilter(NodeItemList.ItemFilterType.LOCKED))); //suoding  锁定
        dict.Add(4185, new FilterBtnSet(true, go => nodeList.SetFilter(NodeItemList.ItemFilterType.UNLOCKED))); //wei suoding 未锁定
        // Opens the generic filter window with the decoration layout.
        ItemWndFilter.CreateGeneric((uint)center, dict);
    }

    // 首饰
    public static void RingFilter(INodeItemList nodeList)
    {
        int center = 4180;

        Dictionary<UInt32, FilterBtnSet> dict = new Dictionary<uint, FilterBtnSet>();
        dict.Add(4021, new FilterBtnSet(true, go => nodeList.SetFilter(NodeItemList.ItemFilterType.ALL)));              //si 全部
        dict.Add(4026, new FilterBtnSet(true, go => nodeList.SetFilter(NodeItemList.ItemFilterType.EQUIPPED))); //h 装备中
        dict.Add(4027, new FilterBtnSet(true, go => nodeList.SetFilter(NodeItemList.ItemFilterType.NOT_REINFORCED)));

        dict.Add(5527, new FilterBtnSet(false, null)); //u 品质筛选
        dict.Add(4031, new FilterBtnSet(false, go => nodeList.SetFilter(NodeItemList.ItemFilterType.RANK_N)));           //n
        dict.Add(4032, new FilterBtnSet(false, go => nodeList.SetFilter(NodeItemList.ItemFilterType.RANK_R)));           //R
        dict.Add(4033, new FilterBtnSet(false, go => nodeList.SetFilter(NodeItemList.ItemFilterType.RANK_SR)));          //sr
        dict.Add(4034, new FilterBtnSet(false, go => nodeList.SetFilter(NodeItemList.ItemFilterType.RANK_UR)));          //ur

        dict.Add(5643, new FilterBtnSet(false, null));
        dict.Add(641, new FilterBtnSet(true, go => nodeList.SetFilterElement(AttribSystem.Element.Earth)));
        dict.Add(642, new FilterBtnSet(true, go => nodeList.SetFilterElement(AttribSystem.Element.Water)));
        dict.Add(643, new FilterBtnSet(true, go => nodeList.SetFilterElement(AttribSystem.Element.Fire)));
        dict.Add(644, new FilterBtnSet(true, go => nodeList.SetFilterElement(AttribSystem.Element.Air)));
        dict.Add(645, new FilterBtnSet(true, go => nodeList.SetFilterElement(AttribSystem.Element.Light)));
        dict.Add(646, new FilterBtnSet(true, go => nodeList.SetFilterElement(AttribSystem.Element.Dark)));

        dict.Add(4183, new FilterBtnSet(false, null));
        dict.Add(3823, new FilterBtnSet(true, go => nodeList.SetFilterItemType(ItemType.Ring)));
        dict.Add(3824, new FilterBtnSet(true, go => nodeList.SetFilterItemType(ItemType.Wrist)));
        dict.Add(1052, new FilterBtnSet(false, null));
        dict.Add(4029, new FilterBtnSet(true, go => nodeList.SetFilter(NodeItemList.ItemFilterType.MATERIAL))); //q  素材
        dict.Add(4030, new FilterBtnSet(true, go => nodeList.SetFilter(NodeItemList.ItemFilterType.SELL))); //jiejing  解禁
        dict.Add(4020, new FilterBtnSet(true, go => nodeList.SetFilter(NodeItemList.ItemFilterType.LOCKED))); //suoding  锁定
        dict.Add(4185, new FilterBtnSet(true, go => nodeList.SetFilter(NodeItemList.ItemFilterType.UNLOCKED))); //wei suoding 未锁定
        // Opens the generic filter window with the ring layout.
        ItemWndFilter.CreateGeneric((uint)center, dict);
    }

    // 单独更新列表给backWnd调用, for Today
    public void UpdateItemList(bool delayUpdate = false)
    {
        if (delayUpdate)
        {
            m_ItemListEqpCh.NeedUpdate();
        }
        else
        {
            m_ItemListEqpCh.UpdateData();
        }
    }  
}
