using System;
using TELRELIN.Data;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;
using Tests.Settings;
using Xunit;

namespace Tests.Shop
{
	/// <summary>
	/// The price the shop windows show and ask for n draws or items (PlayerParams.SumShopDiscountsPrice):
	/// the discount of a shop applies to its first buys in total or of the day, counted from the records the
	/// server sends with M2C_BuyShopItem.
	/// </summary>
	[Collection("GameSettings")]
	public class ShopPriceTests
	{
		/// <summary>
		/// Every shop is paid in shop points at price each. rate, times and resetHhmm fill the
		/// discount params: rate 500 on a price of 100 gives 50, and resetHhmm 500 is the 05:00
		/// daily reset.
		/// </summary>
		static string Shop(uint id, ShopDiscount discount, int price, int rate = 0, int times = 0, int resetHhmm = 0)
		{
			return $"<shop id=\"{id}\" paid=\"{(int)ShopPaid.ShopPoint}\" paid_param1=\"0\" paid_param2=\"{price}\" discount=\"{(int)discount}\" discount_param1=\"{rate}\" discount_param2=\"{times}\" discount_param3=\"{resetHhmm}\"/>";
		}

		[Fact]
		public void DiscountCoversTheFirstBuysInTotalOrOfTheDay()
		{
			SettingXml.Load(("shop", "<shop>"
				+ Shop(10, ShopDiscount.None, 30)
				+ Shop(11, ShopDiscount.FirstTimes, 100, 500, 3)
				+ Shop(12, ShopDiscount.DailyFirstTimes, 100, 500, 1, 500)
				+ Shop(13, ShopDiscount.DailyFirstTimes, 100, 500, 1, 500) + "</shop>"));
			// Noon, after today's 05:00 reset: a record at 04:00 falls before that reset and one
			// at 06:00 falls after it.
			var now = new DateTime(2026, 3, 2, 12, 0, 0);
			// ServerTime is static. The GameSettings collection keeps these tests from running at
			// the same time as others that set it.
			PlayerParams.ServerTime = now;
			var player = new PlayerParams();
			player.Items.Receive(new M2C_BuyShopItem
			{
				ShopRecord = new[]
				{
					new DB_SHOP_RECORD { uShopID = 11, TotalCounter = 2 },
					new DB_SHOP_RECORD { uShopID = 12, DailyCounter = 1, LastBuyTime = now.Date.AddHours(4).Ticks },
					new DB_SHOP_RECORD { uShopID = 13, DailyCounter = 1, LastBuyTime = now.Date.AddHours(6).Ticks },
				}
			});

			// Shop 10 has no discount: one buy is 30 and ten are 10 × 30.
			Assert.Equal(30, player.SumShopDiscountsPrice(_SHOP_.GetData(10)));
			Assert.Equal(300, player.SumShopDiscountsPrice(_SHOP_.GetData(10), 10));
			// two of three discounted buys used: one more at half price, then the full price
			Assert.Equal(50, player.SumShopDiscountsPrice(_SHOP_.GetData(11)));
			// Ten buys: the third and last discounted one at 50, then nine at 100, for 950.
			Assert.Equal(50 + 9 * 100, player.SumShopDiscountsPrice(_SHOP_.GetData(11), 10));
			// the day's discounted buy was made before today's 05:00 reset, so it is there again
			Assert.Equal(50 + 100, player.SumShopDiscountsPrice(_SHOP_.GetData(12), 2));
			// made after the reset: used up
			Assert.Equal(200, player.SumShopDiscountsPrice(_SHOP_.GetData(13), 2));
		}

		[Fact]
		public void BeforeTheResetHourTheDaysDiscountedBuyStaysUsedUp()
		{
			SettingXml.Load(("shop", "<shop>"
				+ Shop(12, ShopDiscount.DailyFirstTimes, 100, 500, 1, 500)
				+ Shop(13, ShopDiscount.DailyFirstTimes, 100, 500, 1, 500) + "</shop>"));
			// 04:00 is before today's reset, so the last reset was yesterday at 05:00.
			var now = new DateTime(2026, 3, 2, 4, 0, 0);
			PlayerParams.ServerTime = now;
			var player = new PlayerParams();
			player.Items.Receive(new M2C_BuyShopItem
			{
				ShopRecord = new[]
				{
					new DB_SHOP_RECORD { uShopID = 12, DailyCounter = 1, LastBuyTime = now.Date.AddHours(3).Ticks },
					new DB_SHOP_RECORD { uShopID = 13, DailyCounter = 1, LastBuyTime = now.Date.AddHours(-1).Ticks },
				}
			});

			// bought at 03:00 and at 23:00 yesterday, both after yesterday's 05:00 reset: the next comes at 05:00
			Assert.Equal(200, player.SumShopDiscountsPrice(_SHOP_.GetData(12), 2));
			// AddHours(-1) on today's date is 23:00 yesterday.
			Assert.Equal(200, player.SumShopDiscountsPrice(_SHOP_.GetData(13), 2));
		}
	}
}
