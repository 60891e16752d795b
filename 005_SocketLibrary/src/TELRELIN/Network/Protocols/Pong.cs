/*
 * Defines a message with no fields of its own. Its DefaultPack, DefaultUnpack and text codecs
 * handle only the base part. It also overrides Pack and Unpack directly: Pack returns a one-byte
 * array and Unpack reads nothing, so Load(byte[]) yields an instance whose ID is the one set by
 * the constructor.
 */
using System;
using TELRELIN.Network.Protocols.Structure;

namespace TELRELIN.Network.Protocols
{
    public class Pong : ProtocolBase
    {
        public Pong()
        {
            ID = ProtocolID.Pong;
        }

        public static Pong Load(byte[] d)
        {
            var Protocol = new Pong();
            Protocol.Unpack(d);
            return Protocol;
        }

        public static Pong Load(string s)
        {
            Pong Protocol = new Pong();
            Protocol.Parse(s);
            return Protocol;
        }

        public override byte[] DefaultPack(bool packID = true)
        {
            BinaryPacker p = new BinaryPacker();
            if (packID)
                p.PackU32((uint)ID);
            PackMembers(ref p);
            return p.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
        }

        public override int DefaultUnpack(byte[] d, bool unpackID = true)
        {
            var u = new BinaryUnpacker(d);
            if (unpackID)
                ID = (ProtocolID)u.GetU32();
            UnpackMembers(ref u);
            return u.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
        }

        public override string DefaultToString()
        {
            var rt = base.DefaultToString();
            if (rt.Length > 0)
                rt = '{' + rt + "},";
            return rt;
        }

        public override bool DefaultParse(ref string p)
        {
            if (string.IsNullOrEmpty(p))
                return true;
            if (p[0] == '{')
            {
                var l = p.Substring(1);
                if (base.DefaultParse(ref l))
                {
                    var i = l.IndexOf("},", StringComparison.Ordinal);
                    if (i >= 0)
                        p = l.Substring(i + 2);
                }
            }
            // Returns true even when the base parse fails, since there are no fields of its own
            // left to read.
            return true;
        }

        public override byte[] Pack(bool packID = true)
        {
            // The single byte is 0, the default for a new byte array; neither ID nor packID
            // affects the result.
            return new byte[1];
        }

        public override int Unpack(byte[] unpackData, bool unpackID = true)
        {
            // Reports one byte consumed without touching unpackData, so it returns 1 even for a
            // null or empty array.
            return 1;
        }
    }
}
