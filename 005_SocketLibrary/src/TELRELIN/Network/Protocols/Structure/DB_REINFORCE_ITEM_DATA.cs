/*
 * Carries an item's reinforcement level as a byte and its experience as a 64-bit value. The binary
 * form is an optional ID, the base members, then reinforce and EXP. The text form is lowercase hex
 * with trailing commas, and DefaultParse reads the fields back in that order.
 */
using System;
using TELRELIN.Game.ItemSystem;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols;
using Ionic.Zlib;

namespace TELRELIN.Network.Protocols.Structure
{
    public partial class DB_REINFORCE_ITEM_DATA
        : ProtocolBase
    {
        public byte reinforce;
        public Int64 EXP;

        public DB_REINFORCE_ITEM_DATA()
        {
            ID = ProtocolID.DB_REINFORCE_ITEM_DATA;
        }

        public static DB_REINFORCE_ITEM_DATA Load(byte[] d)
        {
            var v = new DB_REINFORCE_ITEM_DATA();
            v.Unpack(d);
            return v;
        }

        public static DB_REINFORCE_ITEM_DATA Load(string s)
        {
            var v = new DB_REINFORCE_ITEM_DATA();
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
            // reinforce is one byte and EXP is eight, so UnpackMembers must read them in the same
            // order and with the same sizes.
            p.Pack_byte(this.reinforce);
            p.Pack_int64(this.EXP);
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
            this.reinforce = u.Get_byte();
            this.EXP = u.Get_int64();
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
            // Hex output, e.g. reinforce 12 appears as c and EXP 4096 as 1000.
            sb.AppendFormat("{0:x}", this.reinforce).Append(',');
            sb.AppendFormat("{0:x}", this.EXP).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }

        public override bool DefaultParse(ref string p)
        {
            // Null or empty input succeeds without changing reinforce or EXP.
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
                        // Drops everything up to and including the first "}," that closes the base
                        // part, so parsing continues at reinforce.
                        p = subP.Substring(index + 2);
                    }
                }
            }
            if (!ProtocolBase.ParseByte(ref p, ref this.reinforce)) { return false; }
            if (!ProtocolBase.ParseLong(ref p, ref this.EXP)) { return false; }
            return true;
        }
    }
}
