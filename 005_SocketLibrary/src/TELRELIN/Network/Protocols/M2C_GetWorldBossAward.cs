/*
 * Carries one world boss record, three 64-bit amounts (Money, FreePoint, Exp) and an array of item
 * records as a protocol message with binary and text conversions. The binary order is the optional
 * ID, the base members, the nested record, the three longs and the item array. Unpacking and
 * parsing read them in the same sequence. The nested record is packed with a false flag that the
 * unpack call repeats.
 */
using TELRELIN.Network.Protocols.Structure;
using System;

namespace TELRELIN.Network.Protocols
{
    public class M2C_GetWorldBossAward : ProtocolBase
    {

        /// <summary>
        /// Starts as a fresh record, and Item starts as an empty array, so a new message has no
        /// null members.
        /// </summary>
        public DB_WORLDBOSS_DATA WorldBoss = new DB_WORLDBOSS_DATA();
        public long Money;
        public long FreePoint;
        public long Exp;
        public DB_ITEM_DATA[] Item = new DB_ITEM_DATA[0];

        public M2C_GetWorldBossAward() { ID = ProtocolID.M2C_GetWorldBossAward; }

        public static M2C_GetWorldBossAward Load(byte[] d) { M2C_GetWorldBossAward ret = new global::TELRELIN.Network.Protocols.M2C_GetWorldBossAward(); ret.Unpack(d); return ret; }

        public static M2C_GetWorldBossAward Load(string s) { M2C_GetWorldBossAward ret = new global::TELRELIN.Network.Protocols.M2C_GetWorldBossAward(); ret.Parse(s); return ret; }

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

            // The false flag here matches the false passed to GetProtocolBase on unpack, and the
            // two must agree for the layouts to line up.
            p.PackProtocolBase(WorldBoss, false);
            p.Pack_int64(Money);
            p.Pack_int64(FreePoint);
            p.Pack_int64(Exp);
            p.PackArray(Item);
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

            // The nested record is read before the three longs, following the packing order.
            WorldBoss = u.GetProtocolBase<DB_WORLDBOSS_DATA>(false);
            Money = u.Get_int64();
            FreePoint = u.Get_int64();
            Exp = u.Get_int64();
            Item = u.GetArray_ProtocolBase<DB_ITEM_DATA>();
        }

        public override string DefaultToString()
        {
            var s = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
            if (s.Length > 0) { s.Insert(0, '{').Append("},"); }

            // The nested record's text is wrapped as "{...}," so its inner commas stay grouped
            // with it.
            s.Append('{').Append(WorldBoss).Append("},");
            // With Money 1000, FreePoint 0 and Exp 16, the three longs print as "3e8,0,10,".
            s.AppendFormat("{0:x}", Money).Append(',');
            s.AppendFormat("{0:x}", FreePoint).Append(',');
            s.AppendFormat("{0:x}", Exp).Append(',');
            s.Append(ArrayToString(Item)).Append(',');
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

            // A false result from any step ends parsing at once, and the later fields are left
            // unparsed.
            if (!ParseProtocol<DB_WORLDBOSS_DATA>(ref p, out WorldBoss)) { return false; }
            if (!ParseLong(ref p, ref Money)) { return false; }
            if (!ParseLong(ref p, ref FreePoint)) { return false; }
            if (!ParseLong(ref p, ref Exp)) { return false; }
            if (!ParseArray<DB_ITEM_DATA>(ref p, out Item)) { return false; }
            return true;
        }
    }


}
