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
		/// <summary>
		/// MainChat.Start ends by placing the stage menu's areas (DragDialogArea): the stage menu's prefab
		/// (CalraRio/MainScreen/StageMenu, the stage area's) is not written yet, so that last step throws.
		/// </summary>
		internal const string StageMenuMissing = "at MainChat.DragDialogArea";

		static MainChat OpenMainScreen(SocialScene scene)
		{
			MainScreenControll.Create();
			scene.Frames(2);
			return MainChat.g_Instance;
		}

		static void Type(MainChat chat, string text)
		{
			UICamera.Notify(chat.m_ChatInput.gameObject, "OnInput", text + "\n");
		}

		static void Tab(MainChat chat, CHAT.TYPE channel)
		{
			SocialScene.Click(chat.ChatChannelTabs.Single(t => t.ChatChannel == channel));
		}

		[Fact]
		public void EachChannelSendsOnlyToARoomOrAnOnlinePlayerItHas()
		{
			using var scene = new SocialScene();
			SettingXml.Load(("string", "<string><row id=\"4458\" text=\"Pick a room\"/><row id=\"3250\" text=\"No guild room\"/>" +
				"<row id=\"4480\" text=\"Pick a player\"/><row id=\"1070\" text=\"Offline\"/></string>"));
			var chat = OpenMainScreen(scene);
			Assert.Equal(CHAT.TYPE.WORLD, chat.ChatTypeNow);

			Type(chat, "hello");
			var world = Assert.Single(scene.Sent<C2M_Chat>());
			Assert.Equal(("hello", (byte)CHAT.TYPE.WORLD, 0L), (world.msg, world.type, world.extraID));
			Assert.Equal("", chat.m_ChatInput.text);
			// the empty field (its gray hint) sends nothing
			SocialScene.Click(chat, "BtnSend");

			Tab(chat, CHAT.TYPE.REGION);
			Type(chat, "hi room");
			Assert.Equal("Pick a room", SocialScene.Asked());
			scene.Server.HandleM2C_UpdateChatRoom(new M2C_UpdateChatRoom { cResult = 1, ChatRoomData = new DB_ChatRoom_Data { lUniqueID = 10, pName = "Cats" } });
			Assert.Equal("Cats", chat.m_ChatInfoTitle.text);
			SocialScene.Click(chat, "BtnSend");

			Tab(chat, CHAT.TYPE.UNION);
			Type(chat, "hi guild");
			Assert.Equal("No guild room", SocialScene.Asked());

			Tab(chat, CHAT.TYPE.PRIVATE);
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
			Assert.Equal(new[] { ("hello", CHAT.TYPE.WORLD, 0L), ("hi room", CHAT.TYPE.REGION, 10L), ("psst", CHAT.TYPE.PRIVATE, 2L) },
				sent.Select(c => (c.msg, (CHAT.TYPE)c.type, c.extraID)));
			scene.NoExceptions(StageMenuMissing);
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
			DB_ITEM_DATA Potions(int count) => new DB_ITEM_DATA { UniqID = 1, ItemID = 5, nCount = count, PlayerID = 1 };

			chat.SystemLog("Saved");
			scene.Server.HandleM2C_Items(new M2C_Items { items = new[] { Potions(3) } });
			// the bag already holds three: only what is new counts
			scene.Server.HandleM2C_Items(new M2C_Items { items = new[] { Potions(5) } });
			scene.Server.HandleM2C_Items(new M2C_Items { items = new[] { Potions(5) } });
			Assert.Equal(new[] { "System:Saved", "System:PotionNx3", "System:PotionNx2" }, Lines());

			// hidden item lines (icon 254) leave the box and light no tab
			Tab(chat, CHAT.TYPE.TEAM);
			scene.Frames(10);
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
			Assert.Equal(new[] { "System:Saved", "System:PotionNx3", "System:PotionNx2", "System:PotionNx1", "System:Saved again" }, Lines());
			scene.NoExceptions(StageMenuMissing);
		}
	}
}
