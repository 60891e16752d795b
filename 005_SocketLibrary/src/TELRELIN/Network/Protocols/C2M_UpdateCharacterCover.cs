/*
 * Defines a message that carries one CharacterCoverData record after the ProtocolBase members.
 * PackMembers writes the record after the base members and UnpackMembers reads it from the same
 * place. DefaultToString prints it as a brace-wrapped group after the optional base group, and
 * DefaultParse reads it back in that order. Load builds an instance from a byte array through
 * Unpack or from a string through Parse.
 */
#pragma warning disable 109
// Type: TELRELIN.Network.Protocols.C2M_UpdateCharacterCover
using TELRELIN.Network.Protocols.Structure;
using System;

namespace TELRELIN.Network.Protocols
{
    public class C2M_UpdateCharacterCover : ProtocolBase
    {
        /// <summary>
        /// Starts as null, so DefaultToString on a fresh instance gives "{}," for this field
        /// because appending a null object adds nothing.
        /// </summary>
        public CharacterCoverData CoverData;

        public C2M_UpdateCharacterCover()
        {
            // Setting the ID here makes DefaultPack(true) tag the buffer with this message type.
            ID = ProtocolID.C2M_UpdateCharacterCover;
        }

        public static C2M_UpdateCharacterCover Load(byte[] d)
        {
            var p = new C2M_UpdateCharacterCover();
            p.Unpack(d);
            return p;
        }

        public static C2M_UpdateCharacterCover Load(String s)
        {
            var p = new C2M_UpdateCharacterCover();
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
            // The record follows the base members directly; changing this position requires the
            // same change in UnpackMembers.
            p.PackProtocolBase(CoverData, false);
        }

        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            var unpacker = new BinaryUnpacker(d);
            if (unpackID)
                ID = (ProtocolID)unpacker.GetU32();
            UnpackMembers(ref unpacker);
            // The Index returned counts the bytes read, including the 4-byte ID when unpackID was
            // true.
            return unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
            // Assigns a freshly read instance to CoverData, replacing whatever was there before.
            CoverData = u.GetProtocolBase<CharacterCoverData>(false);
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
            // Appended whether or not the base produced text, so the string never comes out empty.
            sb.Append('{').Append(CoverData).Append("},");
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
                    // If no "}," follows the base parse, p still starts with '{', and
                    // ParseProtocol sees the base text.
                    if (p_end >= 0)
                        p = next.Substring(p_end + 2);
                }
            }
            // A failure to parse the record returns false, and the base group has already been
            // read.
            if (!ParseProtocol<CharacterCoverData>(ref p, out CoverData))
                return false;
            return true;
        }

    }
}
