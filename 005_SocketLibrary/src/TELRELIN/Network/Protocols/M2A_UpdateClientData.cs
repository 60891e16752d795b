/*
 * Defines a message that carries one DB_CLIENT_DATA record and an array of 64-bit values after the
 * ProtocolBase members. It has the same layout as A2M_UpdateClientData, and when packed with its
 * ID only the ID differs. DefaultPack and DefaultUnpack use an optional ID followed by base,
 * client and UpdateList. DefaultToString and DefaultParse use that same sequence in text form.
 */
#pragma warning disable 109
// Type: TELRELIN.Network.Protocols.M2A_UpdateClientData
using TELRELIN.Network.Protocols.Structure;
using System;

namespace TELRELIN.Network.Protocols
{
    public class M2A_UpdateClientData : ProtocolBase
    {
        /// <summary>
        /// Starts as null, so a fresh instance hands null to PackProtocolBase, and its text shows
        /// "{}," for this field.
        /// </summary>
        public DB_CLIENT_DATA client;
        /// <summary>
        /// Starts empty rather than null, so a zero-length array is packed by default.
        /// </summary>
        public Int64[] UpdateList = new Int64[0];

        public M2A_UpdateClientData()
        {
            ID = ProtocolID.M2A_UpdateClientData;
        }

        public static M2A_UpdateClientData Load(byte[] d)
        {
            var p = new M2A_UpdateClientData();
            p.Unpack(d);
            return p;
        }

        public static M2A_UpdateClientData Load(String s)
        {
            var p = new M2A_UpdateClientData();
            p.Parse(s);
            return p;
        }

        public override byte[] DefaultPack(bool packID)
        {
            var packer = new BinaryPacker();
            // Writing the ID is optional, and the reader must pass the matching unpackID flag to
            // stay aligned.
            if (packID)
                packer.PackU32((uint)ID);
            PackMembers(ref packer);
            return packer.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
            // The write order of base, client and UpdateList is the contract that UnpackMembers
            // follows.
            p.PackProtocolBase(client, false);
            p.PackArray(UpdateList);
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
            client = u.GetProtocolBase<DB_CLIENT_DATA>(false);
            // The unpacked array replaces UpdateList outright.
            UpdateList = u.GetArray_int64();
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
            // Each field ends with a comma and client sits inside braces, which is the shape
            // DefaultParse reads back.
            sb.Append('{').Append(client).Append("},");
            sb.Append(ArrayToString(UpdateList)).Append(',');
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
                    // Skips to just past the base group's "}," so that the client group comes
                    // next.
                    if (p_end >= 0)
                        p = next.Substring(p_end + 2);
                }
            }
            // Stops at the first field that fails to parse and returns false.
            if (!ParseProtocol<DB_CLIENT_DATA>(ref p, out client))
                return false;
            if (!ParseArray(ref p, out UpdateList))
                return false;
            return true;
        }

    }
}
