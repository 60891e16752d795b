/*
 * Holds an array of DB_CLIENT_DATA and converts it to and from a binary buffer and a text form.
 * Load builds an instance, whose constructor sets ID, and passes the bytes or text to the
 * inherited Unpack or Parse. Binary output is the optional 32-bit ID, the base members, then
 * ClientDatas through PackArray, and unpacking reads them back in that order. The text form is the
 * braced base text, then ArrayToString of ClientDatas and a comma.
 */
using System;
using TELRELIN.Network.Protocols.Structure;

namespace TELRELIN.Network.Protocols
{
    public class M2C_RequestMate : ProtocolBase
    {
        /// <summary>
        ///  伙伴数据
        /// </summary>
        public TELRELIN.Network.Protocols.Structure.DB_CLIENT_DATA[] ClientDatas = new TELRELIN.Network.Protocols.Structure.DB_CLIENT_DATA[0];

        public M2C_RequestMate()
        {
            ID = ProtocolID.M2C_RequestMate;
        }

        public static M2C_RequestMate Load(byte[] d)
        {
            M2C_RequestMate protocol = new M2C_RequestMate();
            protocol.Unpack(d);
            return protocol;
        }

        public static M2C_RequestMate Load(string s)
        {
            M2C_RequestMate protocol = new M2C_RequestMate();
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
            p.PackArray(ClientDatas);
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
            // Assigns whatever GetArray_ProtocolBase returns, discarding the starting empty array.
            ClientDatas = u.GetArray_ProtocolBase<TELRELIN.Network.Protocols.Structure.DB_CLIENT_DATA>();
        }

        public override string DefaultToString()
        {
            var sb = ProtocolStringBuilderCache.Acquire();
            sb.Append(base.DefaultToString());
            if (sb.Length > 0)
                sb.Insert(0, '{').Append("},");
            sb.Append(ArrayToString(ClientDatas)).Append(',');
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
            // ParseArray has an out parameter, so ClientDatas is overwritten whenever this line is
            // reached, even if it then returns false.
            if (!ParseArray<TELRELIN.Network.Protocols.Structure.DB_CLIENT_DATA>(ref p, out ClientDatas))
                return false;
            return true;
        }
    }
}
