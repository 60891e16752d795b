/*
 * Defines two message classes, C2M_ChangePlayerIcon and M2C_ChangePlayerIcon. Each carries one
 * cIcon byte, and they differ only in the ProtocolID their constructors set. Each packs its base
 * members and then cIcon into a binary buffer, optionally preceded by the 32-bit ID, and reads
 * them back in the same order. The text form wraps a non-empty base part in braces and writes
 * cIcon as lower-case hex followed by a comma. Parsing walks the same layout back.
 */
using System;
using TELRELIN.Network.Protocols.Structure;

namespace TELRELIN.Network.Protocols
{
	#region C2M_ChangePlayerIcon
	/// <summary>
	/// Only the constructor's ID separates this class from M2C_ChangePlayerIcon, so a body packed
	/// without the ID fits either class.
	/// </summary>
	public class C2M_ChangePlayerIcon : ProtocolBase
	{
		public byte	cIcon	; // 뒤랗콱렷돨u8Icon

		public C2M_ChangePlayerIcon()
		{
			ID = ProtocolID.C2M_ChangePlayerIcon;
		}

		/// <summary>
		/// bytes닒구쿵럿쀼돨MSG_C2M_ChangePlayerIcon斤口
		/// </summary>
		public static C2M_ChangePlayerIcon Load(byte[] d)
		{
			C2M_ChangePlayerIcon p = new C2M_ChangePlayerIcon();
			p.Unpack(d);
			return p;
		}

		/// <summary>
		/// string닒구쿵럿쀼돨MSG_C2M_ChangePlayerIcon斤口
		/// </summary>
		public static C2M_ChangePlayerIcon Load(string s)
		{
			C2M_ChangePlayerIcon p = new C2M_ChangePlayerIcon();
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
			// cIcon follows the base members; UnpackMembers reads it at the same point.
			p.Pack_byte(this.cIcon);
		}

        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            var bp = new TELRELIN.Network.BinaryUnpacker(d);
			if (unpackID) this.ID = (ProtocolID)bp.GetU32();
			UnpackMembers(ref bp);
			// The returned index is where reading stopped, letting the caller continue in d after
			// this message.
			return bp.Index;
		}

		public override void UnpackMembers(ref BinaryUnpacker u)
		{
			base.UnpackMembers(ref u);
			this.cIcon = u.Get_byte();
		}

		public override string DefaultToString()
		{
			var sbpt = ProtocolStringBuilderCache.Acquire( 128 )
				.Append(base.DefaultToString());
			if (sbpt.Length > 0) sbpt.Insert(0, '{').Append("},");

			// Example: cIcon 255 is written as "ff," and cIcon 9 as "9,", with no zero padding.
			sbpt.AppendFormat("{0:x}", this.cIcon).Append(',');

			return ProtocolStringBuilderCache.GetStringAndRelease(sbpt);
		}

		public override bool DefaultParse(ref string p)
		{
			if (string.IsNullOrEmpty(p)) return true;

			if (p[0] == '{') {
				var substr = p.Substring(1);
				if (base.DefaultParse(ref substr)) {
					var i = substr.IndexOf("},", StringComparison.Ordinal);
					if (i >= 0) p = substr.Substring(i + 2);
				}
			}
						// If cIcon cannot be read, the whole parse fails; an empty string was
						// already accepted above without touching cIcon.
						if (!ParseByte(ref p, ref this.cIcon)) return false;
			return true;
		}
        #endregion
	}
	#endregion
}



namespace TELRELIN.Network.Protocols

{
	#region M2C_ChangePlayerIcon
	/// <summary>
	/// Same single-byte body as C2M_ChangePlayerIcon, under its own ProtocolID.
	/// </summary>
	public class M2C_ChangePlayerIcon : ProtocolBase
	{
		public byte	cIcon	; // 뒤랗콱렷돨u8Icon

		public M2C_ChangePlayerIcon()
		{
			ID = ProtocolID.M2C_ChangePlayerIcon;
		}

		/// <summary>
		/// bytes닒구쿵럿쀼돨MSG_M2C_ChangePlayerIcon斤口
		/// </summary>
		public static M2C_ChangePlayerIcon Load(byte[] d)
		{
			M2C_ChangePlayerIcon p = new M2C_ChangePlayerIcon();
			p.Unpack(d);
			return p;
		}

		/// <summary>
		/// string닒구쿵럿쀼돨MSG_M2C_ChangePlayerIcon斤口
		/// </summary>
		public static M2C_ChangePlayerIcon Load(string s)
		{
			M2C_ChangePlayerIcon p = new M2C_ChangePlayerIcon();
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
			p.Pack_byte(this.cIcon);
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
			// Reads cIcon right after the base members, matching PackMembers.
			this.cIcon = u.Get_byte();
		}

		public override string DefaultToString()
		{
			var sbpt = ProtocolStringBuilderCache.Acquire( 128 )
				.Append(base.DefaultToString());
			if (sbpt.Length > 0) sbpt.Insert(0, '{').Append("},");

			// Same hex rule as the request form, so a cIcon value survives a text round trip
			// through either class.
			sbpt.AppendFormat("{0:x}", this.cIcon).Append(',');

			return ProtocolStringBuilderCache.GetStringAndRelease(sbpt);
		}

		public override bool DefaultParse(ref string p)
		{
			if (string.IsNullOrEmpty(p)) return true;

			if (p[0] == '{') {
				var substr = p.Substring(1);
				if (base.DefaultParse(ref substr)) {
					var i = substr.IndexOf("},", StringComparison.Ordinal);
					if (i >= 0) p = substr.Substring(i + 2);
				}
			}
						if (!ParseByte(ref p, ref this.cIcon)) return false;
			return true;
		}
        #endregion
	}
	#endregion
}
