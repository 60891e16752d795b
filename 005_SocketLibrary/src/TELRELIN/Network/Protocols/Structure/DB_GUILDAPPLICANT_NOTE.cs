/*
 * Records one guild application as two long values, an apply time and a guild id, and serializes
 * them after the base members. In this document it is the element type of
 * DB_GUILDAPPLICANT_DATA.applyArray. Both binary and text forms keep the order apply time, then
 * guild id.
 */
using System;
using System.Text;

namespace TELRELIN.Network.Protocols.Structure
{
    public class DB_GUILDAPPLICANT_NOTE : ProtocolBase
    {
        /// <summary>
        /// 申请个军团的时间
        /// </summary>
        public long lApplyTime;

        /// <summary>
        /// 申请的军团数据
        /// </summary>
        public long lGuildID;

        public DB_GUILDAPPLICANT_NOTE()
        {
            this.ID = ProtocolID.DB_GUILDAPPLICANT_NOTE;
        }

        public static DB_GUILDAPPLICANT_NOTE Load(byte[] d)
        {
            DB_GUILDAPPLICANT_NOTE p = new DB_GUILDAPPLICANT_NOTE();
            p.Unpack(d);
            return p;
        }

        public static DB_GUILDAPPLICANT_NOTE Load(string s)
        {
            DB_GUILDAPPLICANT_NOTE p = new DB_GUILDAPPLICANT_NOTE();
            p.Parse(s);
            return p;
        }

        public override byte[] DefaultPack(bool packID)
        {
            BinaryPacker p = new BinaryPacker();

            if (packID)
            {
                // This ID is written only when packID is true, and the reader's unpackID must
                // match.
                p.PackU32((uint)this.ID);
            }

            this.PackMembers(ref p);
            return p.GetBuffer();
        }

        /// <summary>
        /// 数据打包
        /// </summary>
        /// <param name="p">打包器 Packer</param>
        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);

            // Both values have the same type. If their order were swapped on only one side, the
            // values would be exchanged without any read error.
            p.Pack_int64(this.lApplyTime);
            p.Pack_int64(this.lGuildID);
        }

        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            BinaryUnpacker u = new BinaryUnpacker(d);

            if (unpackID)
            {
                this.ID = (ProtocolID)u.GetU32();
            }

            this.UnpackMembers(ref u);
            // Returns how many bytes the unpacker consumed.
            return u.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);

            this.lApplyTime = u.Get_int64();
            this.lGuildID = u.Get_int64();
        }

        public override string DefaultToString()
        {
            StringBuilder sb = ProtocolStringBuilderCache.Acquire(128);

            sb.Append(base.DefaultToString());
            if (sb.Length > 0)
            {
                sb.Insert(0, '{').Append("},");
            }

            // The apply time is a raw long, so it prints in hex rather than as a date. For
            // example, 4096 gives "1000," and a guild id of 26 gives "1a,".
            sb.AppendFormat("{0:x}", this.lApplyTime).Append(',');
            sb.AppendFormat("{0:x}", this.lGuildID).Append(',');

            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }

        public override bool DefaultParse(ref string p)
        {
            // Null or empty text succeeds and leaves both fields unchanged.
            if (string.IsNullOrEmpty(p))
                return true;

            // The base part is parsed from after the brace, and p is advanced past "}," only when
            // that parse succeeds.
            if (p[0] == '{')
            {
                string s = p.Substring(1);
                if (base.DefaultParse(ref s))
                {
                    int index = s.IndexOf("},", StringComparison.Ordinal);
                    if (index >= 0)
                    {
                        p = s.Substring(index + 2);
                    }
                }
            }

            // If this parse fails, lGuildID keeps its previous value.
            if (!ParseLong(ref p, ref this.lApplyTime))
                return false;

            if (!ParseLong(ref p, ref this.lGuildID))
                return false;

            return true;
        }
    }
}
