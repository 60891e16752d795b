/*
 * Loads tutorial steps keyed by tutorial id in the upper 16 bits and a step counter in the lower
 * 16 bits. This lets Range fetch all steps of one tutorial in key order. Each step also states
 * which stages it applies to through a signed stage value.
 */
using System;
using System.Collections.Generic;
using TELRELIN.Game.TutorialSystem;

namespace TELRELIN.GameData
{
    /// <summary>
    /// 教學進行設置
    /// </summary>
    public sealed class _TUTORIAL_ : _GAME_SETTING_<_TUTORIAL_>
	{
        #region 私有屬性
        private static uint m_qLastKey;

        private static _GAME_SETTING_<uint, _TUTORIAL_>.KeyFunc m_KeyFunc = (out uint key) =>
        {
            // A row with id 0 gives key 0 and is rejected. Example: two consecutive rows with id 3
            // get keys 0x30000 and 0x30001.
            key = GetUInt("id") << 16;
            if (key == 0)
                return false;

            // The counter goes up only when the previous accepted row had the same id. Otherwise
            // the key restarts at id << 16.
            if ((m_qLastKey >> 16) == (key >> 16))
                key = m_qLastKey += 1;
            else
                m_qLastKey = key;

            return true;
        };

        #endregion
        #region 欄位

        /// <summary>
        /// 轉職教學編號
        /// </summary>
        public const uint TutorialChangeToJob = 2;

        /// <summary>
        /// 名稱
        /// </summary>
        public string pName = GetString("name");

        /// <summary>
        /// 進入教學前說的話
        /// </summary>
        public string[] pPreMsg = GetStringArray("pre_msg");

        /// <summary>
        /// 離開教學後說的話
        /// </summary>
        public string pPostMsg = GetString("post_msg");

        /// <summary>
        /// 目標副本:
        /// 1.小於零: 表示除了此地圖之外
        /// 0表示全部地圖:
        /// 大於零: 進入此地圖包含此地圖
        /// </summary>
        public int Stage = GetInt("stage");
        
        /// <summary>
        /// 功能
        /// </summary>
        public TutorialFunction Function = (TutorialFunction)(GetByte("function"));

        /// <summary>
        /// 參數
        /// </summary>
        public string[] pParams = GetMultipleAttributeToStringArray("param",3);
        #endregion

        public bool MatchTargetStage(uint stageId)
        {
            // Stage 0 matches every stage, and a positive value matches only that stage. A
            // negative value matches every stage except its absolute value: with Stage -5, stage 5
            // fails and stage 6 passes.
            if (0 == this.Stage)
                return true;
            if (0 < this.Stage && stageId == this.Stage)
                return true;
            if (0 > this.Stage && stageId != -this.Stage)
                return true;
            return false;
        }

        /// <summary>
        /// 載入教學
        /// </summary>
        /// <param name="Data_list"></param>
        public static void Load(List<Dictionary<string, string>> Data_list)
		{
            _GAME_SETTING_<uint, _TUTORIAL_>.Load(Data_list, m_KeyFunc);
		}
		/// <summary>
		/// 查詢指定教學的所有步驟
		/// </summary>
		/// <param name="id"></param>
		/// <returns></returns>
        public static List<_TUTORIAL_> Range(uint id)
		{
            // Keys from id << 16 up to that value plus 0xFFFF cover every step counter of one
            // tutorial.
            return RangeData(id << 16, (id << 16) + 0xffff);
		}
    }
}
