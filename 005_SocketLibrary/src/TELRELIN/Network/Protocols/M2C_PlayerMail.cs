/*
 * Server reply carrying the player's mail as an array of DB_MAIL_DATA records after the base
 * members. The array is packed with PackArray, unpacked with GetArray_ProtocolBase, printed with
 * ProtocolBase.ArrayToString and parsed with ParseArray, so each pair must agree on how the array
 * is encoded. Load builds an instance from bytes or text.
 */
using System.Text;
using System.Linq;
using System;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.Structure;

namespace TELRELIN.Network.Protocols
{
    /// <summary>
    /// 返回邮件信息
    /// </summary>
    public class M2C_PlayerMail : ProtocolBase
    {
        /// <summary>
        /// Replaced as a whole on every unpack or parse; nothing is merged with the earlier
        /// contents.
        /// </summary>
        public DB_MAIL_DATA[] playerMailDBData;

        public M2C_PlayerMail()
        {
            ID = ProtocolID.M2C_PlayerMail;
        }

        public static new M2C_PlayerMail Load(byte[] d)
        {
            M2C_PlayerMail p = new M2C_PlayerMail();
            p.Unpack(d);
            return p;
        }

        public static new M2C_PlayerMail Load(string s)
        {
            M2C_PlayerMail p = new M2C_PlayerMail();
            p.Parse(s);
            return p;
        }

        public override byte[] DefaultPack(bool packID)
        {
            BinaryPacker bp = new BinaryPacker();
            if (packID)
            {
                bp.PackU32((uint)ID);
            }

            PackMembers(ref bp);

            return bp.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
            // The array is the only field of its own, so everything after the base members is this
            // one call.
            p.PackArray(playerMailDBData);
        }

        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            BinaryUnpacker bu = new BinaryUnpacker(d);
            if (unpackID)
            {
                ID = (ProtocolID)bu.GetU32();
            }

            UnpackMembers(ref bu);

            return bu.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
            // Reads back what PackArray wrote, creating each element as a DB_MAIL_DATA.
            playerMailDBData = u.GetArray_ProtocolBase<DB_MAIL_DATA>();
        }

        public override string DefaultToString()
        {
            StringBuilder sb = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
            if (sb.Length > 0)
            {
                sb.Insert(0, '{').Append("},");
            }

            // ArrayToString produces the text that ParseArray reads back, and the field's trailing
            // comma follows it.
            sb.Append(ProtocolBase.ArrayToString(playerMailDBData)).Append(',');

            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }

        public override bool DefaultParse(ref string p)
        {
            if (string.IsNullOrEmpty(p))
            {
                return true;
            }

            // Same base-section handling as the other messages: strip the '{', parse the base,
            // then skip past the first "}," if base parsing succeeded.
            if (p[0] == '{')
            {
                string left = p.Substring(1);

                if (base.DefaultParse(ref left))
                {
                    int delim = left.IndexOf("},", StringComparison.Ordinal);
                    if (delim >= 0)
                    {
                        p = left.Substring(delim + 2);
                    }
                }
            }

            // ParseArray sets the field through out, so even a failed parse replaces the previous
            // array.
            if (!ParseArray(ref p, out playerMailDBData))
            {
                return false;
            }

            return true;
        }
    }
}
