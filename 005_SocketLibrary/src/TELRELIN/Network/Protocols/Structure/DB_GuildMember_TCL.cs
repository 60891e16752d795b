/*
 * Carries one guild membership record (member id, guild id, a role byte, a join value, an update
 * time and a nested list of guild skill records) and converts it to and from two forms.
 * PackMembers and UnpackMembers write and read a binary layout, and DefaultToString and
 * DefaultParse handle a comma-separated text form. In each pair the base class's members come
 * first and the fields follow in one shared order. The nested DB_GUILDSKILL_DATA entries go
 * through the array helpers in both forms.
 */
using System;
namespace TELRELIN.Network.Protocols.Structure
{
    public class DB_GUILDMEMBER_DATA : ProtocolBase
    {
        public DB_GUILDMEMBER_DATA()
        {
            this.ID = ProtocolID.DB_GUILDMEMBER_DATA;
            // The skill list starts as an empty array rather than null, so a freshly built record
            // already holds a list before any unpack or parse replaces it.
            this.guildSkills = new DB_GUILDSKILL_DATA[0];
        }

        /// <summary>
        /// Convenience factory that builds a new instance and runs Unpack on the given bytes; the
        /// string overload below does the same with Parse.
        /// </summary>
        public static DB_GUILDMEMBER_DATA Load(byte[] d)
        {
            DB_GUILDMEMBER_DATA ret = new DB_GUILDMEMBER_DATA();
            ret.Unpack(d);
            return ret;
        }
        public static DB_GUILDMEMBER_DATA Load(string d)
        {
            DB_GUILDMEMBER_DATA ret = new DB_GUILDMEMBER_DATA();
            ret.Parse(d);
            return ret;
        }

        public override byte[] DefaultPack(bool packID)
        {
            BinaryPacker binaryPacker = new BinaryPacker();
            // The 32-bit protocol ID is written first only when requested; the reader must pass
            // the same flag to DefaultUnpack or every later field shifts by four bytes.
            if (packID)
                binaryPacker.PackU32((uint)this.ID);
            this.PackMembers(ref binaryPacker);
            return binaryPacker.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker p)
        {
            // Base members come before this class's fields, and UnpackMembers reads them in
            // exactly this order. A new field must go in at the same position in both methods, and
            // in DefaultToString and DefaultParse too.
            base.PackMembers(ref p);
            p.Pack_int64(this.login_id);
            p.Pack_int64(this.lGuildID);
            p.Pack_byte(this.cType);
            p.Pack_int64(this.lTimeJoin);
            p.Pack_datetime(this.UpdateTime);
            p.PackArray(this.guildSkills);
        }

        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            BinaryUnpacker binaryUnpacker = new BinaryUnpacker(d);
            if (unpackID)
                this.ID = (ProtocolID)binaryUnpacker.GetU32();
            this.UnpackMembers(ref binaryUnpacker);
            // Returns the unpacker's Index after the last field, that is, how far into d reading
            // got, including the four ID bytes when unpackID is true.
            return binaryUnpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
            this.login_id = (u.Get_int64());
            this.lGuildID = (u.Get_int64());
            this.cType = (u.Get_byte());
            this.lTimeJoin = (u.Get_int64());
            this.UpdateTime = (u.Get_datetime());
            this.guildSkills = (u.GetArray_ProtocolBase<DB_GUILDSKILL_DATA>());
        }

        public override string DefaultToString()
        {
            System.Text.StringBuilder stringBuilder = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
            // Any base-class text is wrapped as {…}, giving output such as {base},ff,2a,3,… so
            // that DefaultParse can find the base part by its leading brace.
            if (stringBuilder.Length > 0)
            {
                stringBuilder.Insert(0, '{').Append("},");
            }
            // Numbers are written in hex with no prefix, so login_id 255 becomes "ff,". Every
            // field, the last one included, is followed by a comma.
            stringBuilder.AppendFormat("{0:x}", this.login_id).Append(',');
            stringBuilder.AppendFormat("{0:x}", this.lGuildID).Append(',');
            stringBuilder.AppendFormat("{0:x}", this.cType).Append(',');
            stringBuilder.AppendFormat("{0:x}", this.lTimeJoin).Append(',');
            // The time is written to the whole second, so the text form does not keep fractions of
            // a second.
            stringBuilder.AppendFormat("{0:yyyy/MM/dd HH:mm:ss}", this.UpdateTime).Append(',');
            stringBuilder.Append(ProtocolBase.ArrayToString(this.guildSkills)).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(stringBuilder);
        }

        public override bool DefaultParse(ref string p)
        {
            if (!string.IsNullOrEmpty(p))
            {
                // A leading brace marks base-class text; p advances past it only when the base
                // parse succeeds and the closing "}," is found.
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
                // Fields are read in the order DefaultToString writes them. The first failure
                // returns false, and fields already read keep their new values.
                if (!ProtocolBase.ParseLong(ref p, ref this.login_id))
                {
                    return false;
                }
                if (!ProtocolBase.ParseLong(ref p, ref this.lGuildID))
                {
                    return false;
                }
                if (!ProtocolBase.ParseByte(ref p, ref this.cType))
                {
                    return false;
                }
                if (!ProtocolBase.ParseLong(ref p, ref this.lTimeJoin))
                {
                    return false;
                }
                if (!ProtocolBase.ParseTime(ref p, ref this.UpdateTime))
                {
                    return false;
                }
                if (!ProtocolBase.ParseArray<DB_GUILDSKILL_DATA>(ref p, out this.guildSkills))
                {
                    return false;
                }
            }
            // A null or empty string counts as success and changes nothing.
            return true;
        }

        /// <summary>
        /// REGULAR through MASTER are 0 to 3; cType holds such a value as a raw byte, and this
        /// class does not convert it.
        /// </summary>
        public enum TYPE : byte
        {
            REGULAR,
            MANAGER,
            DEPUTY,
            MASTER
        }

        public long login_id;

        public long lGuildID;

        public byte cType;

        public long lTimeJoin;

        public DateTime UpdateTime;

        public DB_GUILDSKILL_DATA[] guildSkills;
    }
}
