/*
 * Checks how records pack several values into one field: a quest's report count together with its
 * update day, an item's ID together with its rank, and news text as gzip data in Base64. It also
 * checks that created items get distinct unique IDs.
 */
using System;
using System.IO;
using TELRELIN.Game;
using TELRELIN.Game.ItemSystem;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.Structure;
using Tests.Settings;
using Xunit;

namespace Tests.GameLogic
{
	[Collection("GameSettings")]
	public class RecordLayoutTests
	{
		[Fact]
		public void QuestReportCountsShareTheirWordWithTheDayAndResetDaily()
		{
			SettingXml.Load(("quest", string.Format(
				"<quest><quest id=\"1\" is_report_count=\"1\" report_count_reset=\"{0}\"/><quest id=\"2\" is_report_count=\"1\" report_count_reset=\"{1}\"/></quest>",
				(int)_QUEST_.ResetReportCount.Daily, (int)_QUEST_.ResetReportCount.Never)));
			var today = DateTime.Today;

			var daily = new DB_QUEST_DATA { questId = 1 };
			daily.ReportCount = 3;
			daily.ReportCountUpdateTime = today.AddDays(-1);
			Assert.Equal(3, daily.ReportCount);
			// The count and its update day share one long: the day count from a fixed start sits
			// above bit 32, and the count (3) fills the low 32 bits.
			Assert.Equal((long)(today.AddDays(-1) - new DateTime(2017, 1, 1)).TotalDays << 32 | 3, daily.attrib[(int)DB_QUEST_DATA.ATTRIB_TYPE.REPORT_COUNT]);

			// A daily quest last updated yesterday resets to 0 and moves its update day to today.
			// A second reset on the same day keeps the new count of 1.
			daily.ReportCountReset(today, new DB_ACTIVITY_DATA[0]);
			Assert.Equal(0, daily.ReportCount);
			Assert.Equal(today, daily.ReportCountUpdateTime);
			daily.ReportCount = 1;
			daily.ReportCountReset(today, new DB_ACTIVITY_DATA[0]);
			Assert.Equal(1, daily.ReportCount);

			var never = new DB_QUEST_DATA { questId = 2 };
			never.ReportCount = 5;
			// A quest that never resets keeps its count of 5 three days later.
			never.ReportCountResetCore(today.AddDays(3));
			Assert.Equal(5, never.ReportCount);
		}

		[Fact]
		public void CreatedItemsGetUniqueIdsAndItemKeysPackTheRank()
		{
			SettingXml.Load(("item", "<item><item id=\"1001\" type=\"1\"/></item>"));
			// Each created item gets its own unique ID, count 1, the given owner and the given
			// rank.
			var first = DB_ITEM_DATA.CreateItem(1001, 9, ItemRank.SR);
			var second = DB_ITEM_DATA.CreateItem(1001, 9, ItemRank.SR);

			Assert.NotEqual(first.UniqID, second.UniqID);
			Assert.Equal(1, first.nCount);
			Assert.Equal(9, first.PlayerID);
			Assert.Equal(ItemRank.SR, first.Rank);
			// Item 1002 has no row in the table, so creation returns null.
			Assert.Null(DB_ITEM_DATA.CreateItem(1002, 9));

			// The rank sits above bit 32 and the item ID fills the low 32 bits. Convert with a
			// single argument unpacks the key into an ItemRankData again.
			var key = ItemUtility.Convert(1001, (byte)ItemRank.SR);
			Assert.Equal(((ulong)ItemRank.SR << 32) | 1001, key);
			Assert.Equal(new ItemRankData(1001, (byte)ItemRank.SR), ItemUtility.Convert(key));
		}

		[Fact]
		public void NewsTextIsGzippedUtf16InBase64()
		{
			var packed = GovernmentEncoder.Compress("公告: maintenance 10:00");
			var bytes = Convert.FromBase64String(packed);
			// 0x1f 0x8b are the gzip magic bytes, so the decoded Base64 must start with a gzip
			// stream.
			Assert.Equal(new byte[] { 0x1f, 0x8b }, new[] { bytes[0], bytes[1] });
			Assert.Equal("公告: maintenance 10:00", GovernmentEncoder.Decompress(packed));
		}
	}
}
