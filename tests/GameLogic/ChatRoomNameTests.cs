/*
 * Checks CHAT room-name validation against the "reserved" word table and the names generated for
 * guild and party rooms.
 */
using TELRELIN.Game;
using TELRELIN.Network.Protocols.Structure;
using Tests.Settings;
using Xunit;

namespace Tests.GameLogic
{
	[Collection("GameSettings")]
	public class ChatRoomNameTests
	{
		[Fact]
		public void RoomNamesRejectEmptyQuotedReservedAndSpecialNames()
		{
			SettingXml.Load(("reserved", "<reserved><reserved id=\"1\" text=\"admin\"/></reserved>"));

			Assert.True(CHAT.IsValidChatRoomName("Tea room"));
			Assert.False(CHAT.IsValidChatRoomName(""));
			Assert.False(CHAT.IsValidChatRoomName("it's"));
			// The reserved "admin" still rejects this name although it sits inside a longer word
			// with different case.
			Assert.False(CHAT.IsValidChatRoomName("The Admins"));
			// A generated guild room name is not accepted as a name a user can choose.
			Assert.False(CHAT.IsValidChatRoomName(CHAT.GuildChatRoomName(42)));

			var guildRoom = new DB_ChatRoom_Data { pName = CHAT.GuildChatRoomName(42) };
			Assert.True(guildRoom.IsGuildChatRoom());
			Assert.True(guildRoom.IsSpecialChatRoom());
			Assert.False(guildRoom.IsPartyChatRoom());
			Assert.True(new DB_ChatRoom_Data { pName = CHAT.PartyChatRoomName(7) }.IsPartyChatRoom());
		}
	}
}
