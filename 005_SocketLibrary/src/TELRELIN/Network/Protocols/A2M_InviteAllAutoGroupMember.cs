/*
 * Sends one DB_GROUP_DATA record followed by an array of DB_CLIENT_DATA records. These come on top
 * of whatever members ProtocolToClient adds through the base calls. The binary and text forms both
 * use the order: base members, then group, then clients. DefaultParse stops at the first part that
 * fails, leaving the later parts as they were.
 */
using System;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;

namespace TELRELIN.Network.Protocols
{
    public class A2M_InviteAllAutoGroupMember : ProtocolToClient
    {
        /// <summary>
        /// No initializer, so group holds its type's default until set, unpacked or parsed.
        /// </summary>
        public DB_GROUP_DATA group;
        /// <summary>
        /// Unlike group, clients starts as an empty array, so PackArray has a real array even with
        /// no clients set.
        /// </summary>
        public DB_CLIENT_DATA[] clients = new DB_CLIENT_DATA[0];

        public A2M_InviteAllAutoGroupMember()
        {
            ID = ProtocolID.A2M_InviteAllAutoGroupMember;
        }

        public static A2M_InviteAllAutoGroupMember Load(byte[] d)
        {
            var p = new A2M_InviteAllAutoGroupMember();
            p.Unpack(d);
            return p;
        }

        public static A2M_InviteAllAutoGroupMember Load(string s)
        {
            var p = new A2M_InviteAllAutoGroupMember();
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
            // The false flag matches the one passed to GetProtocolBase in UnpackMembers. group
            // must be packed before clients because the reader takes them in that order.
            p.PackProtocolBase(group, false);
            p.PackArray(clients);
        }

        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            var u = new BinaryUnpacker(d);
            if (unpackID) { ID = (ProtocolID)u.GetU32(); }
            UnpackMembers(ref u);
            // The index after clients tells the caller how many bytes of d this message used.
            return u.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
            group = u.GetProtocolBase<DB_GROUP_DATA>(false);
            clients = u.GetArray_ProtocolBase<DB_CLIENT_DATA>();
        }

        public override string DefaultToString()
        {
            var sb = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
            if (sb.Length > 0) { sb.Insert(0, '{').Append("},"); }
            sb.Append('{').Append(group).Append("},");
            // With base text "B", the result looks like "{B},{group text},clients text,".
            // DefaultParse relies on this layout.
            sb.Append(ArrayToString(clients)).Append(',');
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
                        p = temp.Substring(index + 2);
                    }
                }
            }
            // If group fails to parse, the method returns before touching clients.
            if (!ParseProtocol<DB_GROUP_DATA>(ref p, out group)) { return false; }
            if (!ParseArray<DB_CLIENT_DATA>(ref p, out clients)) { return false; }
            return true;
        }
    }
}
