namespace TELRELIN.GameData
{
    /// <summary>
    /// M2C_CanCatchQuest.cResult: 可否接任務的結果 (數值同 QuestManagerBase.GetCanCatchQuest 與 _QUEST_.CanCatchQuestResultToString)
    /// </summary>
    public enum _QUESTRESULT_ : byte
    {
        /// <summary>
        /// The byte base type limits values to 0–255, and zero has no name here.
        /// </summary>
        OK = 1,
        INVALID_ACTIVITY_DATE = 203,
        FAIL_REPORT_COUNT_ZERO = 249,
        FAIL_ALREADY_QUEST_PASS = 250,
        FAIL_NOT_PASSED_PRE_QUEST = 252,
    }
}
