/*
 * Defines C2M_ChangeToFormalGroupMember, a message with no fields of its own, so its ProtocolID
 * carries its whole meaning. Packing writes only the optional ID and the base members. The text
 * form is just the base text in braces, or an empty string when the base writes nothing.
 */
using System;
using TELRELIN.Network.Protocols.Structure;

namespace TELRELIN.Network.Protocols
{
	#region C2M_ChangeToFormalGroupMember
	/// <summary>
	/// With no body of its own, the index returned by DefaultUnpack covers only the ID, when read,
	/// and the base members.
	/// </summary>
	public class C2M_ChangeToFormalGroupMember : ProtocolBase
	{
        public C2M_ChangeToFormalGroupMember()
		{
			ID = ProtocolID.C2M_ChangeToFormalGroupMember;
		}

		/// <summary>
		/// bytes닒구쿵럿쀼돨MSG_C2M_ChangeToFormalGroupMember斤口
		/// </summary>
		public static C2M_ChangeToFormalGroupMember Load(byte[] d)
		{
			C2M_ChangeToFormalGroupMember p = new C2M_ChangeToFormalGroupMember();
			p.Unpack(d);
			return p;
		}

		/// <summary>
		/// string닒구쿵럿쀼돨MSG_C2M_ChangeToFormalGroupMember斤口
		/// </summary>
		public static C2M_ChangeToFormalGroupMember Load(string s)
		{
			C2M_ChangeToFormalGroupMember p = new C2M_ChangeToFormalGroupMember();
			p.Parse(s);
			return p;
		}

        #region DefaultHandle
        public override byte[] DefaultPack(bool packID)
        {
            var p = new TELRELIN.Network.BinaryPacker();
            if(packID) p.PackU32((uint)this.ID);
            PackMembers(ref p);
            return p.GetBuffer();
        }

		public override void PackMembers(ref BinaryPacker p)
		{
			base.PackMembers(ref p);
		}

        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            var bp = new TELRELIN.Network.BinaryUnpacker(d);
			if (unpackID) this.ID = (ProtocolID)bp.GetU32();
			UnpackMembers(ref bp);
			return bp.Index;
		}

		public override void UnpackMembers(ref BinaryUnpacker u)
		{
			base.UnpackMembers(ref u);
		}

		public override string DefaultToString()
		{
			var sbpt = ProtocolStringBuilderCache.Acquire( 128 )
				.Append(base.DefaultToString());
			if (sbpt.Length > 0) sbpt.Insert(0, '{').Append("},");

			// With no own fields, the result is either the braced base text or an empty string.
			return ProtocolStringBuilderCache.GetStringAndRelease(sbpt);
		}

		public override bool DefaultParse(ref string p)
		{
			// An empty string and a string holding only the base section both succeed; text that
			// does not start with '{' is not read and still returns true.
			if (string.IsNullOrEmpty(p)) return true;

			if (p[0] == '{') {
				var substr = p.Substring(1);
				if (base.DefaultParse(ref substr)) {
					var i = substr.IndexOf("},", StringComparison.Ordinal);
					if (i >= 0) p = substr.Substring(i + 2);
				}
			}
			return true;
		}
        #endregion
	}
	#endregion
}
