/*
 * Carries a list of activity award records plus a PageNo and an Amount as a protocol message with
 * binary and text conversions. The array comes first in every form, followed by the two 32-bit
 * integers. Each reader follows the writer's order: UnpackMembers mirrors PackMembers, and
 * DefaultParse mirrors DefaultToString.
 */
using TELRELIN.Network.Protocols.Structure;
using System;

namespace TELRELIN.Network.Protocols
{
    public class M2C_GetGift : ProtocolBase
    {

        /// <summary>
        /// Has no initializer, so it is null until it is assigned, unpacked or parsed.
        /// </summary>
        public DB_ACTIVITYAWARD_DATA[] Gifts;
        public int PageNo;
        /// <summary>
        /// Like PageNo, defaults to 0.
        /// </summary>
        public int Amount;

        public M2C_GetGift() { ID = ProtocolID.M2C_GetGift; }

        public static M2C_GetGift Load(byte[] d) { M2C_GetGift ret = new global::TELRELIN.Network.Protocols.M2C_GetGift(); ret.Unpack(d); return ret; }

        public static M2C_GetGift Load(string s) { M2C_GetGift ret = new global::TELRELIN.Network.Protocols.M2C_GetGift(); ret.Parse(s); return ret; }

        public override byte[] DefaultPack(bool packID)
        {
            BinaryPacker p = new BinaryPacker();
            if (packID) { p.PackU32((uint)ID); }

            PackMembers(ref p);
            return p.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);

            // The array comes before PageNo and Amount, so unpacking must read it first to reach
            // the integers after it.
            p.PackArray(Gifts);
            p.Pack_int32(PageNo);
            p.Pack_int32(Amount);
        }

        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            BinaryUnpacker u = new BinaryUnpacker(d);
            if (unpackID) { ID = (ProtocolID)u.GetU32(); }

            UnpackMembers(ref u);
            return u.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);

            Gifts = u.GetArray_ProtocolBase<DB_ACTIVITYAWARD_DATA>();
            PageNo = u.Get_int32();
            Amount = u.Get_int32();
        }

        public override string DefaultToString()
        {
            var s = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
            if (s.Length > 0) { s.Insert(0, '{').Append("},"); }

            s.Append(ArrayToString(Gifts)).Append(',');
            // Both integers print as lowercase hex, so PageNo 2 and Amount 30 give "2,1e,".
            s.AppendFormat("{0:x}", PageNo).Append(',');
            s.AppendFormat("{0:x}", Amount).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(s);
        }

        public override bool DefaultParse(ref string p)
        {
            if (string.IsNullOrEmpty(p)) { return true; }
            if (p[0] == '{')
            {
                string t = p.Substring(1);
                if (base.DefaultParse(ref t))
                {
                    var end = t.IndexOf("},", StringComparison.Ordinal);
                    if (end >= 0) { p = t.Substring(end + 2); }
                }
            }

            // ParseArray takes an out parameter, so Gifts is reassigned by this call whenever it
            // returns, whatever it held before.
            if (!ParseArray<DB_ACTIVITYAWARD_DATA>(ref p, out Gifts)) { return false; }
            if (!ParseInt(ref p, ref PageNo)) { return false; }
            if (!ParseInt(ref p, ref Amount)) { return false; }
            return true;
        }
    }


}
