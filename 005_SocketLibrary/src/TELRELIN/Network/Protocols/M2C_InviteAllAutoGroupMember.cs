/*
 * A message with no fields of its own on top of ProtocolBase. Packing writes the optional ID and
 * the base members, and unpacking reads the same. The text form holds only the braced base part,
 * which DefaultParse skips.
 */
using System;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;

namespace TELRELIN.Network.Protocols
{
    public class M2C_InviteAllAutoGroupMember : ProtocolBase
    {

        public M2C_InviteAllAutoGroupMember()
        {
            ID = ProtocolID.M2C_InviteAllAutoGroupMember;
        }

        public static M2C_InviteAllAutoGroupMember Load(byte[] d)
        {
            var p = new M2C_InviteAllAutoGroupMember();
            p.Unpack(d);
            return p;
        }

        public static M2C_InviteAllAutoGroupMember Load(string s)
        {
            var p = new M2C_InviteAllAutoGroupMember();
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
            // Only the base members are written. New fields would go after this call, at the
            // matching place in UnpackMembers.
            base.PackMembers(ref p);
        }

        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            var u = new BinaryUnpacker(d);
            if (unpackID) { ID = (ProtocolID)u.GetU32(); }
            UnpackMembers(ref u);
            // With no own fields, the index returned is where the base members end.
            return u.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
        }

        public override string DefaultToString()
        {
            var sb = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
            // The result is an empty string when the base writes no text, otherwise "{...},".
            if (sb.Length > 0) { sb.Insert(0, '{').Append("},"); }
            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }

        public override bool DefaultParse(ref string p)
        {
            if (string.IsNullOrEmpty(p)) { return true; }
            if (p[0] == '{')
            {
                string temp = p.Substring(1);
                if (base.DefaultParse(ref temp))
                {
                    int index = temp.IndexOf("},", StringComparison.Ordinal);
                    if (index >= 0)
                    {
                        // p is moved past the base part, but nothing reads further, so any
                        // trailing text is ignored.
                        p = temp.Substring(index + 2);
                    }
                }
            }
            // Returns true even if base.DefaultParse failed, since no field of this class remains
            // to check.
            return true;
        }
    }
}
