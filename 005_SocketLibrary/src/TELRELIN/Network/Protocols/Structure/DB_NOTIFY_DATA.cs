/*
 * Declares a record type with no fields of its own beyond what ProtocolBase holds. Its binary form
 * is at most the protocol ID plus the base members, and its text form is only the wrapped base
 * text.
 */
using System;

namespace TELRELIN.Network.Protocols.Structure
{
    public class DB_NOTIFY_DATA
        : ProtocolBase
    {
        public DB_NOTIFY_DATA()
        {
            ID = ProtocolID.DB_NOTIFY_DATA;
        }

        public static DB_NOTIFY_DATA Load(byte[] d)
        {
            var v = new DB_NOTIFY_DATA();
            v.Unpack(d);
            return v;
        }

        public static DB_NOTIFY_DATA Load(string s)
        {
            var v = new DB_NOTIFY_DATA();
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
            // Nothing is added after the base members, so the packed size equals the base's.
            base.PackMembers(ref p);
        }

        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            BinaryUnpacker u = new BinaryUnpacker(d);
            if (unpackID)
            {
                this.ID = (ProtocolID)u.GetU32();
            }
            this.UnpackMembers(ref u);
            // The returned index counts the ID, when read, plus whatever the base read.
            return u.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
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
            // With empty base text this returns an empty string, since no values of this class
            // follow the braces.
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
                        // Any text left after '},' is kept in p. Since there are no fields to
                        // read, the method returns true whatever remains.
                        p = subP.Substring(index + 2);
                    }
                }
            }
            return true;
        }
    }
}
