// Stand-in for the game's account and map servers (not rebuilt): chat and friends among the players of the player
// file. Chat goes to those it is meant for that are logged in (everyone, the stage, the party, a chat room, the private partner), and the
// world and stage chat is kept as the log a newly logged-in client asks for. Friends follow the shared friend lists
// (FriendManagerBase: targets, the ones a player follows; trackers, the ones following him; black list). Following a
// player applies as his friend (his applications, M2C_GetCheckFriend), following him back answers it.
using System;
using System.Collections.Generic;
using System.Linq;
using TELRELIN.Game;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;
using TELRELIN.Utilities;

namespace GameServer
{
	public partial class Server
	{
		const int ChatLogLength = 50;
		readonly List<ChatLog> m_WorldLog = new List<ChatLog>();
		readonly Dictionary<uint, List<ChatLog>> m_StageLogs = new Dictionary<uint, List<ChatLog>>();
		readonly List<DB_ChatRecord> m_PrivateChats = new List<DB_ChatRecord>();

		void SocialAnswers()
		{
			On<C2M_Chat>(Chat);
			On<C2M_RequestMessageLog>(RequestMessageLog);
			On<C2M_RequestAllPrivateChat>(RequestAllPrivateChat);
			On<C2M_RequestFriend>(RequestFriend);
			On<C2M_TrackFriend>(TrackFriend);
			On<C2M_StopTrackFriend>(StopTrackFriend);
			On<C2M_AddBlackList>(AddBlackList);
			On<C2M_FriendNameSearch>(FriendNameSearch);
			On<C2M_RequestMate>(RequestMate);
			On<C2M_RequestChatGuyData>(RequestChatGuyData);
		}

		IEnumerable<Session> Online(Player player)
		{
			return m_Sessions.Where(s => s.Player == player);
		}

		/// <summary>The player as the others see him in lists: online (logged out before he logged in) or since when not
		/// (one who never logged in is out since long ago).</summary>
		DB_CLIENT_DATA ClientOf(Player player)
		{
			DB_CLIENT_DATA client = player.ToClientData();
			client.LastLoginTime = player.LastLoginTime;
			client.LastLogoutTime = Online(player).Any() ? DateTime.MinValue
				: player.LastLogoutTime > player.LastLoginTime ? player.LastLogoutTime : player.LastLoginTime.AddTicks(1);
			return client;
		}

		// chat

		/// <summary>Chat to the world, the stage, the party, a chat room, or one player.</summary>
		void Chat(Session session, C2M_Chat chat)
		{
			Player player = session.Player;
			CHAT.TYPE type = (CHAT.TYPE)chat.type;
			M2C_Note note = new M2C_Note {
				bType = chat.type, Params = new[] { chat.msg }, pSender = player.SelfData.pName,
				lSenderID = player.LoginID, cIcon = player.SelfData.cPlayerIcon, extraID = chat.extraID, NoteTime = DateTime.Now,
			};
			ChatLog log = new ChatLog { Message = player.SelfData.pName + ":" + chat.msg, SenderID = player.LoginID, Icon = player.SelfData.cPlayerIcon, SendTime = DateTime.Now };
			switch (type)
			{
				case CHAT.TYPE.WORLD:
					Keep(m_WorldLog, log);
					SendAll(note);
					break;
				case CHAT.TYPE.REGION:
					List<ChatLog> stageLog;
					if (!m_StageLogs.TryGetValue(player.Stage, out stageLog))
						stageLog = m_StageLogs[player.Stage] = new List<ChatLog>();
					Keep(stageLog, log);
					foreach (Session other in m_Sessions.Where(s => s.Player != null && s.Player.Stage == player.Stage))
						Send(other, note);
					break;
				case CHAT.TYPE.PRIVATE:
					Player partner = FindPlayer(chat.extraID);
					if (partner == null || partner.FriendsBase.BlackListIDs.Contains(player.LoginID))
					{
						Log("no answer for {0}: player {1} can't be told", chat.ID, chat.extraID);
						return;
					}
					m_PrivateChats.Add(new DB_ChatRecord {
						lUniqueID = Utility.BigTime(), lSenderID = player.LoginID, lReceiverID = partner.LoginID,
						cType = chat.type, cIcon = player.SelfData.cPlayerIcon, Content = chat.msg, TalkerName = player.SelfData.pName,
					});
					foreach (Session other in Online(partner).Concat(Online(player)).Distinct())
						Send(other, note);
					break;
				case CHAT.TYPE.TEAM:
					if (player.Group == null)
					{
						Log("no answer for {0}: the player is in no party", chat.ID);
						return;
					}
					foreach (Session other in Partners(player.Group).SelectMany(Online))
						Send(other, note);
					break;
				case CHAT.TYPE.CHATROOM:
				case CHAT.TYPE.UNION:
					ChatInRoom(session, chat, note);
					break;
				default:
					Log("no answer for {0} of type {1}", chat.ID, type);
					break;
			}
		}

		static void Keep(List<ChatLog> log, ChatLog chat)
		{
			log.Add(chat);
			if (log.Count > ChatLogLength)
				log.RemoveAt(0);
		}

		void RequestMessageLog(Session session, C2M_RequestMessageLog request)
		{
			List<ChatLog> stageLog;
			m_StageLogs.TryGetValue(session.Player.Stage, out stageLog);
			Send(session, new M2C_RequestMessageLog {
				WorldMessageLog = m_WorldLog.ToArray(),
				RegionMessageLog = stageLog == null ? new ChatLog[0] : stageLog.ToArray(),
			});
		}

		/// <summary>The player's private talks, and who he talked with.</summary>
		void RequestAllPrivateChat(Session session, C2M_RequestAllPrivateChat request)
		{
			long me = session.Player.LoginID;
			DB_ChatRecord[] records = m_PrivateChats.Where(r => r.lSenderID == me || r.lReceiverID == me).ToArray();
			Send(session, new M2C_UpdatePrivateChatClient {
				ClientData = records.Select(r => r.lSenderID == me ? r.lReceiverID : r.lSenderID).Distinct()
					.Select(FindPlayer).Where(p => p != null).Select(ClientOf).ToArray(),
			});
			Send(session, new M2C_UpdatePrivateChat { ChatData = records });
		}

		// friends

		void RequestFriend(Session session, C2M_RequestFriend request)
		{
			FriendManagerBase friends = session.Player.FriendsBase;
			Send(session, new M2C_RequestFriend {
				Friends = friends.TrackFriendIDs.Concat(friends.TargetFriendIDs).Concat(friends.BlackListIDs).Distinct()
					.Select(FindPlayer).Where(p => p != null).Select(ClientOf).ToArray(),
				TrackID = friends.TrackFriendIDs.ToArray(),
				TargetID = friends.TargetFriendIDs.ToArray(),
				BlackListID = friends.BlackListIDs.ToArray(),
			});
		}

		/// <summary>The player follows the target: the target joins the player's targets (the ones he follows), the
		/// player the target's trackers (the ones following him); each gets the list that grew.</summary>
		void TrackFriend(Session session, C2M_TrackFriend track)
		{
			Player player = session.Player;
			Player target = FindPlayer(track.lTargetID);
			FriendManagerBase friends = player.FriendsBase;
			M2C_TrackFriend.RESULT result =
				target == null ? M2C_TrackFriend.RESULT.DATA_ERROR
				: target == player ? M2C_TrackFriend.RESULT.FAIL_TARGET_SELF
				: friends.TargetFriendIDs.Contains(target.LoginID) ? M2C_TrackFriend.RESULT.FAIL_ALREADY_TRACKED
				: friends.BlackListIDs.Contains(target.LoginID) ? M2C_TrackFriend.RESULT.FAIL_IN_YOUR_BLACKLIST
				: friends.TargetFriendIDs.Count >= player.GetFriendLimit() ? M2C_TrackFriend.RESULT.FAIL_MAX_TARGET
				: M2C_TrackFriend.RESULT.SUCCESS_UPDATE_TARGET;
			if (result != M2C_TrackFriend.RESULT.SUCCESS_UPDATE_TARGET)
			{
				Send(session, new M2C_TrackFriend { cResult = (byte)result, Friend = target == null ? new DB_CLIENT_DATA() : ClientOf(target) });
				return;
			}
			friends.TargetFriendIDs.Add(target.LoginID);
			target.FriendsBase.TrackFriendIDs.Add(player.LoginID);
			Send(session, new M2C_TrackFriend { cResult = (byte)result, Friend = ClientOf(target) });
			foreach (Session other in Online(target))
				Send(other, new M2C_TrackFriend { cResult = (byte)M2C_TrackFriend.RESULT.SUCCESS_UPDATE_TRAKCER, Friend = ClientOf(player) });
			// following is applying as his friend; following one who applied answers his application
			M2C_SelfData mine = player.SelfData, his = target.SelfData;
			string hisInvite = his.pInviteId ?? string.Empty;
			if (mine.CheckCFriendList.Any(c => c.InviteID == hisInvite))
			{
				mine.CheckCFriendList = mine.CheckCFriendList.Where(c => c.InviteID != hisInvite).ToArray();
				Send(session, new M2C_GetCheckFriend { CheckFriends = mine.CheckCFriendList });
			}
			else if (!friends.TrackFriendIDs.Contains(target.LoginID))
			{
				his.CheckCFriendList = his.CheckCFriendList.Concat(new[] { new DB_CHECKFRIEND_DATA {
					UniqID = Utility.BigTime(), InviteID = mine.pInviteId ?? string.Empty, InviteeID = hisInvite,
					InviteName = mine.pName, InviteLevel = player.Jobs.CurrentJobLevel, InviteLoginTime = player.LastLoginTime,
				} }).ToArray();
				foreach (Session applied in Online(target))
					Send(applied, new M2C_GetCheckFriend { CheckFriends = his.CheckCFriendList });
			}
		}

		/// <summary>The player stops following the target (or takes him off his black list): he gets it as the tracker
		/// (the client takes the target off all his lists), the target (when online) as the one followed no more.</summary>
		void StopTrackFriend(Session session, C2M_StopTrackFriend stop)
		{
			Player player = session.Player;
			Player target = FindPlayer(stop.lTargetID);
			if (target == null)
			{
				Send(session, new M2C_StopTrackFriend { cResult = (byte)M2C_StopTrackFriend.RESULT.DATA_ERROR });
				return;
			}
			player.FriendsBase.TargetFriendIDs.Remove(target.LoginID);
			player.FriendsBase.BlackListIDs.Remove(target.LoginID);
			target.FriendsBase.TrackFriendIDs.Remove(player.LoginID);
			Send(session, new M2C_StopTrackFriend { cResult = (byte)M2C_StopTrackFriend.RESULT.SUCCESS_UPDATE_TRAKCER, Friend = ClientOf(target) });
			foreach (Session other in Online(target))
				Send(other, new M2C_StopTrackFriend { cResult = (byte)M2C_StopTrackFriend.RESULT.SUCCESS_UPDATE_TARGET, Friend = ClientOf(player) });
		}

		void AddBlackList(Session session, C2M_AddBlackList add)
		{
			Player player = session.Player;
			Player target = FindPlayer(add.lTargetID);
			FriendManagerBase friends = player.FriendsBase;
			M2C_AddBlackList.RESULT result =
				target == null ? M2C_AddBlackList.RESULT.DATA_ERROR
				: target == player ? M2C_AddBlackList.RESULT.FAIL_TARGET_SELF
				: friends.BlackListIDs.Contains(target.LoginID) ? M2C_AddBlackList.RESULT.FAIL_IN_YOUR_BLACKLIST
				: M2C_AddBlackList.RESULT.SUCCESS;
			if (result == M2C_AddBlackList.RESULT.SUCCESS)
			{
				friends.BlackListIDs.Add(target.LoginID);
				friends.TargetFriendIDs.Remove(target.LoginID);
				target.FriendsBase.TrackFriendIDs.Remove(player.LoginID);
			}
			Send(session, new M2C_AddBlackList { cResult = (byte)result, Friend = target == null ? new DB_CLIENT_DATA() : ClientOf(target) });
		}

		/// <summary>The other players whose name holds the text.</summary>
		void FriendNameSearch(Session session, C2M_FriendNameSearch search)
		{
			string name = search.pInputName ?? string.Empty;
			Send(session, new M2C_FriendNameSearch {
				clientDatas = m_Players.Where(p => p != session.Player && p.SelfData.pName.IndexOf(name, StringComparison.OrdinalIgnoreCase) >= 0)
					.Select(ClientOf).ToArray(),
			});
		}

		/// <summary>The other players the player neither follows nor has black-listed.</summary>
		void RequestMate(Session session, C2M_RequestMate request)
		{
			FriendManagerBase friends = session.Player.FriendsBase;
			Send(session, new M2C_RequestMate {
				ClientDatas = m_Players.Where(p => p != session.Player && !friends.TargetFriendIDs.Contains(p.LoginID) && !friends.BlackListIDs.Contains(p.LoginID))
					.Select(ClientOf).ToArray(),
			});
		}

		/// <summary>What one player's card shows of another: his client data, attributes, quests and what he wears.</summary>
		void RequestChatGuyData(Session session, C2M_RequestChatGuyData request)
		{
			Player guy = FindPlayer(request.guyLoginID);
			if (guy == null)
			{
				Send(session, new M2C_RequestChatGuyData { cResult = (byte)M2C_RequestChatGuyData.RESULT.FAIL_NO_ACC });
				return;
			}
			_ATTRIB_ attrib = guy.Attribute;
			DB_ITEM_DATA weapon = guy.EquipManager.GetActual(EquipSlot.WEAPON);
			DB_ITEM_DATA suit = guy.EquipManager.GetActual(EquipSlot.SUIT);
			Send(session, new M2C_RequestChatGuyData {
				cResult = (byte)M2C_RequestChatGuyData.RESULT.SUCCESS,
				isOffline = !Online(guy).Any(),
				isAtTheSameMapSvrNow = Online(guy).Any(),
				clientDB = ClientOf(guy),
				sIntro = guy.SelfData.pMessage ?? string.Empty,
				MaxHP = attrib[_ATTRIB_.Index.MAX_HP],
				MaxMP = attrib[_ATTRIB_.Index.MAX_MP],
				PhyAtk = attrib[_ATTRIB_.Index.ATTACK],
				PhyDef = attrib[_ATTRIB_.Index.DEFEND],
				MagAtk = attrib[_ATTRIB_.Index.MAGIC_ATTACK],
				MagDef = attrib[_ATTRIB_.Index.MAGIC_DEFEND],
				Quests = guy.Quests.Quests.Values.ToArray(),
				uItemWeapon = weapon == null ? 0 : weapon.ItemID,
				cRankWeapon = weapon == null ? (byte)0 : weapon.cRank,
				uItemSuit = suit == null ? 0 : suit.ItemID,
				cRankSuit = suit == null ? (byte)0 : suit.cRank,
				cJobLV = guy.Jobs.CurrentJobLevel,
			});
		}
	}
}
