/*
 * Defines the reply to a quest acceptance check, which holds a byte result code, a numeric
 * parameter, the quest id and a text parameter. The binary form is built through PackMembers and
 * UnpackMembers, and the comma-separated text form through DefaultToString and DefaultParse, each
 * pair using the same field order.
 */
using TELRELIN.Game;
using TELRELIN.Network.Protocols.Structure;
using System;

namespace TELRELIN.Network.Protocols
{
	///<summary>检查一次任务是否可以接受</summary>
	public class M2C_CanCatchQuest : ProtocolBase
	{
		/// <summary>
		/// Named result codes for cResult. Only 0, 1, 201 to 203, 247 to 253 and 255 are named, and
		/// this class never compares cResult against them itself.
		/// </summary>
		public const byte RESULT_ANY_ERROR = 0;
		public const byte RESULT_SUCCESS_CANCATCH = 1;
		public const byte RESULT_FAIL_MAIN_QST_UNIQ = 201;
		public const byte RESULT_FAIL_ONGOING = 202;
		public const byte RESULT_FAIL_ACTIVITY = 203;
		public const byte RESULT_FAIL_BATPWR = 247;
		public const byte RESULT_FAIL_NPC = 248;
		public const byte RESULT_FAIL_IN_CD = 249;
		public const byte RESULT_FAIL_RESET_NEVER = 250;
		public const byte RESULT_FAIL_PARTNER = 251;
		public const byte RESULT_FAIL_PRE_QUEST = 252;
		public const byte RESULT_FAIL_ALIGN = 253;
		public const byte RESULT_MAX = 255;



		public byte cResult;



		public uint nParam;



		public uint uQuestId;



		/// <summary>
		/// Starts as an empty string rather than null.
		/// </summary>
		public string sParam = string.Empty;



		public M2C_CanCatchQuest()
		{
			ID = ProtocolID.M2C_CanCatchQuest;
		}

		public static M2C_CanCatchQuest Load(byte[] d)
		{
			var r = new M2C_CanCatchQuest();
			r.Unpack(d);
			return r;
		}

		public static M2C_CanCatchQuest Load(string s)
		{
			var r = new M2C_CanCatchQuest();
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

			// Wire order matches declaration order: result byte, parameter, quest id, then text.
			p.Pack_byte(cResult);
			p.Pack_uint32(nParam);
			p.Pack_uint32(uQuestId);
			p.Pack_string(sParam);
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
			cResult = u.Get_byte();
			nParam = u.Get_uint32();
			uQuestId = u.Get_uint32();
			sParam = u.Get_string();
		}



		public override string DefaultToString()
		{
			var s = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
			if (s.Length > 0)
			{
				s.Insert(0, '{').Append("},");
			}
			s.AppendFormat("{0:x}", cResult).Append(',');
			s.AppendFormat("{0:x}", nParam).Append(',');
			// With empty base text, a cResult of 1, an nParam of 0, a uQuestId of 300 and an empty
			// sParam give "1,0,12c,,".
			s.AppendFormat("{0:x}", uQuestId).Append(',');
			s.Append(sParam).Append(',');
			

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
			// A parse failure on any field returns false at once, and the fields after it keep
			// their previous values.
			if (!ParseByte(ref p, ref cResult)) return false;
			
			if (!ParseUInt(ref p, ref nParam)) return false;
			
			if (!ParseUInt(ref p, ref uQuestId)) return false;
			
			if (!ParseString(ref p, ref sParam)) return false;
			
			
			return true;
		}

		
	}
}
