/*
 * Full status of the player's pet: database id, an embedded DB_ITEM_DATA record, pet key, AI mode,
 * level, experience, twelve combat stats, the repletion byte and a revive time. Binary and text
 * forms share one field order, which differs from the order in which the fields are declared, and
 * that shared order is the contract. PetData turns the pet key into a _PET_ record.
 */
using System.Text;
using System.Linq;
using System;
using TELRELIN.Network.Protocols.Structure;
using TELRELIN.GameData;

namespace TELRELIN.Network.Protocols
{
	/// <summary>
	/// The attributes of the player's pet.
	/// </summary>
	public class M2C_PetAttrib : ProtocolBase
	{
		/// <summary>
		/// Declared first but sent fifth, after id, dbitem, pet and ai.
		/// </summary>
		public byte level;
		public long id;
		public long exp;
		public DB_ITEM_DATA dbitem;
		public uint pet;
		public int power;
		public int hp;
		public int max_hp;
		public int mp;
		public int max_mp;
		public int attack;
		public int defend;
		public int magic_attack;
		public int magic_defend;
		public int hit;
		public int dodge;
		public int critical;
		public byte repletion;
		public byte ai;
		public DateTime revive;
		
		public M2C_PetAttrib ()
		{
			ID = ProtocolID.M2C_PetAttrib;
		}
		
		public static M2C_PetAttrib Load (byte[] d)
		{
			M2C_PetAttrib p = new M2C_PetAttrib ();
			p.Unpack (d);
			return p;
		}

		public static M2C_PetAttrib Load (string s)
		{
			M2C_PetAttrib p = new M2C_PetAttrib ();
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
			base.PackMembers (ref p);
			// Wire order is id, dbitem, pet, ai, level, exp, the twelve int32 stats from power to
			// critical, repletion, then revive. UnpackMembers and DefaultParse must keep exactly
			// this order.
			p.Pack_int64 (id);
			// The nested record goes through its own protocol packing and is read back with
			// GetProtocolBase<DB_ITEM_DATA>, which assigns a new object.
			p.PackProtocolBase (dbitem);
			p.Pack_uint32 (pet);
			p.Pack_byte (ai);
			p.Pack_byte (level);
			p.Pack_int64 (exp);
			p.Pack_int32 (power);
			p.Pack_int32 (hp);
			p.Pack_int32 (max_hp);
			p.Pack_int32 (mp);
			p.Pack_int32 (max_mp);
			p.Pack_int32 (attack);
			p.Pack_int32 (defend);
			p.Pack_int32 (magic_attack);
			p.Pack_int32 (magic_defend);
			p.Pack_int32 (hit);
			p.Pack_int32 (dodge);
			p.Pack_int32 (critical);
			p.Pack_byte (repletion);
			p.Pack_datetime (revive);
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
			id = u.Get_int64 ();
			dbitem = u.GetProtocolBase<DB_ITEM_DATA> ();
			pet = u.Get_uint32 ();
			ai = u.Get_byte ();
			level = u.Get_byte ();
			exp = u.Get_int64 ();
			power = u.Get_int32 ();
			hp = u.Get_int32 ();
			max_hp = u.Get_int32 ();
			mp = u.Get_int32 ();
			max_mp = u.Get_int32 ();
			attack = u.Get_int32 ();
			defend = u.Get_int32 ();
			magic_attack = u.Get_int32 ();
			magic_defend = u.Get_int32 ();
			hit = u.Get_int32 ();
			dodge = u.Get_int32 ();
			critical = u.Get_int32 ();
			repletion = u.Get_byte ();
			revive = u.Get_datetime ();
		}
		
		public override string DefaultToString ()
		{
			StringBuilder sb = ProtocolStringBuilderCache.Acquire (128).Append (base.DefaultToString ());
			if (sb.Length > 0)
			{
				sb.Insert (0, '{').Append ("},");
			}
			
            sb.AppendFormat ("{0:x}", id).Append (',');
            // The item record's own text is wrapped in braces, with a comma after the closing one,
            // so its inner commas stay grouped.
            sb.Append ('{').Append (dbitem).Append ("},");
            sb.AppendFormat ("{0:x}", pet).Append (',');
            // ai and level are bytes formatted directly in hex, so a level of 16 prints as "10,".
            sb.AppendFormat ("{0:x}", ai).Append (',');
            sb.AppendFormat ("{0:x}", level).Append (',');
            sb.AppendFormat ("{0:x}", exp).Append (',');
            // Signed ints formatted with {0:x} print their two's-complement bits, so an hp of -1
            // appears as "ffffffff,".
            sb.AppendFormat ("{0:x}", power).Append (',');
            sb.AppendFormat ("{0:x}", hp).Append (',');
            sb.AppendFormat ("{0:x}", max_hp).Append (',');
            sb.AppendFormat ("{0:x}", mp).Append (',');
            sb.AppendFormat ("{0:x}", max_mp).Append (',');
            sb.AppendFormat ("{0:x}", attack).Append (',');
            sb.AppendFormat ("{0:x}", defend).Append (',');
            sb.AppendFormat ("{0:x}", magic_attack).Append (',');
            sb.AppendFormat ("{0:x}", magic_defend).Append (',');
            sb.AppendFormat ("{0:x}", hit).Append (',');
            sb.AppendFormat ("{0:x}", dodge).Append (',');
            sb.AppendFormat ("{0:x}", critical).Append (',');
            sb.AppendFormat ("{0:x}", repletion).Append (',');
            // The revive time is written as year/month/day and 24-hour time without fractions, so
            // sub-second precision is lost in text form.
            sb.AppendFormat ("{0:yyyy/MM/dd HH:mm:ss}", (revive)).Append (',');
            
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
				
			if (!ParseLong (ref p, ref id))
			{
				return false;
			}
			
			// dbitem is an out argument, so it is assigned on this call whether or not parsing
			// succeeds.
			if (!ParseProtocol (ref p, out dbitem))
			{
				return false;
			}
			
			if (!ParseUInt (ref p, ref pet))
			{
				return false;
			}
			
			if (!ParseByte (ref p, ref ai))
			{
				return false;
			}
			
			if (!ParseByte (ref p, ref level))
			{
				return false;
			}
			
			if (!ParseLong (ref p, ref exp))
			{
				return false;
			}
			
			if (!ParseInt (ref p, ref power))
			{
				return false;
			}
			
			if (!ParseInt (ref p, ref hp))
			{
				return false;
			}
			
			if (!ParseInt (ref p, ref max_hp))
			{
				return false;
			}
			
			if (!ParseInt (ref p, ref mp))
			{
				return false;
			}
			
			if (!ParseInt (ref p, ref max_mp))
			{
				return false;
			}
			
			if (!ParseInt (ref p, ref attack))
			{
				return false;
			}
			
			if (!ParseInt (ref p, ref defend))
			{
				return false;
			}
			
			if (!ParseInt (ref p, ref magic_attack))
			{
				return false;
			}
			
			if (!ParseInt (ref p, ref magic_defend))
			{
				return false;
			}
			
			if (!ParseInt (ref p, ref hit))
			{
				return false;
			}
			
			if (!ParseInt (ref p, ref dodge))
			{
				return false;
			}
			
			if (!ParseInt (ref p, ref critical))
			{
				return false;
			}
			
			if (!ParseByte (ref p, ref repletion))
			{
				return false;
			}
			
			// revive is read last, matching where DefaultToString put it.
			if (!ParseTime (ref p, ref revive))
			{
				return false;
			}
				
			return true;
		}

		/// <summary>
		/// Backing cache for PetData. It is handed, together with the pet key and a reference to
		/// itself, to Verification.EnsureAvailable.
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
