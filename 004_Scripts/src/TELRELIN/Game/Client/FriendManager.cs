/*
 * Fills the base friend manager's collections from server data: pending friend invites, cached
 * client data of friends, and the friend, track, target and black-list ids.
 */
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;

namespace TELRELIN.Game.Client
{
	public class FriendManager : FriendManagerBase
	{
		public FriendManager() : base()
		{
		}

		public void LoadCheckFriendList(DB_CHECKFRIEND_DATA[] datas)
		{
			// Replaces the invite map; AddCheckFriendList alone merges, overwriting entries with
			// the same InviteID.
			this.InviteID2CheckFriend.Clear();
			this.AddCheckFriendList(datas);
		}
        
		public void Update(DB_CLIENT_DATA client, bool onlyUpdateExists)
		{
			// With onlyUpdateExists set, clients that are not already friends are ignored;
			// otherwise they are added or replaced.
			if (onlyUpdateExists && !this.FriendID2ClientData.ContainsKey(client.login_id))
			{
				return;
			}
			this.FriendID2ClientData[client.login_id] = client;
		}
        
		public void AddCheckFriendList(DB_CHECKFRIEND_DATA[] datas)
		{
			foreach (DB_CHECKFRIEND_DATA data in datas)
			{
				this.InviteID2CheckFriend[data.InviteID] = data;
			}
		}

		public void LoadFriend(M2C_RequestFriend recvparam)
		{
			// The black list is cleared in both branches and reloaded only in the branch where
			// friends arrive.
			this.BlackListIDs.Clear();

			if (recvparam.Friends.Length > 0)
			{
				LoadFriend(recvparam.Friends);
				LoadTrackFriendIDs(recvparam.TrackID);
				LoadTargetFriendIDs(recvparam.TargetID);
				LoadBlackListIDs(recvparam.BlackListID);
			}
			else
			{
				FriendID2ClientData.Clear();
				TrackFriendIDs.Clear();
				TargetFriendIDs.Clear();
			}
		}
	}
}
