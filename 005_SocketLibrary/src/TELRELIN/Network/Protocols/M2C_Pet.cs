/*
 * Extends the M2C_Char message with one pet key. Packing, unpacking, printing and parsing each
 * hand off to M2C_Char first and then handle pet. PetData turns that key into a _PET_ record.
 */
using System.Text;
using System.Linq;
using System;
using TELRELIN.GameData;

namespace TELRELIN.Network.Protocols
{
	/// <summary>
	/// A pet character appeared or changed.
	/// </summary>
	public class M2C_Pet : M2C_Char
	{
		public uint pet;
		
		public M2C_Pet ()
		{
			ID = ProtocolID.M2C_Pet;
		}

		public static new M2C_Pet Load (byte[] d)
		{
			M2C_Pet p = new M2C_Pet ();
			p.Unpack (d);
			return p;
		}

		public static new M2C_Pet Load (string s)
		{
			M2C_Pet p = new M2C_Pet ();
			p.Parse (s);
			return p;
		}
		
		public override byte[] DefaultPack (bool packID)
		{
			BinaryPacker bp = new BinaryPacker ();
			if (packID)
			{
				bp.PackU32 ((uint)ID);
			}
			
			PackMembers (ref bp);
								
			return bp.GetBuffer ();
		}
		
		public override void PackMembers (ref BinaryPacker p)
		{
			// The base character fields are written before pet, so UnpackMembers on the receiving
			// side must read them in the same order.
			base.PackMembers (ref p);
			p.Pack_uint32 (pet);
		}

		public override int DefaultUnpack (byte[] d, bool unpackID)
		{
			BinaryUnpacker bu = new BinaryUnpacker (d);
			if (unpackID)
			{
				ID = (ProtocolID)bu.GetU32 ();
			}
			
			UnpackMembers (ref bu);

			return bu.Index;
		}
		
		public override void UnpackMembers (ref BinaryUnpacker u)
		{
			base.UnpackMembers (ref u);
			pet = u.Get_uint32 ();
		}
		
		public override string DefaultToString ()
		{
			StringBuilder sb = ProtocolStringBuilderCache.Acquire (128).Append (base.DefaultToString ());
			if (sb.Length > 0)
			{
				sb.Insert (0, '{').Append ("},");
			}
			
            // A pet of 255, for example, appears as "ff," after the braced base section.
            sb.AppendFormat ("{0:x}", pet).Append (',');
            
			return ProtocolStringBuilderCache.GetStringAndRelease (sb);
		}
		
		public override bool DefaultParse (ref string p)
		{
			if (string.IsNullOrEmpty (p))
			{
				return true;
			}
			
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
				
			// Only reached after any braced base section has been skipped, so ParseUInt sees the
			// pet value at the front of p.
			if (!ParseUInt (ref p, ref pet))
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Cached record for PetData. EnsureAvailable receives it, the pet key and a reference to
		/// it, and the getter returns the result.
		/// </summary>
		protected _PET_ m_PetData;
		
		public _PET_ PetData
		{
			get
			{
				return Verification.EnsureAvailable<uint, _PET_> (m_PetData, pet, ref m_PetData);
			}
		}
	}
}
