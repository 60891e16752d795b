/*
 * Shows the item worn in one slot of an equipment set, the skill it can swap in, and a replace
 * button. SetData looks up a replacement config by the worn item's ID and reads the original and
 * target skill groups from it. It then shows the target skill at the original skill's current
 * level. Clicks on the icon are passed on tagged as an equipment skill. Clicks on the button pass
 * the stored set and slot to OnClickReplace.
 */
using System;
using System.Linq;
using UnityEngine;
using TELRELIN.Data;
using TELRELIN.Game;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;


public class EquipSkillReplace : MonoBehaviour
{
    public NodeEqpSlot m_EquipSlot;
    public SkillObj m_SkillObj;
    public UILabel m_SkillName;
    public GameObject m_ReplaceButton;
    public UISprite m_ReplaceButtonBackground;
    public byte EquipSet;
    public EquipSlot EquipSlot;

    public event Action<SkillObj, SkillSource> OnClickIcon;
    public event Action<SkillObj, SkillSource> OnPressedIcon;
    /// <summary>
    /// Raised with the EquipSet and EquipSlot fields as they stand at click time.
    /// </summary>
    public event Action<byte, EquipSlot> OnClickReplace;

    public static EquipSkillReplace Create(Transform parent, byte equipSet, EquipSlot equipSlot)
    {
        EquipSkillReplace ret = DataLoadManager.Instance.LoadUI<EquipSkillReplace>("CalraRio/SkillWnd/EquipSkillReplace");
        ret.name = string.Format("EquipSkillReplace-{0}-{1}", equipSet, equipSlot);
        ret.transform.parent = parent;
        ret.transform.localPosition = Vector3.zero;
        ret.SetData(equipSet, equipSlot);

        return ret;
    }

    void Start()
    {
        SetData(EquipSet, EquipSlot);
        m_SkillObj.OnClick += (so) =>
        {
            if (OnClickIcon != null)
            {
                OnClickIcon(m_SkillObj, SkillSource.Equip);
            }
        };
        m_SkillObj.OnPressed += (so) =>
        {
            if (OnPressedIcon != null)
            {
                OnPressedIcon(m_SkillObj, SkillSource.Equip);
            }
        };
        UIEventListener.Get(m_ReplaceButton).onClick += (GameObject o) =>
        {
            if (OnClickReplace != null)
            {
                OnClickReplace(EquipSet, EquipSlot);
            }
        };
    }

    public void SetData(byte equipSet, EquipSlot equipSlot)
    {
        EquipSet = equipSet;
        EquipSlot = equipSlot;
        TELRELIN.Game.EquipManager em = PlayerParams.Instance.EquipManager;

        DB_ITEM_DATA actualEquip = em.GetActual(EquipSlot, EquipSet);

        m_EquipSlot.m_EqpSlotBackground.spriteName = EquipChangeObj.ChangeType2Sprite(EquipSlot);
        m_EquipSlot.Group = NodeEqpSlot.SLOT_GROUP.EQPSET_LIST;
        m_EquipSlot.UpdateNodeItem(actualEquip);
        m_EquipSlot.UpdateDisplay();
        TELRELIN.Game.Client.MagicManager mm = PlayerParams.Instance.Magics;
        // With no worn item, or no config row for its ID, both skill lookups below are skipped and
        // stay null.
        _EQUIP_SKILL_REPLACE_ replaceConfig = actualEquip == null ? null : _GAME_SETTING_<uint, _EQUIP_SKILL_REPLACE_>.GetData(actualEquip.ItemID);
        TELRELIN.GameData._MAGIC_ orignalMagic = null;
        TELRELIN.GameData._MAGIC_ replaceMagic = null;
        if (replaceConfig == null)
        {
            // Without a config the button is hidden, the name shows "--", and the icon gets a null
            // skill at level 1.
            m_ReplaceButton.gameObject.SetActive(false);
        }
        else
        {
            var replaceData = em.EquipSkillReplaceData;
            // The button sprite depends on whether the worn item's ID is already in the equipment
            // manager's list of replaced items.
            bool replaced = replaceData.ItemIds.Contains(actualEquip.ItemID);
            m_ReplaceButtonBackground.spriteName = replaced ? "intensify04" : "intensify01";
            orignalMagic = mm.GetCurrentMagicLevelSetting(replaceConfig.OriginalMagicGroup);
            replaceMagic = mm.GetCurrentMagicLevelSetting(replaceConfig.TargetMagicGroup);
        }
        m_SkillName.text = replaceMagic == null ? "--" : replaceMagic.pName;
        // The target skill is shown at the level the original skill has now, so an original at
        // level 3 shows the target at level 3. With no original setting it falls back to 1.
        byte level = orignalMagic == null ? (byte)1 : orignalMagic.cLevel;
        m_SkillObj.SetSkillData(replaceMagic, level);
    }
}
