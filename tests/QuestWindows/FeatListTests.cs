/*
 * Builds five one-time kill feats in the fixed tab, loads the player's records for them, refreshes
 * the feat manager and checks the order of the tab's list and of its finished list. Feats 601 and
 * 602 share group 601, so one record's counters serve both, and feats 621 and 631 belong to events
 * that ended a day ago.
 */
using System;
using System.Linq;
using TELRELIN.Data;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.Structure;
using Tests.Settings;
using Xunit;

namespace Tests.QuestWindows
{
	/// <summary>
	/// What the feat window lists in a tab: finished feats first, then by end time and id; a finished feat
	/// of an ended event stays three days so that it can still be claimed.
	/// </summary>
	[Collection("GameSettings")]
	public class FeatListTests
	{
		[Fact]
		public void FinishedFeatsComeFirstAndAnEndedEventKeepsOnlyItsFinishedFeats()
		{
			var now = DateTime.Now;
			// Every feat starts 20 days back in param1 and ends endDays from now in param2, the
			// same offset its record's lEndTime gets below.
			string Feat(uint id, uint group, int endDays) =>
				$"<feat id=\"{id}\" group_id=\"{group}\" tab=\"{(int)_FEAT_.UI_TAB.FIXED}\" type=\"{(int)_FEAT_.CONT_TYPE.ONCE}\" param1=\"{now.AddDays(-20):yyyy/MM/dd HH:mm:ss}\" param2=\"{now.AddDays(endDays):yyyy/MM/dd HH:mm:ss}\"/>";
			string Kill(uint feat, int need, uint mob) =>
				$"<featstep feat_id=\"{feat}\" type=\"{(int)_FEAT_STEP_.TYPE.MOB_KILL}\" param1=\"{need}\" param2=\"{mob}\"/>";
			SettingXml.Load(
				("feat", "<feat>" + Feat(601, 601, 10) + Feat(602, 601, 10) + Feat(611, 611, 5) + Feat(621, 621, -1) + Feat(631, 631, -1) + "</feat>"),
				("featstep", "<featstep>" + Kill(601, 5, 1) + Kill(602, 1, 2) + Kill(611, 1, 3) + Kill(621, 1, 4) + Kill(631, 1, 5) + "</featstep>"));
			DB_FEAT_COUNTER Kills(uint feat, long value) =>
				new DB_FEAT_COUNTER(_FEAT_STEP_.GetFeatStep(feat, 0).CounterKey()) { Value = value };
			var player = new PlayerParams();
			player.FeatManager.FeatLoad(new[]
			{
				new DB_FEAT_RECORD { uGroup = 601, lEndTime = now.AddDays(10).Ticks, Counters = new[] { Kills(601, 2), Kills(602, 1) } },
				new DB_FEAT_RECORD { uGroup = 611, lEndTime = now.AddDays(5).Ticks },
				new DB_FEAT_RECORD { uGroup = 621, lEndTime = now.AddDays(-1).Ticks, Counters = new[] { Kills(621, 1) } },
				new DB_FEAT_RECORD { uGroup = 631, lEndTime = now.AddDays(-1).Ticks },
			});

			player.FeatManager.RefreshBegin();
			player.FeatManager.RefreshEnd(null);

			// Trace: 621 (1 of 1) and 602 (1 of 1) are finished and lead, 621 first as it ends
			// earlier; then 611 (ends in 5 days) before 601 (2 of 5, ends in 10); 631 ended
			// unfinished and is gone.
			Assert.Equal(new uint[] { 621, 602, 611, 601 }, player.FeatManager.GetFeatList(_FEAT_.UI_TAB.FIXED).All.Select(u => u.Feat.id));
			Assert.Equal(new uint[] { 621, 602 }, player.FeatManager.GetFeatFinishList(_FEAT_.UI_TAB.FIXED).Select(u => u.Feat.id));
			// Every feat here sits in the fixed tab, so the daily tab has nothing to claim.
			Assert.Empty(player.FeatManager.GetFeatFinishList(_FEAT_.UI_TAB.DAILY));
		}
	}
}
