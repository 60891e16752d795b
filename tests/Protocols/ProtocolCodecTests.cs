/*
 * Tests that protocols survive both their binary form, Pack read back by
 * ProtocolBase.ParseProtocolData, and their text form, ToString read back by the type's Load.
 * FeatLoad builds one shared message with nested records and counters, and AssertFeatLoad checks
 * each field of it. Both forms and the MultipleProtocol case are therefore held to one
 * expectation.
 */
using System;
using System.Linq;
using TELRELIN.Network;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;
using Xunit;

namespace Tests.Protocols
{
	public class ProtocolCodecTests
	{
		static M2C_FeatLoad FeatLoad()
		{
			return new M2C_FeatLoad
			{
				records = new[]
				{
					new DB_FEAT_RECORD
					{
						// The end time and a counter type greater than 2^32 check that 64-bit
						// fields are not cut short, and the value -1 checks that the sign is kept.
						uGroup = 7, lEndTime = 636500000000000000,
						Counters = new[] { new DB_FEAT_COUNTER(0xffff00000003UL) { Value = 42 }, new DB_FEAT_COUNTER(5) { Value = -1 } },
					},
					new DB_FEAT_RECORD { uGroup = 8 },
				},
			};
		}

		static void AssertFeatLoad(M2C_FeatLoad got)
		{
			Assert.Equal(new uint[] { 7, 8 }, got.records.Select(r => r.uGroup));
			Assert.Equal(636500000000000000, got.records[0].lEndTime);
			Assert.Equal(new[] { 0xffff00000003UL, 5UL }, got.records[0].Counters.Select(c => c.TypeIdx));
			Assert.Equal(new[] { 42L, -1L }, got.records[0].Counters.Select(c => c.Value));
			// Record 8 sets no counters, yet both forms must return an empty array for it, since
			// Assert.Empty fails on null.
			Assert.Empty(got.records[1].Counters);
		}

		[Fact]
		public void NestedStructuresAndArraysSurvivePackAndTextForm()
		{
			var featLoad = FeatLoad();
			AssertFeatLoad(Assert.IsType<M2C_FeatLoad>(ProtocolBase.ParseProtocolData(featLoad.Pack())));
			AssertFeatLoad(M2C_FeatLoad.Load(featLoad.ToString()));

			var counters = new M2C_FeatCounterUpdate { Counters = new[] { new A_FEAT_COUNTER(3, 99, new DB_FEAT_COUNTER(12) { Value = 4 }) } };
			foreach (var got in new[] { (M2C_FeatCounterUpdate)ProtocolBase.ParseProtocolData(counters.Pack()), M2C_FeatCounterUpdate.Load(counters.ToString()) })
			{
				var counter = Assert.Single(got.Counters);
				Assert.Equal(3u, counter.uGroup);
				Assert.Equal(99, counter.lEndTime);
				Assert.Equal(12UL, counter.Counter.TypeIdx);
				Assert.Equal(4, counter.Counter.Value);
			}

			// A UniqID past 32 bits, flags and a custom string; the item's own ToString then
			// compares the whole item through its text.
			var items = new M2C_Items { items = new[] { new DB_ITEM_DATA { UniqID = 1234567890123, ItemID = 1001, nCount = 3, nFlag = 65, cRank = 2, pCustom = "pet" } } };
			foreach (var got in new[] { (M2C_Items)ProtocolBase.ParseProtocolData(items.Pack()), M2C_Items.Load(items.ToString()) })
			{
				var item = Assert.Single(got.items);
				Assert.Equal(items.items[0].ToString(), item.ToString());
				Assert.Equal("pet", item.pCustom);
				Assert.Equal(65, item.nFlag);
			}
		}

		[Fact]
		public void MultipleProtocolSplitsIntoItsTypedParts()
		{
			var multiple = new MultipleProtocol();
			multiple.Add(new C2M_UseItem { item = 11, Target = 22 });
			multiple.Add(FeatLoad());

			var parsed = Assert.IsType<MultipleProtocol>(ProtocolBase.ParseProtocolData(multiple.Pack()));
			// Parts come back in the order they were added, each as its own type.
			var parts = parsed.SplitProtocols().ToArray();

			Assert.Equal(2, parts.Length);
			var use = Assert.IsType<C2M_UseItem>(parts[0]);
			Assert.Equal(11, use.item);
			Assert.Equal(22, use.Target);
			AssertFeatLoad(Assert.IsType<M2C_FeatLoad>(parts[1]));
		}

		[Fact]
		public void UnknownProtocolIdParsesToNull()
		{
			// Four bytes read as an id under which no protocol is registered yield null, not an
			// exception.
			Assert.Null(ProtocolBase.ParseProtocolData(BitConverter.GetBytes(0xdeadbeefu)));
			// structures travel inside protocols only: their ids are not dispatched
			Assert.Null(ProtocolBase.ParseProtocolData(new DB_ITEM_DATA().Pack()));
		}
	}
}
