/*
 * Defines a message pairing a RoomID with a loginID, kept in that order in both forms. The binary
 * form follows an optional 32-bit ID; the text form is comma-separated lowercase hex after any
 * braced base section.
 */
using System;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;

namespace TELRELIN.Network.Protocols
{
// M2A_ChatRoomApply
    public class M2A_ChatRoomApply : ProtocolBase
    {
        public Int64 RoomID = default(Int64);
		/// <summary>
		/// Declared and transmitted second. Moving it ahead of RoomID in only one of the four
		/// member methods would swap the two values on the reading side.
		/// </summary>
		public Int64 loginID = default(Int64);
 
        public M2A_ChatRoomApply()
        {
            ID = ProtocolID.M2A_ChatRoomApply;
        }
    
        /// <summary>
        /// Both Load overloads return a new instance rather than reusing one.
        /// </summary>
        public static M2A_ChatRoomApply Load(byte[] d)
        {
            M2A_ChatRoomApply p = new M2A_ChatRoomApply();
            p.Unpack(d);
            return p;
        }
    
        public static M2A_ChatRoomApply Load(string s)
        {
            M2A_ChatRoomApply p = new M2A_ChatRoomApply();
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
            p.Pack_int64(loginID);
        }
    
        public override int DefaultUnpack(byte[] d, bool unpackID) {
            BinaryUnpacker u = new BinaryUnpacker(d);
            if (unpackID) ID = (ProtocolID)u.GetU32();
            UnpackMembers(ref u);
            return u.Index;
        }
    
        public override void UnpackMembers(ref BinaryUnpacker u) {
            base.UnpackMembers(ref u);
            RoomID = u.Get_int64();
            loginID = u.Get_int64();
        }
    
        /// <summary>
        /// Example: RoomID 10 and loginID 11 with an empty base give "a,b,".
        /// </summary>
        public override string DefaultToString() {
            System.Text.StringBuilder sb = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
            if (sb.Length > 0) { sb.Insert(0, '{').Append("},"); }
            sb.AppendFormat("{0:x}", RoomID).Append(',');
            sb.AppendFormat("{0:x}", loginID).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }
    
        /// <summary>
        /// Returns true for null or empty text with both ids unchanged. It returns false as soon as
        /// either ParseLong fails, so loginID is left alone when RoomID fails.
        /// </summary>
        public override bool DefaultParse(ref string p) {
            if (string.IsNullOrEmpty(p)) return true;
            if (p[0] == '{') { string tp = p.Substring(1);
            if (base.DefaultParse(ref tp)) { int i = tp.IndexOf("},", StringComparison.Ordinal); if (i >= 0) { p = tp.Substring(i + 2); } }}
            if (!ParseLong(ref p, ref RoomID)) return false;
            if (!ParseLong(ref p, ref loginID)) return false;
            return true;
        }
    }
}
