/*
 * Fills the bag with 298 items, opens the gift box and answers its request with 24 gifts. It then
 * checks paging, the bag counter, picking and blocking, and the collect request. Gifts 101 to 122
 * alternate between items 2 and 1 and expire from 29 days (101) down to 8 days (122) ahead; 200
 * gives money after 40 days, and 201 has already expired.
 */
using System;
using System.Linq;
using TELRELIN.Data;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;
using Tests.Settings;
using UnityEngine;
using Xunit;

namespace Tests.QuestWindows
{
	/// <summary>
	/// The gift box: 20 gifts a page in order of expiry, start, item and id; expired gifts left out; once the picked
	/// item gifts would fill the bag, the other item gifts are blocked.
	/// </summary>
	[Collection("GameSettings")]
	public class GiftWndTests
	{
		/// <summary>
		/// Start and expiry are set around PlayerParams.ServerTime, and each gift holds a count of
		/// one.
		/// </summary>
		static DB_ACTIVITYAWARD_DATA Gift(long id, int expireDays, uint item = 0, uint money = 0)
		{
			var now = PlayerParams.ServerTime;
			return new DB_ACTIVITYAWARD_DATA { UniqID = id, Name = "gift" + id, Item = item, cItemCount = 1, Money = money,
				StartTime = now.AddDays(-1), ExpireTime = now.AddDays(expireDays) };
		}

		static GiftObj[] Shown(GiftWnd wnd)
		{
			return wnd.m_Table.GetComponentsInChildren<GiftObj>().OrderBy(g => g.name).ToArray();
		}

		[Fact]
		public void GiftsArePagedByExpiryAndTheBagLimitBlocksMoreItemGifts()
		{
			SettingXml.Load(("item", "<item><item id=\"1\" name=\"Potion\" atlas=\"Data/icon1/icon1\"/><item id=\"2\" name=\"Sword\" atlas=\"Data/icon1/icon1\"/></item>"));
			using (var scene = new WindowScene())
			{
				var bag = Enumerable.Range(1, 298).Select(i => new DB_ITEM_DATA { UniqID = i, ItemID = 1, nCount = 1 }).ToArray();
				PlayerParams.Instance.Items.LoadItem(bag);
				var gifts = Enumerable.Range(1, 22).Select(i => Gift(100 + i, 30 - i, item: (uint)(i % 2 + 1))).ToList();
				gifts.Add(Gift(200, 40, money: 500));
				gifts.Add(Gift(201, -1, item: 1));

				GiftWnd.Create();
				scene.Frames();
				Assert.Single(scene.Sent<C2M_GetGift>());
				scene.Receive(new M2C_GetGift { Gifts = gifts.ToArray() });
				scene.Frames();
				GiftWnd wnd = GiftWnd.g_Instance;

				// Page one holds the 20 soonest to expire, gift122 (8 days) down to gift103 (27
				// days); 23 gifts are left once 201 is dropped, so there are two pages.
				Assert.Equal(Enumerable.Range(0, 20).Select(i => "gift" + (122 - i)), Shown(wnd).Select(g => g.m_Title.text));
				Assert.Equal("1/2", wnd.m_PageNum.text);
				Assert.Equal("298/300", wnd.m_StorageCounter.text);
				Assert.False(wnd.m_LeftArrow.activeSelf);
				WindowScene.Click(wnd.m_RightArrow);
				scene.Frames();
				Assert.Equal(new[] { "gift102", "gift101", "gift200" }, Shown(wnd).Select(g => g.m_Title.text));
				Assert.Equal("2/2", wnd.m_PageNum.text);

				// a tap picks a gift; with two item gifts picked the bag would be full
				GiftObj[] page = Shown(wnd);
				foreach (GiftObj gift in page.Take(2))
				{
					UICamera.Notify(gift.gameObject, "OnPress", true);
					UICamera.Notify(gift.gameObject, "OnPress", false);
					scene.Frames(5);
				}
				Assert.True(page[0].m_Pointer.activeSelf);
				// Two of 24 gifts are picked; 24 is every gift received, the expired 201 included.
				Assert.Equal("2/24", wnd.m_GiftCounter.text);
				WindowScene.Click(wnd.m_LeftArrow);
				scene.Frames();
				// With gift102 and gift101 picked, 298 + 2 reaches the 300 slots, so every item
				// gift on page one is blocked.
				Assert.All(Shown(wnd), g => Assert.True(g.m_Blocker.activeSelf));
				WindowScene.Click(wnd.m_RightArrow);
				scene.Frames();
				Assert.False(Shown(wnd)[2].m_Blocker.activeSelf); // money needs no bag slot

				WindowScene.Click(wnd.gameObject.transform.Find("CollectSelect").gameObject);
				C2M_CollectAward collect = Assert.Single(scene.Sent<C2M_CollectAward>());
				// Only the two picked gifts are collected; the ids are sorted before comparing.
				Assert.Equal(new long[] { 101, 102 }, collect.AwardID.OrderBy(i => i));
			}
		}
	}
}
