/*
 * Defines four chat messages that share one serialization scheme: a binary form built with
 * BinaryPacker and BinaryUnpacker, and a comma-separated text form. Each constructor stamps its
 * ProtocolID, and the static Load overloads create a fresh instance and fill it from bytes or
 * text. DefaultPack and DefaultUnpack optionally add a leading 32-bit ID before the members. In
 * every class msg comes first on the wire and in text even though it is declared last. The field
 * order in PackMembers, UnpackMembers, DefaultToString and DefaultParse must stay identical, and
 * the group and M2A forms also carry an int64 array.
 */
using System;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;

namespace TELRELIN.Network.Protocols
{
// A2M_Chat
    public class A2M_Chat : ProtocolBase
    {
        /// <summary>
        /// SenderName has no initializer, so it stays null until it is set or read. The other
        /// fields start at zero or empty.
        /// </summary>
        public string SenderName;
        public Int64 SenderID = default(Int64);
		public byte cIcon = default(byte);
        public string msg = string.Empty;
 
        public A2M_Chat()
        {
            ID = ProtocolID.A2M_Chat;
        }
    
        /// <summary>
        /// Both Load overloads create a new instance, whose constructor has already set ID, and
        /// fill it through the inherited Unpack or Parse.
        /// </summary>
        public static A2M_Chat Load(byte[] d)
        {
            A2M_Chat p = new A2M_Chat();
            p.Unpack(d);
            return p;
        }
    
        public static A2M_Chat Load(string s)
        {
            A2M_Chat p = new A2M_Chat();
            p.Parse(s);
            return p;
        }
    
        /// <summary>
        /// Writes the 32-bit ID only when packID is true. The reading side must pass the same
        /// choice as unpackID to DefaultUnpack; otherwise every following field is read from the
        /// wrong offset.
        /// </summary>
        public override byte[] DefaultPack(bool packID) {
            BinaryPacker p = new BinaryPacker();
            if (packID) p.PackU32((UInt32)ID);
            PackMembers(ref p);
            return p.GetBuffer();
        }
    
        /// <summary>
        /// Wire order is base members, msg, SenderName, SenderID, cIcon. UnpackMembers reads in
        /// exactly this order, so reordering one side alone shifts every later field.
        /// </summary>
        public override void PackMembers(ref BinaryPacker p) {
            base.PackMembers(ref p);
            p.Pack_string(msg);
            p.Pack_string(SenderName);
            p.Pack_int64(SenderID);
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
            cIcon = u.Get_byte();
        }
    
        /// <summary>
        /// Strings are appended as they are and numbers as lowercase hex, each followed by a comma.
        /// A base string that is not empty is wrapped as "{...}," ahead of the fields. Example: msg
        /// "hi", SenderName "n", SenderID 26 and cIcon 10 give "hi,n,1a,a,".
        /// </summary>
        public override string DefaultToString() {
            System.Text.StringBuilder sb = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
            if (sb.Length > 0) { sb.Insert(0, '{').Append("},"); }
            sb.Append(msg).Append(',');
            sb.Append(SenderName).Append(',');
            sb.AppendFormat("{0:x}", SenderID).Append(',');
            sb.AppendFormat("{0:x}", cIcon).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }
    
        /// <summary>
        /// Null or empty text returns true without touching the fields. A leading '{' marks a base
        /// section: the base parses the text after the brace, and on success everything up to and
        /// including the first "}," is dropped before the fields are read.
        /// </summary>
        public override bool DefaultParse(ref string p) {
            if (string.IsNullOrEmpty(p)) return true;
            if (p[0] == '{') { string tp = p.Substring(1);
            if (base.DefaultParse(ref tp)) { int i = tp.IndexOf("},", StringComparison.Ordinal); if (i >= 0) { p = tp.Substring(i + 2); } }}
            // Each Parse helper works on p by reference. The first failure returns false, and the
            // fields after it keep their previous values.
            if (!ParseString(ref p, ref msg)) return false;
            if (!ParseString(ref p, ref SenderName)) return false;
            if (!ParseLong(ref p, ref SenderID)) return false;
            if (!ParseByte(ref p, ref cIcon)) return false;
            return true;
        }
    }

// C2M_Chat
    public class C2M_Chat : ProtocolBase
    {
        public byte type = default(byte);
        public Int64 extraID = default(Int64);
        public string msg = string.Empty;
 
        public C2M_Chat()
        {
            ID = ProtocolID.C2M_Chat;
        }
    
        public static C2M_Chat Load(byte[] d)
        {
            C2M_Chat p = new C2M_Chat();
            p.Unpack(d);
            return p;
        }
    
        public static C2M_Chat Load(string s)
        {
            C2M_Chat p = new C2M_Chat();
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
        /// Order here is msg, type, extraID rather than declaration order. UnpackMembers,
        /// DefaultToString and DefaultParse follow the same sequence.
        /// </summary>
        public override void PackMembers(ref BinaryPacker p) {
            base.PackMembers(ref p);
            p.Pack_string(msg);
            p.Pack_byte(type);
            p.Pack_int64(extraID);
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
            type = u.Get_byte();
            extraID = u.Get_int64();
        }
    
        /// <summary>
        /// Example: msg "ok", type 2 and extraID 300 with an empty base give "ok,2,12c,".
        /// </summary>
        public override string DefaultToString() {
            System.Text.StringBuilder sb = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
            if (sb.Length > 0) { sb.Insert(0, '{').Append("},"); }
            sb.Append(msg).Append(',');
            sb.AppendFormat("{0:x}", type).Append(',');
            sb.AppendFormat("{0:x}", extraID).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }
    
        /// <summary>
        /// Same flow as A2M_Chat.DefaultParse, but with a byte and then a long after msg.
        /// </summary>
        public override bool DefaultParse(ref string p) {
            if (string.IsNullOrEmpty(p)) return true;
            if (p[0] == '{') { string tp = p.Substring(1);
            if (base.DefaultParse(ref tp)) { int i = tp.IndexOf("},", StringComparison.Ordinal); if (i >= 0) { p = tp.Substring(i + 2); } }}
            if (!ParseString(ref p, ref msg)) return false;
            if (!ParseByte(ref p, ref type)) return false;
            if (!ParseLong(ref p, ref extraID)) return false;
            return true;
        }
    }

// A2M_ChatGroup
    public class A2M_ChatGroup : ProtocolBase
    {
        public string SenderName;
        public Int64 SenderID = default(Int64);
		/// <summary>
		/// Starts as an empty array rather than null. DefaultParse replaces it through an out
		/// argument, so it is reassigned on every parse that reaches that step.
		/// </summary>
		public long[] ReciverID = new long[0];
		public byte cIcon = default(byte);
        public string msg = string.Empty;
 
        public A2M_ChatGroup()
        {
            ID = ProtocolID.A2M_ChatGroup;
        }
    
        public static A2M_ChatGroup Load(byte[] d)
        {
            A2M_ChatGroup p = new A2M_ChatGroup();
            p.Unpack(d);
            return p;
        }
    
        public static A2M_ChatGroup Load(string s)
        {
            A2M_ChatGroup p = new A2M_ChatGroup();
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
        /// ReciverID sits between SenderID and cIcon. PackArray writes it and GetArray_int64 reads
        /// it back at the same position.
        /// </summary>
        public override void PackMembers(ref BinaryPacker p) {
            base.PackMembers(ref p);
            p.Pack_string(msg);
            p.Pack_string(SenderName);
            p.Pack_int64(SenderID);
            p.PackArray(ReciverID);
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
            ReciverID = u.GetArray_int64();
            cIcon = u.Get_byte();
        }
    
        /// <summary>
        /// The array is rendered by the inherited ArrayToString and followed by a comma, like the
        /// scalar fields.
        /// </summary>
        public override string DefaultToString() {
            System.Text.StringBuilder sb = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
            if (sb.Length > 0) { sb.Insert(0, '{').Append("},"); }
            sb.Append(msg).Append(',');
            sb.Append(SenderName).Append(',');
            sb.AppendFormat("{0:x}", SenderID).Append(',');
            sb.Append(ArrayToString(ReciverID)).Append(',');
            sb.AppendFormat("{0:x}", cIcon).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }
    
        /// <summary>
        /// Because ParseArray uses out, ReciverID is overwritten even when it returns false. Fields
        /// parsed before it keep their new values.
        /// </summary>
        public override bool DefaultParse(ref string p) {
            if (string.IsNullOrEmpty(p)) return true;
            if (p[0] == '{') { string tp = p.Substring(1);
            if (base.DefaultParse(ref tp)) { int i = tp.IndexOf("},", StringComparison.Ordinal); if (i >= 0) { p = tp.Substring(i + 2); } }}
            if (!ParseString(ref p, ref msg)) return false;
            if (!ParseString(ref p, ref SenderName)) return false;
            if (!ParseLong(ref p, ref SenderID)) return false;
            if (!ParseArray(ref p, out ReciverID)) return false;
            if (!ParseByte(ref p, ref cIcon)) return false;
            return true;
        }
    }

// M2A_Chat
    public class M2A_Chat : ProtocolBase
    {
        /// <summary>
        /// Only SenderName lacks an initializer. Type, ReciverName and the extraID array start as
        /// zero, empty string and empty array.
        /// </summary>
        public string SenderName;
        public Int64 SenderID = default(Int64);
		public byte Type = default(byte);
		public string ReciverName = string.Empty;
		public long[] extraID = new long[0];
		public byte cIcon = default(byte);
        public string msg = string.Empty;
 
        public M2A_Chat()
        {
            ID = ProtocolID.M2A_Chat;
        }
    
        public static M2A_Chat Load(byte[] d)
        {
            M2A_Chat p = new M2A_Chat();
            p.Unpack(d);
            return p;
        }
    
        public static M2A_Chat Load(string s)
        {
            M2A_Chat p = new M2A_Chat();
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
        /// Seven fields follow the base, in the order msg, SenderName, SenderID, Type, ReciverName,
        /// extraID, cIcon. UnpackMembers, DefaultToString and DefaultParse all repeat this order.
        /// </summary>
        public override void PackMembers(ref BinaryPacker p) {
            base.PackMembers(ref p);
            p.Pack_string(msg);
            p.Pack_string(SenderName);
            p.Pack_int64(SenderID);
            p.Pack_byte(Type);
            p.Pack_string(ReciverName);
            p.PackArray(extraID);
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
            Type = u.Get_byte();
            ReciverName = u.Get_string();
            extraID = u.GetArray_int64();
            cIcon = u.Get_byte();
        }
    
        /// <summary>
        /// Example: msg "m", SenderName "s", SenderID 16, Type 1, ReciverName "r" and cIcon 0 give
        /// "m,s,10,1,r,", then ArrayToString's output for extraID, then ",0,".
        /// </summary>
        public override string DefaultToString() {
            System.Text.StringBuilder sb = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
            if (sb.Length > 0) { sb.Insert(0, '{').Append("},"); }
            sb.Append(msg).Append(',');
            sb.Append(SenderName).Append(',');
            sb.AppendFormat("{0:x}", SenderID).Append(',');
            sb.AppendFormat("{0:x}", Type).Append(',');
            sb.Append(ReciverName).Append(',');
            sb.Append(ArrayToString(extraID)).Append(',');
            sb.AppendFormat("{0:x}", cIcon).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }
    
        /// <summary>
        /// Reads two strings, a long, a byte, a string, an array and a byte in turn. Any failed
        /// step returns false at once.
        /// </summary>
        public override bool DefaultParse(ref string p) {
            if (string.IsNullOrEmpty(p)) return true;
            if (p[0] == '{') { string tp = p.Substring(1);
            if (base.DefaultParse(ref tp)) { int i = tp.IndexOf("},", StringComparison.Ordinal); if (i >= 0) { p = tp.Substring(i + 2); } }}
            if (!ParseString(ref p, ref msg)) return false;
            if (!ParseString(ref p, ref SenderName)) return false;
            if (!ParseLong(ref p, ref SenderID)) return false;
            if (!ParseByte(ref p, ref Type)) return false;
            if (!ParseString(ref p, ref ReciverName)) return false;
            if (!ParseArray(ref p, out extraID)) return false;
            if (!ParseByte(ref p, ref cIcon)) return false;
            return true;
        }
    }
}
