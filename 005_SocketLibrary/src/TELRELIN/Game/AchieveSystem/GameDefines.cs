using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.Structure;
using TELRELIN.Settings;

namespace TELRELIN.Game.AchieveSystem
{
    /// <summary>
    /// Values are grouped by category in blocks of a hundred, from login at 101 through to 1102.
    /// Members written as the previous member + 1 are chained, so inserting one in the middle
    /// shifts every later value. For example, CharacterPower is 501 and CharacterCritical ends at
    /// 512, while EquipMerge is 901 and EquipAttributeThrough ends at 906. XmlSerializer matches
    /// the XmlEnum text in the XML, so changing that text stops existing files from reading. None
    /// has no XmlEnum and is written by its member name. The underlying type is UInt16, so no value
    /// may exceed 65535.
    /// </summary>
    public enum AchieveType : UInt16
    {
        /// <summary>
        /// 任何
        /// </summary>
        None = 0,
        /// <summary>
        /// 登入次數
        /// </summary>
        [XmlEnum("累積登入次數")]
        LoginUp = 101,
        /// <summary>
        /// 在線時間
        /// </summary>
        [XmlEnum("累積在線時間")]
        OnlineTime = LoginUp + 1,
        /// <summary>
        /// 金幣轉蛋
        /// </summary>
        [XmlEnum("轉蛋金幣抽")]
        GoldGasha = 201,
        /// <summary>
        /// 魔晶石轉蛋
        /// </summary>
        [XmlEnum("轉蛋魔晶石抽")]
        PointGasha = GoldGasha + 1,
        /// <summary>
        /// 組隊
        /// </summary>
        [XmlEnum("組隊")]
        TeamUp = 301,
        /// <summary>
        /// 怪物討伐
        /// </summary>
        [XmlEnum("怪物討伐")]
        MonsterKill = 401,
        /// <summary>
        /// 怪物圖鑑
        /// </summary>
        [XmlEnum("怪物圖鑑")]
        MonsterAlbum = MonsterKill + 1,
        /// <summary>
        /// 戰鬥力
        /// </summary>
        [XmlEnum("玩家總戰鬥力")]
        CharacterPower = 501,
        /// <summary>
        /// 攻擊力
        /// </summary>
        [XmlEnum("玩家屬性攻擊力")]
        CharacterAttack = CharacterPower + 1,
        /// <summary>
        /// 防禦力
        /// </summary>
        [XmlEnum("玩家屬性防禦力")]
        CharacterDefend = CharacterAttack + 1,
        /// <summary>
        /// HP
        /// </summary>
        [XmlEnum("玩家HP")]
        CharacterHp = CharacterDefend + 1,
        /// <summary>
        /// MP
        /// </summary>
        [XmlEnum("玩家MP")]
        CharacterMp = CharacterHp + 1,
        /// <summary>
        /// 物理攻擊力
        /// </summary>
        [XmlEnum("玩家物理攻擊力")]
        CharacterPhysicalAttack = CharacterMp + 1,
        /// <summary>
        /// 魔法攻擊力
        /// </summary>
        [XmlEnum("玩家魔法攻擊力")]
        CharacterMagicalAttack = CharacterPhysicalAttack + 1,
        /// <summary>
        /// 物理防禦力
        /// </summary>
        [XmlEnum("玩家物理防禦力")]
        CharacterPhysicalDefend = CharacterMagicalAttack + 1,
        /// <summary>
        /// 魔法防禦力
        /// </summary>
        [XmlEnum("玩家魔法防禦力")]
        CharacterMagicalDefend = CharacterPhysicalDefend + 1,
        /// <summary>
        /// 閃避
        /// </summary>
        [XmlEnum("玩家迴避")]
        CharacterDodge = CharacterMagicalDefend + 1,
        /// <summary>
        /// 命中
        /// </summary>
        [XmlEnum("玩家命中")]
        CharacterHit = CharacterDodge + 1,
        /// <summary>
        /// 暴擊
        /// </summary>
        [XmlEnum("玩家爆擊")]
        CharacterCritical = CharacterHit + 1,
        /// <summary>
        /// 跟隨
        /// </summary>
        [XmlEnum("玩家互動跟隨")]
        SocialFollowTo = 611,
        /// <summary>
        /// 公會加入
        /// </summary>
        [XmlEnum("公會加入")]
        SocialGuildJoin = SocialFollowTo + 1,
        /// <summary>
        /// 退出公會
        /// </summary>
        [XmlEnum("公會離開")]
        SocialGuildLeft = SocialGuildJoin + 1,
        /// <summary>
        /// 職業等級
        /// </summary>
        [XmlEnum("職業等級")]
        JobLevel = 701,
        /// <summary>
        /// 職業創建
        /// </summary>
        [XmlEnum("職業變更")]
        JobChange = JobLevel + 1,
        /// <summary>
        /// 使用技能
        /// </summary>
        [XmlEnum("技能使用")]
        SkillUse = 801,
        /// <summary>
        /// 技能升級
        /// </summary>
        [XmlEnum("技能升級")]
        SkillUpgrade = SkillUse + 1,
        /// <summary>
        /// 強化紀錄
        /// </summary>
        [XmlEnum("裝備強化")]
        EquipMerge = 901,
        /// <summary>
        /// 强化满级
        /// </summary>
        [XmlEnum("裝備滿等")]
        EquipMergeMax = EquipMerge + 1,
        /// <summary>
        /// 突破紀錄
        /// </summary>
        [XmlEnum("裝備突破")]
        EquipThrough = EquipMergeMax + 1,
        /// <summary>
        /// 裝備屬性強化
        /// </summary>
        [XmlEnum("裝備屬性強化")]
        EquipAttribute = EquipThrough + 1,
        /// <summary>
        /// 装甲属性满级
        /// </summary>
        [XmlEnum("裝備屬性滿等")]
        EquipAttributeMax = EquipAttribute + 1,
        /// <summary>
        /// 装备属性突破
        /// </summary>
        [XmlEnum("裝備屬性突破")]
        EquipAttributeThrough = EquipAttributeMax + 1,
        /// <summary>
        /// 任务回报
        /// </summary>
        [XmlEnum("任務回報")]
        QuestReport = 1001,
        /// <summary>
        /// 任务群
        /// </summary>
        [XmlEnum("任務回報群組")]
        QuestReportGroup = 1002,
        /// <summary>
        /// 任务解过
        /// </summary>
        [XmlEnum("任務解過")]
        QuestPassed = 1003,
        /// <summary>
        /// 任務大類
        /// </summary>
        [XmlEnum("任務回報分頁")]
        QuestReportTab = 1004,
        /// <summary>
        /// 成就群
        /// </summary>
        [XmlEnum("成就群組回報")]
        AchieveClaimGroup = 1101,
        /// <summary>
        /// 成就大类
        /// </summary>
        [XmlEnum("成就分頁回報")]
        AchieveClaimTab = 1102,
    }

    /// <summary>
    /// Stored as a byte. Only Fixed (1), Loop (2) and Once (3) carry XmlEnum text, while None is
    /// reached by its member name or as the default value 0.
    /// </summary>
    public enum AchieveRepeat : Byte
    {
        #region 成就用
        /// <summary>
        /// 成就用而已
        /// </summary>
        None = 0,
        /// <summary>
        /// 固定次數
        /// </summary>
        [XmlEnum("永久")]
        Fixed = 1,
        /// <summary>
        /// 循環次數紀錄
        /// </summary>
        [XmlEnum("循環")]
        Loop = 2,
        /// <summary>
        /// 一次性用
        /// </summary>
        [XmlEnum("一次性")]
        Once = 3,
        #endregion
    }
}

namespace TELRELIN.Game.AttribSystem
{
    /// <summary>
    /// 属性
    /// </summary>
    public enum Element : byte
    {
        /// <summary>
        /// Values run from 0 to 6, and each member is matched in XML by its single-character
        /// XmlEnum text.
        /// </summary>
        [XmlEnum("無")]
        None = 0,
        [XmlEnum("地")]
        Earth = 1,
        [XmlEnum("水")]
        Water = 2,
        [XmlEnum("火")]
        Fire = 3,
        [XmlEnum("風")]
        Air = 4,
        [XmlEnum("光")]
        Light = 5,
        [XmlEnum("闇")]
        Dark = 6
    }
    /// <summary>
    /// 属性关系
    /// </summary>
    public enum ElementRelation : int
    {
        /// <summary>
        /// 无
        /// </summary>
        None = 0,
        /// <summary>
        /// 属性弱点
        /// </summary>
        Weak = 1,
        /// <summary>
        /// 属性1防护属性2
        /// </summary>
        Guard = 2,
    }
}

namespace TELRELIN.Game.BuffSystem
{
    /// <summary>
    /// buff可否重复叠加的规则
    /// </summary>
    public enum BuffDuplicateHandle : byte
    {
        /// <summary>
        /// 堆疊
        /// </summary>
        [XmlEnum("堆疊")]
        Stack = 0,
        /// <summary>
        /// 同群組取代高級
        /// </summary>
        [XmlEnum("同群組高級取代")]
        ReplaceUpgrade,
        /// <summary>
        /// 同群組取代以持續時間為主
        /// </summary>
        [XmlEnum("同群最長時間取代")]
        ReplaceGroupMaxTime,
        /// <summary>
        /// 同群組以持續時間相加
        /// </summary>
        [XmlEnum("同群持續時間延長")]
        ExptendGroupTime,
        /// <summary>
        /// 同ID取代以持續時間為主
        /// </summary>
        [XmlEnum("同編號最長時間取代")]
        ReplaceIdMaxTime,
        /// <summary>
        /// 同ID以持續時間相加
        /// </summary>
        [XmlEnum("同編號持續時間延長")]
        ExptendIdTime,
        /// <summary>
        /// 忽略相同編號
        /// </summary>
        [XmlEnum("忽略相同編號")]
        IgnoreDuplicateId,
        /// <summary>
        /// 忽略相同編號 + 相同群組
        /// </summary>
        [XmlEnum("忽略相同群組")]
        IgnoreDuplicateGroup
    }
    /// <summary>
    /// 命中顯示的規則
    /// </summary>
    public enum BuffHitDisplay : byte
    {
        /// <summary>
        /// 困難(通常是以顯示新修改數值為主)
        /// </summary>
        [XmlEnum("顯示公式")]
        Rules = 0,
        /// <summary>
        /// 以名稱直接顯示
        /// </summary>
        [XmlEnum("顯示名稱")]
        NameOnly = 1,
    }
}

namespace TELRELIN.Game
{
    /// <summary>
    /// 公會
    /// </summary>
    public static class GUILD
    {
        /// <summary>
        /// 開啟
        /// </summary>
        public const Boolean ENABLE = true;

        /// <summary>
        /// 公告上限
        /// </summary>
        public const Int32 MAX_NOTICE_CHAR = 140;

        /// <summary>
        /// 公會招募上限
        /// </summary>
        public const Int32 MAX_RECRUIT_CHAR = 140;

        /// <summary>
        /// 會長多久不上來則讓其他人轉讓公會
        /// </summary>
        public const UInt32 MASTER_ABSENT_DAY_MAX = 30;

        /// <summary>
        /// 正式服時等級低於這個數字的會被踢出公會
        /// </summary>
        public const UInt32 DB_KEEP_LV = 75;

        /// <summary>
        /// 系統自訂設施，廳堂編號是56
        /// </summary>
        public const UInt32 STAGE_GUILD_HALL = 56;

        /// <summary>
        /// 須審核狀態；沒有選擇
        /// </summary>
        public const Byte JoinRule_NotSelect = 255;

        #region 功能開關

        /// <summary>
        /// 功能開關
        /// </summary>
        public static class FUNC
        {
            /// <summary>
            /// 公會任務
            /// </summary>
            public static Boolean QST = true;

            /// <summary>
            /// 公會增益
            /// </summary>
            public static Boolean BUFF = true;

            /// <summary>
            /// 公會房間
            /// </summary>
            public static Boolean ROOM = true;
        }

        #endregion
    }
}

namespace TELRELIN.Game
{
    /// <summary>
    /// 好友
    /// </summary>
    public static class FRIEND
    {
        #region Constants

        /// <summary>
        /// 開關
        /// </summary>
        public const Boolean ENABLE = true;

        #endregion
    }
}

namespace TELRELIN.Game
{
    /// <summary>
    /// 不影響 Server 運作的設定
    /// </summary>
    [Flags]
    public enum CharacterFlag : uint
    {
        /// <summary>
        /// Bits act as independent switches combined with |. Only bits 4 to 9 and 24 to 31 are
        /// assigned. For example, NudeFace | NudeHead is 0x30 (48).
        /// </summary>
        None = 0,

        /// <summary>
        /// The four Nude members are adjacent bits 4 to 7, together 0xF0.
        /// </summary>
        NudeFace = 1 << 4,
        NudeHead = 1 << 5,
        NudeSuit = 1 << 6,
        NudeBack = 1 << 7,
        SpecialFirstDraw = 1 << 8,
        CompleteTutorial = 1 << 9,
        /// <summary>
        /// This jumps to bit 24, and bits 10 to 23 carry no member.
        /// </summary>
        CompleteGameScoring = 1 << 24,
        DisableInviteGuild = 1 << 25,
        DisableInviteFriend = 1 << 26,
        DisableInviteGroup = 1 << 27,
        HideBroadcaseMessage = 1 << 28,
        HideGetItemMessage = 1 << 29,
        HideGetJobExpMessage = 1 << 30,
        /// <summary>
        /// Written as 1u because 1 &lt;&lt; 31 as an int is negative and cannot be a constant of
        /// this uint enum. The value is 0x80000000.
        /// </summary>
        LoginBonusCheck = 1u << 31,
    }
}

namespace TELRELIN.Game
{
    /// <summary>
    /// 所有玩家的資料
    /// </summary>
    public interface ICharacter
    {
        #region Properties

        Byte Align { get; }

        Int64 LoginID { get; }

        UInt32 StageID { get; }

        Int64 GroupID { get; }

        Int64 GuildID { get; }

        _ATTRIB_ Attribute { get; }

        /// <summary>
        /// 玩家狀態
        /// </summary>
        CharacterFlag CharacterFlag { get; set; }

        EquipManager EquipManager { get; }

        /// <summary>
        /// 物品道具欄管理
        /// </summary>
        ItemManagerBase ItemsBase { get; }

        MagicManagerBase MagicsBase { get; }
        /// <summary>
        /// 職業管理
        /// </summary>
        JobManagerBase JobsBase { get; }
        /// <summary>
        /// 好友管理
        /// </summary>
        FriendManagerBase FriendsBase { get; }

        QuestManagerBase QuestBase { get; }

        /// <summary>
        /// 公會資訊(非及時)
        /// </summary>
        DB_GUILD_DATA GetGuildQuickRef();

        /// <summary>
        /// Being a set, a stage ID is held once however often it is added.
        /// </summary>
        HashSet<uint> StageVisited { get; }


        #endregion
    }

    public interface IActionLogPlayer
    {
        #region Member Functions

        Int64 LogActLoginID { get; }

        String LogActName { get; }

        String LogActAccount { get; }

        #endregion
    }
}

namespace TELRELIN.Game
{
    /// <summary>
    /// 道具
    /// </summary>
    public interface IRewardItem
    {
        /// <summary>
        /// 道具編號
        /// </summary>
        UInt32[] ItemsId { get; }

        /// <summary>
        /// 道具階級
        /// </summary>
        Byte[] ItemsRank { get; }


    }
}

namespace TELRELIN.Game
{
    /// <summary>
    /// 能力關聯函數當中會被呼叫到的資料。
    /// </summary>
    public interface IFeatCounterKeyParam
    {
        /// <summary>
        /// 任務、成就種類
        /// </summary>
        _FEAT_STEP_.TYPE Type { get; }
        /// <summary>
        /// 任務Command下需要確認的
        /// 是否完成的種類用途
        /// </summary>
        UInt32 QuestId { get; }

        UInt32 QuestGroup { get; }

        Byte QuestTab { get; }
        /// <summary>
        /// 成就category
        /// </summary>
        UInt32 FeatGroup { get; }

        Byte FeatTab { get; }

        UInt32 JobType { get; }

        UInt32 MobId { get; }

        UInt32 StageId { get; }

        UInt32 Race { get; }

        Byte MergeElement { get; }

        Byte EquipRank { get; }

        Byte EquipType { get; }

        Int32 EquipLV { get; }

        Byte BreakThru { get; }

        Byte AgosElement { get; }
    }
}

namespace TELRELIN.Game
{
    /// <summary>
    /// 網址功能
    /// </summary>
    public enum UrlFunction
    {
        /// <summary>
        /// There are no explicit values, so members count up from 0 in order, from Official 1
        /// through RequestRefund 10. Inserting or reordering members renumbers every member after
        /// it.
        /// </summary>
        None,
        /// <summary>
        /// 官方網站
        /// </summary>
        [XmlEnum("官方網站")]
        Official,
        /// <summary>
        /// 障礙回報
        /// </summary>
        [XmlEnum("障礙回報")]
        BugReport,
        /// <summary>
        /// 使用者協議
        /// </summary>
        [XmlEnum("使用者協議")]
        Eula,
        /// <summary>
        /// 連線伺服器列表
        /// </summary>
        [XmlEnum("伺服列表")]
        Connection,
        /// <summary>
        /// 設定檔
        /// </summary>
        [XmlEnum("設定檔")]
        SettingBase,
        /// <summary>
        /// 資源列表
        /// </summary>
        [XmlEnum("資源清單")]
        PatchManifest,
        /// <summary>
        /// 資源檔
        /// </summary>
        [XmlEnum("資源檔")]
        PatchBase,
        /// <summary>
        /// 開頭動畫
        /// </summary>
        [XmlEnum("開頭動畫")]
        OpeningMovie,

        /// <summary>
        /// Value 9. Like RequestRefund, it is read from XML by its XmlEnum text only.
        /// </summary>
        [XmlEnum("服務終止訊息")]
        ServiceEndMessage,

        [XmlEnum("申請退款")]
        RequestRefund,
    }
}

namespace TELRELIN.Game
{
    /// <summary>
    /// 跟隨旗標
    /// </summary>
    public enum StageCharacterRelation : byte
    {
        None = 0,
        Friendly = 1,
        Enemy = 2,
    }
}

namespace TELRELIN.Game
{
    /// <summary>
    /// 網址參數
    /// </summary>
    public enum UrlInjectPatam
    {
        /// <summary>
        /// Implicit values are None 0, ClientPlatform 1, ClientVersion 2 and TimeTicks 3. None has
        /// no XmlEnum text.
        /// </summary>
        None,
        /// <summary>
        /// Android / Ios
        /// </summary>
        [XmlEnum("平台名稱")]
        ClientPlatform,
        /// <summary>
        /// Client 端版本號碼
        /// </summary>
        [XmlEnum("客戶端版本")]
        ClientVersion,
        /// <summary>
        /// Client 端時間 ticks
        /// </summary>
        [XmlEnum("時間戳記")]
        TimeTicks,
    }

}

namespace TELRELIN.Game
{
    /// <summary>
    /// Each call asks for one UrlInjectPatam. The value comes back as object, so its runtime type
    /// depends on the implementation.
    /// </summary>
    public interface UrlParamProvider
    {
        object GetValue(UrlInjectPatam param);
    }
}

namespace TELRELIN.Game
{
    /// <summary>
    /// None is 0 and the named environments sit at tens. Develop2 takes 11 beside Develop (10).
    /// </summary>
    public enum ServerEnvironment
    {
        None,
        [XmlEnum("開發服")]
        Develop = 10,
        /// <summary>
        /// There is no XmlEnum here, so the XML text for this member is its name, Develop2.
        /// </summary>
        Develop2 = 11,
        [XmlEnum("審查服")]
        Staging = 20,
        [XmlEnum("推廣服")]
        Promotion = 30,
        /// <summary>
        /// The member after Product has no explicit value and takes 41. Adding another member
        /// directly after Product would take 41 and push it to 42.
        /// </summary>
        [XmlEnum("正式服")]
        Product = 40,
        /// <summary>
        /// 資源全在程式包內 (stage models load from Resources)
        /// </summary>
        AssetsPureBinaryReleaseCdnLocation,
    }
}

namespace TELRELIN.Game
{
    /// <summary>
    /// 性別
    /// </summary>
    public enum Sex : byte
    {
        /// <summary>
        /// 女
        /// </summary>
        Female = 0,
        /// <summary>
        /// 男
        /// </summary>
        Male = 1,
    }
}

namespace TELRELIN.Game
{
    /// <summary>
    /// Stored as a byte, with Ios, Android and Free at 0 to 2.
    /// </summary>
    public enum WalletType : byte
    {
        Ios = 0,
        Android = 1,
        Free = 2,
        /// <summary>
        /// Max is 3, one past the last wallet. It equals the number of wallets and fits an
        /// exclusive bound such as i &lt; Max.
        /// </summary>
        Max,
    }
}

namespace TELRELIN.Game
{
    /// <summary>
    /// 通用的「是否」
    /// </summary>
    public enum YesNo
    {
        None,
        /// <summary>
        /// 否
        /// </summary>
        [XmlEnum("否")]
        No = 0,
        /// <summary>
        /// 是
        /// </summary>
        [XmlEnum("是")]
        Yes = 1,
    }
}

namespace TELRELIN.Game
{
    /// <summary>
    /// XXXSetting.xml 讀檔 
    /// </summary>
    public delegate void Load<TSetting>(IEnumerable<TSetting> settings,Boolean append) where TSetting : ISettingEntry;

    /// <summary>
    /// 從資料流讀取設定節點
    /// </summary>
    public delegate IEnumerable<TSetting> XmlRead<TSetting>(Stream stream, String nodeName) where TSetting : ISettingEntry;
}

namespace TELRELIN.Game
{
    /// <summary>
    /// 優惠商城
    /// </summary>
    public static class QUICK_MALL
    {
        /// <summary>
        /// 付費系統編號
        /// </summary>
        public const UInt32 IN_APP_BILLING = 100;
        /// <summary>
        /// 點數轉蛋一次
        /// </summary>
        public const UInt32 POINT_ONE_DRAW = 101;
        /// <summary>
        /// 點數轉蛋十次
        /// </summary>
        public const UInt32 POINT_TEN_DRAW = 102;
        /// <summary>
        /// 補充體力
        /// </summary>
        public const UInt32 ENERGY_RESUME = 103;
        /// <summary>
        /// 擴充圍籬
        /// </summary>
        public const UInt32 FENCE_EXPAND = 104;
        /// <summary>
        /// 補充探索時間
        /// </summary>
        public const UInt32 EXPLORE_RESUME = 105;
        /// <summary>
        /// 領取探索時間
        /// </summary>
        public const UInt32 EXPLORE_ACCE = 106;
        /// <summary>
        /// 公會貢獻
        /// </summary>
        public const UInt32 GUILD_CONTRIBUTION = 107;
        /// <summary>
        /// 道具欄位
        /// </summary>
        public const UInt32 ITEM_EXPAND = 108;
        /// <summary>
        /// 好友欄位
        /// </summary>
        public const UInt32 FRIEND_EXPAND = 109;
        /// <summary>
        /// 戰鬥欄位
        /// </summary>
        public const UInt32 BATTLE_REBORN = 110;
        /// <summary>
        /// 首儲禮包
        /// </summary>
        public const UInt32 FIRST_OVER = 111;
        /// <summary>
        /// 特殊抽
        /// </summary>
        public const UInt32 SPECIAL_ONE_DRAW = 112;
        /// <summary>
        /// 特殊抽
        /// </summary>
        public const UInt32 SPECIAL_TEN_DRAW = 113;
    }
}

namespace TELRELIN.Game
{
    /// <summary>
    /// 任務
    /// </summary>
    public static class QUEST
    {
        /// <summary>
        /// 任務選單會顯示的資訊
        /// </summary>
        public const UInt32 STR_ID_QST_LIST_TAB_START = 4730;

        /// <summary>
        /// 原本的任務排序，忘記是怎麼轉成秒數的…
        /// </summary>
        public const String EPOCH = "2017-01-01 00:00:00";

        /// <summary>
        /// 需求最多幾組
        /// </summary>
        public const Int32 DEMAND_SIZE = 3;
        /// <summary>
        /// 需求的格式塞到一起
        /// 最多幾組
        /// </summary>
        public const Int32 DEMAND_PARAM_SIZE = 5;
        /// <summary>
        /// 傳送點圖
        /// </summary>
        public const UInt32 DROP_TO_STAGE = 10;

        /// <summary>
        /// 傳送點
        /// </summary>
        public const Byte DROP_TO_TAG = 5;

        /// <summary>
        /// 意外死亡重生地圖
        /// </summary>
        public const UInt32 REVIVE_DEFAULT_MAP = STAGE.HOME_MAP;

        /// <summary>
        /// 意外死亡重生點
        /// </summary>
        public const Byte REVIVE_DEFAULT_TAG = 5;
        /// <summary>
        /// 回城滿血HP回復免錢百分比
        /// </summary>
        public const Single REVIVE_HP_RATE_FREE = 1.0f;
        /// <summary>
        /// 回城MP回復免錢百分比
        /// </summary>
        public const Single REVIVE_MP_RATE_FREE = 1.0f;
        /// <summary>
        /// 回城滿血OCP回復免錢百分比
        /// </summary>
        public const Single REVIVE_OCP_RATE_FREE = 1.0f;

        /// <summary>
        /// 任務分頁
        /// </summary>
        public enum TAB : byte
        {
            /// <summary>
            /// 未明訊息
            /// </summary>
            ETC = 0,
            /// <summary>
            /// 主任務
            /// </summary>
            MAIN = 1,
            /// <summary>
            /// 副任務
            /// </summary>
            SUB = 2,
        };

        /// <summary>
        /// 特殊獎勵
        /// </summary>
        public enum SP_RWD_ITEM_ID : uint
        {
            /// <summary>
            /// +1 點數
            /// </summary>
            FREE_POINT = 1500,
            /// <summary>
            /// +1 武器滾輪
            /// </summary>
            SLOT_WEAPON = 1501,
            /// <summary>
            /// +1 防具滾輪
            /// </summary>
            SLOT_SHIELD = 1502,

            /// <summary>
            /// The special reward IDs run 1500 to 1503 without gaps.
            /// </summary>
            MONEY = 1503
        };

        /// <summary>
        /// 任務需求種類
        /// </summary>
        public enum DemandType : int
        {
            None = 0,

            /// <summary>
            /// 拿什麼道具
            /// </summary>
            Deliver = 1,

            /// <summary>
            /// 殺什麼怪幾隻
            /// </summary>
            Kill = 2,

            /// <summary>
            /// 殺足一段時間
            /// (目前欠下)
            /// </summary>
            Hunt = 3,

            /// <summary>
            /// 什麼什麼考
            /// </summary>
            Exam = 4,

            /// <summary>
            /// 跟FEAT的限制類似
            /// (需要先說過話嗎)
            /// </summary>
            Talk = 5,

            /// <summary>
            /// 起始位置的物件
            /// 需要做修復
            /// 
            /// 目前欠下
            /// </summary>
            Collect = 6,

            /// <summary>
            /// 裝備上面什麼種類 + 屬性
            /// </summary>
            ChangeEquip = 7,

            /// <summary>
            /// 擁有什麼職業
            /// </summary>
            Job = 8,

            /// <summary>
            /// 上面兩個判定做完了
            /// </summary>
            AllDone = 9
        };
    }
}

namespace TELRELIN.Game
{
    /// <summary>
    /// 排行榜
    /// </summary>
    public static class RANKING
    {
        /// <summary>
        /// 新手天數
        /// </summary>
        public const int DAY_AS_ROOKIE = 7;
    }
}

namespace TELRELIN.Game
{
    /// <summary>
    /// 場景編號
    /// </summary>
    public static class STAGE
    {
        /// <summary>
        /// 免費的回家地圖
        /// </summary>
        public const UInt32 HOME_MAP = 10;
        /// <summary>
        /// 免費的時間結束回家地圖
        /// </summary>
        public const UInt32 TIMEUP_GO_MAP = HOME_MAP;
        /// <summary>
        /// 免費的時間結束回家點表
        /// </summary>
        public const Byte TIMEUP_GO_TAG = 1;
        /// <summary>
        /// 免費的Raid超時剔除秒數
        /// </summary>
        public const Double RAID_KICK_SEC = 3.0;
        /// <summary>
        /// 免費的剔除時回家地圖
        /// </summary>
        public const UInt32 KICK_GO_MAP = HOME_MAP;
        /// <summary>
        /// 免費的剔除時回家點表
        /// </summary>
        public const Byte KICK_GO_TAG = TIMEUP_GO_TAG;
        /// <summary>
        /// 新手图
        /// </summary>
        public const UInt32 TutorialTown = 120;
    }
}

namespace TELRELIN.Game
{
    /// <summary>
    /// 一個通知畫面上會想要表示的攻能設定
    /// 選單上的項目
    /// </summary>
    public static class NEWS
    {
        /// <summary>
        /// 保留使用的ID
        /// </summary>
        public enum RESERVERD_ID : byte
        {
            /// <summary>
            /// 跑馬燈
            /// </summary>
            MARQUEE = 1,
            /// <summary>
            /// 物品上鎖
            /// </summary>
            VITEMLOCK = 2,
            /// <summary>
            /// 製作FB
            /// </summary>
            FACEBOOK = 3,
            /// <summary>
            /// 製作評分
            /// </summary>
            SCORING_GAME = 4,
            /// <summary>
            /// 支付功能
            /// </summary>
            IAB = 5,
            /// <summary>
            /// 25天固定累加型回饋
            /// </summary>
            MonthlyLogin25DayRewards = 6,
            /// <summary>
            /// 30天連續累加型回饋
            /// </summary>
            AccumulationLogin30DayRewards = 7,
            /// <summary>
            /// 10天循環累加型回饋
            /// </summary>
            KeepLogin10DayRewards = 8,

            /// <summary>
            /// 開啟每日轉蛋視窗
            /// </summary>
            DailyWheelLottery = 9,
            /// <summary>
            /// 最大值
            /// </summary>
            MAX = 10
        };
    }
}
