/*
 * Defines a request that names a chat room and a player by two 64-bit ids. It has a binary codec
 * and a comma-separated text codec that keep the same order: base part, lRoomID, then lPlayerID.
 * Load builds an instance from either bytes or text.
 */
namespace TELRELIN.Network.Protocols
{
    public class C2M_AddChatRoomMember : ProtocolBase
    {
        public long lRoomID;
        public long lPlayerID;

        public C2M_AddChatRoomMember()
        {
            ID = ProtocolID.C2M_AddChatRoomMember;
        }

        public static C2M_AddChatRoomMember Load(byte[] d)
        {
            var Protocol = new C2M_AddChatRoomMember();
            Protocol.Unpack(d);
            return Protocol;
        }

        public static C2M_AddChatRoomMember Load(string s)
        {
            var Protocol = new C2M_AddChatRoomMember();
            Protocol.Parse(s);
            return Protocol;
        }

        public override byte[] DefaultPack(bool packID = true)
        {
            var p = new BinaryPacker();
            if (packID)
                p.PackU32((uint)ID);
            PackMembers(ref p);
            return p.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
            // Both values are plain int64, so swapping these two writes would silently swap room
            // and player for the reader.
            p.Pack_int64(lRoomID);
            p.Pack_int64(lPlayerID);
        }

        public override int DefaultUnpack(byte[] d, bool unpackID = true)
        {
            var u = new BinaryUnpacker(d);
            if (unpackID)
                ID = (ProtocolID)u.GetU32();
            UnpackMembers(ref u);
            // The returned Index is the unpacker's position once both ids have been read.
            return u.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
            lRoomID = u.Get_int64();
            lPlayerID = u.Get_int64();
        }

        public override string DefaultToString()
        {
            var rt = base.DefaultToString();
            if (rt.Length > 0)
                rt = '{' + rt + "},";
            // With an empty base part, room 16 and player 255 print as "10,ff,".
            rt += lRoomID.ToString("x") + ',';
            rt += lPlayerID.ToString("x") + ',';
            return rt;
        }

        public override bool DefaultParse(ref string p)
        {
            if (string.IsNullOrEmpty(p))
                return true;
            if (p[0] == '{')
            {
                var l = p.Substring(1);
                if (base.DefaultParse(ref l))
                {
                    var i = l.IndexOf("},", System.StringComparison.Ordinal);
                    if (i >= 0)
                        p = l.Substring(i + 2);
                }
            }
            // The room id is parsed first. If that fails, the player id is never parsed and keeps
            // its prior value.
            if (!ParseLong(ref p, ref lRoomID))
                return false;
            if (!ParseLong(ref p, ref lPlayerID))
                return false;
            return true;
        }
    }
}
