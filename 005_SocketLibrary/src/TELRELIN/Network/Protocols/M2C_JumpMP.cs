/*
 * Reports an MP change for one target as a 64-bit target ID, a signed delta and the resulting mp
 * value. PackMembers and UnpackMembers keep the binary order target, delta, mp after the
 * base-class data. DefaultPack and DefaultUnpack optionally add the protocol ID in front. In text
 * form the three values are hex fields after an optional "{base}," prefix, and DefaultParse reads
 * them in the same order. Load builds an instance from bytes or text through the inherited Unpack
 * or Parse.
 */
namespace TELRELIN.Network.Protocols {
    using System;
    using TELRELIN.Network.Protocols.Structure;
    
    public class M2C_JumpMP : ProtocolBase {
        
        public long target;
        
        public int delta;
        
        public int mp;
        
        public M2C_JumpMP() {
            this.ID = ProtocolID.M2C_JumpMP;
        }
        
        public static M2C_JumpMP Load(byte[] d) {
            M2C_JumpMP protocol = new M2C_JumpMP();
            protocol.Unpack(d);
            return protocol;
        }
        
        public static M2C_JumpMP Load(string s) {
            M2C_JumpMP protocol = new M2C_JumpMP();
            protocol.Parse(s);
            return protocol;
        }
        
        /// <summary>
        /// Writes the ID first only when packID is true; a reader using a different unpackID would
        /// misread every field.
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
            // One int64 followed by two int32s; UnpackMembers must read the same sequence.
            p.Pack_int64(this.target);
            p.Pack_int32(this.delta);
            p.Pack_int32(this.mp);
        }
        
        public override int DefaultUnpack(byte[] d, bool unpackID) {
            BinaryUnpacker u = new BinaryUnpacker(d);
            if (unpackID) {
                // Replaces the constructor's ID with the value found in the buffer.
                ID = ((ProtocolID)(u.GetU32()));
            }
            this.UnpackMembers(ref u);
            // The returned index is where reading stopped, just after mp.
            return u.Index;
        }
        
        public override void UnpackMembers(ref BinaryUnpacker u) {
            base.UnpackMembers(ref u);
            this.target = u.Get_int64();
            this.delta = u.Get_int32();
            this.mp = u.Get_int32();
        }
        
        public override string DefaultToString() {
            var sb = ProtocolStringBuilderCache.Acquire(128)
                    .Append(base.DefaultToString());
            if (sb.Length > 0) {
                sb.Insert(0, '{').Append("},");
            }
            // With empty base text, target 26, delta -3 and mp 100 produce "1a,fffffffd,64,".
            // Negative ints appear in two's-complement hex.
            sb.AppendFormat("{0:x}", target).Append(',');
            sb.AppendFormat("{0:x}", delta).Append(',');
            sb.AppendFormat("{0:x}", mp).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }
        
        public override bool DefaultParse(ref string p) {
            if (string.IsNullOrEmpty(p)) return true; //对象空，无需解析
            if (p[0]=='{') {
                var t = p.Substring(1); //去掉对象开标记
                if(base.DefaultParse(ref t)) { //如果父类处理成功
                    // The base-class prefix is removed only after a successful base parse with
                    // "}," found; otherwise parsing continues on the original p.
                    var i = t.IndexOf("},", StringComparison.Ordinal);
                    if (i >=0) {
                        p = t.Substring(i + 2);//去掉对象结束标记
                    }
                }
            }
            // Each field must parse in turn, and the first failure returns false, leaving the
            // remaining fields untouched.
            if(!ProtocolBase.ParseLong(ref p, ref target)){return false;}
            if(!ProtocolBase.ParseInt(ref p, ref delta)){return false;}
            if(!ProtocolBase.ParseInt(ref p, ref mp)){return false;}
            return true;
        }
    }
}
