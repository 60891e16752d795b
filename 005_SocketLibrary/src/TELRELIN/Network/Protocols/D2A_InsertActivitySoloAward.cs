/*
 * Carries one int64 value, id, after the base members. It is written with Pack_int64 and read with
 * Get_int64, so the field takes eight bytes more than the base part. In text the value is printed
 * in hexadecimal and read back with ParseLong.
 */
using System;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;

namespace TELRELIN.Network.Protocols
{
    public class D2A_InsertActivitySoloAward : ProtocolBase
    {
        /// <summary>
        /// Starts at zero until it is set, unpacked or parsed.
        /// </summary>
        public long id;

        public D2A_InsertActivitySoloAward()
        {
            ID = ProtocolID.D2A_InsertActivitySoloAward;
        }

        public static D2A_InsertActivitySoloAward Load(byte[] d)
        {
            var p = new D2A_InsertActivitySoloAward();
            p.Unpack(d);
            return p;
        }

        public static D2A_InsertActivitySoloAward Load(string s)
        {
            var p = new D2A_InsertActivitySoloAward();
            p.Parse(s);
            return p;
        }

        public override byte[] DefaultPack(bool packID)
        {
            var p = new BinaryPacker();
            if (packID) { p.PackU32((uint)ID); }
            PackMembers(ref p);
            return p.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
            // Packed after the base members. UnpackMembers reads it back at the same point.
            p.Pack_int64(id);
        }

        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            var u = new BinaryUnpacker(d);
            if (unpackID) { ID = (ProtocolID)u.GetU32(); }
            UnpackMembers(ref u);
            // The index after id tells the caller where the message ends in d.
            return u.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
            id = u.Get_int64();
        }

        public override string DefaultToString()
        {
            var sb = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
            if (sb.Length > 0) { sb.Insert(0, '{').Append("},"); }
            // Written in hexadecimal. For example, id 4096 gives "1000,", or "{B},1000," when the
            // base text is "B".
            sb.AppendFormat("{0:x}", id).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }

        public override bool DefaultParse(ref string p)
        {
            // Empty or null text returns true and leaves id unchanged.
            if (string.IsNullOrEmpty(p)) { return true; }
            if (p[0] == '{')
            {
                string temp = p.Substring(1);
                if (base.DefaultParse(ref temp))
                {
                    int index = temp.IndexOf("},", StringComparison.Ordinal);
                    if (index >= 0)
                    {
                        // If the base part fails or has no "}," marker, p stays unchanged and
                        // ParseLong sees the leading '{'.
                        p = temp.Substring(index + 2);
                    }
                }
            }
            // On failure false is returned, and the caller cannot tell how far p was advanced.
            if (!ParseLong(ref p, ref id)) { return false; }
            return true;
        }
    }
}
