/*
 * Carries a nested M2C_Stop, a 32-bit magic value, a 64-bit defender id, a target Vector and a
 * 16-bit stun. Packing writes them in that order after the base members, and unpacking reads them
 * back in the same order. The text form prints the two nested values inside braces and the numbers
 * as lowercase hex.
 */
using System;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;

namespace TELRELIN.Network.Protocols
{
// 通知技能冲击
    public class M2C_Charge : ProtocolBase
    {
        /// <summary>
        /// stop and target start at default(...) rather than at a new instance, so they hold their
        /// type's default value until set or unpacked.
        /// </summary>
        public M2C_Stop stop = default(M2C_Stop);
        public UInt32 magic = default(UInt32);
        public Int64 defender = default(Int64);
        public Vector target = default(Vector);
        public Int16 stun = default(Int16);
 
        public M2C_Charge()
        {
            ID = ProtocolID.M2C_Charge;
        }
    
        public static M2C_Charge Load(byte[] d)
        {
            M2C_Charge p = new M2C_Charge();
            p.Unpack(d);
            return p;
        }
    
        public static M2C_Charge Load(string s)
        {
            M2C_Charge p = new M2C_Charge();
            p.Parse(s);
            return p;
        }
    
        public override byte[] DefaultPack(bool packID) {
            BinaryPacker p = new BinaryPacker();
            if (packID) p.PackU32((UInt32)ID);
            PackMembers(ref p);
            return p.GetBuffer();
        }
    
        /// <summary>
        /// The two nested values bracket the scalars, with stop first and target fourth.
        /// UnpackMembers, DefaultToString and DefaultParse keep this exact order.
        /// </summary>
        public override void PackMembers(ref BinaryPacker p) {
            base.PackMembers(ref p);
            p.PackProtocolBase(stop);
            p.Pack_uint32(magic);
            p.Pack_int64(defender);
            p.PackProtocolBase(target);
            p.Pack_int16(stun);
        }
    
        public override int DefaultUnpack(byte[] d, bool unpackID) {
            BinaryUnpacker u = new BinaryUnpacker(d);
            if (unpackID) ID = (ProtocolID)u.GetU32();
            UnpackMembers(ref u);
            return u.Index;
        }
    
        public override void UnpackMembers(ref BinaryUnpacker u) {
            base.UnpackMembers(ref u);
            stop = u.GetProtocolBase<M2C_Stop>();
            magic = u.Get_uint32();
            defender = u.Get_int64();
            target = u.GetProtocolBase<Vector>();
            stun = u.Get_int16();
        }
    
        /// <summary>
        /// Example: magic 16 and defender 255 print as "10,ff," after the braced stop. Stun -1
        /// prints as "ffff," after the braced target, because hex formatting shows a negative Int16
        /// as its 16-bit two's complement.
        /// </summary>
        public override string DefaultToString() {
            System.Text.StringBuilder sb = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
            if (sb.Length > 0) { sb.Insert(0, '{').Append("},"); }
            sb.Append('{').Append(stop).Append("},");
            sb.AppendFormat("{0:x}", magic).Append(',');
            sb.AppendFormat("{0:x}", defender).Append(',');
            sb.Append('{').Append(target).Append("},");
            sb.AppendFormat("{0:x}", stun).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }
    
        /// <summary>
        /// magic is read with ParseUInt and stun with ParseShort to match their widths. The first
        /// failing step returns false.
        /// </summary>
        public override bool DefaultParse(ref string p) {
            if (string.IsNullOrEmpty(p)) return true;
            if (p[0] == '{') { string tp = p.Substring(1);
            if (base.DefaultParse(ref tp)) { int i = tp.IndexOf("},", StringComparison.Ordinal); if (i >= 0) { p = tp.Substring(i + 2); } }}
            if (!ParseProtocol<M2C_Stop>(ref p, out stop)) return false;
            if (!ParseUInt(ref p, ref magic)) return false;
            if (!ParseLong(ref p, ref defender)) return false;
            if (!ParseProtocol<Vector>(ref p, out target)) return false;
            if (!ParseShort(ref p, ref stun)) return false;
            return true;
        }
    }
}
