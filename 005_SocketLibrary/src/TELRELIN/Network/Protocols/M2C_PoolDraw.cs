/*
 * Reports the outcome of a pool draw: a result byte, a GotSlot byte and one DB_POOL_DRAW_RECORD.
 * PackMembers writes base members, result, GotSlot and then the record inline; UnpackMembers reads
 * them back in that order. The Result property gives a PoolDrawResult view of the raw result byte.
 * Text form prints both bytes in hex and the record in braces, and DefaultParse reads the three in
 * the same order.
 */
using System;
using System.Linq;
using TELRELIN.Network.Protocols.Structure;

namespace TELRELIN.Network.Protocols
{
	public class M2C_PoolDraw : ProtocolBase {
		public M2C_PoolDraw()
		{
			ID = ProtocolID.M2C_PoolDraw;
		}
		
		public static M2C_PoolDraw Load( byte[] d)
		{
		    M2C_PoolDraw p = new M2C_PoolDraw();
		    p.Unpack(d);
		    return p;
		}
		
		public static M2C_PoolDraw Load( string s)
		{
		    M2C_PoolDraw p = new M2C_PoolDraw();
		    p.Parse(s);
		    return p;
		}
		/// <summary>
		/// Reading casts the stored byte to PoolDrawResult and setting casts back to byte, so only
		/// one byte ever reaches the wire.
		/// </summary>
		public PoolDrawResult Result { get { return (PoolDrawResult) result; } set { result = (byte)value; } }
		
		public byte result;
		public byte GotSlot;
		/// <summary>
		/// Created up front so a new message has a record to pack and print; UnpackMembers and
		/// DefaultParse both replace this instance.
		/// </summary>
		public DB_POOL_DRAW_RECORD Record = new DB_POOL_DRAW_RECORD ();
		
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
		    	p.Pack_byte(result);
		    	p.Pack_byte(GotSlot);
		    	// The record follows the two bytes directly; GetProtocolBase in UnpackMembers is
		    	// given the same false flag, and the two sides must agree on it to read the record
		    	// back.
		    	p.PackProtocolBase(Record, false);
		    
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
		    	result = u.Get_byte();
		    	GotSlot = u.Get_byte();
		    	Record = u.GetProtocolBase<DB_POOL_DRAW_RECORD>(false);
		}
		/// <see cref="ProtocolBase.DefaultToString"/>
		public override string DefaultToString() {
		    var sb = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
		    
		    if (sb.Length > 0)
		    	sb.Insert(0, '{').Append("},");
		    	// A result of 10 prints as a and a GotSlot of 16 as 10, both in hex.
		    	sb.AppendFormat("{0:x}", result).Append(',');
		    	sb.AppendFormat("{0:x}", GotSlot).Append(',');
		    	// The record's own string conversion supplies the text inside the braces.
		    	sb.Append('{').Append(Record).Append("},");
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
		    
		    
		    if (!ParseByte(ref p, ref result)) return false;
		    if (!ParseByte(ref p, ref GotSlot)) return false;
		    // Record is an out argument, so a failed parse here still replaces it, while result
		    // and GotSlot keep the values already parsed.
		    if (!ParseProtocol<DB_POOL_DRAW_RECORD>(ref p, out Record)) return false;
		    return true;
		}
		
	}
	
}
