/*
 * Checks chat and friend rules held on PlayerParams, without opening any window. One test follows
 * which room each chat channel resolves to as rooms are chosen and left. The other checks how the
 * friend cap adds up from a base, the server's extension and shop records.
 */
using System.Collections.Generic;
using System.Linq;
using TELRELIN.Data;
using TELRELIN.Game;
using TELRELIN.Game.Client;
using TELRELIN.Network.Protocols.Structure;
using Tests.Settings;
using Xunit;

namespace Tests.Social
{
	/// <summary>
	/// The rules the chat and friend windows read from the player: which room a channel talks to, and how many
	/// players one may follow.
	/// </summary>
	[Collection("GameSettings")]
	public class ChatRoomAndFriendRuleTests
	{
		static DB_ChatRoom_Data Room(long id, string name)
		{
			return new DB_ChatRoom_Data { lUniqueID = id, pName = name };
		}

		[Fact]
		public void EachChannelTalksToItsOwnRoomAndALeftRoomIsUnsetEverywhere()
		{
			var chats = new PlayerParams { m_lLoginID = 7 }.Chats;
			// Room 2 carries a party room name and room 3 a guild room name; room 1 has a plain
			// name.
			foreach (var room in new[] { Room(1, "Cats"), Room(2, CHAT.PartyChatRoomName(40)), Room(3, CHAT.GuildChatRoomName(50)) })
				chats.m_MyChatRoomList[room.lUniqueID] = room;
			// Only room 3 has messages, so NowChatUnit is null later for the party room.
			chats.m_MyChatRoomContent[3] = new Queue<ChatUnit>(new[] { new ChatUnit(9, "hi", 0) });

			// a guild channel with no room chosen takes the first guild room the player is in
			chats.ChatTypeNow = CHAT.TYPE.UNION;
			Assert.Equal(3, chats.NowChatRoomId);
			Assert.Equal("hi", chats.NowChatUnit.Single().text);

			// Choosing rooms while on the guild channel leaves the guild choice at 3; as the next
			// checks show, room 1 lands on the chat-room channel and room 2 on the team channel.
			chats.NowChatRoom = chats.m_MyChatRoomList[1];
			chats.NowChatRoom = chats.m_MyChatRoomList[2];
			Assert.Equal(3, chats.NowChatRoomId);
			chats.ChatTypeNow = CHAT.TYPE.TEAM;
			Assert.Equal(2, chats.NowChatRoomId);
			Assert.Null(chats.NowChatUnit);
			chats.ChatTypeNow = CHAT.TYPE.CHATROOM;
			Assert.Equal(1, chats.NowChatRoomId);
			Assert.Equal(1, chats.NowChatRoomCommonId);

			// Assigning null does not clear the chat-room channel's choice; NowChatRoomUnset does.
			chats.NowChatRoom = null;
			Assert.Equal(1, chats.NowChatRoomId);

			// Unsetting rooms 1 and 2 clears them from every channel, so both ids read 0 and the
			// team channel has no room.
			chats.NowChatRoomUnset(1);
			chats.NowChatRoomUnset(2);
			Assert.Equal(0, chats.NowChatRoomId);
			Assert.Equal(0, chats.NowChatRoomCommonId);
			chats.ChatTypeNow = CHAT.TYPE.TEAM;
			Assert.Null(chats.NowChatRoom);
		}

		[Fact]
		public void FriendLimitIsAHundredPlusTheServersExtensionPlusTheBoughtFriendSlots()
		{
			// Shops 1 and 3 are given only effect_param1; with no extension and no records the
			// limit is 100.
			SettingXml.Load(("shop", "<shop><shop id=\"1\" effect_param1=\"10\"/><shop id=\"3\" effect_param1=\"5\"/></shop>"));
			var player = new PlayerParams();
			Assert.Equal(100u, player.GetFriendLimit());

			player.Friends.m_FriendLimitEx = 20;
			player.Items.LoadShopRecord(new[]
			{
				new DB_SHOP_RECORD { uShopID = 1, TotalCounter = 4 },
				new DB_SHOP_RECORD { uShopID = 3, TotalCounter = 2 },
			});
			// 130 is 100, plus the extension of 20, plus 10 from the two shop records.
			Assert.Equal(130u, player.GetFriendLimit());
		}
	}
}
