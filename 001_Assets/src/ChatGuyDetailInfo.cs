/*
 * Fills one stats panel of the player card from the server reply. Battle strength, HP, SP, attack
 * and defense values are shown as text, and item views for the weapon and the suit are built from
 * each item's id and rank.
 */
using UnityEngine;

using TELRELIN;

using TELRELIN.Game;
using TELRELIN.Game.Client;

using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;
using TELRELIN.GameData;

public class ChatGuyDetailInfo : MonoBehaviour
{
    public GameObject m_SlotWP;
    public GameObject m_SlotDEF;

    // 能力外顯
    public UILabel m_MaxHP;
    public UILabel m_MaxSP;
    public UILabel m_PhyATK;
    public UILabel m_MagATK;
    public UILabel m_PhyDEF;
    public UILabel m_MagDEF;
    /// <summary>
    /// The stat labels marked obsolete are never written by SetData.
    /// </summary>
    [System.ObsoleteAttribute]
    public UILabel m_STR;
    [System.ObsoleteAttribute]
    public UILabel m_VIT;
    [System.ObsoleteAttribute]
    public UILabel m_INT;
    [System.ObsoleteAttribute]
    public UILabel m_FAI;
    [System.ObsoleteAttribute]
    public UILabel m_DEX;
    [System.ObsoleteAttribute]
    public UILabel m_AGI;
    public UILabel m_BatPwr;

    public void SetData(M2C_RequestChatGuyData aGuy)
    {
        m_BatPwr.text = aGuy.clientDB.BattleStrength.ToString();
        // MaxMP from the reply is shown in the SP label.
        m_MaxHP.text = aGuy.MaxHP.ToString();
        m_MaxSP.text = aGuy.MaxMP.ToString();
        m_PhyATK.text = aGuy.PhyAtk.ToString();
        m_MagATK.text = aGuy.MagAtk.ToString();
        m_PhyDEF.text = aGuy.PhyDef.ToString();
        m_MagDEF.text = aGuy.MagDef.ToString();

        // 武器
        NodeItemInitParams tNodeWP = new NodeItemInitParams();
        tNodeWP.m_eqpItem = DB_ITEM_DATA.CreateItem(aGuy.uItemWeapon, 0, (TELRELIN.Game.ItemSystem.ItemRank)aGuy.cRankWeapon);
        tNodeWP.m_Anchor = m_SlotWP;
        tNodeWP.DisParam.m_size = 80;
        tNodeWP.DisParam.showItemEquipped = false;
        tNodeWP.DisParam.showItemLV = false;
        NodeItem.Refresh(tNodeWP);
        // 防具
        tNodeWP.m_NodeItem = null;
        tNodeWP.m_eqpItem = DB_ITEM_DATA.CreateItem(aGuy.uItemSuit, 0, (TELRELIN.Game.ItemSystem.ItemRank)aGuy.cRankSuit);
        tNodeWP.m_Anchor = m_SlotDEF;
        tNodeWP.DisParam.m_size = 80;
        tNodeWP.DisParam.showItemEquipped = false;
        tNodeWP.DisParam.showItemLV = false;
        NodeItem.Refresh(tNodeWP);
    }
}
