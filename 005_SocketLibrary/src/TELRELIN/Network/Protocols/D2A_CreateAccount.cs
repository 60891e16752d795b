/*
 * Carries an array of PlayerDBData records. PackMembers hands the whole array to PackArray after
 * the base members. UnpackMembers rebuilds it with GetArray_ProtocolBase and assigns the returned
 * array to the field. In text form ArrayToString produces the array and ParseArray reads it back,
 * assigning the field through out.
 */
using System;
using TELRELIN.GameData;

namespace TELRELIN.Network.Protocols
{
    public class D2A_CreateAccount : ProtocolBase
    {
        /// <summary>
        /// The field starts as a zero-length array rather than null, so a new instance already
        /// holds an empty array when it is packed or printed.
        /// </summary>
        public Network.Protocols.Structure.PlayerDBData[] playerDBData = new Network.Protocols.Structure.PlayerDBData[0];

        public D2A_CreateAccount() : base()
        {
            ID = ProtocolID.D2A_CreateAccount;
        }

        public static D2A_CreateAccount Load(byte[] d) { D2A_CreateAccount ret = new D2A_CreateAccount(); ret.Unpack(d); return ret; }
        public static D2A_CreateAccount Load(string s) { D2A_CreateAccount ret = new D2A_CreateAccount(); ret.Parse(s); return ret; }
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
            p.PackArray(playerDBData);
        }

        public override int DefaultUnpack(byte[] d, Boolean unpackID)
        {
            BinaryUnpacker unpacker = new BinaryUnpacker(d);

            if (unpackID)
            {
                ID = (ProtocolID)( unpacker.GetU32() );
            }

            UnpackMembers(ref unpacker);

            return unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
            playerDBData = u.GetArray_ProtocolBase<Network.Protocols.Structure.PlayerDBData>();
        }

        public override string DefaultToString()
        {
            var builder = ProtocolStringBuilderCache.Acquire();

            builder.Append(base.DefaultToString());

            if (builder.Length > 0)
            {
                builder.Insert(0, '{').Append("},");
            }

            // ArrayToString produces the text for the whole array, followed by a single comma that
            // ends this field.
            builder.Append(ArrayToString(playerDBData)).Append(',');
            

            return ProtocolStringBuilderCache.GetStringAndRelease(builder);
        }

        public override Boolean DefaultParse(ref String p)
        {
            if (String.IsNullOrEmpty(p))
            {
                return true;
            }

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

            // Because playerDBData is an out argument, ParseArray replaces the field on both
            // success and failure. A false result fails the whole parse.
            if (!ParseArray<Network.Protocols.Structure.PlayerDBData>(ref p, out playerDBData))
            {
                return false;
            }

            return true;
        }
    }
}
