/*
 * C2M_SetNudeOutlook carries four boolean flags, for face, head, suit and back. The flags are
 * packed, unpacked, printed and parsed in that one order, after an optional 32-bit ID and the base
 * members. In the text form each flag is printed as '1,' or '0,'.
 */
namespace TELRELIN.Network.Protocols
{
	using System;
	
	public class C2M_SetNudeOutlook : ProtocolBase
	{
		public bool NudeFaceFlag;
		public bool NudeHeadFlag;
		public bool NudeSuitFlag;
		public bool NudeBackFlag;
		
		public C2M_SetNudeOutlook()
		{
			this.ID = ProtocolID.C2M_SetNudeOutlook;
		}
		
		public static C2M_SetNudeOutlook Load(byte[] d)
		{
			C2M_SetNudeOutlook protocol = new C2M_SetNudeOutlook();
			protocol.Unpack(d);
			return protocol;
		}
				
		public static C2M_SetNudeOutlook Load(string s)
		{
			C2M_SetNudeOutlook protocol = new C2M_SetNudeOutlook();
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
			// The flags are written face, head, suit, back. UnpackMembers and DefaultParse rely on
			// the same order, so reordering them in one place would swap flags on the other side.
			p.Pack_boolean(this.NudeFaceFlag);
			p.Pack_boolean(this.NudeHeadFlag);
			p.Pack_boolean(this.NudeSuitFlag);
			p.Pack_boolean(this.NudeBackFlag);
		}
		
		public override int DefaultUnpack(byte[] d, bool unpackID)
		{
			BinaryUnpacker u = new BinaryUnpacker(d);
			if (unpackID)
			{
				this.ID = (ProtocolID)u.GetU32();
			}
			this.UnpackMembers(ref u);
			// Returns where the unpacker stopped in d after the fourth flag.
			return u.Index;
		}
		
		public override void UnpackMembers(ref BinaryUnpacker u)
		{
			base.UnpackMembers(ref u);
			this.NudeFaceFlag = u.Get_boolean();
			this.NudeHeadFlag = u.Get_boolean();
			this.NudeSuitFlag = u.Get_boolean();
			this.NudeBackFlag = u.Get_boolean();
		}
		
		public override string DefaultToString()
		{
			System.Text.StringBuilder ret = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
			if (ret.Length > 0)
			{
				ret.Insert(0,'{').Append("},");
			}
			// If all four flags are true the output is '1,1,1,1,'; if only the suit flag is set it
			// is '0,0,1,0,'.
			ret.Append(this.NudeFaceFlag?"1,":"0,");
			ret.Append(this.NudeHeadFlag?"1,":"0,");
			ret.Append(this.NudeSuitFlag?"1,":"0,");
			ret.Append(this.NudeBackFlag?"1,":"0,");
			return ProtocolStringBuilderCache.GetStringAndRelease(ret);
		}
		
		public override bool DefaultParse(ref string p)
		{
			// Empty text succeeds and leaves all four flags at their current values, which are
			// false for a new message.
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
			// Parsing stops at the first flag that fails, so flags before it are already set and
			// flags after it are left untouched.
			if (!ParseBool(ref p,ref this.NudeFaceFlag))
			{
				return false;
			}
			if (!ParseBool(ref p,ref this.NudeHeadFlag))
			{
				return false;
			}
			if (!ParseBool(ref p,ref this.NudeSuitFlag))
			{
				return false;
			}
			if (!ParseBool(ref p,ref this.NudeBackFlag))
			{
				return false;
			}
			return true; 
		}
	}
}
