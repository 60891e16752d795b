/*
 * Holds one friend record: a numeric ID, two string IDs, a name, a level byte, a login time and a
 * type byte. It converts to and from a binary packet and a comma-separated text form. Load makes
 * the instance and fills it through the base Unpack or Parse. DefaultPack and DefaultUnpack wrap
 * PackMembers and UnpackMembers with an optional 32-bit protocol ID. Both forms keep the
 * declaration order, so each writer and its reader must change together.
 */
using System;
using System.Text;

namespace TELRELIN.Network.Protocols.Structure
{
    //查看朋友数据
    [Protocol("查看朋友数据")]
    public class DB_CHECKFRIEND_DATA : ProtocolBase
    {
        [Variable(0)]
        public long UniqID;

        [Variable(1)]
        public string InviteID = string.Empty;

        [Variable(2)]
        public string InviteeID = string.Empty;

        [Variable(3)]
        public string InviteName = string.Empty;

        [Variable(4)]
        public byte InviteLevel;

        /// <summary>
        /// With no initializer this starts as default(DateTime), which is the same value as
        /// DateTime.MinValue.
        /// </summary>
        [Variable(5)]
        public DateTime InviteLoginTime;

        [Variable(6)]
        public byte Type;

        public DB_CHECKFRIEND_DATA()
        {
            ID = ProtocolID.DB_CHECKFRIEND_DATA;
        }

        public static DB_CHECKFRIEND_DATA Load(byte[] d)
        {
            DB_CHECKFRIEND_DATA protocol = new DB_CHECKFRIEND_DATA();
            protocol.Unpack(d);
            return protocol;
        }

        public static DB_CHECKFRIEND_DATA Load(string s)
        {
            DB_CHECKFRIEND_DATA protocol = new DB_CHECKFRIEND_DATA();
            protocol.Parse(s);
            return protocol;
        }

        public override byte[] DefaultPack(bool packID)
        {
            BinaryPacker p = new BinaryPacker();
            if (packID) p.PackU32((uint)ID);
            PackMembers(ref p);
            return p.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
            // The binary order is UniqID, InviteID, InviteeID, InviteName, InviteLevel,
            // InviteLoginTime, Type.
            p.Pack_int64(UniqID);
            p.Pack_string(InviteID);
            p.Pack_string(InviteeID);
            p.Pack_string(InviteName);
            p.Pack_byte(InviteLevel);
            p.Pack_datetime(InviteLoginTime);
            p.Pack_byte(Type);
        }

        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            BinaryUnpacker p = new BinaryUnpacker(d);
            if (unpackID) ID = (ProtocolID)p.GetU32();
            UnpackMembers(ref p);
            return p.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
            UniqID = u.Get_int64();
            InviteID = u.Get_string();
            InviteeID = u.Get_string();
            InviteName = u.Get_string();
            InviteLevel = u.Get_byte();
            InviteLoginTime = u.Get_datetime();
            Type = u.Get_byte();
        }
        public override string DefaultToString()
        {
            StringBuilder sb = ProtocolStringBuilderCache.Acquire(128);
            sb.Append(base.DefaultToString());
            if (sb.Length > 0) sb.Insert(0, '{').Append("},");
            sb.AppendFormat("{0:x}", UniqID).Append(',');
            sb.Append(InviteID).Append(',');
            sb.Append(InviteeID).Append(',');
            sb.Append(InviteName).Append(',');
            sb.AppendFormat("{0:x}", InviteLevel).Append(',');
            // The login time is written only to the second, so a text round trip loses any
            // fraction of a second.
            sb.AppendFormat("{0:yyyy/MM/dd HH:mm:ss}", InviteLoginTime).Append(',');
            sb.AppendFormat("{0:x}", Type).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }
        public override bool DefaultParse(ref string p)
        {
            // Empty or null text is accepted, and all fields stay unchanged.
            if (string.IsNullOrEmpty(p)) return true;
            if (p[0] == '{')
            {
                string ip = p.Substring(1);
                if (base.DefaultParse(ref ip))
                {
                    int idx = ip.IndexOf("},", StringComparison.Ordinal);
                    if (idx >= 0) p = ip.Substring(idx + 2);
                }
            }
            // Each step consumes one comma-separated value. The first failure returns false and
            // leaves the later fields as they were.
            if (!ParseLong(ref p, ref UniqID)) return false;
            if (!ParseString(ref p, ref InviteID)) return false;
            if (!ParseString(ref p, ref InviteeID)) return false;
            if (!ParseString(ref p, ref InviteName)) return false;
            if (!ParseByte(ref p, ref InviteLevel)) return false;
            if (!ParseTime(ref p, ref InviteLoginTime)) return false;
            if (!ParseByte(ref p, ref Type)) return false;
            return true;
        }
    }
}
