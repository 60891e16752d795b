/*
 * Fills one party member row from client data and drives its buttons. SetData picks the row type
 * and frame, shows kick and leader-change buttons only when the local player leads the group,
 * fills labels and the portrait, and collapses the row. Expanding or collapsing resizes the
 * background and asks m_GroupInfo to relayout, so m_GroupInfo must be assigned before SetData
 * runs. Kick and leader change only post packets; warping first refreshes the member from
 * m_GroupInfo.
 */
using UnityEngine;
using TELRELIN;
using TELRELIN.Data;
using TELRELIN.Game.Client;
using TELRELIN.GameData;
using TELRELIN.Network;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;
using TELRELIN.NetworkTasks;

public class PartyMemberObj : MonoBehaviour
{
	//=============
	//UI控制
	//=============
	public UISprite m_MemberIcon; //队长显示
	public UISprite m_MemberFrame;
	public UISprite m_MemberPhoto;
	public GameObject m_AnchorPlayerIcon;
	GuildIcon m_PlayerIcon;
	public UILabel m_MemberName;
	public UISprite m_MemberJobIcon;
	public UILabel m_MemberLevel;
	public UILabel m_MemberBattlePoint;
	public UILabel m_MemberJob;
	public GameObject m_BG;
	public GameObject m_FunctionArea;
	public GameObject m_KickButton;
	public GameObject m_ChangeLeaderButton;
	[HideInInspector]
	public byte m_Order;
	[HideInInspector]
	
	public byte m_MemberType;
	//=============
	//数据
	//=============
	public DB_CLIENT_DATA m_DBClientData;
	[HideInInspector]
	public GroupInfo m_GroupInfo;

	//初始化每个PartyObj的数据
	public void SetData(DB_CLIENT_DATA data)
	{
		PlayerParams player = PlayerParams.Instance;
		// No data or no group means the row is hidden and keeps its old data.
		if( data == null || player.m_Group == null )
		{
			gameObject.SetActive(false);
			return;
		}
		
		m_DBClientData = data;
		// Type 0 is the leader, 1 a manually joined member, 2 an auto-grouped one with its own
		// frame.
		if (player.m_Group.leader == m_DBClientData.login_id)
		{
			m_MemberIcon.gameObject.SetActive(true);
			m_MemberFrame.spriteName = "Button0034";
			m_MemberType = 0;
		}
		else if (!m_DBClientData.bAutoGroup)
		{
			m_MemberIcon.gameObject.SetActive(false);
			m_MemberFrame.spriteName = "Button0034";
			m_MemberType = 1;
		}
		else 
		{
			m_MemberIcon.gameObject.SetActive(false);
			m_MemberFrame.spriteName = "Button0035";
			m_MemberType = 2;
		}
		
		// Shown on every row, the local player's own included, when the local player is leader.
		m_KickButton.SetActive(player.m_Group.leader == player.m_lLoginID);
		m_ChangeLeaderButton.SetActive(player.m_Group.leader == player.m_lLoginID);
		m_MemberName.text = m_DBClientData.name;
		m_MemberBattlePoint.text = m_DBClientData.BattleStrength.ToString();
		UtilityUI.SetJobIcon(m_MemberJobIcon, m_DBClientData.CurrentJobType);
		m_MemberLevel.text = m_DBClientData.CurrentJobLevel.ToString();
		m_MemberPhoto.SetActive(false);
		// The portrait icon is built once and reused on later SetData calls.
		if (m_PlayerIcon == null)
		{
			m_PlayerIcon = GuildIcon.Create(m_AnchorPlayerIcon, GuildIcon.Style.Px110, GuildIcon.TYPE.Player);
		}
		m_PlayerIcon.SetPlayerIcon(data);
		
		_JOB_ data2 = _GAME_SETTING_<uint, _JOB_>.GetData(m_DBClientData.CurrentJobType);
		
		// If the job has no table entry, the job label keeps its previous text.
		if (data2 != null)
		{
			m_MemberJob.text = data2.pName;
		}
		
		m_BG.transform.localScale = new Vector3(593, 155, 1f);
		m_FunctionArea.SetActive(false);
		
		m_GroupInfo.RepositionMemberContainer();
	}

	//展开查看属性
	public void FunctionAreaContoller() 
	{
		// Own row and auto-grouped members never expand; height switches between 155 and 226.
		if (m_DBClientData.login_id == PlayerParams.Instance.m_lLoginID) return;
		if (m_DBClientData.bAutoGroup) return;
		if (m_FunctionArea.activeInHierarchy)
		{
			m_BG.transform.localScale = new Vector3(593, 155, 1f);
			m_FunctionArea.SetActive(false);
		}
		else
		{
			m_BG.transform.localScale = new Vector3(593, 226, 1f);
			m_FunctionArea.SetActive(true);
		}
		m_GroupInfo.RepositionMemberContainer();
	}
	
	public void UpdateClientData()
	{
		m_DBClientData = m_GroupInfo.FindUpdatePartyMember(m_DBClientData.login_id);
	}
	//将队员请出队伍
	public void KickMemeber()
	{
		NetworkTask.PostPacket(new C2M_GroupKick{login_id = m_DBClientData.login_id});
	}
	//改变队长
	public void ChangeLeader()
	{
		NetworkTask.PostPacket(new C2M_LeaderChange{login_id = m_DBClientData.login_id});
	}
	//传送到某队员身边
	public void TransferToPlayer()
	{
		UpdateClientData();
		ChatGuyDetail.WarpTo(PlayerParams.Instance, m_DBClientData);
	}

	// Use this for initialization
	void Start () {
		// Matches the parent's layer so the same camera renders the row.
		NGUITools.SetLayer(gameObject, transform.parent.gameObject.layer);
		gameObject.AddComponent<UIDragPanelContents>();
	}
}
