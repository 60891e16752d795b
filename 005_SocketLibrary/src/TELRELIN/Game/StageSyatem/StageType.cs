/*
 * Byte-backed stage kinds, numbered 0 to 5 in declaration order. XML uses the Chinese labels.
 */
using System;
using System.Xml.Serialization;

namespace TELRELIN.Game.StageSyatem
{
    [Serializable]
    public enum StageType : byte
    {
        /// <summary>
        /// CITY is 0, so an unset StageType field reads as CITY.
        /// </summary>
        [XmlEnum("城鎮")] CITY,                         // 城鎮(城市/都市/城堡/菜園)
        [XmlEnum("區域")] FIELD,                        // 區域(戰場/森林/山丘/草原/海邊/遺跡/聖域)
        [XmlEnum("迷宮")] DUNGEON,                      // 迷宮(地牢/地城/洞窟/海底)
        [XmlEnum("個人副本")]PERSONAL_STAGE,            // 個人副本
        [XmlEnum("小隊副本")] GROUP_STAGE,              // 小隊副本
        [XmlEnum("公會副本")] GUILD_STAGE,              // 公會副本
    };
}
