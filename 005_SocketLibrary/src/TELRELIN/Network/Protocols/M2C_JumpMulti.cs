/*
 * Reports combined changes for one target: a buffEffect value, then three groups of delta and
 * current value. The first group is HP, which also has a max_hp field, followed by MP and then
 * OCP. Binary packing follows the base-class data and an optional protocol ID, in an order that
 * PackMembers and UnpackMembers share. Here buffEffect comes right after target, unlike the
 * single-stat jump messages, where it comes later. The text form writes each number as lowercase
 * hex and DefaultParse reads them back in the same sequence. Load fills a new instance through the
 * inherited Unpack or Parse.
 */
namespace TELRELIN.Network.Protocols {
    using System;
    using TELRELIN.Network.Protocols.Structure;
    
    public class M2C_JumpMulti : ProtocolBase {
        
        public long target;
        
        public uint buffEffect;
        
        /// <summary>
        /// 生命
        /// </summary>
        public int HPdelta;
        
        public int hp;
        
        public int max_hp;
        
        /// <summary>
        /// 魔法
        /// </summary>
        public int MPdelta;
        
        public int mp;
        
        /// <summary>
        /// 能量
        /// </summary>
        public int OCPdelta;
        
        public int ocp;
        
        public M2C_JumpMulti() {
            this.ID = ProtocolID.M2C_JumpMulti;
        }
        
        public static M2C_JumpMulti Load(byte[] d) {
            M2C_JumpMulti protocol = new M2C_JumpMulti();
            protocol.Unpack(d);
            return protocol;
        }
        
        public static M2C_JumpMulti Load(string s) {
            M2C_JumpMulti protocol = new M2C_JumpMulti();
            protocol.Parse(s);
            return protocol;
        }
        
        /// <summary>
        /// The optional ID precedes all members, so packID and the reader's unpackID must agree.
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
            // Wire order is target, buffEffect, HPdelta, hp, max_hp, MPdelta, mp, OCPdelta, ocp:
            // one int64, one uint32, then seven int32s. Any reordering must be made in
            // UnpackMembers and both text methods too.
            p.Pack_int64(this.target);
            p.Pack_uint32(this.buffEffect);
            p.Pack_int32(this.HPdelta);
            p.Pack_int32(this.hp);
            p.Pack_int32(this.max_hp);
            p.Pack_int32(this.MPdelta);
            p.Pack_int32(this.mp);
            p.Pack_int32(this.OCPdelta);
            p.Pack_int32(this.ocp);
        }
        
        public override int DefaultUnpack(byte[] d, bool unpackID) {
            BinaryUnpacker u = new BinaryUnpacker(d);
            if (unpackID) {
                // The buffer's ID replaces the constructor's value without any comparison.
                ID = ((ProtocolID)(u.GetU32()));
            }
            this.UnpackMembers(ref u);
            // Returns the unpacker's index after ocp, the last field.
            return u.Index;
        }
        
        public override void UnpackMembers(ref BinaryUnpacker u) {
            base.UnpackMembers(ref u);
            this.target = u.Get_int64();
            this.buffEffect = u.Get_uint32();
            this.HPdelta = u.Get_int32();
            this.hp = u.Get_int32();
            this.max_hp = u.Get_int32();
            this.MPdelta = u.Get_int32();
            this.mp = u.Get_int32();
            this.OCPdelta = u.Get_int32();
            this.ocp = u.Get_int32();
        }
        
        public override string DefaultToString() {
            var sb = ProtocolStringBuilderCache.Acquire(128)
                    .Append(base.DefaultToString());
            if (sb.Length > 0) {
                sb.Insert(0, '{').Append("},");
            }
            // Nine comma-terminated hex fields follow any wrapped base text. For example, an
            // HPdelta of -50 prints as "ffffffce," and an hp of 450 as "1c2,".
            sb.AppendFormat("{0:x}", target).Append(',');
            sb.AppendFormat("{0:x}", buffEffect).Append(',');
            sb.AppendFormat("{0:x}", HPdelta).Append(',');
            sb.AppendFormat("{0:x}", hp).Append(',');
            sb.AppendFormat("{0:x}", max_hp).Append(',');
            sb.AppendFormat("{0:x}", MPdelta).Append(',');
            sb.AppendFormat("{0:x}", mp).Append(',');
            sb.AppendFormat("{0:x}", OCPdelta).Append(',');
            sb.AppendFormat("{0:x}", ocp).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }
        
        public override bool DefaultParse(ref string p) {
            if (string.IsNullOrEmpty(p)) return true; //对象空，无需解析
            if (p[0]=='{') {
                var t = p.Substring(1); //去掉对象开标记
                if(base.DefaultParse(ref t)) { //如果父类处理成功
                    // p moves past "}," only when the base parse succeeds and the marker exists.
                    var i = t.IndexOf("},", StringComparison.Ordinal);
                    if (i >=0) {
                        p = t.Substring(i + 2);//去掉对象结束标记
                    }
                }
            }
            // Fields are read in the written order, and the first failed field returns false,
            // leaving the ones after it at their previous values.
            if(!ProtocolBase.ParseLong(ref p, ref target)){return false;}
            if(!ProtocolBase.ParseUInt(ref p, ref buffEffect)){return false;}
            if(!ProtocolBase.ParseInt(ref p, ref HPdelta)){return false;}
            if(!ProtocolBase.ParseInt(ref p, ref hp)){return false;}
            if(!ProtocolBase.ParseInt(ref p, ref max_hp)){return false;}
            if(!ProtocolBase.ParseInt(ref p, ref MPdelta)){return false;}
            if(!ProtocolBase.ParseInt(ref p, ref mp)){return false;}
            if(!ProtocolBase.ParseInt(ref p, ref OCPdelta)){return false;}
            if(!ProtocolBase.ParseInt(ref p, ref ocp)){return false;}
            return true;
        }
    }
}
