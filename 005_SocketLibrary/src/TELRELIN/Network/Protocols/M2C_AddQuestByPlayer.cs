/*
 * Carries the M2C_AddQuestByPlayer reply: a result byte and a UInt32 questId, with a RESULT enum
 * that names the result codes. The fields are packed after the base members and optional ID and
 * printed as hex text. Both readers consume cResult before questId, and a reordering must be
 * applied to every member list.
 */
using System;
using System.Text;

namespace TELRELIN.Network.Protocols
{
    public class M2C_AddQuestByPlayer : ProtocolBase
    {
        /// <summary>
        /// Backed by byte so each code fits in cResult. Both NONE_ERROR (0) and SUCCESS (0xff) are
        /// defined, so 0 and 0xff are different codes.
        /// </summary>
        public enum RESULT : byte
        {
            // 没有任何错误
            NONE_ERROR               = 0,
            // 人物找不到
            ERROR_PLAYER_MISSING     = 1,
            // 玩家没有足够的任务格
            ERROR_PLAYER_NO_QST      = 2,
            // 玩家已经有这个任务了
            ERROR_HAVE_QUEST         = 3,
            // 成功
            SUCCESS                  = 0xff,
        }

		/// <summary>
		/// cResult is a plain Byte, not RESULT, so it can hold values outside the enum; cast it
		/// with (RESULT)cResult to compare.
		/// </summary>
		public Byte cResult;
		public UInt32 questId;


        public M2C_AddQuestByPlayer()
        {
            // Fixes the message ID that DefaultPack can prefix.
            ID = ProtocolID.M2C_AddQuestByPlayer;
        }

        public static M2C_AddQuestByPlayer Load(byte[] d)
        {
            M2C_AddQuestByPlayer p = new M2C_AddQuestByPlayer();
            p.Unpack(d);
            return p;
        }

        public static M2C_AddQuestByPlayer Load(string s)
        {
            M2C_AddQuestByPlayer p = new M2C_AddQuestByPlayer();
            p.Parse(s);
            return p;
        }

        public override byte[] DefaultPack(bool packID)
        {
            BinaryPacker p = new BinaryPacker();
            if (packID)
            {
                // 包id
                p.PackU32((UInt32)ID);
            }

            PackMembers(ref p);

            return p.GetBuffer();
        }

		public override void PackMembers(ref BinaryPacker p)
		{
			base.PackMembers(ref p);
			// The result byte comes before questId on the wire, and UnpackMembers reads them in
			// that order.
			p.Pack_byte(cResult);
			p.Pack_uint32(questId);
			
		}

        public override Int32 DefaultUnpack(byte[] d, bool unpackID)
        {
            BinaryUnpacker p = new BinaryUnpacker(d);
            if (unpackID)
            {
                // 包id
                ID = (ProtocolID)(p.GetU32());
            }

            UnpackMembers(ref p);
            // Index after questId is where reading stopped in d.
            return p.Index;
        }

		public override void UnpackMembers(ref BinaryUnpacker u)
		{
			base.UnpackMembers(ref u);
			cResult = u.Get_byte();
			questId = u.Get_uint32();
			
		}

        // 按参数定义顺序输出
        public override string DefaultToString()
        {
            StringBuilder sb = ProtocolStringBuilderCache.Acquire()
                .Append(base.DefaultToString());
        	
        	if (sb.Length>0)
        	{
        		sb.Insert(0, '{');
        		sb.Append("},");
        	}
        	
            // Printed in hex, so SUCCESS gives "ff," and ERROR_HAVE_QUEST gives "3,".
            sb.AppendFormat("{0:x}",cResult).Append(',');
            sb.AppendFormat("{0:x}",questId).Append(',');
            
            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }

        // 按参数定义顺序解析
        public override bool DefaultParse(ref string p)
        {
            // Null or empty input returns true and leaves cResult and questId as they were.
            if (string.IsNullOrEmpty(p))
            {
                return true;
            }
            
        	// A '{' prefix means base text. After the base parses, p resumes past the first "},"
        	// left in s.
        	if (p[0]=='{')
        	{
	            string s = p.Substring(1);
	            if (base.DefaultParse(ref s))
	            {
	                int pos = s.IndexOf("},",StringComparison.Ordinal);
	                if (pos >= 0)
	                {
	                    p = s.Substring(pos+2);
	                }
	            }
        	}

            // If the result byte cannot be parsed, questId is left unchanged and false is
            // returned.
            if (!ProtocolBase.ParseByte(ref p, ref cResult)) return false;
            if (!ProtocolBase.ParseUInt(ref p, ref questId)) return false;
            
            return true;
        }

    }
}
