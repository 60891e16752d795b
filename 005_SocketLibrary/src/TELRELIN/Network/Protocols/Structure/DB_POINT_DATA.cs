/*
 * Tracks points as two running totals, gained and paid, and derives the balance instead of storing
 * it. It has the same binary and text conversion as the other records, in the order base members,
 * lPtsTotalGain, lPtsTotalPaid. Add raises the gain, Sub pays from the balance, and Set overwrites
 * both totals from numbers or from another instance.
 */
using System;

namespace TELRELIN.Network.Protocols.Structure
{
    /// <summary>
    /// A wallet: its balance is what was gained less what was paid
    /// </summary>
    public class DB_POINT_DATA
        : ProtocolBase
    {
        /// <summary>
        /// Both totals are signed 64-bit, and Get subtracts one from the other, so a gain of 100
        /// and a paid total of 30 give a balance of 70.
        /// </summary>
        public long lPtsTotalGain;
        public long lPtsTotalPaid;

        public DB_POINT_DATA()
        {
            ID = ProtocolID.DB_POINT_DATA;
        }

        public static DB_POINT_DATA Load(byte[] d)
        {
            var v = new DB_POINT_DATA();
            v.Unpack(d);
            return v;
        }

        public static DB_POINT_DATA Load(string s)
        {
            var v = new DB_POINT_DATA();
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
            p.Pack_int64(this.lPtsTotalGain);
            p.Pack_int64(this.lPtsTotalPaid);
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
            this.lPtsTotalGain = u.Get_int64();
            this.lPtsTotalPaid = u.Get_int64();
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
            // Totals print in hex, so a gain of 100 appears as '64,'.
            sb.AppendFormat("{0:x}", this.lPtsTotalGain).Append(',');
            sb.AppendFormat("{0:x}", this.lPtsTotalPaid).Append(',');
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
            if (!ProtocolBase.ParseLong(ref p, ref this.lPtsTotalGain)) { return false; }
            if (!ProtocolBase.ParseLong(ref p, ref this.lPtsTotalPaid)) { return false; }
            return true;
        }

        public long Get()
        {
            return this.lPtsTotalGain - this.lPtsTotalPaid;
        }

        /// <summary>
        /// Overwrites both totals as given, without checking that paid stays within gain.
        /// </summary>
        public void Set(long totalGain, long totalPaid)
        {
            this.lPtsTotalGain = totalGain;
            this.lPtsTotalPaid = totalPaid;
        }

        public void Set(DB_POINT_DATA other)
        {
            // A null other throws NullReferenceException before either total changes.
            this.Set(other.lPtsTotalGain, other.lPtsTotalPaid);
        }

        public void Add(long points)
        {
            // Only the gain moves and paid is untouched, so the balance rises by exactly points.
            this.lPtsTotalGain += points;
        }

        /// <summary>
        /// Pays points from the balance, or the whole balance when it is short.
        /// </summary>
        /// <returns>the balance less points: negative by the part still unpaid</returns>
        public long Sub(long points)
        {
            // The balance is taken before paying, so the return value can report any shortfall.
            long balance = this.Get();
            // Payment is capped at the balance and nothing is paid from a negative balance. With
            // gain 100 and paid 30, Sub(50) pays 50 and returns 20, while Sub(100) pays 70,
            // leaving paid at 100, and returns -30. With a balance of -10, nothing is paid and
            // Sub(5) returns -15.
            this.lPtsTotalPaid += Math.Min(points, Math.Max(balance, 0));
            return balance - points;
        }
    }
}
