/*
 * Defines a message without fields of its own, made up of its ID and the base members. DefaultPack
 * writes the ID only when asked and then the base members. DefaultUnpack mirrors that and returns
 * the Index it reached in the input. The text form is at most a brace-wrapped base section, and
 * DefaultParse never returns false.
 */
using System;
using TELRELIN.GameData;

namespace TELRELIN.Network.Protocols
{
    public class M2C_DataError : ProtocolBase
    {
        public M2C_DataError() : base()
        {
            ID = ProtocolID.M2C_DataError;
        }

        public static M2C_DataError Load(byte[] d) { M2C_DataError ret = new M2C_DataError(); ret.Unpack(d); return ret; }
        public static M2C_DataError Load(string s) { M2C_DataError ret = new M2C_DataError(); ret.Parse(s); return ret; }
        public override byte[] DefaultPack(Boolean packID)
        {
            BinaryPacker packer = new BinaryPacker();

            if (packID)
            {
                packer.PackU32((UInt32)ID);
            }

            PackMembers(ref packer);

            return packer.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
        }

        public override int DefaultUnpack(byte[] d, Boolean unpackID)
        {
            BinaryUnpacker unpacker = new BinaryUnpacker(d);

            if (unpackID)
            {
                ID = (ProtocolID)( unpacker.GetU32() );
            }

            UnpackMembers(ref unpacker);

            // With unpackID false, the first read is the base members, so the returned Index
            // reflects only the base members' reads.
            return unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
        }

        public override string DefaultToString()
        {
            var builder = ProtocolStringBuilderCache.Acquire();

            builder.Append(base.DefaultToString());

            if (builder.Length > 0)
            {
                builder.Insert(0, '{').Append("},");
            }


            return ProtocolStringBuilderCache.GetStringAndRelease(builder);
        }

        public override Boolean DefaultParse(ref String p)
        {
            if (String.IsNullOrEmpty(p))
            {
                return true;
            }

            // A leading '{' starts the base section. When the base parse succeeds and a '},'
            // follows, p moves past it; otherwise p keeps its original text.
            if (p[0] == '{')
            {
                String temp = p.Substring(1);

                if (base.DefaultParse(ref temp))
                {
                    int pos = temp.IndexOf("},", StringComparison.Ordinal);

                    if (pos >= 0)
                    {
                        p = temp.Substring(pos + 2);
                    }
                }
            }
            return true;
        }
    }
}
