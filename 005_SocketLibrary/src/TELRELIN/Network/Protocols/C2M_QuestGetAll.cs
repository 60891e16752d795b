/*
 * Message with no fields of its own: its bytes are only the optional 32-bit ID followed by
 * whatever the base members write, and its text is only the braced base text. Load builds an
 * instance from either form, and filling it changes nothing beyond ID and base state. Its type is
 * carried by the ID set in the constructor.
 */
using System;
using System.Linq;
using TELRELIN.Network.Protocols.Structure;
namespace TELRELIN.Network.Protocols {
	public class C2M_QuestGetAll : ProtocolBase {
		public C2M_QuestGetAll()
		{
			ID = ProtocolID.C2M_QuestGetAll;
		}
		
		public static C2M_QuestGetAll Load( byte[] d)
		{
		    C2M_QuestGetAll p = new C2M_QuestGetAll();
		    p.Unpack(d);
		    return p;
		}
		
		public static C2M_QuestGetAll Load( string s)
		{
		    C2M_QuestGetAll p = new C2M_QuestGetAll();
		    p.Parse(s);
		    return p;
		}
		/// <see cref="ProtocolBase.DefaultPack()"/>
		public override byte[] DefaultPack(bool packID)
		{
		    BinaryPacker p = new BinaryPacker ();
		    // With packID false only the base members are written, since this class adds none.
		    if (packID) p.PackU32((UInt32)ID);
		    PackMembers (ref p);
		    return p.GetBuffer ();
		}
	
		
		public override void PackMembers(ref BinaryPacker p) {
		    base.PackMembers(ref p);
		    
		}
	
		/// <see cref="ProtocolBase.DefaultUnpack"/>
		public override int DefaultUnpack(byte[] d, bool unpackID) {
		    var u = new BinaryUnpacker(d);
		    
		    if (unpackID) ID = (ProtocolID)u.GetU32();
		    
		    UnpackMembers(ref u);
		    
		    // Index is the position reached after the optional ID and the base members, which is
		    // where any following data in d begins.
		    return u.Index;
		}
		
		
		public override void UnpackMembers(ref BinaryUnpacker u) {
		    base.UnpackMembers(ref u);
		    
		}
		/// <see cref="ProtocolBase.DefaultToString"/>
		public override string DefaultToString() {
		    var sb = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
		    
		    // When the base writes nothing the result is an empty string; otherwise it is the base
		    // text wrapped as {…},.
		    if (sb.Length > 0)
		    	sb.Insert(0, '{').Append("},");
		    	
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
		    
		    
		    
		    // Returns true whatever text follows the base part, because no fields are left to
		    // read.
		    return true;
		}
		
	}
	
}
