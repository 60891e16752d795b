/*
 * C2M_SetEquipSkillReplace carries an unsigned ItmeId and a Select flag, in that order, in both
 * its binary and text forms, and it also implements UIProtocol.
 */
namespace TELRELIN.Network.Protocols
{
	using System;
	
	public class C2M_SetEquipSkillReplace : ProtocolBase, UIProtocol
	{
		public uint ItmeId;
		public bool Select;
		
		public C2M_SetEquipSkillReplace()
		{
			this.ID = ProtocolID.C2M_SetEquipSkillReplace;
		}
		
		public static C2M_SetEquipSkillReplace Load(byte[] d)
		{
			C2M_SetEquipSkillReplace protocol = new C2M_SetEquipSkillReplace();
			protocol.Unpack(d);
			return protocol;
		}
				
		public static C2M_SetEquipSkillReplace Load(string s)
		{
			C2M_SetEquipSkillReplace protocol = new C2M_SetEquipSkillReplace();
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
			// The id is written before the flag, and UnpackMembers reads them back in that order.
			p.Pack_uint32(this.ItmeId);
			p.Pack_boolean(this.Select);
		}
		
		public override int DefaultUnpack(byte[] d, bool unpackID)
		{
			BinaryUnpacker u = new BinaryUnpacker(d);
			if (unpackID)
			{
				this.ID = (ProtocolID)u.GetU32();
			}
			this.UnpackMembers(ref u);
			// Returns the unpacker's position in d after Select.
			return u.Index;
		}
		
		public override void UnpackMembers(ref BinaryUnpacker u)
		{
			base.UnpackMembers(ref u);
			this.ItmeId = u.Get_uint32();
			this.Select = u.Get_boolean();
		}
		
		public override string DefaultToString()
		{
			System.Text.StringBuilder ret = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
			if (ret.Length > 0)
			{
				ret.Insert(0,'{').Append("},");
			}
			// The id prints in hex without a prefix, so ItmeId 255 with Select true gives 'ff,1,'.
			ret.AppendFormat("{0:x}",this.ItmeId).Append(',');
			ret.Append(this.Select?"1,":"0,");
			return ProtocolStringBuilderCache.GetStringAndRelease(ret);
		}
		
		/// <summary>
		/// 解释字符串
		/// </summary>
		/// <param name="p">
		/// A <see cref="System.String"/>
		/// </param>
		/// <returns>
		/// A <see cref="System.Boolean"/>
		/// </returns>
		public override bool DefaultParse(ref string p)
		{
			// Null or empty text is accepted and leaves ItmeId and Select unchanged.
			if (string.IsNullOrEmpty(p))
			{
				return true;
			}
			// A leading '{' marks base text. After the base parse, p jumps past the first '},'
			// found in what remains, if there is one.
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
			// ItmeId is parsed before Select; if it fails, Select is not touched.
			if (!ParseUInt(ref p,ref this.ItmeId))
			{
				return false;
			}
			if (!ParseBool(ref p,ref this.Select))
			{
				return false;
			}
			return true; 
		}
	}
}
