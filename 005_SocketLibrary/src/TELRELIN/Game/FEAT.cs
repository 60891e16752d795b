/*
 * Builds 64-bit counter keys for feat steps by packing a step type and its parameters into fixed
 * bit fields. It also maps a feat step ID to its feat's group through the game-setting tables.
 * CounterKey picks a field layout per step type, so two steps share a counter only when their type
 * and packed fields match. Masks cut each parameter to its field width before packing, so
 * out-of-range values lose their high bits instead of spilling into neighbouring fields.
 */
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.Structure;
using _FEAT_ = TELRELIN.GameData._FEAT_;
using _FEAT_STEP_ = TELRELIN.GameData._FEAT_STEP_;
namespace TELRELIN.Game
{
    /// <summary>
    /// 任務成就巨集統整
    /// </summary>
    public static class FEAT
    {
        /// <summary>
        /// 方便開關
        /// </summary>
        public static readonly bool ENABLE = true;
        /// <summary>
        /// 巨集
        /// </summary>
        public const int DEMAND_PARAM_SIZE = 5;
        /// <summary>
        /// 巨集
        /// </summary>
        public const double CLAIM_EXTEND_DAY = 3;
        /// <summary>
        /// 取 step key, 進度任務專用
        /// </summary>
        /// <param name="featId">任務id</param>
        /// <returns>key</returns>
        public static ulong CounterKeyProgress(uint featId)
        {
            // Puts 0xffff in bits 32 to 47 and the feat ID in the low 32 bits; feat 5 gives
            // 0xFFFF00000005.
            ulong val = 0;
            val |= 0xffff;
            val <<= 32;
            val |= featId;
            return val;
        }
        /// <summary>
        /// 取 metric key, 特殊任務專用
        /// 但原來的key會有 type step mob stage race 這些欄位
        /// 若沒有則填0
        /// *NOTICE* metric不可以單靠race判斷！應使用race+對方level來判斷
        /// 因為這裡的race是特殊的，目前無法區分該race的等級
        /// </summary>
        /// <param name="type">type of feat</param>
        /// <returns>key</returns>
        public static ulong CounterKey(_FEAT_STEP_.TYPE type)
        {
            // Only Type is set on the param object, so any layout that reads other fields packs
            // whatever values that object starts with.
            return CounterKey(new FeatCounterKeyParam() { Type = type });
        }
        /// <summary>
        /// 取 metric key, 特殊任務專用
        /// 但原來的key會有 type step mob stage race 這些欄位
        /// 若沒有則填0
        /// *NOTICE* metric不可以單靠race判斷！應使用race+對方level來判斷
        /// 因為這裡的race是特殊的，目前無法區分該race的等級
        /// </summary>
        /// <param name="param">param of feat for key value</param>
        /// <returns>key</returns>
        public static ulong CounterKey(IFeatCounterKeyParam param)
        {
            ulong val = 0;
            switch (param.Type)
            {
                // Layout is the type from bit 48 up, the mob ID in bits 24 to 47, the stage in
                // bits 4 to 23 and the race in bits 0 to 3; type T with mob 0x10, stage 2 and race
                // 3 gives (T<<48)|0x10000023.
                case _FEAT_STEP_.TYPE.MOB_KILL:
                    val |= (ushort)_FEAT_STEP_.TYPE.MOB_KILL;
                    val <<= 24; val |= param.MobId & 0xffffff;
                    val <<= 20; val |= param.StageId & 0xfffff;
                    val <<= 4; val |= param.Race & 0xf;
                    break;
                case _FEAT_STEP_.TYPE.SKILL_USE:
                    // Only the type is kept, so all skill uses share one counter.
                    val |= (ushort)_FEAT_STEP_.TYPE.SKILL_USE;
                    break;
                case _FEAT_STEP_.TYPE.QST_REPORT:
                    val |= (ushort)_FEAT_STEP_.TYPE.QST_REPORT;
                    // The type sits 24 bits above a 24-bit quest ID; IDs above 0xFFFFFF lose their
                    // high bits.
                    val <<= 24; val |= param.QuestId & 0xffffff;
                    break;
                case _FEAT_STEP_.TYPE.QST_REPORT_GROUP:
                    val |= (ushort)_FEAT_STEP_.TYPE.QST_REPORT_GROUP;
                    val <<= 24; val |= param.QuestGroup & 0xffffff;
                    break;
                case _FEAT_STEP_.TYPE.QST_REPORT_TAB:
                    val |= (ushort)_FEAT_STEP_.TYPE.QST_REPORT_TAB;
                    // Tab values get a single byte below the type.
                    val <<= 8; val |= (ulong)param.QuestTab & 0xff;
                    break;
                case _FEAT_STEP_.TYPE.FEAT_CLAIM_GROUP:
                    val |= (ushort)_FEAT_STEP_.TYPE.FEAT_CLAIM_GROUP;
                    val <<= 24; val |= param.FeatGroup & 0xffffff;
                    break;
                case _FEAT_STEP_.TYPE.FEAT_CLAIM_TAB:
                    val |= (ushort)_FEAT_STEP_.TYPE.FEAT_CLAIM_TAB;
                    val <<= 8; val |= (ulong)param.FeatTab & 0xff;
                    break;
                case _FEAT_STEP_.TYPE.EQP_MERGE_ELEMENT:
                    // The type starts at bit 32, then element, rank, equip type and level take one
                    // byte each from bit 24 down to bit 0.
                    val |= (ushort)_FEAT_STEP_.TYPE.EQP_MERGE_ELEMENT;
                    val <<= 8;
                    val |= (ulong)param.MergeElement & 0xff;
                    val <<= 8;
                    val |= (ulong)param.EquipRank & 0xff;
                    val <<= 8;
                    val |= (ulong)param.EquipType & 0xff;
                    val <<= 8;
                    val |= (ulong)param.EquipLV & 0xff;
                    break;
                case _FEAT_STEP_.TYPE.EQP_MERGE_ELEMENT_MAX:
                    // Same fields as EQP_MERGE_ELEMENT without the level byte, so the type starts
                    // at bit 24 rather than bit 32.
                    val |= (ushort)_FEAT_STEP_.TYPE.EQP_MERGE_ELEMENT_MAX;
                    val <<= 8;
                    val |= (ulong)param.MergeElement & 0xff;
                    val <<= 8;
                    val |= (ulong)param.EquipRank & 0xff;
                    val <<= 8;
                    val |= (ulong)param.EquipType & 0xff;
                    break;
                case _FEAT_STEP_.TYPE.EQP_BREAK_ELEMENT:
                    // Same as the merge layout, with the break-through value in the lowest byte in
                    // place of level.
                    val |= (ushort)_FEAT_STEP_.TYPE.EQP_BREAK_ELEMENT;
                    val <<= 8;
                    val |= (ulong)param.MergeElement & 0xff;
                    val <<= 8;
                    val |= (ulong)param.EquipRank & 0xff;
                    val <<= 8;
                    val |= (ulong)param.EquipType & 0xff;
                    val <<= 8;
                    val |= (ulong)param.BreakThru & 0xff;
                    break;
                //============================ 專門收集事件數
                //=== 事件
                case _FEAT_STEP_.TYPE.SOCIAL_GUILD_JOIN:
                    // These three types get key 0; GetValue answers them from live character state
                    // rather than a stored counter.
                    break;
                //=== 查詢
                case _FEAT_STEP_.TYPE.JOB_LEVEL:
                    break;
                case _FEAT_STEP_.TYPE.QST_PASSED:
                    break;

                // 統一格式
                default:
                    // Every other type keys on the type alone, like SKILL_USE.
                    val |= (ushort)param.Type;
                    break;
            }
            return val;
        }
        /// <summary>
        /// 取step所在的grp
        /// </summary>
        /// <param name="featstep_id"></param>
        /// <returns> grp </returns>
        public static uint GetStepGroup(ulong featstep_id)
        {
            // Returns 0 if either the step or its feat is missing from the settings tables.
            var step = _GAME_SETTING_<ulong, _FEAT_STEP_>.GetData(featstep_id);
            if (step == null) return 0;
            var feat = _GAME_SETTING_<uint, _FEAT_>.GetData(step.feat_id);
            if (feat == null) return 0;
            return feat.uGroup;
        }
    }
}
