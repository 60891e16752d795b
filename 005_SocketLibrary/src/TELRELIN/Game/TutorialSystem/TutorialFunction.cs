using System;
using System.Xml.Serialization;

namespace TELRELIN.Game.TutorialSystem
{
    [Serializable]
    public enum TutorialFunction : byte
    {
        /// <summary>
        /// Numbering starts at 1 and each later member takes the next value, so inserting or
        /// reordering members shifts every number after it. 0 is not a member. XML matches on the
        /// XmlEnum text, so changing that text stops existing XML from reading.
        /// </summary>
        [XmlEnum("世界觀")] Summary = 1,                            // 世界觀: 進入顯示世界觀
        // 教學流程功能
        [XmlEnum("延遲")] Delay,                                    // 延遲 : 延遲流程時間
        [XmlEnum("送出移動指令")] SendRequestMove,                  // 送出移動指令 : 送出角色移動
        [XmlEnum("等待移動結束")] WaitMobility,                     // 等待移動結束 : (目前無使用)
        [XmlEnum("點擊指定場景區域")] AssignClickStageArea,         // 點擊指定場景區域 : (目前無使用)
        [XmlEnum("點擊指定NPC")] AssignClickTalkable,               // 點擊指定NPC : 點擊指定NPC啟動事件
        [XmlEnum("點擊指定魔物")] AssignClickMonster,               // 點擊指定魔物 : 點擊指定魔物啟動戰鬥事件
        [XmlEnum("擊倒指定魔物")] AssignKillMonster,                // 擊倒指定魔物 : (目前無使用)
        [XmlEnum("清除指定魔物")] AssignClearMonster,               // 清除指定魔物 : (目前無使用)
        [XmlEnum("點擊指定元件範圍")] AssignClickTargetComponent,   // 點擊指定元件範圍 : 點擊指定畫面元件啟動功能
        [XmlEnum("點擊指定任務項目")] AssignClickQuestBoardItem,    // 點擊指定任務項目 : (目前無使用)
        [XmlEnum("點擊指定換裝項目")] AssignClickChangeEquip,       // 點擊指定換裝項目 : (目前無使用)
        [XmlEnum("點擊指定職業項目")] AssignClickChangeJob,         // 點擊指定職業項目 : (目前無使用)
        [XmlEnum("點擊指定技能熱鍵")] AssignClickHotkey,            // 點擊指定技能熱鍵 : (目前無使用)
        [XmlEnum("點擊指定訊息框選項")] AssignClickAlertButton,     // 點擊指定訊息框選項 : 點擊指定彈出訊息框回傳值
        [XmlEnum("禁用指定元件")] InactiveTargetComponent,          // 禁用指定元件 : (目前無使用)
        [XmlEnum("啟用指定元件")] ActiveTargetComponent,            // 啟用指定元件 : (目前無使用)
        [XmlEnum("完成對話或直到選項")] CompleteDialog,             // 完成對話或直到選項 : 完成當前對話或直到選項他顯示
        [XmlEnum("等待地圖")] WaitStage,                            // 等待地圖 : (目前無使用)
        [XmlEnum("控制自動戰鬥")] ControlAutoBattle,                // 控制自動戰鬥 : (目前無使用)
        [XmlEnum("串接教學")] ContinueTutorial,                     // 串接教學 : 接入下一個教學
        [XmlEnum("設定旗標")] ModifyFlag,                           // 設定旗標 : 設定教學旗標
        [XmlEnum("播放語音")] PlayerVoice,                          // 播放語音 : 播放教學語音
    };
}
