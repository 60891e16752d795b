/*
 * Holds a pet's level, a revive time and an AI mode byte, and converts them between binary and
 * text; a further Load reads the text straight from an item record. The packing order is base
 * members, level, revive, ai, with the date handled by Pack_datetime and Get_datetime. The text
 * form uses the same order, with the date in a fixed pattern.
 */
using System;

namespace TELRELIN.Network.Protocols.Structure
{
    /// <summary>
    /// The pet of a pet item, kept in the item's pCustom text
    /// </summary>
    public class DB_PET_ITEM_DATA
        : ProtocolBase
    {
        public byte level;
        /// <summary>
        /// Holds DateTime's minimum value until set, as any DateTime field does by default.
        /// </summary>
        public DateTime revive;
        /// <summary>
        /// Kept as a raw byte; cast it to AI to compare it with FOLLOW, ASSIST or AGGRESIVE.
        /// </summary>
        public byte ai;

        public DB_PET_ITEM_DATA()
        {
            ID = ProtocolID.DB_PET_ITEM_DATA;
        }

        public static DB_PET_ITEM_DATA Load(byte[] d)
        {
            var v = new DB_PET_ITEM_DATA();
            v.Unpack(d);
            return v;
        }

        public static DB_PET_ITEM_DATA Load(string s)
        {
            var v = new DB_PET_ITEM_DATA();
            v.Parse(s);
            return v;
        }

        public override byte[] DefaultPack(bool packID)
        {
            var p = new BinaryPacker();
            if (packID)
            {
                p.PackU32((UInt32)ID);
            }
            this.PackMembers(ref p);
            return p.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
            p.Pack_byte(this.level);
            p.Pack_datetime(this.revive);
            p.Pack_byte(this.ai);
        }

        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            BinaryUnpacker u = new BinaryUnpacker(d);
            if (unpackID)
            {
                this.ID = (ProtocolID)u.GetU32();
            }
            this.UnpackMembers(ref u);
            return u.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
            this.level = u.Get_byte();
            this.revive = u.Get_datetime();
            this.ai = u.Get_byte();
        }

        public override string DefaultToString()
        {
            var sb = ProtocolStringBuilderCache.Acquire(128);
            sb.Append(base.DefaultToString());
            if (sb.Length > 0)
            {
                sb.Insert(0, '{');
                sb.Append("},");
            }
            sb.AppendFormat("{0:x}", this.level).Append(',');
            // Seconds are the finest unit shown, so any fraction of a second is lost in the text.
            // The '/' in the pattern is replaced by the current culture's date separator.
            sb.AppendFormat("{0:yyyy/MM/dd HH:mm:ss}", this.revive).Append(',');
            sb.AppendFormat("{0:x}", this.ai).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }

        public override bool DefaultParse(ref string p)
        {
            if (string.IsNullOrEmpty(p))
            {
                return true;
            }
            if (p[0] == '{')
            {
                var subP = p.Substring(1);
                if (base.DefaultParse(ref subP))
                {
                    var index = subP.IndexOf("},", StringComparison.Ordinal);
                    if (index >= 0)
                    {
                        p = subP.Substring(index + 2);
                    }
                }
            }
            if (!ProtocolBase.ParseByte(ref p, ref this.level)) { return false; }
            // ParseTime must accept what the pattern in DefaultToString writes, or a round trip
            // through text fails here.
            if (!ProtocolBase.ParseTime(ref p, ref this.revive)) { return false; }
            if (!ProtocolBase.ParseByte(ref p, ref this.ai)) { return false; }
            return true;
        }

        /// <summary>
        /// With no explicit values, the members take 0, 1 and 2, the numbers stored in ai.
        /// </summary>
        public enum AI : byte
        {
            FOLLOW,
            ASSIST,
            AGGRESIVE,
        }

        public static DB_PET_ITEM_DATA Load(DB_ITEM_DATA item)
        {
            // A null item throws NullReferenceException before any parsing starts.
            return Load(item.pCustom);
        }
    }
}
