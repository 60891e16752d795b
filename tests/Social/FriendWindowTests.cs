using System;
using System.Linq;
using TELRELIN.Data;
using TELRELIN.Game.StageSyatem;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;
using Tests.Settings;
using UnityEngine;
using Xunit;

namespace Tests.Social
{
	/// <summary>
	/// The friend window: whom the player follows and who follows him, filtered by job and sorted by last logout,
	/// battle strength or friend code; following stops at the friend limit; a party invite needs the friend online,
	/// and a warp into a party raid needs the same party; the social button counts the unread mail.
	/// </summary>
	[Collection("GameSettings")]
	public class FriendWindowTests
	{
		/// <summary>
		/// Without away, the logout is a day before the last login, so the friend counts as online.
		/// With away, the logout falls after the login, that long ago.
		/// </summary>
		static DB_CLIENT_DATA Friend(long id, string name, uint job, int battle, TimeSpan? away = null)
		{
			var now = PlayerParams.ServerTime;
			return new DB_CLIENT_DATA
			{
				login_id = id, name = name, CurrentJobType = job, BattleStrength = battle,
				LastLoginTime = now.AddDays(-20),
				LastLogoutTime = away == null ? now.AddDays(-21) : now - away.Value,
			};
		}

		/// <summary>
		/// The given ids become TargetID. Ann (2) and Dan (5) always follow the player.
		/// </summary>
		static FriendListWnd OpenFollowing(SocialScene scene, params long[] following)
		{
			SettingXml.Load(
				("string", "<string><row id=\"4474\" text=\"All\"/><row id=\"4406\" text=\"online\"/><row id=\"4408\" text=\"{0} h ago\"/><row id=\"4410\" text=\"{0}+ d ago\"/><row id=\"4471\" text=\"Too many friends\"/>" +
					"<row id=\"1070\" text=\"Offline\"/><row id=\"3167\" text=\"Not in that raid\"/></string>"),
				("job", "<job><job id=\"1\" name=\"Knight\"/><job id=\"2\" name=\"Mage\"/><job id=\"150\" name=\"Boss\"/></job>"));
			FriendListWnd.g_TypeNow = FriendListWnd.LISTTYPE.TRACK;
			FriendListWnd.Create();
			scene.Frames(1);
			// Opening the window asks for the list exactly once.
			Assert.Single(scene.Sent<C2M_RequestFriend>());
			scene.Server.HandleM2C_RequestFriend(new M2C_RequestFriend
			{
				Friends = new[]
				{
					Friend(2, "Ann", 1, 900),
					Friend(3, "Bob", 2, 1200, TimeSpan.FromHours(2)),
					Friend(4, "Cid", 1, 80, TimeSpan.FromDays(10)),
					Friend(5, "Dan", 2, 500),
				},
				TargetID = following,
				TrackID = new long[] { 2, 5 },
			});
			scene.Frames(2);
			return FriendListWnd.g_Instance;
		}

		/// <summary>
		/// Rows are read by screen position, top first, since child order need not match the
		/// layout.
		/// </summary>
		static string[] Rows(FriendListWnd wnd)
		{
			return wnd.m_FriendListGrid.GetComponentsInChildren<FriendListObj>()
				.OrderByDescending(r => r.transform.localPosition.y).Select(r => r.m_FriendName.text).ToArray();
		}

		static FriendListObj Row(FriendListWnd wnd, string name)
		{
			return wnd.m_FriendListGrid.GetComponentsInChildren<FriendListObj>().Single(r => r.m_FriendName.text == name);
		}

		[Fact]
		public void FollowedFriendsFilterByJobAndSortByLogoutStrengthOrCode()
		{
			using var scene = new SocialScene();
			var wnd = OpenFollowing(scene, 2, 3, 4);

			// the last logged out first; offline rows gray
			Assert.Equal(new[] { "Ann", "Bob", "Cid" }, Rows(wnd));
			Assert.Equal("3/100", wnd.m_FriendCountLabel.text);
			// Cid, away 10 days, shows "3+ d ago": the day count stops at three.
			Assert.Equal(new[] { "online", "2 h ago", "3+ d ago" }, new[] { "Ann", "Bob", "Cid" }.Select(n => Row(wnd, n).m_LastPlayTime.text));
			Assert.Equal(Color.white, Row(wnd, "Ann").m_FriendName.color);
			Assert.Equal(Color.white * Color.gray, Row(wnd, "Cid").m_FriendName.color);

			SocialScene.Click(wnd, "FriendArea/BtnSort");
			SocialScene.Click(wnd, "FilterArea/SortArea/BtnBattle");
			scene.Frames(1);
			// Battle strength, highest first: 1200, 900, 80. BtnOrder reverses this, and a second
			// press restores it.
			Assert.Equal(new[] { "Bob", "Ann", "Cid" }, Rows(wnd));
			SocialScene.Click(wnd, "FriendArea/BtnOrder");
			scene.Frames(1);
			Assert.Equal(new[] { "Cid", "Ann", "Bob" }, Rows(wnd));
			SocialScene.Click(wnd, "FriendArea/BtnOrder");
			SocialScene.Click(wnd, "FriendArea/BtnSort");
			SocialScene.Click(wnd, "FilterArea/SortArea/BtnFriend");
			scene.Frames(1);
			// Friend code follows the login id, highest first: 4, 3, 2.
			Assert.Equal(new[] { "Cid", "Bob", "Ann" }, Rows(wnd));

			// the job filter lists the players' jobs (ids up to 99)
			SocialScene.Click(wnd, "FriendArea/BtnFilter");
			var filters = wnd.m_FilterSelectGrid.GetComponentsInChildren<CommonFilterObj>();
			Assert.Equal(new[] { "All", "Knight", "Mage" }, filters.Select(f => f.m_FilterText.text));
			SocialScene.Click(filters[1]);
			scene.Frames(1);
			// The filter keeps the sort, so Cid stays before Ann.
			Assert.Equal(new[] { "Cid", "Ann" }, Rows(wnd));
			Assert.Equal("Knight", wnd.m_FilterTypeLabel.text);
			Assert.False(wnd.m_FilterSelectArea.activeSelf);

			// a tapped row opens its buttons; no longer following one is asked first
			var ann = Row(wnd, "Ann");
			SocialScene.Click(ann);
			Assert.True(ann.m_StopTrackButton.activeInHierarchy);
			SocialScene.Click(ann.m_StopTrackButton);
			// The request is sent only after the confirmation.
			SocialScene.Click(SocialScene.LastAsk(), "Yes");
			Assert.Equal(2, Assert.Single(scene.Sent<C2M_StopTrackFriend>()).lTargetID);

			SocialScene.Click(wnd, "Tabs/Tracker");
			scene.Frames(1);
			Assert.Equal(new[] { "Ann", "Dan" }, Rows(wnd).OrderBy(n => n));
			scene.NoExceptions();
		}

		[Fact]
		public void FollowingStopsAtTheFriendLimitUntilItGrows()
		{
			using var scene = new SocialScene();
			// Ids 2 to 4 plus 100 to 196 make 100 followed, exactly the limit. Only three of them
			// have data, so the label still reads 3/100.
			var wnd = OpenFollowing(scene, Enumerable.Range(2, 3).Concat(Enumerable.Range(100, 97)).Select(i => (long)i).ToArray());
			Assert.Equal("3/100", wnd.m_FriendCountLabel.text);
			SocialScene.Click(wnd, "Tabs/Tracker");
			scene.Frames(1);
			var dan = Row(wnd, "Dan");
			Assert.True(dan.m_TrackButton.activeSelf);
			// Ann is already followed, so only Dan can be followed.
			Assert.False(Row(wnd, "Ann").m_TrackButton.activeSelf);

			SocialScene.Click(dan.m_TrackButton);
			Assert.Equal("Too many friends", SocialScene.Asked());
			Assert.Empty(scene.Sent<C2M_TrackFriend>());

			// LimitAdd raises the limit from 100 to 105, so the same click now goes through.
			scene.Server.HandleM2C_FriendExpand(new M2C_FriendExpand { LimitAdd = 5 });
			SocialScene.Click(dan.m_TrackButton);
			Assert.Equal(5, Assert.Single(scene.Sent<C2M_TrackFriend>()).lTargetID);
			scene.NoExceptions();
		}

		[Fact]
		public void APartyInviteNeedsTheFriendOnlineAndAWarpIntoARaidTheSameParty()
		{
			using var scene = new SocialScene();
			var wnd = OpenFollowing(scene, 2, 3);
			// Stage 1 is a city and stage 4 a party raid. The player stands in the city in party
			// 78, Ann in the raid with party 77.
			SettingXml.Load(("stage", "<stage><stage id=\"1\" type=\"" + (byte)StageType.CITY + "\"/><stage id=\"4\" type=\"" + (byte)StageType.GROUP_STAGE + "\"/></stage>"));
			PlayerParams.Instance.StageID = 1;
			PlayerParams.Instance.m_Group = new DB_GROUP_DATA { group_id = 78 };
			var ann = Row(wnd, "Ann");
			ann.m_ClientData.stage = 4;
			ann.m_ClientData.group_id = 77;

			// Bob is offline, so the invite is refused without a request.
			SocialScene.Click(Row(wnd, "Bob").m_InviteGroupButton);
			Assert.Equal("Offline", SocialScene.Asked());
			SocialScene.Click(ann.m_InviteGroupButton);
			Assert.Equal(2, Assert.Single(scene.Sent<C2M_InviteGroup>()).invitee);

			// Ann follows back: she can be warped to, but not into another party's raid
			Assert.False(Row(wnd, "Bob").m_TransferToPlayerButton.activeSelf);
			SocialScene.Click(ann.m_TransferToPlayerButton);
			Assert.Equal("Not in that raid", SocialScene.Asked());
			Assert.Empty(scene.Sent<C2M_ChangeMapToSelectPlayer>());

			// With the same party the warp is sent, its target is remembered, and the window
			// closes on the next frame.
			PlayerParams.Instance.m_Group.group_id = 77;
			SocialScene.Click(ann.m_TransferToPlayerButton);
			Assert.Equal(2, Assert.Single(scene.Sent<C2M_ChangeMapToSelectPlayer>()).player.login_id);
			Assert.Equal(2, PlayerParams.Instance.WarpToWho);
			Assert.Equal(4u, PlayerParams.Instance.WarpToWhere);
			scene.Frames(1);
			Assert.True(FriendListWnd.g_Instance == null);
			scene.NoExceptions();
		}

		[Fact]
		public void TheSocialButtonCountsTheUnreadMailUntilItIsRead()
		{
			using var scene = new SocialScene();
			MainScreenControll.g_Instance = null; // a main screen of an earlier scene is gone
			// One of the two mails is unread, so the button shows 1.
			var read = new DB_MAIL_DATA { UniqID = 2 };
			read.Read = true;
			scene.Server.HandleM2C_SelfData(new M2C_SelfData { login_id = 1, pName = "Me", MailData = new[] { new DB_MAIL_DATA { UniqID = 1 }, read },
				EqpsetList = new[] { DB_EQPSET_DATA.NewEqpset(DB_EQPSET_DATA.ACTUAL_EQPSET) } });
			scene.Frames(2);
			var screen = MainScreenControll.g_Instance;
			Assert.Equal((true, "1"), (screen.m_NewFriend.gameObject.activeSelf, screen.m_NewFriend.text));

			scene.Server.HandleM2C_ReadMail(new M2C_ReadMail { UniqID = 1 });
			Assert.False(screen.m_NewFriend.gameObject.activeSelf);
			scene.NoExceptions();
		}
	}
}
