using System;
using System.Xml.Serialization;

namespace TELRELIN.Game.EventSystem
{
    [Serializable]
    public enum EventType : byte
    {
        /// <summary>
        /// None has no XmlEnum and appears in XML as "None". An unset field is 0, which is also
        /// None.
        /// </summary>
        None,
        /// <summary>
        /// Every member below is matched in XML only by its exact XmlEnum text; the trailing
        /// comments play no part in parsing.
        /// </summary>
        [XmlEnum("對話")] Dialog,                       // 對話: 對話事件
        [XmlEnum("選項")] Option,                       // 對話選項: 讓玩家作選擇
        [XmlEnum("判斷聯盟")] CondAlign,                // 判斷聯盟: 檢查玩家所屬聯盟
        [XmlEnum("判斷性別")] CondSex,                  // 判斷性別: 檢查玩家性別
        [XmlEnum("判斷背包空間")] CondItemSlot,         // 判斷背包空間: 檢查玩家背包空間能否放入指定數量的物品
        [XmlEnum("判斷機率")] CondProb,                 // 判斷機率: 在指定機率下進入成功項目, 不符合機率則進入失敗項目
        [XmlEnum("傳送地圖")] ChangeMap,                // 傳送地圖: 傳送玩家到指定地圖 (在同一時間只能選擇一個地圖)
        [XmlEnum("延遲")] Delay,                        // 延遲：延遲後觸發指定事件
        [XmlEnum("播放特效")] Effect,                   // 播放魔法施放特效
        [XmlEnum("判斷事件變數")] CondEventVariable,    // 判斷事件變數: 玩家角色紀錄的事件變數
        [XmlEnum("設定事件變數")] SetEventVariable,     // 設定事件變數: (角色數值S1)を(角色數值S2)に設定する
        [XmlEnum("判斷遊戲幣")] CondMoney,              // 判斷遊戲幣: 檢查玩家遊戲幣
        [XmlEnum("加減遊戲幣")] AddMoney,               // 加減遊戲幣 : 增減遊戲幣
        [XmlEnum("判斷職業等級")] CondJobLevel,         // 判斷職業等級: 檢查玩家職業與等級
        [XmlEnum("學習與忘卻職業")] ModifyJob,          // 學習與忘卻職業: 將玩家角色所屬職業替換
        [XmlEnum("給予職業經驗值")] AddJobExp,          // 給予職業經驗值: 增減職業經驗值
        [XmlEnum("判斷道具數量")] CondItem,             // 判斷道具數量: 檢查玩家道具背包
        [XmlEnum("道具處理")] MakeItem,                 // 道具給與與回收: 增減背包道具或 NPC 販賣道具
        [XmlEnum("判斷任務")] CondQuest,                // 判斷任務: 檢查玩家是否擁有此任務或此任務進度
        [XmlEnum("承接任務")] AddQuest,                 // 承接任務
        [XmlEnum("判斷狀態")] CondBuff,                 // 判斷狀態: 檢查玩家是否正處於某個狀態異常下
        [XmlEnum("附加狀態")] AddBuff,                  // 附加狀態
        [XmlEnum("判斷隊長")] CondLeader,               // 判斷隊長: 檢查玩家是否處於隊長狀態中
        [XmlEnum("判斷隊員數量")] CondPartner,          // 判斷隊員數量: 檢查玩家隊伍數量
        [XmlEnum("判斷產生器數量")] CondGen,            // 判斷產生器數量: 檢查產生器所造出來的物件數量
        [XmlEnum("設定產生器數量")] SetGen,             // 設定產生器數量: 增減產生器所造出來的物件數量
        [XmlEnum("判斷物件開關")] CondObjEnable,        // 判斷物件開關
        [XmlEnum("設定物件開關")] ObjEnable,            // 設定物件開關
        [XmlEnum("判斷自身公會參數")] CondGuild,        // 判斷自身公會參數
        [XmlEnum("判斷自身公會女僕")] CondGuildMaid,    // 判斷自身公會女僕
        [XmlEnum("判斷自身公會等級")] CondGuildLV,      // 判斷自身公會等級
        [XmlEnum("判斷自身公會房間")] CondGuildRoom,    // 判斷自身公會房間
        [XmlEnum("打開任務列表")] QuestList,            // 打開任務列表
        [XmlEnum("副本重置時間")] SetRaidReset,         // 副本重置時間: 設定小隊副本與公會副本重置時間
        [XmlEnum("打開任務承接視窗")] QuestCatch,       // 打開任務承接視窗
        [XmlEnum("教學")] Tutorial,                     // 教學: 觸發 local 教學
        [XmlEnum("隨機選擇事件")] EventSelector,        // 隨機選擇事件
        [XmlEnum("開啟商店")] NPCShop,                  // 開啟商店
        [XmlEnum("判斷職業前置")] CondPreJob,           // 判斷職業類型 : 比較玩家可切換職業前置類型與NPC要求,是否有足夠職業取得開啟轉職功能
        [XmlEnum("開啟倉庫")] OpenStore,                // 開啟倉庫
        [XmlEnum("開啟外觀修改")] OpenSetOutlook,       // 開啟修改外觀
        [XmlEnum("任務失敗")] FailQuest,                // 任務失敗
        [XmlEnum("任務開始倒數")] StartQuest,           // 任務開始倒數
        [XmlEnum("判斷是否到齊")] CondPartnerReady,     // 判斷隊員數量: 判斷映射角色是否已升星以及達到每個隊員的最小舞台編號
        [XmlEnum("裝備")] Equip,                        // 裝備
        [XmlEnum("卸除裝備")] RemoveEquipment,          // 重置裝備
        [XmlEnum("設定技能熱鍵")] SetMagicHotkeys,      // 設定技能熱鍵
        [XmlEnum("切換職業")] ChangeJob,                // 切換職業
        [XmlEnum("開啟命名頁面")] OpenNaming,           // 開啟命名頁面: 開啟輸入角色名稱功能
        [XmlEnum("判斷地圖")] CondStage,                // 判斷地圖: 檢查玩家當前所在地圖ID
        [XmlEnum("除錯訊息")] DebugLog,                 // 除錯訊息
        [XmlEnum("設定玩家生命")] PlayerLife,           // 設定玩家生命
        [XmlEnum("鏡頭移動")] CameraMoving,             // 鏡頭位置調整 
        [XmlEnum("怪物演出")] MonsterAction,            // 怪物演出 
        [XmlEnum("調整怪物仇恨")] MonsterRevenge,       // 調整怪物仇恨
        [XmlEnum("判斷當前職業")] CondCurrentJob,       // 判斷當前職業: 確認目前使用的職業ID
        [XmlEnum("事件額外行為")] EventExtra,           // 事件額外行為: 用於預留的彈性事件
        [XmlEnum("判斷角色旗標")] CondCharacterFlag,    // 判斷角色旗標: 判斷角色flag是否可以執行該事件
        [XmlEnum("為玩家召喚怪物")] SummonForPlayer,    // 為玩家召喚怪物
        [XmlEnum("隊伍其他人觸發事件")] SentEventToGroup,  // 隊伍其他人觸發事件
        /// <summary>
        /// SetStageClear is 61, the last value. Add new events after it so existing numbers stay
        /// fixed.
        /// </summary>
        [XmlEnum("標示地圖已通關")] SetStageClear,
    };
}
