// Auto Generated. Don't modify unless you know what you are doing.

using TELRELIN.Network.Protocols.Structure;
using TELRELIN.Network.Protocols;
using System;

namespace TELRELIN.Network.Protocols
{
	/// <summary>
	/// Message carrying a single equipment-set record after the base members; the record is handled
	/// as a nested protocol object on both paths.
	/// </summary>
	public class M2C_UpdateEquip : ProtocolBase
	{
		/// <summary>
		/// There is no initializer, so this field keeps its default until UnpackMembers or
		/// DefaultParse sets it.
		/// </summary>
		public DB_EQPSET_DATA equips;
		public M2C_UpdateEquip()
		{
			// Set at construction, so every instance, including the result of Load, already has
			// this message's ID.
			ID = ProtocolID.M2C_UpdateEquip;
		}

		static public M2C_UpdateEquip Load(System.Byte[] d)
		{
			var ret = new M2C_UpdateEquip();
			ret.Unpack(d);
			return ret;
		}

		static public M2C_UpdateEquip Load(string s)
		{
			var ret = new M2C_UpdateEquip();
			ret.Parse(s);
			return ret;
		}

		public override byte[] DefaultPack(bool packID)
		{
			// Skip serialize protocol ID if needed.

			var packer = new BinaryPacker();

			if (packID)
			{
				// The 32-bit ID is written only for a true packID; the same choice must be made
				// when unpacking.
				packer.PackU32((UInt32)this.ID);
			}

			this.PackMembers(ref packer);

			return packer.GetBuffer();
		}

		public override void PackMembers(ref BinaryPacker p)
		{
			base.PackMembers(ref p);
			// The false flag passed here is the same one GetProtocolBase receives in
			// UnpackMembers, keeping the two sides in step.
			p.PackProtocolBase(equips, false);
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
			// The method returns the Index of the unpacker after equips has been read.
			return unpacker.Index;
		}

		public override void UnpackMembers(ref BinaryUnpacker u)
		{
			base.UnpackMembers(ref u);
			equips = u.GetProtocolBase<DB_EQPSET_DATA>(false);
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
			// The record's text sits between braces with a trailing comma, matching the shape that
			// ParseProtocol reads back.
			sb.Append('{').Append(equips).Append("},");
			return ProtocolStringBuilderCache.GetStringAndRelease(sb);
		}

		public override bool DefaultParse(ref String p)
		{
			if(String.IsNullOrEmpty(p))
			{
				// Null or empty text is treated as success, and equips is left as it was.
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
						// The wrapped base part ends at the first "}," found after the base parse;
						// p keeps only the text after it.
						p = tmp.Substring(iEnd + 2);
					}
				}
			}

			// Because equips is an out argument, it is reassigned on every return of
			// ParseProtocol.
			if(!ParseProtocol(ref p, out equips)) return false;
			return true;
		}


	} // class M2C_UpdateEquip
} // namespace TELRELIN.Network.Protocols
