/*
 * Describes skill rows and builds static lookups while the rows load. Each constructor registers
 * its row in a sorted table keyed by group shifted left 8 bits plus level, and records guild skill
 * groups by id range. Load clears both structures before reloading. Level lookup, whole-group
 * listing, guild skill level fallback and the per-weapon normal attack lists all read that table.
 * Instance methods check range against the shoot vector and check whether equipped items meet the
 * weapon limit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TELRELIN.Game.ItemSystem;
using TELRELIN.Game.MagicSystem;
using TELRELIN.Network.Protocols.Structure;
using TELRELIN.Utilities;

namespace TELRELIN.GameData
{
    public sealed class _MAGIC_ : _GAME_SETTING_<_MAGIC_>
    {
        #region 靜態

        /// <summary>
        /// Every MagicRule value except NONE and ForceHit, built once into an array.
        /// </summary>
        public static readonly IEnumerable<MagicRule> AllRules = (from r in Enum.GetValues(typeof(MagicRule)).OfType<MagicRule>()
                                                                  where r != MagicRule.NONE && r != MagicRule.ForceHit
                                                                  select r).ToArray();

        public const uint MAX_JOB_MAGIC_GROUP = 1000;
        public const uint FixedMagicGroup_AutoBattle = 301;

        // 技能升級費用
        public static readonly long[] UpgradeLVcostMoney = new long[]
        {
            0,
            2000,
            3000,
            4000,
            5000,
            6000,
            7000,
            8000,
            9000,
            10000,
        };

        static readonly SortedList<uint, _MAGIC_> g_MagicGroups = new SortedList<uint, _MAGIC_>();

        public static List<uint> g_GuildSkillGroups = new List<uint>();

        static List<_MAGIC_> NormalAttackDagger, NormalAttackSword, NormalAttackEpee, NormalAttackBow, NormalAttackBook, NormalAttackStick, NormalAttackStaff, NormalAttackDual, NormalAttackGun, NormalAttackBoxing;

        #endregion

        /// <summary>
        /// 是否為技能石技能
        /// </summary>
        public bool IsGuildSkill { get; private set; }

        // 名稱
        public string pName = GetString("name");
        // 圖檔
        public string pAtlas = GetString("atlas");
        // 圖面
        public string pSprite = GetString("sprite");

        // 技能群組、等級、前置技能、職業等級需求
        public uint uGroup = GetUInt("group");
        public byte cLevel = GetByte("level");
        public uint[] uPreSkill = GetUIntArray("pre_skill");
        public byte cClassLevelNeed = GetByte("class_level_need");
        public ItemType WeaponLimit = (ItemType)GetByte("weapon_limit");

        // 攻擊術（一般攻擊判定用）, 是否有攻擊
        public bool bNormal = GetByte("normal") != 0;
        public bool bAttack = GetByte("attack") != 0;
        // 魔法技能（玩家技能面板顯示）、被動技能、補助技能
        public bool bMagical = GetByte("magical") != 0;

        // 消耗MP、OCP點數、金錢、道具，自費BUFF點數
        public int nCostMP = GetInt("cost_mp");
        public int nCostOCP = GetInt("cost_ocp");
        public int nCostMoney = GetInt("cost_money");
        public uint uCostItem = GetUInt("cost_item");
        public int nCostBuff = GetInt("cost_buff");
        // 額外獲得OCP
        public int nAddOCP = GetInt("add_ocp");

        // 攻擊特效
        public uint uEffect = GetUInt("effect");
        // 蓄力特效
        public uint uChargeEffect = GetUInt("charge_effect");
        // 蓄力時間
        public int nChargeTime = GetInt("charge_time");
        // 冷卻時間
        public int nCD = GetInt("cd");
        // 魔法施放不中斷
        public bool Uninterrupted = GetByte("uninterrupted") != 0;

        // 施術者停留秒數
        public int nStunAttacker = GetInt("stun_attacker");
        // 被施術者停留秒數
        public int nStunDefender = GetInt("stun_defender");

        // 描述
        public MagicTarget target = (MagicTarget)GetByte("target"); // 攻擊目標
        public Vector shoot = new Vector(GetFloat("shoot_x"), GetFloat("shoot_z")); // 射程
        public MagicShootModel shootModel = (MagicShootModel)GetByte("shoot_model"); // 射程模式

        public bool IgnoreRangeAfterCharge = GetByte("ignore_shoot_after_charge") != 0; // 是否需忽略蓄力後的距離（若要則以設定的射程為主）

        // 攻擊命中率
        public int nHit = GetInt("hit"); // 攻擊命中率（負數則為施法命中）

        // 技能效果(4)
        public MagicRule[] Rule =
        {
            (MagicRule)GetByte("rule1"),
            (MagicRule)GetByte("rule2"),
            (MagicRule)GetByte("rule3"),
            (MagicRule)GetByte("rule4")
        };
        /// <summary>
        /// Four rows of three values, matching the four Rule slots in count.
        /// </summary>
        public int[,] nParam = GetMultipleAttributeToIntArray2D("param{0}_{1}", 4, 3);

        public string pComment = GetString("comment");

        public string GetTestAtlas()
        {
            return "Data/icon3/icon3";
        }

        public string GetTestSprite()
        {
            if (!string.IsNullOrEmpty(pSprite))
            {
                // Pads the name to five characters with leading zeros, so "123" becomes "00123".
                // Longer names are returned unchanged.
                return pSprite.PadLeft(5, '0');
            }
            // An empty or null sprite falls back to a fixed sprite name.
            return "55032";
        }

        public static IEnumerable<_MAGIC_> GetNormalAttack(ItemType weaponType)
        {
            // Each weapon type maps to its own cache field and a fixed skill group. Any other
            // type, including None, gives an empty sequence.
            switch (weaponType)
            {
                case ItemType.Dagger:
                    return EnsureWeaponNormalAttackMagics(ref NormalAttackDagger, 60001);
                case ItemType.Sword:
                    return EnsureWeaponNormalAttackMagics(ref NormalAttackSword, 60002);
                case ItemType.Epee:
                    return EnsureWeaponNormalAttackMagics(ref NormalAttackEpee, 60004);
                case ItemType.Bow:
                    return EnsureWeaponNormalAttackMagics(ref NormalAttackBow, 60006);
                case ItemType.Book:
                    return EnsureWeaponNormalAttackMagics(ref NormalAttackBook, 60008);
                case ItemType.Stick:
                    return EnsureWeaponNormalAttackMagics(ref NormalAttackStick, 60005);
                case ItemType.Staff:
                    return EnsureWeaponNormalAttackMagics(ref NormalAttackStaff, 60007);
                case ItemType.Dual:
                    return EnsureWeaponNormalAttackMagics(ref NormalAttackDual, 60003);
                case ItemType.Gun:
                    return EnsureWeaponNormalAttackMagics(ref NormalAttackGun, 60009);
                case ItemType.Boxing:
                    return EnsureWeaponNormalAttackMagics(ref NormalAttackBoxing, 60010);
                default:
                    return Enumerable.Empty<_MAGIC_>();
            }
        }

        public static List<_MAGIC_> EnsureWeaponNormalAttackMagics(ref List<_MAGIC_> weaponAttackMagicsRef, uint settingGroup)
        {
            // The group is listed again when the cache is null or its first entry no longer passes
            // Verification.Available. Otherwise the cached list is returned as is.
            if (weaponAttackMagicsRef == null || !Verification.Available(weaponAttackMagicsRef[0]))
                weaponAttackMagicsRef = ListGroup(settingGroup);

            return weaponAttackMagicsRef;
        }

        /// <summary>
        /// 是否為魔法有效射程
        /// </summary>
        /// <param name="local">施術者位置</param>
        /// <param name="pos">受術者位置</param>
        /// <param name="targetObjRange">受術者本身的外徑</param>
        /// <returns></returns>
        public bool IsInEffectiveRange(Vector local, Vector pos, float targetObjRange)
        {
            // A shoot vector with neither axis positive means there is no range limit, so every
            // target counts as in range.
            if (shoot.x <= 0 && shoot.z <= 0) return true;

            switch (shootModel)
            {
                // 方形
                case MagicShootModel.Square:
                    return Vector.PointInSquare(local, shoot, targetObjRange, pos);
                // 圓形
                case MagicShootModel.Circle:
                    return Vector.PointInCircle(local, shoot, targetObjRange, pos);
                default:
                    // A shoot model other than Square or Circle never counts as in range.
                    return false;
            }
        }

        /// <summary>
        /// 是否符合裝備直接條件
        /// </summary>
        /// <param name="weapon">主手武器</param>
        /// <param name="shield">副手盾牌</param>
        /// <param name="missTypeName">裝備缺少的武器類型名稱</param>
        /// <returns></returns>
        public bool CheckLimitWeaponMatch(DB_ITEM_DATA weapon, DB_ITEM_DATA shield, out string missTypeName)
        {
            missTypeName = "";
            // With no limit set, any equipment passes and missTypeName stays empty.
            if (WeaponLimit != ItemType.None)
            {
                switch (WeaponLimit)
                {
                    // A Shield limit is checked against the off-hand item, and a weapon limit
                    // against the main-hand item. When the item is missing or of the wrong type,
                    // the required type's name is returned through missTypeName.
                    case ItemType.Shield:
                        if (shield != null && shield.ItemType == WeaponLimit)
                            return true;

                        missTypeName = _ITEM_.GetTypeName(WeaponLimit);
                        return false;

                    case ItemType.Dagger:
                    case ItemType.Sword:
                    case ItemType.Epee:
                    case ItemType.Bow:
                    case ItemType.Book:
                    case ItemType.Stick:
                    case ItemType.Staff:
                    case ItemType.Dual:
                    case ItemType.Gun:
                    case ItemType.Boxing:
                        if (weapon != null && weapon.ItemType == WeaponLimit)
                            return true;

                        missTypeName = _ITEM_.GetTypeName(WeaponLimit);
                        return false;

                    default:
                        // Limit types other than Shield and the listed weapons always fail and
                        // report a general message from the string table.
                        missTypeName = _STRING_.GetString(264);
                        return false;
                }
            }
            return true;
        }

        private _MAGIC_()
        {
            // Field initializers have run, so uGroup and cLevel hold this row's values. Rows with
            // group or level 0 stay out of the table. The key is group << 8 | level, so group 12
            // at level 3 gives 3075. A repeated group-level pair makes SortedList.Add throw.
            if (uGroup > 0 && cLevel > 0)
                g_MagicGroups.Add((uGroup << 8) | cLevel, this);

            // Ids from 40000 to 49999 mark guild skills, and each such group is added to the list
            // only once.
            IsGuildSkill = 40000 <= id && id <= 49999;
            if (IsGuildSkill && !g_GuildSkillGroups.Contains(uGroup))
                g_GuildSkillGroups.Add(uGroup);
        }

        public static _MAGIC_ GetGuildSkill(uint group, DB_GUILD_DATA dbgd)
        {
            // Starts at the guild's skill level and steps down one level after each miss.
            byte lv = dbgd.GetGuildSkillLevel();

            _MAGIC_ mic;
            do
            {
                mic = _MAGIC_.GetMagicGroupLevel(group, lv);
                if (lv > 0) lv--;
            } while (mic == null && 0 < lv);

            return mic;
        }

        public static _MAGIC_ GetMagicGroupLevel(uint group, byte level)
        {
            _MAGIC_ mic;
            // Because level is a byte, key + level equals the group << 8 | level key built in the
            // constructor.
            uint key = group << 8;
            g_MagicGroups.TryGetValue(key + level, out mic);
            return mic;
        }

        public static List<_MAGIC_> ListGroup(uint group)
        {
            uint key = group << 8;
            // The key range from group << 8 through group << 8 | 0xFF covers levels 0 to 255 of a
            // single group.
            return g_MagicGroups.RangeValue(key, key | 0xFF);
        }

        public static void Load(List<Dictionary<string, string>> Data_list)
        {
            if (Data_list == null) return;

            // Both registries are cleared first because the constructors add to them during
            // loading, and the sorted table throws on a repeated key.
            g_GuildSkillGroups.Clear();
            g_MagicGroups.Clear();

            _GAME_SETTING_<_MAGIC_>.Load(Data_list);
        }
    }
}
