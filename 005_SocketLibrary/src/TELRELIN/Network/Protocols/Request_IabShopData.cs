/*
 * Reply carrying an array of IabShopData records. The array is packed after the optional 32-bit ID
 * and the base members and is unpacked at the same point. The text form writes it after any braced
 * base text, and Load builds a fresh instance from either bytes or text.
 */
using System;
using TELRELIN.Network.Protocols;

namespace TELRELIN.Network.Protocols
{
	public class M2C_RequestIabShopData : ProtocolBase
	{
		/// <summary>
		/// Starts as a zero-length array, not null.
		/// </summary>
		public TELRELIN.Network.Protocols.Structure.IabShopData[] Datas = new TELRELIN.Network.Protocols.Structure.IabShopData[0];

		public M2C_RequestIabShopData()
		{
			ID = ProtocolID.M2C_RequestIabShopData;
		}

		public static M2C_RequestIabShopData Load(byte[] d)
		{
			M2C_RequestIabShopData ret = new M2C_RequestIabShopData();
			ret.Unpack(d);
			return ret;
		}

		public static M2C_RequestIabShopData Load(string s)
		{
			M2C_RequestIabShopData ret = new M2C_RequestIabShopData();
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
			// The cast to Network.ProtocolBase[] selects the base-array overload of PackArray. It
			// is an array reference conversion, so no copy is made.
			p.PackArray((Network.ProtocolBase[])Datas);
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
			// Read back typed as IabShopData, so Datas keeps its element type even though it was
			// packed as base elements.
			Datas = u.GetArray_ProtocolBase<TELRELIN.Network.Protocols.Structure.IabShopData>();
		}

		public override string DefaultToString()
		{
			System.Text.StringBuilder sb = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
			if (sb.Length > 0)
			{
				sb.Insert(0, '{').Append("},");
			}
			sb.Append(ArrayToString((Network.ProtocolBase[])Datas)).Append(',');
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

			// Fails only if the array text cannot be parsed. An empty p returns true before this
			// point and leaves Datas unchanged.
			if (!ParseArray<TELRELIN.Network.Protocols.Structure.IabShopData>(ref p, out Datas))
			{
				return false;
			}

			return true;
		}
	}
}
