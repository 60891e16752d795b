/*
 * Carries a single name string for creating a chat room. Pack writes an optional ID, the base
 * members and then pName. Unpack reads them back in the same order and returns the index it
 * reached in the buffer. The text form puts the base section in braces before pName, and Parse
 * reads both back the same way.
 */
using System;
using TELRELIN.GameData;

namespace TELRELIN.Network.Protocols
{
    public class C2M_CreateChatRoom : ProtocolBase
    {
        /// <summary>
        /// pName has no initializer, so it is null until Unpack, Parse or the caller sets it.
        /// </summary>
        public String pName;

        public C2M_CreateChatRoom() : base()
        {
            ID = ProtocolID.C2M_CreateChatRoom;
        }

        public static C2M_CreateChatRoom Load(byte[] d) { C2M_CreateChatRoom ret = new C2M_CreateChatRoom(); ret.Unpack(d); return ret; }
        public static C2M_CreateChatRoom Load(string s) { C2M_CreateChatRoom ret = new C2M_CreateChatRoom(); ret.Parse(s); return ret; }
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
            p.Pack_string(pName);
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
        }

        public override string DefaultToString()
        {
            var builder = ProtocolStringBuilderCache.Acquire();

            builder.Append(base.DefaultToString());

            if (builder.Length > 0)
            {
                builder.Insert(0, '{').Append("},");
            }

            // The name is written as is, followed by a comma. For pName 'lobby' and empty base
            // text the result is 'lobby,', and a null name adds nothing, giving ','.
            builder.Append(pName).Append(',');
            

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

            // A false result from ParseString fails the whole parse. A null or empty input already
            // returned true above without touching pName.
            if (!ParseString(ref p, ref pName))
            {
                return false;
            }

            return true;
        }
    }
}
