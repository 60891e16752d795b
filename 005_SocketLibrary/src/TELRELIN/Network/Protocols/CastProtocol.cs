/*
 * Holds four arrays of ballot data and converts them to bytes and to a comma-separated text form,
 * and back. The Load methods build an instance from either form. Packing and unpacking let the
 * base class handle its own members first, then walk Type, Number, ItemID and ItemRank in one
 * fixed order that both directions must share. The text form puts any base text in braces first,
 * followed by one entry per array.
 */
using System;
using TELRELIN.Network.Protocols.Structure;

namespace TELRELIN.Network.Protocols
{
    public class M2C_DayBallotInfo : ProtocolBase
    {
        /// <summary>
        /// Each array starts empty rather than null, so a fresh instance can be packed or printed
        /// before any field is set.
        /// </summary>
        public uint[] Type = new uint[] { };
        public uint[] Number = new uint[] { };
        public uint[] ItemID = new uint[] { };
        public int[] ItemRank = new int[] { };

        public M2C_DayBallotInfo()
        {
            ID = ProtocolID.M2C_DayBallotInfo;
        }

        public static M2C_DayBallotInfo Load(byte[] d)
        {
            var p = new M2C_DayBallotInfo();
            p.Unpack(d);
            return p;
        }
        public static M2C_DayBallotInfo Load(string s)
        {
            var p = new M2C_DayBallotInfo();
            p.Parse(s);
            return p;
        }
        public override byte[] DefaultPack(bool packID)
        {
            var p = new BinaryPacker();
            if (packID)
            {
                p.PackU32((uint)ID);
            }
            PackMembers(ref p);
            return p.GetBuffer();
        }
        /// <summary>
        /// The wire order is Type, Number, ItemID, then ItemRank. UnpackMembers must read the same
        /// arrays in the same order and with the same element types, or values land in the wrong
        /// field.
        /// </summary>
        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
            p.PackArray(Type);
            p.PackArray(Number);
            p.PackArray(ItemID);
            p.PackArray(ItemRank);
        }
        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            var p = new BinaryUnpacker(d);
            // The ID prefix is optional, so this flag must match the packID used when the bytes
            // were made. Otherwise the uint32 ID is read as the start of the first array, or the
            // first array is read as the ID.
            if (unpackID)
            {
                ID = (ProtocolID)p.GetU32();
            }
            UnpackMembers(ref p);
            return p.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
            Type = u.GetArray_uint32();
            Number = u.GetArray_uint32();
            ItemID = u.GetArray_uint32();
            ItemRank = u.GetArray_int32();
        }

        public override string DefaultToString()
        {
            var sb = ProtocolStringBuilderCache.Acquire(0x80).Append(base.DefaultToString());
            // Any base text is wrapped as "{base}," so that DefaultParse can spot it by the
            // leading brace and skip past the first "},".
            if (sb.Length > 0) sb.Insert(0, '{').Append("},");

            sb.Append(ProtocolBase.ArrayToString(Type)).Append(',');
            sb.Append(ProtocolBase.ArrayToString(Number)).Append(',');
            sb.Append(ProtocolBase.ArrayToString(ItemID)).Append(',');
            sb.Append(ProtocolBase.ArrayToString(ItemRank)).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }

        public override bool DefaultParse(ref string s)
        {
            // A null or empty string counts as success and leaves all four arrays as they were.
            if (string.IsNullOrEmpty(s)) return true;
            if (s[0] == '{')
            {
                var t = s.Substring(1);
                if (base.DefaultParse(ref t))
                {
                    var i = t.IndexOf("},", StringComparison.Ordinal);
                    if (i >= 0) s = t.Substring(i + 2);
                }
            }

            // ParseArray assigns through out, so each array is replaced even when its parse fails.
            // A failure returns false at once, and later arrays keep their old values.
            if (!ProtocolBase.ParseArray(ref s, out Type)) return false;
            if (!ProtocolBase.ParseArray(ref s, out Number)) return false;
            if (!ProtocolBase.ParseArray(ref s, out ItemID)) return false;
            if (!ProtocolBase.ParseArray(ref s, out ItemRank)) return false;
            return true;
        }
    }
}
