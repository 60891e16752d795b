/*
 * Shows one weapon row of the actual equip set: the weapon icon, element and rank frame, plus up
 * to five skill hotkey cells taken from child SkillObj components. SetData stores the row id and
 * then calls UpdateWeaponSlot and UpdateHotkeys, which both read SetId. Clicks on child cells are
 * raised again as OnClickSkillObj with the row id attached. Mask only toggles m_Mask.
 */
using TELRELIN.Data;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.Structure;
using UnityEngine;
using System.Linq;
using System;
using TELRELIN.Game.Client;

public class SkillWeapon : MonoBehaviour
{
    public UISprite m_Frame;
    public UISprite m_Icon;
    public UISprite m_Element;
    public byte SetId { get; private set; }

    public bool Mask { set { m_Mask.SetActive(value); } }
    public GameObject m_Mask;

    public event Action<SkillObj, byte> OnClickSkillObj;

    public void SetData(byte row)
    {
        this.SetId = row;

        UpdateWeaponSlot();

        UpdateHotkeys();
    }

    public void UpdateWeaponSlot()
    {
        var p = PlayerParams.Instance;
        var eqpset = p.EquipManager.GetEqpset(DB_EQPSET_DATA.ACTUAL_EQPSET);
        // With no eqpset or no bag item for the weapon, control falls through to the empty
        // placeholder below.
        if (eqpset != null)
        {
            var wpn = eqpset.GetEquipAtSetSlot(SetId, EquipSlot.WEAPON);
            var itemWpn = p.Items.GetBagItemByUniqueID(wpn);

            if (itemWpn != null)
            {
                // Icon
                m_Icon.atlas = DataLoadManager.Instance.LoadAtlas(itemWpn.ItemData.pAtlas);
                m_Icon.spriteName = itemWpn.ItemData.pSprite;
                m_Icon.MakePixelPerfect();
                // This is set after MakePixelPerfect, so it overrides that size with a fixed 70 by
                // 70 scale.
                m_Icon.transform.localScale = new Vector3(70, 70, 1);

                // Element
                m_Element.atlas = DataLoadManager.Instance.LoadAtlas("Atlas/ui_main/ui_main");
                UtilityUI.SetItemElement(m_Element, itemWpn.ItemData);
                m_Element.SetActive(true);

                // Frame
                m_Frame.atlas = DataLoadManager.Instance.LoadAtlas(itemWpn.ItemData.pAtlas);
                var itemEqp = DB_EQUIP_ITEM_DATA.Load(itemWpn);
                // With no equip item data, the break-through count is treated as 0.
                var btCount = itemEqp == null ? (byte)0 : itemEqp.BreakThru;
                m_Frame.spriteName = TELRELIN.Game.Client.ITEM.GetItemRankFrame(itemWpn.cRank, btCount);
                m_Frame.SetActive(true);

                // Returning here skips the placeholder reset.
                return;
            }
        }

        // Icon
        m_Icon.atlas = DataLoadManager.Instance.LoadAtlas("Atlas/ui_main/ui_main");
        m_Icon.spriteName = "IconFrame0021";

        // Element
        m_Element.spriteName = null;
        m_Element.SetActive(false);

        // Frame
        m_Frame.spriteName = null;
        m_Frame.SetActive(false);
    }

    private void HandleSkillObjClick(SkillObj obj)
    {
        if (this.OnClickSkillObj != null)
            this.OnClickSkillObj(obj, this.SetId);
    }

    public void UpdateHotkeys()
    {
        // Inactive children are included, and their order maps cell i to hotkey i of the set.
        var skillObjs = GetComponentsInChildren<SkillObj>(true);
        var p = PlayerParams.Instance;
        var eqpset = p.EquipManager.GetEqpset(DB_EQPSET_DATA.ACTUAL_EQPSET);
        if (eqpset == null)
            return;
        var hks = eqpset.GetHotkeysInSet(this.SetId);
        // 顯示hotkey技能
        for (int i = 0, max = 5; i < max; i++)
        {
            // At most five cells are filled; missing cells or hotkeys come back as null and are
            // skipped or treated as empty.
            var obj = skillObjs.ElementAtOrDefault(i);
            if (obj == null)
                continue;

            obj.InfoSkillObjID(i);
            obj.m_NumberFrame.SetActive(false);
            obj.m_Prohibit.SetActive(false);
            // Removing before adding stops repeated UpdateHotkeys calls from stacking the handler.
            obj.OnClick -= HandleSkillObjClick;
            obj.OnClick += HandleSkillObjClick;

            // 顯示技能
            bool hasSkill = false;
            var hk = hks.ElementAtOrDefault(i);
            // The hotkey must be a skill type with a positive id, and that id is used as the magic
            // group id.
            if (hk != null
                && hk.Type == DB_HOTKEY_DATA.HOTKEY_TYPE.SKILL
                && hk.lId > 0)
            {
                byte lv = p.Magics.GetMagicCurrentLevel((uint)hk.lId);
                // A current level of 0 means the skill is not learned, so the icon stays hidden.
                if (lv > 0)
                {
                    // get magic data
                    var mdata = _MAGIC_.GetMagicGroupLevel((uint)hk.lId, lv);
                    if (mdata == null)
                    {
                        TELRELIN.Logger.Instance.Warning("Get magic setting fail: {0}", new { hk.lId, lv });
                        // The continue skips the final SetActive, so the icon's active state stays
                        // as it was.
                        continue;
                    }
                    obj.m_Icon.atlas = DataLoadManager.Instance.LoadAtlas(mdata.pAtlas);
                    obj.m_Icon.spriteName = mdata.pSprite;

                    hasSkill = true;

                    // 技能使用武器狀態
                    string reason;
                    // The weapon comes from this row's set, while the shield comes from the actual
                    // equipment.
                    var wpnid = eqpset.GetEquipAtSetSlot(SetId, EquipSlot.WEAPON);
                    var wpn = p.Items.GetBagItemByUniqueID(wpnid);
                    var shield = p.EquipManager.GetActual(EquipSlot.SHIELD);
                    if (!mdata.CheckLimitWeaponMatch(wpn, shield, out reason)
                        &&
                        // 有限制武器才顯示禁止, 不然會在某些武器顯示禁止
                        mdata.WeaponLimit != TELRELIN.Game.ItemSystem.ItemType.None)
                    {
                        obj.m_Icon.color = Color.gray;
                        obj.m_Prohibit.gameObject.SetActive(true);
                    }
                }
            }
            // The icon is visible only when a learned skill with a found setting filled it.
            obj.m_Icon.gameObject.SetActive(hasSkill);
        }
    }
}
