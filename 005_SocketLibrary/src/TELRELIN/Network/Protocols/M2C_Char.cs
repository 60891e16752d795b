/*
 * Serializes a character update made of a flag byte, a nested M2C_Mobility and an array of
 * DB_BUFF_DATA records. Binary packing writes the base members and then those three in order.
 * Unpacking replaces the nested object and the array with newly read ones. The text form prints
 * the flag in hex, the mobility inside braces and the array through ArrayToString.
 */
using System;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;

namespace TELRELIN.Network.Protocols
{
// 角色同步
    public class M2C_Char : ProtocolBase
    {
        /// <summary>
        /// FLAG_ENEMY and FLAG_DEAD are distinct single bits, so a flag of 3 carries both and
        /// prints as "3".
        /// </summary>
        public const byte FLAG_ENEMY = 1;
        public const byte FLAG_DEAD = 2;
        public byte flag = default(byte);
        public M2C_Mobility mobility = new M2C_Mobility();
        public DB_BUFF_DATA[] buffs = new DB_BUFF_DATA[0];
 
        public M2C_Char()
        {
            ID = ProtocolID.M2C_Char;
        }
    
        public static M2C_Char Load(byte[] d)
        {
            M2C_Char p = new M2C_Char();
            p.Unpack(d);
            return p;
        }
    
        public static M2C_Char Load(string s)
        {
            M2C_Char p = new M2C_Char();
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
        /// The nested object and the array are written with PackProtocolBase and PackArray. They
        /// are read back with GetProtocolBase&lt;M2C_Mobility&gt; and
        /// GetArray_ProtocolBase&lt;DB_BUFF_DATA&gt; at the same positions.
        /// </summary>
        public override void PackMembers(ref BinaryPacker p) {
            base.PackMembers(ref p);
            p.Pack_byte(flag);
            p.PackProtocolBase(mobility);
            p.PackArray(buffs);
        }
    
        public override int DefaultUnpack(byte[] d, bool unpackID) {
            BinaryUnpacker u = new BinaryUnpacker(d);
            if (unpackID) ID = (ProtocolID)u.GetU32();
            UnpackMembers(ref u);
            return u.Index;
        }
    
        public override void UnpackMembers(ref BinaryUnpacker u) {
            base.UnpackMembers(ref u);
            flag = u.Get_byte();
            mobility = u.GetProtocolBase<M2C_Mobility>();
            buffs = u.GetArray_ProtocolBase<DB_BUFF_DATA>();
        }
    
        public override string DefaultToString() {
            System.Text.StringBuilder sb = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
            if (sb.Length > 0) { sb.Insert(0, '{').Append("},"); }
            sb.AppendFormat("{0:x}", flag).Append(',');
            sb.Append('{').Append(mobility).Append("},");
            sb.Append(ArrayToString(buffs)).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }
    
        /// <summary>
        /// Reads the flag, then the braced mobility, then the buff array. Both later fields are
        /// assigned through out, and the first failure returns false.
        /// </summary>
        public override bool DefaultParse(ref string p) {
            if (string.IsNullOrEmpty(p)) return true;
            if (p[0] == '{') { string tp = p.Substring(1);
            if (base.DefaultParse(ref tp)) { int i = tp.IndexOf("},", StringComparison.Ordinal); if (i >= 0) { p = tp.Substring(i + 2); } }}
            if (!ParseByte(ref p, ref flag)) return false;
            if (!ParseProtocol<M2C_Mobility>(ref p, out mobility)) return false;
            if (!ParseArray(ref p, out buffs)) return false;
            return true;
        }
    }
}
