/*
 * Feeds the client's managers (items, friends, guild, buffs, activity log, chat, feats and the map
 * login) server messages built in memory, then checks the state they keep. Several tests first
 * replace the "item" setting table so that item IDs 1 and 2 resolve to a Water and a Sword entry,
 * and any other ID, such as 99, has no entry. The class is in the "GameSettings" collection, so
 * xunit does not run it in parallel with other classes that load the same global setting tables.
 * The last test sends M2C_SelfData through Pack and ParseProtocolData before loading it, so only
 * what survives the wire format reaches the player.
 */
using System;
using System.Linq;
using TELRELIN.Data;
using TELRELIN.Game.Client;
using TELRELIN.Game.ItemSystem;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;
using Tests.Settings;
using Xunit;

namespace Tests.Core
{
	/// <summary>
	/// The rules the client's managers keep as the server's messages come in.
	/// </summary>
	[Collection("GameSettings")]
	public class ClientManagerTests
	{
		/// <summary>
		/// Sets only the unique ID, the item ID and the count, and leaves every other field at its
		/// default.
		/// </summary>
		static DB_ITEM_DATA Item(long uid, uint itemId, int count)
		{
			return new DB_ITEM_DATA { UniqID = uid, ItemID = itemId, nCount = count };
		}

		static void LoadItems()
		{
			// Replaces the whole "item" table, so every item test starts from the same two rows
			// whatever an earlier test loaded.
			SettingXml.Load(("item",
				"<item>" +
				$"<item id=\"1\" type=\"{(int)ItemType.Water}\"/>" +
				$"<item id=\"2\" type=\"{(int)ItemType.Sword}\"/>" +
				"</item>"));
		}

		[Fact]
		public void ItemsFromTheServerReplaceTheBagDroppingEmptyAndUnknownOnes()
		{
			LoadItems();
			var items = new ItemManager();
			items.LoadItem(new[] { Item(10, 1, 5), Item(11, 2, 1), Item(12, 1, 1) });

			// The bag starts as 10, 11 and 12. Item 10 takes the new count 7, item 12 arrives with
			// count 0 and is dropped, item 13 names the unknown item 99 and is dropped, and item
			// 14 is added. Item 11 is not in the message and stays, which gives 10, 11 and 14.
			items.Receive(new M2C_Items { items = new[] { Item(10, 1, 7), Item(12, 1, 0), Item(13, 99, 1), Item(14, 1, 2) } });
			Assert.Equal(new long[] { 10, 11, 14 }, items.BagItems.Select(i => i.UniqID).OrderBy(i => i));
			Assert.Equal(7, items.GetItemByUniqueID(10).nCount);

			// Item 11 is removed by name, item 10 leaves because its update brings count 0, and
			// item 15 is added, which leaves 14 and 15.
			items.Receive(new M2C_ItemsRemoveUpdate { ItemsRemoved = new long[] { 11 }, ItemsUpdated = new[] { Item(10, 1, 0), Item(15, 2, 1) } });
			Assert.Equal(new long[] { 14, 15 }, items.BagItems.Select(i => i.UniqID).OrderBy(i => i));

			// The sell message lists unique IDs, and each listed item leaves the bag.
			items.Receive(new M2C_SellItem { item = new long[] { 14 } });
			Assert.Equal(new long[] { 15 }, items.BagItems.Select(i => i.UniqID));
		}

		[Fact]
		public void MergeRemovesTheEquipmentUsedAndEmptyStacksAndKeepsTheMergedItem()
		{
			LoadItems();
			var items = new ItemManager();
			items.LoadItem(new[] { Item(20, 2, 1), Item(21, 1, 3), Item(22, 1, 0), Item(23, 2, 1) });

			// Trace: 20 is the equipment used and leaves, 22 is an empty stack and leaves, 21 is a
			// Water stack of 3 and stays although listed, 99 is not in the bag and is ignored, and
			// 23 is the merged item and is kept.
			items.Receive(new M2C_ItemMerge { isSuccess = true, DeleterItems = new long[] { 20, 21, 22, 99 }, MergeItem = Item(23, 2, 1) });

			Assert.Equal(new long[] { 21, 23 }, items.BagItems.Select(i => i.UniqID).OrderBy(i => i));
		}

		[Fact]
		public void FriendListLoadsWithItsTrackTargetAndBlackListsAndAnEmptyOneClearsThem()
		{
			var friends = new FriendManager();
			// The track, target and black lists hold login IDs: 5 is tracked, 6 is targeted and 9
			// is blacklisted.
			friends.LoadFriend(new M2C_RequestFriend
			{
				Friends = new[] { new DB_CLIENT_DATA { login_id = 5 }, new DB_CLIENT_DATA { login_id = 6 } },
				TrackID = new long[] { 5 },
				TargetID = new long[] { 6 },
				BlackListID = new long[] { 9 },
			});
			Assert.Equal(2, friends.FriendCount);
			Assert.Equal(new long[] { 5 }, friends.TrackFriendIDs);
			Assert.Equal(new long[] { 6 }, friends.TargetFriendIDs);
			Assert.Equal(new long[] { 9 }, friends.BlackListIDs);

			// A load with no friends clears all four lists, the black list included, even though
			// this message still carries ID 9.
			friends.LoadFriend(new M2C_RequestFriend { BlackListID = new long[] { 9 } });
			Assert.Equal(0, friends.FriendCount);
			Assert.Empty(friends.TrackFriendIDs);
			Assert.Empty(friends.TargetFriendIDs);
			Assert.Empty(friends.BlackListIDs);
		}

		[Fact]
		public void GuildMasterIsThePlayerWhoseLoginIdTheGuildNames()
		{
			// A player with no guild set up is not a guild master.
			var player = new PlayerParams { m_lLoginID = 7 };
			Assert.False(player.Guilds.IsGuildMaster());

			// The player's login ID 7 matches the guild's lMasterId, so the check turns true.
			player.Guilds.GuildSetup(new DB_GUILD_DATA { lUniqueID = 3, pName = "Guild", lMasterId = 7 });
			Assert.True(player.Guilds.IsGuildMaster());
			Assert.Equal(3, player.GuildID);

			// A setup whose name is empty leaves the check as it was. It is still true although
			// this guild's master is 8.
			player.Guilds.GuildSetup(new DB_GUILD_DATA { lUniqueID = 4, pName = string.Empty, lMasterId = 8 });
			Assert.True(player.Guilds.IsGuildMaster());

			// A named guild whose master is 8 replaces the earlier one, and the check turns false
			// for login ID 7.
			player.Guilds.GuildSetup(new DB_GUILD_DATA { lUniqueID = 4, pName = "Other", lMasterId = 8 });
			Assert.False(player.Guilds.IsGuildMaster());
		}

		[Fact]
		public void BuffsAreKeptOnlyForThePlayerHimself()
		{
			var player = new PlayerParams { m_lLoginID = 7 };
			player.Buffs.Load(new[] { new DB_BUFF_DATA { buff = 1 } });

			// Targets and Buffs are parallel arrays. Buffs 2 and 4 go to target 7, the player
			// himself, and are kept next to the loaded buff 1. Buff 3 goes to target 8 and is
			// ignored.
			player.Buffs.Receive(new M2C_UpdateBuffs
			{
				Targets = new long[] { 7, 8, 7 },
				Buffs = new[] { new DB_BUFF_DATA { buff = 2 }, new DB_BUFF_DATA { buff = 3 }, new DB_BUFF_DATA { buff = 4 } },
			});
			Assert.Equal(new uint[] { 1, 2, 4 }, player.Buffs.Datas.Select(b => b.buff).OrderBy(b => b));

			// A removal aimed at target 8 leaves buff 1 in place. Only the removal for the
			// player's own ID takes buff 2 away.
			player.Buffs.Receive(new M2C_RemoveBuff { target = 8, buffs = new uint[] { 1 } });
			player.Buffs.Receive(new M2C_RemoveBuff { target = 7, buffs = new uint[] { 2 } });
			Assert.Equal(new uint[] { 1, 4 }, player.Buffs.Datas.Select(b => b.buff).OrderBy(b => b));
			// CanCost is true for buff 4, which is held, and false for buff 2, which was just
			// removed.
			Assert.True(player.Buffs.CanCost(4));
			Assert.False(player.Buffs.CanCost(2));
		}

		[Fact]
		public void ActivityLogKeepsTheBestScoreOfEachBattle()
		{
			var activities = new ActivityManager();
			// Battle 2 arrives twice, with scores 3 and 5, and only 5 is kept. Battle 3 keeps its
			// single score of 1.
			activities.LoadActivityLogData(new[]
			{
				new DB_ACTIVITYLOG_DATA { ActivityID = 1, nBattleID = 2, cScore = 3 },
				new DB_ACTIVITYLOG_DATA { ActivityID = 1, nBattleID = 2, cScore = 5 },
				new DB_ACTIVITYLOG_DATA { ActivityID = 1, nBattleID = 3, cScore = 1 },
			});
			// A later load with a lower score (4) for battle 2 does not replace the 5.
			activities.LoadActivityLogData(new[] { new DB_ACTIVITYLOG_DATA { ActivityID = 1, nBattleID = 2, cScore = 4 } });

			Assert.Equal(new byte[] { 5, 1 }, activities.m_ActivityLogList.Values.Select(l => l.cScore));
		}

		[Fact]
		public void PrivateChatNeedsATargetThatIsOnlineAndNotThePlayer()
		{
			var player = new PlayerParams { m_lLoginID = 7 };
			var now = DateTime.Now;

			// Offline means the last logout is later than the last login. The online target logged
			// in after its last logout.
			var offline = new DB_CLIENT_DATA { login_id = 8, LastLoginTime = now.AddHours(-2), LastLogoutTime = now.AddHours(-1) };
			// This target's login ID equals the player's 7, so the self check applies even with no
			// logout time.
			var self = new DB_CLIENT_DATA { login_id = 7, LastLoginTime = now };
			var online = new DB_CLIENT_DATA { login_id = 9, LastLoginTime = now, LastLogoutTime = now.AddHours(-1) };

			Assert.Equal(ChatManager.PrivateTargetIs.FAILED_OFFLINE, player.Chats.CheckPrivateTarget(offline));
			Assert.Equal(ChatManager.PrivateTargetIs.FAILED_SELF, player.Chats.CheckPrivateTarget(self));
			Assert.Equal(ChatManager.PrivateTargetIs.OK, player.Chats.CheckPrivateTarget(online));
			// This maps the offline result to a string-table ID.
			Assert.Equal(1070u, player.Chats.ErrorStringID(ChatManager.PrivateTargetIs.FAILED_OFFLINE));
		}

		[Fact]
		public void FeatRefreshAsksForAliveGroupsWithoutRecordAndDropsRecordsExpiredOrUnfinished()
		{
			// Builds one feat row whose group_id equals its id, with its start and end as param1
			// and param2 in the table's date format.
			string Once(uint id, DateTime start, DateTime end) =>
				$"<feat id=\"{id}\" group_id=\"{id}\" tab=\"1\" type=\"3\" param1=\"{start:yyyy/MM/dd HH:mm:ss}\" param2=\"{end:yyyy/MM/dd HH:mm:ss}\"/>";
			var now = DateTime.Now;
			SettingXml.Load(("feat", "<feat>" +
				Once(10, now.AddDays(-10), now.AddDays(10)) +
				Once(20, now.AddDays(-10), now.AddDays(10)) +
				Once(30, now.AddDays(-20), now.AddDays(-5)) +
				Once(40, now.AddDays(-20), now.AddDays(-1)) +
				"</feat>"));
			// Feat records store their end as DateTime ticks.
			long End(DateTime t) => t.Ticks;
			var player = new PlayerParams();
			player.FeatManager.FeatLoad(new[]
			{
				new DB_FEAT_RECORD { uGroup = 20, lEndTime = End(now.AddDays(10)) },
				new DB_FEAT_RECORD { uGroup = 30, lEndTime = End(now.AddDays(-5)) },
				new DB_FEAT_RECORD { uGroup = 40, lEndTime = End(now.AddDays(-1)) },
			});

			// Group 10 is alive and has no record, so it is asked for. Group 20 is alive and has a
			// record, so nothing is sent for it. Groups 30 and 40 have ended and their records
			// come back as invalid, identified by end time.
			C2M_FeatRefresh refresh = player.FeatManager.RefreshBegin();

			Assert.Equal(new uint[] { 10 }, refresh.AddedGroups);
			Assert.Equal(new[] { End(now.AddDays(-5)), End(now.AddDays(-1)) }, refresh.InvalidRecords.OrderBy(e => e));
		}

		[Fact]
		public void SelfDataOfTheMapLoginFillsThePlayer()
		{
			LoadItems();
			var wallet = new DB_POINT_DATA();
			wallet.Set(500, 120);
			var mail = new DB_MAIL_DATA { UniqID = 3 };
			var sent = new M2C_SelfData
			{
				login_id = 7, pName = "Hime", pMessage = "Hi", pInviteId = "H7", uFlag = (uint)TELRELIN.Game.CharacterFlag.CompleteTutorial,
				wallets = new[] { wallet }, ResourcesData = new M2C_Resources { money = 900 },
				MailData = new[] { mail }, Items = new[] { Item(10, 1, 2) },
				JobList = new[] { new DB_JOB_DATA { uType = 4, cLevel = 6 } }, uJob = 4,
				StageVisited = new uint[] { 11, 12 }, MobRecord = new[] { new DB_MOB_RECORD { uGroup = 5, KillCount = 9 } },
			};
			// The message is packed and parsed again, so LoadSelfData reads the deserialized copy
			// rather than the object built above.
			var data = (M2C_SelfData)TELRELIN.Network.ProtocolBase.ParseProtocolData(sent.Pack());

			var player = new PlayerParams();
			player.LoadSelfData(data);

			Assert.True(player.SelfDataReady);
			// Money comes from ResourcesData (900). The wallet set from 500 and 120 adds up to a
			// total of 380.
			Assert.Equal((7L, "Hime", 900L, 380L), (player.LoginID, player.m_pName, player.m_lMoney, player.m_PointManager.GetTotalPoint()));
			Assert.True(TELRELIN.Game.CharacterFlagHelper.HasFlag(player, TELRELIN.Game.CharacterFlag.CompleteTutorial));
			Assert.Equal(new long[] { 3 }, player.m_Mails.Keys);
			Assert.Equal(2, player.Items.GetItemByUniqueID(10).nCount);
			// The current job level is read from the JobList entry whose uType equals uJob (4),
			// which gives level 6.
			Assert.Equal((byte)6, player.Jobs.CurrentJobLevel);
			Assert.Equal(new uint[] { 11, 12 }, player.StageVisited.OrderBy(s => s));
			Assert.Equal(9, player.m_MobRecord[5].KillCount);
		}
	}
}
