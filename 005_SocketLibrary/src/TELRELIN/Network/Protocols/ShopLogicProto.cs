/*
 * Defines a shop purchase request, which carries a shop id and a count, and its reply. The reply
 * returns a result text, shop records, a player flag, point data, money and three arrays of drawn
 * items. Both classes turn into bytes through PackMembers and back through UnpackMembers, and into
 * comma-separated text through DefaultToString and back through DefaultParse. Each pair must list
 * the fields in the same order. The reply's wire order differs from its declaration order, so the
 * methods, not the field list, define the layout.
 */
using TELRELIN.Network.Protocols.Structure;
using System;

namespace TELRELIN.Network.Protocols
{
	public class C2M_BuyShopItem : ProtocolBase, UIProtocol
	{
		public uint uShopID;



		public uint BuyCount;



		


		public C2M_BuyShopItem()
		{
			ID = ProtocolID.C2M_BuyShopItem;
		}

		public static C2M_BuyShopItem Load(byte[] d)
		{
			var r = new C2M_BuyShopItem();
			r.Unpack(d);
			return r;
		}

		public static C2M_BuyShopItem Load(string s)
		{
			var r = new C2M_BuyShopItem();
			r.Parse(s);
			return r;
		}

		public override byte[] DefaultPack(bool packID)
		{
			var p = new BinaryPacker();
			if (packID)
			{
				p.PackU32((uint)ID);
			}
			PackMembers(ref p);
			return p.GetBuffer();
		}

		public override void PackMembers(ref BinaryPacker p)
		{
			base.PackMembers(ref p);

			// Shop id first, then count, and UnpackMembers reads them in this order.
			p.Pack_uint32(uShopID);
			p.Pack_uint32(BuyCount);
		}

		public override int DefaultUnpack(byte[] d, bool unpackID)
		{
			var u = new BinaryUnpacker(d);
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
			uShopID = u.Get_uint32();
			BuyCount = u.Get_uint32();
		}



		public override string DefaultToString()
		{
			var s = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
			if (s.Length > 0)
			{
				s.Insert(0, '{').Append("},");
			}
			s.AppendFormat("{0:x}", uShopID).Append(',');
			// Both values are in hex, so a shop id of 100 and a count of 2 give "64,2," after any
			// base text.
			s.AppendFormat("{0:x}", BuyCount).Append(',');
			

			return ProtocolStringBuilderCache.GetStringAndRelease(s);
		}

		public override bool DefaultParse(ref string p)
		{
			if (string.IsNullOrEmpty(p)) return true;

			if (p[0] == '{')
			{
				var p1 = p.Substring(1);
				if (base.DefaultParse(ref p1))
				{
					var i = p1.IndexOf("},", System.StringComparison.Ordinal);
					if (i >= 0) p = p1.Substring(i + 2);
				}
			}
			if (!ParseUInt(ref p, ref uShopID)) return false;
			
			if (!ParseUInt(ref p, ref BuyCount)) return false;
			
			
			return true;
		}

		
	}
   
	public class M2C_BuyShopItem : ProtocolBase
	{
		public uint m_uPlayerFlag;
		public bool bPointChange;
		public long lMoney;
		public string pResultMessage = string.Empty;
		/// <summary>
		/// Array fields start as empty arrays rather than null.
		/// </summary>
		public DB_SHOP_RECORD[] ShopRecord = new DB_SHOP_RECORD[0];
		public DB_POINT_DATA[] Points = new DB_POINT_DATA[0];
		/// <summary>
		/// Drawn-item ids, counts and ranks are three separate arrays, and nothing here keeps their
		/// lengths equal.
		/// </summary>
		public uint[] DrawItemXIDs = new uint[0];
		public uint[] DrawItemCounts = new uint[0];
		public byte[] cDrawItemRank = new byte[0];


		public M2C_BuyShopItem()
		{
			ID = ProtocolID.M2C_BuyShopItem;
		}

		public static M2C_BuyShopItem Load(byte[] d)
		{
			var r = new M2C_BuyShopItem();
			r.Unpack(d);
			return r;
		}

		public static M2C_BuyShopItem Load(string s)
		{
			var r = new M2C_BuyShopItem();
			r.Parse(s);
			return r;
		}

		public override byte[] DefaultPack(bool packID)
		{
			var p = new BinaryPacker();
			if (packID)
			{
				p.PackU32((uint)ID);
			}
			PackMembers(ref p);
			return p.GetBuffer();
		}

		public override void PackMembers(ref BinaryPacker p)
		{
			base.PackMembers(ref p);

			// The result text goes first on the wire even though it is declared fourth, and this
			// order must match UnpackMembers.
			p.Pack_string(pResultMessage);
			p.PackArray(ShopRecord);
			p.Pack_uint32(m_uPlayerFlag);
			p.Pack_boolean(bPointChange);
			p.PackArray(Points);
			p.Pack_int64(lMoney);
			p.PackArray(DrawItemXIDs);
			p.PackArray(DrawItemCounts);
			p.PackArray(cDrawItemRank);
		}

		public override int DefaultUnpack(byte[] d, bool unpackID)
		{
			var u = new BinaryUnpacker(d);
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
			pResultMessage = u.Get_string();
			// Record arrays are rebuilt through GetArray_ProtocolBase, and the plain arrays
			// through their typed getters.
			ShopRecord = u.GetArray_ProtocolBase<DB_SHOP_RECORD>();
			m_uPlayerFlag = u.Get_uint32();
			bPointChange = u.Get_boolean();
			Points = u.GetArray_ProtocolBase<DB_POINT_DATA>();
			lMoney = u.Get_int64();
			DrawItemXIDs = u.GetArray_uint32();
			DrawItemCounts = u.GetArray_uint32();
			cDrawItemRank = u.GetArray_byte();
		}



		public override string DefaultToString()
		{
			var s = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
			if (s.Length > 0)
			{
				s.Insert(0, '{').Append("},");
			}
			s.Append(pResultMessage).Append(',');
			s.Append(ArrayToString(ShopRecord)).Append(',');
			s.AppendFormat("{0:x}", m_uPlayerFlag).Append(',');
			// The flag is written as 1 or 0 rather than True or False, and ParseBool reads it back
			// at this same position.
			s.Append(bPointChange ? "1," : "0,");
			s.Append(ArrayToString(Points)).Append(',');
			s.AppendFormat("{0:x}", lMoney).Append(',');
			s.Append(ArrayToString(DrawItemXIDs)).Append(',');
			s.Append(ArrayToString(DrawItemCounts)).Append(',');
			s.Append(ArrayToString(cDrawItemRank)).Append(',');

			return ProtocolStringBuilderCache.GetStringAndRelease(s);
		}

		public override bool DefaultParse(ref string p)
		{
			if (string.IsNullOrEmpty(p)) return true;

			if (p[0] == '{')
			{
				var p1 = p.Substring(1);
				if (base.DefaultParse(ref p1))
				{
					var i = p1.IndexOf("},", System.StringComparison.Ordinal);
					if (i >= 0) p = p1.Substring(i + 2);
				}
			}
			if (!ParseString(ref p, ref pResultMessage)) return false;

			// Parsing follows DefaultToString's order exactly. The first field that fails stops
			// the parse with false, and later fields keep their previous values.
			if (!ParseArray<DB_SHOP_RECORD>(ref p, out ShopRecord)) return false;

			if (!ParseUInt(ref p, ref m_uPlayerFlag)) return false;

			if (!ParseBool(ref p, ref bPointChange)) return false;

			if (!ParseArray<DB_POINT_DATA>(ref p, out Points)) return false;

			if (!ParseLong(ref p, ref lMoney)) return false;

			if (!ParseArray(ref p, out DrawItemXIDs)) return false;

			if (!ParseArray(ref p, out DrawItemCounts)) return false;

			if (!ParseArray(ref p, out cDrawItemRank)) return false;


			return true;
		}


	}
}
