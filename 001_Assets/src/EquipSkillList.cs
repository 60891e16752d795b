/*
 * Shows the item worn in one slot of an equipment set next to the player's current skill for a
 * given skill group. Clicks and presses on the skill icon are passed on to listeners, tagged as an
 * equipment skill. Create loads the prefab, names it, parents it and fills it. Start fills it
 * again from the stored fields before it hooks the icon events.
 */
using System;
using UnityEngine;
using TELRELIN.Data;
using TELRELIN.Game;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;


public class EquipSkillList : MonoBehaviour
{
    public NodeEqpSlot m_EquipSlot;
    public SkillObj m_SkillObj;
    public UILabel m_SkillName;
    public uint SkillGroup;
    public byte EquipSet;
    public EquipSlot EquipSlot;

    public event Action<SkillObj, SkillSource> OnClickIcon;
    public event Action<SkillObj, SkillSource> OnPressedIcon;

    /// <summary>
    /// Builds the row under parent at its local origin. The object name joins set, slot and group,
    /// so set 2 with group 0 gives EquipSkillList-2-&lt;slot&gt;-0.
    /// </summary>
    public static EquipSkillList Create(Transform parent, byte equipSet, EquipSlot equipSlot, uint skillGroup = 0)
    {
        EquipSkillList ret = DataLoadManager.Instance.LoadUI<EquipSkillList>("CalraRio/SkillWnd/EquipSkillList");
        ret.name = string.Format("EquipSkillList-{0}-{1}-{2}", equipSet, equipSlot, skillGroup);
        ret.transform.parent = parent;
        ret.transform.localPosition = Vector3.zero;
        ret.SetData(equipSet, equipSlot, skillGroup);

        return ret;
    }

    void Start()
    {
        // Start fills the row from the public fields, so a row whose fields were set without
        // Create still shows data.
        SetData(EquipSet, EquipSlot, SkillGroup);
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
    }

    public void SetData(byte equipSet, EquipSlot equipSlot, uint skillGroup)
    {
        EquipSet = equipSet;
        EquipSlot = equipSlot;
        SkillGroup = skillGroup;

        // Gets the item actually worn in this slot of this set from the equipment manager and
        // passes it straight to the slot node.
        DB_ITEM_DATA actualEquip = (PlayerParams.Instance.EquipManager).GetActual(EquipSlot, EquipSet);

        m_EquipSlot.m_EqpSlotBackground.spriteName = EquipChangeObj.ChangeType2Sprite(EquipSlot);
        m_EquipSlot.Group = NodeEqpSlot.SLOT_GROUP.EQPSET_LIST;
        m_EquipSlot.UpdateNodeItem(actualEquip);
        m_EquipSlot.UpdateDisplay();
        TELRELIN.Game.Client.MagicManager mm = PlayerParams.Instance.Magics;
        TELRELIN.GameData._MAGIC_ groupMagic = mm.GetCurrentMagicLevelSetting(SkillGroup);
        // If the group has no current level setting, the name becomes "--" and the icon gets a
        // null skill.
        m_SkillName.text = groupMagic == null ? "--" : groupMagic.pName;
        m_SkillObj.SetSkillData(groupMagic, null);
    }
}
