/*
 * Carries a 64-bit value named now and a list of DB_POINT_RECORD entries, converted to and from
 * binary and comma-separated text. PackMembers writes base members, now, then the array, and
 * UnpackMembers reads the same sequence, so the two must change together. DefaultToString prints
 * now in hex and the array through ArrayToString, and DefaultParse reads them back in that order.
 */
using System;
using System.Linq;
using TELRELIN.Network.Protocols.Structure;
namespace TELRELIN.Network.Protocols {
	public class M2C_PointRecord : ProtocolBase {
		public M2C_PointRecord()
		{
			ID = ProtocolID.M2C_PointRecord;
		}
		
		public static M2C_PointRecord Load( byte[] d)
		{
		    M2C_PointRecord p = new M2C_PointRecord();
		    p.Unpack(d);
		    return p;
		}
		
		public static M2C_PointRecord Load( string s)
		{
		    M2C_PointRecord p = new M2C_PointRecord();
		    p.Parse(s);
		    return p;
		}
		public Int64 now;
		/// <summary>
		/// Starts empty instead of null, so packing or printing a message that was never filled
		/// still has an array to work with.
		/// </summary>
		public DB_POINT_RECORD[] point_records = new DB_POINT_RECORD[0];
		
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
		    	// now is written as eight bytes before the array; UnpackMembers reads Get_int64
		    	// first for the same reason.
		    	p.Pack_int64(now);
		    	p.PackArray(point_records);
		    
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
		    	now = u.Get_int64();
		    	// The field is replaced with whatever array the unpacker returns, so a reused
		    	// instance does not keep records from an earlier message.
		    	point_records = u.GetArray_ProtocolBase<DB_POINT_RECORD>();
		}
		/// <see cref="ProtocolBase.DefaultToString"/>
		public override string DefaultToString() {
		    var sb = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
		    
		    if (sb.Length > 0)
		    	sb.Insert(0, '{').Append("},");
		    	// The if above covers only the brace line, so now and the records are appended
		    	// even when the base text is empty.
		    	sb.AppendFormat("{0:x}", now).Append(',');
		    	sb.Append(ArrayToString(point_records)).Append(',');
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
		    
		    
		    if (!ParseLong(ref p, ref now)) return false;
		    // On failure point_records still receives the out value, while now keeps what
		    // ParseLong just stored.
		    if (!ParseArray<DB_POINT_RECORD>(ref p, out point_records)) return false;
		    return true;
		}
		
	}
	
}
