/*
 * C2M_ShopRecommend carries a shop id and an array of uint ids, and M2C_ShopRecommend carries a
 * shop id and three arrays, one of uint and two of int. Both classes write an optional 32-bit ID,
 * then the base members, then their fields in declaration order, and read them back in that same
 * order. Their text form ends each field with a comma and prints the shop id in hex. Nothing here
 * ties the lengths of the three reply arrays to one another.
 */
namespace TELRELIN.Network.Protocols
{
	using System;
	
	public class C2M_ShopRecommend : ProtocolBase
	{
		public uint InfoShopID;
		/// <summary>
		/// DrawId starts as an empty array, not null.
		/// </summary>
		public uint[] DrawId = new uint[0];
		
		public C2M_ShopRecommend()
		{
			this.ID = ProtocolID.C2M_ShopRecommend;
		}
		
		public static C2M_ShopRecommend Load(byte[] d)
		{
			C2M_ShopRecommend protocol = new C2M_ShopRecommend();
			protocol.Unpack(d);
			return protocol;
		}
				
		public static C2M_ShopRecommend Load(string s)
		{
			C2M_ShopRecommend protocol = new C2M_ShopRecommend();
			protocol.Parse(s);
			return protocol;
		}
		
		public override byte[] DefaultPack(bool packID)
		{
			BinaryPacker ret = new BinaryPacker();
			if (packID)
			{
				ret.PackU32((uint)this.ID);
			}
			this.PackMembers(ref ret);
			return ret.GetBuffer();
		}
		
		public override void PackMembers(ref BinaryPacker p)
		{
			base.PackMembers(ref p);
			p.Pack_uint32(this.InfoShopID);
			// The array follows the shop id, and UnpackMembers reads it back with GetArray_uint32
			// to match.
			p.PackArray(this.DrawId);
		}
		
		public override int DefaultUnpack(byte[] d, bool unpackID)
		{
			BinaryUnpacker u = new BinaryUnpacker(d);
			if (unpackID)
			{
				this.ID = (ProtocolID)u.GetU32();
			}
			this.UnpackMembers(ref u);
			return u.Index;
		}
		
		public override void UnpackMembers(ref BinaryUnpacker u)
		{
			base.UnpackMembers(ref u);
			this.InfoShopID = u.Get_uint32();
			this.DrawId = u.GetArray_uint32();
		}
		
		public override string DefaultToString()
		{
			System.Text.StringBuilder ret = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
			if (ret.Length > 0)
			{
				ret.Insert(0,'{').Append("},");
			}
			// InfoShopID 16 prints as '10,', and the array follows through ArrayToString with its
			// own trailing comma.
			ret.AppendFormat("{0:x}",this.InfoShopID).Append(',');
			ret.Append(ArrayToString(this.DrawId)).Append(',');
			return ProtocolStringBuilderCache.GetStringAndRelease(ret);
		}
		
		public override bool DefaultParse(ref string p)
		{
			if (string.IsNullOrEmpty(p))
			{
				return true;
			}
			if (p[0] == '{')
			{
				string left = p.Substring(1);
				if (base.DefaultParse(ref left))
				{
					int right = left.IndexOf("},",StringComparison.Ordinal);
					if (right >= 0)
					{
						p = left.Substring(right+2);
					}
				}
			}
			// The shop id is parsed first; if it fails, DrawId keeps its previous array.
			if (!ParseUInt(ref p,ref this.InfoShopID))
			{
				return false;
			}
			// This ParseArray overload takes its element type from DrawId and assigns the field as
			// out, even when it fails.
			if (!ParseArray(ref p,out this.DrawId))
			{
				return false;
			}
			return true; 
		}
	}
	
	public class M2C_ShopRecommend : ProtocolBase
	{
		public uint InfoShopID;
		public uint[] ItemId = new uint[0];
		/// <summary>
		/// ItemId is uint while ItemRank and DeawOption are int, so each is read back with the
		/// matching GetArray_uint32 or GetArray_int32.
		/// </summary>
		public int[] ItemRank = new int[0];
		public int[] DeawOption = new int[0];
		
		public M2C_ShopRecommend()
		{
			this.ID = ProtocolID.M2C_ShopRecommend;
		}
		
		public static M2C_ShopRecommend Load(byte[] d)
		{
			M2C_ShopRecommend protocol = new M2C_ShopRecommend();
			protocol.Unpack(d);
			return protocol;
		}
				
		public static M2C_ShopRecommend Load(string s)
		{
			M2C_ShopRecommend protocol = new M2C_ShopRecommend();
			protocol.Parse(s);
			return protocol;
		}
		
		public override byte[] DefaultPack(bool packID)
		{
			BinaryPacker ret = new BinaryPacker();
			if (packID)
			{
				ret.PackU32((uint)this.ID);
			}
			this.PackMembers(ref ret);
			return ret.GetBuffer();
		}
		
		public override void PackMembers(ref BinaryPacker p)
		{
			base.PackMembers(ref p);
			p.Pack_uint32(this.InfoShopID);
			// The arrays are written in the order ItemId, ItemRank, DeawOption. Because ItemRank
			// and DeawOption share a type, swapping their writes here or their reads in
			// UnpackMembers would not fail; it would silently exchange their contents.
			p.PackArray(this.ItemId);
			p.PackArray(this.ItemRank);
			p.PackArray(this.DeawOption);
		}
		
		public override int DefaultUnpack(byte[] d, bool unpackID)
		{
			BinaryUnpacker u = new BinaryUnpacker(d);
			if (unpackID)
			{
				this.ID = (ProtocolID)u.GetU32();
			}
			this.UnpackMembers(ref u);
			// Returns the unpacker's position in d after the last array.
			return u.Index;
		}
		
		public override void UnpackMembers(ref BinaryUnpacker u)
		{
			base.UnpackMembers(ref u);
			this.InfoShopID = u.Get_uint32();
			this.ItemId = u.GetArray_uint32();
			this.ItemRank = u.GetArray_int32();
			this.DeawOption = u.GetArray_int32();
		}
		
		public override string DefaultToString()
		{
			System.Text.StringBuilder ret = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
			if (ret.Length > 0)
			{
				ret.Insert(0,'{').Append("},");
			}
			// A shop id of 255 prints as 'ff,', followed by the three arrays in packing order.
			ret.AppendFormat("{0:x}",this.InfoShopID).Append(',');
			ret.Append(ArrayToString(this.ItemId)).Append(',');
			ret.Append(ArrayToString(this.ItemRank)).Append(',');
			ret.Append(ArrayToString(this.DeawOption)).Append(',');
			return ProtocolStringBuilderCache.GetStringAndRelease(ret);
		}
		
		public override bool DefaultParse(ref string p)
		{
			if (string.IsNullOrEmpty(p))
			{
				return true;
			}
			if (p[0] == '{')
			{
				string left = p.Substring(1);
				if (base.DefaultParse(ref left))
				{
					int right = left.IndexOf("},",StringComparison.Ordinal);
					if (right >= 0)
					{
						p = left.Substring(right+2);
					}
				}
			}
			// Fields parse in packing order. The first failure makes the whole parse return false,
			// and fields parsed before it keep their new values.
			if (!ParseUInt(ref p,ref this.InfoShopID))
			{
				return false;
			}
			if (!ParseArray(ref p,out this.ItemId))
			{
				return false;
			}
			if (!ParseArray(ref p,out this.ItemRank))
			{
				return false;
			}
			if (!ParseArray(ref p,out this.DeawOption))
			{
				return false;
			}
			return true; 
		}
	}
}
