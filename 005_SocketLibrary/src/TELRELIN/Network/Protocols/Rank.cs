// !!自动生成的脚本请勿修改!!
using System;
using TELRELIN.Network.Protocols.Structure;
using TELRELIN.Network;

namespace TELRELIN.Network.Protocols
{
    /// <summary>
    /// Message with no fields of its own, so every form carries only the optional ID and whatever
    /// ProtocolBase contributes.
    /// </summary>
    public class C2M_ScoringGame : ProtocolBase
    {

        public C2M_ScoringGame() 
        { 
            this.ID = ProtocolID.C2M_ScoringGame; 
        }

        #region 解析
        /// <summary>
        /// 解析 - 二进制
        /// </summary>
        /// <param name="d"></param>
        /// <returns></returns>
        public static C2M_ScoringGame Load(byte[] d)
        {
            C2M_ScoringGame p = new C2M_ScoringGame();
            p.Unpack(d);
            return p;
        }

        /// <summary>
        /// 解析 - 字符串
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static C2M_ScoringGame Load(string s)
        {
            C2M_ScoringGame p = new C2M_ScoringGame();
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
                // With packID the buffer is the ID followed by the base members, and nothing else.
                p.PackU32((uint)this.ID);
            }
            PackMembers(ref p);
            return p.GetBuffer();
        }

        #endregion

        #region 拷贝
        public override void PackMembers(ref BinaryPacker p)
        {
            // Nothing is written after the base members.
            base.PackMembers(ref p);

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
            // Index after the base members, or after only the ID if the base writes nothing.
            return u.Index;
        }

        #endregion

        #region 赋值
        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
        }

        #endregion

        #region 转字串

        public override string DefaultToString()
        {
            // The result is the braced base text, or an empty string when the base has nothing to
            // print.
            var sb = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
            if (sb.Length > 0)
            {
                sb.Insert(0, '{').Append("},");
            }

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
                // The base section is parsed from the brace-stripped copy. Since this type adds no
                // fields, nothing after it is read.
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

            // Returns true whether or not the base section parsed, because no own fields remain to
            // check.
            return true;
        }

        #endregion


    }
}
