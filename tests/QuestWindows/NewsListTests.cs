using System;
using System.Linq;
using TELRELIN.Data;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;
using UnityEngine;
using Xunit;

namespace Tests.QuestWindows
{
	/// <summary>
	/// The news: entries tagged as marquee go to the marquee (the ended ones nowhere), in id order; the news list
	/// shows the news in time that are neither reserved, pop-up, gacha nor captioned as marquee, placed by the
	/// order list when there is one; a news' detail acts on it (a map news asks the server to take the player there).
	/// </summary>
	[Collection("GameSettings")]
	public class NewsListTests
	{
		static DB_GOVERNMENT_DATA News(long id, string title, params byte[] tags)
		{
			var now = PlayerParams.ServerTime;
			return new DB_GOVERNMENT_DATA { id = id, title = title, lStartTime = now.AddDays(-1), lEndTime = now.AddDays(1),
				NewsTags = tags.Select(t => new DB_NEWS_TAG_DATA { id = t, sName = "tag" + t }).ToArray() };
		}

		[Fact]
		public void MarqueesAreSplitOffAndTheListKeepsTheNewsInTimeInTheOrderListsOrder()
		{
			using (var scene = new WindowScene())
			{
				byte marquee = (byte)eNewsTag.MARQUEE;
				var ended = News(140, "ended", marquee);
				// An ended marquee reaches neither the marquee nor the news list, which is why 140
				// is missing below.
				ended.lEndTime = PlayerParams.ServerTime.AddHours(-1);
				var later = News(240, "later");
				later.lStartTime = PlayerParams.ServerTime.AddDays(1);
				// The order news lists the ids to place, 200 then 210.
				var order = News(2, "order", DB_GOVERNMENT_DATA.ORDER_TAG);
				order.content_short = "200,210";
				var pop = News(220, "pop");
				pop.type = (byte)DB_GOVERNMENT_DATA.TYPE.POP;
				var gacha = News(230, "gacha");
				gacha.type = (byte)DB_GOVERNMENT_DATA.TYPE.GACHA;
				var news = new[] { News(1, "welcome"), order, News(150, "m2", marquee), ended, News(120, "m1", marquee),
					News(200, "B"), News(210, "A"), pop, gacha, later, News(260, "tagged", 5, marquee) };
				// This sets 200 ("B") to order 2 and 210 ("A") to order 1, the reverse of the
				// order list.
				news[5].order = 2;
				news[6].order = 1;

				new GameObject("News").AddComponent<NewsBannerManager>().LoadGovernment(news);

				PlayerParams player = PlayerParams.Instance;
				Assert.Equal(new long[] { 120, 150 }, player.m_MarqueeList.Select(g => g.id));
				// The news list still keeps pop, gacha, the not-yet-started 240 and 260. 260
				// carries the marquee tag after tag 5, yet it stays out of the marquee.
				Assert.Equal(new long[] { 1, 2, 200, 210, 220, 230, 240, 260 }, player.m_GovernmentList.Keys);

				NewsList.Create();
				scene.Frames(3);
				NewsCaption[] shown = NewsList.g_Instance.m_TableNews.GetComponentsInChildren<NewsPanel>()
					.OrderBy(p => p.name).Select(p => p.m_NewsCaption).ToArray();
				// Of the news in time, only 200 and 210 show, in the order list's order, even
				// though their order fields would reverse them.
				Assert.Equal(new[] { "B", "A" }, shown.Select(c => c.m_NewsTitle.text));
			}
		}

		[Fact]
		public void ANewsDetailsActionAsksForItsMapAndCloses()
		{
			using (var scene = new WindowScene())
			{
				var smith = News(300, "smith");
				// A "MAP" link makes the action a map request carrying this news' id.
				smith.pUrl = "MAP,1,3";
				smith.pActButton = "Go";
				new GameObject("News").AddComponent<NewsBannerManager>().LoadGovernment(new[] { smith });
				NewsList.Create();
				scene.Frames(3);

				WindowScene.Click(NewsList.g_Instance.m_TableNews.GetComponentInChildren<NewsPanel>().m_Background.gameObject);
				scene.Frames(2);
				Assert.Equal("Go", NewsDetail.g_Instance.m_NewsButtonName.text);
				WindowScene.Click(NewsDetail.g_Instance, "Action");
				scene.Frames(2);
				Assert.Equal(300, Assert.Single(scene.Sent<C2M_News_Act>()).lNewsId);
				// A destroyed Unity object only compares equal to null through its == operator, so
				// Assert.Null would not see it gone.
				Assert.True(NewsDetail.g_Instance == null);
			}
		}
	}
}
