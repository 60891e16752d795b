/*
 * Keeps a purchase record for one shop entry: when it was first seen, total and daily purchase
 * counts, and the time of the last purchase. Besides the usual binary and text conversion, it
 * prices a purchase from the shop's discount type and these counters, then updates the counters
 * after the purchase. DailyCounter only has meaning together with LastBuyTime. Both methods ask
 * the shop whether a daily reset lies between the last purchase and the time given.
 */
using System;
using TELRELIN.Game.ItemSystem;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols;
using Ionic.Zlib;

namespace TELRELIN.Network.Protocols.Structure
{
    public partial class DB_SHOP_RECORD
        : ProtocolBase
    {
        public UInt32 uShopID;
        public Int64 FirstSeeTime;
        public UInt32 TotalCounter;
        public UInt32 DailyCounter;
        /// <summary>
        /// Stored as DateTime ticks and turned back with new DateTime, so an unset 0 means
        /// DateTime.MinValue.
        /// </summary>
        public Int64 LastBuyTime;

        public DB_SHOP_RECORD()
        {
            ID = ProtocolID.DB_SHOP_RECORD;
        }

        public static DB_SHOP_RECORD Load(byte[] d)
        {
            var v = new DB_SHOP_RECORD();
            v.Unpack(d);
            return v;
        }

        public static DB_SHOP_RECORD Load(string s)
        {
            var v = new DB_SHOP_RECORD();
            v.Parse(s);
            return v;
        }

        public override byte[] DefaultPack(bool packID)
        {          
            var p = new BinaryPacker();
            if (packID)
            {
                p.PackU32((UInt32)ID);
            }
            this.PackMembers(ref p);
            return p.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
            p.Pack_uint32(this.uShopID);
            p.Pack_int64(this.FirstSeeTime);
            p.Pack_uint32(this.TotalCounter);
            p.Pack_uint32(this.DailyCounter);
            p.Pack_int64(this.LastBuyTime);
        }

        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            BinaryUnpacker u = new BinaryUnpacker(d);
            if (unpackID)
            {
                this.ID = (ProtocolID)u.GetU32();
            }
            this.UnpackMembers(ref u);
            return u.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
            this.uShopID = u.Get_uint32();
            this.FirstSeeTime = u.Get_int64();
            this.TotalCounter = u.Get_uint32();
            this.DailyCounter = u.Get_uint32();
            this.LastBuyTime = u.Get_int64();
        }

        public override string DefaultToString()
        {
            var sb = ProtocolStringBuilderCache.Acquire(128);
            sb.Append(base.DefaultToString());
            if (sb.Length > 0)
            {
                sb.Insert(0, '{');
                sb.Append("},");
            }
            sb.AppendFormat("{0:x}", this.uShopID).Append(',');
            sb.AppendFormat("{0:x}", this.FirstSeeTime).Append(',');
            sb.AppendFormat("{0:x}", this.TotalCounter).Append(',');
            sb.AppendFormat("{0:x}", this.DailyCounter).Append(',');
            sb.AppendFormat("{0:x}", this.LastBuyTime).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }

        public override bool DefaultParse(ref string p)
        {
            if (string.IsNullOrEmpty(p))
            {
                return true;
            }
            if (p[0] == '{')
            {
                var subP = p.Substring(1);
                if (base.DefaultParse(ref subP))
                {
                    var index = subP.IndexOf("},", StringComparison.Ordinal);
                    if (index >= 0)
                    {
                        p = subP.Substring(index + 2);
                    }
                }
            }
            if (!ProtocolBase.ParseUInt(ref p, ref this.uShopID)) { return false; }
            if (!ProtocolBase.ParseLong(ref p, ref this.FirstSeeTime)) { return false; }
            if (!ProtocolBase.ParseUInt(ref p, ref this.TotalCounter)) { return false; }
            if (!ProtocolBase.ParseUInt(ref p, ref this.DailyCounter)) { return false; }
            if (!ProtocolBase.ParseLong(ref p, ref this.LastBuyTime)) { return false; }
            return true;
        }

        public UInt32 SumShopDiscountsPrice(DateTime environmentalTime, _SHOP_ shop, uint count)
        {
            // None multiplies the plain price by count. The two discount types pass the number
            // already bought, plus the new count, to PlaceTheBuyCountToDiscountPrice.
            var discountType = shop.Discount;
            switch (discountType)
            {
                case ShopDiscount.None:
                    //no discount
                    return shop.GetPrice(false) * count;

                case ShopDiscount.FirstTimes:
                    //total count
                    return shop.PlaceTheBuyCountToDiscountPrice((uint)this.TotalCounter, count);

                case ShopDiscount.DailyFirstTimes:
                    //daily count
                    uint processedDailyCount = 0;
                    // If a daily reset is due since the last purchase, today's count is taken as
                    // 0, e.g. DailyCounter 3 from an earlier day becomes 0. Otherwise the stored
                    // count is used.
                    if (!(shop.NeedDailyReset(environmentalTime, new DateTime(this.LastBuyTime))))
                    {
                        //当天加载
                        processedDailyCount = this.DailyCounter;
                    }
                    return shop.PlaceTheBuyCountToDiscountPrice(processedDailyCount, count);

                default:
                    // A discount value with no case here throws instead of returning a price.
                    throw new InvalidOperationException("Unknow discount type: " + shop.Discount);
            }
        }

        public void UpdateCounter(_SHOP_ shop, uint appendCount)
        {
            // Uses the local clock here, whereas SumShopDiscountsPrice takes its time as an
            // argument.
            var curDateTime = DateTime.Now;

            this.TotalCounter += appendCount;

            // This check must run before LastBuyTime is overwritten below, since it compares
            // against the previous purchase.
            if (shop.NeedDailyReset(curDateTime, new DateTime(this.LastBuyTime)))
            {
                //key step
                this.DailyCounter = appendCount;
            }
            else
            {
                this.DailyCounter += appendCount;
            }

            this.LastBuyTime = curDateTime.Ticks;
        }
    }
}
