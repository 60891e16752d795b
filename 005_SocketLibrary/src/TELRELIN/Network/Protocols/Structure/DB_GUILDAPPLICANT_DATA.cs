/*
 * Holds one applicant's login id with an array of DB_GUILDAPPLICANT_NOTE entries and moves them
 * through binary and text form. After the base members, the login id comes first and then the
 * array, on both the pack and unpack side. Array elements are rebuilt through
 * GetArray_ProtocolBase, so each follows DB_GUILDAPPLICANT_NOTE's own member layout.
 */
using System.Text;

namespace TELRELIN.Network.Protocols.Structure
{
    public class DB_GUILDAPPLICANT_DATA : ProtocolBase
    {
        /// <summary>
        /// 申请者
        /// </summary>
        public long login_id = 0;
        /// <summary>
        /// 申请列表
        /// </summary>
        public DB_GUILDAPPLICANT_NOTE[] applyArray = new DB_GUILDAPPLICANT_NOTE[0];

        public DB_GUILDAPPLICANT_DATA()
        {
            this.ID = ProtocolID.DB_GUILDAPPLICANT_DATA;
        }

        public static DB_GUILDAPPLICANT_DATA Load(byte[] d)
        {
            DB_GUILDAPPLICANT_DATA p = new DB_GUILDAPPLICANT_DATA();
            p.Unpack(d);
            return p;
        }

        public static DB_GUILDAPPLICANT_DATA Load(string s)
        {
            DB_GUILDAPPLICANT_DATA p = new DB_GUILDAPPLICANT_DATA();
            p.Parse(s);
            return p;
        }

        public override byte[] DefaultPack(bool packID)
        {
            BinaryPacker p = new BinaryPacker();

            if (packID)
            {
                // If the ID is packed here, DefaultUnpack must be called with unpackID true, or
                // the ID bytes would be read as the start of login_id.
                p.PackU32((uint)this.ID);
            }

            this.PackMembers(ref p);
            return p.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);

            p.Pack_int64(this.login_id);
            p.PackArray(this.applyArray);
        }

        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            BinaryUnpacker u = new BinaryUnpacker(d);

            if (unpackID)
            {
                this.ID = (ProtocolID)u.GetU32();
            }

            this.UnpackMembers(ref u);
            // Returns the count of bytes consumed, including the ID when unpackID is true.
            return u.Index;
        }

        /// <summary>
        /// 数据解包
        /// </summary>
        /// <param name="u">解包器 Unpacker</param>
        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);

            this.login_id = u.Get_int64();
            this.applyArray = u.GetArray_ProtocolBase<DB_GUILDAPPLICANT_NOTE>();
        }

        public override string DefaultToString()
        {
            StringBuilder sb = ProtocolStringBuilderCache.Acquire(128);

            sb.Append(base.DefaultToString());
            if (sb.Length > 0)
            {
                sb.Insert(0, '{').Append("},");
            }

            // The text is login_id in hex, a comma, then the ArrayToString text and another comma.
            // DefaultParse expects this same order.
            sb.AppendFormat("{0:x}", this.login_id).Append(',');
            sb.Append(ArrayToString(this.applyArray)).Append(',');

            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }

        public override bool DefaultParse(ref string p)
        {
            if (string.IsNullOrEmpty(p))
                return true;

            if (p[0] == '{')
            {
                string s = p.Substring(1);
                if (base.DefaultParse(ref s))
                {
                    // The first "}," after the base part ends it, so the base text must not itself
                    // contain that pair.
                    int index = s.IndexOf("},",  System.StringComparison.Ordinal);
                    if (index >= 0)
                    {
                        p = s.Substring(index + 2);
                    }
                }
            }

            if (!ParseLong(ref p, ref this.login_id))
                return false;

            // Because this is an out argument, applyArray is assigned by ParseArray whether the
            // call succeeds or fails.
            if (!ParseArray(ref p, out this.applyArray))
                return false;

            return true;
        }
    }
}
