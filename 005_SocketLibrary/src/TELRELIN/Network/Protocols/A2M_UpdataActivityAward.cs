/*
 * Defines a message that holds one DB_ACTIVITYAWARD_DATA record after the ProtocolBase members.
 * The record is packed and unpacked right after the base members, and it is printed and parsed as
 * a brace-wrapped group after the base group. The Load overloads build an instance from a byte
 * array through Unpack or from a string through Parse. The class is marked Obsolete, so any use of
 * it raises a warning.
 */
#pragma warning disable 109
// Type: TELRELIN.Network.Protocols.A2M_UpdataActivityAward
using TELRELIN.Network.Protocols.Structure;
using System;

namespace TELRELIN.Network.Protocols
{
    [Obsolete("2016OCT18 Obsolete, AGOS never used A2M_UpdataActivityAward")]
    public class A2M_UpdataActivityAward : ProtocolBase
    {
        /// <summary>
        /// Starts as null. StringBuilder.Append of a null object adds nothing, so DefaultToString
        /// on a fresh instance writes "{}," for this field.
        /// </summary>
        public DB_ACTIVITYAWARD_DATA activityAwardData;

        public A2M_UpdataActivityAward()
        {
            ID = ProtocolID.A2M_UpdataActivityAward;
        }

        public static A2M_UpdataActivityAward Load(byte[] d)
        {
            var p = new A2M_UpdataActivityAward();
            p.Unpack(d);
            return p;
        }

        public static A2M_UpdataActivityAward Load(String s)
        {
            var p = new A2M_UpdataActivityAward();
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
            // The record is written after the base members, and UnpackMembers reads it back in
            // that same position; moving either call misaligns every field that follows.
            p.PackProtocolBase(activityAwardData, false);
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
            // Replaces activityAwardData with a newly read instance rather than filling the
            // existing one.
            activityAwardData = u.GetProtocolBase<DB_ACTIVITYAWARD_DATA>(false);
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
            // The record is always appended, even when the base text was empty, so the output
            // begins with this group in that case.
            sb.Append('{').Append(activityAwardData).Append("},");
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
                    // Moves p past the base group's closing "}," so that ParseProtocol starts at
                    // the record's own group.
                    var p_end = next.IndexOf("},", StringComparison.Ordinal);
                    if (p_end >= 0)
                        p = next.Substring(p_end + 2);
                }
            }
            // A failed record parse returns false, but the base group has already been consumed by
            // then.
            if (!ParseProtocol<DB_ACTIVITYAWARD_DATA>(ref p, out activityAwardData))
                return false;
            return true;
        }

    }
}
