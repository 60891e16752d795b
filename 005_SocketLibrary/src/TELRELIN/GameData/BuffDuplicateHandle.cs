/*
 * Ways to resolve a buff that is applied while another buff with the same ID or group is present,
 * stored as byte values 0 to 7.
 */
using System;

namespace TELRELIN.GameData
{
    /// 狀態類型
    [Serializable]
    public enum BuffDuplicateHandle : byte
    {
        /// <summary>
        /// Stack is 0, so an unset BuffDuplicateHandle field defaults to stacking.
        /// </summary>
        Stack = 0,              // 重複堆疊:可同時存在幫疊層數
        ReplaceUpgrade = 1,     // 最高等級取代:抵消最高等級狀態，並取代此狀態
        ReplaceGroupMaxTime = 2,// 相同群組並以最大時間取代群組內狀態
        ExptendGroupTime = 3,   // 相同群組延長群組時間
        ReplaceIdMaxTime = 4,   // 相同ID，以最大時間取代ID
        ExptendIdTime = 5,      // 相同ID延長時間
        IgnoreDuplicateId = 6,  // 相同ID不處理
        IgnoreDuplicateGroup = 7,   // 相同群組不處理
    };
}
