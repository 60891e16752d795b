/*
 * Loads four one-time kill feats spread over the fixed, daily and event tabs, gives the player
 * kill counts for them and opens the feat window. It then checks the tab tips, the rows of the
 * fixed tab and what claim all sends. Feats 701 (5 of 5) and 721 (1 of 1) are finished, while 702
 * (1 of 3) and 711 (1 of 2) are not.
 */
using System;
using System.Linq;
using TELRELIN.Data;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;
using Tests.Settings;
using Xunit;

namespace Tests.QuestWindows
{
	/// <summary>
	/// The feat window: its tabs carry a tip while they hold a finished feat, the rows show value over need,
	/// and "claim all" claims every finished feat of the tab shown.
	/// </summary>
	[Collection("GameSettings")]
	public class FeatWndTests
	{
		[Fact]
		public void TabsTipTheirFinishedFeatsAndClaimAllClaimsThoseOfTheTab()
		{
			var now = DateTime.Now;
			string Feat(uint id, _FEAT_.UI_TAB tab) =>
				$"<feat id=\"{id}\" group_id=\"{id}\" tab=\"{(int)tab}\" type=\"{(int)_FEAT_.CONT_TYPE.ONCE}\" param1=\"{now.AddDays(-1):yyyy/MM/dd HH:mm:ss}\" param2=\"{now.AddDays(5):yyyy/MM/dd HH:mm:ss}\"/>";
			string Kill(uint feat, int need) =>
				$"<featstep feat_id=\"{feat}\" name=\"step{feat}\" type=\"{(int)_FEAT_STEP_.TYPE.MOB_KILL}\" param1=\"{need}\" param2=\"{feat}\"/>";
			SettingXml.Load(("item", "<item/>"),
				("feat", "<feat>" + Feat(701, _FEAT_.UI_TAB.FIXED) + Feat(702, _FEAT_.UI_TAB.FIXED) + Feat(711, _FEAT_.UI_TAB.DAILY) + Feat(721, _FEAT_.UI_TAB.EVENT) + "</feat>"),
				("featstep", "<featstep>" + Kill(701, 5) + Kill(702, 3) + Kill(711, 2) + Kill(721, 1) + "</featstep>"));
			using (var scene = new WindowScene())
			{
				// Feat ids double as group ids here, so the record of group g keys its counter by
				// the first step of feat g.
				DB_FEAT_RECORD Record(uint group, long kills) => new DB_FEAT_RECORD { uGroup = group, lEndTime = now.AddDays(5).Ticks,
					Counters = new[] { new DB_FEAT_COUNTER(_FEAT_STEP_.GetFeatStep(group, 0).CounterKey()) { Value = kills } } };
				PlayerParams.Instance.FeatManager.FeatLoad(new[] { Record(701, 5), Record(702, 1), Record(711, 1), Record(721, 1) });

				FeatWnd.Create();
				scene.Frames(3);
				FeatWnd wnd = FeatWnd.g_Instance;

				Assert.Equal(new[] { true, false, true, false },
					new[] { wnd.m_FixedTip, wnd.m_DailyTip, wnd.m_EventTip, wnd.m_TimeTip }.Select(t => t.gameObject.activeSelf));
				// Only the two fixed-tab rows are found, so the window opens on that tab; rows are
				// compared in name order.
				Assert.Equal(new[] { "5/5", "1/3" }, wnd.m_DataFeatList.GetComponentsInChildren<FeatPanel>()
					.OrderBy(p => p.name).Select(p => p.m_FeatCount.text));

				WindowScene.Click(wnd.transform.Find("AllClaim").gameObject);
				C2M_FeatsClaim claim = Assert.Single(scene.Sent<C2M_FeatsClaim>());
				// Only 701's step is claimed: 721 is finished too but sits in the event tab, which
				// is not shown.
				Assert.Equal(new[] { _FEAT_STEP_.GetFeatStep(701, 0).id }, claim.feats.Select(f => f.featstep_id));
			}
		}
	}
}
