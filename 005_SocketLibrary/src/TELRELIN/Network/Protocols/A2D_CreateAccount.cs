/*
 * Wraps a complete C2A_CreateCharacter message together with an invite string. In the binary form
 * the nested message goes through PackProtocolBase after the base members and before pInviteID,
 * and UnpackMembers reads it back with GetProtocolBase in that same place. The text form puts the
 * nested message between '{' and '},', and DefaultParse reads it with ParseProtocol before the
 * invite string.
 */
using System;
using TELRELIN.GameData;

namespace TELRELIN.Network.Protocols
{
    public class A2D_CreateAccount : ProtocolBase
    {
        /// <summary>
        /// data starts as null and nothing here creates it, so it is filled by UnpackMembers,
        /// DefaultParse or the caller.
        /// </summary>
        public C2A_CreateCharacter data;
        /// <summary>
        /// pInviteID starts as an empty string rather than null, so an instance that never sets it
        /// still holds a string value when packed or printed.
        /// </summary>
        public String pInviteID = String.Empty;

        public A2D_CreateAccount() : base()
        {
            ID = ProtocolID.A2D_CreateAccount;
        }

        public static A2D_CreateAccount Load(byte[] d) { A2D_CreateAccount ret = new A2D_CreateAccount(); ret.Unpack(d); return ret; }
        public static A2D_CreateAccount Load(string s) { A2D_CreateAccount ret = new A2D_CreateAccount(); ret.Parse(s); return ret; }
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
            p.PackProtocolBase(data);
            p.Pack_string(pInviteID);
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
            data = u.GetProtocolBase<C2A_CreateCharacter>();
            pInviteID = u.Get_string();
        }

        public override string DefaultToString()
        {
            var builder = ProtocolStringBuilderCache.Acquire();

            builder.Append(base.DefaultToString());

            if (builder.Length > 0)
            {
                builder.Insert(0, '{').Append("},");
            }

            // If the nested message prints as 'n,' and the invite is 'x', these two lines add
            // '{n},x,'. A null data appends nothing and leaves '{},'.
            builder.Append('{').Append(data).Append("},");
            builder.Append(pInviteID).Append(',');
            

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

            // ParseProtocol assigns data through out, so the earlier value is replaced whether or
            // not parsing succeeds. A false result stops the parse before pInviteID.
            if (!ParseProtocol<C2A_CreateCharacter>(ref p, out data))
            {
                return false;
            }
            if (!ParseString(ref p, ref pInviteID))
            {
                return false;
            }

            return true;
        }
    }
}
