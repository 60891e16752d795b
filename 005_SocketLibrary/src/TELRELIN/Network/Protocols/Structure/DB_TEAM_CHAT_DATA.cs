/*
 * Holds one team chat message: its id, a server timestamp, the target group, the sender's id and
 * name, the text and an icon byte. The binary form writes the base members and then these seven
 * fields in declared order. The text form writes the four ids in hex, the two strings as they are
 * and the icon in hex, each followed by a comma. DefaultParse reads them back in the same order
 * and stops at the first field that fails.
 */
using System;
using TELRELIN.Game.ItemSystem;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols;
using Ionic.Zlib;

namespace TELRELIN.Network.Protocols.Structure
{
    public partial class DB_TEAM_CHAT_DATA
        : ProtocolBase
    {
        /// <summary>
        /// unique in team chat room (GroupId), primary key for locating 
        /// assigned by C2DB_TEAM_CHAT_DATA.CREATE
        /// </summary>
        public Int64 UniqueId;
        /// <summary>
        /// assigned by C2DB_TEAM_CHAT_DATA.CREATE, However, the team members' clocks are usually different, which results in wrong msg order in chat widget!!! 
        /// </summary>
        public Int64 ServerTime;
        /// <summary>
        /// targeted group 
        /// </summary>
        public Int64 GroupId;
        /// <summary>
        /// identify a right widget to bind the msg
        /// </summary>
        public Int64 SenderId;
        public String SenderName;
        public String Content;
        /// <summary>
        /// A single byte, written with Pack_byte and shown in hex.
        /// </summary>
        public Byte Icon;
        
        public DB_TEAM_CHAT_DATA()
        {
            ID = ProtocolID.DB_TEAM_CHAT_DATA;
        }

        public static DB_TEAM_CHAT_DATA Load(byte[] d)
        {
            var v = new DB_TEAM_CHAT_DATA();
            v.Unpack(d);
            return v;
        }

        public static DB_TEAM_CHAT_DATA Load(string s)
        {
            var v = new DB_TEAM_CHAT_DATA();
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
            // This order is the binary layout. UnpackMembers and DefaultParse follow the same
            // sequence, so a new field must go at the same position in all three.
            p.Pack_int64(this.UniqueId);
            p.Pack_int64(this.ServerTime);
            p.Pack_int64(this.GroupId);
            p.Pack_int64(this.SenderId);
            p.Pack_string(this.SenderName);
            p.Pack_string(this.Content);
            p.Pack_byte(this.Icon);
        }

        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            BinaryUnpacker u = new BinaryUnpacker(d);
            if (unpackID)
            {
                this.ID = (ProtocolID)u.GetU32();
            }
            this.UnpackMembers(ref u);
            // Returns the unpacker's position after the icon byte has been read.
            return u.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
            this.UniqueId = u.Get_int64();
            this.ServerTime = u.Get_int64();
            this.GroupId = u.Get_int64();
            this.SenderId = u.Get_int64();
            this.SenderName = u.Get_string();
            this.Content = u.Get_string();
            this.Icon = u.Get_byte();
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
            sb.AppendFormat("{0:x}", this.UniqueId).Append(',');
            sb.AppendFormat("{0:x}", this.ServerTime).Append(',');
            sb.AppendFormat("{0:x}", this.GroupId).Append(',');
            sb.AppendFormat("{0:x}", this.SenderId).Append(',');
            // Strings are appended as they are, so a null name or content leaves only the comma.
            sb.Append(this.SenderName).Append(',');
            sb.Append(this.Content).Append(',');
            sb.AppendFormat("{0:x}", this.Icon).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }

        public override bool DefaultParse(ref string p)
        {
            // Null or empty text succeeds and leaves the current fields in place.
            if (string.IsNullOrEmpty(p))
            {
                return true;
            }
            // A leading brace means a wrapped base part. If the base fails to parse, p is left as
            // it was, brace included.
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
            if (!ProtocolBase.ParseLong(ref p, ref this.UniqueId)) { return false; }
            if (!ProtocolBase.ParseLong(ref p, ref this.ServerTime)) { return false; }
            if (!ProtocolBase.ParseLong(ref p, ref this.GroupId)) { return false; }
            if (!ProtocolBase.ParseLong(ref p, ref this.SenderId)) { return false; }
            if (!ProtocolBase.ParseString(ref p, ref this.SenderName)) { return false; }
            if (!ProtocolBase.ParseString(ref p, ref this.Content)) { return false; }
            if (!ProtocolBase.ParseByte(ref p, ref this.Icon)) { return false; }
            return true;
        }
    }
}
