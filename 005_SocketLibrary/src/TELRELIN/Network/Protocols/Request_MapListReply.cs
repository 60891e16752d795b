/*
 * Two map-list messages: M2A_RequestMapList carries a 64-bit player ID, and M2C_RequestMapList
 * carries an array of DB_MAP_SERVER entries. Each packs an optional 32-bit message ID, then its
 * base members, then its own field, and unpacks them in the same order. The text form places any
 * base text inside "{…}," ahead of the field. Load turns bytes or text into a new instance through
 * Unpack or Parse.
 */
using System;
using TELRELIN.Network.Protocols;

namespace TELRELIN.Network.Protocols
{
	public class M2A_RequestMapList : ProtocolBase
	{
		/// <summary>
		/// Zero until set or unpacked.
		/// </summary>
		public long PlayerID;

		public M2A_RequestMapList()
		{
			ID = ProtocolID.M2A_RequestMapList;
		}

		public static M2A_RequestMapList Load(byte[] d)
		{
			M2A_RequestMapList ret = new M2A_RequestMapList();
			ret.Unpack(d);
			return ret;
		}

		public static M2A_RequestMapList Load(string s)
		{
			M2A_RequestMapList ret = new M2A_RequestMapList();
			ret.Parse(s);
			return ret;
		}

		public override byte[] DefaultPack(bool packID)
		{
			BinaryPacker p = new BinaryPacker();

			if (packID)
			{
				// Written only when packID is true, so the reader must pass the same flag to
				// DefaultUnpack.
				p.PackU32((UInt32)ID);
			}

			PackMembers(ref p);
			return p.GetBuffer();
		}

		public override void PackMembers(ref BinaryPacker p)
		{
			base.PackMembers(ref p);
			// Written as a signed 64-bit value and read back with Get_int64 at the same position.
			p.Pack_int64(PlayerID);
		}

		public override int DefaultUnpack(byte[] d, bool unpackID)
		{
			BinaryUnpacker u = new BinaryUnpacker(d);

			if (unpackID)
			{
				ID = (ProtocolID)u.GetU32();
			}

			UnpackMembers(ref u);
			// Returns the unpacker's Index after the last member has been read.
			return u.Index;
		}

		public override void UnpackMembers(ref BinaryUnpacker u)
		{
			base.UnpackMembers(ref u);
			PlayerID = u.Get_int64();
		}

		public override string DefaultToString()
		{
			System.Text.StringBuilder sb = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
			if (sb.Length > 0)
			{
				sb.Insert(0, '{').Append("},");
			}
			// Formatted in hex, so PlayerID 4096 with no base text gives "1000,". A negative ID
			// appears as 16 hex digits of its two's-complement form: -1 becomes
			// "ffffffffffffffff,".
			sb.AppendFormat("{0:x}", PlayerID).Append(',');
			return ProtocolStringBuilderCache.GetStringAndRelease(sb);
		}

		public override bool DefaultParse(ref string p)
		{
			if (string.IsNullOrEmpty(p))
			{
				return true;
			}

			if (p[0] == '{')
			{
				string t = p.Substring(1);

				if (base.DefaultParse(ref t))
				{
					int c = t.IndexOf("},", StringComparison.Ordinal);

					if (c >= 0)
					{
						p = t.Substring(c + 2);
					}
				}
			}

			// An empty input returns true earlier and leaves PlayerID unchanged. Otherwise a
			// failed read returns false.
			if (!ParseLong(ref p, ref PlayerID))
			{
				return false;
			}

			return true;
		}
	}

	/// <summary>
	/// Same list payload as A2M_RequestMapList, but derived from ProtocolBase rather than
	/// ProtocolToClient, so the members packed ahead of the list come from a different base.
	/// </summary>
	public class M2C_RequestMapList : ProtocolBase
	{
		/// <summary>
		/// No initializer, so it is null until assigned or unpacked.
		/// </summary>
		public TELRELIN.Network.Protocols.Structure.DB_MAP_SERVER[] MapServerList;

		public M2C_RequestMapList()
		{
			ID = ProtocolID.M2C_RequestMapList;
		}

		public static M2C_RequestMapList Load(byte[] d)
		{
			M2C_RequestMapList ret = new M2C_RequestMapList();
			ret.Unpack(d);
			return ret;
		}

		public static M2C_RequestMapList Load(string s)
		{
			M2C_RequestMapList ret = new M2C_RequestMapList();
			ret.Parse(s);
			return ret;
		}

		public override byte[] DefaultPack(bool packID)
		{
			BinaryPacker p = new BinaryPacker();

			if (packID)
			{
				p.PackU32((UInt32)ID);
			}

			PackMembers(ref p);
			return p.GetBuffer();
		}

		public override void PackMembers(ref BinaryPacker p)
		{
			base.PackMembers(ref p);
			p.PackArray(MapServerList);
		}

		public override int DefaultUnpack(byte[] d, bool unpackID)
		{
			BinaryUnpacker u = new BinaryUnpacker(d);

			if (unpackID)
			{
				ID = (ProtocolID)u.GetU32();
			}

			UnpackMembers(ref u);
			return u.Index;
		}

		public override void UnpackMembers(ref BinaryUnpacker u)
		{
			base.UnpackMembers(ref u);
			MapServerList = u.GetArray_ProtocolBase<TELRELIN.Network.Protocols.Structure.DB_MAP_SERVER>();
		}

		public override string DefaultToString()
		{
			System.Text.StringBuilder sb = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
			if (sb.Length > 0)
			{
				sb.Insert(0, '{').Append("},");
			}
			sb.Append(ArrayToString(MapServerList)).Append(',');
			return ProtocolStringBuilderCache.GetStringAndRelease(sb);
		}

		public override bool DefaultParse(ref string p)
		{
			if (string.IsNullOrEmpty(p))
			{
				return true;
			}

			if (p[0] == '{')
			{
				string t = p.Substring(1);

				if (base.DefaultParse(ref t))
				{
					int c = t.IndexOf("},", StringComparison.Ordinal);

					if (c >= 0)
					{
						p = t.Substring(c + 2);
					}
				}
			}

			// Fails the parse if the list text cannot be read. An empty input skips this step and
			// leaves MapServerList as it was.
			if (!ParseArray<TELRELIN.Network.Protocols.Structure.DB_MAP_SERVER>(ref p, out MapServerList))
			{
				return false;
			}

			return true;
		}
	}
}
