/*
 * Carries an array of government records as a protocol message, converting it to and from a binary
 * buffer and a comma-separated text form. The array is written after the optional ID and the base
 * members. UnpackMembers and DefaultParse read it back from the same place.
 */
using TELRELIN.Network.Protocols.Structure;
using System;

namespace TELRELIN.Network.Protocols
{
    public class M2C_Government : ProtocolBase
    {

        /// <summary>
        /// Has no initializer, so it stays null until it is assigned, unpacked or parsed.
        /// </summary>
        public DB_GOVERNMENT_DATA[] governmentlist;

        public M2C_Government() { ID = ProtocolID.M2C_Government; }

        /// <summary>
        /// Creates a new instance and fills it from bytes through the base Unpack.
        /// </summary>
        public static M2C_Government Load(byte[] d) { M2C_Government ret = new global::TELRELIN.Network.Protocols.M2C_Government(); ret.Unpack(d); return ret; }

        public static M2C_Government Load(string s) { M2C_Government ret = new global::TELRELIN.Network.Protocols.M2C_Government(); ret.Parse(s); return ret; }

        public override byte[] DefaultPack(bool packID)
        {
            BinaryPacker p = new BinaryPacker();
            // The 32-bit ID prefix is written only when requested, and DefaultUnpack must be told
            // the same choice through unpackID.
            if (packID) { p.PackU32((uint)ID); }

            PackMembers(ref p);
            return p.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);

            p.PackArray(governmentlist);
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

            governmentlist = u.GetArray_ProtocolBase<DB_GOVERNMENT_DATA>();
        }

        public override string DefaultToString()
        {
            var s = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
            if (s.Length > 0) { s.Insert(0, '{').Append("},"); }

            // The array's text is followed by a comma, like every other field.
            s.Append(ArrayToString(governmentlist)).Append(',');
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

            // The out parameter means governmentlist is reassigned whenever this call returns,
            // including when it returns false.
            if (!ParseArray<DB_GOVERNMENT_DATA>(ref p, out governmentlist)) { return false; }
            return true;
        }
    }


}
