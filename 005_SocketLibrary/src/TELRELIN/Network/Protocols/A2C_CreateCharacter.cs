/*
 * Carries one account string as a message with a binary form and a comma-separated text form. Pack
 * writes an optional 32-bit ID, then whatever the base class writes, then pAccount. Unpack reads
 * the same sequence back, so the two member methods must keep one order. ToString and Parse follow
 * that order in text, with the base part wrapped in braces.
 */
using System;
using TELRELIN.GameData;

namespace TELRELIN.Network.Protocols
{
    public class A2C_CreateCharacter : ProtocolBase
    {
        public String pAccount;

        public A2C_CreateCharacter() : base()
        {
            ID = ProtocolID.A2C_CreateCharacter;
        }

        /// <summary>
        /// Both Load overloads start from a new instance, whose constructor has already set ID, and
        /// fill it through Unpack or Parse.
        /// </summary>
        public static A2C_CreateCharacter Load(byte[] d) { A2C_CreateCharacter ret = new A2C_CreateCharacter(); ret.Unpack(d); return ret; }
        public static A2C_CreateCharacter Load(string s) { A2C_CreateCharacter ret = new A2C_CreateCharacter(); ret.Parse(s); return ret; }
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
            p.Pack_string(pAccount);
        }

        public override int DefaultUnpack(byte[] d, Boolean unpackID)
        {
            BinaryUnpacker unpacker = new BinaryUnpacker(d);

            if (unpackID)
            {
                ID = (ProtocolID)( unpacker.GetU32() );
            }

            UnpackMembers(ref unpacker);

            // Returns the unpacker's Index after every read, which is a position in d just past
            // the last field read.
            return unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
            pAccount = u.Get_string();
        }

        public override string DefaultToString()
        {
            var builder = ProtocolStringBuilderCache.Acquire();

            builder.Append(base.DefaultToString());

            // Base text is wrapped as '{...},' only when it is non-empty. If the base produced '7'
            // and pAccount is 'abc', the result is '{7},abc,'.
            if (builder.Length > 0)
            {
                builder.Insert(0, '{').Append("},");
            }

            builder.Append(pAccount).Append(',');
            

            return ProtocolStringBuilderCache.GetStringAndRelease(builder);
        }

        public override Boolean DefaultParse(ref String p)
        {
            if (String.IsNullOrEmpty(p))
            {
                return true;
            }

            // A leading brace marks a base section. The base parses the text after it, and p moves
            // past the first '},' in what the base leaves, before pAccount is read.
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

            if (!ParseString(ref p, ref pAccount))
            {
                return false;
            }

            return true;
        }
    }
}
