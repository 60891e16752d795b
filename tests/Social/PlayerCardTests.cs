/*
 * Opens a player's card from a chat line and edits the player's own message, passing server
 * replies in through scene.Server handlers. Clicks go through SocialScene.Click, and outgoing
 * requests are read back with scene.Sent. OpenCard answers the card request as the server would,
 * so a card is available after its two frames. In the message test the stored message changes only
 * after the server accepts, and the window closes one frame later.
 */
using System;
using System.Linq;
using TELRELIN.Data;
using TELRELIN.Game;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;
using Tests.Settings;
using Xunit;

namespace Tests.Social
{
	/// <summary>
	/// A player's card, opened by tapping his chat line: who he is, and whispering to him or following him from it;
	/// blacklisted players' lines never reach the chat. The player's own message, as he edits it.
	/// </summary>
	[Collection("GameSettings")]
	public class PlayerCardTests
	{
		/// <summary>
		/// Answers the card request with a successful reply: job level 12, rank 5 and an intro
		/// longer than the short label can hold. The weapon is item 11 and the seven element
		/// attacks are filled.
		/// </summary>
		static ChatGuyDetail OpenCard(SocialScene scene, DB_CLIENT_DATA ann)
		{
			scene.Server.HandleM2C_RequestChatGuyData(new M2C_RequestChatGuyData
			{
				cResult = (byte)M2C_RequestChatGuyData.RESULT.SUCCESS, clientDB = ann, cJobLV = 12, uRankingOrder = 5,
				sIntro = "Hello, I like cats a lot", uItemWeapon = 11, EleAtks = new[] { 1, 2, 3, 4, 5, 6, 7 },
			});
			// The card needs two frames to build before its singleton is read.
			scene.Frames(2);
			return ChatGuyDetail.g_Instance;
		}

		[Fact]
		public void ATappedChatLineOpensThePlayersCardToWhisperOrFollowHim()
		{
			using var scene = new SocialScene();
			SettingXml.Load(
				("string", "<string><row id=\"5802\" text=\"Follow\"/><row id=\"5803\" text=\"Unfollow\"/><row id=\"5806\" text=\"Block\"/><row id=\"5807\" text=\"Unblock\"/></string>"),
				("job", "<job><job id=\"2\" name=\"Mage\"/></job>"),
				("item", "<item><item id=\"11\" name=\"Staff\" atlas=\"Data/icon1/icon1\" sprite=\"staff\" type=\"" + (byte)TELRELIN.Game.ItemSystem.ItemType.Staff + "\"/></item>"));
			// Creates the main screen that MainChat, and with it the chat log, belongs to.
			MainScreenControll.Create();
			scene.Frames(2);
			var chat = MainChat.g_Instance;
			var ann = ChatRoomWindowTests.Guy(2, "Ann", 1);
			// Job type 2 matches the "Mage" row loaded above.
			ann.CurrentJobType = 2;

			// Login 3 is blacklisted before any note arrives.
			PlayerParams.Instance.Friends.BlackListIDs.Add(3);
			M2C_Note Says(long id, string who, string text) =>
				new M2C_Note { uNoteID = 99999, bType = (byte)CHAT.TYPE.WORLD, lSenderID = id, pSender = who, Params = new[] { text } };
			scene.Server.HandleM2C_Note(Says(3, "Bob", "buy gold"));
			scene.Server.HandleM2C_Note(Says(2, "Ann", "hi there"));
			scene.Frames(2);
			// Single: Bob's line from the blacklisted login 3 was dropped, leaving only Ann's.
			var line = chat.m_TableChatLog.GetComponentsInChildren<CommonChatObj>().Single();
			Assert.Equal(("Ann", "hi there"), (line.m_ChatCaption.text, line.m_ChatContent.text));

			SocialScene.Click(line);
			// Tapping the line asks the server for the card of login 2.
			Assert.Equal(2, Assert.Single(scene.Sent<C2M_RequestChatGuyData>()).guyLoginID);
			var card = OpenCard(scene, ann);
			Assert.Equal(("Ann", "Mage", "LV.12", "Rank.5"), (card.m_GuyName.text, card.m_JobName.text, card.m_JobLV.text, card.m_GuyRanking.text));
			// The intro is cut to its first 11 characters.
			Assert.Equal("Hello, I li", card.m_IntroShort.text);
			// Captions come from strings 5802 and 5806, the states for not yet followed and not
			// yet blocked.
			Assert.Equal(("Follow", "Block"), (card.m_BtnTextFollowTo.text, card.m_BtnTextBlackList.text));

			SocialScene.Click(card.m_BtnWhisper);
			// Whispering makes the same object the private-chat target, switches the chat to
			// PRIVATE and puts her name in the title.
			Assert.Same(ann, PlayerParams.Instance.Chats.NowPrivateTarget);
			Assert.Equal(CHAT.TYPE.PRIVATE, chat.ChatTypeNow);
			Assert.Equal("Ann", chat.m_ChatInfoTitle.text);
			scene.Frames(1);
			// The card is destroyed within one frame; the == null check uses Unity's test for a
			// destroyed object.
			Assert.True(ChatGuyDetail.g_Instance == null);

			// The card is opened again because whispering closed it.
			card = OpenCard(scene, ann);
			SocialScene.Click(card.m_BtnFollowTo);
			// Following sends C2M_TrackFriend for login 2.
			Assert.Equal(2, Assert.Single(scene.Sent<C2M_TrackFriend>()).lTargetID);
			scene.NoExceptions();
		}

		[Fact]
		public void TheOwnMessageIsEditedAndKeptOnceTheServerTakesIt()
		{
			using var scene = new SocialScene();
			// The message is set before the window opens, so the input starts with it.
			PlayerParams.Instance.m_pMessage = "Hi all";
			var wnd = EditPlayerMessageWnd.Create();
			scene.Frames(1);
			Assert.Equal("Hi all", wnd.m_Input.label.text);

			// An NGUI OnInput notification stands in for typing.
			UICamera.Notify(wnd.m_Input.gameObject, "OnInput", "Hello");
			SocialScene.Click(wnd, "BtnConfirm");
			Assert.Equal("Hello", Assert.Single(scene.Sent<C2M_EditPlayerMessage>()).pMessage);
			scene.Server.HandleM2C_EditPlayerMessage(new M2C_EditPlayerMessage { bSuccess = false, pMessage = "Too long" });
			// After a refusal the old message is kept and the server's text pops up.
			Assert.Equal(("Hi all", "Too long"), (PlayerParams.Instance.m_pMessage, SocialScene.Asked()));
			scene.Server.HandleM2C_EditPlayerMessage(new M2C_EditPlayerMessage { bSuccess = true, pMessage = "Hello" });
			Assert.Equal("Hello", PlayerParams.Instance.m_pMessage);
			scene.Frames(1);
			// After acceptance the window closes on the next frame.
			Assert.True(wnd == null);
			scene.NoExceptions();
		}
	}
}
