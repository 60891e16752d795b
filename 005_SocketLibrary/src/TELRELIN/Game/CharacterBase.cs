/*
 * Gathers character-side helpers: a daily award counter, a lazy query that follows an equip set
 * through items, equipment data and buffs to the magic group ids they unlock, and the formula that
 * builds a player's attribute block. CalcPlayerCapability runs in fixed stages: level growth, then
 * flat buff and equipment bonuses, then per-thousand rate scaling, then bounds. Each stage reads
 * the results of the one before it. The class keeps no state of its own.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TELRELIN.GameData;

using TELRELIN.Game.RewardSystem;
using TELRELIN.Network.Protocols.Structure;
using TELRELIN.Utilities;

namespace TELRELIN.Game
{
	public static class CharacterBase
	{
        public const long MONEY_MAX = 999999999;

        public static int GetAwardCount(AwardFinType awardType, IDictionary<AwardFinType, DB_AWARD_RECORD> awards)
        {
            DB_AWARD_RECORD record;
            if (!awards.TryGetValue(awardType, out record)) { return 0; }
            // UpdateTime is read as ticks, and the record counts only if its date equals today's
            // date. A count of 3 stored yesterday therefore reads as 0, with no reset write
            // needed.
            if (new DateTime(record.UpdateTime).Date != DateTime.Today) { return 0; }
            return record.Count;
        }

        public static IEnumerable<uint> GetEquipUnlockMagicGroupIds(this ICharacter character, byte equipSetId, byte set)
        {
            var eqpset = character.EquipManager.GetEqpset(equipSetId);
            if (eqpset == null) { return Enumerable.Empty<UInt32>(); }
            // The item lookups and every later step are deferred until the caller enumerates the
            // result, so it reflects item state at that moment.
            var items = eqpset.GetEquipsInSet(set).Select(id => character.ItemsBase.GetItemByUniqueID(id));
            // Ids with no item, items with no equipment data and buff ids with no buff setting are
            // each dropped; duplicate group ids from different buffs are kept.
            return items
                .Where(i => i != null)
                .Select(i => new { item = i, equip = DB_EQUIP_ITEM_DATA.Load(i) })
                .Where(x => x.equip != null)
                .SelectMany(x => x.equip.GetAllBuffs(x.item))
                .Select(b => _GAME_SETTING_<UInt32, _BUFF_>.GetData(b))
                .Where(i => i != null)
                .SelectMany(bs => bs.RuleArgs.UnlockMagicGroupIDs);
        }

        public static _ATTRIB_ CalcPlayerCapability(Int32 level, _JOB_ job, _ATTRIB_ buffAttr, _ATTRIB_ equipAttr)
        {
            if (buffAttr == null) { buffAttr = new _ATTRIB_(); }
            if (equipAttr == null) { equipAttr = new _ATTRIB_(); }
            _ATTRIB_ totalAttr = buffAttr + equipAttr;

            _JOB_ baseJob = _JOB_.CharacterBasic;
            _JOB_ stateJob = _JOB_.StateWeight;
            _ATTRIB_ attr = new _ATTRIB_();
            // Multiplying before dividing by 100 keeps precision until the last step: base 100,
            // job rate 20 and weight 50 at level 10 give 100 + 20*50*10/100 = 200.
            attr[_ATTRIB_.Index.MAX_HP] = (baseJob.HpGrowRate100 + (job.HpGrowRate100 * stateJob.HpGrowRate100 * level / 100));
            attr[_ATTRIB_.Index.MAX_MP] = (baseJob.MpGrowRate100 + (job.MpGrowRate100 * stateJob.MpGrowRate100 * level / 100));
            attr[_ATTRIB_.Index.ATTACK] = (baseJob.AtkGrowRate100 + (job.AtkGrowRate100 * stateJob.AtkGrowRate100 * level / 100));
            attr[_ATTRIB_.Index.DEFEND] = (baseJob.DefGrowRate100 + (job.DefGrowRate100 * stateJob.DefGrowRate100 * level / 100));
            attr[_ATTRIB_.Index.MAGIC_ATTACK] = (baseJob.MatkGrowRate100 + (job.MatkGrowRate100 * stateJob.MatkGrowRate100 * level / 100));
            attr[_ATTRIB_.Index.MAGIC_DEFEND] = (baseJob.MdefGrowRate100 + (job.MdefGrowRate100 * stateJob.MdefGrowRate100 * level / 100));
            attr[_ATTRIB_.Index.HIT] = (baseJob.HitGrowRate100 + (job.HitGrowRate100 * stateJob.HitGrowRate100 * level / 100));
            attr[_ATTRIB_.Index.DODGE] = (baseJob.DodgGrowRate100 + (job.DodgGrowRate100 * stateJob.DodgGrowRate100 * level / 100));
            attr[_ATTRIB_.Index.CRITICAL] = 10;
            attr[_ATTRIB_.Index.MOVE_SPEED] = 60;
            attr[_ATTRIB_.Index.ATTACK_SPEED] = 1;
            attr[_ATTRIB_.Index.CHARGE_SPEED] = 1;
            attr[_ATTRIB_.Index.HP_RECOVER] = 30;
            attr[_ATTRIB_.Index.MP_RECOVER] = 15;
            // Flat bonuses are added before rate scaling, so a rate bonus also scales the buff and
            // equipment flat values.
            attr += totalAttr;
            // Rates are per thousand: 230 max HP with a rate of 150 becomes 230*1150/1000 = 264
            // after truncation. A rate of -1000 or lower drives the stat to zero or below.
            attr[_ATTRIB_.Index.MAX_HP] = attr[_ATTRIB_.Index.MAX_HP] * (1000 + attr[_ATTRIB_.Index.MAX_HP_RATE]) / 1000;
            attr[_ATTRIB_.Index.MAX_MP] = attr[_ATTRIB_.Index.MAX_MP] * (1000 + attr[_ATTRIB_.Index.MAX_MP_RATE]) / 1000;
            attr[_ATTRIB_.Index.ATTACK] = attr[_ATTRIB_.Index.ATTACK] * (1000 + attr[_ATTRIB_.Index.ATTACK_RATE]) / 1000;
            attr[_ATTRIB_.Index.DEFEND] = attr[_ATTRIB_.Index.DEFEND] * (1000 + attr[_ATTRIB_.Index.DEFEND_RATE]) / 1000;
            attr[_ATTRIB_.Index.MAGIC_ATTACK] = attr[_ATTRIB_.Index.MAGIC_ATTACK] * (1000 + attr[_ATTRIB_.Index.MAGIC_ATTACK_RATE]) / 1000;
            attr[_ATTRIB_.Index.MAGIC_DEFEND] = attr[_ATTRIB_.Index.MAGIC_DEFEND] * (1000 + attr[_ATTRIB_.Index.MAGIC_DEFEND_RATE]) / 1000;
            attr[_ATTRIB_.Index.HIT] = attr[_ATTRIB_.Index.HIT] * (1000 + attr[_ATTRIB_.Index.HIT_RATE]) / 1000;
            attr[_ATTRIB_.Index.DODGE] = attr[_ATTRIB_.Index.DODGE] * (1000 + attr[_ATTRIB_.Index.DODGE_RATE]) / 1000;
            attr[_ATTRIB_.Index.CRITICAL] = attr[_ATTRIB_.Index.CRITICAL] * (1000 + attr[_ATTRIB_.Index.CRITICAL_RATE]) / 1000;
            attr[_ATTRIB_.Index.MOVE_SPEED] = attr[_ATTRIB_.Index.MOVE_SPEED] * (1000 + attr[_ATTRIB_.Index.MOVE_SPEED_RATE]) / 1000;
            // Bounds run after scaling: max HP keeps a floor of 1 while the others floor at 0,
            // move speed is capped at 199, and attack speed stays within 1 to 150.
            attr[_ATTRIB_.Index.MAX_HP] = attr[_ATTRIB_.Index.MAX_HP].Clamp(1, Int32.MaxValue);
            attr[_ATTRIB_.Index.MAX_MP] = attr[_ATTRIB_.Index.MAX_MP].Clamp(0, Int32.MaxValue);
            attr[_ATTRIB_.Index.ATTACK] = attr[_ATTRIB_.Index.ATTACK].Clamp(0, Int32.MaxValue);
            attr[_ATTRIB_.Index.DEFEND] = attr[_ATTRIB_.Index.DEFEND].Clamp(0, Int32.MaxValue);
            attr[_ATTRIB_.Index.MAGIC_ATTACK] = attr[_ATTRIB_.Index.MAGIC_ATTACK].Clamp(0, Int32.MaxValue);
            attr[_ATTRIB_.Index.MAGIC_DEFEND] = attr[_ATTRIB_.Index.MAGIC_DEFEND].Clamp(0, Int32.MaxValue);
            attr[_ATTRIB_.Index.HIT] = attr[_ATTRIB_.Index.HIT].Clamp(0, Int32.MaxValue);
            attr[_ATTRIB_.Index.DODGE] = attr[_ATTRIB_.Index.DODGE].Clamp(0, Int32.MaxValue);
            attr[_ATTRIB_.Index.CRITICAL] = attr[_ATTRIB_.Index.CRITICAL].Clamp(0, Int32.MaxValue);
            attr[_ATTRIB_.Index.MOVE_SPEED] = attr[_ATTRIB_.Index.MOVE_SPEED].Clamp(0, 199);
            // Attack speed, charge speed and both recovery values have no rate step above, so only
            // flat bonuses change them.
            attr[_ATTRIB_.Index.ATTACK_SPEED] = attr[_ATTRIB_.Index.ATTACK_SPEED].Clamp(1, 150);
            attr[_ATTRIB_.Index.CHARGE_SPEED] = attr[_ATTRIB_.Index.CHARGE_SPEED].Clamp(1, Int32.MaxValue);
            // This must follow the max HP and MP bounds, because recovery is capped by the bounded
            // maximum; for example, 30 recovery against max HP 20 becomes 20.
            attr[_ATTRIB_.Index.HP_RECOVER] = attr[_ATTRIB_.Index.HP_RECOVER].Clamp(0, attr[_ATTRIB_.Index.MAX_HP]);
            attr[_ATTRIB_.Index.MP_RECOVER] = attr[_ATTRIB_.Index.MP_RECOVER].Clamp(0, attr[_ATTRIB_.Index.MAX_MP]);

            return attr;
        }

        public static string ParseAccountToLinkAuthId(string account)
        {
            // Only an exact, case-sensitive leading "amg_" is removed: "amg_abc" gives "abc",
            // while "AMG_abc" is returned unchanged; a null account throws here.
            if (account.StartsWith("amg_", StringComparison.Ordinal))
                return account.Substring(4);
            else
                return account;
        }
	}
}
