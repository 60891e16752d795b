/*
 * Turns element affinities into combat damage numbers, and holds per-state stat rows read from
 * attrib.xml. ElementExtends reads the Element values once when the type loads and answers
 * membership checks against that cache. HurtFrom classifies a defender/attacker pair as Weak,
 * Guard or None. AttackDamageRate turns that class, plus a special Light/Dark case, into a
 * percentage of a base damage using integer arithmetic. AttribSetting is a flat record of XML
 * attributes keyed by id, with one damage/resist pair for each element slot 0 to 6, and a row
 * whose id is 0 reports itself invalid.
 */
namespace TELRELIN.Game.AttribSystem
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Serialization;
    using TELRELIN.Settings;
    using TELRELIN.Settings.Serialization;

    /// <summary>
    /// 属性扩展
    /// </summary>
    public static class ElementExtends
    {
        /// <summary>
        /// 属性数量
        /// </summary>
        public const byte Length = 7;

        /// <summary>
        /// Static field initializers run in textual order, so this field must stay above
        /// _AllElements, and _AllElements above _NormalizeElements; reordering them would make a
        /// later initializer read null.
        /// </summary>
        private static readonly Type Type = typeof(Element);

        /// <summary>
        /// Snapshot of every declared Element value, None included. ToArray runs the query once, so
        /// later enumerations reuse the cached values instead of calling Enum.GetValues again.
        /// </summary>
        private static readonly IEnumerable<Element> _AllElements =
            Enum.GetValues(Type).OfType<Element>().ToArray();

        /// <summary>
        /// Same values in the same order as the snapshot above, with only Element.None removed.
        /// </summary>
        private static readonly Element[] _NormalizeElements =
            _AllElements.Where((e) => e != Element.None).ToArray();

        /// <summary>
        /// 所有属性
        /// </summary>
        public static IEnumerable<Element> AllElements
        {
            get { return _AllElements; }
        }

        /// <summary>
        /// 所有属性,除None
        /// </summary>
        public static IEnumerable<Element> NormalizeElements
        {
            get { return _NormalizeElements; }
        }

        /// <summary>
        /// 判断是否有效属性
        /// </summary>
        /// <param name="element">属性值</param>
        /// <returns>有效返回true</returns>
        public static bool IsAvailable(this Element element)
        {
            // Linear scan of the cached values: a number cast to Element that no member declares
            // returns false, while Element.None returns true.
            return _AllElements.Contains(element);
        }

        /// <summary>
        /// 判断是否标准属性,除None
        /// </summary>
        /// <param name="element">属性值</param>
        /// <returns>有效返回true</returns>
        public static bool IsNormalize(this Element element)
        {
            // Works like IsAvailable but scans the list without None, so Element.None returns
            // false here.
            return _NormalizeElements.Contains(element);
        }

        /// <summary>
        /// 防御者受到攻击者属性的影响.
        /// </summary>
        /// <param name="defender">防御者属性.</param>
        /// <param name="attacker">攻击者属性.</param>
        /// <returns>受到的影响.</returns>
        public static ElementRelation HurtFrom(this Element defender, Element attacker)
        {
            // Weak pairs form the cycle Earth beats Water, Water beats Fire, Fire beats Air, Air
            // beats Earth, and Light and Dark each beat the other; no two conditions match the
            // same pair, so their order does not change the result.
            if (attacker == Element.Earth && defender == Element.Water)
                return ElementRelation.Weak;

            if (attacker == Element.Water && defender == Element.Fire)
                return ElementRelation.Weak;

            if (attacker == Element.Fire && defender == Element.Air)
                return ElementRelation.Weak;

            if (attacker == Element.Air && defender == Element.Earth)
                return ElementRelation.Weak;

            if (attacker == Element.Light && defender == Element.Dark)
                return ElementRelation.Weak;

            if (attacker == Element.Dark && defender == Element.Light)
                return ElementRelation.Weak;

            // Each Guard pair is the reverse of one Weak pair in the four-element cycle: Air
            // hitting Earth is Weak, so Earth hitting Air is Guard. Light and Dark have no Guard
            // case.
            if (attacker == Element.Earth && defender == Element.Air)
                return ElementRelation.Guard;

            if (attacker == Element.Air && defender == Element.Fire)
                return ElementRelation.Guard;

            if (attacker == Element.Fire && defender == Element.Water)
                return ElementRelation.Guard;

            if (attacker == Element.Water && defender == Element.Earth)
                return ElementRelation.Guard;

            // Same-element pairs, any pair involving None, and every combination not listed above
            // fall through to None.
            return ElementRelation.None;
        }

        /// <summary>
        /// 攻击伤害受属性影响。
        /// </summary>
        /// <param name="attacker">攻击者属性.</param>
        /// <param name="defender">防御者属性.</param>
        /// <param name="damage">基础伤害.</param>
        /// <returns>修正后的伤害.</returns>
        public static int AttackDamageRate(this Element attacker, Element defender, int damage)
        {
            // 光暗互克
            if (attacker == Element.Light && defender == Element.Dark)
                return damage * 130 / 100;

            // Light/Dark pairs return 130 percent here before the switch is reached, so the 170
            // percent Weak rate that HurtFrom would give them never applies; for example, damage
            // 100 becomes 130.
            if (attacker == Element.Dark && defender == Element.Light)
                return damage * 130 / 100;

            // HurtFrom is called on the defender with the attacker as its argument, matching its
            // defender-first signature, so the roles are not swapped.
            switch (defender.HurtFrom(attacker))
            {
                case ElementRelation.Weak:
                    // Multiplication comes before integer division, which truncates toward zero:
                    // damage 15 gives 15*170/100 = 2550/100 = 25.
                    return damage * 170 / 100;
                case ElementRelation.Guard:
                    // Damage 15 gives 1050/100 = 10, and damage 1 gives 70/100 = 0.
                    return damage * 70 / 100;
                default:
                    // A None relation, which covers same-element and None pairs, leaves the damage
                    // unchanged.
                    return damage;
            }
        }
    }

    /// <summary>
    /// 状态设定。
    /// </summary>
    [XmlSettingFile("attrib.xml")]
    public sealed class AttribSetting : IndexableSetting<uint, AttribSetting>
    {
        /// <summary>
        /// 状态Id
        /// </summary>
        [XmlAttribute]
        public uint id;

        /// <summary>
        /// 最大生命
        /// </summary>
        [XmlAttribute]
        public int max_hp;

        /// <summary>
        /// 最大魔力值
        /// </summary>
        [XmlAttribute]
        public int max_mp;

        /// <summary>
        /// 物理攻击
        /// </summary>
        [XmlAttribute]
        public int attack;

        /// <summary>
        /// 物理攻击范围
        /// </summary>
        [XmlAttribute]
        public int attack_range;

        /// <summary>
        /// 物理防御
        /// </summary>
        [XmlAttribute]
        public int defend;

        /// <summary>
        /// 魔法攻击
        /// </summary>
        [XmlAttribute]
        public int magic_attack;

        /// <summary>
        /// 魔法攻击范围
        /// </summary>
        [XmlAttribute]
        public int magic_attack_range;

        /// <summary>
        /// 魔法防御
        /// </summary>
        [XmlAttribute]
        public int magic_defend;

        /// <summary>
        /// 命中
        /// </summary>
        [XmlAttribute]
        public int hit;

        /// <summary>
        /// 回避
        /// </summary>
        [XmlAttribute]
        public int dodge;

        /// <summary>
        /// 暴击
        /// </summary>
        [XmlAttribute]
        public int critical;

        /// <summary>
        /// 移动速度
        /// </summary>
        [XmlAttribute]
        public int move_speed;

        /// <summary>
        /// 攻击速度
        /// </summary>
        [XmlAttribute]
        public int attack_speed;

        /// <summary>
        /// 充能速度
        /// </summary>
        [XmlAttribute]
        public int charge_speed;

        /// <summary>
        /// 生命恢复
        /// </summary>
        [XmlAttribute]
        public int hp_recover;

        /// <summary>
        /// 魔力恢复
        /// </summary>
        [XmlAttribute]
        public int mp_recover;

        /// <summary>
        /// 状态耐性
        /// </summary>
        [XmlAttribute]
        public int resist_debuff;

        /// <summary>
        /// 硬直耐性
        /// </summary>
        [XmlAttribute]
        public int resist_stun;

        /// <summary>
        /// 击退耐性
        /// </summary>
        [XmlAttribute]
        public int resist_bump;

        /// <summary>
        /// 地属性(攻击效果)
        /// </summary>
        [XmlAttribute]
        public int element_damage0;

        /// <summary>
        /// 地属性抗性(防御效果)
        /// </summary>
        [XmlAttribute]
        public int element_resist0;

        /// <summary>
        /// 水属性(攻击效果)
        /// </summary>
        [XmlAttribute]
        public int element_damage1;

        /// <summary>
        /// 水属性抗性(防御效果)
        /// </summary>
        [XmlAttribute]
        public int element_resist1;

        /// <summary>
        /// 火属性(攻击效果)
        /// </summary>
        [XmlAttribute]
        public int element_damage2;

        /// <summary>
        /// 火属性抗性(防御效果)
        /// </summary>
        [XmlAttribute]
        public int element_resist2;

        /// <summary>
        /// 风属性(攻击效果)
        /// </summary>
        [XmlAttribute]
        public int element_damage3;

        /// <summary>
        /// 风属性抗性(防御效果)
        /// </summary>
        [XmlAttribute]
        public int element_resist3;

        /// <summary>
        /// 光属性(攻击效果)
        /// </summary>
        [XmlAttribute]
        public int element_damage4;

        /// <summary>
        /// 光属性抗性(防御效果)
        /// </summary>
        [XmlAttribute]
        public int element_resist4;

        /// <summary>
        /// 暗属性(攻击效果)
        /// </summary>
        [XmlAttribute]
        public int element_damage5;

        /// <summary>
        /// 暗属性抗性(防御效果)
        /// </summary>
        [XmlAttribute]
        public int element_resist5;

        /// <summary>
        /// 无属性(攻击效果)
        /// </summary>
        [XmlAttribute]
        public int element_damage6;

        /// <summary>
        /// 无属性抗性(防御效果)
        /// </summary>
        [XmlAttribute]
        public int element_resist6;

        /// <summary>
        /// 获得编号。
        /// </summary>
        public override uint Index { get { return id; } }

        /// <summary>
        /// 判断是否合法。
        /// </summary>
        public override bool IsValid { get { return id != 0; } }
    }
}
