/*
 * Extends an item's reinforcement record with a break-through level and a buff tick. It packs,
 * unpacks, prints and parses those two values after the base members. A static Load builds the
 * record from a DB_ITEM_DATA by parsing the item's pCustom text. The helper methods compare the
 * stored levels against limits taken from the item's static data and buff settings to tell whether
 * each one is at its cap.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace TELRELIN.Network.Protocols.Structure
{
    using GameData;
    public class DB_EQUIP_ITEM_DATA : DB_REINFORCE_ITEM_DATA
    {
        public DB_EQUIP_ITEM_DATA() { ID = ProtocolID.DB_EQUIP_ITEM_DATA; }
		public new static DB_EQUIP_ITEM_DATA Load(byte[] d) { DB_EQUIP_ITEM_DATA p = new DB_EQUIP_ITEM_DATA(); p.Unpack( d ); return p; }
		public new static DB_EQUIP_ITEM_DATA Load(string s) { DB_EQUIP_ITEM_DATA p = new DB_EQUIP_ITEM_DATA(); p.Parse( s ); return p; }

		public override byte[] DefaultPack(bool packID)
		{
			BinaryPacker p = new BinaryPacker();
			if (packID) { p.PackU32((uint)ID); }
			PackMembers(ref p);
			return p.GetBuffer();
		}
		public override void PackMembers(ref BinaryPacker p)
		{
            base.PackMembers(ref p);
            p.Pack_byte(BreakThru);
            p.Pack_int32(BuffTick);
		}

		public override int DefaultUnpack(byte[] d, bool unpackID)
		{
			BinaryUnpacker p = new BinaryUnpacker(d);
			if (unpackID) { ID = (ProtocolID)p.GetU32(); }
			UnpackMembers(ref p);
			return p.Index;
		}
		public override void UnpackMembers(ref BinaryUnpacker u)
		{
            base.UnpackMembers(ref u);
            BreakThru = u.Get_byte();
            BuffTick = u.Get_int32();
		}
		public override string DefaultToString()
		{
			StringBuilder sb = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
			if (sb.Length > 0) { sb.Insert(0, '{').Append("},"); }
            sb.AppendFormat("{0:x}", BreakThru).Append(',');
            sb.AppendFormat("{0:x}", BuffTick).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
		}
		public override bool DefaultParse(ref string p)
		{
			if (string.IsNullOrEmpty(p)) { return true; }
			if (p[0] == '{')
			{
				string s = p.Substring(1);
				if (base.DefaultParse(ref s))
				{
					int e = s.IndexOf("},", StringComparison.Ordinal);
					if (e >= 0)
					{
						p = s.Substring(e + 2);
					}
				}
			}
            if (!ParseByte(ref p, ref BreakThru)) { return false; }
            if (!ParseInt(ref p, ref BuffTick)) { return false; }

			return true;
		}
public byte BreakThru;
public int BuffTick;

        /// <summary>
        /// Returns null for items that have no ItemData or are not equipment. An empty pCustom or a
        /// failed parse resets reinforce, EXP and BreakThru to 0.
        /// </summary>
        public static new DB_EQUIP_ITEM_DATA Load(DB_ITEM_DATA item)
        {
            if (item.ItemData == null || !_ITEM_EquipExpansion.IsEquipment(item.ItemData))
                return null;
            DB_EQUIP_ITEM_DATA res = new DB_EQUIP_ITEM_DATA();
            res.ItemUnique = item.UniqID;
            if (item.pCustom == "" || !res.Parse(item.pCustom))
            {
                res.reinforce = 0;
                res.EXP = 0;
                res.BreakThru = 0;
            }
            return res;
        }

        /// <summary>
        /// Hides the base member with new, so code reading through a DB_REINFORCE_ITEM_DATA
        /// reference sees the base value, not this one. Only Load sets it.
        /// </summary>
        public new long ItemUnique { get; private set; }
        public byte CalcMaxReinforceLevel(DB_ITEM_DATA item)
        {
            return item.ItemData.GetMaxReinforceLevel(BreakThru);
        }
        public bool IsReinforceMax(DB_ITEM_DATA item)
        {
            // Counts as maxed one level below the computed cap. With a cap of 10, reinforce 9
            // already counts as max, and a cap of 0 makes any reinforce count.
            return (reinforce >= CalcMaxReinforceLevel(item) - 1);
        }
        public bool IsBreakMax(DB_ITEM_DATA item)
        {
            byte Lmt = item.ItemData.GetBreakLimit();
            // A break limit of 0 counts as already maxed. With a limit of 3, BreakThru 2 is the
            // last level.
            return Lmt == 0 || (BreakThru >= Lmt - 1);
        }
        public int CalcBuffTickLimit(DB_ITEM_DATA item)
        {
            // Resolves each in-rank base buff id to its settings, drops ids with no entry, and
            // takes the highest group max level. The result is 0 when no id resolves.
            return DB_ITEM_DATAEquipExpansion.GetAllInRankBaseBuffs(item)
                .Select(id => _GAME_SETTING_<uint, _BUFF_>.GetData(id))
                .Where(b => b != null)
                .Select(b => b.GetGroupMaxLevel())
                .OrderByDescending(lv => lv)
                .FirstOrDefault();
        }
        public bool IsBuffTickMax(DB_ITEM_DATA item)
        {
            // Uses the same one-below rule as IsReinforceMax. A limit of 0 makes any BuffTick of
            // -1 or more count as max.
            return (BuffTick >= CalcBuffTickLimit(item) - 1);
        }
        public IEnumerable<uint> GetAllBuffs(DB_ITEM_DATA item)
        {
            // Passes the stored BuffTick to the item's own GetAllBuffs.
            return item.GetAllBuffs(BuffTick);
        }
    }
}
