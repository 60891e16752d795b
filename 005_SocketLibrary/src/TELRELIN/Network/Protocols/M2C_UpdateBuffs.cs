/*
 * Defines a buff update message that packs an array of 64-bit targets, an array of DB_BUFF_DATA
 * records and a flag after the ProtocolBase members. All four conversion methods handle the fields
 * in the same order: Targets, Buffs, PlaySupportBuffVoice. That shared order is what keeps the
 * binary and text forms aligned with each other. Load builds an instance from a byte array or a
 * string.
 */
#pragma warning disable 109
// Type: TELRELIN.Network.Protocols.M2C_UpdateBuffs
using TELRELIN.Network.Protocols.Structure;
using System;

namespace TELRELIN.Network.Protocols
{
    public class M2C_UpdateBuffs : ProtocolBase
    {
        /// <summary>
        /// Both arrays start empty, so a fresh instance packs zero targets and zero buffs.
        /// </summary>
        public Int64[] Targets = new Int64[0];
        public DB_BUFF_DATA[] Buffs = new DB_BUFF_DATA[0];
        /// <summary>
        /// Defaults to false, which DefaultToString writes as "0,".
        /// </summary>
        public bool PlaySupportBuffVoice;

        public M2C_UpdateBuffs()
        {
            // The ID set here is written first by DefaultPack(true).
            ID = ProtocolID.M2C_UpdateBuffs;
        }

        public static M2C_UpdateBuffs Load(byte[] d)
        {
            var p = new M2C_UpdateBuffs();
            p.Unpack(d);
            return p;
        }

        public static M2C_UpdateBuffs Load(String s)
        {
            var p = new M2C_UpdateBuffs();
            p.Parse(s);
            return p;
        }

        public override byte[] DefaultPack(bool packID)
        {
            var packer = new BinaryPacker();
            if (packID)
                packer.PackU32((uint)ID);
            PackMembers(ref packer);
            return packer.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
            // Targets and Buffs are packed as two independent arrays; this code does not check
            // that their lengths match.
            p.PackArray(Targets);
            p.PackArray(Buffs);
            // The flag comes last, so UnpackMembers has to read both arrays before reaching it.
            p.Pack_boolean(PlaySupportBuffVoice);
        }

        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            var unpacker = new BinaryUnpacker(d);
            if (unpackID)
                ID = (ProtocolID)unpacker.GetU32();
            UnpackMembers(ref unpacker);
            return unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
            Targets = u.GetArray_int64();
            Buffs = u.GetArray_ProtocolBase<DB_BUFF_DATA>();
            // Reads the flag only after both arrays, which mirrors PackMembers.
            PlaySupportBuffVoice = u.Get_boolean();

        }

        public override string DefaultToString()
        {
            var sb = ProtocolStringBuilderCache.Acquire(128);
            sb.Append(base.DefaultToString());
            if (sb.Length > 0)
            {
                sb.Insert(0, '{');
                sb.Append("},");
            }
            // Each field is followed by a comma, which DefaultParse depends on to split the
            // fields.
            sb.Append(ArrayToString(Targets)).Append(',');
            sb.Append(ArrayToString(Buffs)).Append(',');
            // The flag is printed as a digit, "1," for true and "0," for false.
            sb.Append(PlaySupportBuffVoice ? "1," : "0,");
            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }

        public override bool DefaultParse(ref String p)
        {
            if (String.IsNullOrEmpty(p)) return true;
            if (p[0] == '{')
            {
                var next = p.Substring(1);
                if (base.DefaultParse(ref next))
                {
                    var p_end = next.IndexOf("},", StringComparison.Ordinal);
                    // Steps past the base group's "}," so that the Targets array comes next.
                    if (p_end >= 0)
                        p = next.Substring(p_end + 2);
                }
            }
            // Parses the fields in printed order and returns false at the first failure; fields
            // parsed before it keep their new values.
            if (!ParseArray(ref p, out Targets))
                return false;
            if (!ParseArray(ref p, out Buffs))
                return false;
            if (!ParseBool(ref p, ref PlaySupportBuffVoice))
                return false;
            return true;
        }

    }
}
