/*
 * Shows the player's HP, SP, seven combat attributes and battle power on labels, after attaching
 * itself under an anchor and taking that anchor's layer.
 */
using UnityEngine;
using TELRELIN.Network.Protocols.Structure;
using TELRELIN.Data;
using TELRELIN.GameData;


public class PanelAttrib : MonoBehaviour
{
    public UILabel m_BattlePower;
    public UILabel m_HP;
    public UILabel m_SP;
    public UILabel m_Attack;
    public UILabel m_Defend;
    public UILabel m_MagicAttack;
    public UILabel m_MagicDefend;
    public UILabel m_Dodge;
    public UILabel m_Hit;
    public UILabel m_Critical;
    /// <summary>
    /// Reads the static equip-set selection each time it is accessed.
    /// </summary>
    private byte SelectedEquipSetId { get { return AttribWndEqpset.EqpsetSelectedId; } }


    public void SetData(GameObject anchor)
    {
        NGUITools.SetLayer(gameObject, anchor.gameObject.layer);
        transform.parent = anchor.transform;
        // Matches the anchor's world position instead of zeroing the local position.
        transform.position = anchor.transform.position;

        SetDisplay();
    }

    public void SetDisplay()
    {
        PlayerParams pui = PlayerParams.Instance;

        m_HP.text = pui.m_HP.ToString();
        m_SP.text = pui.m_MP.ToString();

        var a = pui.Attribute;

        var attr_attack = _ATTRIB_.Index.ATTACK;
        var attr_defend = _ATTRIB_.Index.DEFEND;
        var attr_magic_attack = _ATTRIB_.Index.MAGIC_ATTACK;
        var attr_magic_defend = _ATTRIB_.Index.MAGIC_DEFEND;
        var attr_dodge = _ATTRIB_.Index.DODGE;
        var attr_hit = _ATTRIB_.Index.HIT;
        var attr_critical = _ATTRIB_.Index.CRITICAL;

        m_Attack.text = a[attr_attack].ToString();
        m_Defend.text = a[attr_defend].ToString();
        m_MagicAttack.text = a[attr_magic_attack].ToString();
        m_MagicDefend.text = a[attr_magic_defend].ToString();
        m_Dodge.text = a[attr_dodge].ToString();
        m_Hit.text = a[attr_hit].ToString();
        m_Critical.text = a[attr_critical].ToString();

        // In Load mode the power shown is for the selected saved equip set, taken from
        // CollectEquipSetAttributes. Otherwise it is the player's live power.
        if (EqpsetSaveLoad.g_Instance.Mode == EqpsetSaveLoad.WndMode.Load)
        {
            _ATTRIB_ set_attr = pui.EquipManager.CollectEquipSetAttributes(false, SelectedEquipSetId);
            m_BattlePower.text = set_attr.Power.ToString();
        }
        else
        {
            m_BattlePower.text = PlayerParams.Instance.Attribute.Power.ToString();
        }
    }
}
