/*
 * Defines two messages. One carries a nested DB_ChatRoom_Content plus an int64 array of receiver
 * ids; the other carries a single RoomID. Both follow the same path: the constructor stamps the
 * ProtocolID, Load fills a new instance from bytes or text, and DefaultPack and DefaultUnpack
 * optionally frame the members with a 32-bit ID. DefaultToString and DefaultParse mirror the
 * member order in comma-separated text.
 */
using System;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;

namespace TELRELIN.Network.Protocols
{
// A2M_ChatRoom
    public class A2M_ChatRoom : ProtocolBase
    {
        /// <summary>
        /// Starts as a new instance. UnpackMembers and DefaultParse replace the reference rather
        /// than filling the existing object.
        /// </summary>
        public DB_ChatRoom_Content Content = new DB_ChatRoom_Content();
        public long[] ReciverID = new long[0];
 
        public A2M_ChatRoom()
        {
            ID = ProtocolID.A2M_ChatRoom;
        }
    
        public static A2M_ChatRoom Load(byte[] d)
        {
            A2M_ChatRoom p = new A2M_ChatRoom();
            p.Unpack(d);
            return p;
        }
    
        public static A2M_ChatRoom Load(string s)
        {
            A2M_ChatRoom p = new A2M_ChatRoom();
            p.Parse(s);
            return p;
        }
    
        public override byte[] DefaultPack(bool packID) {
            BinaryPacker p = new BinaryPacker();
            if (packID) p.PackU32((UInt32)ID);
            PackMembers(ref p);
            return p.GetBuffer();
        }
    
        /// <summary>
        /// The nested content is written through PackProtocolBase before the array. UnpackMembers
        /// reads it back with GetProtocolBase&lt;DB_ChatRoom_Content&gt; at the same position.
        /// </summary>
        public override void PackMembers(ref BinaryPacker p) {
            base.PackMembers(ref p);
            p.PackProtocolBase(Content);
            p.PackArray(ReciverID);
        }
    
        public override int DefaultUnpack(byte[] d, bool unpackID) {
            BinaryUnpacker u = new BinaryUnpacker(d);
            if (unpackID) ID = (ProtocolID)u.GetU32();
            UnpackMembers(ref u);
            return u.Index;
        }
    
        public override void UnpackMembers(ref BinaryUnpacker u) {
            base.UnpackMembers(ref u);
            Content = u.GetProtocolBase<DB_ChatRoom_Content>();
            ReciverID = u.GetArray_int64();
        }
    
        /// <summary>
        /// The nested content's own text is wrapped as "{content}," and followed by the array text
        /// and a comma.
        /// </summary>
        public override string DefaultToString() {
            System.Text.StringBuilder sb = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
            if (sb.Length > 0) { sb.Insert(0, '{').Append("},"); }
            sb.Append('{').Append(Content).Append("},");
            sb.Append(ArrayToString(ReciverID)).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }
    
        public override bool DefaultParse(ref string p) {
            if (string.IsNullOrEmpty(p)) return true;
            if (p[0] == '{') { string tp = p.Substring(1);
            if (base.DefaultParse(ref tp)) { int i = tp.IndexOf("},", StringComparison.Ordinal); if (i >= 0) { p = tp.Substring(i + 2); } }}
            // ParseProtocol and ParseArray assign through out, so both fields take whatever the
            // helpers assign, including on failure.
            if (!ParseProtocol<DB_ChatRoom_Content>(ref p, out Content)) return false;
            if (!ParseArray(ref p, out ReciverID)) return false;
            return true;
        }
    }

// C2M_ChatRoomApply
    public class C2M_ChatRoomApply : ProtocolBase
    {
        /// <summary>
        /// RoomID is the only field. With an empty base its text form is the hex value and a comma,
        /// e.g. RoomID 4096 gives "1000,".
        /// </summary>
        public Int64 RoomID = default(Int64);
 
        public C2M_ChatRoomApply()
        {
            ID = ProtocolID.C2M_ChatRoomApply;
        }
    
        public static C2M_ChatRoomApply Load(byte[] d)
        {
            C2M_ChatRoomApply p = new C2M_ChatRoomApply();
            p.Unpack(d);
            return p;
        }
    
        public static C2M_ChatRoomApply Load(string s)
        {
            C2M_ChatRoomApply p = new C2M_ChatRoomApply();
            p.Parse(s);
            return p;
        }
    
        public override byte[] DefaultPack(bool packID) {
            BinaryPacker p = new BinaryPacker();
            if (packID) p.PackU32((UInt32)ID);
            PackMembers(ref p);
            return p.GetBuffer();
        }
    
        public override void PackMembers(ref BinaryPacker p) {
            base.PackMembers(ref p);
            p.Pack_int64(RoomID);
        }
    
        /// <summary>
        /// Reads the optional 32-bit ID and then RoomID, and returns the unpacker's Index.
        /// </summary>
        public override int DefaultUnpack(byte[] d, bool unpackID) {
            BinaryUnpacker u = new BinaryUnpacker(d);
            if (unpackID) ID = (ProtocolID)u.GetU32();
            UnpackMembers(ref u);
            return u.Index;
        }
    
        public override void UnpackMembers(ref BinaryUnpacker u) {
            base.UnpackMembers(ref u);
            RoomID = u.Get_int64();
        }
    
        public override string DefaultToString() {
            System.Text.StringBuilder sb = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
            if (sb.Length > 0) { sb.Insert(0, '{').Append("},"); }
            sb.AppendFormat("{0:x}", RoomID).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }
    
        /// <summary>
        /// Null or empty text succeeds without changes. Otherwise RoomID is parsed after any braced
        /// base section.
        /// </summary>
        public override bool DefaultParse(ref string p) {
            if (string.IsNullOrEmpty(p)) return true;
            if (p[0] == '{') { string tp = p.Substring(1);
            if (base.DefaultParse(ref tp)) { int i = tp.IndexOf("},", StringComparison.Ordinal); if (i >= 0) { p = tp.Substring(i + 2); } }}
            if (!ParseLong(ref p, ref RoomID)) return false;
            return true;
        }
    }
}
