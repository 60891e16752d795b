/*
 * Defines a message carrying two 64-bit ids, group_id and login_id, in a binary form and a text
 * form. PackMembers and UnpackMembers write and read the base members first and then the two ids
 * in one fixed order, so the two methods must change together. DefaultToString prints each id as
 * lowercase hex followed by a comma. DefaultParse reads the ids back in the same order, after
 * skipping a braced base section if the text starts with one.
 */
using System;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;

namespace TELRELIN.Network.Protocols
{
// M2A_ChangeToFormalGroupMember
    public class M2A_ChangeToFormalGroupMember : ProtocolBase
    {
        public long group_id = default(long);
        public long login_id = default(long);
 
        public M2A_ChangeToFormalGroupMember()
        {
            ID = ProtocolID.M2A_ChangeToFormalGroupMember;
        }
    
        public static M2A_ChangeToFormalGroupMember Load(byte[] d)
        {
            M2A_ChangeToFormalGroupMember p = new M2A_ChangeToFormalGroupMember();
            p.Unpack(d);
            return p;
        }
    
        public static M2A_ChangeToFormalGroupMember Load(string s)
        {
            M2A_ChangeToFormalGroupMember p = new M2A_ChangeToFormalGroupMember();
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
            p.Pack_int64(group_id);
            p.Pack_int64(login_id);
        }
    
        /// <summary>
        /// Returns the unpacker's Index once every field is read. The 32-bit ID is read first only
        /// when unpackID is set, which mirrors packID in DefaultPack.
        /// </summary>
        public override int DefaultUnpack(byte[] d, bool unpackID) {
            BinaryUnpacker u = new BinaryUnpacker(d);
            if (unpackID) ID = (ProtocolID)u.GetU32();
            UnpackMembers(ref u);
            return u.Index;
        }
    
        public override void UnpackMembers(ref BinaryUnpacker u) {
            base.UnpackMembers(ref u);
            group_id = u.Get_int64();
            login_id = u.Get_int64();
        }
    
        /// <summary>
        /// Example: with an empty base string, group_id 255 and login_id 16 give "ff,10,".
        /// </summary>
        public override string DefaultToString() {
            System.Text.StringBuilder sb = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
            if (sb.Length > 0) { sb.Insert(0, '{').Append("},"); }
            sb.AppendFormat("{0:x}", group_id).Append(',');
            sb.AppendFormat("{0:x}", login_id).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }
    
        /// <summary>
        /// Null or empty text returns true and leaves both ids untouched. A failed id parse returns
        /// false at once.
        /// </summary>
        public override bool DefaultParse(ref string p) {
            if (string.IsNullOrEmpty(p)) return true;
            if (p[0] == '{') { string tp = p.Substring(1);
            if (base.DefaultParse(ref tp)) { int i = tp.IndexOf("},", StringComparison.Ordinal); if (i >= 0) { p = tp.Substring(i + 2); } }}
            if (!ParseLong(ref p, ref group_id)) return false;
            if (!ParseLong(ref p, ref login_id)) return false;
            return true;
        }
    }
}
