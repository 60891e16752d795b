/*
 * Describes a tag as a one-byte id, a name and a one-byte picture value, and moves it between
 * binary and comma-separated text. Packing writes base members, id, sName and cPic in that order,
 * and unpacking reads the same order, so the name sits between the two single bytes. Text output
 * follows the same order, with the bytes in hex and the name as-is.
 */
using System;

namespace TELRELIN.Network.Protocols.Structure
{
    public class DB_NEWS_TAG_DATA
        : ProtocolBase
    {
        public byte id;
        /// <summary>
        /// Defaults to empty rather than null, so packing a new instance has a string to write.
        /// </summary>
        public string sName = string.Empty;
        public byte cPic;

        public DB_NEWS_TAG_DATA()
        {
            ID = ProtocolID.DB_NEWS_TAG_DATA;
        }

        public static DB_NEWS_TAG_DATA Load(byte[] d)
        {
            var v = new DB_NEWS_TAG_DATA();
            v.Unpack(d);
            return v;
        }

        public static DB_NEWS_TAG_DATA Load(string s)
        {
            var v = new DB_NEWS_TAG_DATA();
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
            p.Pack_byte(this.id);
            // The name is the only variable-length field here, and its placement means cPic can
            // only be read after the whole string.
            p.Pack_string(this.sName);
            p.Pack_byte(this.cPic);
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
            this.id = u.Get_byte();
            this.sName = u.Get_string();
            this.cPic = u.Get_byte();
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
            sb.AppendFormat("{0:x}", this.id).Append(',');
            // The name is appended without hex conversion or quoting, unlike the two byte fields
            // around it.
            sb.Append(this.sName).Append(',');
            // A cPic of 10 prints as 'a,'.
            sb.AppendFormat("{0:x}", this.cPic).Append(',');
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
            // Each parse step consumes its value from p, so the three calls must follow the
            // DefaultToString order: id, sName, cPic.
            if (!ProtocolBase.ParseByte(ref p, ref this.id)) { return false; }
            if (!ProtocolBase.ParseString(ref p, ref this.sName)) { return false; }
            if (!ProtocolBase.ParseByte(ref p, ref this.cPic)) { return false; }
            return true;
        }
    }
}
