/*
 * Drives the friend list and its two search windows through a SocialScene, feeding server replies
 * by hand and reading the rows the grids show and the requests sent. Open loads the strings, opens
 * the list on a tab and answers the friend request with three known players: Ann as a target, Andy
 * tracked and Anders blacklisted. Found is the search reply used by both tests: Me, those three
 * and two strangers, so each test can check which of them a search hides. Frames are stepped after
 * each reply before the grids are read.
 */
using System.Linq;
using TELRELIN.Data;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;
using Tests.Settings;
using Xunit;

namespace Tests.Social
{
	/// <summary>
	/// Finding players by name to follow or to block: the search leaves out the player himself and whom he already
	/// follows, is followed by or blocks (blocking leaves out only the blocked), nearest names first.
	/// </summary>
	[Collection("GameSettings")]
	public class FriendSearchTests
	{
		static DB_CLIENT_DATA Player(long id, string name)
		{
			return new DB_CLIENT_DATA { login_id = id, name = name };
		}

		/// <summary>
		/// The ids in parentheses are what the request checks compare: Me 1, Zed 8, Ann 2, Anna 6,
		/// Andy 5, Anders 9.
		/// </summary>
		static readonly DB_CLIENT_DATA[] Found =
		{
			Player(1, "Me"), Player(8, "Zed"), Player(2, "Ann"), Player(6, "Anna"), Player(5, "Andy"), Player(9, "Anders"),
		};

		static FriendListWnd Open(SocialScene scene, FriendListWnd.LISTTYPE tab)
		{
			SettingXml.Load(("string", "<string><row id=\"4466\" text=\"Enter a name\"/><row id=\"4468\" text=\"No one to follow\"/>" +
				"<row id=\"4446\" text=\"No one found\"/><row id=\"4491\" text=\"No one to block\"/></string>"));
			// The static tab is set before Create and picks the tab the window opens on.
			FriendListWnd.g_TypeNow = tab;
			FriendListWnd.Create();
			scene.Frames(1);
			// TargetID, TrackID and BlackListID point back at ids in Friends and mark Ann, Andy
			// and Anders.
			scene.Server.HandleM2C_RequestFriend(new M2C_RequestFriend
			{
				Friends = new[] { Player(2, "Ann"), Player(5, "Andy"), Player(9, "Anders") },
				TargetID = new long[] { 2 }, TrackID = new long[] { 5 }, BlackListID = new long[] { 9 },
			});
			scene.Frames(1);
			return FriendListWnd.g_Instance;
		}

		static string[] Rows(UIGrid grid)
		{
			return grid.GetComponentsInChildren<FriendListObj>().Select(r => r.m_FriendName.text).ToArray();
		}

		[Fact]
		public void SearchFindsOnlyPlayersNotFollowedYetAndFollowingOneTakesHimOff()
		{
			using var scene = new SocialScene();
			var friends = Open(scene, FriendListWnd.LISTTYPE.TRACK);
			SocialScene.Click(friends, "FriendArea/BtnSearchFriend");
			var wnd = FriendSearchWnd.g_Instance;
			scene.Frames(1);

			// With the input still empty, the search only asks for a name and sends nothing; the
			// Single check below counts the one later request.
			SocialScene.Click(wnd, "SearchArea/BtnSearch");
			Assert.Equal("Enter a name", SocialScene.Asked());
			UICamera.Notify(wnd.m_SearchInput.gameObject, "OnInput", "An");
			SocialScene.Click(wnd, "SearchArea/BtnSearch");
			var search = Assert.Single(scene.Sent<C2M_FriendNameSearch>());
			// Search type 0 is the follow search; the blacklist search below sends 1.
			Assert.Equal(("An", 0), (search.pInputName, (int)search.SearchType));

			scene.Server.HandleM2C_FriendNameSearch(new M2C_FriendNameSearch { clientDatas = Found });
			scene.Frames(1);
			// Of the six players found, only Anna and Zed remain, because Me, Ann, Andy and Anders
			// are already linked to the player; Anna, whose name starts with the input, comes
			// first.
			Assert.Equal(new[] { "Anna", "Zed" }, Rows(wnd.m_SearchGrid));

			var anna = wnd.m_SearchGrid.GetComponentsInChildren<FriendListObj>()[0];
			SocialScene.Click(anna.m_TrackButton);
			Assert.Equal(6, Assert.Single(scene.Sent<C2M_TrackFriend>()).lTargetID);
			// Once the server confirms the follow, Anna leaves the search list without a new
			// search.
			scene.Server.HandleM2C_TrackFriend(new M2C_TrackFriend { cResult = (byte)M2C_TrackFriend.RESULT.SUCCESS_UPDATE_TARGET, Friend = Player(6, "Anna") });
			scene.Frames(1);
			Assert.Equal(new[] { "Zed" }, Rows(wnd.m_SearchGrid));

			// A reply holding only an already linked player leaves nothing to show and raises a
			// different text from an empty reply.
			scene.Server.HandleM2C_FriendNameSearch(new M2C_FriendNameSearch { clientDatas = new[] { Player(2, "Ann") } });
			Assert.Equal("No one to follow", SocialScene.Asked());
			scene.NoExceptions();
		}

		[Fact]
		public void TheBlackListShowsTheBlockedAndItsSearchTheOthers()
		{
			using var scene = new SocialScene();
			var friends = Open(scene, FriendListWnd.LISTTYPE.OTHERS);
			// Only Anders is blocked, so the blacklist grid has one row, showing the remove button
			// in place of the block button.
			var blocked = friends.m_BlackListGrid.GetComponentsInChildren<FriendListObj>().Single();
			Assert.Equal("Anders", blocked.m_FriendName.text);
			Assert.Equal((false, true), (blocked.m_BlackListButton.activeSelf, blocked.m_RemoveBlackListButton.activeSelf));
			SocialScene.Click(blocked.m_RemoveBlackListButton);
			// Removing a block is sent as a stop-track request for Anders' id 9.
			Assert.Equal(9, Assert.Single(scene.Sent<C2M_StopTrackFriend>()).lTargetID);

			SocialScene.Click(friends, "OthersArea/BlackListArea/BtnAdd");
			var wnd = BlackListSearchWnd.g_Instance;
			UICamera.Notify(wnd.m_SearchInput.gameObject, "OnInput", "An");
			SocialScene.Click(wnd, "BtnSearch");
			Assert.Equal(1, Assert.Single(scene.Sent<C2M_FriendNameSearch>()).SearchType);
			scene.Server.HandleM2C_FriendNameSearch(new M2C_FriendNameSearch { clientDatas = Found });
			scene.Frames(1);
			var rows = wnd.m_SearchGrid.GetComponentsInChildren<FriendListObj>();
			// The block search hides only Me and the blocked Anders, so Ann and Andy, whom the
			// follow search hid, appear here; Zed is row 3 and gets blocked.
			Assert.Equal(new[] { "Ann", "Anna", "Andy", "Zed" }, rows.Select(r => r.m_FriendName.text));
			Assert.All(rows, r => Assert.True(r.m_BlackListButton.activeSelf));
			SocialScene.Click(rows[3].m_BlackListButton);
			Assert.Equal(8, Assert.Single(scene.Sent<C2M_AddBlackList>()).lTargetID);

			scene.Server.HandleM2C_FriendNameSearch(new M2C_FriendNameSearch { clientDatas = new DB_CLIENT_DATA[0] });
			Assert.Equal("No one found", SocialScene.Asked());
			// An empty reply and a reply of only Me and the blocked player raise two different
			// notices.
			scene.Server.HandleM2C_FriendNameSearch(new M2C_FriendNameSearch { clientDatas = new[] { Player(1, "Me"), Player(9, "Anders") } });
			Assert.Equal("No one to block", SocialScene.Asked());
			scene.NoExceptions();
		}
	}
}
