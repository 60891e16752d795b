/*
 * Reports one HP change as nine fixed-size fields. These are the attacker and target IDs, two
 * flags, the change amount, current and maximum HP, a buffEffect value and the attacker's element.
 * In binary form they follow the base-class data and an optional protocol ID in a fixed order
 * shared by PackMembers and UnpackMembers. In text form DefaultToString writes numbers as
 * lowercase hex and flags as 1 or 0, and DefaultParse reads them back in the same order. Load
 * creates an instance and fills it through the inherited Unpack or Parse.
 */
namespace TELRELIN.Network.Protocols {
    using System;
    using TELRELIN.Network.Protocols.Structure;
    
    public class M2C_JumpHP : ProtocolBase {
        
        public long attacker;
        
        public long target;
        
        public bool critical;
        
        /// <summary>
        /// 打断
        /// </summary>
        public bool interrupt;
        
        public int delta;
        
        public int hp;
        
        public int max_hp;
        
        public uint buffEffect;
        
        public int attackerElement;
        
        public M2C_JumpHP() {
            this.ID = ProtocolID.M2C_JumpHP;
        }
        
        public static M2C_JumpHP Load(byte[] d) {
            M2C_JumpHP protocol = new M2C_JumpHP();
            protocol.Unpack(d);
            return protocol;
        }
        
        public static M2C_JumpHP Load(string s) {
            M2C_JumpHP protocol = new M2C_JumpHP();
            protocol.Parse(s);
            return protocol;
        }
        
        /// <summary>
        /// The protocol ID is prepended only when packID is true, and readers must pass the
        /// matching unpackID.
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
            // The field order here is the wire format: two int64s, two booleans, three int32s, a
            // uint32 and a final int32. UnpackMembers must read exactly the same sequence.
            p.Pack_int64(this.attacker);
            p.Pack_int64(this.target);
            p.Pack_boolean(this.critical);
            p.Pack_boolean(this.interrupt);
            p.Pack_int32(this.delta);
            p.Pack_int32(this.hp);
            p.Pack_int32(this.max_hp);
            p.Pack_uint32(this.buffEffect);
            p.Pack_int32(this.attackerElement);
        }
        
        public override int DefaultUnpack(byte[] d, bool unpackID) {
            BinaryUnpacker u = new BinaryUnpacker(d);
            if (unpackID) {
                // The buffer's ID overwrites the one the constructor set.
                ID = ((ProtocolID)(u.GetU32()));
            }
            this.UnpackMembers(ref u);
            // Returns the unpacker's position after attackerElement.
            return u.Index;
        }
        
        public override void UnpackMembers(ref BinaryUnpacker u) {
            base.UnpackMembers(ref u);
            this.attacker = u.Get_int64();
            this.target = u.Get_int64();
            this.critical = u.Get_boolean();
            this.interrupt = u.Get_boolean();
            this.delta = u.Get_int32();
            this.hp = u.Get_int32();
            this.max_hp = u.Get_int32();
            this.buffEffect = u.Get_uint32();
            this.attackerElement = u.Get_int32();
        }
        
        public override string DefaultToString() {
            var sb = ProtocolStringBuilderCache.Acquire(128)
                    .Append(base.DefaultToString());
            if (sb.Length > 0) {
                sb.Insert(0, '{').Append("},");
            }
            // Every number is written as lowercase hex with no prefix. An hp of 1000 becomes
            // "3e8," and max_hp 1200 becomes "4b0,".
            sb.AppendFormat("{0:x}", attacker).Append(',');
            sb.AppendFormat("{0:x}", target).Append(',');
            // Flags are written as "1," or "0,", not as True or False.
            sb.Append(critical ? "1," : "0,");
            sb.Append(interrupt ? "1," : "0,");
            // A negative delta prints in two's-complement hex. For example, -25 becomes
            // "ffffffe7,", and ParseInt must accept that form for the value to round-trip.
            sb.AppendFormat("{0:x}", delta).Append(',');
            sb.AppendFormat("{0:x}", hp).Append(',');
            sb.AppendFormat("{0:x}", max_hp).Append(',');
            sb.AppendFormat("{0:x}", buffEffect).Append(',');
            sb.AppendFormat("{0:x}", attackerElement).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }
        
        public override bool DefaultParse(ref string p) {
            if (string.IsNullOrEmpty(p)) return true; //对象空，无需解析
            if (p[0]=='{') {
                var t = p.Substring(1); //去掉对象开标记
                if(base.DefaultParse(ref t)) { //如果父类处理成功
                    // p skips the base-class text only when the base parse succeeds and "}," is
                    // present.
                    var i = t.IndexOf("},", StringComparison.Ordinal);
                    if (i >=0) {
                        p = t.Substring(i + 2);//去掉对象结束标记
                    }
                }
            }
            // Fields are parsed in the order DefaultToString wrote them, and the first failure
            // returns false, leaving later fields unchanged.
            if(!ProtocolBase.ParseLong(ref p, ref attacker)){return false;}
            if(!ProtocolBase.ParseLong(ref p, ref target)){return false;}
            if(!ProtocolBase.ParseBool(ref p, ref critical)){return false;}
            if(!ProtocolBase.ParseBool(ref p, ref interrupt)){return false;}
            if(!ProtocolBase.ParseInt(ref p, ref delta)){return false;}
            if(!ProtocolBase.ParseInt(ref p, ref hp)){return false;}
            if(!ProtocolBase.ParseInt(ref p, ref max_hp)){return false;}
            if(!ProtocolBase.ParseUInt(ref p, ref buffEffect)){return false;}
            if(!ProtocolBase.ParseInt(ref p, ref attackerElement)){return false;}
            return true;
        }
    }
}
