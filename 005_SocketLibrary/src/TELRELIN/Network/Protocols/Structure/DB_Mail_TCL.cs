/*
 * Carries one mail message (id, kind byte, sender and receiver ids and names, sender kind, title,
 * body, a flag word and a send time) and converts it to and from a binary layout and a
 * comma-separated text form. Pack and unpack, and print and parse, must agree on the same
 * eleven-field order after the base members. Two high bits of the flag word hold the locked and
 * read state, exposed by the Locked and Read properties.
 */
using System;
namespace TELRELIN.Network.Protocols.Structure
{
    public class DB_MAIL_DATA : ProtocolBase
    {
        public DB_MAIL_DATA()
        {
            this.ID = ProtocolID.DB_MAIL_DATA;
        }

        public static DB_MAIL_DATA Load(byte[] d)
        {
            DB_MAIL_DATA ret = new DB_MAIL_DATA();
            ret.Unpack(d);
            return ret;
        }

        public static DB_MAIL_DATA Load(string d)
        {
            DB_MAIL_DATA ret = new DB_MAIL_DATA();
            ret.Parse(d);
            return ret;
        }

        public override byte[] DefaultPack(bool packID)
        {
            BinaryPacker binaryPacker = new BinaryPacker();
            // The ID prefix is written only on request, and DefaultUnpack must use the matching
            // flag.
            if (packID)
                binaryPacker.PackU32((uint)this.ID);
            this.PackMembers(ref binaryPacker);
            return binaryPacker.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
            // Numbers and strings alternate in this layout, and UnpackMembers reads the same
            // sequence; reordering either side misaligns every later field.
            p.Pack_int64(this.UniqID);
            p.Pack_byte(this.Type);
            p.Pack_string(this.SenderID);
            p.Pack_string(this.Sender);
            p.Pack_byte(this.SenderType);
            p.Pack_string(this.ReceiverID);
            p.Pack_string(this.Receiver);
            p.Pack_string(this.Title);
            p.Pack_string(this.Content);
            p.Pack_uint32(this.flag);
            p.Pack_datetime(this.SendTime);
        }

        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            BinaryUnpacker binaryUnpacker = new BinaryUnpacker(d);
            if (unpackID)
                this.ID = (ProtocolID)binaryUnpacker.GetU32();
            this.UnpackMembers(ref binaryUnpacker);
            // Returns the position after SendTime, which is the total bytes read.
            return binaryUnpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
            this.UniqID = (u.Get_int64());
            this.Type = (u.Get_byte());
            this.SenderID = (u.Get_string());
            this.Sender = (u.Get_string());
            this.SenderType = (u.Get_byte());
            this.ReceiverID = (u.Get_string());
            this.Receiver = (u.Get_string());
            this.Title = (u.Get_string());
            this.Content = (u.Get_string());
            this.flag = (u.Get_uint32());
            this.SendTime = (u.Get_datetime());
        }

        public override string DefaultToString()
        {
            System.Text.StringBuilder stringBuilder = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
            if (stringBuilder.Length > 0)
            {
                stringBuilder.Insert(0, '{').Append("},");
            }
            stringBuilder.AppendFormat("{0:x}", this.UniqID).Append(',');
            stringBuilder.AppendFormat("{0:x}", this.Type).Append(',');
            // Ids, names, title and content are appended as raw text rather than hex, and a comma
            // inside one of them appears in the output unchanged.
            stringBuilder.Append(this.SenderID).Append(',');
            stringBuilder.Append(this.Sender).Append(',');
            stringBuilder.AppendFormat("{0:x}", this.SenderType).Append(',');
            stringBuilder.Append(this.ReceiverID).Append(',');
            stringBuilder.Append(this.Receiver).Append(',');
            stringBuilder.Append(this.Title).Append(',');
            stringBuilder.Append(this.Content).Append(',');
            // The flag word prints as hex, so a locked, read mail with no other bits set shows
            // c0000000.
            stringBuilder.AppendFormat("{0:x}", this.flag).Append(',');
            // The send time keeps whole seconds only in the text form.
            stringBuilder.AppendFormat("{0:yyyy/MM/dd HH:mm:ss}", this.SendTime).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(stringBuilder);
        }

        public override bool DefaultParse(ref string p)
        {
            if (!string.IsNullOrEmpty(p))
            {
                // p advances past braced base-class text only when the base parse succeeds and
                // "}," is found.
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
                // The eleven fields are parsed in printed order. The first failure returns false,
                // and the fields before it keep their new values.
                if (!ProtocolBase.ParseLong(ref p, ref this.UniqID))
                {
                    return false;
                }
                if (!ProtocolBase.ParseByte(ref p, ref this.Type))
                {
                    return false;
                }
                if (!ProtocolBase.ParseString(ref p, ref this.SenderID))
                {
                    return false;
                }
                if (!ProtocolBase.ParseString(ref p, ref this.Sender))
                {
                    return false;
                }
                if (!ProtocolBase.ParseByte(ref p, ref this.SenderType))
                {
                    return false;
                }
                if (!ProtocolBase.ParseString(ref p, ref this.ReceiverID))
                {
                    return false;
                }
                if (!ProtocolBase.ParseString(ref p, ref this.Receiver))
                {
                    return false;
                }
                if (!ProtocolBase.ParseString(ref p, ref this.Title))
                {
                    return false;
                }
                if (!ProtocolBase.ParseString(ref p, ref this.Content))
                {
                    return false;
                }
                if (!ProtocolBase.ParseUInt(ref p, ref this.flag))
                {
                    return false;
                }
                if (!ProtocolBase.ParseTime(ref p, ref this.SendTime))
                {
                    return false;
                }
            }
            // A null or empty input returns true and changes nothing.
            return true;
        }

        public bool Locked
        {
            get
            {
                // Locked uses the top bit of flag (2147483648, that is 0x80000000).
                return Utilities.Utility.IsFlagSet(this.flag, FLAG_LOCK);
            }
            set
            {
                Utilities.Utility.SetFlag(ref this.flag, FLAG_LOCK, value);
            }
        }

        public bool Read
        {
            get
            {
                // Read uses the next bit down (1073741824, that is 0x40000000), so it is
                // independent of Locked.
                return Utilities.Utility.IsFlagSet(this.flag, FLAG_READ);
            }
            set
            {
                Utilities.Utility.SetFlag(ref this.flag, FLAG_READ, value);
            }
        }

        /// <summary>
        /// GOVERNMENT is 0 and PLAYER is 1; Type and SenderType are plain bytes, and no property
        /// here maps them to this enum.
        /// </summary>
        public enum MAIL_TYPE : byte
        {
            GOVERNMENT,
            PLAYER
        }

        private const uint FLAG_LOCK = 2147483648u;

        private const uint FLAG_READ = 1073741824u;

        public long UniqID;

        public byte Type;

        /// <summary>
        /// The string fields start empty rather than null.
        /// </summary>
        public string SenderID = string.Empty;

        public string Sender = string.Empty;

        public byte SenderType;

        public string ReceiverID = string.Empty;

        public string Receiver = string.Empty;

        public string Title = string.Empty;

        public string Content = string.Empty;

        /// <summary>
        /// The whole 32-bit flag word is packed and printed as one value, while Locked and Read
        /// edit single bits of it.
        /// </summary>
        public uint flag;

        public DateTime SendTime;
    }
}
