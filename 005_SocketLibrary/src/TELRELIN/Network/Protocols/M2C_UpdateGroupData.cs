// Auto Generated. Don't modify unless you know what you are doing.

using TELRELIN.Network.Protocols.Structure;
using TELRELIN.Network.Protocols;
using System;

namespace TELRELIN.Network.Protocols
{
	/// <summary>
	/// Message carrying one group record and an array of client records, packed in that order after
	/// the base members and parsed back in that same order.
	/// </summary>
	public class M2C_UpdateGroupData : ProtocolBase
	{
		public DB_GROUP_DATA group;
		/// <summary>
		/// Starts as an empty array, so a new message has zero clients rather than null until
		/// unpacking or parsing swaps the array.
		/// </summary>
		public DB_CLIENT_DATA[] clients = new DB_CLIENT_DATA[0];
		public M2C_UpdateGroupData()
		{
			// Every instance receives this ID on construction, including those that Load creates.
			ID = ProtocolID.M2C_UpdateGroupData;
		}

		static public M2C_UpdateGroupData Load(System.Byte[] d)
		{
			var ret = new M2C_UpdateGroupData();
			ret.Unpack(d);
			return ret;
		}

		static public M2C_UpdateGroupData Load(string s)
		{
			var ret = new M2C_UpdateGroupData();
			ret.Parse(s);
			return ret;
		}

		public override byte[] DefaultPack(bool packID)
		{
			// Skip serialize protocol ID if needed.

			var packer = new BinaryPacker();

			if (packID)
			{
				// An optional 32-bit ID prefix controlled by packID; the reader must use the same
				// setting, or group and clients are read out of place.
				packer.PackU32((UInt32)this.ID);
			}

			this.PackMembers(ref packer);

			return packer.GetBuffer();
		}

		public override void PackMembers(ref BinaryPacker p)
		{
			base.PackMembers(ref p);
			// The group is written before the clients, matching the read order in UnpackMembers;
			// swapping either side alone breaks decoding.
			p.PackProtocolBase(group, false);
			p.PackArray(clients);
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
			// Returns the unpacker's Index once both members are read.
			return unpacker.Index;
		}

		public override void UnpackMembers(ref BinaryUnpacker u)
		{
			base.UnpackMembers(ref u);
			group = u.GetProtocolBase<DB_GROUP_DATA>(false);
			clients = u.GetArray_ProtocolBase<DB_CLIENT_DATA>();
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
			// The group's text is enclosed in braces, and the clients array follows it through
			// ArrayToString, each part ending in a comma.
			sb.Append('{').Append(group).Append("},");
			sb.Append(ArrayToString(clients)).Append(',');
			return ProtocolStringBuilderCache.GetStringAndRelease(sb);
		}

		public override bool DefaultParse(ref String p)
		{
			if(String.IsNullOrEmpty(p))
			{
				// Empty or null text succeeds, and both group and clients are left as they were.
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
						// p moves past the first "}," that remains after the base parse, leaving
						// only this class's fields to read.
						p = tmp.Substring(iEnd + 2);
					}
				}
			}

			// Both fields are out arguments and are replaced each time their parser returns;
			// parsing stops at the first failure with false.
			if(!ParseProtocol(ref p, out group)) return false;
			if(!ParseArray(ref p, out clients)) return false;
			return true;
		}


	} // class M2C_UpdateGroupData
} // namespace TELRELIN.Network.Protocols
