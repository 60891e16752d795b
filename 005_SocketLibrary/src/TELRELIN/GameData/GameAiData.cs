/*
 * Holds one AI behaviour row read from settings. It carries a probability and an interval, two
 * conditions with three integer parameters each, and one action with four parameters. It also
 * names a follow-up AI and that AI's own interval. Every field is filled by the base class's Get
 * helpers as field initializers run, so each instance reflects the row being read when it is
 * constructed.
 */
using System.Linq;
using TELRELIN.Game.CharacterSystem;
using TELRELIN.Game.MagicSystem;

namespace TELRELIN.GameData
{
    public sealed class _AI_ : _GAME_SETTING_<_AI_>
    {
        // 防禦裝置遊戲屬性ID
        public const int StageDefendDeviceID = 201;

        public int nProb = GetInt("prob", 1000);
        public int nInterval = GetInt("interval");

        // 條件
        public enum Cond
        {
            None = 0, // 無條件
            HaveTarget = 1, // 是否有目標
            SelfHP = 2, // 判斷自己HP
            TargetHP = 3, // 判斷目標HP
            SelfBuff = 4, // 判斷自己是否有Buff
            TargetBuff = 5, // 判斷目標是否有Buff
            TargetDistance = 6, // 判斷自己與目標的距離
            RangeEnemy = 7, // 判斷特定範圍內敵人的數量
            FriendHP = 8, // 判斷特定公會成員HP最低的是誰
            SummonCount = 9, // 召喚計數
            CastTimes = 10, // 技能使用次數
            Num
        }

        /// <summary>
        /// Reads two condition columns and casts each integer to Cond. A value with no matching
        /// member is kept as a plain number.
        /// </summary>
        public Cond[] cond = GetMultipleAttributeToIntArray("cond", 2).Select(i => (Cond)i).ToArray();
        public int[,] nCondParam = GetMultipleAttributeToIntArray2D("cond_param{0}_{1}", 2, 3);

        // 動作
        public enum Act
        {
            None = 0, // 發呆
            RandomMove = 1, // 隨機移動, 參數1:範圍、參數2:播放動作
            ScanTarget = 2, // 掃描目標, 參數1:掃描範圍、參數2,3:比較條件方式與數值
            Cast = 3, // 施照Cast表的技能, 需消耗魔力Mp
            RemoveRevenge = 4, // 移除受恨
            SetLife = 5, // 設定怪物血量

            Num
        }

        public Act act = (Act)GetInt("act");
        public int[] nActParam = GetMultipleAttributeToIntArray("act_param", 4);

        public uint uNextAI = GetUInt("nextAI");
        public int nIntervalNextAI = GetInt("interval_nextAI");

        public _AI_()
        {
        }
    }
}
