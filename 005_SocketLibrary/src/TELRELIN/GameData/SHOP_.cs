/*
 * Maps a shop row and derives its prices. The paid parameters give the cost item and base price.
 * The discount parameters give a per-thousand rate, how many purchases get that rate, and an hhmm
 * daily reset time. A caller can use PlaceTheBuyCountToDiscountPrice and NeedDailyReset to price a
 * purchase against a buyer's earlier count and to check whether the last purchase came before the
 * latest reset.
 */
using TELRELIN.Game;
using System;
using System.Collections.Generic;

namespace TELRELIN.GameData
{
	public sealed class _SHOP_ : _GAME_SETTING_<_SHOP_>
	{
		public const uint BagItemsLimitExpandId = 1;
		public const uint BoxItemsLimitExpandId = 2;
		public const uint FriendsLimitExpandId = 3;

		public const int SpecialFirstDrawID = 2012;

		// Condition: DiscountParam[2] >= 0, and hhmm, i.e. 12:34 transfer to 1234
		private TimeSpan? ParsedDailyFirstTimesDiscountResetTimeOfDay;

		/// <summary>商店頁標題</summary>
		public enum Page : byte
		{
			OffSale = 0, /// <summary>不在商店販售中</summary>
			Lottery = 1, /// <summary>扭蛋區</summary>
			LimitedTimeItem = 2, /// <summary>限時商品區</summary>
			[Obsolete("Unused, reserved for future")]
			Equip = 3, /// <summary>裝備商店</summary>
			[Obsolete("Unused, reserved for future")]
			Reinforce = 4, /// <summary>加強商店</summary>
			[Obsolete("Unused, reserved for future")]
			Pet = 5, /// <summary>寵物商店</summary>
			Expand = 6, /// <summary>各式擴充選項區</summary>
		};

		public uint CostItemId { get { return (uint)PaidParam[0]; } }

		public uint DiscountBuyTimes { get { return (uint)DiscountParam[1]; } }

		/// <summary>
		/// Parses DiscountParam[2] as hhmm, so 1234 becomes 12:34 and 930 becomes 9:30. A negative
		/// value, hh above 23 or mm above 59 throws FormatException. Only a successful parse is
		/// cached, so a bad value throws on every read.
		/// </summary>
		public TimeSpan DailyFirstTimesDiscountResetTimeOfDay
		{
			get
			{
				if (ParsedDailyFirstTimesDiscountResetTimeOfDay.HasValue)
				{
					return ParsedDailyFirstTimesDiscountResetTimeOfDay.GetValueOrDefault();
				}

				int tOfD = DiscountParam[2];
				if (tOfD < 0)
				{
					throw new System.FormatException("DiscountParam[2] format fail: " + tOfD);
				}
				int hh = tOfD / 100,
					mm = tOfD % 100;
				if (hh > 23 || mm > 59)
				{
					throw new System.FormatException("DiscountParam[2] format fail: " + tOfD);
				}
				TimeSpan result = new TimeSpan(hh, mm, 0);
				ParsedDailyFirstTimesDiscountResetTimeOfDay = result;
				return result;
			}
		}

		public uint EffectValue { get { return (uint)EffectParam[0]; } }

		public Game.ItemSystem.ItemRank EffectItemRank { get { return (Game.ItemSystem.ItemRank)(byte)EffectParam[1]; } }

		public new string pName = GetString("name");
		public new string pAtlas = GetString("atlas");
		public new string pSprite = GetString("sprite");
		public new Page page = (Page)GetByte("page");
		public bool bSpecial = (GetByte("special") != 0);

		public int BuyCountLimit = GetInt("buy_count_limit");
		public uint TimeLimit = GetUInt("time_limit");	// <= 0: not limit at all.
		public ShopPaid Paid = (ShopPaid)GetByte("paid");
		/// <summary>{item_id, value}</summary>
		public int[] PaidParam = GetMultipleAttributeToIntArray("paid_param",2);

		public ShopDiscount Discount = (ShopDiscount)GetByte("discount");
		/// <summary>{value/1000, value_in_disc_times, value_per_day_disc_first_times_reset}</summary>
		public int[] DiscountParam = GetMultipleAttributeToIntArray("discount_param",3);

		public ShopEffect Effect = (ShopEffect)GetByte("effect");
		/// <summary>{item_atk, none}</summary>
		public int[] EffectParam = GetMultipleAttributeToIntArray("effect_param",2);

		public new string pComment = GetString("comment");
		
		public static _SHOP_ GetReviveItem()
		{
			return GetData(501);
		}

		/// <summary>商店營造：7日商店配置</summary>
		private const UInt32 DAY_WEEK_BASE_ID = 700;

		/// <summary>
		/// DayOfWeek runs from Sunday = 0, which gives ids 700 to 706.
		/// </summary>
		public static _SHOP_ GetWeekRewardShop(DayOfWeek weekDay)
		{
			return GetData(DAY_WEEK_BASE_ID + (uint)weekDay);
		}

		public bool IsPointShop()
		{
			var p = Paid;
			if (p == ShopPaid.ShopPoint || p == ShopPaid.ShopPointNotFreeOnly)
				return true;
			return false;
		}

		public uint GetPrice(bool inDiscount)
		{
			var price = (uint)PaidParam[1];
			if (!inDiscount || Discount == ShopDiscount.None) {
				return price;
			}

			// The rate is per thousand, and the division truncates. For example, price 200 at rate
			// 850 gives 170.
			return (uint)(price * DiscountParam[0] / 1000);
		}

		public uint PlaceTheBuyCountToDiscountPrice(uint recordCount, uint requestCount)
		{
			if (requestCount == 0u) {
				return 0;
			}
			uint normalPrice = this.GetPrice(false),
				discountPrice = this.GetPrice(true);

			uint iRequest = 0,
				result = 0;

			for (; iRequest < requestCount; iRequest++) {
				// Purchases are numbered from recordCount + 1, and those at or below
				// DiscountBuyTimes get the discount price. For example, with recordCount 1,
				// requestCount 3, DiscountBuyTimes 2, a normal price of 100 and a discount price
				// of 80, the total is 80 + 100 + 100 = 280.
				bool inDiscount = (recordCount + iRequest + 1) <= this.DiscountBuyTimes;
				result += inDiscount ? discountPrice : normalPrice;
			}
			return result;
		}
		
		public bool NeedDailyReset(DateTime environmentalTime, DateTime lastBuyTime)
		{
			// The reset moment is today's reset time, or yesterday's if that time hasn't come yet.
			// For example, with a 05:00 reset, checking at 03:00 uses the previous day's 05:00.
			var resetMoment = environmentalTime.Date + this.DailyFirstTimesDiscountResetTimeOfDay;
			if (environmentalTime < resetMoment) {
				resetMoment = resetMoment.AddDays(-1);
			}
			
			return lastBuyTime < resetMoment;
		}
	}
}
