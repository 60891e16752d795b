/*
 * Two map-list messages. A2M_RequestMapList derives from ProtocolToClient and carries an array of
 * DB_MAP_SERVER entries after that base class's members. C2M_RequestMapList carries nothing but
 * its base members, so its payload is just the optional 32-bit ID plus whatever its base packs. In
 * both, the constructor sets the ID, Load builds an instance from bytes or text, and pack, unpack,
 * format and parse walk the members in one fixed order.
 */
using System;
using TELRELIN.Network.Protocols;

namespace TELRELIN.Network.Protocols
{
	/// <summary>
	/// The base is ProtocolToClient, so base.PackMembers and base.UnpackMembers write and read that
	/// class's members ahead of the list.
	/// </summary>
	public class A2M_RequestMapList : ProtocolToClient
	{
		/// <summary>
		/// Has no initializer, so it is null until assigned or unpacked, unlike the empty-array
		/// defaults in the other messages.
		/// </summary>
		public TELRELIN.Network.Protocols.Structure.DB_MAP_SERVER[] MapServerList;

		public A2M_RequestMapList()
		{
			ID = ProtocolID.A2M_RequestMapList;
		}

		public static A2M_RequestMapList Load(byte[] d)
		{
			A2M_RequestMapList ret = new A2M_RequestMapList();
			ret.Unpack(d);
			return ret;
		}

		public static A2M_RequestMapList Load(string s)
		{
			A2M_RequestMapList ret = new A2M_RequestMapList();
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
			// Packed after the base members, and UnpackMembers reads it back at the same point.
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

			// An empty input returns true earlier and leaves MapServerList as it was, which may
			// still be null.
			if (!ParseArray<TELRELIN.Network.Protocols.Structure.DB_MAP_SERVER>(ref p, out MapServerList))
			{
				return false;
			}

			return true;
		}
	}

	/// <summary>
	/// Has no fields of its own. Packing emits only the optional ID and the base members, and
	/// parsing only consumes an optional braced base section.
	/// </summary>
	public class C2M_RequestMapList : ProtocolBase
	{
		public C2M_RequestMapList()
		{
			ID = ProtocolID.C2M_RequestMapList;
		}

		public static C2M_RequestMapList Load(byte[] d)
		{
			C2M_RequestMapList ret = new C2M_RequestMapList();
			ret.Unpack(d);
			return ret;
		}

		public static C2M_RequestMapList Load(string s)
		{
			C2M_RequestMapList ret = new C2M_RequestMapList();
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
		}

		public override string DefaultToString()
		{
			System.Text.StringBuilder sb = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
			if (sb.Length > 0)
			{
				sb.Insert(0, '{').Append("},");
			}
			// With no base text this returns an empty string, since no members follow.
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

			// Returns true once past the base section, whether or not the base parse or the "},"
			// search succeeded.
			return true;
		}
	}
}
