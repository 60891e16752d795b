/*
 * Lottery detail reply that pairs a rate with an item-ID list for each of five groups named GR,
 * SR, UR, Remain and N. Packing writes the optional 32-bit ID and the base members, then all five
 * floats, then all five uint arrays, each set in the order GR, SR, UR, Remain, N. Unpacking,
 * formatting and parsing use the identical order, so a group added in one place must be added in
 * all four. Load builds an instance from bytes or from text.
 */
using System;
using TELRELIN.Network.Protocols;

namespace TELRELIN.Network.Protocols
{
	public class M2C_RequestLotteryInfo : ProtocolBase
	{
		/// <summary>
		/// The five rates are plain floats. Nothing here checks their range or that they add up to
		/// any total.
		/// </summary>
		public float GRRate;
		public float SRRate;
		public float URRate;
		public float RemainRate;
		public float NRate;
		/// <summary>
		/// Each ID array starts at zero length rather than null.
		/// </summary>
		public uint[] GRItemID = new uint[0];
		public uint[] SRItemID = new uint[0];
		public uint[] URItemID = new uint[0];
		public uint[] RemainItemID = new uint[0];
		public uint[] NItemID = new uint[0];

		public M2C_RequestLotteryInfo()
		{
			ID = ProtocolID.M2C_RequestLotteryInfo;
		}

		public static M2C_RequestLotteryInfo Load(byte[] d)
		{
			M2C_RequestLotteryInfo ret = new M2C_RequestLotteryInfo();
			ret.Unpack(d);
			return ret;
		}

		public static M2C_RequestLotteryInfo Load(string s)
		{
			M2C_RequestLotteryInfo ret = new M2C_RequestLotteryInfo();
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
			// All rates are written before any array, not interleaved with their matching lists,
			// and UnpackMembers depends on that layout.
			p.Pack_single(GRRate);
			p.Pack_single(SRRate);
			p.Pack_single(URRate);
			p.Pack_single(RemainRate);
			p.Pack_single(NRate);
			p.PackArray(GRItemID);
			p.PackArray(SRItemID);
			p.PackArray(URItemID);
			p.PackArray(RemainItemID);
			p.PackArray(NItemID);
		}

		public override int DefaultUnpack(byte[] d, bool unpackID)
		{
			BinaryUnpacker u = new BinaryUnpacker(d);

			if (unpackID)
			{
				// The ID read here replaces the constructor's value and is cast to ProtocolID
				// without a check.
				ID = (ProtocolID)u.GetU32();
			}

			UnpackMembers(ref u);
			return u.Index;
		}

		public override void UnpackMembers(ref BinaryUnpacker u)
		{
			base.UnpackMembers(ref u);
			// Read in the exact order PackMembers wrote them. Because all five rates share one
			// type, swapping two lines here would silently swap their values.
			GRRate = u.Get_single();
			SRRate = u.Get_single();
			URRate = u.Get_single();
			RemainRate = u.Get_single();
			NRate = u.Get_single();
			GRItemID = u.GetArray_uint32();
			SRItemID = u.GetArray_uint32();
			URItemID = u.GetArray_uint32();
			RemainItemID = u.GetArray_uint32();
			NItemID = u.GetArray_uint32();
		}

		public override string DefaultToString()
		{
			System.Text.StringBuilder sb = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
			if (sb.Length > 0)
			{
				sb.Insert(0, '{').Append("},");
			}
			// Floats are appended with StringBuilder's default formatting for the current culture,
			// not the hex used for the integer fields of the other messages.
			sb.Append(GRRate).Append(',');
			sb.Append(SRRate).Append(',');
			sb.Append(URRate).Append(',');
			sb.Append(RemainRate).Append(',');
			sb.Append(NRate).Append(',');
			sb.Append(ArrayToString(GRItemID)).Append(',');
			sb.Append(ArrayToString(SRItemID)).Append(',');
			sb.Append(ArrayToString(URItemID)).Append(',');
			sb.Append(ArrayToString(RemainItemID)).Append(',');
			sb.Append(ArrayToString(NItemID)).Append(',');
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

			// The parse stops at the first failure. Fields before the failing one have already
			// been overwritten, and fields after it keep their previous values.
			if (!ParseFloat(ref p, ref GRRate))
			{
				return false;
			}

			if (!ParseFloat(ref p, ref SRRate))
			{
				return false;
			}

			if (!ParseFloat(ref p, ref URRate))
			{
				return false;
			}

			if (!ParseFloat(ref p, ref RemainRate))
			{
				return false;
			}

			if (!ParseFloat(ref p, ref NRate))
			{
				return false;
			}

			if (!ParseArray(ref p, out GRItemID))
			{
				return false;
			}

			if (!ParseArray(ref p, out SRItemID))
			{
				return false;
			}

			if (!ParseArray(ref p, out URItemID))
			{
				return false;
			}

			if (!ParseArray(ref p, out RemainItemID))
			{
				return false;
			}

			if (!ParseArray(ref p, out NItemID))
			{
				return false;
			}

			return true;
		}
	}
}
