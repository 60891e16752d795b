/*
 * Stores a group id and an upgrade count and moves them between a binary layout (base members,
 * then a 4-byte GroupID and a 1-byte UpgradeTimes) and a comma-separated hex text form. The pack,
 * unpack, print and parse paths all list the two fields in the same order.
 */
using System;
namespace TELRELIN.Network.Protocols.Structure
{
    public class DB_MAGIC_UPGRADE_DATA : ProtocolBase
    {
        public DB_MAGIC_UPGRADE_DATA()
        {
            this.ID = ProtocolID.DB_MAGIC_UPGRADE_DATA;
        }

        public static DB_MAGIC_UPGRADE_DATA Load(byte[] d)
        {
            DB_MAGIC_UPGRADE_DATA ret = new DB_MAGIC_UPGRADE_DATA();
            ret.Unpack(d);
            return ret;
        }
        public static DB_MAGIC_UPGRADE_DATA Load(string d)
        {
            DB_MAGIC_UPGRADE_DATA ret = new DB_MAGIC_UPGRADE_DATA();
            ret.Parse(d);
            return ret;
        }

        public override byte[] DefaultPack(bool packID)
        {
            BinaryPacker binaryPacker = new BinaryPacker();
            // The ID prefix is optional and must be matched by the unpackID flag on the reading
            // side.
            if (packID)
                binaryPacker.PackU32((uint)this.ID);
            this.PackMembers(ref binaryPacker);
            return binaryPacker.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
            // GroupID is written before UpgradeTimes, and UnpackMembers reads them in that same
            // order.
            p.Pack_uint32(this.GroupID);
            p.Pack_byte(this.UpgradeTimes);
        }

        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            BinaryUnpacker binaryUnpacker = new BinaryUnpacker(d);
            if (unpackID)
                this.ID = (ProtocolID)binaryUnpacker.GetU32();
            this.UnpackMembers(ref binaryUnpacker);
            // The value returned is the bytes consumed: the base members plus five, plus four more
            // when unpackID is true.
            return binaryUnpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
            this.GroupID = (u.Get_uint32());
            this.UpgradeTimes = (u.Get_byte());
        }

        public override string DefaultToString()
        {
            System.Text.StringBuilder stringBuilder = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
            if (stringBuilder.Length > 0)
            {
                stringBuilder.Insert(0, '{').Append("},");
            }
            // For example, GroupID 16 and UpgradeTimes 2 print as "10,2,".
            stringBuilder.AppendFormat("{0:x}", this.GroupID).Append(',');
            stringBuilder.AppendFormat("{0:x}", this.UpgradeTimes).Append(',');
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
                // A failure on GroupID returns false before UpgradeTimes is touched.
                if (!ProtocolBase.ParseUInt(ref p, ref this.GroupID))
                {
                    return false;
                }
                if (!ProtocolBase.ParseByte(ref p, ref this.UpgradeTimes))
                {
                    return false;
                }
            }
            // A null or empty string is accepted with no changes.
            return true;
        }

        public uint GroupID;

        /// <summary>
        /// A byte, so the stored count ranges from 0 to 255.
        /// </summary>
        public byte UpgradeTimes;
    }
}
