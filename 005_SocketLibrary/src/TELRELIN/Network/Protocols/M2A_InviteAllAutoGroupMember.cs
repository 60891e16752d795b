/*
 * Carries two int64 values, group_id and then login_id, after the base members. The binary form
 * packs them in that order. The text form prints them in hexadecimal in the same order, after the
 * braced base part. DefaultParse reads them back with ParseLong and stops at the first failure.
 */
using System;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;

namespace TELRELIN.Network.Protocols
{
    public class M2A_InviteAllAutoGroupMember : ProtocolBase
    {
        /// <summary>
        /// Both ids start at zero until set, unpacked or parsed.
        /// </summary>
        public long group_id;
        public long login_id;

        public M2A_InviteAllAutoGroupMember()
        {
            ID = ProtocolID.M2A_InviteAllAutoGroupMember;
        }

        public static M2A_InviteAllAutoGroupMember Load(byte[] d)
        {
            var p = new M2A_InviteAllAutoGroupMember();
            p.Unpack(d);
            return p;
        }

        public static M2A_InviteAllAutoGroupMember Load(string s)
        {
            var p = new M2A_InviteAllAutoGroupMember();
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
            p.Pack_int64(group_id);
            // login_id follows group_id. Swapping the order here without changing UnpackMembers
            // would exchange the two values on arrival.
            p.Pack_int64(login_id);
        }

        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            var u = new BinaryUnpacker(d);
            if (unpackID) { ID = (ProtocolID)u.GetU32(); }
            UnpackMembers(ref u);
            // Returns the reader's index after login_id, which is the end of this message's data
            // in d.
            return u.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
            group_id = u.Get_int64();
            login_id = u.Get_int64();
        }

        public override string DefaultToString()
        {
            var sb = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
            if (sb.Length > 0) { sb.Insert(0, '{').Append("},"); }
            // For example, group 26 and login 11 give "1a,b,".
            sb.AppendFormat("{0:x}", group_id).Append(',');
            sb.AppendFormat("{0:x}", login_id).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }

        public override bool DefaultParse(ref string p)
        {
            // Null or empty text is a success and leaves both ids as they were.
            if (string.IsNullOrEmpty(p)) { return true; }
            if (p[0] == '{')
            {
                string temp = p.Substring(1);
                if (base.DefaultParse(ref temp))
                {
                    int index = temp.IndexOf("},", StringComparison.Ordinal);
                    if (index >= 0)
                    {
                        p = temp.Substring(index + 2);
                    }
                }
            }
            // If group_id fails to parse, login_id is never read and keeps its previous value.
            if (!ParseLong(ref p, ref group_id)) { return false; }
            if (!ParseLong(ref p, ref login_id)) { return false; }
            return true;
        }
    }
}
