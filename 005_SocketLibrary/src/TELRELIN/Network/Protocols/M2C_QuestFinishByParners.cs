/*
 * Carries one unsigned 32-bit quest ID under the M2C_QuestFinishByParners message ID. Its payload
 * layout is the same as M2C_QuestFail's, so in packed form the two differ only in the ID header.
 * PackMembers and UnpackMembers fix the byte order, base members then questID, and DefaultToString
 * and DefaultParse use the matching text order.
 */
using System;
using System.Linq;
using TELRELIN.Network.Protocols.Structure;
namespace TELRELIN.Network.Protocols {
	public class M2C_QuestFinishByParners : ProtocolBase {
		public M2C_QuestFinishByParners()
		{
			// This ID is what separates this message from the other single-quest-ID messages when
			// the header is packed.
			ID = ProtocolID.M2C_QuestFinishByParners;
		}
		
		public static M2C_QuestFinishByParners Load( byte[] d)
		{
		    M2C_QuestFinishByParners p = new M2C_QuestFinishByParners();
		    p.Unpack(d);
		    return p;
		}
		
		public static M2C_QuestFinishByParners Load( string s)
		{
		    M2C_QuestFinishByParners p = new M2C_QuestFinishByParners();
		    p.Parse(s);
		    return p;
		}
		public UInt32 questID;
		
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
		    	p.Pack_uint32(questID);
		    
		}
	
		/// <see cref="ProtocolBase.DefaultUnpack"/>
		public override int DefaultUnpack(byte[] d, bool unpackID) {
		    var u = new BinaryUnpacker(d);
		    
		    if (unpackID) ID = (ProtocolID)u.GetU32();
		    
		    UnpackMembers(ref u);
		    
		    // Index after reading questID marks the end of this message's bytes in d.
		    return u.Index;
		}
		
		
		public override void UnpackMembers(ref BinaryUnpacker u) {
		    base.UnpackMembers(ref u);
		    	questID = u.Get_uint32();
		}
		/// <see cref="ProtocolBase.DefaultToString"/>
		public override string DefaultToString() {
		    var sb = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
		    
		    if (sb.Length > 0)
		    	sb.Insert(0, '{').Append("},");
		    	// The field text is appended outside the if, so it appears whether or not base
		    	// text was wrapped in braces.
		    	sb.AppendFormat("{0:x}", questID).Append(',');
		    return ProtocolStringBuilderCache.GetStringAndRelease(sb);
		}
		
		/// <see cref="ProtocolBase.DefaultParse"/>
		public override bool DefaultParse(ref String p) {
		    if (String.IsNullOrEmpty(p)) return true;
		    
		    if (p[0] == '{') {
		    	String tmp = p.Substring(1);
		        if (base.DefaultParse(ref tmp)) {
		            var idx = tmp.IndexOf("}," , StringComparison.Ordinal);
		            // Only the first "}," in what the base parse left is skipped, so parsing
		            // resumes right after the base section.
		            if (idx >= 0) p = tmp.Substring(idx + 2);
		        }
		    }
		    
		    
		    // Stops at the first failing field and reports false; with questID as the only field,
		    // a false result means the quest ID text could not be read.
		    if (!ParseUInt(ref p, ref questID)) return false;
		    return true;
		}
		
	}
	
}
