/*
 * Carries only an array of world boss records as a protocol message, converting it to and from
 * bytes and text. The binary order is the optional ID, the base members, then the array. The text
 * form writes the braced base text and then the array, and both readers follow that order.
 */
using TELRELIN.Network.Protocols.Structure;
using System;

namespace TELRELIN.Network.Protocols
{
    public class M2C_GetWorldBossRank : ProtocolBase
    {

        /// <summary>
        /// Empty by default, so a new message has no records rather than a null array.
        /// </summary>
        public DB_WORLDBOSS_DATA[] WorldBosses = new DB_WORLDBOSS_DATA[0];

        public M2C_GetWorldBossRank() { ID = ProtocolID.M2C_GetWorldBossRank; }

        public static M2C_GetWorldBossRank Load(byte[] d) { M2C_GetWorldBossRank ret = new global::TELRELIN.Network.Protocols.M2C_GetWorldBossRank(); ret.Unpack(d); return ret; }

        public static M2C_GetWorldBossRank Load(string s) { M2C_GetWorldBossRank ret = new global::TELRELIN.Network.Protocols.M2C_GetWorldBossRank(); ret.Parse(s); return ret; }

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

            // The array is the only field after the base members.
            p.PackArray(WorldBosses);
        }

        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            BinaryUnpacker u = new BinaryUnpacker(d);
            if (unpackID) { ID = (ProtocolID)u.GetU32(); }

            UnpackMembers(ref u);
            // Reports the unpacker's position once the array has been read.
            return u.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);

            WorldBosses = u.GetArray_ProtocolBase<DB_WORLDBOSS_DATA>();
        }

        public override string DefaultToString()
        {
            var s = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
            if (s.Length > 0) { s.Insert(0, '{').Append("},"); }

            // The array's text is followed by a comma, like the fields of other messages.
            s.Append(ArrayToString(WorldBosses)).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(s);
        }

        public override bool DefaultParse(ref string p)
        {
            // Null or empty input is accepted as success, and WorldBosses is left unchanged.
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

            // The out parameter means WorldBosses is reassigned whenever the call returns.
            if (!ParseArray<DB_WORLDBOSS_DATA>(ref p, out WorldBosses)) { return false; }
            return true;
        }
    }


}
