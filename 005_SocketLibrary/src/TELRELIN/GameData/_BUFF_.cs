/*
 * Holds one buff definition per data row: its flags, a group and level, and up to five rule slots
 * with parameters. It also builds the floating texts shown when the buff hits. Load clears two
 * static maps, then loads the rows with a key selector that takes "id" and rejects 0. Each
 * constructor run adds the buff to its group's id set and raises the group's recorded maximum
 * level. GetGroupMaxLevel, CanUpgrade and GetUpgradeBuffId use those maps or the loaded list to
 * move a buff upward within its group. JumpTexts turns each rule into texts through numbered
 * string-table entries, or gives only the name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TELRELIN.Game.ItemSystem;
using TELRELIN.Game.BuffSystem;

namespace TELRELIN.GameData
{
    public sealed class _BUFF_ : _GAME_SETTING_<_BUFF_>
    {
        /// <summary>
        /// Chooses how JumpTexts builds its result: Rules formats texts from each rule slot, while
        /// NameOnly yields just pName.
        /// </summary>
        public enum HitDisplay : byte
        {
            Rules,
            NameOnly,
        }

        /// <summary>
        /// Casts the raw duplicate_handle byte to BuffDuplicateHandle with no range check, so any
        /// stored byte value passes through.
        /// </summary>
        public BuffDuplicateHandle DuplicateHandle
        {
            get{ return (BuffDuplicateHandle)_DuplicateHandle; }
        }

        #region DataSource

        public string pName = GetString("name");
        public HitDisplay Display = (HitDisplay)GetByte("hit_display");

        public string pSprite = GetString("sprite");
        public uint uGroup = GetUInt("group");
        public byte cLevel = GetByte("level");
        public uint uEffect = GetUInt("effect");
        /// <summary>
        /// 4 is passed to GetByte as the default for this column.
        /// </summary>
        public byte _DuplicateHandle = GetByte("duplicate_handle", 4);
        public bool bAttack = (GetByte("attack") != 0);
        public bool bHitDiscard = (GetByte("hit_discard") != 0);
        public bool bDeadKeep = (GetByte("dead_keep") != 0);
        public bool bMoveDiscard = (GetByte("move_discard") != 0);
        public bool bCastDiscard = (GetByte("cast_discard") != 0);
        public bool bMapDiscard = (GetByte("map_discard") != 0);
        public bool EquipDiscard = (GetByte("weapon_discard") != 0);
        public bool bJobDiscard = (GetByte("job_discard") != 0);

        /// <summary>
        /// Five rule slots, each paired with row i of a 5x3 Params grid read from the param{0}_{1}
        /// columns; GetJumpTextsInRule indexes both with the same slot number.
        /// </summary>
        public BuffRuleArguments RuleArgs = new BuffRuleArguments {
            Rules = new[] {
                (BuffRuleArguments.Rule)GetByte("rule1"),
                (BuffRuleArguments.Rule)GetByte("rule2"),
                (BuffRuleArguments.Rule)GetByte("rule3"),
                (BuffRuleArguments.Rule)GetByte("rule4"),
                (BuffRuleArguments.Rule)GetByte("rule5"),
            },
            Params = GetMultipleAttributeToIntArray2D("param{0}_{1}", 5, 3),
        };

        public string pComment = GetString("comment");

        #endregion

        /// <summary>
        /// Buffs with group 0 stay out of both static maps. A grouped buff with level 0 joins the
        /// group's id set but does not affect the group's maximum level.
        /// </summary>
        public _BUFF_() {
            if (uGroup > 0)
            {
                if (cLevel > 0)
                {
                    byte maxLevel;
                    // TryGetValue leaves maxLevel at 0 for an unseen group, so the first positive
                    // level is always stored; for example, levels 2, then 5, then 3 in one group
                    // leave 5.
                    GroupMaxLevel.TryGetValue(uGroup, out maxLevel);
                    if (cLevel > maxLevel)
                        GroupMaxLevel[uGroup] = cLevel;
                }

                HashSet<uint> ids;
                if (!GroupIds.TryGetValue(uGroup, out ids)) GroupIds.Add(uGroup, ids = new HashSet<uint>());
                ids.Add(id);
            }
        }

        /// <summary>
        /// The constructors only ever add to these maps, so clearing them first keeps groups and
        /// ids from earlier data out of a reload.
        /// </summary>
        public static void Load(List<Dictionary<string, string>> Data_list) {
            GroupMaxLevel.Clear();
            GroupIds.Clear();

            // The selector reads id with default 0 and returns false when it is 0.
            Load(Data_list, (out uint key) => (key = GetUInt("id", 0)) != 0);
        }

        #region 组最大级别

        /// <summary>
        /// Highest cLevel seen per group, filled by the constructor and cleared by Load.
        /// </summary>
        private static readonly IDictionary<uint, byte> GroupMaxLevel = new Dictionary<uint, byte>(); 

        /// <summary>
        /// Returns 0 for group 0 or for a group with no positive level recorded.
        /// </summary>
        public byte GetGroupMaxLevel()
        {
            if (uGroup == 0) return 0;
            byte value;
            GroupMaxLevel.TryGetValue(uGroup, out value);
            return value;
        }

        public bool CanUpgrade
        {
            // True only for a leveled, grouped buff below its group's top level; with levels 1 to
            // 3 in a group, level 3 gives false.
            get { return cLevel > 0 && uGroup > 0 && cLevel < GetGroupMaxLevel(); }
        }

        #endregion

        public string[] JumpTexts
        {
            get
            {
                // NameOnly ignores the rules entirely.
                if (Display == HitDisplay.NameOnly) return new []{pName};

                var list = new List<string>();

                for (int ruleIndex = 0; ruleIndex < RuleArgs.Rules.Length; ruleIndex++)
                {
                    // Null or empty strings from a rule are dropped, so a rule with a missing
                    // template adds nothing.
                    list.AddRange(GetJumpTextsInRule(ruleIndex).Where(s => !string.IsNullOrEmpty(s)));
                }

                return list.ToArray();
            }
        }

        #region 简易Buff组
        /// <summary>
        /// Every buff id per nonzero group, filled by the constructor and cleared by Load.
        /// </summary>
        private static readonly IDictionary<uint, HashSet<uint>> GroupIds = new Dictionary<uint, HashSet<uint>>();

        public static bool GroupContainsId(uint group, uint id)
        {
            HashSet<uint> idss;
            // A group or id of 0 always answers false, which matches the constructor never
            // recording group 0.
            return group > 0 && id > 0 && GroupIds.TryGetValue(group, out idss) && idss.Contains(id);
        }

        public static IEnumerable<uint> GetGroupIds(uint group)
        {
            HashSet<uint> ids;

            if (group <= 0 || !GroupIds.TryGetValue(group, out ids))
                return Enumerable.Empty<uint>();

            // ToArray hands back a copy, so callers cannot change the stored set.
            return ids.ToArray();
        }

        public class GroupComparer : IComparer<_BUFF_>
        {
            /// <summary>
            /// Orders by uGroup only, so buffs in the same group compare equal whatever their
            /// level.
            /// </summary>
            public int Compare(_BUFF_ x, _BUFF_ y) { return x.uGroup.CompareTo(y.uGroup); }
        }

        #endregion

        /// <summary>
        /// Finds the highest-level buff in the same group whose level lies between the base level
        /// and the base level plus upgradeTick. For example, base level 2 with tick 3 gives target
        /// 5; if the group has levels 2, 3, 4 and 7, it returns the level-4 id. An unknown,
        /// ungrouped or level-0 base id returns baseBuffId, and so does a negative tick, because no
        /// level then falls in the range.
        /// </summary>
        public static uint GetUpgradeBuffId(uint baseBuffId, int upgradeTick)
        {
            var buffData = GetData(baseBuffId);
            if (buffData == null || buffData.uGroup == 0 || buffData.cLevel == 0) return baseBuffId;
            var targetLevel =  buffData.cLevel + upgradeTick;
            var buff = GetDataList()
                .Where(b => b.uGroup == buffData.uGroup)
                .Where(b => b.cLevel >= buffData.cLevel && b.cLevel <= targetLevel)
                .OrderBy(b => b.cLevel)
                .LastOrDefault();
            if (buff == null) return baseBuffId;
            return buff.id;
        }

        /// <summary>
        /// Builds the texts for one rule slot. String 2000+rule is the format template, and strings
        /// 1990 to 1994 supply change, upper, lower, seedWord and fireWord. Rule NONE, a missing
        /// template, or a rule the switch does not handle gives an empty array.
        /// </summary>
        private string[] GetJumpTextsInRule(int ruleIndex)
        {
            var rule = RuleArgs.Rules[ruleIndex];
            if (rule == BuffRuleArguments.Rule.NONE) return new string[0];

            Func<uint, string> S = _STRING_.GetStringOrDefeult;

            var jumpText = S(2000 + (uint)rule);
            if (string.IsNullOrEmpty(jumpText)) return new string[0];

            var change = S(1990);
            var upper = S(1991);
            var lower = S(1992);
            var seedWord = S(1993);
            var fireWord = S(1994);

            var Param1 = RuleArgs.Params[ruleIndex, 0];
            var Param2 = RuleArgs.Params[ruleIndex, 1];
            var Param3 = RuleArgs.Params[ruleIndex, 2];

            // Maps a value's sign to a word: a negative value gives lower, a positive value gives
            // upper, and zero gives change.
            Func<int, string> P = value => value < 0 ? lower : (value > 0 ? upper : change);

            var list = new List<string>();
            switch (rule)
            {
                case BuffRuleArguments.Rule.CONTINUE:
                    {// 持续Buff(周期表) 值:1 类型:byte
                        list.Add(jumpText);
                    }
                    break;
                case BuffRuleArguments.Rule.EQUIP_ATTACK:
                case BuffRuleArguments.Rule.EQUIP_MAGIC_ATTACK:
                case BuffRuleArguments.Rule.EQUIP_DEFEND:
                    {// 攻防装备倍率    值:n% 类型:short
                        list.Add(string.Format(jumpText, P(Param1)));
                    }
                    break;
                case BuffRuleArguments.Rule.ADD_ATTACK:
                case BuffRuleArguments.Rule.ADD_DEFEND:
                case BuffRuleArguments.Rule.ADD_MAGIC_ATTACK:
                case BuffRuleArguments.Rule.ADD_MAGIC_DEFEND:
                case BuffRuleArguments.Rule.ADD_HIT:
                case BuffRuleArguments.Rule.ADD_DODGE:
                case BuffRuleArguments.Rule.ADD_MOVE:
                    {// 数量1        值:n,m 类型:short,rate
                        // A negative value in either parameter wins over a positive one: Param1 =
                        // 5 with Param2 = -10 gives lower.
                        list.Add(string.Format(jumpText, Param1 < 0 || Param2 < 0 ? lower : (Param1 > 0 || Param2 > 0 ? upper : change)));
                    }
                    break;
                case BuffRuleArguments.Rule.ADD_ATTACK_SPEED:
                case BuffRuleArguments.Rule.ADD_CRITICAL:
                    {// 几率         值:n% 类型:short
                        // Only Param2 chooses the word here; Param1 is ignored.
                        list.Add(string.Format(jumpText, Param2 < 0 ? lower : (Param2 > 0 ? upper : change)));
                    }
                    break;
                case BuffRuleArguments.Rule.ELEMENT:
                    {// 增加种子和属性
                        // Produces up to two texts: one with seedWord for a nonzero Param2 and one
                        // with fireWord for a nonzero Param3. Both name the element from string
                        // 1900+Param1.
                        if (Param2 != 0)
                            list.Add(string.Format(jumpText, S((uint)(1900 + Param1)), seedWord, P(Param2)));

                        if (Param3 != 0)
                            list.Add(string.Format(jumpText, S((uint)(1900 + Param1)), fireWord, P(Param3)));
                    }
                    break;
                case BuffRuleArguments.Rule.BLEED:    // 持续失血         
                case BuffRuleArguments.Rule.DIZZY:   // 眩晕         
                case BuffRuleArguments.Rule.PARALYSIS:   // 麻痹             
                case BuffRuleArguments.Rule.FREEZE:      // 冰冻              
                case BuffRuleArguments.Rule.STONE:       // 石化              
                case BuffRuleArguments.Rule.POISON:      // 毒
                case BuffRuleArguments.Rule.AMBUSH:      // 潜伏     
                case BuffRuleArguments.Rule.Burns:       // 灼烧       类型:byte
                    {
                        list.Add(jumpText);
                    }
                    break;
                case BuffRuleArguments.Rule.MP_COST_CHANGE:
                    {// 施法MP消耗   值:n 类型:short
                        // The sign mapping is reversed from the other rules here: a negative
                        // parameter yields upper and a positive one yields lower.
                        list.Add(string.Format(jumpText, Param1 < 0 || Param2 < 0 ? upper : (Param1 > 0 || Param2 > 0 ? lower : change)));
                    }
                    break;
                case BuffRuleArguments.Rule.ELEMENT_DAMAGE_CHANGE:
                    {// 伤害改变      属性   + -
                        // The element name comes from 1900+Param3 here, not from Param1 as in
                        // ELEMENT.
                        list.Add(string.Format(jumpText, S((uint)(1900 + Param3)), (Param1 < 0 || Param2 < 0 ? lower : (Param1 > 0 || Param2 > 0 ? upper : change))));
                    }
                    break;
                case BuffRuleArguments.Rule.SKILL_DAMAGE_CHANGE:
                    {// 技能伤害改变 值:n% 类型:short
                        list.Add(string.Format(jumpText, P(Param1)));
                    }
                    break;
                case BuffRuleArguments.Rule.ITEM_HP_RECOVER_BOOST:
                    {// 物品HP恢复增幅 值:n 类型:short
                        // Uses the same reversed sign mapping as MP_COST_CHANGE.
                        list.Add(string.Format(jumpText, Param1 < 0 || Param2 < 0 ? upper : (Param1 > 0 || Param2 > 0 ? lower : change)));
                    }
                    break;
                case BuffRuleArguments.Rule.RACE_DAMAGE:         // 种族伤害     非
                case BuffRuleArguments.Rule.ADD_MAX_HP:          // 增加最大HP   非
                case BuffRuleArguments.Rule.ADD_MAX_MP:          // 增加最大MP   非
                case BuffRuleArguments.Rule.ADD_STR_VIT_INT:     // 增加属性力量 非
                case BuffRuleArguments.Rule.ADD_FAI_DEX_AGI:     // 增加敏捷     非
                case BuffRuleArguments.Rule.ADD_SELL:            // 技能价格     非
                case BuffRuleArguments.Rule.CONSOCIATE:          // 沉默         非
                case BuffRuleArguments.Rule.REVENGE:             // 反击         非
                case BuffRuleArguments.Rule.CAST_JUMP:           // 施法浮动     非
                case BuffRuleArguments.Rule.REDUCE:              // 减轻伤害     非
                case BuffRuleArguments.Rule.REBOUND:             // 反射伤害     非
                case BuffRuleArguments.Rule.HIT_AND_CAST:        // 攻击特效     非
                case BuffRuleArguments.Rule.COND_HP:             // 条件HP施法   非
                case BuffRuleArguments.Rule.COND_PROB:           // 条件几率施法 非
                case BuffRuleArguments.Rule.OCP_REGAN:           // 职业回复     非
                case BuffRuleArguments.Rule.AUTO_CAST:           // 被击施法     非
                case BuffRuleArguments.Rule.ANIMATION_CHANGE:    // 级别 动作编号 非
                case BuffRuleArguments.Rule.MP_DRAIN:            // 消耗MP       非   
                case BuffRuleArguments.Rule.HPToMP:              // HP大于%n时降低MP 非
                case BuffRuleArguments.Rule.MAGICL_LIMIT:        // 魔法免疫     非
                case BuffRuleArguments.Rule.KILL_HP_CHANGE:      // 击杀改变生命或魔法   非
                case BuffRuleArguments.Rule.ATTACK_HP_CHANGE:    // 被击改变生命或魔法   非
                // None of these rules adds a jump text.
                case BuffRuleArguments.Rule.ATTACK_AND_CAST:     // 攻击并施法  值:skill_id  几率 发射几率
                    break;
            }

            return list.ToArray();
        }
    }
}
