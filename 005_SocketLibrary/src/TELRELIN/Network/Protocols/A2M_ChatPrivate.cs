/*
 * Defines a private chat message derived from ProtocolToClient rather than ProtocolBase, so the
 * base calls in PackMembers, UnpackMembers, DefaultToString and DefaultParse go through that class
 * first. After the base members it carries msg, SenderName, SenderID, ReciverID and cIcon, in that
 * order, in both the binary and the text form. Numbers are printed as lowercase hex. The static
 * Load overloads build an instance and fill it from bytes or text.
 */
using System;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;

namespace TELRELIN.Network.Protocols
{
// A2M_ChatPrivate
    public class A2M_ChatPrivate : ProtocolToClient
    {
        /// <summary>
        /// Left null until assigned or read, unlike msg, which starts empty.
        /// </summary>
        public string SenderName;
        public Int64 SenderID = default(Int64);
		public Int64 ReciverID = default(Int64);
		public byte cIcon =default(byte);
        public string msg = string.Empty;
 
        public A2M_ChatPrivate()
        {
            ID = ProtocolID.A2M_ChatPrivate;
        }
    
        public static A2M_ChatPrivate Load(byte[] d)
        {
            A2M_ChatPrivate p = new A2M_ChatPrivate();
            p.Unpack(d);
            return p;
        }
    
        public static A2M_ChatPrivate Load(string s)
        {
            A2M_ChatPrivate p = new A2M_ChatPrivate();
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
        /// The two 64-bit ids sit next to each other, sender before receiver. Swapping them on one
        /// side alone would swap the two identities on the other.
        /// </summary>
        public override void PackMembers(ref BinaryPacker p) {
            base.PackMembers(ref p);
            p.Pack_string(msg);
            p.Pack_string(SenderName);
            p.Pack_int64(SenderID);
            p.Pack_int64(ReciverID);
            p.Pack_byte(cIcon);
        }
    
        public override int DefaultUnpack(byte[] d, bool unpackID) {
            BinaryUnpacker u = new BinaryUnpacker(d);
            if (unpackID) ID = (ProtocolID)u.GetU32();
            UnpackMembers(ref u);
            return u.Index;
        }
    
        public override void UnpackMembers(ref BinaryUnpacker u) {
            base.UnpackMembers(ref u);
            msg = u.Get_string();
            SenderName = u.Get_string();
            SenderID = u.Get_int64();
            ReciverID = u.Get_int64();
            cIcon = u.Get_byte();
        }
    
        /// <summary>
        /// Example: SenderID 1 and ReciverID 255 show as "1,ff," after the two strings.
        /// </summary>
        public override string DefaultToString() {
            System.Text.StringBuilder sb = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
            if (sb.Length > 0) { sb.Insert(0, '{').Append("},"); }
            sb.Append(msg).Append(',');
            sb.Append(SenderName).Append(',');
            sb.AppendFormat("{0:x}", SenderID).Append(',');
            sb.AppendFormat("{0:x}", ReciverID).Append(',');
            sb.AppendFormat("{0:x}", cIcon).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }
    
        /// <summary>
        /// Null or empty text returns true. Otherwise a leading braced base section is handed to
        /// the base parser before the five fields are read.
        /// </summary>
        public override bool DefaultParse(ref string p) {
            if (string.IsNullOrEmpty(p)) return true;
            if (p[0] == '{') { string tp = p.Substring(1);
            if (base.DefaultParse(ref tp)) { int i = tp.IndexOf("},", StringComparison.Ordinal); if (i >= 0) { p = tp.Substring(i + 2); } }}
            if (!ParseString(ref p, ref msg)) return false;
            if (!ParseString(ref p, ref SenderName)) return false;
            if (!ParseLong(ref p, ref SenderID)) return false;
            if (!ParseLong(ref p, ref ReciverID)) return false;
            if (!ParseByte(ref p, ref cIcon)) return false;
            return true;
        }
    }
}
