/*
 * Carries one boolean, IsLast, as a protocol message in binary and text forms. Binary packing
 * writes the optional ID, the base members, then the flag, and unpacking reads them back in that
 * order. The text form writes the braced base text followed by the flag as a single digit.
 */
using TELRELIN.Network.Protocols.Structure;
using System;

namespace TELRELIN.Network.Protocols
{
    public class C2M_GetWorldBossRank : ProtocolBase
    {

        /// <summary>
        /// Defaults to false, and DefaultParse leaves it unchanged when given an empty string.
        /// </summary>
        public Boolean IsLast;

        public C2M_GetWorldBossRank() { ID = ProtocolID.C2M_GetWorldBossRank; }

        public static C2M_GetWorldBossRank Load(byte[] d) { C2M_GetWorldBossRank ret = new global::TELRELIN.Network.Protocols.C2M_GetWorldBossRank(); ret.Unpack(d); return ret; }

        public static C2M_GetWorldBossRank Load(string s) { C2M_GetWorldBossRank ret = new global::TELRELIN.Network.Protocols.C2M_GetWorldBossRank(); ret.Parse(s); return ret; }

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

            // The flag follows the base members, so UnpackMembers must read it after
            // base.UnpackMembers.
            p.Pack_boolean(IsLast);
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

            IsLast = u.Get_boolean();
        }

        public override string DefaultToString()
        {
            var s = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
            if (s.Length > 0) { s.Insert(0, '{').Append("},"); }

            // Written as a digit, "1," for true and "0," for false, rather than as the words true
            // or false.
            s.Append(IsLast ? "1," : "0,");
            return ProtocolStringBuilderCache.GetStringAndRelease(s);
        }

        public override bool DefaultParse(ref string p)
        {
            if (string.IsNullOrEmpty(p)) { return true; }
            if (p[0] == '{')
            {
                string t = p.Substring(1);
                // The base text is parsed from a copy without the leading brace; only when that
                // succeeds does p skip past the closing "},".
                if (base.DefaultParse(ref t))
                {
                    var end = t.IndexOf("},", StringComparison.Ordinal);
                    if (end >= 0) { p = t.Substring(end + 2); }
                }
            }

            // A false result from the bool parser is passed straight to the caller.
            if (!ParseBool(ref p, ref IsLast)) { return false; }
            return true;
        }
    }


}
