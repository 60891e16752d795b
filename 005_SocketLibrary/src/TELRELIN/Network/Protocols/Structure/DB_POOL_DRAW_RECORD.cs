/*
 * Records one character's draw history in one group as a flat list of slot bytes, where a slot
 * that appears k times has been collected k times. The record converts to a binary layout
 * (optional ID, base members, GroupId, CharacterId, then the slot array) and to comma-separated
 * hex text. The two Load factories build a fresh instance from either form. GetSlotCollectedCount,
 * CollectSlot and ClearCollected read or replace CollectedSlots as a whole array rather than
 * editing it in place.
 */
using System;
using System.Linq;
using TELRELIN.Game.ItemSystem;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols;
using Ionic.Zlib;

namespace TELRELIN.Network.Protocols.Structure
{
    public partial class DB_POOL_DRAW_RECORD
        : ProtocolBase
    {
        public uint GroupId;
        public long CharacterId;
        /// <summary>
        /// Starts empty rather than null, so the LINQ calls below work on a new instance. A
        /// duplicate byte is a repeat collection, not an error.
        /// </summary>
        public byte[] CollectedSlots = new byte[0];

        public DB_POOL_DRAW_RECORD()
        {
            ID = ProtocolID.DB_POOL_DRAW_RECORD;
        }

        public static DB_POOL_DRAW_RECORD Load(byte[] d)
        {
            var v = new DB_POOL_DRAW_RECORD();
            v.Unpack(d);
            return v;
        }

        public static DB_POOL_DRAW_RECORD Load(string s)
        {
            var v = new DB_POOL_DRAW_RECORD();
            v.Parse(s);
            return v;
        }

        public override byte[] DefaultPack(bool packID)
        {          
            var p = new BinaryPacker();
            // When packID is true the protocol ID is written first, so the reader must call
            // DefaultUnpack with the same flag or every later field is read from the wrong
            // position.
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
            p.Pack_uint32(this.GroupId);
            p.Pack_int64(this.CharacterId);
            p.PackArray(this.CollectedSlots);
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
            // Reads in exactly the order PackMembers writes: base fields, GroupId, CharacterId,
            // then the slot array.
            base.UnpackMembers(ref u);
            this.GroupId = u.Get_uint32();
            this.CharacterId = u.Get_int64();
            this.CollectedSlots = u.GetArray_byte();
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
            sb.AppendFormat("{0:x}", this.GroupId).Append(',');
            sb.AppendFormat("{0:x}", this.CharacterId).Append(',');
            sb.Append(ProtocolBase.ArrayToString(this.CollectedSlots)).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }

        public override bool DefaultParse(ref string p)
        {
            if (string.IsNullOrEmpty(p))
            {
                return true;
            }
            // A leading brace marks text from DefaultToString with the base part wrapped as
            // {...},. The base parses from just after the brace, and p then skips past the first
            // "},". If the base parse fails, p keeps its brace.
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
            if (!ProtocolBase.ParseUInt(ref p, ref this.GroupId)) { return false; }
            if (!ProtocolBase.ParseLong(ref p, ref this.CharacterId)) { return false; }
            if (!ProtocolBase.ParseArray(ref p, out this.CollectedSlots)) { return false; }
            return true;
        }

        /// <returns>第N次的摇奖机会的N</returns>
        public int GetSlotCollectedCount(byte slot)
        {
            // Counts matches across the whole array, e.g. slots {2,5,2} give 2 for slot 2 and 0
            // for slot 7.
            return this.CollectedSlots.Count(s => s == slot);
        }

        public void CollectSlot(byte slot, uint appendCount)
        {
            // Builds a new array with appendCount copies of slot at the end, e.g. {2} with slot 5
            // and count 2 becomes {2,5,5}. A count of 0 leaves the contents unchanged.
            this.CollectedSlots = this.CollectedSlots.Concat(
                Enumerable.Repeat(slot, (int)appendCount)
            ).ToArray();
        }

        public void ClearCollected()
        {
            this.CollectedSlots = new byte[0];
        }

    }
}
