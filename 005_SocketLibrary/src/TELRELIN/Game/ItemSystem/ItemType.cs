/*
 * Byte-backed item categories numbered by position: equipment, consumables, sundries, function
 * items, then filter-window groupings. Members with XmlEnum are written to XML under their Chinese
 * label, and the others under their member name.
 */
using System;
using System.Xml.Serialization;

namespace TELRELIN.Game.ItemSystem
{
    [Serializable]
    public enum ItemType : byte
    {
        None,

        // 裝備
        [XmlEnum("盾")] Shield, 
        [XmlEnum("短劍")] Dagger, 
        [XmlEnum("長劍")] Sword, 
        [XmlEnum("大劍")] Epee, 
        [XmlEnum("弓")] Bow, 
        [XmlEnum("法典")] Book, 
        [XmlEnum("棍")] Stick, 
        [XmlEnum("法杖")] Staff, 
        [XmlEnum("雙劍")] Dual, 
        [XmlEnum("槍")] Gun, 
        [XmlEnum("拳套")] Boxing, 
        [XmlEnum("套裝")] Suit,
        [XmlEnum("頭飾")] Head, 
        [XmlEnum("臉飾")] Face,
        [XmlEnum("背飾")] Back, 
        [XmlEnum("髮型")] Hair, 
        /// <summary>
        /// Helmet and Gloves are Obsolete, so any use of them raises a compiler warning. They still
        /// hold their implicit positions, so removing them would shift the value of every later
        /// member.
        /// </summary>
        [Obsolete("Unused Type QXT 2015SEP21")]
        [XmlEnum("xxx未使用xxx頭盔")] Helmet,
        [XmlEnum("鎧甲")] Armor, 
        [Obsolete("Unused Type QXT 2015SEP21")]
        [XmlEnum("xxx未使用xxx手套")] Gloves,
        [XmlEnum("靴子")] Boots,
        [XmlEnum("飾品")] Decoration, 
        [XmlEnum("戒指")] Ring,
        [XmlEnum("護腕")] Wrist,

        // 消耗品
        [XmlEnum("補藥")] Water,        
        [XmlEnum("復活藥")] Reborn, 
        [XmlEnum("狀態藥")] Buff, 
        [XmlEnum("容量藥")] Capacity, 
        [XmlEnum("替身")] Substitute, 

        // 雜貨
        [XmlEnum("寶石")] Gem, 
        [XmlEnum("精煉石")] Reinforce, 
        [XmlEnum("福袋")] Lottery,
        [XmlEnum("禮盒")] Present,
        [XmlEnum("寵物")] Pet,
        [XmlEnum("其他")] Others,
        [XmlEnum("寵物飼料")] PetFood,            
        [XmlEnum("任務道具")] Quest,
        [XmlEnum("經驗值")] Exp,
        /// <summary>
        /// Gold and every member after it have no XmlEnum, so XML writes them under their member
        /// names.
        /// </summary>
        Gold,

        // 功能道具（紋章、仙女名、稱號）
        FunctionEmblem,
        FunctionCelestialGirlName,
        FunctionTitle,

        // 道具篩選窗 (SelectTypeWnd) 的分類
        Eqp1, Eqp2, Prop1, Prop2, Shower, Skill, Stuff, Merge,
    };
}
