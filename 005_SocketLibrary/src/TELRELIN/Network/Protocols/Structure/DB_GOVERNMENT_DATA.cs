/*
 * Describes one news entry in the protocol's binary and text forms: id, type byte, text fields,
 * links, picture and display numbers, a time window, an int array and nested tag records. Both
 * forms put the base members first and then each field in declaration order, and unpacking and
 * parsing read them back in that same order. The helpers classify the entry by its type byte, test
 * the time window and work out display order. ParseOrder, run on the entry carrying the order tag,
 * fills a shared id-to-place list that CalculateOrder reads for every entry, so it must run first
 * or each entry falls back to its own order value.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TELRELIN.Network.Protocols.Structure
{
    /// <summary>
    /// One news entry (government) of the game
    /// </summary>
    public class DB_GOVERNMENT_DATA
        : ProtocolBase
    {
        public long id;
        public byte type;
        /// <summary>
        /// The strings and arrays start empty rather than null, so text output, PicUrls and
        /// ParseOrder work on an entry that was never loaded.
        /// </summary>
        public string title = string.Empty;
        public string content = string.Empty;
        public string content_short = string.Empty;
        public string pUrl = string.Empty;
        public string pPicUrl = string.Empty;
        public string pActButton = string.Empty;
        public uint uPic;
        public byte uBubbleTag;
        public uint order;
        public uint cLV_to;
        public DateTime lStartTime;
        public DateTime lEndTime;
        public int[] DeawOption = new int[0];
        public DB_NEWS_TAG_DATA[] NewsTags = new DB_NEWS_TAG_DATA[0];

        public DB_GOVERNMENT_DATA()
        {
            ID = ProtocolID.DB_GOVERNMENT_DATA;
        }

        public static DB_GOVERNMENT_DATA Load(byte[] d)
        {
            var v = new DB_GOVERNMENT_DATA();
            v.Unpack(d);
            return v;
        }

        public static DB_GOVERNMENT_DATA Load(string s)
        {
            var v = new DB_GOVERNMENT_DATA();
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
            // Field order here must match UnpackMembers exactly, since the unpacker reads each
            // value back in written order. Inserting a field on one side only shifts every later
            // one.
            p.Pack_int64(this.id);
            p.Pack_byte(this.type);
            p.Pack_string(this.title);
            p.Pack_string(this.content);
            p.Pack_string(this.content_short);
            p.Pack_string(this.pUrl);
            p.Pack_string(this.pPicUrl);
            p.Pack_string(this.pActButton);
            p.Pack_uint32(this.uPic);
            p.Pack_byte(this.uBubbleTag);
            p.Pack_uint32(this.order);
            p.Pack_uint32(this.cLV_to);
            p.Pack_datetime(this.lStartTime);
            p.Pack_datetime(this.lEndTime);
            p.PackArray(this.DeawOption);
            p.PackArray(this.NewsTags);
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
            this.id = u.Get_int64();
            this.type = u.Get_byte();
            this.title = u.Get_string();
            this.content = u.Get_string();
            this.content_short = u.Get_string();
            this.pUrl = u.Get_string();
            this.pPicUrl = u.Get_string();
            this.pActButton = u.Get_string();
            this.uPic = u.Get_uint32();
            this.uBubbleTag = u.Get_byte();
            this.order = u.Get_uint32();
            this.cLV_to = u.Get_uint32();
            this.lStartTime = u.Get_datetime();
            this.lEndTime = u.Get_datetime();
            this.DeawOption = u.GetArray_int();
            this.NewsTags = u.GetArray_ProtocolBase<DB_NEWS_TAG_DATA>();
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
            sb.AppendFormat("{0:x}", this.id).Append(',');
            sb.AppendFormat("{0:x}", this.type).Append(',');
            sb.Append(this.title).Append(',');
            sb.Append(this.content).Append(',');
            sb.Append(this.content_short).Append(',');
            sb.Append(this.pUrl).Append(',');
            sb.Append(this.pPicUrl).Append(',');
            sb.Append(this.pActButton).Append(',');
            sb.AppendFormat("{0:x}", this.uPic).Append(',');
            sb.AppendFormat("{0:x}", this.uBubbleTag).Append(',');
            sb.AppendFormat("{0:x}", this.order).Append(',');
            sb.AppendFormat("{0:x}", this.cLV_to).Append(',');
            // Times print only down to the second, so any fraction of a second is lost in the text
            // form.
            sb.AppendFormat("{0:yyyy/MM/dd HH:mm:ss}", this.lStartTime).Append(',');
            sb.AppendFormat("{0:yyyy/MM/dd HH:mm:ss}", this.lEndTime).Append(',');
            sb.Append(ProtocolBase.ArrayToString(this.DeawOption)).Append(',');
            sb.Append(ProtocolBase.ArrayToString(this.NewsTags)).Append(',');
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
            // Fields are read in the order DefaultToString wrote them. The first failure returns
            // false and leaves the remaining fields as they were.
            if (!ProtocolBase.ParseLong(ref p, ref this.id)) { return false; }
            if (!ProtocolBase.ParseByte(ref p, ref this.type)) { return false; }
            if (!ProtocolBase.ParseString(ref p, ref this.title)) { return false; }
            if (!ProtocolBase.ParseString(ref p, ref this.content)) { return false; }
            if (!ProtocolBase.ParseString(ref p, ref this.content_short)) { return false; }
            if (!ProtocolBase.ParseString(ref p, ref this.pUrl)) { return false; }
            if (!ProtocolBase.ParseString(ref p, ref this.pPicUrl)) { return false; }
            if (!ProtocolBase.ParseString(ref p, ref this.pActButton)) { return false; }
            if (!ProtocolBase.ParseUInt(ref p, ref this.uPic)) { return false; }
            if (!ProtocolBase.ParseByte(ref p, ref this.uBubbleTag)) { return false; }
            if (!ProtocolBase.ParseUInt(ref p, ref this.order)) { return false; }
            if (!ProtocolBase.ParseUInt(ref p, ref this.cLV_to)) { return false; }
            if (!ProtocolBase.ParseTime(ref p, ref this.lStartTime)) { return false; }
            if (!ProtocolBase.ParseTime(ref p, ref this.lEndTime)) { return false; }
            // Both arrays are out arguments, so ParseArray always assigns them once these lines
            // are reached.
            if (!ProtocolBase.ParseArray(ref p, out this.DeawOption)) { return false; }
            if (!ProtocolBase.ParseArray(ref p, out this.NewsTags)) { return false; }
            return true;
        }

        /// <summary>
        /// What the entry is shown as
        /// </summary>
        public enum TYPE : byte
        {
            /// <summary>
            /// NEWS is 0 and each later name counts up by one, so the known kinds use type bytes 0
            /// to 4. Any other byte matches none of the type checks below.
            /// </summary>
            NEWS = 0,
            POP,
            GACHA,
            POOL_DRAW,
            ROLLING_BANNER,
        }

        /// <summary>
        /// Ids below this are kept for entries the client looks up by id (the marquee is #1)
        /// </summary>
        public const long RESERVED_ID_MAX = 100;

        /// <summary>
        /// The tag of the entry that lists the order of the news list (0xfd for the pop-up list)
        /// </summary>
        public const byte ORDER_TAG = 0xfe;

        /// <summary>
        /// Compares against RESERVED_ID_MAX (100), so ids 0 through 99 and any negative id count as
        /// reserved.
        /// </summary>
        public bool IsReservedId { get { return this.id < RESERVED_ID_MAX; } }
        public bool IsPOP { get { return this.type == (byte)TYPE.POP; } }
        /// <summary>
        /// A pool-draw entry also counts as gacha, so IsGacha is true for both types; use
        /// IsPoolDraw to tell them apart.
        /// </summary>
        public bool IsGacha { get { return this.type == (byte)TYPE.GACHA || this.IsPoolDraw; } }
        public bool IsPoolDraw { get { return this.type == (byte)TYPE.POOL_DRAW; } }
        public bool IsRollingBanner { get { return this.type == (byte)TYPE.ROLLING_BANNER; } }

        public string[] PicUrls()
        {
            // Splits on ',' or ';' and drops empty pieces. For example, "a.png,,b.png;" gives two
            // entries, and an empty field gives none.
            return this.pPicUrl.Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries);
        }

        public string GetActButtonName()
        {
            return this.pActButton;
        }

        public bool IsInTime(DateTime now)
        {
            // The window includes lStartTime and excludes lEndTime. When now equals lEndTime, both
            // IsInTime and IsOutOfDate are false, and IsOutOfDate turns true only after that.
            return this.lStartTime <= now && now < this.lEndTime;
        }

        public bool IsOutOfDate(DateTime now)
        {
            return this.lEndTime < now;
        }

        /// <summary>
        /// If this entry is the order list tagged orderTag, reads its content_short (news ids separated by ',')
        /// into orders (id to place) and returns true
        /// </summary>
        public bool ParseOrder(ref SortedList<long, uint> orders, byte orderTag = ORDER_TAG)
        {
            // Only an entry whose tags include orderTag is read. Any other entry leaves orders
            // untouched and returns false.
            if (!this.NewsTags.Any(t => t.id == orderTag))
            {
                return false;
            }
            // Places count from 0 and advance only for pieces that parse as ids. For "12, x,7,12",
            // 12 gets 0 and 7 gets 1, x is skipped, and the repeated 12 is overwritten with 2.
            // orders keeps entries it already held, and true is returned even when nothing parsed.
            uint place = 0;
            foreach (var text in this.content_short.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                long newsId;
                if (long.TryParse(text.Trim(), out newsId))
                {
                    orders[newsId] = place++;
                }
            }
            return true;
        }

        /// <summary>
        /// The place of this entry: the one the order list gives, else its own order, moved past the places already taken
        /// </summary>
        public uint CalculateOrder(SortedList<long, uint> orders, IEnumerable<uint> taken)
        {
            uint place;
            if (!orders.TryGetValue(this.id, out place))
            {
                // An unlisted entry goes after the listed ones. With orders {7:1, 12:2} and
                // this.order 1, entry 30 gets 2 + 1 = 3.
                place = (uint)orders.Count + this.order;
            }
            // The place then moves forward one step at a time past any taken value, so with taken
            // {3, 4} entry 30 ends at 5. taken is searched again on every step and the result is
            // not added to it, so the caller must record the result to keep places unique.
            while (taken.Contains(place))
            {
                place++;
            }
            return place;
        }
    }
}
