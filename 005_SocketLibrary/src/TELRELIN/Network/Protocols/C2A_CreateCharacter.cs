/*
 * Holds the fields for a new character: name, account, appearance values, flags, a version number
 * and a nested ClientInfo structure. PackMembers and UnpackMembers walk the same eleven fields in
 * the same order after the base members. Strings, bytes, 32-bit integers and booleans each use
 * their own packer call, and ClientInfo goes through PackProtocolBase. DefaultToString writes the
 * fields in that order as comma-terminated text. DefaultParse reads them back one by one and stops
 * at the first field that fails.
 */
using System;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.Structure;

namespace TELRELIN.Network.Protocols
{
    public class C2A_CreateCharacter : ProtocolBase
    {
        public String pName;
        public Byte cType;
        public Byte cAlign;
        public String pAccount;
        public UInt32 uHair;
        /// <summary>
        /// uHairColor defaults to 0xffffffff and isFemale to true. These values stay when Parse
        /// gets a null or empty string, and UnpackMembers overwrites them unconditionally.
        /// </summary>
        public UInt32 uHairColor = 0xffffffff;
        public Boolean isFemale = true;
        public Boolean IsBot;
        public UInt32 uVersion;
        public Boolean SkipBattleTutorial;
        /// <summary>
        /// ClientInfo is created up front, so a freshly built instance has a non-null structure to
        /// pack. UnpackMembers and DefaultParse replace it with the object they produce.
        /// </summary>
        public ClientInfo ClientInfo = new ClientInfo();
        public C2A_CreateCharacter() : base()
        {
            ID = ProtocolID.C2A_CreateCharacter;
        }

        public static C2A_CreateCharacter Load(byte[] d) { C2A_CreateCharacter ret = new C2A_CreateCharacter(); ret.Unpack(d); return ret; }
        public static C2A_CreateCharacter Load(string s) { C2A_CreateCharacter ret = new C2A_CreateCharacter(); ret.Parse(s); return ret; }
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
            // The field order here is the wire order. Inserting or moving a field means changing
            // UnpackMembers in the same way, or every later field is read from the wrong bytes.
            base.PackMembers(ref p);
            p.Pack_string(pName);
            p.Pack_byte(cType);
            p.Pack_byte(cAlign);
            p.Pack_string(pAccount);
            p.Pack_uint32(uHair);
            p.Pack_uint32(uHairColor);
            p.Pack_boolean(isFemale);
            p.Pack_boolean(IsBot);
            p.Pack_uint32(uVersion);
            p.Pack_boolean(SkipBattleTutorial);
            p.PackProtocolBase(ClientInfo);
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
            pName = u.Get_string();
            cType = u.Get_byte();
            cAlign = u.Get_byte();
            pAccount = u.Get_string();
            uHair = u.Get_uint32();
            uHairColor = u.Get_uint32();
            isFemale = u.Get_boolean();
            IsBot = u.Get_boolean();
            uVersion = u.Get_uint32();
            SkipBattleTutorial = u.Get_boolean();
            ClientInfo = u.GetProtocolBase<Network.Protocols.Structure.ClientInfo>();
        }

        public override string DefaultToString()
        {
            var builder = ProtocolStringBuilderCache.Acquire();

            builder.Append(base.DefaultToString());

            if (builder.Length > 0)
            {
                builder.Insert(0, '{').Append("},");
            }

            builder.Append(pName).Append(',');
            // Integers are written in lowercase hex without a prefix: a cType of 10 appears as 'a'
            // and a uHair of 255 as 'ff'.
            builder.AppendFormat("{0:x}", cType).Append(',');
            builder.AppendFormat("{0:x}", cAlign).Append(',');
            builder.Append(pAccount).Append(',');
            builder.AppendFormat("{0:x}", uHair).Append(',');
            builder.AppendFormat("{0:x}", uHairColor).Append(',');
            // Booleans are written as '1,' or '0,' rather than True or False.
            builder.Append(isFemale ? "1," : "0,");
            builder.Append(IsBot ? "1," : "0,");
            builder.AppendFormat("{0:x}", uVersion).Append(',');
            builder.Append(SkipBattleTutorial ? "1," : "0,");
            // ClientInfo's text sits inside '{' and '},', so the whole structure takes one place
            // in the comma sequence.
            builder.Append('{').Append(ClientInfo).Append("},");
            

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

            // Each field is parsed in the order DefaultToString writes it. The first failure
            // returns false and leaves every later field with its previous value.
            if (!ParseString(ref p, ref pName))
            {
                return false;
            }
            if (!ParseByte(ref p, ref cType))
            {
                return false;
            }
            if (!ParseByte(ref p, ref cAlign))
            {
                return false;
            }
            if (!ParseString(ref p, ref pAccount))
            {
                return false;
            }
            if (!ParseUInt(ref p, ref uHair))
            {
                return false;
            }
            if (!ParseUInt(ref p, ref uHairColor))
            {
                return false;
            }
            if (!ParseBool(ref p, ref isFemale))
            {
                return false;
            }
            if (!ParseBool(ref p, ref IsBot))
            {
                return false;
            }
            if (!ParseUInt(ref p, ref uVersion))
            {
                return false;
            }
            if (!ParseBool(ref p, ref SkipBattleTutorial))
            {
                return false;
            }
            // ParseProtocol writes ClientInfo through out, so the object created at construction
            // is replaced even when parsing fails.
            if (!ParseProtocol<Network.Protocols.Structure.ClientInfo>(ref p, out ClientInfo))
            {
                return false;
            }

            return true;
        }
    }
}
