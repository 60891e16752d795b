/*
 * Describes a character's appearance: sex, job, equipment and cosmetic item keys, hair color and
 * voice. Pack/Unpack and ToString/Parse all walk the eleven fields in the same order, which is the
 * wire contract. Each Data property passes its protected backing field, a key and a reference to
 * that field to Verification.EnsureAvailable, and returns the result. CopyFrom transfers the raw
 * fields from another instance.
 */
using System.Text;
using System.Linq;
using System;
using TELRELIN.Game;
using TELRELIN.GameData;

namespace TELRELIN.Network.Protocols
{
	/// <summary>
	/// The player's character changed.
	/// </summary>
	public class M2C_Outlook : ProtocolBase
	{
		public byte sex;
		/// <summary>
		/// Defaults to 1, so a fresh instance reports job 1 until it is unpacked, parsed or copied
		/// into.
		/// </summary>
		public byte job = 1;
		public uint shield;
		public uint weapon;
		public uint suit;
		public uint head;
		public uint face;
		public uint back;
		public uint hair;
		/// <summary>
		/// All bits are set by default, and in text form this value prints as "ffffffff,".
		/// </summary>
		public uint hairColor = 0xFFFFFFFF;
		public byte voice;
		
		public M2C_Outlook ()
		{
			ID = ProtocolID.M2C_Outlook;
		}
		
		public static M2C_Outlook Load (byte[] d)
		{
			M2C_Outlook p = new M2C_Outlook ();
			p.Unpack (d);
			return p;
		}

		public static M2C_Outlook Load (string s)
		{
			M2C_Outlook p = new M2C_Outlook ();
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
			// The order here must match UnpackMembers and DefaultParse exactly: the two byte
			// fields first, then eight 32-bit keys, then the voice byte.
			p.Pack_byte (sex);
			p.Pack_byte (job);
			p.Pack_uint32 (shield);
			p.Pack_uint32 (weapon);
			p.Pack_uint32 (suit);
			p.Pack_uint32 (head);
			p.Pack_uint32 (face);
			p.Pack_uint32 (back);
			p.Pack_uint32 (hair);
			p.Pack_uint32 (hairColor);
			p.Pack_byte (voice);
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
			sex = u.Get_byte ();
			job = u.Get_byte ();
			shield = u.Get_uint32 ();
			weapon = u.Get_uint32 ();
			suit = u.Get_uint32 ();
			head = u.Get_uint32 ();
			face = u.Get_uint32 ();
			back = u.Get_uint32 ();
			hair = u.Get_uint32 ();
			hairColor = u.Get_uint32 ();
			voice = u.Get_byte ();
		}
		
		public override string DefaultToString ()
		{
			StringBuilder sb = ProtocolStringBuilderCache.Acquire (128).Append (base.DefaultToString ());
			if (sb.Length > 0)
			{
				sb.Insert (0, '{').Append ("},");
			}
			
            // Byte fields are widened to uint before hex formatting, so sex 1 and job 2 print as
            // "1,2,".
            sb.AppendFormat ("{0:x}", ((uint)sex)).Append (',');
            sb.AppendFormat ("{0:x}", ((uint)job)).Append (',');
            sb.AppendFormat ("{0:x}", shield).Append (',');
            sb.AppendFormat ("{0:x}", weapon).Append (',');
            sb.AppendFormat ("{0:x}", suit).Append (',');
            sb.AppendFormat ("{0:x}", head).Append (',');
            sb.AppendFormat ("{0:x}", face).Append (',');
            sb.AppendFormat ("{0:x}", back).Append (',');
            sb.AppendFormat ("{0:x}", hair).Append (',');
            sb.AppendFormat ("{0:x}", hairColor).Append (',');
            sb.AppendFormat ("{0:x}", ((uint)voice)).Append (',');
            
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
				
			// Fields are parsed in the order DefaultToString wrote them. The first failure returns
			// false, and the fields after it keep the values they had before the call.
			if (!ParseByte (ref p, ref sex))
			{
				return false;
			}
			
			if (!ParseByte (ref p, ref job))
			{
				return false;
			}

			if (!ParseUInt (ref p, ref shield))
			{
				return false;
			}
			
			if (!ParseUInt (ref p, ref weapon))
			{
				return false;
			}

			if (!ParseUInt (ref p, ref suit))
			{
				return false;
			}			
			
			if (!ParseUInt (ref p, ref head))
			{
				return false;
			}
			
			if (!ParseUInt (ref p, ref face))
			{
				return false;
			}
			
			if (!ParseUInt (ref p, ref back))
			{
				return false;
			}

			if (!ParseUInt (ref p, ref hair))
			{
				return false;
			}

			if (!ParseUInt (ref p, ref hairColor))
			{
				return false;
			}

			if (!ParseByte (ref p, ref voice))
			{
				return false;
			}
				
			return true;
		}
		
		/// <summary>
		/// Backing field for JobData. The getter passes it, the job key and a reference to it to
		/// EnsureAvailable, and returns the result.
		/// </summary>
		protected GameData._JOB_ m_JobData;
		
		public GameData._JOB_ JobData
		{
			get
			{
				return Verification.EnsureAvailable<uint, GameData._JOB_> (m_JobData, job, ref m_JobData);
			}
		}
		
		protected GameData._ITEM_ m_DefaultSuitData;
		
		public GameData._ITEM_ DefaultSuitData
		{
			get
			{
				// The key here is the fixed value 11 rather than a field, so this lookup does not
				// follow the suit field.
				return Verification.EnsureAvailable<uint, GameData._ITEM_> (m_DefaultSuitData, 11u, ref m_DefaultSuitData);
			}
		}
		
		protected GameData._ITEM_ m_ShieldData;
		
		public GameData._ITEM_ ShieldData
		{
			get
			{
				return Verification.EnsureAvailable<uint, GameData._ITEM_> (m_ShieldData, shield, ref m_ShieldData);
			}
		}
		
		protected GameData._ITEM_ m_WeaponData;
		
		public GameData._ITEM_ WeaponData
		{
			get
			{
				return Verification.EnsureAvailable<uint, GameData._ITEM_> (m_WeaponData, weapon, ref m_WeaponData);
			}
		}
		
		protected GameData._ITEM_ m_SuitData;
		
		public GameData._ITEM_ SuitData
		{
			get
			{
				return Verification.EnsureAvailable<uint, GameData._ITEM_> (m_SuitData, suit, ref m_SuitData);
			}
		}
		
		protected GameData._ITEM_ m_HeadData;
		
		public GameData._ITEM_ HeadData
		{
			get
			{
				return Verification.EnsureAvailable<uint, GameData._ITEM_> (m_HeadData, head, ref m_HeadData);
			}
		}
		
		protected GameData._ITEM_ m_FaceData;
		
		public GameData._ITEM_ FaceData
		{
			get
			{
				return Verification.EnsureAvailable<uint, GameData._ITEM_> (m_FaceData, face, ref m_FaceData);
			}
		}
		
		protected GameData._ITEM_ m_BackData;
		
		public GameData._ITEM_ BackData
		{
			get
			{
				return Verification.EnsureAvailable<uint, GameData._ITEM_> (m_BackData, back, ref m_BackData);
			}
		}
		
		protected GameData._ITEM_ m_HairData;
		
		public GameData._ITEM_ HairData
		{
			get
			{
				return Verification.EnsureAvailable<uint, GameData._ITEM_> (m_HairData, hair, ref m_HairData);
			}
		}
		
		/// <summary>
		/// Typed view over the raw sex byte. The setter narrows the enum value back to a byte.
		/// </summary>
		public Sex Sex
		{
			get
			{
				return (Sex)sex;
			}
			
			set
			{
				sex = (byte)value;
			}
		}

		/// <summary>
		/// Copies all eleven raw fields but none of the m_*Data backing fields, so those keep
		/// whatever this instance held before.
		/// </summary>
		public void CopyFrom (M2C_Outlook src)
		{
			sex = src.sex;
			job = src.job;
			shield = src.shield;
			weapon = src.weapon;
			suit = src.suit;
			head = src.head;
			face = src.face;
			hair = src.hair;
			hairColor = src.hairColor;
			back = src.back;
			voice = src.voice;
		}
	}
}
