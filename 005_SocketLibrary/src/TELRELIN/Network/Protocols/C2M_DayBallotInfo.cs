/*
 * Carries one unsigned 32-bit shop identifier. The binary form is the optional ID, then the base
 * members, then InfoShopID through Pack_uint32, which is read back with Get_uint32 in the same
 * place. The text form writes InfoShopID in hexadecimal after any brace-wrapped base section, and
 * Parse reads it with ParseUInt.
 */
using System;
using TELRELIN.GameData;

namespace TELRELIN.Network.Protocols
{
    public class C2M_DayBallotInfo : ProtocolBase
    {
        /// <summary>
        /// InfoShopID defaults to 0 and keeps that value when Parse is given a null or empty
        /// string.
        /// </summary>
        public UInt32 InfoShopID;

        public C2M_DayBallotInfo() : base()
        {
            ID = ProtocolID.C2M_DayBallotInfo;
        }

        public static C2M_DayBallotInfo Load(byte[] d) { C2M_DayBallotInfo ret = new C2M_DayBallotInfo(); ret.Unpack(d); return ret; }
        public static C2M_DayBallotInfo Load(string s) { C2M_DayBallotInfo ret = new C2M_DayBallotInfo(); ret.Parse(s); return ret; }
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
            // InfoShopID is written after the base members, and UnpackMembers reads the same 32
            // bits back from the same position.
            p.Pack_uint32(InfoShopID);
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
            InfoShopID = u.Get_uint32();
        }

        public override string DefaultToString()
        {
            var builder = ProtocolStringBuilderCache.Acquire();

            builder.Append(base.DefaultToString());

            if (builder.Length > 0)
            {
                builder.Insert(0, '{').Append("},");
            }

            // InfoShopID is formatted as lowercase hex with no prefix, so 4096 is written as
            // '1000,'. The decimal value never appears in the text.
            builder.AppendFormat("{0:x}", InfoShopID).Append(',');
            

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

            if (!ParseUInt(ref p, ref InfoShopID))
            {
                return false;
            }

            return true;
        }
    }
}
