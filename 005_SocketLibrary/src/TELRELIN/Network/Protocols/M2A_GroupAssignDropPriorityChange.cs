/*
 * Carries a group ID, a login ID and a one-byte priority level as a protocol message in binary and
 * text forms. Packing writes the optional ID, the base members, group_id, login_id and
 * bPriorityLevel in that order. Unpacking and text parsing expect the identical order, because
 * nothing in the data tells the two 64-bit IDs apart.
 */
using TELRELIN.Network.Protocols.Structure;
using System;

namespace TELRELIN.Network.Protocols
{
    public class M2A_GroupAssignDropPriorityChange : ProtocolBase
    {

        public long group_id;
        public long login_id;
        /// <summary>
        /// One byte, from 0 to 255.
        /// </summary>
        public Byte bPriorityLevel;

        public M2A_GroupAssignDropPriorityChange() { ID = ProtocolID.M2A_GroupAssignDropPriorityChange; }

        public static M2A_GroupAssignDropPriorityChange Load(byte[] d) { M2A_GroupAssignDropPriorityChange ret = new global::TELRELIN.Network.Protocols.M2A_GroupAssignDropPriorityChange(); ret.Unpack(d); return ret; }

        public static M2A_GroupAssignDropPriorityChange Load(string s) { M2A_GroupAssignDropPriorityChange ret = new global::TELRELIN.Network.Protocols.M2A_GroupAssignDropPriorityChange(); ret.Parse(s); return ret; }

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

            // group_id and login_id share a type, so swapping these two lines still compiles but
            // exchanges the values on the receiving side unless UnpackMembers is swapped too.
            p.Pack_int64(group_id);
            p.Pack_int64(login_id);
            p.Pack_byte(bPriorityLevel);
        }

        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            BinaryUnpacker u = new BinaryUnpacker(d);
            // The ID is read only when unpackID is true, mirroring the prefix DefaultPack writes
            // when packID is true.
            if (unpackID) { ID = (ProtocolID)u.GetU32(); }

            UnpackMembers(ref u);
            return u.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);

            // Reads the fields in the same sequence PackMembers wrote them.
            group_id = u.Get_int64();
            login_id = u.Get_int64();
            bPriorityLevel = u.Get_byte();
        }

        public override string DefaultToString()
        {
            var s = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
            if (s.Length > 0) { s.Insert(0, '{').Append("},"); }

            // With group_id 255, login_id 16, bPriorityLevel 3 and no base text, the result is
            // "ff,10,3,".
            s.AppendFormat("{0:x}", group_id).Append(',');
            s.AppendFormat("{0:x}", login_id).Append(',');
            s.AppendFormat("{0:x}", bPriorityLevel).Append(',');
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

            // Fields are read in the order DefaultToString wrote them. The first failure returns
            // false, and the remaining fields are not parsed.
            if (!ParseLong(ref p, ref group_id)) { return false; }
            if (!ParseLong(ref p, ref login_id)) { return false; }
            if (!ParseByte(ref p, ref bPriorityLevel)) { return false; }
            return true;
        }
    }


}
