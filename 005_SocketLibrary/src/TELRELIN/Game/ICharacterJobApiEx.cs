/*
 * Builds two five-slot skill hotkey rows, one for each of the two equipment sets, from the magic
 * groups the character's current job has unlocked. A LINQ query turns the job's buff entries into
 * current magic level settings. Each magic is then sorted into damage or support lists for each
 * set, depending on whether that set's bag weapon and shield meet its weapon limit. After
 * duplicates are removed and support groups that are also damage groups are dropped, damage groups
 * fill the slots first and support groups fill the rest. Unfilled slots, and every slot of a set
 * without a weapon, get id 0.
 */
using System.Linq;
using System.Collections.Generic;

using TELRELIN.GameData;
using TELRELIN.Network.Protocols.Structure;

namespace TELRELIN.Game
{
    public static class ICharacterJobApiEx
    {
        /// <summary>
        /// 自动标记技能到快捷菜单中。
        /// 
        /// 遍历职业技能表中的所有技能配置。处理每个技能配置时对每一技能组，
        /// 若可以解锁且满足武器限制（如果有），则按伤害组和辅助组聚类，
        /// 将同一组内的多个职业技能仅使用职业lv高的那一个。
        /// </summary>
        public static void AutomaticSetJobSkill(this ICharacter character, DB_EQPSET_DATA currentSet, out DB_HOTKEY_DATA[] outSet1Hotkeys, out DB_HOTKEY_DATA[] outSet2Hotkeys)
        {
            var groupSkillDamage1 = new List<uint>();
            var groupSkillDamage2 = new List<uint>();
            var groupSkillOther1  = new List<uint>();
            var groupSkillOther2  = new List<uint>();
            var set1Hotkeys = new DB_HOTKEY_DATA[5];
            var set2Hotkeys = new DB_HOTKEY_DATA[5];

            ItemManagerBase items = character.ItemsBase;
            // GetBagItemByUniqueID yields null when the id is unknown or the item sits in the box,
            // so a set with no bag weapon ends up with an all-empty hotkey row.
            var weapon1 = items.GetBagItemByUniqueID(currentSet.GetEquipAtSetSlot(0, EquipSlot.WEAPON));
            var weapon2 = items.GetBagItemByUniqueID(currentSet.GetEquipAtSetSlot(1, EquipSlot.WEAPON));
            var shield1 = items.GetBagItemByUniqueID(currentSet.GetEquipAtSetSlot(0, EquipSlot.SHIELD));
            var shield2 = items.GetBagItemByUniqueID(currentSet.GetEquipAtSetSlot(1, EquipSlot.SHIELD));

            // Entries are taken highest required job level first, so groups unlocked at higher job
            // levels are collected earlier. Each group id becomes the character's current magic
            // level setting, and groups with no setting are dropped.
            foreach (var magic in _GAME_SETTING_<uint,_JOB_BUFF_>.GetDataList()
                .Where(x => x.CondJob == character.JobsBase.CurrentType)
                .Where(x => x.CondJobLv <= character.JobsBase.CurrentJobLevel)
                .Where(x => x.RuleArgs.UnlockMagicGroupIDs.Any())
                .OrderByDescending(x => x.CondJobLv)
                .SelectMany(x => x.RuleArgs.UnlockMagicGroupIDs)
                .Select(character.MagicsBase.GetCurrentMagicLevelSetting)
                .Where(x => null != x))
            {
                // A magic is added once per rule, so a group with both a damage rule and another
                // rule lands in both kinds of list.
                foreach (var state in magic.Rule)
                {
                    List<uint> groupSkill1;
                    List<uint> groupSkill2;
                    if (state == MagicRule.DAMAGE) //这是伤害技能
                    {
                        groupSkill1 = groupSkillDamage1;
                        groupSkill2 = groupSkillDamage2;
                    }
                    else //辅助技能
                    {
                        groupSkill1 = groupSkillOther1;
                        groupSkill2 = groupSkillOther2;
                    }

                    string errorText; //这个参数没有地方接收啊
                    // A group joins a set's list when that set's weapon and shield pass the
                    // magic's limit, or when the magic has no weapon limit.
                    if(magic.CheckLimitWeaponMatch(weapon1, shield1, out errorText) || magic.WeaponLimit == ItemSystem.ItemType.None)
                        groupSkill1.Add(magic.uGroup);

                    if (magic.CheckLimitWeaponMatch(weapon2, shield2, out errorText) || magic.WeaponLimit == ItemSystem.ItemType.None)
                        groupSkill2.Add(magic.uGroup);
                }
            }

            // 去掉重复和排除伤害技能
            groupSkillDamage1 = groupSkillDamage1.Distinct().ToList();
            // Distinct keeps each group's first occurrence, so the higher-job-level-first order
            // from the query survives.
            groupSkillDamage2 = groupSkillDamage2.Distinct().ToList();
            groupSkillOther1 = groupSkillOther1.Distinct().Except(groupSkillDamage1).ToList();
            groupSkillOther2 = groupSkillOther2.Distinct().Except(groupSkillDamage2).ToList();

            // 准备快捷键
            int idx1 = 0, idx2 = 0;

            for (byte i = 0; i < set1Hotkeys.Length; i++)
            {
                var hotKey = new DB_HOTKEY_DATA {
                    Type = DB_HOTKEY_DATA.HOTKEY_TYPE.SKILL, cIndex = i
                };

                // ElementAtOrDefault returns 0 past the end of a list, so 0 means no group. Damage
                // groups fill slots by their own position, then support groups follow in order
                // through idx1. For example, damage [11, 12] and support [21] give slots 11, 12,
                // 21, 0, 0.
                if (weapon1 != null && groupSkillDamage1.ElementAtOrDefault(i) != 0)
                {
                    hotKey.lId = groupSkillDamage1[i];
                    set1Hotkeys[i] = hotKey;
                }
                else if (weapon1 != null && groupSkillOther1.ElementAtOrDefault(idx1) != 0)
                {
                    hotKey.lId = groupSkillOther1[idx1];
                    set1Hotkeys[i] = hotKey;
                    ++idx1;
                }
                else
                {
                    hotKey.lId = 0;
                    set1Hotkeys[i] = hotKey;
                }

                hotKey = new DB_HOTKEY_DATA {
                    Type = DB_HOTKEY_DATA.HOTKEY_TYPE.SKILL, cIndex = i
                };

                // Row 2 is filled the same way from the second set's lists, using its own support
                // cursor idx2.
                if (weapon2 != null && groupSkillDamage2.ElementAtOrDefault(i) != 0)
                {
                    hotKey.lId = groupSkillDamage2[i];
                    set2Hotkeys[i] = hotKey;
                }
                else if (weapon2 != null && groupSkillOther2.ElementAtOrDefault(idx2) != 0)
                {
                    hotKey.lId = groupSkillOther2[idx2];
                    set2Hotkeys[i] = hotKey;
                    ++idx2;
                }
                else
                {
                    hotKey.lId = 0;
                    set2Hotkeys[i] = hotKey;
                }
            }

            outSet1Hotkeys = set1Hotkeys;
            outSet2Hotkeys = set2Hotkeys;
        }
    }
}
