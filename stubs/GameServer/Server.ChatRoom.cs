// Stand-in for the game's account and map servers (not rebuilt): chat rooms. A player makes a room (a name the shared
// chat rules allow), others find it by name and apply, its maker takes them in or turns them away, members invite
// friends (who accept), leave, and talk; each room keeps what was said in it. Each guild has its room (the special
// name CHAT.GuildChatRoomName), its members the guild's: the guild's chat.
using System;
using System.Collections.Generic;
using System.Linq;
using TELRELIN.Game;
using TELRELIN.GameData;
using TELRELIN.Network;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;
using TELRELIN.Utilities;

namespace GameServer
{
	public partial class Server
	{
		class ChatRoom
		{
			public long ID;
			public string Name;
			public Player Starter;
			public readonly Dictionary<Player, byte> Members = new Dictionary<Player, byte>();
			public readonly List<DB_ChatRoom_Content> Contents = new List<DB_ChatRoom_Content>();
			public DateTime LastChat = DateTime.MinValue;
		}

		readonly List<ChatRoom> m_ChatRooms = new List<ChatRoom>();

		void ChatRoomAnswers()
		{
			On<C2M_CreateChatRoom>(CreateChatRoom);
			On<C2M_RequestChatRoomData>(RequestChatRoomData);
			On<C2M_RequestChatRoomContent>(RequestChatRoomContent);
			On<C2M_ChatRoomSearch>(ChatRoomSearch);
			On<C2M_ChatRoomApply>(ChatRoomApply);
			On<C2M_AddChatRoomMember>(AddChatRoomMember);
			On<C2M_RemoveChatRoomMember>(RemoveChatRoomMember);
			On<C2M_InviteChatRoomMember>((session, invite) => InviteToChatRoom(session, invite.lRoomID, invite.lPlayerID));
			On<C2M_InviteMultiChatRoomMembers>((session, invite) => Array.ForEach(invite.lPlayerID, id => InviteToChatRoom(session, invite.lRoomID, id)));
		}

		ChatRoom ChatRoomOf(long id)
		{
			return m_ChatRooms.Find(r => r.ID == id);
		}

		/// <summary>The room as its members see it: each member with his state in the room.</summary>
		DB_ChatRoom_Data RoomData(ChatRoom room)
		{
			return new DB_ChatRoom_Data {
				lUniqueID = room.ID, pName = room.Name, cIcon = room.Starter.SelfData.cPlayerIcon,
				pStarterName = room.Starter.SelfData.pName, Last_Chat_Time = room.LastChat,
				MemberList = room.Members.Select(m => {
					DB_CLIENT_DATA client = ClientOf(m.Key);
					client.ChatRoomMemberData = new[] { new DB_ChatRoom_Member { lRoomID = room.ID, lPlayerID = m.Key.LoginID, cState = m.Value, bOnline = Online(m.Key).Any() } };
					return client;
				}).ToArray(),
			};
		}

		/// <summary>The guild's room, its members the guild's members now (it ends with the last of them).</summary>
		ChatRoom GuildRoom(Guild guild)
		{
			string name = CHAT.GuildChatRoomName(guild.Data.lUniqueID);
			ChatRoom room = m_ChatRooms.Find(r => r.Name == name);
			if (room == null)
				m_ChatRooms.Add(room = new ChatRoom { ID = Utility.BigTime(), Name = name });
			room.Members.Clear();
			foreach (Player member in Members(guild))
				room.Members[member] = DB_ChatRoom_Member.STATE_NORMAL;
			room.Starter = FindPlayer(guild.Data.lMasterId) ?? room.Members.Keys.FirstOrDefault();
			if (room.Members.Count == 0)
				m_ChatRooms.Remove(room);
			return room;
		}

		void SendRoom(ChatRoom room, ProtocolBase protocol)
		{
			foreach (Session session in room.Members.Keys.SelectMany(Online).ToList())
				Send(session, protocol);
		}

		void CreateChatRoom(Session session, C2M_CreateChatRoom create)
		{
			byte refused = !CHAT.IsValidChatRoomName(create.pName) ? M2C_UpdateChatRoom.RESULT_FAIL_CREATE_NAME_DENIED
				: m_ChatRooms.Count(r => r.Members.ContainsKey(session.Player)) >= CHAT.CHATROOM_MAX_COUNT_PER_PLAYER ? M2C_UpdateChatRoom.RESULT_FAIL_MAX_COUNT
				: M2C_UpdateChatRoom.RESULT_SUCCESS_CREATE;
			if (refused != M2C_UpdateChatRoom.RESULT_SUCCESS_CREATE)
			{
				Send(session, new M2C_UpdateChatRoom { cResult = refused });
				return;
			}
			ChatRoom room = new ChatRoom { ID = Utility.BigTime(), Name = create.pName, Starter = session.Player };
			room.Members[session.Player] = DB_ChatRoom_Member.STATE_NORMAL;
			m_ChatRooms.Add(room);
			Send(session, new M2C_UpdateChatRoom { cResult = M2C_UpdateChatRoom.RESULT_SUCCESS_CREATE, ChatRoomData = RoomData(room) });
		}

		/// <summary>The rooms the player is in, one reply each.</summary>
		void RequestChatRoomData(Session session, C2M_RequestChatRoomData request)
		{
			foreach (ChatRoom room in m_ChatRooms.Where(r => r.Members.ContainsKey(session.Player)))
				Send(session, new M2C_RequestChatRoomData { ChatRoom = RoomData(room) });
		}

		void RequestChatRoomContent(Session session, C2M_RequestChatRoomContent request)
		{
			ChatRoom room = ChatRoomOf(request.roomID);
			if (room == null || !room.Members.ContainsKey(session.Player))
			{
				Log("no answer for {0}: the player is in no room {1}", request.ID, request.roomID);
				return;
			}
			Send(session, new M2C_RequestChatRoomContent { roomID = room.ID, Contents = room.Contents.ToArray() });
		}

		/// <summary>The rooms whose name holds the word (all for none), the guilds' rooms left out.</summary>
		void ChatRoomSearch(Session session, C2M_ChatRoomSearch search)
		{
			string word = search.Keyword ?? string.Empty;
			Send(session, new M2C_ChatRoomSearch {
				SearchResult = m_ChatRooms.Where(r => !CHAT.IsSpecialChatRoomName(r.Name) && r.Name.IndexOf(word, StringComparison.OrdinalIgnoreCase) >= 0)
					.Select(r => new DB_ChatRoom_Data_Simple {
						lUniqueID = r.ID, cIcon = r.Starter.SelfData.cPlayerIcon, pName = r.Name, pStarterName = r.Starter.SelfData.pName,
						nMemberNum = r.Members.Count, Last_Chat_Time = r.LastChat, lStarterLoginId = r.Starter.LoginID,
					}).ToArray(),
			});
		}

		/// <summary>The player applies to the room; its members see him waiting to be taken in.</summary>
		void ChatRoomApply(Session session, C2M_ChatRoomApply apply)
		{
			ChatRoom room = ChatRoomOf(apply.RoomID);
			if (room == null || room.Members.Count >= CHAT.CHATROOM_MAX_MEMBER)
			{
				Send(session, new M2C_UpdateChatRoom { cResult = room == null ? M2C_UpdateChatRoom.RESULT_FAIL_NO_CHATROOM : M2C_UpdateChatRoom.RESULT_FAIL_REACH_MAX_MEMBER });
				return;
			}
			if (!room.Members.ContainsKey(session.Player))
				room.Members[session.Player] = DB_ChatRoom_Member.STATE_APPLIER;
			SendRoom(room, new M2C_UpdateChatRoom { cResult = M2C_UpdateChatRoom.RESULT_SUCCESS_UPDATE_MEMBER, ChatRoomData = RoomData(room) });
		}

		/// <summary>The room's maker takes an applicant in, or an invited player takes the invitation.</summary>
		void AddChatRoomMember(Session session, C2M_AddChatRoomMember add)
		{
			ChatRoom room = ChatRoomOf(add.lRoomID);
			Player member = FindPlayer(add.lPlayerID);
			if (room == null || (member != null && !room.Members.ContainsKey(member) && room.Members.Count >= CHAT.CHATROOM_MAX_MEMBER))
			{
				Send(session, new M2C_UpdateChatRoom { cResult = room == null ? M2C_UpdateChatRoom.RESULT_FAIL_NO_CHATROOM : M2C_UpdateChatRoom.RESULT_FAIL_REACH_MAX_MEMBER });
				return;
			}
			if (member == null || !(member == session.Player ? member.ChatRoomInvites.Contains(room.ID) : room.Starter == session.Player && room.Members.ContainsKey(member)))
			{
				Log("no answer for {0}: {1} can't be taken into room {2}", add.ID, add.lPlayerID, add.lRoomID);
				return;
			}
			member.ChatRoomInvites.Remove(room.ID);
			room.Members[member] = DB_ChatRoom_Member.STATE_NORMAL;
			SendRoom(room, new M2C_UpdateChatRoom { cResult = M2C_UpdateChatRoom.RESULT_SUCCESS_UPDATE_MEMBER, ChatRoomData = RoomData(room) });
		}

		/// <summary>A member leaves the room, or its maker turns an applicant away (or sends a member out); an empty room ends.</summary>
		void RemoveChatRoomMember(Session session, C2M_RemoveChatRoomMember remove)
		{
			ChatRoom room = ChatRoomOf(remove.lRoomID);
			Player member = FindPlayer(remove.lPlayerID);
			if (room == null || member == null || !room.Members.ContainsKey(member) || (member != session.Player && room.Starter != session.Player))
			{
				Log("no answer for {0}: {1} can't leave room {2}", remove.ID, remove.lPlayerID, remove.lRoomID);
				return;
			}
			M2C_RemoveChatRoomMember removed = new M2C_RemoveChatRoomMember { lRoomID = room.ID, lPlayerID = member.LoginID };
			SendRoom(room, removed);
			room.Members.Remove(member);
			if (!room.Members.Values.Contains(DB_ChatRoom_Member.STATE_NORMAL))
				m_ChatRooms.Remove(room);
			else if (room.Starter == member)
				room.Starter = room.Members.First(m => m.Value == DB_ChatRoom_Member.STATE_NORMAL).Key;
		}

		/// <summary>A member invites a player into the room: the player (when online, and not in it yet) is asked.</summary>
		void InviteToChatRoom(Session session, long roomID, long playerID)
		{
			ChatRoom room = ChatRoomOf(roomID);
			Player invitee = FindPlayer(playerID);
			if (room == null || invitee == null || !room.Members.ContainsKey(session.Player))
			{
				Send(session, new M2C_InviteChatRoomMember { cResult = (byte)M2C_InviteChatRoomMember.RESULT.ERROR, lRoomID = roomID, pMessage = _STRING_.GetString(264) });
				return;
			}
			if (room.Members.ContainsKey(invitee) || !Online(invitee).Any())
			{
				bool member = room.Members.ContainsKey(invitee);
				Send(session, new M2C_InviteChatRoomMember {
					cResult = (byte)(member ? M2C_InviteChatRoomMember.RESULT.FAIL_ALREADY_MEMBER : M2C_InviteChatRoomMember.RESULT.FAIL_OFF_LINE),
					lRoomID = room.ID, pMessage = member ? _STRING_.Format(4482, invitee.SelfData.pName, room.Name) : _STRING_.GetString(1070),
				});
				return;
			}
			invitee.ChatRoomInvites.Add(room.ID);
			// the invitee is asked as one who applies is (string 4453: join the room?)
			foreach (Session other in Online(invitee))
				Send(other, new M2C_InviteChatRoomMember { cResult = (byte)M2C_InviteChatRoomMember.RESULT.RECEIVE_INVITE, lRoomID = room.ID, pMessage = _STRING_.Format(4453, room.Name) });
		}

		/// <summary>Chat said in a room: kept with it and told to its members.</summary>
		void ChatInRoom(Session session, C2M_Chat chat, M2C_Note note)
		{
			ChatRoom room = ChatRoomOf(chat.extraID);
			if (room == null || !room.Members.TryGetValue(session.Player, out byte state) || state != DB_ChatRoom_Member.STATE_NORMAL)
			{
				Log("no answer for {0}: the player talks in no room {1}", chat.ID, chat.extraID);
				return;
			}
			room.LastChat = DateTime.Now;
			room.Contents.Add(new DB_ChatRoom_Content {
				lUniqueID = Utility.BigTime(), lRoomID = room.ID, pRoomName = room.Name, lSenderID = session.Player.LoginID,
				pTalkerName = session.Player.SelfData.pName, cIcon = session.Player.SelfData.cPlayerIcon, pContent = chat.msg,
			});
			if (room.Contents.Count > CHAT.MAX_LINE)
				room.Contents.RemoveAt(0);
			SendRoom(room, note);
		}
	}
}
