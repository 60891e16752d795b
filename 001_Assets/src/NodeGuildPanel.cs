/*
 * One row in a guild list, built from applied-guild data. SetData only stores the record. Start
 * matches the parent's layer, hooks a tap to open GuildDetailWnd, and draws the icon, name, level
 * and member count. A null record leaves the labels untouched. The member text is current over the
 * table maximum for the guild's level, for example "12/30".
 */
using TELRELIN.Data;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;
using UnityEngine;

public class NodeGuildPanel : MonoBehaviour 
{
    public DB_GUILD_APPLIED_DATA m_GuildRef;
    public GuildIcon m_GuildIcon;
    public UILabel m_GuildName;
    public UILabel m_GuildLV;
    public UILabel m_GuildMemberAmount;

    NodeItem m_NodeItem;

    public void SetData(DB_GUILD_APPLIED_DATA dbgd)
    {
        m_GuildRef = dbgd;
    }

    public void SetDisplay() 
    {
        // Works on a local copy of the reference, so a SetData call partway through cannot mix two
        // records.
        DB_GUILD_APPLIED_DATA dSnapshot = m_GuildRef;

        if (dSnapshot != null)
        {
            m_GuildIcon.ChangeIcon(dSnapshot.guild.uPic);
            m_GuildName.text = dSnapshot.guild.pName;
            m_GuildLV.text = dSnapshot.guild.cLevel.ToString();
            m_GuildMemberAmount.text = dSnapshot.guild.uMemberNumber + "/" + _EXP_.g_GuildMemberNumber.GetExp(dSnapshot.guild.cLevel);
        }
    }

    public void OnBtnShowGuildDetail(GameObject go)
    {
        GuildDetailWnd.Create(m_GuildRef, 0);
    }

	// Use this for initialization
	void Start () 
    {
        NGUITools.SetLayer(gameObject, transform.parent.gameObject.layer);
        // Collider
        UIEventDispatcher.Get(gameObject).onTap += OnBtnShowGuildDetail;
        // Start draws once, so SetData has to be called before Start runs. A later change needs
        // another SetDisplay call.
        SetDisplay();
	}
}
