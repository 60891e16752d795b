// Auto Generated. Don't modify unless you know what you are doing.

using TELRELIN.Network.Protocols.Structure;
using TELRELIN.Network.Protocols;
using System;
using System.Linq;

namespace TELRELIN.Network.Protocols
{
	/// <summary>
	/// Message carrying a nested skill-replace record and two unsigned 32-bit values,
	/// OriginalMagicGroup and TargetMagicGroup, in that order on both the binary and the text path.
	/// </summary>
	public class M2C_UpdateEquipSkillReplace : ProtocolBase
	{
		/// <summary>
		/// Unlike fields left without an initializer, Data starts as a new record, so a freshly
		/// built message already packs an object here; unpacking and parsing replace it.
		/// </summary>
		public DB_EQUIP_SKILL_REPLACE_DATA Data = new DB_EQUIP_SKILL_REPLACE_DATA();
		public UInt32 OriginalMagicGroup;
		public UInt32 TargetMagicGroup;
		public M2C_UpdateEquipSkillReplace()
		{
			// The constructor stamps the ID, so both Load overloads return a message that already
			// has it set.
			ID = ProtocolID.M2C_UpdateEquipSkillReplace;
		}

		static public M2C_UpdateEquipSkillReplace Load(System.Byte[] d)
		{
			var ret = new M2C_UpdateEquipSkillReplace();
			ret.Unpack(d);
			return ret;
		}

		static public M2C_UpdateEquipSkillReplace Load(string s)
		{
			var ret = new M2C_UpdateEquipSkillReplace();
			ret.Parse(s);
			return ret;
		}

		public override byte[] DefaultPack(bool packID)
		{
			// Skip serialize protocol ID if needed.

			var packer = new BinaryPacker();

			if (packID)
			{
				// When packID is true, the ID goes in front as 32 bits; unpackID must match on the
				// reading side, or Data and both groups shift by 4 bytes.
				packer.PackU32((UInt32)this.ID);
			}

			this.PackMembers(ref packer);

			return packer.GetBuffer();
		}

		public override void PackMembers(ref BinaryPacker p)
		{
			base.PackMembers(ref p);
			// Data is packed first, then OriginalMagicGroup and then TargetMagicGroup, which are
			// read back in exactly this sequence in UnpackMembers.
			p.PackProtocolBase(Data, false);
			p.Pack_uint32(OriginalMagicGroup);
			p.Pack_uint32(TargetMagicGroup);
		}

		public override Int32 DefaultUnpack(Byte[] d, bool unpackID)
		{
			// Skip deserialize protocol ID if needed.

			var unpacker = new BinaryUnpacker(d);

			if (unpackID)
			{
				this.ID = (ProtocolID)unpacker.GetU32();
			}

			this.UnpackMembers(ref unpacker);
			// The unpacker's Index after TargetMagicGroup is the return value.
			return unpacker.Index;
		}

		public override void UnpackMembers(ref BinaryUnpacker u)
		{
			base.UnpackMembers(ref u);
			Data = u.GetProtocolBase<DB_EQUIP_SKILL_REPLACE_DATA>(false);
			OriginalMagicGroup = u.Get_uint32();
			TargetMagicGroup = u.Get_uint32();
		}

		public override string DefaultToString()
		{
			var sb = ProtocolStringBuilderCache.Acquire(128);
			sb.Append(base.DefaultToString());
			if (sb.Length > 0)
			{
				sb.Insert(0, '{');
				sb.Append("},");
			}
			sb.Append('{').Append(Data).Append("},");
			// Unsigned values print in hexadecimal with no sign: 4096 gives "1000," and
			// UInt32.MaxValue gives "ffffffff,".
			sb.AppendFormat("{0:x}", OriginalMagicGroup).Append(',');
			sb.AppendFormat("{0:x}", TargetMagicGroup).Append(',');
			return ProtocolStringBuilderCache.GetStringAndRelease(sb);
		}

		public override bool DefaultParse(ref String p)
		{
			if(String.IsNullOrEmpty(p))
			{
				// A null or empty string returns true and keeps all three fields unchanged.
				return true;
			}

			if(p[0] == '{')
			{
				string tmp = p.Substring(1);
				if(base.DefaultParse(ref tmp))
				{
					int iEnd = tmp.IndexOf("},", StringComparison.Ordinal);
					if( iEnd >= 0 )
					{
						// The base portion is cut at the first "}," that follows the base parse,
						// and p resumes after it.
						p = tmp.Substring(iEnd + 2);
					}
				}
			}

			// Data is an out argument, so its initial object is replaced whenever ParseProtocol
			// returns; a failure in any of the three steps returns false at once.
			if(!ParseProtocol(ref p, out Data)) return false;
			if(!ParseUInt(ref p, ref OriginalMagicGroup)) return false;
			if(!ParseUInt(ref p, ref TargetMagicGroup)) return false;
			return true;
		}


	} // class M2C_UpdateEquipSkillReplace
} // namespace TELRELIN.Network.Protocols
