/*
 * Sends a chosen character name from the client as one string after the base members, in both
 * binary and comma-separated text form.
 */
using System.Text;
using System.Linq;
using System;

namespace TELRELIN.Network.Protocols
{
	/// <summary>
	/// The player was edited a character name.
	/// </summary>
	public class C2M_PlayerNaming : ProtocolBase
	{
        /// <summary>
        /// Starts as an empty string rather than null, so a fresh instance still has a value to
        /// pack or print.
        /// </summary>
        public string Name = string.Empty;

		public C2M_PlayerNaming ()
		{
			ID = ProtocolID.C2M_PlayerNaming;
		}
		
		public static C2M_PlayerNaming Load (byte[] d)
		{
			C2M_PlayerNaming p = new C2M_PlayerNaming ();
			p.Unpack (d);
			return p;
		}

		public static C2M_PlayerNaming Load (string s)
		{
			C2M_PlayerNaming p = new C2M_PlayerNaming ();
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
			p.Pack_string (Name);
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
			Name = u.Get_string ();
		}
		
		public override string DefaultToString ()
		{
			StringBuilder sb = ProtocolStringBuilderCache.Acquire (128).Append (base.DefaultToString ());
			if (sb.Length > 0)
			{
				sb.Insert (0, '{').Append ("},");
			}
			
            // The name is appended as it is, without hex or quoting, and then followed by a comma.
            sb.Append (Name).Append (',');
            
			return ProtocolStringBuilderCache.GetStringAndRelease (sb);
		}
		
		/// <summary>
		/// Parsing mirrors DefaultToString: first an optional braced base section, then the name.
		/// If ParseString fails, the whole parse returns false.
		/// </summary>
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
				
			if (!ParseString (ref p, ref Name))
			{
				return false;
			}
				
			return true;
		}
	}
}
