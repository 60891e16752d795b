/*
 * Reports the result of a player naming request as a login ID, a result byte and a name string.
 * The wire order is LoginID, resultCode, Name, which differs from the field declaration order;
 * PackMembers, UnpackMembers, DefaultToString and DefaultParse all use that wire order. The nested
 * Result enum and the result property give a signed, typed view of resultCode.
 */
using System;
using System.Linq;
using TELRELIN.Network.Protocols.Structure;

namespace TELRELIN.Network.Protocols
{
	public class M2C_PlayerNaming : ProtocolBase {
		public M2C_PlayerNaming()
		{
			ID = ProtocolID.M2C_PlayerNaming;
		}
		
		public static M2C_PlayerNaming Load( byte[] d)
		{
		    M2C_PlayerNaming p = new M2C_PlayerNaming();
		    p.Unpack(d);
		    return p;
		}
		
		public static M2C_PlayerNaming Load( string s)
		{
		    M2C_PlayerNaming p = new M2C_PlayerNaming();
		    p.Parse(s);
		    return p;
		}
	
		public enum Result
		{
			 Fail = -1,
			 Succeed = 0,
		}
		/// <summary>
		/// The getter reinterprets the byte as signed, so 0xFF becomes -1 (Fail) and 0 becomes
		/// Succeed; the setter casts back, turning Fail into 255 in the default unchecked context.
		/// A byte such as 1 yields a Result value with no name.
		/// </summary>
		public Result result { get { return (Result)(sbyte) resultCode; } set { resultCode = (byte)value; } }
		
		public long LoginID;
		/// <summary>
		/// Starts as an empty string, so a new message has a Name to pack and print without a null.
		/// </summary>
		public string Name = String.Empty;
		public byte resultCode;
		
		/// <see cref="ProtocolBase.DefaultPack()"/>
		public override byte[] DefaultPack(bool packID)
		{
		    BinaryPacker p = new BinaryPacker ();
		    if (packID) p.PackU32((UInt32)ID);
		    PackMembers (ref p);
		    return p.GetBuffer ();
		}
	
		
		public override void PackMembers(ref BinaryPacker p) {
		    base.PackMembers(ref p);
		    	p.Pack_int64(LoginID);
		    	p.Pack_byte(resultCode); // 결과값
		    	// The name comes after resultCode on the wire even though it is declared before
		    	// it, and UnpackMembers reads it last to match.
		    	p.Pack_string(Name);
		    
		}
	
		/// <see cref="ProtocolBase.DefaultUnpack"/>
		public override int DefaultUnpack(byte[] d, bool unpackID) {
		    var u = new BinaryUnpacker(d);
		    
		    if (unpackID) ID = (ProtocolID)u.GetU32();
		    
		    UnpackMembers(ref u);
		    
		    return u.Index;
		}
		
		
		public override void UnpackMembers(ref BinaryUnpacker u) {
		    base.UnpackMembers(ref u);
		    	LoginID = u.Get_int64();
		    	resultCode = u.Get_byte();
		    	Name = u.Get_string();
		}
		/// <see cref="ProtocolBase.DefaultToString"/>
		public override string DefaultToString() {
		    var sb = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
		    
		    if (sb.Length > 0)
		    	sb.Insert(0, '{').Append("},");
		    	sb.AppendFormat("{0:x}", LoginID).Append(',');
		    	// A Fail code prints as ff.
		    	sb.AppendFormat("{0:x}", resultCode).Append(','); // 결과값
		    	// The name is appended as-is, with no quoting.
		    	sb.Append(Name).Append(',');
		    return ProtocolStringBuilderCache.GetStringAndRelease(sb);
		}
		
		/// <see cref="ProtocolBase.DefaultParse"/>
		public override bool DefaultParse(ref String p) {
		    if (String.IsNullOrEmpty(p)) return true;
		    
		    if (p[0] == '{') {
		    	String tmp = p.Substring(1);
		        if (base.DefaultParse(ref tmp)) {
		            var idx = tmp.IndexOf("}," , StringComparison.Ordinal);
		            if (idx >= 0) p = tmp.Substring(idx + 2);
		        }
		    }
		    
		    
		    
		    if (!ParseLong(ref p, ref LoginID)) return false;
		    if (!ParseByte(ref p, ref resultCode)) return false;
		    // Fields are parsed in wire order; a false here leaves LoginID and resultCode already
		    // set from the text.
		    if (!ParseString(ref p, ref Name)) return false;
		    return true;
		}
		
	}
	
}
