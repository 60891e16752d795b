/*
 * Defines a message with no fields of its own beyond what ProtocolBase contributes, with binary
 * and text forms. For binary, DefaultPack writes the ID when asked and then calls PackMembers, and
 * DefaultUnpack reads in the same order. For text, DefaultToString wraps the base text in braces,
 * and DefaultParse removes that wrapper. The two static Load methods build an instance and route a
 * byte array through Unpack or a string through Parse.
 */
#pragma warning disable 109
// Type: TELRELIN.Network.Protocols.A2M_UpdataActivity
using System;

namespace TELRELIN.Network.Protocols
{
    public class A2M_UpdataActivity : ProtocolBase
    {
        public A2M_UpdataActivity()
        {
            // The ID is fixed at construction, so DefaultPack(true) writes this message's
            // identifier unless DefaultUnpack has since replaced it.
            ID = ProtocolID.A2M_UpdataActivity;
        }

        public static A2M_UpdataActivity Load(byte[] d)
        {
            var p = new A2M_UpdataActivity();
            p.Unpack(d);
            return p;
        }

        public static A2M_UpdataActivity Load(String s)
        {
            var p = new A2M_UpdataActivity();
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
        }

        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            var unpacker = new BinaryUnpacker(d);
            if (unpackID)
                ID = (ProtocolID)unpacker.GetU32();
            UnpackMembers(ref unpacker);
            // The returned Index is the unpacker's position after the members, which includes the
            // ID bytes when unpackID was true.
            return unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
        }

        public override string DefaultToString()
        {
            var sb = ProtocolStringBuilderCache.Acquire(128);
            sb.Append(base.DefaultToString());
            // The base text is bracketed only when it is non-empty, so an empty base makes the
            // whole result an empty string.
            if (sb.Length > 0)
            {
                sb.Insert(0, '{');
                sb.Append("},");
            }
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
                    // Skips past the first "}," left after the base parse. For example, if next is
                    // "},tail", p_end is 0 and p becomes "tail". If no "}," is found, p keeps its
                    // leading brace.
                    var p_end = next.IndexOf("},", StringComparison.Ordinal);
                    if (p_end >= 0)
                        p = next.Substring(p_end + 2);
                }
            }
            return true;
        }

    }
}
