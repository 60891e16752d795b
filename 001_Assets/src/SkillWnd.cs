/*
 * Drives a skill window with four tabs: the current job's unlocked skills, per-slot equipment
 * skill replacement, and the equipment-granted skills of switch sets one and two. Each tab click
 * clears the selection and rebuilds both the skill grid and the hotkey anchors. Selecting a skill
 * icon stores it in shared fields; clicking a hotkey slot then writes that skill into the chosen
 * set and posts both sets' hotkeys to the server. Upgrade requests pass the selected magic through
 * m_SelectMagic to a callback that checks materials and money before sending.
 */
using TELRELIN;
using TELRELIN.Data;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.Structure;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SkillWnd : BaseWnd
{
    /// <summary>
    /// Single live window; Create destroys any previous instance before replacing this reference.
    /// </summary>
    public static SkillWnd g_Instance;
    public BoxCollider JobTab;
    public BoxCollider EquipReplaceTab;
    public BoxCollider Set1Tab;
    public BoxCollider Set2Tab;
    public _JOB_ m_SelJobData; //武器资料
    public DB_JOB_DATA m_SelDBJob; //武器数据库数据
    public UILabel m_TitleLabel;
    public GameObject m_SkillObjProto; //技能Obj
    public UILabel m_PointLabel;
    public GameObject[] AnchorHotKey;  // 快捷键技能
    public UIGrid m_SkillListGrid; //技能表
    public GameObject m_SKillButton;       //技能飘浮界面
    public GameObject m_HotkeySkills;   //右键技能界面
    public GameObject m_SkillListArea;
    public UILabel m_JobName; //武器名称
    public UIDraggablePanel m_SkillListDraggablePanel;
    [HideInInspector]
    public SkillUpgradeInfo m_UpgradeInfo;
    /// <summary>
    /// Written through the out parameter of GetUpgradeMaterial by both OpenUpgradeMaterialInfo and
    /// CheckUpgradeCondition, so it holds the cost of whichever magic was priced last.
    /// </summary>
    long m_CostCostMoney;

    [HideInInspector]
    public SkillObj m_SelectSkill; // 已被选???的技能
    /// <summary>
    /// None means nothing is selected; SetSkillInfo and HandleClickWeaponSkillObj return early on
    /// it even if m_SelectSkill is set.
    /// </summary>
    SkillSource SelectSkillSource = SkillSource.None;

    [HideInInspector]
    public _MAGIC_ m_SelectMagic; //将要激活的技能

    /// <summary>
    /// The 15 slots, in this order, set the row order of both equipment tabs.
    /// </summary>
    private static readonly EquipSlot[] EquipSlots =
        {
            EquipSlot.WEAPON,
            EquipSlot.HEAD,
            EquipSlot.ARMOR,
            EquipSlot.SUPP1,
            EquipSlot.BOOTS,
            EquipSlot.DECORATION,
            EquipSlot.SHIELD,
            EquipSlot.RING,
            EquipSlot.SUPP2,
            EquipSlot.SUPP3,
            EquipSlot.SUPP4,
            EquipSlot.BACK,
            EquipSlot.SUPP5,
            EquipSlot.FACE,
            EquipSlot.SUIT,
        };
    /// <summary>
    /// Compared by reference against the four tab objects; a value matching none of them makes
    /// InitSkillList build nothing.
    /// </summary>
    public GameObject SelectedTab{ get; private set; }

    /// <summary>
    /// InitData runs here, right after loading and before Unity calls Start, so the first Job tab
    /// selection happens before the click listeners are attached.
    /// </summary>
    public static void Create(bool isResume = false)
    {

        if (g_Instance != null) 
        {
            Destroy(g_Instance.gameObject);
        }
        g_Instance = DataLoadManager.Instance.LoadUI<SkillWnd>("CalraRio/SkillWnd/SkillWnd");
        g_Instance.transform.parent = MainPanel.Instance.Main;
        g_Instance.transform.localPosition = new Vector3(0, 0, 0);

        g_Instance.InitData();
        g_Instance.ChangeNowWnd(isResume);      
    }

    /// <summary>
    /// Resuming rebuilds a fresh window with isResume true rather than reusing this one.
    /// </summary>
    public override void Resume()
    {
        base.Resume();
        Create(true);
    }

    protected override void Start()
    {
        base.Start();
        UIEventListener.Get(JobTab.gameObject).onClick += HandleClickTab;
        UIEventListener.Get(EquipReplaceTab.gameObject).onClick += HandleClickTab;
        UIEventListener.Get(Set1Tab.gameObject).onClick += HandleClickTab;
        UIEventListener.Get(Set2Tab.gameObject).onClick += HandleClickTab;
    }

    /// <summary>
    /// The grid is rebuilt below, so the selection is cleared without hiding the old pointer.
    /// </summary>
    void HandleClickTab(GameObject obj)
    {
        SelectedTab = obj;
        m_SelectMagic = null;
        m_SelectSkill = null;
        SelectSkillSource = SkillSource.None;
        Action<BoxCollider> setTab = (tab) =>
        {
            foreach (var w in tab.gameObject.GetComponentsInChildren<UISprite>(false))
            {
                // Only active sprites are tinted; the clicked tab goes white and the other three
                // gray.
                w.color = obj == tab.gameObject ? Color.white : Color.gray;
            }
        };
        
        setTab(JobTab);
        setTab(EquipReplaceTab);
        setTab(Set1Tab);
        setTab(Set2Tab);

        InitSkillList();
        InitHotkeySkills();
    }

    public void InitData()
    {
        this.gameObject.SetActive(true);

        m_TitleLabel.text = _STRING_.GetString(4301);

        SetData(PlayerParams.Instance.Jobs.CurrentJobSetting);
        HandleClickTab(this.JobTab.gameObject);
    }

    public void SetData(_JOB_ jobSetting)
    {
       // A null setting leaves the previously shown job data in place.
       if (jobSetting == null)
            return;

        m_SelJobData = jobSetting;
        m_JobName.text=jobSetting.pName;

        m_SelDBJob = PlayerParams.Instance.Jobs.GetDataByType(m_SelJobData.id);
    }

    public static void SendHotkeyStateToServer()
    {
        // Both sets are always sent together, taken from the actual equipment set's current local
        // hotkey arrays.
        var eqpset = PlayerParams.Instance.EquipManager.GetEqpset(DB_EQPSET_DATA.ACTUAL_EQPSET);
        TELRELIN.NetworkTasks.NetworkTask.PostPacket(
            new TELRELIN.Network.Protocols.C2M_SetHotkey()
            {
                Set1HotkeyList = eqpset.GetHotkeysInSet((byte)EquipSwitchKey.One),
                Set2HotkeyList = eqpset.GetHotkeysInSet((byte)EquipSwitchKey.Two),
            });
    }

    public void ClickCloseButton()
    {
        OnClickExit();
    }

    public void ClickBackButton()
    {
        BackToHomeUI();
    }

    public void SetSkillInfo()
    {
        // Needs an icon selection, so m_SelectSkill is non-null whenever the source is not None.
        if (SelectSkillSource == SkillSource.None)
            return;
        if (SkillInfo.g_Instance != null) Destroy(SkillInfo.g_Instance.gameObject);
        SkillInfo W_si = SkillInfo.Create();
        W_si.SetSkillInfo(m_SelectSkill.m_Skill.uGroup);

    }

    public void OnBtnSkillSuggest()
    {
        TELRELIN.Logger.Instance.Warning("No Function Now");
    }

    public void OnBtnSkillReset()
    {
        // Only active rows are visited; rows with no added points are skipped, the rest are zeroed
        // and redrawn from their own skill.
        foreach (var skillObj in m_SkillListGrid.GetComponentsInChildren<SkillObj>(false))
        {
            if (skillObj.m_AddPoint == 0)
                continue;
            skillObj.m_AddPoint = 0;
            skillObj.SetSkillData(skillObj.m_Skill, null);
        }
    }

    public void ConfirmSkillInfoChange()
    {
        TELRELIN.Logger.Instance.Warning("No Function Now");
    }

    void InitSkillList()
    {
        // Set1 and Set2 map to set indices 0 and 1.
        if (SelectedTab == JobTab.gameObject)
            InitJobSkillList();
        else if (SelectedTab == EquipReplaceTab.gameObject)
            InitEquipReplaceSkillList();
        else if (SelectedTab == Set1Tab.gameObject)
            InitEquipSetSkillList(0);
        else if (SelectedTab == Set2Tab.gameObject)
            InitEquipSetSkillList(1);
    }

    IEnumerator ResetGridToTop()
    {
        // Waits until UIGrid clears repositionNow after laying out the new rows, then one more
        // frame end, so the panel resets against the final content size.
        yield return new WaitWhile(() => m_SkillListGrid.repositionNow);
        yield return new WaitForEndOfFrame();
        m_SkillListDraggablePanel.ResetPosition();
    }

    #region [背包技能]
    void InitJobSkillList()
    {
        var grid = m_SkillListGrid;

        grid.DestroyChildrenObjects();

        var W_playerParams = PlayerParams.Instance;
        var jobs = W_playerParams.Jobs;
        var equipReplaceData = W_playerParams.EquipManager.EquipSkillReplaceData;
        var characterJob = jobs.CurrentType;

        // Flattens every job buff setting for the current job at or below the current job level
        // into one (level, group) pair per unlocked group, ordered by level. Example: Lv 5
        // unlocking {A, B} and Lv 1 unlocking {C} yields C@1, A@5, B@5.
        var skillLISTs = from setting in _GAME_SETTING_<UInt32, _JOB_BUFF_>.GetDataList() // make a list of status changes
                         where setting.CondJob == characterJob                            // which is toward this job
                         where setting.CondJobLv <= jobs.CurrentJobLevel                  // and affects only on lower or equal levels of job
                         where setting.RuleArgs.UnlockMagicGroupIDs.Any()                 // and plays an unlocker role on some Magic Groups
                         orderby setting.CondJobLv                                        // (list is to be ordered by CondJobLv)
                         from b in setting.RuleArgs.UnlockMagicGroupIDs
                         select new { lv = setting.CondJobLv, gid = b };

        foreach (var s in skillLISTs)
        {

            var gid = s.gid;
            // gid is passed by ref, so an active equipment replacement swaps in the replacing
            // group; the returned flag only marks the object name.
            var newReplaced = equipReplaceData.TryReplace(gid, ref gid);
            var skillList = DataLoadManager.Instance.LoadUI<SkillList>("CalraRio/SkillWnd/SkillList");
            skillList.name = "Job#" + characterJob + "Lv" + s.lv + (newReplaced ? "(equip replaced)" : string.Empty);
            skillList.transform.parent = grid.transform;
            skillList.transform.localPosition = Vector3.zero;
            skillList.m_JobLV = s.lv;
            skillList.m_SkillGroup = gid;
            skillList.OnClickIcon += HandleSkillIconClick;
            skillList.OnPressedIcon += HandleSkillIconPressed;
            skillList.OnClickUpgrade += OpenUpgradeMaterialInfo;
        }
        grid.repositionNow = true;

        // Stopping by name first cancels a reset still pending from an earlier rebuild; this works
        // because the coroutine is also started by name.
        StopCoroutine("ResetGridToTop");
        StartCoroutine("ResetGridToTop");
        return;
    }
   
    #endregion

    #region 物品技能

    void InitEquipReplaceSkillList()
    {
        var grid = m_SkillListGrid;

        grid.DestroyChildrenObjects();

        var playerParams = PlayerParams.Instance;

        var eqpset = playerParams.EquipManager.GetEqpset(DB_EQPSET_DATA.ACTUAL_EQPSET);
        // Returning here leaves the grid empty and skips the scroll reset.
        if (eqpset == null)
            return;
        var switchSet = eqpset.CurrentSwitchSet;
        
        foreach (var slot in EquipSlots)
        {
            var equipID = eqpset.GetEquipAtSetSlot(switchSet, slot);
            var equipItem = playerParams.Items.GetItemByUniqueID(equipID);
            // Empty slots and items without equipment data still get a row, but with no handlers
            // attached.
            if (equipItem == null)
            {
                EquipSkillReplace.Create(grid.transform, switchSet, slot);
                continue;
            }

            // Rows use the currently active switch set, not a tab-chosen one.
            var equip = DB_EQUIP_ITEM_DATA.Load(equipItem);
            if (equip == null)
            {
                EquipSkillReplace.Create(grid.transform, switchSet, slot);
                continue;
            }

            var skillList = EquipSkillReplace.Create(grid.transform, switchSet, slot);
            skillList.OnClickIcon += HandleSkillIconClick;
            skillList.OnPressedIcon += HandleSkillIconPressed;
            skillList.OnClickReplace += HandleSkillReplaceClick;
        }
        grid.repositionNow = true;

        StopCoroutine("ResetGridToTop");
        StartCoroutine("ResetGridToTop");
    }

    void InitEquipSetSkillList(byte set)
    {
        UIGrid grid = m_SkillListGrid;

        grid.DestroyChildrenObjects();

        var playerParams = PlayerParams.Instance;

        var hotkeySetConfig = playerParams.EquipManager.GetEqpset(DB_EQPSET_DATA.ACTUAL_EQPSET);
        if (hotkeySetConfig == null)
            return;

        foreach (var slot in EquipSlots)
        {
            var equipID = hotkeySetConfig.GetEquipAtSetSlot(set, slot);
            var equipItem = playerParams.Items.GetItemByUniqueID(equipID);
            if (equipItem == null)
            {
                EquipSkillList.Create(grid.transform, set, slot);
                continue;
            }

            var equip = DB_EQUIP_ITEM_DATA.Load(equipItem);
            if (equip == null)
            {
                EquipSkillList.Create(grid.transform, set, slot);
                continue;
            }

            // Maps every buff on the item to its buff setting, drops ids with no setting, and
            // collects all groups they unlock. Example: one buff unlocking {X} and another
            // unlocking {Y, Z} give three rows for this slot.
            var allBuffs = equip.GetAllBuffs(equipItem);
            var bonusGids = (from bid in allBuffs 
                            select _GAME_SETTING_<UInt32, _BUFF_>.GetData(bid) into bs 
                            where bs != null
                            from g in bs.RuleArgs.UnlockMagicGroupIDs
                            select g).ToArray();

            // A slot with no unlocked groups gets one placeholder row without handlers.
            if (bonusGids.Length == 0)
            {
                EquipSkillList.Create(grid.transform, set, slot);
                continue;
            }

            foreach (var gid in bonusGids)
            {
                var bonusGid = gid;
                var skillList = EquipSkillList.Create(grid.transform, set, slot, bonusGid);
                skillList.OnClickIcon += HandleSkillIconClick;
                skillList.OnPressedIcon += HandleSkillIconPressed;
            }
        }
      

        grid.repositionNow = true;
        StopCoroutine("ResetGridToTop");
        StartCoroutine("ResetGridToTop");
    }
    #endregion

    #region 快捷键技能

    void InitHotkeySkills()
    {
        // Anchors are cleared only when non-null, while the creation loop below dereferences each
        // anchor.
        for (var i = 0; i < AnchorHotKey.Length; i++)
        {
            if(AnchorHotKey[i]!=null)
                AnchorHotKey[i].DestroyChildrenObjects();
        }

        var skillWeapons = new SkillWeapon[AnchorHotKey.Length];
        for (var i = 0; i < AnchorHotKey.Length; i++)
        {
            //  实例化 快捷键技能  
            var skw = DataLoadManager.Instance.LoadUI<SkillWeapon>("CalraRio/SkillWnd/SkillWeapon");
            skw.transform.parent = AnchorHotKey[i].transform;
            skw.transform.localPosition = Vector3.zero;
            // Each widget is tied to its anchor index, which becomes the set index passed back
            // through OnClickSkillObj.
            skw.SetData((byte)i);
            skw.OnClickSkillObj += HandleClickWeaponSkillObj;
            skillWeapons[i] = skw;
        }

        // Assumes at least two anchors. Job tab unmasks both; Replace masks both; Set1 unmasks
        // only index 0; Set2 unmasks only index 1.
        if(SelectedTab == JobTab.gameObject)
        {
            skillWeapons[0].Mask = false;
            skillWeapons[1].Mask = false;
        }
        else if(SelectedTab == EquipReplaceTab.gameObject)
        {
            skillWeapons[0].Mask = true;
            skillWeapons[1].Mask = true;
        }
        else if(SelectedTab == Set1Tab.gameObject)
        {
            skillWeapons[0].Mask = false;
            skillWeapons[1].Mask = true;
        }
        else if(SelectedTab == Set2Tab.gameObject)
        {
            skillWeapons[0].Mask = true;
            skillWeapons[1].Mask = false;
        }
    }

    /// <summary>
    /// Passive skills and a missing selection are ignored; otherwise the selected skill's group
    /// goes into the clicked slot of the given set.
    /// </summary>
    void HandleClickWeaponSkillObj(SkillObj obj, byte set)
    {
        // No Select
        if (SelectSkillSource == SkillSource.None)
            return;

        //快捷键没有技能可以赋
        if (m_SelectSkill == null || m_SelectSkill.m_Skill == null || m_SelectSkill.m_Skill.target == TELRELIN.Game.MagicSystem.MagicTarget.PASSIVE)
            return;

        var skill = m_SelectSkill.m_Skill;
        var index = obj.SkillObjId;

        var equipManager = PlayerParams.Instance.EquipManager;

        var eqpset = equipManager.GetEqpset(DB_EQPSET_DATA.ACTUAL_EQPSET);
        var currentHotkeys = eqpset.GetHotkeysInSet(set);
        // An existing entry at the index is edited in place; a missing one gets a new entry.
        var currentHotkeyConfig = currentHotkeys.ElementAtOrDefault(index) ??
                                  new DB_HOTKEY_DATA();
        currentHotkeyConfig.cIndex = index;
        currentHotkeyConfig.Type = DB_HOTKEY_DATA.HOTKEY_TYPE.SKILL;
        currentHotkeyConfig.lId = skill.uGroup;

        // Grows the array so the index fits. Example: length 3 and index 5 gives length 6, with
        // slots 3 and 4 null until the loop below fills them.
        if (index >= currentHotkeys.Length)
        {
            Array.Resize(ref currentHotkeys, index + 1);
        }

        currentHotkeys[index] = currentHotkeyConfig;

        for (int i = 0; i < currentHotkeys.Length; i++)
        {
            // Null gaps become empty entries carrying their own index, and any other skill slot
            // already holding this group is cleared, so a group sits in at most one slot per set.
            currentHotkeys[i] = currentHotkeys[i] ?? new DB_HOTKEY_DATA { cIndex = (byte)i };
            if(i != index && currentHotkeys[i].Type == DB_HOTKEY_DATA.HOTKEY_TYPE.SKILL 
                && currentHotkeys[i].lId == skill.uGroup)
            {
                currentHotkeys[i].lId = 0;
            }
        }
        eqpset.SetHotkeysInSet(set, currentHotkeys);

        SendHotkeyStateToServer();

    }

    public void UpdateHotkey()
    {
        InitSkillList();
        InitHotkeySkills();
    }
    /// <summary>
    /// Clears the group id of every hotkey in both sets in place, keeping each entry's type and
    /// index, then posts the result.
    /// </summary>
    public void DeleteHotKey()
    {
        var eqpset = PlayerParams.Instance.EquipManager.GetEqpset(DB_EQPSET_DATA.ACTUAL_EQPSET);

        foreach (var hotkey in eqpset.GetHotkeysInSet((byte)EquipSwitchKey.One))
        {
            hotkey.lId = 0;
        }
        foreach (var hotkey in eqpset.GetHotkeysInSet((byte)EquipSwitchKey.Two))
        {
            hotkey.lId = 0;
        }

        SendHotkeyStateToServer();
    }

    #endregion

    #region 技能升级
    /// <summary>
    /// When the clicked group is a replacement, TryReverse yields the group it replaced, and the
    /// same level of that group is priced instead.
    /// </summary>
    public void OpenUpgradeMaterialInfo(_MAGIC_ magic)
    {
        var equipSkillReplaceData = PlayerParams.Instance.EquipManager.EquipSkillReplaceData;

        uint getUpperGid;
        if (equipSkillReplaceData.TryReverse(magic.uGroup, out getUpperGid))
        {
            magic = _MAGIC_.GetMagicGroupLevel(getUpperGid, magic.cLevel);
        }

        var material = GetUpgradeMaterial(magic, out m_CostCostMoney);
        // A dialog is created only if none is open; an existing one is reused through
        // m_UpgradeInfo.
        if (SkillUpgradeInfo.g_Instance == null)
        {
            m_UpgradeInfo = SkillUpgradeInfo.Create();
        }
        m_UpgradeInfo.SetData(magic.uGroup, material, m_CostCostMoney, SendC2M_UpgradeMagic);
        m_SelectMagic = magic;
    }

    /// <summary>
    /// Prices the step from the player's current level of the group to the next one, for the
    /// current job. Without a cost record it returns zero money and no materials.
    /// </summary>
    static Dictionary<UInt32, UInt32> GetUpgradeMaterial(_MAGIC_ magic, out Int64 costMoney)
    {
        var playerParams = PlayerParams.Instance;
        var magicManager = playerParams.Magics;

        var toMagicLevel = (byte)(magicManager.GetMagicCurrentLevel(magic.uGroup) + 1);
        var toMagic = _MAGIC_.GetMagicGroupLevel(magic.uGroup, toMagicLevel);
        var toMagicUpgradeCost = magicManager.GetMagicUpgradeCost(toMagic.id,
                                                               playerParams.Jobs.CurrentJobSetting.id);
        if (toMagicUpgradeCost == null)
        {
            costMoney = 0;
            return new Dictionary<uint, uint>();
        }

        costMoney = toMagicUpgradeCost.lCostMoney;
        return toMagicUpgradeCost.GetMaterials();
    }

    bool CheckUpgradeCondition(_MAGIC_ magic)
    {
        var material = GetUpgradeMaterial(magic, out m_CostCostMoney);
        foreach (var item in material)
        {
            // Only the first bag entry with a matching ItemID is counted. Example: needing 3 when
            // the first stack holds 2 fails.
            var bagItem = PlayerParams.Instance.Items.BagItems.FirstOrDefault(x => x.ItemID == item.Key);
            if (bagItem == null || item.Value > bagItem.nCount)
            {
                return false;
            }
        }

        // With no cost record the material list is empty and the cost is 0, so this check is the
        // only one applied.
        if (PlayerParams.Instance.m_lMoney < m_CostCostMoney)           
        {
            return false;
        }

        return true;
    }
    #endregion

    public void OpenGameDirections()
    {
        if (GameDirections.g_Instance != null)
            return; //already open
        GameDirections.Create();
        GameDirections.g_Instance.WakeUpSkillListPage();
        // The directions page replaces this window, which is destroyed; if one is already open,
        // nothing changes.
        Destroy(gameObject);
    }

    public void AutoSelectSkill()
    {
        var playerParams = PlayerParams.Instance;
        var equipManager = playerParams.EquipManager;
        var eqpset = equipManager.GetEqpset(DB_EQPSET_DATA.ACTUAL_EQPSET);

        var itemManager = playerParams.Items;
        var id1 = eqpset.GetEquipAtSetSlot((byte)EquipSwitchKey.One, EquipSlot.WEAPON);
        var id2 = eqpset.GetEquipAtSetSlot((byte)EquipSwitchKey.Two, EquipSlot.WEAPON);
        var itemIndex1 = itemManager.GetBagItemByUniqueID(id1);
        var itemIndex2 = itemManager.GetBagItemByUniqueID(id2);

        // A weapon in either set's weapon slot is enough; with neither, a yes/no notice is shown
        // and nothing is sent.
        if (itemIndex1 == null && itemIndex2 == null)
        {
            CommonAskWnd.CreateCommonYesNoWnd(_STRING_.GetString(4330), _STRING_.GetString(4329));
            return;
        }

        DB_HOTKEY_DATA[] hotkey1_configs, hotkey2_configs;
        // The helper fills both sets' hotkey arrays, which are posted directly without going
        // through SendHotkeyStateToServer.
        TELRELIN.Game.ICharacterJobApiEx.AutomaticSetJobSkill(playerParams, eqpset, out hotkey1_configs, out hotkey2_configs);

        TELRELIN.NetworkTasks.NetworkTask.PostPacket(
            new TELRELIN.Network.Protocols.C2M_SetHotkey() { Set1HotkeyList = hotkey1_configs, Set2HotkeyList = hotkey2_configs });
    }

    /// <summary>
    /// Only rebuilds when the Replace tab is showing, so the other tabs keep their rows and
    /// selection.
    /// </summary>
    public void UpdateEquipSkillReplace()
    {
        if (SelectedTab == EquipReplaceTab.gameObject)
        {
            InitEquipReplaceSkillList();
        }
    }

    #region [Events]
    public void HandleSkillIconClick(SkillObj skillObj, SkillSource source)
    {
        // Moves the pointer highlight from the previous selection to the new icon.
        if (m_SelectSkill != null)
            m_SelectSkill.m_Pointer.SetActive(false);
        skillObj.m_Pointer.SetActive(true);
        m_SelectSkill = skillObj;
        SelectSkillSource = source;
    }

    /// <summary>
    /// A press selects the icon and immediately opens its info panel.
    /// </summary>
    public void HandleSkillIconPressed(SkillObj skillObj, SkillSource source)
    {
        HandleSkillIconClick(skillObj, source);
        SetSkillInfo();
    }

    void HandleSkillReplaceClick(byte set, EquipSlot slot)
    {
        var eqpManager = PlayerParams.Instance.EquipManager;
        var equip = eqpManager.GetActual(slot, set);
        if (equip == null)
            return;

        var replaceData = eqpManager.EquipSkillReplaceData;
        var itemID = equip.ItemID;
        // Requests the opposite of the item's current membership in the replace list, toggling it;
        // local replace data is not changed here.
        var select = !replaceData.ItemIds.Contains(itemID);
        TELRELIN.NetworkTasks.NetworkTask.PostPacket(
            new TELRELIN.Network.Protocols.C2M_SetEquipSkillReplace() { ItmeId = itemID, Select = select });
    }

    #endregion

    void SendC2M_UpgradeMagic()
    {
        var magic = m_SelectMagic;

        // Cancel Replace upper skill tree.
        var replace = _GAME_SETTING_<UInt32, _EQUIP_SKILL_REPLACE_>.GetDataList().FirstOrDefault(s => s.TargetMagicGroup == magic.uGroup);
        if (replace != null)
        {
            magic = _MAGIC_.GetMagicGroupLevel(replace.OriginalMagicGroup, magic.cLevel);
        }

        // On failure a notice is shown and no packet is sent.
        if (!CheckUpgradeCondition(magic))
        {
            CommonAskWnd.CreateCommonAskWnd(_STRING_.GetString(1011), _STRING_.GetString(4332));
            return;
        }


        TELRELIN.NetworkTasks.NetworkTask.PostPacket(new TELRELIN.Network.Protocols.C2M_UpgradeMagic()
        {
            GroupID = magic.uGroup
        });
    }
}
