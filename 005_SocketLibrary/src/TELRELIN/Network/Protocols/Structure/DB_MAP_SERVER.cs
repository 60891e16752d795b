/*
 * Carries a map server's numeric id and a byte array, converting it to and from a binary form and
 * a comma-separated text form. Load builds an instance from either form. DefaultPack writes the
 * optional protocol ID and then PackMembers, and DefaultUnpack reads the same layout back through
 * UnpackMembers. Both member methods must therefore keep one field order: base members,
 * MapServerID, then cSubset.
 */
using System;

namespace TELRELIN.Network.Protocols.Structure
{
    public class DB_MAP_SERVER
        : ProtocolBase
    {
        public uint MapServerID;
        /// <summary>
        /// Starts empty rather than null, so a fresh instance can be packed and printed at once.
        /// </summary>
        public byte[] cSubset = new byte[0];

        public DB_MAP_SERVER()
        {
            ID = ProtocolID.DB_MAP_SERVER;
        }

        public static DB_MAP_SERVER Load(byte[] d)
        {
            var v = new DB_MAP_SERVER();
            v.Unpack(d);
            return v;
        }

        public static DB_MAP_SERVER Load(string s)
        {
            var v = new DB_MAP_SERVER();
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
            p.Pack_uint32(this.MapServerID);
            p.PackArray(this.cSubset);
        }

        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            BinaryUnpacker u = new BinaryUnpacker(d);
            if (unpackID)
            {
                this.ID = (ProtocolID)u.GetU32();
            }
            this.UnpackMembers(ref u);
            // The returned index tells a caller how many bytes this record used.
            return u.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
            this.MapServerID = u.Get_uint32();
            this.cSubset = u.GetArray_byte();
        }

        public override string DefaultToString()
        {
            var sb = ProtocolStringBuilderCache.Acquire(128);
            sb.Append(base.DefaultToString());
            if (sb.Length > 0)
            {
                // Base text is wrapped as '{...},' only when it is non-empty, and DefaultParse
                // looks for that leading brace.
                sb.Insert(0, '{');
                sb.Append("},");
            }
            // Written in lowercase hex: 255 becomes 'ff,'.
            sb.AppendFormat("{0:x}", this.MapServerID).Append(',');
            sb.Append(ProtocolBase.ArrayToString(this.cSubset)).Append(',');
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
                    // p advances past the first '},' left after the base parse; if that parse
                    // fails or no '},' remains, p is unchanged.
                    var index = subP.IndexOf("},", StringComparison.Ordinal);
                    if (index >= 0)
                    {
                        p = subP.Substring(index + 2);
                    }
                }
            }
            if (!ProtocolBase.ParseUInt(ref p, ref this.MapServerID)) { return false; }
            if (!ProtocolBase.ParseArray(ref p, out this.cSubset)) { return false; }
            return true;
        }
    }
}
