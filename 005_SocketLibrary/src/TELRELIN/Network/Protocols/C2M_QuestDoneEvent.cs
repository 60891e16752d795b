/*
 * Carries one unsigned 32-bit quest ID with the same binary and text layout as
 * C2M_QuestBeforeCatchEvent; only the ID set in the constructor differs. Packing writes the
 * optional ID header, the base members and questId; unpacking, printing and parsing follow that
 * order. Load builds a new instance from either bytes or text.
 */
using System;
using System.Linq;
using TELRELIN.Network.Protocols.Structure;
namespace TELRELIN.Network.Protocols {
	public class C2M_QuestDoneEvent : ProtocolBase {
		public C2M_QuestDoneEvent()
		{
			// In packed form this ID value is the only thing that tells this message apart from
			// C2M_QuestBeforeCatchEvent, since both payloads are a single uint32.
			ID = ProtocolID.C2M_QuestDoneEvent;
		}
		
		public static C2M_QuestDoneEvent Load( byte[] d)
		{
		    C2M_QuestDoneEvent p = new C2M_QuestDoneEvent();
		    p.Unpack(d);
		    return p;
		}
		
		public static C2M_QuestDoneEvent Load( string s)
		{
		    C2M_QuestDoneEvent p = new C2M_QuestDoneEvent();
		    p.Parse(s);
		    return p;
		}
		public UInt32 questId;
		
		/// <see cref="ProtocolBase.DefaultPack()"/>
		public override byte[] DefaultPack(bool packID)
		{
		    BinaryPacker p = new BinaryPacker ();
		    if (packID) p.PackU32((UInt32)ID);
		    PackMembers (ref p);
		    return p.GetBuffer ();
		}
	
		
		public override void PackMembers(ref BinaryPacker p) {
		    // Base members go before questId, and UnpackMembers reads them back in the same order.
		    base.PackMembers(ref p);
		    	p.Pack_uint32(questId);
		    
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
		    	questId = u.Get_uint32();
		}
		/// <see cref="ProtocolBase.DefaultToString"/>
		public override string DefaultToString() {
		    var sb = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
		    
		    if (sb.Length > 0)
		    	sb.Insert(0, '{').Append("},");
		    	sb.AppendFormat("{0:x}", questId).Append(',');
		    return ProtocolStringBuilderCache.GetStringAndRelease(sb);
		}
		
		/// <see cref="ProtocolBase.DefaultParse"/>
		public override bool DefaultParse(ref String p) {
		    // Null or empty text counts as success and leaves questId at its current value, 0 for
		    // a new instance.
		    if (String.IsNullOrEmpty(p)) return true;
		    
		    if (p[0] == '{') {
		    	String tmp = p.Substring(1);
		        // Base fields are parsed from a copy without the leading brace; p moves past the
		        // first "}," only if that succeeds, otherwise parsing continues from p with the
		        // brace still at its start.
		        if (base.DefaultParse(ref tmp)) {
		            var idx = tmp.IndexOf("}," , StringComparison.Ordinal);
		            if (idx >= 0) p = tmp.Substring(idx + 2);
		        }
		    }
		    
		    
		    if (!ParseUInt(ref p, ref questId)) return false;
		    return true;
		}
		
	}
	
}
