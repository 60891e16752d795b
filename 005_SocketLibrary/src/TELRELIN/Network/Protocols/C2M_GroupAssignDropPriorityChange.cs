/*
 * Carries a single byte, bPriorityLevel, as a protocol message with binary and comma-separated
 * text conversions. The binary order is the optional ID, the base members, then the byte. The text
 * form lists the braced base text and then the byte in hex, and parsing reads it back in the same
 * order.
 */
using TELRELIN.Network.Protocols.Structure;
using System;

namespace TELRELIN.Network.Protocols
{
    public class C2M_GroupAssignDropPriorityChange : ProtocolBase
    {

        /// <summary>
        /// One byte, so the level ranges from 0 to 255.
        /// </summary>
        public Byte bPriorityLevel;

        public C2M_GroupAssignDropPriorityChange() { ID = ProtocolID.C2M_GroupAssignDropPriorityChange; }

        public static C2M_GroupAssignDropPriorityChange Load(byte[] d) { C2M_GroupAssignDropPriorityChange ret = new global::TELRELIN.Network.Protocols.C2M_GroupAssignDropPriorityChange(); ret.Unpack(d); return ret; }

        public static C2M_GroupAssignDropPriorityChange Load(string s) { C2M_GroupAssignDropPriorityChange ret = new global::TELRELIN.Network.Protocols.C2M_GroupAssignDropPriorityChange(); ret.Parse(s); return ret; }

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

            // Written after the base members, and UnpackMembers reads it from the same position.
            p.Pack_byte(bPriorityLevel);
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

            bPriorityLevel = u.Get_byte();
        }

        public override string DefaultToString()
        {
            var s = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
            if (s.Length > 0) { s.Insert(0, '{').Append("},"); }

            // Formatted as lowercase hex, so a level of 10 prints as "a," and 255 prints as "ff,".
            s.AppendFormat("{0:x}", bPriorityLevel).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(s);
        }

        public override bool DefaultParse(ref string p)
        {
            if (string.IsNullOrEmpty(p)) { return true; }
            // A leading brace marks base class text, which DefaultToString emits only when the
            // base writes something.
            if (p[0] == '{')
            {
                string t = p.Substring(1);
                if (base.DefaultParse(ref t))
                {
                    var end = t.IndexOf("},", StringComparison.Ordinal);
                    if (end >= 0) { p = t.Substring(end + 2); }
                }
            }

            // Reads the byte that follows any base text, and a failure returns false at once.
            if (!ParseByte(ref p, ref bPriorityLevel)) { return false; }
            return true;
        }
    }


}
