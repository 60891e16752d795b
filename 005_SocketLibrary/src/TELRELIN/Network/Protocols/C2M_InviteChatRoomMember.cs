/*
 * Carries a room id, a room name and a player id after the base members. The binary and text forms
 * use that same order. The two ids are int64 values and appear in the text in hexadecimal, while
 * the name is appended as it is. DefaultParse reads the fields back one by one and stops at the
 * first failure.
 */
using System;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;

namespace TELRELIN.Network.Protocols
{
    public class C2M_InviteChatRoomMember : ProtocolBase
    {
        public long lRoomID;
        /// <summary>
        /// Unlike the string fields in the other messages, pRoomName has no initializer, so it is
        /// null until it is set, unpacked or parsed.
        /// </summary>
        public string pRoomName;
        public long lPlayerID;

        public C2M_InviteChatRoomMember()
        {
            ID = ProtocolID.C2M_InviteChatRoomMember;
        }

        public static C2M_InviteChatRoomMember Load(byte[] d)
        {
            var p = new C2M_InviteChatRoomMember();
            p.Unpack(d);
            return p;
        }

        public static C2M_InviteChatRoomMember Load(string s)
        {
            var p = new C2M_InviteChatRoomMember();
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
            p.Pack_int64(lRoomID);
            // The name sits between the two int64 values. UnpackMembers must read a string at the
            // same point for lPlayerID to line up.
            p.Pack_string(pRoomName);
            p.Pack_int64(lPlayerID);
        }

        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            var u = new BinaryUnpacker(d);
            if (unpackID) { ID = (ProtocolID)u.GetU32(); }
            UnpackMembers(ref u);
            // Returns the index just past lPlayerID.
            return u.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
            lRoomID = u.Get_int64();
            pRoomName = u.Get_string();
            lPlayerID = u.Get_int64();
        }

        public override string DefaultToString()
        {
            var sb = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
            if (sb.Length > 0) { sb.Insert(0, '{').Append("},"); }
            // For example, room 16, name "lobby" and player 42 give "10,lobby,2a,".
            sb.AppendFormat("{0:x}", lRoomID).Append(',');
            sb.Append(pRoomName).Append(',');
            sb.AppendFormat("{0:x}", lPlayerID).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }

        public override bool DefaultParse(ref string p)
        {
            // Null or empty text is a success and changes no field.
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
            // Each field is parsed only if the previous one succeeded. A failure leaves that field
            // and all later ones as they were.
            if (!ParseLong(ref p, ref lRoomID)) { return false; }
            if (!ParseString(ref p, ref pRoomName)) { return false; }
            if (!ParseLong(ref p, ref lPlayerID)) { return false; }
            return true;
        }
    }
}
