/*
 * Extends M2C_Char with a player's name, a nested M2C_Outlook appearance block and a group id.
 * Each form writes the M2C_Char members first, then these three fields in the order name, outlook,
 * groupID.
 */
using System.Text;
using System.Linq;
using System;
using TELRELIN.GameData;

namespace TELRELIN.Network.Protocols
{
	/// <summary>
	/// A player character appeared or changed.
	/// </summary>
	public class M2C_Player : M2C_Char
	{
		public string name;
		/// <summary>
		/// Sent as a whole embedded protocol, so all eleven appearance fields travel inside this
		/// message.
		/// </summary>
		public M2C_Outlook  outlook;
		public long groupID;
		
		public M2C_Player ()
		{
			ID = ProtocolID.M2C_Player;
		}

		public static new M2C_Player Load (byte[] d)
		{
			M2C_Player p = new M2C_Player ();
			p.Unpack (d);
			return p;
		}

		public static new M2C_Player Load (string s)
		{
			M2C_Player p = new M2C_Player ();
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
			p.Pack_string (name);
			// The outlook goes through PackProtocolBase. UnpackMembers gets a new M2C_Outlook from
			// GetProtocolBase, replacing any earlier object rather than filling it in.
			p.PackProtocolBase (outlook);
			p.Pack_int64 (groupID);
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
			name = u.Get_string ();
			outlook = u.GetProtocolBase<M2C_Outlook> ();
			groupID = u.Get_int64 ();
		}
		
		public override string DefaultToString ()
		{
			StringBuilder sb = ProtocolStringBuilderCache.Acquire (128).Append (base.DefaultToString ());
			if (sb.Length > 0)
			{
				sb.Insert (0, '{').Append ("},");
			}
			
            sb.Append (name).Append (',');
            // The outlook text is enclosed in braces so that its own comma-separated fields stay
            // grouped.
            sb.Append ('{').Append (outlook).Append ("},");
            sb.AppendFormat ("{0:x}", groupID).Append (',');
            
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
				
			if (!ParseString (ref p, ref name))
			{
				return false;
			}
			
			// ParseProtocol assigns outlook through out, replacing the current object even if
			// parsing fails.
			if (!ParseProtocol (ref p, out outlook))
			{
				return false;
			}
			
			// groupID is read last, after the braced outlook section.
			if (!ParseLong (ref p, ref groupID))
			{
				return false;
			}
				
			return true;
		}
	}
}
