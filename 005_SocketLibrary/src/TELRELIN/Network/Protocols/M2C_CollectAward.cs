/*
 * Holds award ids, a byte array named cType, a message string and a money amount. The packing
 * order differs from the declaration order: after the base members come AwardID, cType, pMessage
 * and then Money. UnpackMembers, DefaultToString and DefaultParse all follow that same order. The
 * arrays and the message start non-null, so a new instance already has empty values in place for
 * each of them.
 */
using System;
using TELRELIN.GameData;

namespace TELRELIN.Network.Protocols
{
    public class M2C_CollectAward : ProtocolBase
    {
        /// <summary>
        /// Money is declared first but written, printed and parsed last. The declaration order has
        /// no effect on the wire or text layout.
        /// </summary>
        public Int64 Money;
        /// <summary>
        /// Both arrays start with zero length. UnpackMembers and DefaultParse replace them with new
        /// arrays instead of filling these.
        /// </summary>
        public Int64[] AwardID = new Int64[0];
        public Byte[] cType = new Byte[0];
        public String pMessage = String.Empty;

        public M2C_CollectAward() : base()
        {
            ID = ProtocolID.M2C_CollectAward;
        }

        public static M2C_CollectAward Load(byte[] d) { M2C_CollectAward ret = new M2C_CollectAward(); ret.Unpack(d); return ret; }
        public static M2C_CollectAward Load(string s) { M2C_CollectAward ret = new M2C_CollectAward(); ret.Parse(s); return ret; }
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
            p.PackArray(AwardID);
            p.PackArray(cType);
            p.Pack_string(pMessage);
            // Money goes last in the binary form. Moving it to match the declarations would need
            // the same move in UnpackMembers, DefaultToString and DefaultParse.
            p.Pack_int64(Money);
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
            AwardID = u.GetArray_int64();
            cType = u.GetArray_byte();
            pMessage = u.Get_string();
            Money = u.Get_int64();
        }

        public override string DefaultToString()
        {
            var builder = ProtocolStringBuilderCache.Acquire();

            builder.Append(base.DefaultToString());

            if (builder.Length > 0)
            {
                builder.Insert(0, '{').Append("},");
            }

            builder.Append(ArrayToString(AwardID)).Append(',');
            builder.Append(ArrayToString(cType)).Append(',');
            builder.Append(pMessage).Append(',');
            // Money is printed in hex, so 1000 becomes '3e8,'. A negative amount shows its two's
            // complement, such as 'ffffffffffffffff,' for -1.
            builder.AppendFormat("{0:x}", Money).Append(',');
            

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

            // The element type comes from the out argument: Int64 for AwardID and Byte for cType.
            if (!ParseArray(ref p, out AwardID))
            {
                return false;
            }
            if (!ParseArray(ref p, out cType))
            {
                return false;
            }
            if (!ParseString(ref p, ref pMessage))
            {
                return false;
            }
            if (!ParseLong(ref p, ref Money))
            {
                return false;
            }

            return true;
        }
    }
}
