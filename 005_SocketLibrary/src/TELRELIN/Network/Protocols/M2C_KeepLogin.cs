/*
 * Carries a boolean time flag, a signed LoginItemNum and an unsigned StringNum. In binary form the
 * three fields follow the base-class data and an optional protocol ID, in the order boolean,
 * int32, uint32, which PackMembers and UnpackMembers share. In text form the flag is written as 1
 * or 0 and the two numbers as lowercase hex, and DefaultParse reads them in the same order. Load
 * creates an instance and fills it through the inherited Unpack or Parse.
 */
namespace TELRELIN.Network.Protocols {
    using System;
    using TELRELIN.Network.Protocols.Structure;
    
    public class M2C_KeepLogin : ProtocolBase {
        
        /// <summary>
        /// 是否对时，登录时为true，登录以后为false
        /// </summary>
        public bool m_AsynchronousTimeFlag;
        
        /// <summary>
        /// Signed, so it is packed with Pack_int32, while StringNum is unsigned and uses
        /// Pack_uint32; the two must not be swapped on either side.
        /// </summary>
        public int LoginItemNum;
        
        public uint StringNum;
        
        public M2C_KeepLogin() {
            this.ID = ProtocolID.M2C_KeepLogin;
        }
        
        public static M2C_KeepLogin Load(byte[] d) {
            M2C_KeepLogin protocol = new M2C_KeepLogin();
            protocol.Unpack(d);
            return protocol;
        }
        
        public static M2C_KeepLogin Load(string s) {
            M2C_KeepLogin protocol = new M2C_KeepLogin();
            protocol.Parse(s);
            return protocol;
        }
        
        /// <summary>
        /// The ID goes first only when packID is true, and the reader has to use the same setting.
        /// </summary>
        public override byte[] DefaultPack(bool packID) {
            BinaryPacker p = new BinaryPacker();
            if (packID) {
                p.PackU32((uint)(this.ID));
            }
            this.PackMembers(ref p);
            return p.GetBuffer();
        }
        
        public override void PackMembers(ref BinaryPacker p) {
            base.PackMembers(ref p);
            // The order here, flag then LoginItemNum then StringNum, is the binary layout, and
            // UnpackMembers mirrors it.
            p.Pack_boolean(this.m_AsynchronousTimeFlag);
            p.Pack_int32(this.LoginItemNum);
            p.Pack_uint32(this.StringNum);
        }
        
        public override int DefaultUnpack(byte[] d, bool unpackID) {
            BinaryUnpacker u = new BinaryUnpacker(d);
            if (unpackID) {
                // Replaces the constructor's ID with the value from the buffer.
                ID = ((ProtocolID)(u.GetU32()));
            }
            this.UnpackMembers(ref u);
            // Returns how far the unpacker advanced, ending after StringNum.
            return u.Index;
        }
        
        public override void UnpackMembers(ref BinaryUnpacker u) {
            base.UnpackMembers(ref u);
            this.m_AsynchronousTimeFlag = u.Get_boolean();
            this.LoginItemNum = u.Get_int32();
            this.StringNum = u.Get_uint32();
        }
        
        public override string DefaultToString() {
            var sb = ProtocolStringBuilderCache.Acquire(128)
                    .Append(base.DefaultToString());
            if (sb.Length > 0) {
                sb.Insert(0, '{').Append("},");
            }
            // The flag is written as "1," or "0,". With the flag set, LoginItemNum 12 and
            // StringNum 300, the member text is "1,c,12c,".
            sb.Append(m_AsynchronousTimeFlag ? "1," : "0,");
            sb.AppendFormat("{0:x}", LoginItemNum).Append(',');
            sb.AppendFormat("{0:x}", StringNum).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }
        
        public override bool DefaultParse(ref string p) {
            if (string.IsNullOrEmpty(p)) return true; //对象空，无需解析
            if (p[0]=='{') {
                var t = p.Substring(1); //去掉对象开标记
                if(base.DefaultParse(ref t)) { //如果父类处理成功
                    // p drops the "{base}," prefix only when the base parse succeeds and the
                    // closing marker is present.
                    var i = t.IndexOf("},", StringComparison.Ordinal);
                    if (i >=0) {
                        p = t.Substring(i + 2);//去掉对象结束标记
                    }
                }
            }
            // Fields are parsed in the written order, and the first failure returns false, leaving
            // later fields as they were.
            if(!ProtocolBase.ParseBool(ref p, ref m_AsynchronousTimeFlag)){return false;}
            if(!ProtocolBase.ParseInt(ref p, ref LoginItemNum)){return false;}
            if(!ProtocolBase.ParseUInt(ref p, ref StringNum)){return false;}
            return true;
        }
    }
}
