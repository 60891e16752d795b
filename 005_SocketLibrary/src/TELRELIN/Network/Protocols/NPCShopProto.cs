/*
 * Defines the reply to an NPC shop purchase, which carries a result text and a money amount. It
 * converts between the object, a binary buffer and a comma-separated text form. PackMembers and
 * UnpackMembers handle the same two fields in the same order after the base class's members, so
 * the two must change together.
 */
using TELRELIN.Network.Protocols.Structure;

namespace TELRELIN.Network.Protocols
{
	public class M2C_BuyNPCShopItem : ProtocolBase
	{
		public long lMoney;



		public string pResultMessage = string.Empty;



		


		public M2C_BuyNPCShopItem()
		{
			ID = ProtocolID.M2C_BuyNPCShopItem;
		}

		public static M2C_BuyNPCShopItem Load(byte[] d)
		{
			var r = new M2C_BuyNPCShopItem();
			r.Unpack(d);
			return r;
		}

		public static M2C_BuyNPCShopItem Load(string s)
		{
			var r = new M2C_BuyNPCShopItem();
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

			// Wire order is message then money, the reverse of declaration order, and
			// UnpackMembers reads them in this order.
			p.Pack_string(pResultMessage);
			p.Pack_int64(lMoney);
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
			
			lMoney = u.Get_int64();
		}



		public override string DefaultToString()
		{
			var s = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
			if (s.Length > 0)
			{
				s.Insert(0, '{').Append("},");
			}
			s.Append(pResultMessage).Append(',');
			// Money is written in hex, so 255 becomes "ff,", and DefaultParse reads the fields
			// back in this same order.
			s.AppendFormat("{0:x}", lMoney).Append(',');
			
			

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
			
			if (!ParseLong(ref p, ref lMoney)) return false;
			
			
			return true;
		}

		
	}
}
