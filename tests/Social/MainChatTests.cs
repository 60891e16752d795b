/*
 * Drives the main screen's chat box inside a SocialScene. OpenMainScreen creates the main screen
 * and returns MainChat.g_Instance after two frames, Type submits input through an OnInput
 * notification, and Tab clicks a channel's tab. Each test feeds server messages and advances
 * frames so the log rebuilds. It then checks the log lines, titles, tab state and the C2M messages
 * sent. Lines joins each log row's caption and trimmed content into "caption:content".
 */
using System;
using System.Linq;
using TELRELIN.Data;
using TELRELIN.Game;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;
using Tests.Settings;
using UnityEngine;
using Xunit;

namespace Tests.Social
{
	/// <summary>
	/// The chat box of the main screen: what each channel needs before a line is sent (a room, a guild room, an online
	/// player), and the system lines it shows (text, gained items) that the player may hide by their icon code.
	/// </summary>
	[Collection("GameSettings")]
	public class MainChatTests
	{
		static MainChat OpenMainScreen(SocialScene scene)
		{
			MainScreenControll.Create();
			scene.Frames(2);
			return MainChat.g_Instance;
		}

		static void Type(MainChat chat, string text)
		{
			// The trailing newline is what submits: after Type the line has been sent and the
			// field cleared.
			UICamera.Notify(chat.m_ChatInput.gameObject, "OnInput", text + "\n");
		}

		static void Tab(MainChat chat, CHAT.TYPE channel)
		{
			// Single requires exactly one tab for the given channel.
			SocialScene.Click(chat.ChatChannelTabs.Single(t => t.ChatChannel == channel));
		}

		[Fact]
		public void EachChannelSendsOnlyToARoomOrAnOnlinePlayerItHas()
		{
			using var scene = new SocialScene();
			SettingXml.Load(("string", "<string><row id=\"4458\" text=\"Pick a room\"/><row id=\"3250\" text=\"No guild room\"/>" +
				"<row id=\"4480\" text=\"Pick a player\"/><row id=\"1070\" text=\"Offline\"/></string>"));
			var chat = OpenMainScreen(scene);
			// The box opens on the world channel, whose lines carry extraID 0.
			Assert.Equal(CHAT.TYPE.WORLD, chat.ChatTypeNow);

			Type(chat, "hello");
			var world = Assert.Single(scene.Sent<C2M_Chat>());
			Assert.Equal(("hello", (byte)CHAT.TYPE.WORLD, 0L), (world.msg, world.type, world.extraID));
			Assert.Equal("", chat.m_ChatInput.text);
			// the empty field (its gray hint) sends nothing
			SocialScene.Click(chat, "BtnSend");

			// the area channel needs nothing; the room channel a room
			Tab(chat, CHAT.TYPE.REGION);
			Type(chat, "hi area");
			scene.Frames(10);
			Tab(chat, CHAT.TYPE.CHATROOM);
			Type(chat, "hi room");
			// With no room picked, the room channel asks for one. The update that follows picks
			// Cats and titles the box, and Send then sends the kept "hi room" with extraID 10.
			Assert.Equal("Pick a room", SocialScene.Asked());
			scene.Server.HandleM2C_UpdateChatRoom(new M2C_UpdateChatRoom { cResult = 1, ChatRoomData = new DB_ChatRoom_Data { lUniqueID = 10, pName = "Cats" } });
			Assert.Equal("Cats", chat.m_ChatInfoTitle.text);
			SocialScene.Click(chat, "BtnSend");

			Tab(chat, CHAT.TYPE.UNION);
			Type(chat, "hi guild");
			// Without a guild room the guild channel only asks and sends nothing.
			Assert.Equal("No guild room", SocialScene.Asked());

			Tab(chat, CHAT.TYPE.PRIVATE);
			// Ann's logout five minutes ago comes after her login, so she is offline and the line
			// is refused. Setting her login to now puts it after the logout, so she counts as
			// online and the line goes out with extraID 2.
			chat.m_ChatInput.text = "psst";
			SocialScene.Click(chat, "BtnSend");
			Assert.Equal("Pick a player", SocialScene.Asked());
			var ann = ChatRoomWindowTests.Guy(2, "Ann", 1, TimeSpan.FromMinutes(5));
			PlayerParams.Instance.Chats.NowPrivateTarget = ann;
			SocialScene.Click(chat, "BtnSend");
			Assert.Equal("Offline", SocialScene.Asked());
			ann.LastLoginTime = PlayerParams.ServerTime;
			SocialScene.Click(chat, "BtnSend");

			var sent = scene.Sent<C2M_Chat>();
			// Only four lines went out. The empty send, the attempts to the room and the guild
			// without a target, and the offline attempt sent nothing.
			Assert.Equal(new[] { ("hello", CHAT.TYPE.WORLD, 0L), ("hi area", CHAT.TYPE.REGION, 0L), ("hi room", CHAT.TYPE.CHATROOM, 10L), ("psst", CHAT.TYPE.PRIVATE, 2L) },
				sent.Select(c => (c.msg, (CHAT.TYPE)c.type, c.extraID)));
			scene.NoExceptions();
		}

		[Fact]
		public void SystemLinesShowUnlessTheirIconCodeIsHidden()
		{
			using var scene = new SocialScene();
			SettingXml.Load(
				("string", "<string><row id=\"1067\" text=\"System\"/></string>"),
				("item", "<item><item id=\"5\" name=\"Potion\" atlas=\"Data/icon1/icon1\" type=\"" + (byte)TELRELIN.Game.ItemSystem.ItemType.Water + "\"/></item>"));
			var chat = OpenMainScreen(scene);
			string[] Lines() => chat.m_TableChatLog.GetComponentsInChildren<CommonChatObj>().Select(l => l.m_ChatCaption.text + ":" + l.m_ChatContent.text.Trim()).ToArray();
			// Potions reports the bag's total for one stack. The log records the increase over the
			// last known count, not the count itself.
			DB_ITEM_DATA Potions(int count) => new DB_ITEM_DATA { UniqID = 1, ItemID = 5, nCount = count, PlayerID = 1 };

			chat.SystemLog("Saved");
			scene.Server.HandleM2C_Items(new M2C_Items { items = new[] { Potions(3) } });
			// the bag already holds three: only what is new counts
			scene.Server.HandleM2C_Items(new M2C_Items { items = new[] { Potions(5) } });
			scene.Server.HandleM2C_Items(new M2C_Items { items = new[] { Potions(5) } });
			// Going from 3 to 5 logs 2, and a repeated 5 adds no line.
			Assert.Equal(new[] { "System:Saved", "System:PotionNx3", "System:PotionNx2" }, Lines());

			// hidden item lines (icon 254) leave the box and light no tab
			Tab(chat, CHAT.TYPE.TEAM);
			scene.Frames(10);
			// With HideGetItemMessage set, the gain of one potion leaves the world tab's tip
			// unlit, while a plain system line lights it.
			PlayerParams.Instance.CharacterFlag |= CharacterFlag.HideGetItemMessage;
			scene.Server.HandleM2C_Items(new M2C_Items { items = new[] { Potions(6) } });
			var worldTab = chat.ChatChannelTabs.Single(t => t.ChatChannel == CHAT.TYPE.WORLD);
			Assert.False(worldTab.TipSprite.gameObject.activeSelf);
			chat.SystemLog("Saved again");
			Assert.True(worldTab.TipSprite.gameObject.activeSelf);

			Tab(chat, CHAT.TYPE.WORLD);
			scene.Frames(10);
			Assert.Equal(new[] { "System:Saved", "System:Saved again" }, Lines());
			PlayerParams.Instance.CharacterFlag &= ~CharacterFlag.HideGetItemMessage;
			chat.UpdateDisplay();
			scene.Frames(10);
			// Clearing the flag and calling UpdateDisplay brings the hidden line back in its place
			// before "Saved again". The log kept it and only the display filtered it.
			Assert.Equal(new[] { "System:Saved", "System:PotionNx3", "System:PotionNx2", "System:PotionNx1", "System:Saved again" }, Lines());
			scene.NoExceptions();
		}

		[Fact]
		public void ARoomIsPickedAmongTheJoinedOnesToShowItsTalkAndAPrivateTalkShowsOnlyThePickedPlayer()
		{
			using var scene = new SocialScene();
			SettingXml.Load(("string", "<string><row id=\"3164\" text=\"All\"/></string>"));
			var chat = OpenMainScreen(scene);
			DB_ChatRoom_Data Room(long id, string name, byte state) => new DB_ChatRoom_Data
			{
				lUniqueID = id, pName = name,
				MemberList = new[] { new DB_CLIENT_DATA { login_id = 1, ChatRoomMemberData = new[] { new DB_ChatRoom_Member { lRoomID = id, cState = state } } } },
			};
			// The picker lists only Cats and Dogs. It leaves out Owls, where player 1's state is
			// 0, and _g50.
			foreach (var room in new[] { Room(10, "Cats", 1), Room(11, "Dogs", 1), Room(12, "Owls", 0), Room(13, "_g50", 1) })
				scene.Server.HandleM2C_RequestChatRoomData(new M2C_RequestChatRoomData { ChatRoom = room });

			Tab(chat, CHAT.TYPE.CHATROOM);
			SocialScene.Click(chat, "InfoArea/BtnSelectTarget");
			var rooms = SelectChatRoomWnd.g_Instance.m_ChatRoomGrid.GetComponentsInChildren<ChatRoomListObj>();
			Assert.Equal(new[] { "Cats", "Dogs" }, rooms.Select(r => r.m_ChatRoomName.text));
			SocialScene.Click(rooms[1]);
			// The note for room 11 arrives before the content reply. Only the content and the
			// later note end up in the log.
			scene.Server.HandleM2C_Note(new M2C_Note { uNoteID = 99999, bType = (byte)CHAT.TYPE.CHATROOM, extraID = 11, lSenderID = 2, pSender = "Ann", Params = new[] { "too early" } });
			Assert.Equal(11, PlayerParams.Instance.Chats.NowChatRoomCommonId);
			Assert.Equal("Dogs", chat.m_ChatInfoTitle.text);
			// Picking Dogs makes room 11 current, titles the box and requests the content of room
			// 11.
			Assert.Equal(11, scene.Sent<C2M_RequestChatRoomContent>().Last().roomID);
			string[] Lines() => chat.m_TableChatLog.GetComponentsInChildren<CommonChatObj>().Select(l => l.m_ChatCaption.text + ":" + l.m_ChatContent.text.Trim()).ToArray();
			scene.Server.HandleM2C_RequestChatRoomContent(new M2C_RequestChatRoomContent
			{
				roomID = 11, Contents = new[] { new DB_ChatRoom_Content { lRoomID = 11, pRoomName = "Dogs", lSenderID = 2, pTalkerName = "Ann", pContent = "woof" } },
			});
			scene.Frames(10);
			scene.Server.HandleM2C_Note(new M2C_Note { uNoteID = 99999, bType = (byte)CHAT.TYPE.CHATROOM, extraID = 11, lSenderID = 3, pSender = "Bob", Params = new[] { "bark" } });
			scene.Frames(10);
			Assert.Equal(new[] { "Ann:woof", "Bob:bark" }, Lines());

			DB_CLIENT_DATA Friend(long id, string name) => ChatRoomWindowTests.Guy(id, name, 1);
			scene.Server.HandleM2C_RequestFriend(new M2C_RequestFriend { Friends = new[] { Friend(2, "Ann"), Friend(3, "Bob") }, TargetID = new long[] { 2, 3 } });
			// Loading the friend list triggers a single request for all private chat.
			Assert.Single(scene.Sent<C2M_RequestAllPrivateChat>());
			DB_ChatRecord Said(long from, long to, string who, string text) =>
				new DB_ChatRecord { lUniqueID = TELRELIN.Utilities.Utility.BigTime(PlayerParams.ServerTime), lSenderID = from, lReceiverID = to, TalkerName = who, Content = text, cType = (byte)CHAT.TYPE.PRIVATE };
			scene.Server.HandleM2C_UpdatePrivateChat(new M2C_UpdatePrivateChat { ChatData = new[] { Said(2, 1, "Ann", "hi"), Said(1, 3, "Me", "yo Bob") } });
			scene.Server.HandleM2C_UpdatePrivateChatClient(new M2C_UpdatePrivateChatClient { ClientData = new[] { Friend(2, "Ann"), Friend(3, "Bob") } });

			Tab(chat, CHAT.TYPE.PRIVATE);
			SocialScene.Click(chat, "InfoArea/BtnSelectTarget");
			var players = SelectPrivateChatWnd.g_Instance.m_Grid.GetComponentsInChildren<CommonFilterObj>();
			// The private picker lists All first, then the chat partners. Picking Ann shows only
			// the lines between the player and Ann.
			Assert.Equal(new[] { "All", "Ann", "Bob" }, players.Select(p => p.m_FilterText.text));
			SocialScene.Click(players[1]);
			scene.Frames(10);
			Assert.Equal("Ann", chat.m_ChatInfoTitle.text);
			Assert.True(chat.m_ChatInfoTitle.gameObject.activeInHierarchy); // once the bar has slid up
			Assert.Equal(new[] { "Ann:hi" }, Lines());

			// Bob's new line waits until he or everyone is picked
			scene.Server.HandleM2C_Note(new M2C_Note { uNoteID = 99999, bType = (byte)CHAT.TYPE.PRIVATE, lSenderID = 3, extraID = 1, pSender = "Bob", Params = new[] { "psst" } });
			scene.Frames(10);
			Assert.Equal(new[] { "Ann:hi" }, Lines());
			SocialScene.Click(chat, "InfoArea/BtnSelectTarget");
			SocialScene.Click(SelectPrivateChatWnd.g_Instance.m_Grid.GetComponentsInChildren<CommonFilterObj>()[0]);
			scene.Frames(10);
			// Picking All clears NowPrivateTarget and shows every private line, including Bob's
			// held one.
			Assert.Null(PlayerParams.Instance.Chats.NowPrivateTarget);
			Assert.Equal(new[] { "Ann:hi", "Me:yo Bob", "Bob:psst" }, Lines());
			scene.NoExceptions();
		}

		[Fact]
		public void APrivateLineComingBeforeThePrivateTalkIsLoadedMakesItsSenderATarget()
		{
			using var scene = new SocialScene();
			OpenMainScreen(scene);
			scene.Server.HandleM2C_Note(new M2C_Note { uNoteID = 99999, bType = (byte)CHAT.TYPE.PRIVATE, lSenderID = 3, extraID = 1, pSender = "Bob", Params = new[] { "psst" } });
			// A private note from Bob that arrives first adds his id to m_ChatTarget.
			Assert.Contains(3L, PlayerParams.Instance.Chats.m_ChatTarget);
			scene.NoExceptions();
		}

		[Fact]
		public void QuickPhrasesAreEditedInTheSettingsAndSentFromTheStageMenu()
		{
			using var scene = new SocialScene();
			// Twelve phrase rows, ids 4550 to 4561, give the defaults Q0 to Q11.
			SettingXml.Load(("string", "<string>" + string.Concat(Enumerable.Range(0, 12).Select(i => "<row id=\"" + (4550 + i) + "\" text=\"Q" + i + "\"/>")) + "</string>"));
			QuickChatWnd.Create();
			scene.Frames(1);
			var phrases = QuickChatWnd.g_Instance.m_Grid.GetComponentsInChildren<QuickChatObj>();
			Assert.Equal(Enumerable.Range(0, 12).Select(i => "Q" + i), phrases.Select(p => p.Context.text));
			SocialScene.Click(phrases[5], "BtnRewrite");
			// After BtnRewrite, an input ending in a newline replaces phrase 5.
			UICamera.Notify(phrases[5].Input.gameObject, "OnInput", "Thanks!\n");
			Assert.Equal("Thanks!", phrases[5].Context.text);
			SocialScene.Click(QuickChatWnd.g_Instance, "BtnExit");

			var chat = OpenMainScreen(scene);
			SocialScene.Click(StageMenu.Instance.QuickChatButton);
			var menu = QuickChatMenu.g_Instance;
			scene.Frames(1);
			// The stage menu shows four phrases per page across three pages. The left arrow is
			// hidden on the first page and the right arrow on the last.
			Assert.Equal(new[] { "Q0", "Q1", "Q2", "Q3" }, menu.m_QuickChats.Select(l => l.text));
			Assert.Equal((false, true), (menu.m_LeftArrow.activeSelf, menu.m_RightArrow.activeSelf));
			SocialScene.Click(menu.m_RightArrow);
			Assert.Equal(new[] { "Q4", "Thanks!", "Q6", "Q7" }, menu.m_QuickChats.Select(l => l.text));
			Assert.Equal(new[] { "otherPage", "nowPage", "otherPage" }, menu.m_Pages.Select(p => p.spriteName));
			SocialScene.Click(menu.m_RightArrow);
			Assert.Equal((true, false), (menu.m_LeftArrow.activeSelf, menu.m_RightArrow.activeSelf));
			SocialScene.Click(menu.m_LeftArrow);

			// Two clicks right and one left return to the second page, so the second slot is the
			// rewritten phrase. It goes out on the world channel, and the menu is gone a frame
			// later.
			SocialScene.Click(menu.m_QuickChatObjs[1]);
			var sent = Assert.Single(scene.Sent<C2M_Chat>());
			Assert.Equal(("Thanks!", (byte)CHAT.TYPE.WORLD), (sent.msg, sent.type));
			scene.Frames(1);
			Assert.True(QuickChatMenu.g_Instance == null);

			// a tap beside the phrases closes the menu as soon as it is let go
			SocialScene.Click(StageMenu.Instance.QuickChatButton);
			var blocker = QuickChatMenu.g_Instance.transform.Find("Blocker").gameObject;
			// A press and release on the blocker closes the menu within six frames.
			UICamera.Notify(blocker, "OnPress", true);
			UICamera.Notify(blocker, "OnPress", false);
			scene.Frames(6);
			Assert.True(QuickChatMenu.g_Instance == null);
			scene.NoExceptions();
		}

		[Fact]
		public void AnEmotionPickedFromTheStageMenuIsSent()
		{
			using var scene = new SocialScene();
			OpenMainScreen(scene);
			var menu = StageMenu.Instance;
			SocialScene.Click(menu.EmotionButton);
			Assert.True(menu.m_EmotionWnd.activeSelf);
			var emotions = menu.m_EmotionGrid.GetComponentsInChildren<EmotionObj>();
			// The grid holds 21 emotions. The fifth, at index 4, sends emotion 5, and picking it
			// closes the window.
			Assert.Equal(21, emotions.Length);
			Assert.Equal(("emotion05", "w19at00004"), (emotions[4].m_Icon.spriteName, EmotionObj.GetEmotion(emotions[4].m_EmotionType)));
			SocialScene.Click(emotions[4]);
			Assert.Equal(5, Assert.Single(scene.Sent<C2M_Emotion>()).emotion);
			Assert.False(menu.m_EmotionWnd.activeSelf);
			scene.NoExceptions();
		}

		[Fact]
		public void ATabClickedWhileTheGuildChannelWaitsForItsRoomIsNotSelected()
		{
			using var scene = new SocialScene();
			var chat = OpenMainScreen(scene);
			PlayerParams.Instance.Guilds.GuildSetup(new DB_GUILD_DATA { lUniqueID = 50, pName = "Cats" });
			Tab(chat, CHAT.TYPE.UNION);
			// With a guild set up, the guild tab sends one room data request.
			Assert.Single(scene.Sent<C2M_RequestChatRoomData>());

			Tab(chat, CHAT.TYPE.REGION);
			// While that request waits, a click on the area tab is ignored: the guild channel
			// stays current and is the only tab selected.
			Assert.Equal(CHAT.TYPE.UNION, chat.ChatTypeNow);
			Assert.Equal(new[] { CHAT.TYPE.UNION }, chat.ChatChannelTabs.Where(t => t.Selected).Select(t => t.ChatChannel));
			scene.NoExceptions();
		}

		[Fact]
		public void TheLoggedTalkSkipsBlockedPlayersAndTheChatAreaKeepsItsDraggedHeight()
		{
			using var scene = new SocialScene();
			var chat = OpenMainScreen(scene);
			string[] Lines() => chat.m_TableChatLog.GetComponentsInChildren<CommonChatObj>().Select(l => l.m_ChatCaption.text + ":" + l.m_ChatContent.text.Trim()).ToArray();
			// Player 3 is blocked, so Bob's line is dropped.
			PlayerParams.Instance.Friends.BlackListIDs.Add(3);
			ChatLog Said(long who, string text) => new ChatLog { SenderID = who, Message = text, SendTime = DateTime.Now };
			var log = new M2C_RequestMessageLog
			{
				WorldMessageLog = new[] { Said(2, "Ann:hello"), Said(3, "Bob:spam") },
				RegionMessageLog = new[] { Said(4, "Cid:here") },
			};
			scene.Server.HandleM2C_RequestMessageLog(log);
			// The same log delivered twice still shows each line once.
			scene.Server.HandleM2C_RequestMessageLog(log);
			scene.Frames(10);
			Assert.Equal(new[] { "Ann:hello" }, Lines());
			Tab(chat, CHAT.TYPE.REGION);
			scene.Frames(10);
			Assert.Equal(new[] { "Cid:here" }, Lines());

			// dragged down past -85 the talk hides; up it stops 600 above where it started
			float start = chat.m_DialogArea.localPosition.y;
			UICamera.Notify(chat.m_DragDialogBtn.gameObject, "OnDrag", new Vector2(0, -100));
			Assert.False(chat.m_ChatDisplayArea.gameObject.activeSelf);
			UICamera.Notify(chat.m_DragDialogBtn.gameObject, "OnDrag", new Vector2(0, 900));
			Assert.True(chat.m_ChatDisplayArea.gameObject.activeSelf);
			// The drag to 900 is clamped to the 600 limit and shows the talk again.
			Assert.Equal(start + 600, chat.m_DialogArea.localPosition.y, 3);

			UnityEngine.Object.Destroy(MainScreenControll.g_Instance.gameObject);
			scene.Frames(1);
			chat = OpenMainScreen(scene);
			// A fresh main screen opens at the dragged height, so the height outlives the
			// destroyed MainChat.
			Assert.Equal(start + 600, chat.m_DialogArea.localPosition.y, 3);
			scene.NoExceptions();
		}
	}
}
