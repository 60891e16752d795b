// Stand-in for the game's account and map servers (not rebuilt): parties of the players logged in. A player invites
// another (who gets the invitation and accepts it), the leader hands the lead on, sends members out or ends the
// party; members leave, and each member's choice of drop priority is kept. Every member gets the party as it is now.
using System.Collections.Generic;
using System.Linq;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;
using TELRELIN.Utilities;

namespace GameServer
{
	public partial class Server
	{
		void PartyAnswers()
		{
			On<C2M_InviteGroup>(InviteGroup);
			On<C2M_ApplyGroup>(ApplyGroup);
			On<C2M_GroupLeave>((session, leave) => LeaveGroup(session.Player));
			On<C2M_GroupKick>(GroupKick);
			On<C2M_GroupDisband>(GroupDisband);
			On<C2M_LeaderChange>(LeaderChange);
			On<C2M_GroupAssignDropPriorityChange>(GroupAssignDropPriorityChange);
			On<C2M_InviteAllAutoGroupMember>(InviteAllAutoGroupMember);
			On<C2M_ChangeToFormalGroupMember>(ChangeToFormalGroupMember);
		}

		IEnumerable<Player> Partners(DB_GROUP_DATA group)
		{
			return group.partners.Select(FindPlayer).Where(p => p != null);
		}

		/// <summary>Every member gets the party and its members as they are now.</summary>
		void SendGroup(DB_GROUP_DATA group)
		{
			M2C_UpdateGroupData update = new M2C_UpdateGroupData { group = group, clients = Partners(group).Select(ClientOf).ToArray() };
			foreach (Player partner in Partners(group))
				foreach (Session session in Online(partner))
					Send(session, update);
		}

		static bool IsLeader(Player player)
		{
			return player.Group != null && player.Group.leader == player.LoginID;
		}

		void InviteGroup(Session session, C2M_InviteGroup invite)
		{
			Player player = session.Player;
			Player invitee = FindPlayer(invite.invitee);
			if (invitee == null || invitee == player || invitee.Group != null || !Online(invitee).Any()
				|| (player.Group != null && player.Group.partners.Length >= DB_GROUP_DATA.MAX_PARTNERS))
			{
				Log("no answer for {0}: {1} can't be invited", invite.ID, invite.invitee);
				return;
			}
			invitee.GroupInviter = player.LoginID;
			foreach (Session other in Online(invitee))
				Send(other, new M2C_ApplyGroup { inviter = player.LoginID, inviter_name = player.SelfData.pName });
		}

		/// <summary>The invited player accepts: he joins the inviter's party (made now if the inviter had none).</summary>
		void ApplyGroup(Session session, C2M_ApplyGroup apply)
		{
			Player player = session.Player;
			Player inviter = FindPlayer(apply.inviter);
			if (inviter == null || player.GroupInviter != inviter.LoginID || player.Group != null
				|| (inviter.Group != null && inviter.Group.partners.Length >= DB_GROUP_DATA.MAX_PARTNERS))
			{
				Log("no answer for {0}: no invitation of {1} to take", apply.ID, apply.inviter);
				return;
			}
			player.GroupInviter = 0;
			if (inviter.Group == null)
			{
				inviter.Group = new DB_GROUP_DATA { group_id = Utility.BigTime(), leader = inviter.LoginID, partners = new[] { inviter.LoginID } };
				inviter.AutoGroup = false;
			}
			player.Group = inviter.Group;
			player.AutoGroup = false;
			player.Group.partners = player.Group.partners.Concat(new[] { player.LoginID }).ToArray();
			SendGroup(player.Group);
		}

		/// <summary>The player leaves his party: he gets it ended, the others it without him (ended when one is left).</summary>
		void LeaveGroup(Player player)
		{
			DB_GROUP_DATA group = player.Group;
			if (group == null)
			{
				Log("no answer for a party leave: {0} is in no party", player.LoginID);
				return;
			}
			player.Group = null;
			group.partners = group.partners.Where(id => id != player.LoginID).ToArray();
			foreach (Session session in Online(player))
				Send(session, new M2C_GroupDisband { group_id = group.group_id });
			if (group.partners.Length <= 1)
			{
				EndGroup(group);
				return;
			}
			if (group.leader == player.LoginID)
				group.leader = group.partners[0];
			SendGroup(group);
		}

		void EndGroup(DB_GROUP_DATA group)
		{
			foreach (Player partner in Partners(group).ToList())
			{
				partner.Group = null;
				foreach (Session session in Online(partner))
					Send(session, new M2C_GroupDisband { group_id = group.group_id });
			}
			group.partners = new long[0];
		}

		void GroupKick(Session session, C2M_GroupKick kick)
		{
			Player member = FindPlayer(kick.login_id);
			if (!IsLeader(session.Player) || member == null || member == session.Player || member.Group != session.Player.Group)
			{
				Log("no answer for {0}: {1} can't be sent out", kick.ID, kick.login_id);
				return;
			}
			LeaveGroup(member);
		}

		void GroupDisband(Session session, C2M_GroupDisband disband)
		{
			if (!IsLeader(session.Player))
			{
				Log("no answer for {0}: the player leads no party", disband.ID);
				return;
			}
			EndGroup(session.Player.Group);
		}

		void LeaderChange(Session session, C2M_LeaderChange change)
		{
			DB_GROUP_DATA group = session.Player.Group;
			if (!IsLeader(session.Player) || !group.partners.Contains(change.login_id))
			{
				Log("no answer for {0}: {1} can't lead", change.ID, change.login_id);
				return;
			}
			group.leader = change.login_id;
			SendGroup(group);
		}

		void GroupAssignDropPriorityChange(Session session, C2M_GroupAssignDropPriorityChange change)
		{
			session.Player.DropPriority = change.bPriorityLevel;
			if (session.Player.Group != null)
				SendGroup(session.Player.Group);
		}

		/// <summary>The leader asks the party's members that joined by matching to join for good.</summary>
		void InviteAllAutoGroupMember(Session session, C2M_InviteAllAutoGroupMember invite)
		{
			if (!IsLeader(session.Player))
			{
				Log("no answer for {0}: the player leads no party", invite.ID);
				return;
			}
			foreach (Player partner in Partners(session.Player.Group).Where(p => p.AutoGroup))
				foreach (Session other in Online(partner))
					Send(other, new M2C_InviteAllAutoGroupMember());
		}

		void ChangeToFormalGroupMember(Session session, C2M_ChangeToFormalGroupMember change)
		{
			if (session.Player.Group == null)
			{
				Log("no answer for {0}: the player is in no party", change.ID);
				return;
			}
			session.Player.AutoGroup = false;
			SendGroup(session.Player.Group);
		}
	}
}
