/*
 * Reports one server's status: a set id, IPv4 address text, a port, a default name, and current
 * and maximum online counts. The binary form writes the base members and then these six fields in
 * order, with the two strings going through Pack_string and Get_string. The text form writes
 * numbers in hex and strings as they are, each followed by a comma. DefaultParse expects that same
 * order.
 */
using System;
using TELRELIN.Game.ItemSystem;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols;
using Ionic.Zlib;

namespace TELRELIN.Network.Protocols.Structure
{
    public partial class DB_SERVER_STATUS
        : ProtocolBase
    {
        public Byte cSetID;
        /// <summary>
        /// The address is kept as text, not as a numeric value.
        /// </summary>
        public String sIPv4;
        /// <summary>
        /// Unsigned 16-bit, so it covers the full port range from 0 to 65535.
        /// </summary>
        public UInt16 wC2APort;
        public String sDefaultName;
        public UInt32 Online;
        public UInt32 OnlineLimit;

        public DB_SERVER_STATUS()
        {
            ID = ProtocolID.DB_SERVER_STATUS;
        }

        public static DB_SERVER_STATUS Load(byte[] d)
        {
            var v = new DB_SERVER_STATUS();
            v.Unpack(d);
            return v;
        }

        public static DB_SERVER_STATUS Load(string s)
        {
            var v = new DB_SERVER_STATUS();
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
            p.Pack_byte(this.cSetID);
            p.Pack_string(this.sIPv4);
            p.Pack_uint16(this.wC2APort);
            p.Pack_string(this.sDefaultName);
            p.Pack_uint32(this.Online);
            p.Pack_uint32(this.OnlineLimit);
        }

        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            BinaryUnpacker u = new BinaryUnpacker(d);
            if (unpackID)
            {
                this.ID = (ProtocolID)u.GetU32();
            }
            this.UnpackMembers(ref u);
            // Returns the unpacker's position after OnlineLimit has been read.
            return u.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
            this.cSetID = u.Get_byte();
            this.sIPv4 = u.Get_string();
            this.wC2APort = u.Get_uint16();
            this.sDefaultName = u.Get_string();
            this.Online = u.Get_uint32();
            this.OnlineLimit = u.Get_uint32();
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
            sb.AppendFormat("{0:x}", this.cSetID).Append(',');
            // Strings are appended without quoting or escaping. A null string appends nothing, so
            // only its trailing comma appears.
            sb.Append(this.sIPv4).Append(',');
            // The port is shown in hex, e.g. 8080 appears as 1f90.
            sb.AppendFormat("{0:x}", this.wC2APort).Append(',');
            sb.Append(this.sDefaultName).Append(',');
            sb.AppendFormat("{0:x}", this.Online).Append(',');
            sb.AppendFormat("{0:x}", this.OnlineLimit).Append(',');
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
            // Parsing stops at the first field that fails and returns false. Fields read before it
            // keep their new values.
            if (!ProtocolBase.ParseByte(ref p, ref this.cSetID)) { return false; }
            if (!ProtocolBase.ParseString(ref p, ref this.sIPv4)) { return false; }
            if (!ProtocolBase.ParseUShort(ref p, ref this.wC2APort)) { return false; }
            if (!ProtocolBase.ParseString(ref p, ref this.sDefaultName)) { return false; }
            if (!ProtocolBase.ParseUInt(ref p, ref this.Online)) { return false; }
            if (!ProtocolBase.ParseUInt(ref p, ref this.OnlineLimit)) { return false; }
            return true;
        }
    }
}
