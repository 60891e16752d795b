/*
 * Drives one inventory-style slot widget that shows an equipped item, a bag item, a hotkeyed skill
 * or item, or a monster-album drop, depending on which window group it belongs to. A slot is built
 * through Create, which loads a template, sets Group and Index and derives SlotType from them.
 * UpdateItemBasedOnSelfId then picks the data source for that group and routes it through
 * UpdateNodeItem or UpdateNodeSkill into UpdateNodeGeneric, which rebuilds the child NodeItem, or
 * through ClearNodeItem when nothing applies. Start hooks the tap, press, drag and release
 * handlers, which branch on Group to open windows, use items or cast skills. For hotkey slots,
 * Update re-checks every frame whether the skill can be cast and draws its cooldown fill.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using TELRELIN.GameData;
using TELRELIN.Game.MagicSystem;
using TELRELIN.Network.Protocols.Structure;
using TELRELIN.Network;
using TELRELIN.Network.Protocols;
using TELRELIN.NetworkTasks;
using TELRELIN.Data;

public class NodeEqpSlot : MonoBehaviour
{
    /// <summary>
    /// Selects the behaviour of every input handler and of the refresh switch in
    /// UpdateItemBasedOnSelfId, so it must be set before Start runs.
    /// </summary>
    public SLOT_GROUP Group;
    /// <summary>
    /// Its meaning depends on Group: a 1-based button number for HOTKEY, a set id plus 100 for the
    /// weapon side in EQPSET_LIST, an array position for ATTWND_SUPP, and otherwise an
    /// EQP_SLOT_TYPE value cast from byte.
    /// </summary>
    public int Index;


    public UISprite m_EqpSlotBackground;
    public GameObject m_EqpSlotDisplay;
    public GameObject m_NodeItemAnchor;


    /// <summary>
    /// Null means the slot is empty. It is replaced by NodeItem.Refresh and destroyed in
    /// ClearNodeItem.
    /// </summary>
    public NodeItem m_NodeItem;

    // sync with m_NodeItem
    // null if the slot is empty
    private DB_ITEM_DATA m_ItemDataDB = null;



    #region Use to update NodeSlot
    /// <summary>
    /// Awake sets it false and Start sets it true, so OnEnable refreshes the slot only when the
    /// object is re-enabled after its first Start.
    /// </summary>
    private bool m_isOnLoad = false;
    #endregion

    /// <summary>
    /// Values follow C# implicit numbering, so ATTWND_VIS is 12, ATTWND_SUPP 13, ATTWND_ETC 14 and
    /// ITEM_MERGE 15, while the later members carry explicit values.
    /// </summary>
    public enum SLOT_GROUP : byte
    {
        None = 0,
        ATTWND_EQP = 11,
        ATTWND_VIS,
        ATTWND_SUPP, // eq. of backpack during ATTWND
        ATTWND_ETC, // eq. of backpack during ATTWND

        ITEM_MERGE,

        ITEM_BAG = 21,
        HOTKEY = 23,
        REFINE = 24,
        EQPSET_LIST = 29,
        EQPSET_SL = 30,
        MOB_ALBUM = 31,
    }

    /// <summary>
    /// This enum index contains a lot of stuffs
    /// </summary>
    public enum EQP_SLOT_TYPE : byte
    {
        /// <summary>
        /// Index is cast straight into this enum for equipment slots, so the numeric values must
        /// match the slot indices. HEAD through SUIT (10 to 14) are shifted down to 5 to 9 when
        /// indexing the recommend-mark arrays in DisplayEqpSlotPoint.
        /// </summary>
        MASK = 0,
        SHIELD = 1,
        WEAPON = 2,

        ACCESSORY = 3,
        RING = 4,

        HEAD = 10,
        ARMOR = 11,
        BOOTS = 12,
        BACK = 13,
        SUIT = 14,

        SUPP1 = 20,
        SUPP2,
        SUPP3,
        SUPP4,
        SUPP5,

        /// <summary>
        /// Used as an "unset" marker, both for SlotType and as the default argument of
        /// GetChangeType.
        /// </summary>
        MAX = 255,
    }
    /// <summary>
    /// SetSlotType fills this in from Index only while it is still MAX, so a value already set on
    /// the template is kept.
    /// </summary>
    public EQP_SLOT_TYPE SlotType = EQP_SLOT_TYPE.MAX;



    /// <summary>
    /// Both properties read the currently worn shield and weapon on every access, and the
    /// weapon-limit checks pass these two items to CheckLimitWeaponMatch.
    /// </summary>
    public DB_ITEM_DATA ShieldItem
    {
        get { return PlayerParams.Instance.EquipManager.GetActual(TELRELIN.GameData.EquipSlot.SHIELD); }
    }
    public DB_ITEM_DATA WeaponItem
    {
        get { return PlayerParams.Instance.EquipManager.GetActual(TELRELIN.GameData.EquipSlot.WEAPON); }
    }


    /// <summary>
    /// Group and Index are assigned before SetSlotType, because SetSlotType reads both to decide
    /// SlotType.
    /// </summary>
    public static NodeEqpSlot Create(string templatePath, Component parent,
                                     SLOT_GROUP group, int index)
    {
        NodeEqpSlot ret = DataLoadManager.Instance.LoadUI<NodeEqpSlot>(templatePath);
        ret.InitializeTransform(parent);
        ret.Group = group;
        ret.Index = index;
        ret.SetSlotType();
        return ret;
    }
    public static NodeEqpSlot CreateHotkey(Component parent, int index)
    {
        return Create("CalraRio/ItemWnd/Components/NodeEqpSlotHK", parent, SLOT_GROUP.HOTKEY, index);
    }
    public static NodeEqpSlot CreateSupportForAttribWnd(Component parent, int index)
    {
        return Create("CalraRio/ItemWnd/Components/NodeEqpSlot", parent, SLOT_GROUP.ATTWND_SUPP, index);
    }
    public static NodeEqpSlot CreateForMonsterAlbum(Component parent, int index)
    {
        return Create("CalraRio/ItemWnd/Components/NodeEqpSlotEqpset", parent, SLOT_GROUP.MOB_ALBUM, index);
    }

    /// <summary>
    /// With no argument, the slot's own Index is used. For example, Index 11 becomes ARMOR and maps
    /// to EquipSlot.ARMOR, while an Index such as 15, which has no case, falls to EquipSlot.MAX.
    /// </summary>
    public EquipSlot GetChangeType(EQP_SLOT_TYPE type = EQP_SLOT_TYPE.MAX)
    {
        if (type == EQP_SLOT_TYPE.MAX)
        {
            type = (EQP_SLOT_TYPE)(byte)Index;
            TELRELIN.Logger.Instance.Debug(" GetChangeType() type={0}", type);
        }

        switch (type)
        {
            case EQP_SLOT_TYPE.ACCESSORY: return EquipSlot.DECORATION;
            case EQP_SLOT_TYPE.ARMOR: return EquipSlot.ARMOR;
            case EQP_SLOT_TYPE.BACK: return EquipSlot.BACK;
            case EQP_SLOT_TYPE.BOOTS: return EquipSlot.BOOTS;
            case EQP_SLOT_TYPE.HEAD: return EquipSlot.HEAD;
            case EQP_SLOT_TYPE.MASK: return EquipSlot.FACE;
            case EQP_SLOT_TYPE.SHIELD: return EquipSlot.SHIELD;
            case EQP_SLOT_TYPE.SUIT: return EquipSlot.SUIT;
            case EQP_SLOT_TYPE.RING: return EquipSlot.RING;

            case EQP_SLOT_TYPE.SUPP1: return EquipSlot.SUPP1;
            case EQP_SLOT_TYPE.SUPP2: return EquipSlot.SUPP2;
            case EQP_SLOT_TYPE.SUPP3: return EquipSlot.SUPP3;
            case EQP_SLOT_TYPE.SUPP4: return EquipSlot.SUPP4;
            case EQP_SLOT_TYPE.SUPP5: return EquipSlot.SUPP5;

            case EQP_SLOT_TYPE.WEAPON: return EquipSlot.WEAPON;
            default: return EquipSlot.MAX;
        }
    }



    /// <summary>
    /// Forwards drags to the attribute window's panels so the slot area can scroll. ATTWND_SUPP
    /// ignores drags here, and ATTWND_VIS forwards them only while the equipment-set save/load
    /// window is closed.
    /// </summary>
    private void EqpSlotOnDragActions(GameObject go, Vector2 delta)
    {
        switch (Group)
        {
            case SLOT_GROUP.ATTWND_EQP:
                {
                    if (AttribWnd.g_Instance != null)
                        AttribWnd.g_Instance.DragPanelEqp(go, delta);
                }
                break;

            case SLOT_GROUP.ATTWND_SUPP:
                {
                }
                break;

            case SLOT_GROUP.ATTWND_VIS:
                {
                    if (EqpsetSaveLoad.g_Instance == null
                        && AttribWnd.g_Instance != null)
                    {
                        AttribWnd.g_Instance.DragPanelVis(go, delta);
                    }
                }
                break;
        }
    }
    /// <summary>
    /// ITEM_MERGE, HOTKEY and EQPSET_LIST always open the detail view on press. Other groups open
    /// it only while the save/load window is closed and the slot is occupied.
    /// </summary>
    private void EqpSlotOnPressedActions(GameObject go)
    {
        switch (Group)
        {
            case SLOT_GROUP.ITEM_MERGE:
            case SLOT_GROUP.HOTKEY:
            case SLOT_GROUP.EQPSET_LIST:
                ShowDetail();
                break;

            default:
                if (EqpsetSaveLoad.g_Instance == null
                    && m_NodeItem != null)
                {
                    ShowDetail();
                }
                break;
        }
    }

    /// <summary>
    /// Activates a hotkey slot. An item that is still in the bag is used through a C2M_UseItem
    /// packet, and a skill entry is passed to Cast. An item no longer in the bag that is not a
    /// skill does nothing.
    /// </summary>
    private void HotKeyClickActions()
    {
        int nIdx = Index;

        if (m_NodeItem == null)
            return; // it's empty

        // m_ItemDataDB is null for skill slots, so this branch applies only to item hotkeys, and
        // the bag lookup skips items that have left the bag.
        if (m_ItemDataDB != null
           && PlayerParams.Instance.Items.GetBagItemByUniqueID(m_ItemDataDB.UniqID) != null)
        { // it's items at bag
            {
                // Index is 1-based for hotkeys, so button 1 is recorded as 0.
                StageMenu.Instance.m_PanelHotkey.ButtonBeTap = nIdx - 1;

                var packet = new C2M_UseItem() { item = m_ItemDataDB.UniqID };
                NetworkTask.PostPacket(packet, this);
            }
        }
        else if (m_NodeItem.IsSkill())
        { // it's skill
            var magicdata = PlayerParams.Instance.GetGroupMagic(m_NodeItem.SkillGroup);
            this.Cast(magicdata);
        }
    }
    /// <summary>
    /// Posts a cast-refusal reason to WORLD chat in the same "prefix:message" form that Cast builds
    /// by hand, with the reason taken from the given string id.
    /// </summary>
    private readonly static Action<UInt32>
         AddMagicConditionToChatQueue = (UInt32 stringID) =>
         {
             MainChat.g_Instance.AddChatQueue(
                    _STRING_.GetString(1067) + ":" + _STRING_.GetString(stringID)
                    , TELRELIN.Game.CHAT.TYPE.WORLD);
         };

    /// <summary>
    /// Checks run in order and the first failure stops the cast: cost checks, then weapon limit,
    /// then cooldown. Self- and position-targeted skills are sent straight to the server. Other
    /// skills get a MagicInfo controller that is aimed at the closest suitable character.
    /// </summary>
    private void Cast(_MAGIC_ magicdata)
    {
        if (!this.CanCastSkillOrShowCondition(magicdata))
            return;

        { /* WEAPON LIMIT */
            string strCondition;
            if (!magicdata.CheckLimitWeaponMatch(WeaponItem, ShieldItem, out strCondition))
            {
                var wpntip = _STRING_.Format(4322, strCondition);
                MainChat.g_Instance.AddChatQueue(
                  _STRING_.GetString(1067) + ":" + wpntip
                  , TELRELIN.Game.CHAT.TYPE.WORLD);
                return;
            }
        }
        { /* COOLDOWN */
            // A cooldown entry counts only while its expiry is later than the server time, so a
            // stale entry does not block the cast.
            var cooldown = PlayerParams.Instance.Magics.GetCooldownByGroupID(magicdata.uGroup);

            if (cooldown != null &&
                cooldown.expire > PlayerParams.ServerTime)
            {
                MainChat.g_Instance.AddChatQueue(
                  _STRING_.GetString(1067) + ":" + _STRING_.GetString(4315)
                  , TELRELIN.Game.CHAT.TYPE.WORLD);
                return;
            }
        }

        // These targets need no chosen character, so the packet carries target 0 and no MagicInfo
        // is created.
        if (magicdata.target == MagicTarget.SELF
            || magicdata.target == MagicTarget.POS)
        {/* shoot */
            var packet = new C2M_CastTarget()
            {
                magic = magicdata.id,
                target = 0  // null
            };
            NetworkTask.PostPacket(packet);
            return;
        }

        MagicInfo magicCtrl = MagicInfo.Create(magicdata);

        // Uses Unity's object truth test, so both a null and a destroyed controller stop the cast
        // here.
        if (!magicCtrl)
            return;

        var stage = StageSelf.g_Instance;
        if (magicdata.target == MagicTarget.ENEMY)
        {
            // A TARGET_NONE rule skips auto-aiming, which leaves the controller to wait for the
            // player's own click.
            Func<MagicRule, bool> isTargetNonenemy =
            (r) => { return r == MagicRule.TARGET_NONE; };

            /* IF HAS's TARGET_NONENEMY SKILLRULE */
            if (!magicdata.Rule.Any(isTargetNonenemy))
            {/* NO TARGER_NONEMY SKILLRULE */
                // find closing enemy if it has
                var char_ = stage.FindClosingChar(enemy: magicdata.bAttack);
                if (char_)
                    magicCtrl.StageClick(char_.transform.position);
            }
        }
        else if (magicdata.target == MagicTarget.FRIEND)
        {
            // FRIEND and PARTNER skills both aim at the closest non-enemy character.
            magicCtrl.ClickStageChar(stage.FindClosingChar(enemy: false));
        }
        else if (magicdata.target == MagicTarget.PARTNER)
        {
            magicCtrl.ClickStageChar(stage.FindClosingChar(enemy: false));
        }

    }

    /// <summary>
    /// NO MATTER IS COOLDOWN
    /// </summary>
    public bool CanCastSkillOrShowCondition(_MAGIC_ magicSetting)
    {
        // Returns false and posts a reason for each failing cost in this order: null or passive,
        // MP, OCP, money, cost item, cost buff. A weapon mismatch also returns false, but without
        // a chat message.
        if (magicSetting == null || magicSetting.target == MagicTarget.PASSIVE)
        {
            AddMagicConditionToChatQueue(4321);
            return false;
        }

        { /* NODE's data DB */
            PlayerParams p = PlayerParams.Instance;

            if (magicSetting.nCostMP > p.m_MP)
            {
                AddMagicConditionToChatQueue(4316);
                return false;
            }

            if (magicSetting.nCostOCP > p.m_OCP)
            {
                AddMagicConditionToChatQueue(4317);
                return false;
            }

            if (magicSetting.nCostMoney > p.m_lMoney)
            {
                AddMagicConditionToChatQueue(4318);
                return false;
            }

            {
                UInt32 itemID = magicSetting.uCostItem;
                if (itemID > 0
                   && p.Items.CountBagItemsBySettingID(itemID) <= 0)
                {
                    AddMagicConditionToChatQueue(4319);
                    return false;
                }

                // The sign of nCostBuff is ignored, so -7 and 7 both check buff 7, and 0 means no
                // buff cost.
                UInt32 buffID = (UInt32)System.Math.Abs(magicSetting.nCostBuff);
                if (buffID != 0)
                {
                    if (!PlayerParams.Instance.Buffs.CanCost(buffID))
                    {
                        AddMagicConditionToChatQueue(4320);
                        return false;
                    }
                }
            }
        }

        { /* WEAPON - CheckLimitWeaponMatch */
            string strCondition;
            // This weapon check posts no chat text, unlike the one inside Cast.
            if (!magicSetting.CheckLimitWeaponMatch(WeaponItem, ShieldItem, out strCondition))
            {
                return false;
            }
        }

        return true;
    }
    /// <summary>
    /// Per-frame variant used by Update. Instead of chat messages, it shows a prohibit overlay
    /// whose sprite names the reason, and it hides the overlay only when every check passes.
    /// </summary>
    public bool CheckCanCastSkillOrSetProhibit(_MAGIC_ magicSetting)
    {
        if (magicSetting == null || magicSetting.target == MagicTarget.PASSIVE)
            return false;


        { /* money */
            // Money and cost-item failures return without touching the overlay, so whatever
            // overlay state was set earlier stays visible.
            if (magicSetting.nCostMoney > PlayerParams.Instance.m_lMoney)
                return false;

            UInt32 item = magicSetting.uCostItem;
            if (item > 0
               && PlayerParams.Instance.Items.CountBagItemsBySettingID(item) <= 0)
                return false;
        }

        { /* buff */
            if (magicSetting.nCostBuff != 0)
            {
                // Without the stage object a buff-cost skill counts as uncastable.
                if (StageSelf.g_Instance == null)
                    return false;

                UInt32 costBuffID = (UInt32)Mathf.Abs(magicSetting.nCostBuff);
                _BUFF_ costBuff = _GAME_SETTING_<UInt32, _BUFF_>.GetData(costBuffID);

                // The buff counts as held only if one of the player's active buffs refers to the
                // same setting object returned by the lookup.
                if (costBuff == null || !PlayerParams.Instance.Buffs.Datas.Any(x => x.BuffData == costBuff))
                {
                    SetProhibit(true, "Prohibit");
                    return false;
                }
            }
        }

        { /* MP, OC */
            var pp = PlayerParams.Instance;
            // OCP is checked before MP here, the reverse of the order in
            // CanCastSkillOrShowCondition, so with both short this shows the SP sprite.
            if (magicSetting.nCostOCP > pp.m_OCP)
            {
                SetProhibit(true, "ProhibitSP");
                return false;
            }

            if (magicSetting.nCostMP > pp.m_MP)
            {
                SetProhibit(true, "ProhibitMP");
                return false;
            }
        }

        { /* WEAPON - CheckLimitWeaponMatch */
            string strCondition;
            if (!magicSetting.CheckLimitWeaponMatch(WeaponItem, ShieldItem, out strCondition))
            {
                SetProhibit(true, "ProhibitEquip");
                return false;
            }
        }

        // hide notification
        SetProhibit(false, string.Empty);
        return true;
    }
    /// <summary>
    /// Hiding the overlay leaves its sprite name unchanged. A slot template without m_Prohibit only
    /// logs a warning with its hierarchy path.
    /// </summary>
    private void SetProhibit(bool active, string sprite)
    {
        if (m_Prohibit)
        {
            m_Prohibit.gameObject.SetActive(active);
            if (active)
                m_Prohibit.spriteName = sprite;
        }
        else
        {
            TELRELIN.Logger.Instance.Warning(@"try to m_Prohibit props but is null @'{0}'",
                                    NGUITools.GetHierarchy(gameObject));
        }
    }

    /// <summary>
    /// Tap handler. Equipment slots open the equip-change window for set 192, visual slots open it
    /// for set 255 (the same ids used in the refresh path), support slots open the support picker,
    /// and hotkeys are either assigned or activated.
    /// </summary>
    private void EqpSlotOnClickActions(GameObject go)
    {
        switch (Group)
        {
            case SLOT_GROUP.ATTWND_EQP:
                {
                    if (AttribWnd.g_Instance != null)
                    {
                        // The set id is stored before ChangeEquip creates the window, so the
                        // window reads the right set.
                        EquipChangeWnd.ChangeEqpsetIdSet(192);
                        ChangeEquip(GetChangeType());
                    }
                }
                break;

            case SLOT_GROUP.ATTWND_SUPP:
                {
                    if (AttribWnd.g_Instance != null)
                        AttribWnd.g_Instance.OnBtnEqpSuppPickup();
                }
                break;

            case SLOT_GROUP.ATTWND_VIS:
                {
                    if (EqpsetSaveLoad.g_Instance != null)
                    {
                    }
                    else if (AttribWnd.g_Instance != null)
                    {
                        EquipChangeWnd.ChangeEqpsetIdSet(255);
                        ChangeEquip(GetChangeType());
                    }
                }
                break;

            case SLOT_GROUP.ITEM_BAG:
                break;
            case SLOT_GROUP.HOTKEY:
                // While the hotkey editor is open, a tap assigns this slot. Otherwise the tap uses
                // its item or skill.
                if (ItemWndHotkey.g_Instance != null)
                    ItemWndHotkey.g_Instance.SetHotkey(this);
                else
                    HotKeyClickActions();
                break;

            case SLOT_GROUP.REFINE:
                break;

            default:
                break;
        }
    }



    /// <summary>
    /// Toggles one hotkey button in hkList. If the new type and id equal what the button holds, the
    /// entry is removed and true is returned. Otherwise the new entry is stored and false is
    /// returned.
    /// </summary>
    public bool UpdateHotkeyValue(Byte btnIdx,
                                   Byte hkType, Int64 hkId,
                                   IDictionary<Byte, DB_HOTKEY_DATA> hkList)
    {
        DB_HOTKEY_DATA hkOld = null;
        DB_HOTKEY_DATA hkCur = null;
        bool bReplTheSame = false;

        hkCur = new DB_HOTKEY_DATA();
        hkCur.cIndex = btnIdx;
        hkCur.cType = hkType;
        hkCur.lId = hkId;

        // An absent button is compared against an all-zero entry, so passing type 0 and id 0 for
        // an empty button counts as "the same" and returns true.
        if (hkList.TryGetValue(btnIdx, out hkOld)) { }
        else
        {
            hkOld = new DB_HOTKEY_DATA();
            hkOld.cIndex = 0;
            hkOld.cType = 0;
            hkOld.lId = 0;
        }

        if (hkCur.cType == hkOld.cType && hkCur.lId == hkOld.lId)
        {
            bReplTheSame = true;
            hkList.Remove(btnIdx);
        }
        else
        {
            hkList[btnIdx] = hkCur;
        }

        return bReplTheSame;
    }

    /// <summary>
    /// Skipped while the attribute window is sliding. Otherwise it records the target slot, opens
    /// the equip-change window, clears this slot's recommend mark and destroys the attribute
    /// window.
    /// </summary>
    private void ChangeEquip(EquipSlot slot)
    {
        if (AttribWnd.g_Instance != null &&
            AttribWnd.g_Instance.IsSliding())
        {
            // disable generating EquipChangeWnd when sliding
            return;
        }
        TELRELIN.Logger.Instance.Debug(@"NodeEqpSlot::ChangeEquip(slot="+slot);
        // This static value must be set before Create so that SetData reads it.
        EquipChangeWnd.g_ChangeType = slot;
        EquipChangeWnd.Create(false).SetData();

        DisplayEqpSlotPoint(false);
        GameObject.Destroy(AttribWnd.g_Instance.gameObject);
    }
    /// <summary>
    /// Closes the attribute window unless it is mid-slide, without opening any other window.
    /// </summary>
    private void ChangeEquipHead()
    {
        if (AttribWnd.g_Instance != null)
        {
            if (AttribWnd.g_Instance.IsSliding())
            {
                // disable generating EquipChangeWnd when sliding
                return;
            }
            GameObject.Destroy(AttribWnd.g_Instance.gameObject);
        }
    }



    /// <summary>
    /// Skill slots open the skill info view, and item slots open the item detail window. An empty
    /// slot does nothing.
    /// </summary>
    private void ShowDetail()
    {
        if (m_NodeItem == null)
            return;

        if (m_NodeItem.IsSkill())
            SkillShowDetail();
        else
            ItemShowDetail();
    }
    private void SkillShowDetail()
    {
        // No skill info view is opened while a tutorial window exists.
        if (!TutorialWnd.Instance)
        {
            SkillInfo.Create();
            SkillInfo.g_Instance.SetSkillInfo(m_NodeItem.SkillGroup);
        }
    }
    private void ItemShowDetail()
    {
        if (m_ItemDataDB != null)
            ItemWndDetail.Create(m_ItemDataDB);
    }
    /// <summary>
    /// Release handler. It ends the drag that EqpSlotOnDragActions forwarded, with the same
    /// save/load-window gating for the support and visual groups.
    /// </summary>
    protected void OnBtnEqpRelease(GameObject go)
    {
        switch (Group)
        {
            case SLOT_GROUP.ATTWND_EQP:
                if (AttribWnd.g_Instance != null)
                {
                    AttribWnd.g_Instance.ReleasePanelEqp();
                }
                break;

            case SLOT_GROUP.ATTWND_SUPP:
                if (EqpsetSaveLoad.g_Instance != null)
                {
                }
                else if (AttribWnd.g_Instance != null)
                {
                    AttribWnd.g_Instance.ReleasePanelEtc(null);
                }
                break;

            case SLOT_GROUP.ATTWND_VIS:
                if (EqpsetSaveLoad.g_Instance != null)
                {
                }
                else if (AttribWnd.g_Instance != null)
                {
                    AttribWnd.g_Instance.ReleasePanelVis();
                }
                break;

            default:
                break;
        }
    }
    // call while empty slot
    public void ClearNodeItem(bool isHide = false)
    {
        // The prohibit overlay is hidden together with the destroyed NodeItem. The empty-slot
        // display is shown unless isHide is true, which ITEM_MERGE uses to hide empty merge slots.
        if (m_NodeItem != null)
        {
            GameObject.Destroy(m_NodeItem.gameObject);
            m_NodeItem = null;

            this.SetProhibit(false, string.Empty);
        }

        m_EqpSlotDisplay.gameObject.SetActive(!isHide);
    }
    // NodeSkill ---------------------
    public void UpdateNodeSkill(UInt32 skillGroup)
    {
        // Skill nodes are drawn with size parameter 90, and items default to 80 unless the caller
        // passes its own parameters.
        UpdateNodeGeneric(null, skillGroup, new NodeItemDispParams(90u));
    }
    public void UpdateNodeItem(DB_ITEM_DATA eqpItem, NodeItemDispParams disp = null)
    {
        if (disp == null)
            disp = new NodeItemDispParams(80u);

        UpdateNodeGeneric(eqpItem, 0, disp);
    }
    /// <summary>
    /// UpdateNodeSkill(uint skillGroup) `OR' UpdateNodeItem(DB_ITEM_DATA eqpItem)
    /// </summary>
    private void UpdateNodeGeneric(DB_ITEM_DATA eqpItem, UInt32 skillGroup,
                                   NodeItemDispParams disp)
    {
        // Kept in step with m_NodeItem: null for skill nodes, which HotKeyClickActions and
        // ItemShowDetail rely on.
        m_ItemDataDB = eqpItem; // or null, sync with m_NodeItem

        NodeItemInitParams prm = new NodeItemInitParams();
        // The previous node is handed to Refresh, which returns the node to keep. A null result
        // means nothing could be shown.
        prm.m_NodeItem = m_NodeItem; // previous one
        prm.m_Anchor = (m_NodeItemAnchor == null) ? gameObject : m_NodeItemAnchor;
        prm.m_eqpItem = eqpItem;
        prm.m_skillGroup = skillGroup;
        prm.DisParam = disp;

        // Exactly one of the NodeItem and the empty-slot display is left visible.
        m_NodeItem = NodeItem.Refresh(prm);
        if (m_NodeItem == null)
            m_EqpSlotDisplay.gameObject.SetActive(true);
        else
        {
            m_NodeItem.gameObject.SetActive(true);
            m_EqpSlotDisplay.gameObject.SetActive(false);
        }
        // The recommend mark is refreshed after every rebuild.
        DisplayEqpSlotPoint(true);
    }
    // ------------------- NodeSkill

    /// <summary>
    /// Get the EQPSET item's object, card, or none(WEAPON, ARMOR, ...)
    /// </summary>
    private DB_ITEM_DATA GetEqpsetItem(EQP_SLOT_TYPE eqpSlotType,
                                       DB_EQPSET_DATA ded = null, byte CurrentSwitchSet = 255)
    {
        // A null set gives null. Switch set 255 means "no switch set", so the item id is read
        // through the set's slot indexer and looked up among all items. Any other value reads that
        // switch set's slot and looks the id up only in the bag.
        if (ded == null)
            return null;

        if (CurrentSwitchSet != 255)
        {
            var type = GetChangeType(eqpSlotType);

            var id = ded.GetEquipAtSetSlot(CurrentSwitchSet, type);
            return TELRELIN.Data.PlayerParams.Instance.Items.GetBagItemByUniqueID(id);
        }

        var uniqId = ded[GetChangeType(eqpSlotType)];
        return PlayerParams.Instance.Items.GetItemByUniqueID(uniqId);
    }
    /// <summary>
    ///  get Item with given SLOT on the body (NOT() from EQPSET())
    /// </summary>
    private DB_ITEM_DATA GetEquippedItem(EQP_SLOT_TYPE eqpSlotType)
    {
        // Reads what is actually worn in the slot mapped from eqpSlotType, ignoring any equipment
        // set.
        return TELRELIN.Data.PlayerParams.Instance.EquipManager.GetActual(GetChangeType(eqpSlotType));
    }

    /// <summary>
    /// FOR MONSTER ALBUM (WND)
    /// </summary>
    private void UpdateMobItemBySelfId()
    {
        // Index selects the drop entry of the selected monster. Each drop becomes a display-only
        // item built from its setting id with rank N.
        int argIdx = Index;

        DB_ITEM_DATA item;
        if (null != MobAlbumWnd.g_MobSelected
            && MobAlbumWnd.g_MobSelected.MobSetting != null)
        {
            _ITEM_ dropAt = MobAlbumWnd.g_MobSelected.GetDropItemByIndex(argIdx);
            item = (dropAt == null) ? null : DB_ITEM_DATA.CreateItem(dropAt.id, 0,
                                                       TELRELIN.Game.ItemSystem.ItemRank.N);
        }
        else
            item = null;

        if (item == null)
        {
            {
                // With no drop, every child sprite is reset to an 80 by 80 scale before the slot
                // is cleared.
                UISprite[] check = GetComponentsInChildren<UISprite>();
                Array.ForEach<UISprite>(check, tar =>
                {
                    tar.transform.localScale = new Vector3(80, 80, 1);
                });
            }

            ClearNodeItem(false);
        }
        else
        {
            var prop = new NodeItemDispParams(80u);
            UpdateNodeItem(item, prop);
        }
    }

    private void UpdateEqpsetBySelfId()
    {
        int argIdx = Index;

        // Index 103 reads set 3 and shows its weapon, while Index 5 reads set 5 and shows its
        // suit.
        var isLeft = (argIdx >= 100);
        argIdx %= 100;

        var ded = PlayerParams.Instance.EquipManager.GetEqpset((Byte)argIdx);

        if (ded != null)
        {
            DB_ITEM_DATA item = null;
            if (isLeft)
            {
                item = PlayerParams.Instance.Items.GetItemByUniqueID(ded[EquipSlot.WEAPON]);
            }
            else
            {
                item = PlayerParams.Instance.Items.GetItemByUniqueID(ded[EquipSlot.SUIT]);
            }

            if (item == null)
            {
                ClearNodeItem(false);
            }
            else
            {
                UpdateNodeItem(item, new NodeItemDispParams(80u));
            }
        }
        else
        {
            ClearNodeItem(false);
        }
    }
    private void UpdateHotkeyBySelfId()
    {
        int nIdx = Index;
        // Only hotkey buttons 1 to 5 are refreshed here. Higher indices keep whatever they show.
        if (nIdx > 5)
            return;

        DB_HOTKEY_DATA hotkeyData = null;
        DB_EQPSET_DATA curEqpset;
        if (EqpsetSaveLoad.g_Instance != null)
        {
            byte sIdx = AttribWndEqpset.EqpsetSelectedId;

            curEqpset = TELRELIN.Data.PlayerParams.Instance.EquipManager.GetEqpset(sIdx);
            var hks = curEqpset.GetHotkeysInSet(curEqpset.CurrentSwitchSet);
            
            // Button n reads entry n-1 of the selected set's current switch set. A short array
            // gives a blank entry instead of an out-of-range read.
            hotkeyData = (hks.Length > nIdx - 1 ) ? hks[nIdx - 1] 
                                                  : new DB_HOTKEY_DATA();
        }
        else
        {
            // Outside the save/load window, hotkeys come from set 192.
            curEqpset = TELRELIN.Data.PlayerParams.Instance.EquipManager.GetEqpset(192);
            hotkeyData = curEqpset.GetCurrentHotkey(nIdx - 1);
        }
        
        // A missing hotkey entry clears the slot.
        if (hotkeyData != null || nIdx == 16 || nIdx == 17)
        {
            if (hotkeyData == null)
                return;

            // Only SKILL entries are treated as skills. Any other type, including unknown ones,
            // uses lId as an item unique id.
            switch (hotkeyData.cType)
            {
                case (Byte)DB_HOTKEY_DATA.HOTKEY_TYPE.SKILL:
                    UpdateNodeSkill((uint)hotkeyData.lId);
                    break;

                case (Byte)DB_HOTKEY_DATA.HOTKEY_TYPE.ITEM:
                default:
                    var item = TELRELIN.Data.PlayerParams.Instance.Items.GetItemByUniqueID(hotkeyData.lId);
                    if (item != null)
                    {
                        UpdateNodeItem(item, new NodeItemDispParams(90u));
                    }
                    else
                    {
                        ClearNodeItem(false);
                    }
                    break;
            }
        }
        else
        {
            ClearNodeItem(false);
        }
    }

    /// <summary>
    /// An occupied slot asks its node to redraw and is cleared if the node reports failure. An
    /// empty slot is rebuilt from Group and Index.
    /// </summary>
    public void UpdateDisplay()
    {
        if (m_NodeItem != null)
        {
            if (!m_NodeItem.UpdateDisplay())
            {
                ClearNodeItem(false);
            }
        }
        else
        {
            UpdateItemBasedOnSelfId();
        }
    }
    public void UpdateItemBasedOnSelfId()
    {
        // The selected set is read only while the save/load window exists, so ded is null in every
        // other case.
        var eqpsetId = AttribWndEqpset.EqpsetSelectedId;

        DB_EQPSET_DATA ded = null;
        if (EqpsetSaveLoad.g_Instance != null)
            ded = PlayerParams.Instance.EquipManager.GetEqpset(eqpsetId);

        switch (Group)
        {
            case SLOT_GROUP.EQPSET_SL:
                {
                    if (EqpsetSaveLoad.g_Instance != null
                        && EqpsetSaveLoad.g_Instance.Mode == EqpsetSaveLoad.WndMode.Load)
                    {
                        // Load mode previews the selected set's current switch set. With no set,
                        // 255 is passed, but GetEqpsetItem returns null for a null set anyway,
                        // which clears the display.
                        UpdateNodeItem(GetEqpsetItem(SlotType, ded, ded != null ? ded.CurrentSwitchSet : (byte)255));
                    }
                    else
                    {
                        UpdateNodeItem(GetEquippedItem(SlotType));
                    }
                }
                break;

            case SLOT_GROUP.ATTWND_EQP:
                {
                    if (AttribWnd.g_Instance != null)
                    {
                        // Attribute-window slots hide the "equipped" marker, which is redundant
                        // there, and use size 100, while support slots below use 110.
                        var disprop = new NodeItemDispParams(100u);
                        disprop.showItemEquipped = false;
                        UpdateNodeItem(GetEquippedItem(SlotType), disprop);
                    }
                }
                break;

            case SLOT_GROUP.ATTWND_VIS:
                {
                    // Visual slots always read set 255 regardless of the save/load selection. A
                    // missing set leaves the slot untouched.
                    var dedVis = PlayerParams.Instance.EquipManager.GetEqpset(255);

                    if (dedVis != null)
                    {
                        UpdateNodeItem(GetEqpsetItem(SlotType, dedVis, 255));
                    }
                }
                break;

            case SLOT_GROUP.ATTWND_SUPP:
                {
                    // Support slots read switch set 0 of the current support set. Index must fall
                    // inside that array, or the slot is cleared.
                    var e = AttribBottomSupp.GetCurrentEqpSupp();

                    Int64[] eqInSet = null;
                    if (e != null)
                        eqInSet = e.GetEquipsInSet(0);

                    if (eqInSet != null && Index < eqInSet.Length)
                    {
                        Int64 equipId = eqInSet[Index];

                        DB_ITEM_DATA itemDataAtsetSlot =
                            PlayerParams.Instance.Items.GetItemByUniqueID(equipId);

                        var disprop = new NodeItemDispParams(110u);
                        disprop.showItemEquipped = false;

                        UpdateNodeItem(itemDataAtsetSlot, disprop);
                    }
                    else
                    {
                        ClearNodeItem(false);
                    }
                }
                break;


            case SLOT_GROUP.ITEM_MERGE:
                {
                    // Merge slots ask the open merge window for its selection at Index. An empty
                    // selection hides the slot display entirely.
                    if (BaseWnd.NowWndItemMerge != null)
                    {
                        DB_ITEM_DATA iDataSel = BaseWnd.NowWndItemMerge.ItemSelectedGetItemByIndex(Index);

                        if (iDataSel == null)
                        {
                            ClearNodeItem(true);
                        }
                        else
                        {
                            UpdateNodeItem(iDataSel);
                        }
                    }
                }
                break;

            case SLOT_GROUP.HOTKEY:
                UpdateHotkeyBySelfId();
                break;

            case SLOT_GROUP.EQPSET_LIST:
                if (AttribWndEqpset.g_Instance != null)
                {
                    UpdateEqpsetBySelfId();
                }
                break;

            case SLOT_GROUP.MOB_ALBUM:
                if (MobAlbumWnd.g_Instance != null)
                {
                    UpdateMobItemBySelfId();
                }
                break;

            default:
                break;
        }
    }
    // only for ITEMWnd UnLock/Lock
    protected void OnEnable()
    {
        // Skips the first enable, which Unity runs before Start. From then on, re-enabling the
        // slot re-reads its data.
        if (!m_isOnLoad)
            return;

        UpdateItemBasedOnSelfId();
    }
    // Use For PreLoad
    private void StartSetItem()
    {
        UpdateItemBasedOnSelfId();
    }

    private void SetSlotType()
    {
        // A negative Index leaves SlotType unchanged.
        if (Index < 0)
            return;

        if (Group != SLOT_GROUP.ATTWND_SUPP)
        {
            if (SlotType == EQP_SLOT_TYPE.MAX)
            {
                SlotType = (EQP_SLOT_TYPE)(byte)Index;
            }
        }
        else
        {
            // Support slots take their type from the support panel's current mode. If it is
            // neither weapon nor shield, SlotType keeps its previous value.
            if (AttribBottomSupp.IsWeapon())
            {
                SlotType = EQP_SLOT_TYPE.WEAPON;
            }
            else if (AttribBottomSupp.IsShield())
            {
                SlotType = EQP_SLOT_TYPE.SHIELD;
            }
        }
    }

    void Awake()
    {
        // SetSlotType runs here as well as in Create, because a slot placed in a scene never
        // passes through Create.
        m_isOnLoad = false;

        SetSlotType();
    }

    void Start()
    {
        // Set before StartSetItem so that any later OnEnable refreshes. The handlers are hooked
        // only after the first fill.
        m_isOnLoad = true;
        StartSetItem();
        InitBtnFunction();

        // Scrollable lists, namely support and monster album, get drag-panel behaviour added at
        // runtime.
        switch (Group)
        {
            case SLOT_GROUP.ATTWND_SUPP:
                {
                    gameObject.AddComponent<UIDragPanelContents>();
                    gameObject.SetActive(true);
                }
                break;

            case SLOT_GROUP.MOB_ALBUM:
                {
                    gameObject.AddComponent<UIDragPanelContents>();
                    gameObject.SetActive(true);
                }
                break;
            default:
                {
                }
                break;
        }
    }

    public void InitBtnFunction()
    {
        // Called from Start. Each call adds the handlers again with +=, so the slot is meant to be
        // initialised once.
        UIEventListener.Get(gameObject).onDrag += EqpSlotOnDragActions;

        UIEventDispatcher.Get(gameObject).onRelease += OnBtnEqpRelease;
        UIEventDispatcher.Get(gameObject).onTap += EqpSlotOnClickActions;
        UIEventDispatcher.Get(gameObject).onPressed += EqpSlotOnPressedActions;
    }
    // SKILL CD
    void Update()
    {
        // Only hotkey slots holding a skill get the per-frame castability and cooldown display.
        if (Group != SLOT_GROUP.HOTKEY
            || m_NodeItem == null)
            return;

        if (!m_NodeItem.IsSkill())
            return;

        var magicData = PlayerParams.Instance.GetGroupMagic(m_NodeItem.SkillGroup);

        {/* NO COST, BUFF IS LOST, no weapon, etc...  */
            // An uncastable skill is drawn fully filled and greyed. The prohibit overlay is
            // already set by the check.
            if (!this.CheckCanCastSkillOrSetProhibit(magicData))
            {
                m_NodeItem.m_ItemIcon.fillAmount = 1;
                m_NodeItem.m_ItemIcon.color = Color.gray;
                m_NodeItem.m_ItemLV.color = Color.gray;
                return;
            }
        }

        /* REMAIN COOLDOWN >= 0 ? */
        var cooldown = PlayerParams.Instance.Magics.GetCooldownByGroupID(magicData.uGroup);
        var serverTime = PlayerParams.ServerTime;

        if (cooldown != null &&
            cooldown.expire > serverTime)
        {
            var span = cooldown.expire.Subtract(serverTime);
            // Fill is the elapsed share of the cooldown, with nCD compared against milliseconds.
            // For example, nCD 10000 with 2500 ms left gives 1 - 0.25 = 0.75.
            var progress = 1 - (float)(span.TotalMilliseconds / magicData.nCD);

            m_NodeItem.m_ItemIcon.color = Color.white;
            m_NodeItem.m_ItemIcon.mFillColor = Color.gray;
            m_NodeItem.m_ItemIcon.fillAmount = progress;

            return;
        }

        // Ready state: full fill and normal colours.
        m_NodeItem.m_ItemIcon.fillAmount = 1;
        m_NodeItem.m_ItemIcon.color = Color.white;
        m_NodeItem.m_ItemLV.color = Color.white;
    }
    // ----------------------------------------

    public UISprite m_Prohibit;



    #region EquipChangeWnd EquipPoint Mark
    private Boolean IsSlotSubWeapon()
    {
        // Relies on SUPP1 to SUPP5 being the contiguous values 20 to 24.
        return (EQP_SLOT_TYPE.SUPP1 <= SlotType
                && SlotType <= EQP_SLOT_TYPE.SUPP5);
    }
    private Boolean DisplayEqpSlotPointMagicChecking(out int bidx)
    {
        // Returns true for support slots, which have no recommend mark. HEAD to SUIT (10 to 14)
        // are shifted to indices 5 to 9, so HEAD becomes 5, while MASK to RING (0 to 4) keep their
        // own value.
        bidx = (int)SlotType;
        if (IsSlotSubWeapon())
            return true;

        if (bidx >= 10 && bidx < 15)
        {// bIndex(byte)m_EqpSlotType
            bidx -= 5;
            return false;
        }
        return false;
    }

    public void DisplayEqpSlotPoint(Boolean flag)
    {
        // Works only while both the main screen and the attribute window exist.
        if (MainScreenControll.g_Instance == null)
            return;

        if (AttribWnd.g_Instance == null)
            return;


        int bIndex;
        if (DisplayEqpSlotPointMagicChecking(out bIndex))
            return;

        // This byte indexes both the attribute window's recommend sprites and the stage menu's
        // per-slot flags.
        var i = (byte)bIndex;

        // Clearing hides this slot's mark, drops its stage-menu flag and hides the stage menu's
        // shared recommend sprite.
        if (flag == false)
        {
            UnityEngineExtension.SetActive(
                AttribWnd.g_Instance.m_EqpRecommendSprite[i], false);

            StageMenu.Instance.m_EqpSlotFlag[i] = false;
            UnityEngineExtension.SetActive(StageMenu.Instance.m_RecomEqpSprite, false);
            return;
        }

        EquipSlot eqType = GetChangeType(SlotType);
        // The mark shows only when a stronger item exists for this slot and the slot's stage-menu
        // flag is still set, so a slot cleared by ChangeEquip stays unmarked.
        bool hasEquipAtEqTypeUsingEqpset =
                   PlayerParams.Instance.HasMorePowerfulEquip(eqType)
                   && StageMenu.Instance.m_EqpSlotFlag[i];

        UnityEngineExtension.SetActive(
            AttribWnd.g_Instance.m_EqpRecommendSprite[i], hasEquipAtEqTypeUsingEqpset);

        // EquipPoint is called after each mark change.
        AttribWnd.g_Instance.EquipPoint();
    }
    #endregion
}
