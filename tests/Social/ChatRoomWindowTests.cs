/*
 * Drives the chat room windows inside a SocialScene. Each test feeds server messages through
 * scene.Server handlers, advances frames, and clicks widgets through SocialScene. It then checks
 * the widget texts and the client messages that scene.Sent collected. Each test makes a fresh
 * scene with using, loads the string rows its windows format, and ends with NoExceptions so errors
 * raised during frames fail the test. Guy builds a player whose state in room 10 and logout time
 * decide member versus applicant and the last-seen text; MainChatTests reuses it.
 */
using System;
using System.Linq;
using TELRELIN.Data;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;
using Tests.Settings;
using Xunit;

namespace Tests.Social
{
	/// <summary>
	/// The chat room windows: the rooms the player is in (friend window, room tab), a room's members and applicants,
	/// and the search results one may join: a room holds 99 members, an applicant is not a member yet, a member is
	/// active while logged in, and the last logout reads in minutes, hours, days or "3 days and more".
	/// </summary>
	[Collection("GameSettings")]
	public class ChatRoomWindowTests
	{
		/// <summary>
		/// Supplies the online text, the four last-logout forms, the join question and the
		/// full-room message. Load them before any window that formats one of these opens.
		/// </summary>
		static void LoadStrings()
		{
			SettingXml.Load(("string", "<string>" +
				"<row id=\"4406\" text=\"online\"/><row id=\"4407\" text=\"{0} min ago\"/><row id=\"4408\" text=\"{0} h ago\"/>" +
				"<row id=\"4409\" text=\"{0} d ago\"/><row id=\"4410\" text=\"{0}+ d ago\"/><row id=\"4453\" text=\"Join {0}?\"/>" +
				"<row id=\"4457\" text=\"The room is full\"/></string>"));
		}

		/// <summary>A member of room 10 in the given state, logged out that long ago (online when null).</summary>
		internal static DB_CLIENT_DATA Guy(long id, string name, byte state, TimeSpan? away = null)
		{
			// Times are set against PlayerParams.ServerTime, so the elapsed time is exact. With no
			// away time the logout (six days ago) comes before the login (five days ago), which
			// reads as online. With an away time the logout comes after the login, so the player
			// is offline. Each player also holds a room 99 entry ahead of the room 10 one, so a
			// window must pick the entry for its own room.
			var now = PlayerParams.ServerTime;
			return new DB_CLIENT_DATA
			{
				login_id = id, name = name,
				LastLoginTime = now.AddDays(-5),
				LastLogoutTime = away == null ? now.AddDays(-6) : now - away.Value,
				ChatRoomMemberData = new[] { new DB_ChatRoom_Member { lRoomID = 99, cState = 1 }, new DB_ChatRoom_Member { lRoomID = 10, cState = state } },
			};
		}

		[Fact]
		public void ARoomShowsItsMembersApartFromTheApplicantsAndWhenEachLeft()
		{
			using var scene = new SocialScene();
			LoadStrings();
			FriendListWnd.g_TypeNow = FriendListWnd.LISTTYPE.CHATROOM;
			FriendListWnd.Create();
			scene.Frames(2);
			// Opening the friend list on the chat room tab sends exactly one room data request
			// within two frames.
			Assert.Single(scene.Sent<C2M_RequestChatRoomData>());

			var room = new DB_ChatRoom_Data
			{
				lUniqueID = 10, pName = "Cats", pStarterName = "Me",
				MemberList = new[]
				{
					Guy(1, "Me", 1),
					Guy(2, "Ann", 1, TimeSpan.FromHours(2.5)),
					Guy(3, "Bob", 0, TimeSpan.FromMinutes(30)),
					Guy(4, "Cid", 0, TimeSpan.FromSeconds(20)),
					Guy(5, "Dan", 1, TimeSpan.FromDays(1.5)),
					Guy(6, "Eve", 1, TimeSpan.FromDays(4)),
				},
			};
			scene.Server.HandleM2C_RequestChatRoomData(new M2C_RequestChatRoomData { ChatRoom = room });
			scene.Frames(1);
			scene.Server.HandleM2C_RequestChatRoomData(new M2C_RequestChatRoomData { ChatRoom = new DB_ChatRoom_Data { lUniqueID = 11, pName = "_g5", MemberList = new[] { Guy(1, "Me", 1) } } });
			scene.Frames(2);

			// the guild's own room stays out of the list
			var list = FriendListWnd.g_Instance.m_ChatRoomGrid;
			var row = Assert.Single(list.GetComponentsInChildren<ChatRoomListObj>());
			Assert.Equal("Cats", row.m_ChatRoomName.text);

			// the first tap picks the room, the second opens it
			SocialScene.Click(row);
			// A destroyed or absent Unity object equals null only through Unity's overloaded ==
			// operator, so the check uses it rather than Assert.Null.
			Assert.True(ChatRoomWnd.g_Instance == null);
			SocialScene.Click(row);
			scene.Frames(2);
			var wnd = ChatRoomWnd.g_Instance;
			Assert.Equal(10, PlayerParams.Instance.Chats.NowChatRoomCommonId);
			var members = wnd.m_MemberGrid.GetComponentsInChildren<ChatRoomMemberObj>();
			// Only players with state 1 in room 10 are members, shown in the order given. Bob and
			// Cid, with state 0, are applicants. Last seen truncates: 2.5 hours reads "2 h ago"
			// and 1.5 days "1 d ago", and 4 days takes the capped "3+" form.
			Assert.Equal(new[] { "Me", "Ann", "Dan", "Eve" }, members.Select(m => m.m_PlayerName.text));
			Assert.Equal(new[] { "online", "2 h ago", "1 d ago", "3+ d ago" }, members.Select(m => m.m_LastPlayTime.text));
			// Both counts are out of 99: all four members, and the one online. The pending
			// applicants turn on the new-applier mark.
			Assert.Equal("4/99", wnd.m_MemberCount.text);
			Assert.Equal("1/99", wnd.m_ActiveMemberCount.text);
			Assert.True(wnd.m_NewApplierMark.activeSelf);

			SocialScene.Click(wnd, "BtnApplyList");
			var applicants = wnd.m_ApplyListWnd.m_ApplyListGrid.GetComponentsInChildren<ChatRoomApplyObj>();
			Assert.Equal(new[] { "Bob", "Cid" }, applicants.Select(a => a.m_ApplierName.text));
			// Applicants show minutes: 30 minutes reads "30 min ago", and 20 seconds still reads
			// "1 min ago".
			Assert.Equal(new[] { "30 min ago", "1 min ago" }, applicants.Select(a => a.m_LastPlayTime.text));

			SocialScene.Click(applicants[0], "BtnAccept");
			SocialScene.Click(applicants[1], "BtnReject");
			var accept = Assert.Single(scene.Sent<C2M_AddChatRoomMember>());
			// Accept sends an add for Bob (3) and reject a remove for Cid (4), each naming room
			// 10.
			Assert.Equal((3, 10), (accept.lPlayerID, accept.lRoomID));
			var reject = Assert.Single(scene.Sent<C2M_RemoveChatRoomMember>());
			Assert.Equal((4, 10), (reject.lPlayerID, reject.lRoomID));
			scene.NoExceptions();
		}

		[Fact]
		public void AFoundRoomCanBeJoinedOnlyBelowNinetyNineMembersAndWhenNotInItAlready()
		{
			using var scene = new SocialScene();
			LoadStrings();
			// The player is already in room 10, so the Cats search result counts as joined.
			PlayerParams.Instance.Chats.m_MyChatRoomList[10] = new DB_ChatRoom_Data { lUniqueID = 10, pName = "Cats" };
			FriendListWnd.g_TypeNow = FriendListWnd.LISTTYPE.CHATROOM;
			FriendListWnd.Create();
			scene.Frames(2);
			var wnd = FriendListWnd.g_Instance;
			SocialScene.Click(wnd, "ChatRoomArea/BtnSearch");
			SocialScene.Click(wnd, "ChatRoomArea/SearchArea/BtnSuggest");
			// The suggest button searches with an empty keyword.
			Assert.Equal("", Assert.Single(scene.Sent<C2M_ChatRoomSearch>()).Keyword);

			DB_ChatRoom_Data_Simple Found(long id, string name, int members) =>
				new DB_ChatRoom_Data_Simple { lUniqueID = id, pName = name, pStarterName = "Zed", nMemberNum = members };
			scene.Server.HandleM2C_ChatRoomSearch(new M2C_ChatRoomSearch { SearchResult = new[] { Found(20, "Full", 99), Found(21, "Dogs", 98), Found(10, "Cats", 5) } });
			scene.Frames(2);
			var rows = wnd.m_ChatRoomSearchGrid.GetComponentsInChildren<ChatRoomListObj>();
			// Each search row shows nMemberNum out of 99.
			Assert.Equal(new[] { "99/99", "98/99", "5/99" }, rows.Select(r => r.m_MemberCount.text));

			// picking a room shows the join button only for one the player may join
			SocialScene.Click(rows[0]);
			Assert.False(wnd.m_FunctionButton.activeSelf);
			SocialScene.Click(rows[2]);
			Assert.False(wnd.m_FunctionButton.activeSelf);
			SocialScene.Click(rows[1]);
			Assert.True(wnd.m_FunctionButton.activeSelf);

			SocialScene.Click(wnd.m_FunctionButton);
			Assert.Equal("Join Dogs?", SocialScene.Asked());
			SocialScene.Click(SocialScene.LastAsk(), "Yes");
			// The confirmation formats the room name, and Yes sends a single apply for room 21.
			Assert.Equal(21, Assert.Single(scene.Sent<C2M_ChatRoomApply>()).RoomID);

			// Picking and tapping the full room again shows the full-room message and sends
			// nothing, so there is still one apply.
			SocialScene.Click(rows[0]);
			SocialScene.Click(rows[0]);
			Assert.Equal("The room is full", SocialScene.Asked());
			Assert.Single(scene.Sent<C2M_ChatRoomApply>());
			scene.NoExceptions();
		}

		[Fact]
		public void FriendsAreInvitedToARoomWhenOnlineAndNotInItYet()
		{
			using var scene = new SocialScene();
			LoadStrings();
			DB_CLIENT_DATA Friend(long id, string name, int battle, bool online = true)
			{
				// Offline friends logged out an hour ago; online ones take Guy's default times.
				var friend = Guy(id, name, 1, online ? (TimeSpan?)null : TimeSpan.FromHours(1));
				friend.BattleStrength = battle;
				return friend;
			}
			// An invitable friend appears in TargetID or TrackID, is online, and is not in the
			// room. Ann is already a member and Dan is offline, so Bob, Cid (only tracked) and Eve
			// (in both lists, listed once) remain.
			scene.Server.HandleM2C_RequestFriend(new M2C_RequestFriend
			{
				Friends = new[] { Friend(2, "Ann", 50), Friend(3, "Bob", 900), Friend(4, "Cid", 1200), Friend(5, "Dan", 70, false), Friend(6, "Eve", 80) },
				TargetID = new long[] { 2, 3, 5, 6 },
				TrackID = new long[] { 4, 6 },
			});
			scene.Server.HandleM2C_UpdateChatRoom(new M2C_UpdateChatRoom
			{
				cResult = 1, ChatRoomData = new DB_ChatRoom_Data { lUniqueID = 10, pName = "Cats", MemberList = new[] { Guy(1, "Me", 1), Guy(2, "Ann", 1) } },
			});
			ChatRoomWnd.Create();
			scene.Frames(1);
			SocialScene.Click(ChatRoomWnd.g_Instance, "BtnInvite");
			scene.Frames(1);
			var wnd = ChatRoomInviteWnd.g_Instance;
			// Sorting the rows by descending local y gives the on-screen order from top to bottom.
			string[] Rows() => wnd.m_InviteGrid.GetComponentsInChildren<FriendListObj>()
				.OrderByDescending(r => r.transform.localPosition.y).Select(r => r.m_FriendName.text).ToArray();
			Assert.Equal(new[] { "Bob", "Cid", "Eve" }, Rows());

			SocialScene.Click(wnd, "BtnSort");
			SocialScene.Click(wnd, "FilterArea/SortArea/BtnBattle");
			scene.Frames(2);
			// The battle sort puts the highest BattleStrength first: Cid 1200, Bob 900, Eve 80.
			Assert.Equal(new[] { "Cid", "Bob", "Eve" }, Rows());

			// Every friend but Bob is toggled, so one multi-invite carries ids 4 and 6 together
			// with the room's name and id.
			foreach (var row in wnd.m_FriendObjList.Where(r => r.m_FriendName.text != "Bob"))
				SocialScene.Click(row.m_InviteChatRoomButton);
			SocialScene.Click(wnd, "BtnSend");
			var invite = Assert.Single(scene.Sent<C2M_InviteMultiChatRoomMembers>());
			Assert.Equal(new long[] { 4, 6 }, invite.lPlayerID);
			Assert.Equal(("Cats", 10L), (invite.pRoomName, invite.lRoomID));
			scene.NoExceptions();
		}

		[Fact]
		public void TheInvitableFriendsOpenInTheLogoutOrderTheirSortGives()
		{
			using var scene = new SocialScene();
			LoadStrings();
			scene.Server.HandleM2C_RequestFriend(new M2C_RequestFriend { Friends = new[] { Guy(2, "Ann", 1), Guy(3, "Bob", 1) }, TargetID = new long[] { 2, 3 } });
			scene.Server.HandleM2C_UpdateChatRoom(new M2C_UpdateChatRoom
			{
				cResult = 1, ChatRoomData = new DB_ChatRoom_Data { lUniqueID = 10, pName = "Cats", MemberList = new[] { Guy(1, "Me", 1) } },
			});
			ChatRoomInviteWnd.Create();
			scene.Frames(1);
			var wnd = ChatRoomInviteWnd.g_Instance;
			string[] Shown() => wnd.m_FriendObjList.OrderBy(r => r.name).Select(r => r.m_FriendName.text).ToArray();
			// both online: each counts as logged out a second after its entry is made, so the later one (Bob) comes first
			Assert.Equal(new[] { "Bob", "Ann" }, Shown());

			SocialScene.Click(wnd, "BtnSort");
			SocialScene.Click(wnd, "FilterArea/SortArea/BtnLogout");
			scene.Frames(1);
			// Picking the logout sort keeps the order the window opened with.
			Assert.Equal(new[] { "Bob", "Ann" }, Shown());
			scene.NoExceptions();
		}

		[Fact]
		public void ARoomIsCreatedWithANameOpenedAndLeft()
		{
			using var scene = new SocialScene();
			SettingXml.Load(("string", "<string><row id=\"4445\" text=\"Name it\"/><row id=\"4454\" text=\"Leave {0}?\"/><row id=\"4459\" text=\"Name taken\"/></string>"));
			FriendListWnd.g_TypeNow = FriendListWnd.LISTTYPE.CHATROOM;
			FriendListWnd.Create();
			scene.Frames(2);
			var wnd = FriendListWnd.g_Instance;
			var newRoom = wnd.m_AnchorCreateChatRoom.GetComponentInChildren<ChatRoomListObj>();

			SocialScene.Click(newRoom);
			// OK with an empty name asks for a name and closes the create panel. The panel has to
			// be opened again before the name is entered.
			SocialScene.Click(wnd, "ChatRoomArea/CreateWnd/BtnOK");
			Assert.Equal("Name it", SocialScene.Asked());
			Assert.False(wnd.m_CreateaChatRoomWnd.activeSelf);
			SocialScene.Click(newRoom);
			UICamera.Notify(wnd.m_ChatRoomNameInput.gameObject, "OnInput", "Birds");
			SocialScene.Click(wnd, "ChatRoomArea/CreateWnd/BtnOK");
			Assert.Equal("Birds", Assert.Single(scene.Sent<C2M_CreateChatRoom>()).pName);

			// Result 252 shows the name-taken message. A later result 1 carrying the new room
			// opens its window at 1/99.
			scene.Server.HandleM2C_UpdateChatRoom(new M2C_UpdateChatRoom { cResult = 252 });
			Assert.Equal("Name taken", SocialScene.Asked());
			scene.Server.HandleM2C_UpdateChatRoom(new M2C_UpdateChatRoom
			{
				cResult = 1, ChatRoomData = new DB_ChatRoom_Data { lUniqueID = 12, pName = "Birds", pStarterName = "Me",
					MemberList = new[] { new DB_CLIENT_DATA { login_id = 1, name = "Me", ChatRoomMemberData = new[] { new DB_ChatRoom_Member { lRoomID = 12, cState = 1 } } } } },
			});
			scene.Frames(1);
			var room = ChatRoomWnd.g_Instance;
			Assert.Equal(("Birds", "1/99"), (room.m_RoomName.text, room.m_MemberCount.text));

			// Quit asks with the room name and sends a remove for player 1 in room 12. The
			// server's confirmation empties the joined rooms and resets the current room id to 0,
			// while the friend list stays open.
			SocialScene.Click(room, "BtnQuit");
			Assert.Equal("Leave Birds?", SocialScene.Asked());
			SocialScene.Click(SocialScene.LastAsk(), "Yes");
			var quit = Assert.Single(scene.Sent<C2M_RemoveChatRoomMember>());
			Assert.Equal((1, 12), (quit.lPlayerID, quit.lRoomID));
			scene.Server.HandleM2C_RemoveChatRoomMember(new M2C_RemoveChatRoomMember { lPlayerID = 1, lRoomID = 12 });
			scene.Frames(1);
			Assert.Empty(PlayerParams.Instance.Chats.m_MyChatRoomList);
			Assert.Equal(0, PlayerParams.Instance.Chats.NowChatRoomCommonId);
			Assert.False(FriendListWnd.g_Instance == null);
			scene.NoExceptions();
		}

		[Fact]
		public void AFriendIsInvitedToARoomWithSpaceThatHeIsNotInAndAnInviteIsTaken()
		{
			using var scene = new SocialScene();
			SettingXml.Load(("string", "<string><row id=\"4457\" text=\"The room is full\"/><row id=\"4482\" text=\"{0} is in {1} already\"/>" +
				"<row id=\"4483\" text=\"Invite {0} to {1}?\"/></string>"));
			// In makes a player with a single room entry; Room makes player 1 a member, followed
			// by the given others.
			DB_CLIENT_DATA In(long id, long room, byte state = 1) => new DB_CLIENT_DATA
			{
				login_id = id, name = "P" + id, ChatRoomMemberData = new[] { new DB_ChatRoom_Member { lRoomID = room, cState = state } },
			};
			DB_ChatRoom_Data Room(long id, string name, params DB_CLIENT_DATA[] others) =>
				new DB_ChatRoom_Data { lUniqueID = id, pName = name, MemberList = new[] { In(1, id) }.Concat(others).ToArray() };
			// Full gets 98 extra players, 99 with player 1. The rooms are listed in the order they
			// arrived.
			foreach (var room in new[] { Room(10, "Cats", In(2, 10)), Room(11, "Full", Enumerable.Range(100, 98).Select(i => In(i, 11)).ToArray()), Room(12, "Dogs") })
				scene.Server.HandleM2C_RequestChatRoomData(new M2C_RequestChatRoomData { ChatRoom = room });
			FriendListWnd.g_TypeNow = FriendListWnd.LISTTYPE.TRACK;
			FriendListWnd.Create();
			scene.Frames(1);
			scene.Server.HandleM2C_RequestFriend(new M2C_RequestFriend { Friends = new[] { Guy(2, "Ann", 1) }, TargetID = new long[] { 2 } });
			scene.Frames(2);

			var ann = FriendListWnd.g_Instance.m_FriendListGrid.GetComponentsInChildren<FriendListObj>().Single();
			SocialScene.Click(ann);
			SocialScene.Click(ann.m_GroupChatButton);
			var rooms = SelectChatRoomWnd.g_Instance.m_ChatRoomGrid.GetComponentsInChildren<ChatRoomListObj>();
			Assert.Equal(new[] { "Cats", "Full", "Dogs" }, rooms.Select(r => r.m_ChatRoomName.text));
			// The full room shows the full-room message, and Cats, where Ann already has an entry,
			// says so. Dogs asks to invite, and nothing is sent before Yes.
			SocialScene.Click(rooms[1]);
			Assert.Equal("The room is full", SocialScene.Asked());
			SocialScene.Click(rooms[0]);
			Assert.Equal("Ann is in Cats already", SocialScene.Asked());
			SocialScene.Click(rooms[2]);
			Assert.Equal("Invite Ann to Dogs?", SocialScene.Asked());
			Assert.Empty(scene.Sent<C2M_InviteChatRoomMember>());
			SocialScene.Click(SocialScene.LastAsk(), "Yes");
			var invite = Assert.Single(scene.Sent<C2M_InviteChatRoomMember>());
			Assert.Equal((2L, 12L, "Dogs"), (invite.lPlayerID, invite.lRoomID, invite.pRoomName));

			// A received invite shows the server's message. Yes sends an add for the player's own
			// id 1 in room 30.
			scene.Server.HandleM2C_InviteChatRoomMember(new M2C_InviteChatRoomMember { cResult = (byte)M2C_InviteChatRoomMember.RESULT.RECEIVE_INVITE, lRoomID = 30, pMessage = "Join Owls?" });
			Assert.Equal("Join Owls?", SocialScene.Asked());
			SocialScene.Click(SocialScene.LastAsk(), "Yes");
			var join = Assert.Single(scene.Sent<C2M_AddChatRoomMember>());
			Assert.Equal((1L, 30L), (join.lPlayerID, join.lRoomID));
			scene.NoExceptions();
		}
	}
}
