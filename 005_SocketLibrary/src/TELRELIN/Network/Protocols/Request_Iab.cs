/*
 * Client request for Iab shop data that carries a single platform byte. Packing writes an optional
 * 32-bit ID, then the base members, then the byte, and unpacking reads the same sequence. The text
 * form writes the byte in hex after any braced base text.
 */
using System;
using TELRELIN.Network.Protocols;

namespace TELRELIN.Network.Protocols
{
	public class C2M_RequestIabShopData : ProtocolBase
	{
		/// <summary>
		/// Raw wire value. ClientPlatform below reads and writes it as the ClientPlatform enum.
		/// </summary>
		public byte platform;

		public C2M_RequestIabShopData()
		{
			ID = ProtocolID.C2M_RequestIabShopData;
		}

		public static C2M_RequestIabShopData Load(byte[] d)
		{
			C2M_RequestIabShopData ret = new C2M_RequestIabShopData();
			ret.Unpack(d);
			return ret;
		}

		public static C2M_RequestIabShopData Load(string s)
		{
			C2M_RequestIabShopData ret = new C2M_RequestIabShopData();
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
			p.Pack_byte(platform);
		}

		public override int DefaultUnpack(byte[] d, bool unpackID)
		{
			BinaryUnpacker u = new BinaryUnpacker(d);

			if (unpackID)
			{
				// The ID read here replaces the one set by the constructor and is cast straight to
				// ProtocolID.
				ID = (ProtocolID)u.GetU32();
			}

			UnpackMembers(ref u);
			return u.Index;
		}

		public override void UnpackMembers(ref BinaryUnpacker u)
		{
			base.UnpackMembers(ref u);
			platform = u.Get_byte();
		}

		public override string DefaultToString()
		{
			System.Text.StringBuilder sb = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
			if (sb.Length > 0)
			{
				sb.Insert(0, '{').Append("},");
			}
			// Written in lowercase hex without a prefix, so platform 10 appears as "a,".
			sb.AppendFormat("{0:x}", platform).Append(',');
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

			// A failed read fails the whole parse. On an empty string the method already returned
			// true, and platform keeps its current value.
			if (!ParseByte(ref p, ref platform))
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Casts between the enum and the stored byte with no range check, so only enum values that
		/// fit in a byte survive a round trip.
		/// </summary>
		public TELRELIN.Network.Protocols.Structure.ClientPlatform ClientPlatform
		{
			get
			{
				return (TELRELIN.Network.Protocols.Structure.ClientPlatform)platform;
			}
			set
			{
				platform = (byte)value;
			}
		}
	}
}
