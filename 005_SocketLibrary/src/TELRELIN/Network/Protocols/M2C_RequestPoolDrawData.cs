/*
 * Holds two arrays, Settings of DB_POOL_DRAW_GROUP and Records of DB_POOL_DRAW_RECORD, and
 * converts them to and from a binary buffer and a text form. Load builds an instance, whose
 * constructor sets ID, and passes the bytes or text to the inherited Unpack or Parse. Binary
 * output is the optional 32-bit ID, the base members, Settings, then Records, and UnpackMembers
 * reads them in the same order with the matching element types. The text form is the braced base
 * text followed by each array's ArrayToString and a comma.
 */
using System;
using TELRELIN.Network.Protocols.Structure;

namespace TELRELIN.Network.Protocols
{
    /// <summary>
    /// 服务器返回抽卡
    /// </summary>
    public class M2C_RequestPoolDrawData : ProtocolBase
    {
        /// <summary>
        /// 设置
        /// </summary>
        public TELRELIN.Network.Protocols.Structure.DB_POOL_DRAW_GROUP[] Settings = new TELRELIN.Network.Protocols.Structure.DB_POOL_DRAW_GROUP[0];
        /// <summary>
        /// 记录
        /// </summary>
        public TELRELIN.Network.Protocols.Structure.DB_POOL_DRAW_RECORD[] Records = new TELRELIN.Network.Protocols.Structure.DB_POOL_DRAW_RECORD[0];

        public M2C_RequestPoolDrawData()
        {
            ID = ProtocolID.M2C_RequestPoolDrawData;
        }

        public static M2C_RequestPoolDrawData Load(byte[] d)
        {
            M2C_RequestPoolDrawData protocol = new M2C_RequestPoolDrawData();
            protocol.Unpack(d);
            return protocol;
        }

        public static M2C_RequestPoolDrawData Load(string s)
        {
            M2C_RequestPoolDrawData protocol = new M2C_RequestPoolDrawData();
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
            p.PackArray(Settings);
            // Records must stay after Settings. The element types differ, so a changed order would
            // make UnpackMembers decode each array as the wrong type.
            p.PackArray(Records);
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
            Settings = u.GetArray_ProtocolBase<TELRELIN.Network.Protocols.Structure.DB_POOL_DRAW_GROUP>();
            Records = u.GetArray_ProtocolBase<TELRELIN.Network.Protocols.Structure.DB_POOL_DRAW_RECORD>();
        }

        public override string DefaultToString()
        {
            var sb = ProtocolStringBuilderCache.Acquire();
            sb.Append(base.DefaultToString());
            if (sb.Length > 0)
                sb.Insert(0, '{').Append("},");
            sb.Append(ArrayToString(Settings)).Append(',');
            sb.Append(ArrayToString(Records)).Append(',');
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
                    // The search runs in s after base.DefaultParse, so a "}," inside base text
                    // that was already consumed is not found again.
                    int classEnd = s.IndexOf("},", StringComparison.Ordinal);
                    if (classEnd >= 0)
                        p = s.Substring(classEnd + 2);
                }
            }
            if (!ParseArray<TELRELIN.Network.Protocols.Structure.DB_POOL_DRAW_GROUP>(ref p, out Settings))
                return false;
            // If Settings fails to parse, this line is skipped and Records keeps its previous
            // contents.
            if (!ParseArray<TELRELIN.Network.Protocols.Structure.DB_POOL_DRAW_RECORD>(ref p, out Records))
                return false;
            return true;
        }
    }
}
