/*
 * Defines M2C_PointUpdate, a message carrying only a list of DB_POINT_DATA entries, in a file
 * whose name differs from the class name. Unlike A2M_PointUpdate it has no login ID, so its bytes
 * are the optional ID header, the base members, then the array. Binary and text conversion both
 * handle that single array after the base part, and Load builds an instance from either form.
 */
using System;
using System.Linq;
using TELRELIN.Network.Protocols.Structure;
namespace TELRELIN.Network.Protocols {
	public class M2C_PointUpdate : ProtocolBase {
		public M2C_PointUpdate()
		{
			ID = ProtocolID.M2C_PointUpdate;
		}
		
		public static M2C_PointUpdate Load( byte[] d)
		{
		    M2C_PointUpdate p = new M2C_PointUpdate();
		    p.Unpack(d);
		    return p;
		}
		
		public static M2C_PointUpdate Load( string s)
		{
		    M2C_PointUpdate p = new M2C_PointUpdate();
		    p.Parse(s);
		    return p;
		}
		/// <summary>
		/// Empty by default, so a fresh message packs a zero-length list instead of a null.
		/// </summary>
		public DB_POINT_DATA[] points = new DB_POINT_DATA[0];
		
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
		    	// The array is the only payload after the base members, and UnpackMembers reads it
		    	// back with GetArray_ProtocolBase.
		    	p.PackArray(points);
		    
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
		    	// Assigns whatever array the unpacker returns, replacing any list from an earlier
		    	// unpack of the same instance.
		    	points = u.GetArray_ProtocolBase<DB_POINT_DATA>();
		}
		/// <see cref="ProtocolBase.DefaultToString"/>
		public override string DefaultToString() {
		    var sb = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
		    
		    if (sb.Length > 0)
		    	sb.Insert(0, '{').Append("},");
		    	// ArrayToString produces the list's text, and the trailing comma matches the
		    	// separator after each field in the other messages.
		    	sb.Append(ArrayToString(points)).Append(',');
		    return ProtocolStringBuilderCache.GetStringAndRelease(sb);
		}
		
		/// <see cref="ProtocolBase.DefaultParse"/>
		public override bool DefaultParse(ref String p) {
		    if (String.IsNullOrEmpty(p)) return true;
		    
		    if (p[0] == '{') {
		    	String tmp = p.Substring(1);
		        if (base.DefaultParse(ref tmp)) {
		            var idx = tmp.IndexOf("}," , StringComparison.Ordinal);
		            // If the base parse fails, p keeps its leading brace and ParseArray starts
		            // from there.
		            if (idx >= 0) p = tmp.Substring(idx + 2);
		        }
		    }
		    
		    
		    // The out argument means points is overwritten even on failure, so after a false
		    // result it no longer holds the earlier list.
		    if (!ParseArray<DB_POINT_DATA>(ref p, out points)) return false;
		    return true;
		}
		
	}
	
}
