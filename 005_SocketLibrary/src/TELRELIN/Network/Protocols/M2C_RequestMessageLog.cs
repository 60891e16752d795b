/*
 * Holds two ChatLog arrays, WorldMessageLog and RegionMessageLog, and converts them to and from a
 * binary buffer and a text form. Load builds an instance, whose constructor sets ID, and hands the
 * input to the inherited Unpack or Parse. Every format writes the base members first, then
 * WorldMessageLog, then RegionMessageLog, and each reader expects that order. Neither array has an
 * initializer, so both are null until unpacked or parsed.
 */
using System;
using TELRELIN.Network.Protocols.Structure;

namespace TELRELIN.Network.Protocols
{
    public class M2C_RequestMessageLog : ProtocolBase
    {
        /// <summary>
        /// 世界信息
        /// </summary>
        public TELRELIN.Network.Protocols.ChatLog[] WorldMessageLog;
        /// <summary>
        /// 区服信息
        /// </summary>
        public TELRELIN.Network.Protocols.ChatLog[] RegionMessageLog;

        public M2C_RequestMessageLog()
        {
            ID = ProtocolID.M2C_RequestMessageLog;
        }

        public static M2C_RequestMessageLog Load(byte[] d)
        {
            M2C_RequestMessageLog protocol = new M2C_RequestMessageLog();
            protocol.Unpack(d);
            return protocol;
        }

        public static M2C_RequestMessageLog Load(string s)
        {
            M2C_RequestMessageLog protocol = new M2C_RequestMessageLog();
            protocol.Parse(s);
            return protocol;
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
            p.PackArray(WorldMessageLog);
            // RegionMessageLog follows WorldMessageLog. Swapping these two lines would make the
            // unpacker put each array's entries in the other field.
            p.PackArray(RegionMessageLog);
        }

        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            BinaryUnpacker u = new BinaryUnpacker(d);
            if (unpackID)
                ID = (ProtocolID)u.GetU32();
            UnpackMembers(ref u);
            return u.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
            WorldMessageLog = u.GetArray_ProtocolBase<TELRELIN.Network.Protocols.ChatLog>();
            // Both arrays use the same element type, so an order that does not match PackMembers
            // would not fail but would swap the two logs.
            RegionMessageLog = u.GetArray_ProtocolBase<TELRELIN.Network.Protocols.ChatLog>();
        }

        public override string DefaultToString()
        {
            var sb = ProtocolStringBuilderCache.Acquire();
            sb.Append(base.DefaultToString());
            if (sb.Length > 0)
                sb.Insert(0, '{').Append("},");
            sb.Append(ArrayToString(WorldMessageLog)).Append(',');
            // Each array's text is followed by a comma, and DefaultParse reads the arrays back in
            // this order.
            sb.Append(ArrayToString(RegionMessageLog)).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }

        public override bool DefaultParse(ref string p)
        {
            if (string.IsNullOrEmpty(p))
                return true;
            if (p[0] == '{')
            {
                string s = p.Substring(1);
                if (base.DefaultParse(ref s))
                {
                    int classEnd = s.IndexOf("},", StringComparison.Ordinal);
                    if (classEnd >= 0)
                        p = s.Substring(classEnd + 2);
                }
            }
            if (!ParseArray<TELRELIN.Network.Protocols.ChatLog>(ref p, out WorldMessageLog))
                return false;
            // Runs only when the world log parsed. A failure there returns false and leaves
            // RegionMessageLog untouched.
            if (!ParseArray<TELRELIN.Network.Protocols.ChatLog>(ref p, out RegionMessageLog))
                return false;
            return true;
        }
    }
}
