/*
 * Holds one guild skill entry (a skill group id and a counter) and converts it to a binary layout
 * and a comma-separated hex text and back. DB_GUILDMEMBER_DATA keeps an array of these and packs,
 * unpacks, prints and parses them through its array helpers.
 */
using System;
namespace TELRELIN.Network.Protocols.Structure
{
    public class DB_GUILDSKILL_DATA : ProtocolBase
    {
        public DB_GUILDSKILL_DATA()
        {
            this.ID = ProtocolID.DB_GUILDSKILL_DATA;
        }

        public static DB_GUILDSKILL_DATA Load(byte[] d)
        {
            DB_GUILDSKILL_DATA ret = new DB_GUILDSKILL_DATA();
            ret.Unpack(d);
            return ret;
        }
        public static DB_GUILDSKILL_DATA Load(string d)
        {
            DB_GUILDSKILL_DATA ret = new DB_GUILDSKILL_DATA();
            ret.Parse(d);
            return ret;
        }

        public override byte[] DefaultPack(bool packID)
        {
            BinaryPacker binaryPacker = new BinaryPacker();
            // The ID is written only when packID is set, and DefaultUnpack needs the same flag.
            if (packID)
                binaryPacker.PackU32((uint)this.ID);
            this.PackMembers(ref binaryPacker);
            return binaryPacker.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
            // After the base members come a 4-byte group and a 4-byte signed counter, and they are
            // read back in this order.
            p.Pack_uint32(this.uGroup);
            p.Pack_int32(this.iCounter);
        }

        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            BinaryUnpacker binaryUnpacker = new BinaryUnpacker(d);
            if (unpackID)
                this.ID = (ProtocolID)(binaryUnpacker.GetU32());
            this.UnpackMembers(ref binaryUnpacker);
            // Returns the bytes consumed: the base members plus eight, plus four with the ID.
            return binaryUnpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
            this.uGroup = (u.Get_uint32());
            this.iCounter = (u.Get_int32());
        }

        public override string DefaultToString()
        {
            System.Text.StringBuilder stringBuilder = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
            if (stringBuilder.Length > 0)
            {
                stringBuilder.Insert(0, '{').Append("},");
            }
            // Both values print in hex, and a negative iCounter uses two's complement, so -1
            // becomes ffffffff.
            stringBuilder.AppendFormat("{0:x}", this.uGroup).Append(',');
            stringBuilder.AppendFormat("{0:x}", this.iCounter).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(stringBuilder);
        }

        public override bool DefaultParse(ref string p)
        {
            if (!string.IsNullOrEmpty(p))
            {
                // p moves past braced base-class text only when the base parse succeeds and "},"
                // exists.
                if (p[0] == '{')
                {
                    string text = p.Substring(1);
                    if (base.DefaultParse(ref text))
                    {
                        int num = text.IndexOf("},", StringComparison.Ordinal);
                        if (num >= 0)
                        {
                            p = text.Substring(num + 2);
                        }
                    }
                }
                // The group is parsed before the counter; a failure on either returns false, and a
                // failed counter leaves the new group in place.
                if (!ProtocolBase.ParseUInt(ref p, ref this.uGroup))
                {
                    return false;
                }
                if (!ProtocolBase.ParseInt(ref p, ref this.iCounter))
                {
                    return false;
                }
            }
            // A null or empty string is accepted without changes.
            return true;
        }

        public const int DAILY_USE_MAX = 3;

        public uint uGroup;

        public int iCounter;
    }
}
