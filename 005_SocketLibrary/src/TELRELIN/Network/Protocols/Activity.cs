// !!自动生成的脚本请勿修改!!
using System;
using TELRELIN.Network.Protocols.Structure;
using TELRELIN.Network;

namespace TELRELIN.Network.Protocols
{
    /// <summary>
    /// Request message carrying two signed 64-bit identifiers on top of the ProtocolBase members,
    /// with four parallel forms: binary pack, binary unpack, debug text and text parse.
    /// </summary>
    public class M2A_RequestTeamChat : ProtocolBase
    {
        public Int64 LoginId;
        public Int64 GroupId;

 
        public M2A_RequestTeamChat() 
        { 
            // The constructor tags every instance with its protocol ID, so DefaultPack can write
            // it without extra setup. DefaultUnpack with unpackID true overwrites it with the
            // value read from the buffer.
            this.ID = ProtocolID.M2A_RequestTeamChat; 
        }

        #region 解析
        /// <summary>
        /// 解析 - 二进制
        /// </summary>
        /// <param name="d"></param>
        /// <returns></returns>
        public static M2A_RequestTeamChat Load(byte[] d)
        {
            M2A_RequestTeamChat p = new M2A_RequestTeamChat();
            p.Unpack(d);
            return p;
        }

        /// <summary>
        /// 解析 - 字符串
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static M2A_RequestTeamChat Load(string s)
        {
            M2A_RequestTeamChat p = new M2A_RequestTeamChat();
            // No result from Parse is checked here, so the caller always gets an instance back and
            // has no signal of whether the text parsed.
            p.Parse(s);
            return p;
        }

        #endregion

        #region 打包
        /// <summary>
        /// 打包
        /// </summary>
        /// <returns></returns>
        public override byte[] DefaultPack(bool packID)
        {
            BinaryPacker p = new BinaryPacker();

            // With packID the binary layout is the ID as an unsigned 32-bit value, then the base
            // members, then LoginId and GroupId. Without it, only the members are written, and the
            // reader must pass the same flag.
            if (packID)
            {
                p.PackU32((uint)this.ID);
            }
            PackMembers(ref p);
            return p.GetBuffer();
        }

        #endregion

        #region 拷贝
        public override void PackMembers(ref BinaryPacker p)
        {
            // Base members go first, and UnpackMembers reads in this same order. A new field has
            // to be added at the same position here, in UnpackMembers, in DefaultToString and in
            // DefaultParse, or every later value is read from the wrong place.
            base.PackMembers(ref p);
            p.Pack_int64(LoginId);
            p.Pack_int64(GroupId);

        }
        #endregion

        #region 解包
        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            BinaryUnpacker u = new BinaryUnpacker(d);
            if (unpackID)
            {
                this.ID = (ProtocolID)u.GetU32();
            }
            UnpackMembers(ref u);
            // Returns the unpacker's Index after the last field, which is the position the read
            // stopped at in d.
            return u.Index;
        }

        #endregion

        #region 赋值
        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
            LoginId = u.Get_int64();
            GroupId = u.Get_int64();
        }

        #endregion

        #region 转字串

        public override string DefaultToString()
        {
            // A non-empty base text is wrapped, so "7," becomes "{7,},". Each field is then
            // written in lowercase hex with a trailing comma: LoginId 255 and GroupId 16 add
            // "ff,10,", and a negative value such as -1 prints as "ffffffffffffffff".
            var sb = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
            if (sb.Length > 0)
            {
                sb.Insert(0, '{').Append("},");
            }

            sb.AppendFormat("{0:x}", LoginId).Append(',');
            sb.AppendFormat("{0:x}", GroupId).Append(',');
            // Releases the builder taken by Acquire above. This is the only exit path, so each
            // call takes and returns exactly one builder.
            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }

        #endregion

        #region 解析字串
        /// <summary>
        /// 解析字串数据
        /// </summary>
        /// <param name="p"></param>
        public override bool DefaultParse(ref String p)
        {
            // Null or empty input counts as success and leaves every field as it was.
            if (String.IsNullOrEmpty(p))
            {
                return true;
            }

            // 允许跳过父类，只用于解析自己
            if (p[0] == '{')
            {
                // The base parses a copy without the opening brace and advances it. The rest of p
                // then starts after the first "}," left in that copy: for example, a remaining
                // "},ff,10," gives p = "ff,10,". If the base returns false, or no "}," remains, p
                // keeps its leading brace.
                string cp = p.Substring(1);
                if (base.DefaultParse(ref cp))
                {
                    int index = cp.IndexOf("},", StringComparison.Ordinal);
                    if (index >= 0)
                    {
                        p = cp.Substring(index + 2);
                    }
                }
            }
            // Fields are consumed in the order DefaultToString writes them. On the first failure
            // this returns false, and values already assigned to earlier fields are not restored.
            if (!ParseLong(ref p, ref LoginId)) return false;
            if (!ParseLong(ref p, ref GroupId)) return false;

            return true;
        }

        #endregion


    }
}

namespace TELRELIN.Network.Protocols
{
    /// <summary>
    /// Sends an array of team-chat records. Its base is ProtocolToClient rather than ProtocolBase,
    /// so base.PackMembers and base.UnpackMembers here belong to that class.
    /// </summary>
    public class M2C_RequestTeamChat : ProtocolToClient
    {
        /// <summary>
        /// Starts as a non-null empty array, so packing or printing before any unpack or parse
        /// handles zero elements instead of null.
        /// </summary>
        public TELRELIN.Network.Protocols.Structure.DB_TEAM_CHAT_DATA[] Datas = new DB_TEAM_CHAT_DATA [0];


        public M2C_RequestTeamChat() 
        { 
            this.ID = ProtocolID.M2C_RequestTeamChat; 
        }

        #region 解析
        /// <summary>
        /// 解析 - 二进制
        /// </summary>
        /// <param name="d"></param>
        /// <returns></returns>
        public static M2C_RequestTeamChat Load(byte[] d)
        {
            M2C_RequestTeamChat p = new M2C_RequestTeamChat();
            p.Unpack(d);
            return p;
        }

        /// <summary>
        /// 解析 - 字符串
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static M2C_RequestTeamChat Load(string s)
        {
            M2C_RequestTeamChat p = new M2C_RequestTeamChat();
            p.Parse(s);
            return p;
        }

        #endregion

        #region 打包
        /// <summary>
        /// 打包
        /// </summary>
        /// <returns></returns>
        public override byte[] DefaultPack(bool packID)
        {
            BinaryPacker p = new BinaryPacker();

            if (packID)
            {
                p.PackU32((uint)this.ID);
            }
            PackMembers(ref p);
            return p.GetBuffer();
        }

        #endregion

        #region 拷贝
        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
            // The array follows whatever ProtocolToClient writes, and UnpackMembers reads it back
            // in that position.
            p.PackArray(Datas);
        }
        #endregion

        #region 解包
        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            BinaryUnpacker u = new BinaryUnpacker(d);
            if (unpackID)
            {
                this.ID = (ProtocolID)u.GetU32();
            }
            UnpackMembers(ref u);
            return u.Index;
        }

        #endregion

        #region 赋值
        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
            // Replaces the whole array with the one the unpacker builds. Earlier contents are not
            // merged.
            Datas = u.GetArray_ProtocolBase<TELRELIN.Network.Protocols.Structure.DB_TEAM_CHAT_DATA>();
        }

        #endregion

        #region 转字串

        public override string DefaultToString()
        {
            var sb = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
            if (sb.Length > 0)
            {
                sb.Insert(0, '{').Append("},");
            }

            // The array's text form is appended as one piece, followed by a single separating
            // comma.
            sb.Append(ArrayToString(Datas)).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }

        #endregion

        #region 解析字串
        /// <summary>
        /// 解析字串数据
        /// </summary>
        /// <param name="p"></param>
        public override bool DefaultParse(ref String p)
        {
            if (String.IsNullOrEmpty(p))
            {
                return true;
            }

            // 允许跳过父类，只用于解析自己
            if (p[0] == '{')
            {
                string cp = p.Substring(1);
                if (base.DefaultParse(ref cp))
                {
                    int index = cp.IndexOf("},", StringComparison.Ordinal);
                    if (index >= 0)
                    {
                        p = cp.Substring(index + 2);
                    }
                }
            }
            // Datas is an out argument, so ParseArray must assign it even when it returns false. A
            // failed parse therefore still replaces the previous array.
            if (!ParseArray<TELRELIN.Network.Protocols.Structure.DB_TEAM_CHAT_DATA>(ref p, out Datas)) return false;

            return true;
        }

        #endregion


    }
}
