/*
 * Checks PointManager's payment order across the iOS, Android and free wallets, the bit layout of
 * feat counter keys, and how FeatManagerBase writes counter updates into its records.
 */
using System.Collections.Generic;
using TELRELIN.Game;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.Structure;
using Xunit;

namespace Tests.GameLogic
{
	public class WalletAndFeatTests
	{
		/// <summary>
		/// Fills the two paid wallets and the free one.
		/// </summary>
		static PointManager Wallets(long ios, long android, long free)
		{
			var points = new PointManager();
			points.PointsAdd(ios, WalletType.Ios);
			points.PointsAdd(android, WalletType.Android);
			points.AddFreePoints(free);
			return points;
		}

		[Fact]
		public void PointsArePaidFromIosThenAndroidThenFree()
		{
			var points = Wallets(30, 50, 100);
			// With paid points present, this is not a first billing. A player with only free
			// points is (see the end of the test).
			Assert.False(points.IsFirstBilling());

			// Trace for 100: iOS gives 30, Android gives 50 and free gives 20, which leaves 0, 0
			// and 80. The result lists the wallets in that order.
			var paid = points.PointsUse(100, false);
			Assert.Equal(new[] { WalletType.Ios, WalletType.Android, WalletType.Free }, paid.Keys);
			Assert.Equal(new[] { 30L, 50L, 20L }, paid.Values);
			Assert.Equal(new[] { 0L, 0L, 80L }, new[] { points.PointsGet(WalletType.Ios), points.PointsGet(WalletType.Android), points.GetFreePoint() });
			Assert.True(points.IsFirstUsingPts);

			// paid-only purchases skip the free wallet, and an unaffordable one takes nothing
			points = Wallets(30, 50, 100);
			// A paid-only cost of 81 exceeds the 80 paid points, so nothing is taken and the total
			// stays at 180.
			Assert.Empty(points.PointsUse(81, true));
			Assert.Equal(180, points.GetTotalPoint());
			// A paid-only cost of 60 takes 30 from iOS and 30 from Android, which leaves Android
			// at 20 and free untouched.
			paid = points.PointsUse(60, true);
			Assert.Equal(new[] { 30L, 30L }, paid.Values);
			Assert.Equal(new[] { 0L, 20L, 100L }, new[] { points.PointsGet(WalletType.Ios), points.PointsGet(WalletType.Android), points.GetFreePoint() });
			Assert.Equal(10L, points.PointsUse(10, true)[WalletType.Android]);
			Assert.False(points.IsFirstUsingPts);

			Assert.True(Wallets(0, 0, 100).IsFirstBilling());
		}

		[Fact]
		public void FeatCounterKeysPackTheStepTypeAndItsParameters()
		{
			// A progress key puts 0xffff in bits 32 to 47 and the ID in the low bits.
			Assert.Equal(0xffff00000000UL | 1234, FEAT.CounterKeyProgress(1234));
			Assert.Equal((ulong)_FEAT_STEP_.TYPE.LOGIN_SUM, FEAT.CounterKey(_FEAT_STEP_.TYPE.LOGIN_SUM));

			var mobKill = new FeatCounterKeyParam { Type = _FEAT_STEP_.TYPE.MOB_KILL, MobId = 0xabcdef, StageId = 0x12345, Race = 0x6 };
			// A mob-kill key holds the type from bit 48, the mob ID from bit 24, the stage from
			// bit 4 and the race in the low 4 bits.
			Assert.Equal(((ulong)_FEAT_STEP_.TYPE.MOB_KILL << 48) | (0xabcdefUL << 24) | (0x12345UL << 4) | 0x6, FEAT.CounterKey(mobKill));

			var merge = new FeatCounterKeyParam { Type = _FEAT_STEP_.TYPE.EQP_MERGE_ELEMENT, MergeElement = 1, EquipRank = 2, EquipType = 3, EquipLV = 0x104 };
			// A merge key holds the type from bit 32 and one byte each for element, rank, equip
			// type and level. EquipLV 0x104 contributes only its low byte, 0x04.
			Assert.Equal(((ulong)_FEAT_STEP_.TYPE.EQP_MERGE_ELEMENT << 32) | 0x01020304UL, FEAT.CounterKey(merge));
		}

		class Feats : FeatManagerBase
		{
			public Feats() : base(null) { }
		}

		[Fact]
		public void FeatCounterUpdateWritesTheRecordsCountersAndListsTheNewOnes()
		{
			var feats = new Feats();
			// Two records share group 1 and differ by end time. Only the one ending at 100 holds a
			// counter (7, value 1).
			feats.FeatLoad(new[]
			{
				new DB_FEAT_RECORD { uGroup = 1, lEndTime = 100, Counters = new[] { new DB_FEAT_COUNTER(7) { Value = 1 } } },
				new DB_FEAT_RECORD { uGroup = 1, lEndTime = 200 },
			});

			var added = new List<A_FEAT_COUNTER>();
			// Counter 7 in record (100, 1) is overwritten with 5. Counter 8 is new in record (200,
			// 1), is set to 9 and is reported in added. Group 2 has no record, so its update is
			// dropped and not reported.
			feats.FeatCounterUpdate(new[]
			{
				new A_FEAT_COUNTER(1, 100, new DB_FEAT_COUNTER(7) { Value = 5 }),
				new A_FEAT_COUNTER(1, 200, new DB_FEAT_COUNTER(8) { Value = 9 }),
				new A_FEAT_COUNTER(2, 100, new DB_FEAT_COUNTER(7) { Value = 3 }),
			}, added);

			long value;
			Assert.True(feats.FindRecord(100, 1).TryFindValue(7, out value));
			Assert.Equal(5, value);
			Assert.True(feats.FindRecord(200, 1).TryFindValue(8, out value));
			Assert.Equal(9, value);
			Assert.Null(feats.FindRecord(100, 2));
			var newOne = Assert.Single(added);
			Assert.Equal(200, newOne.lEndTime);
			Assert.Equal(8UL, newOne.Counter.TypeIdx);
			// After the update, record (100, 1) still holds only counter 7 when converted with
			// ToDB.
			Assert.Equal(new[] { 7UL }, System.Linq.Enumerable.Select(feats.FindRecord(100, 1).ToDB().Counters, c => c.TypeIdx));
		}
	}
}
