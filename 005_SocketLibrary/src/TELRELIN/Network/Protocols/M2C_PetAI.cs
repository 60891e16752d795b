/*
 * Server notice of a pet's AI mode, sent as one byte after the base members. Its layout matches
 * C2M_PetAI field for field; only the protocol ID set in the constructor differs.
 */
using System.Text;
using System.Linq;
using System;

namespace TELRELIN.Network.Protocols
{
	/// <summary>
	/// The pet's AI mode changed.
	/// </summary>
	public class M2C_PetAI : ProtocolBase
	{
		public byte ai;

		public M2C_PetAI ()
		{
			ID = ProtocolID.M2C_PetAI;
		}
		
		public static M2C_PetAI Load (byte[] d)
		{
			M2C_PetAI p = new M2C_PetAI ();
			p.Unpack (d);
			return p;
		}

		public static M2C_PetAI Load (string s)
		{
			M2C_PetAI p = new M2C_PetAI ();
			p.Parse (s);
			return p;
		}
		
		public override byte[] DefaultPack (bool packID)
		{
			BinaryPacker bp = new BinaryPacker ();
			if (packID)
			{
				// The ID comes first only when packID is true, and DefaultUnpack must be given the
				// same flag.
				bp.PackU32 ((uint)ID);
			}
			
			PackMembers (ref bp);
								
			return bp.GetBuffer ();
		}
		
		public override void PackMembers (ref BinaryPacker p)
		{
			base.PackMembers (ref p);
			p.Pack_byte (ai);
		}

		public override int DefaultUnpack (byte[] d, bool unpackID)
		{
			BinaryUnpacker bu = new BinaryUnpacker (d);
			if (unpackID)
			{
				ID = (ProtocolID)bu.GetU32 ();
			}
			
			UnpackMembers (ref bu);

			// Returns the number of bytes consumed from d.
			return bu.Index;
		}
		
		public override void UnpackMembers (ref BinaryUnpacker u)
		{
			base.UnpackMembers (ref u);
			ai = u.Get_byte ();
		}
		
		public override string DefaultToString ()
		{
			StringBuilder sb = ProtocolStringBuilderCache.Acquire (128).Append (base.DefaultToString ());
			if (sb.Length > 0)
			{
				sb.Insert (0, '{').Append ("},");
			}
			
            sb.AppendFormat ("{0:x}", ((uint)ai)).Append (',');
            
			return ProtocolStringBuilderCache.GetStringAndRelease (sb);
		}
		
		public override bool DefaultParse (ref string p)
		{
			if (string.IsNullOrEmpty (p))
			{
				return true;
			}
			
			// A leading '{' marks a base-class section. base.DefaultParse runs on the text after
			// the brace and, if it succeeds, p moves past the first "}," before ai is read.
			if (p[0] == '{')
			{
				string left = p.Substring (1);
	
				if (base.DefaultParse (ref left))
				{
					int delim = left.IndexOf ("},", StringComparison.Ordinal);
					if (delim >= 0)
					{
						p = left.Substring (delim + 2);
					}
				}
			}
				
			if (!ParseByte (ref p, ref ai))
			{
				return false;
			}
				
			return true;
		}
	}
}
