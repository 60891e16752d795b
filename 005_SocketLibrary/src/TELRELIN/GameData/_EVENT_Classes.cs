/*
 * Typed views over the parameter slots each _EVENT_ carries: every subclass gives names to
 * positions in the inherited integer slots nParam and string slots pParam, casting them to uint,
 * byte, bool, Int64, float, double or an enum. The getters read the slots on every access, so they
 * reflect whatever the base object holds at that moment. Several classes also fill a uint array
 * from the "pparam1" setting through _GAME_SETTING_ when the object is created. Many classes place
 * int slots named for outcomes beside the value they test, and the order of those slots differs
 * from class to class. TutorialFunction numbers the kinds of tutorial step.
 */
using System;

using GatBlock = TELRELIN.GameData.GatBlock;
using DB_DATA = TELRELIN.Network.Protocols.Structure.DB_DATA;
using DB_ITEM_DATA = TELRELIN.Network.Protocols.Structure.DB_ITEM_DATA;
using DB_QUEST = TELRELIN.Network.Protocols.Structure.DB_QUEST;

namespace TELRELIN.GameData
{
    /// <summary>
    /// Summary is fixed at 1 and each later member counts up by one, so Delay is 2, WaitMobility is
    /// 4 and PlayerVoice is 23. Inserting a member in the middle renumbers every member after it,
    /// so new members go at the end if the stored numbers must stay the same.
    /// </summary>
    public enum TutorialFunction : int
    {
        /// <summary> P1: STR  STRING </summary>
        Summary = 1,

        /// <summary> P1: DWORD  MILLISEC </summary>
        Delay,

        /// <summary> P1: DWORD  MAP, P2: float  X, P3: float  Z </summary>
        SendRequestMove,

        /// <summary> P1: DWORD MAP, P2: float X, P3: float Z, P4: bool ExceptAI </summary>
        WaitMobility,

        /// <summary> P1: STR 貼紙名稱 </summary>
        AssignClickStageArea,

        /// <summary> P1: DWORD MapID </summary>
        AssignClickTalkable,

        /// <summary> P1: DWORD MapID </summary>
        AssignClickMonster,
        AssignKillMonster,
        AssignClearMonster,
        /// <summary> P1: DWORD 指定 Component 的 TagID </summary>
        AssignClickTargetComponent,

        AssignClickQuestBoardItem,
        AssignClickChangeEquip,
        AssignClickChangeJob,
        AssignClickHotkey,

        /// <summary> P1: DWORD OpenTabTypeID </summary>
        AssignClickAlertButton,

        /// <summary> P1: DWORD 指定 Component 的 TagID </summary>
        InactiveTargetComponent,

        /// <summary> P1: DWORD 指定 Component 的 TagID </summary>
        ActiveTargetComponent,

        CompleteDialog,
        WaitStage,

        /// <summary> P1: bool 啟動 否則關閉 </summary>
        ControlAutoBattle,

        /// <summary> P1: DWORD Session ID </summary>
        ContinueTutorial,

        /// <summary> P1: DWORD flag, P2: bool value </summary>
        ModifyFlag,

        PlayerVoice,
    }

    /// <summary>
    /// Slot 0 holds the fail outcome and slots 1 and 2 hold the values to add and delete.
    /// </summary>
    public class _EVENT_ModifyJob : _EVENT_
    {
        public int EventFail { get { return nParam[0]; } }
        /// <summary>
        /// An explicit int-to-uint cast wraps in an unchecked context, so a stored -1 reads back as
        /// 4294967295.
        /// </summary>
        public uint Add { get { return (uint)nParam[1]; } }
        public uint Del { get { return (uint)nParam[2]; } }
    }
    public class _EVENT_AddJobExp : _EVENT_
    {
        public int EventFail { get { return nParam[0]; } }
        public uint Job { get { return (uint)nParam[1]; } }
        /// <summary>
        /// Exp is widened to Int64 from an integer slot, so it can never exceed the range of the
        /// stored element despite the wider return type.
        /// </summary>
        public Int64 Exp { get { return nParam[2]; } }
    }
    
    /// <summary>
    /// The layout is three outcome slots (less, equal, greater) at 0 to 2, then the item at 3 and
    /// the count at 4. CondPartner uses the same outcome order but puts its count at 3.
    /// </summary>
    public class _EVENT_CondItem : _EVENT_
    {
        public int EventLess { get { return nParam[0]; } }
        public int EventEqual { get { return nParam[1]; } }
        public int EventGreater { get { return nParam[2]; } }
        public uint Item { get { return (uint)nParam[3]; } }
        public int Count { get { return nParam[4]; } }
    }
    public class _EVENT_MakeItem : _EVENT_
    {
        public int EventFail { get { return nParam[0]; } }
        public uint Item1 { get { return (uint)nParam[1]; } }
        public int Count1 { get { return nParam[2]; } }
        public uint Item2 { get { return (uint)nParam[3]; } }
        public int Count2 { get { return nParam[4]; } }
    }
    
    public class _EVENT_CondQuest : _EVENT_
    {
        public int EventQuestPassed { get { return nParam[0]; } }
        public int EventQuestReportable { get { return nParam[1]; } }
        public int EventQuestOnGoing { get { return nParam[2]; } }
        public int EventQuestValid { get { return nParam[3]; } }
        public int EventQuestInvalid { get { return nParam[4]; } }
        public uint[] quests { get { return m_quests; } }

        /// <summary>
        /// The field initializer runs once per instance, before the base constructor body, and is a
        /// static call, so it does not depend on the base object's slots. Unlike the nParam
        /// getters, the array reference is fixed for the life of the instance.
        /// </summary>
        private uint[] m_quests = _GAME_SETTING_<uint, _EVENT_>.GetUIntArray("pparam1");
    }
    public class _EVENT_AddQuest : _EVENT_
    {
        public int EventFail { get { return nParam[0]; } }
        public int EventCheckDaily { get { return nParam[1]; } }
        /// <summary>
        /// Unlike CondQuest, this is a public field, so callers can replace the array after
        /// construction.
        /// </summary>
        public uint[] quests = _GAME_SETTING_<uint,_EVENT_>.GetUIntArray("pparam1");
    }
    /// <summary>
    /// This class declares no members of its own, so everything it offers comes from _EVENT_.
    /// </summary>
    public class _EVENT_StartQuest: _EVENT_
    {
    }
    public class _EVENT_FailQuest : _EVENT_
    {
        public uint questId { get { return (uint)nParam[0]; } }
        /// <summary>
        /// This is true only when the slot is exactly 1, so a stored 2 reads as false. Compare
        /// ObjEnable, where any nonzero value counts as true.
        /// </summary>
        public bool IsHideFailEffect { get { return 1 == nParam[1]; } }
        public bool IsSendPartner { get { return 1 == nParam[2]; } }
    }
    
    public class _EVENT_CondBuff : _EVENT_
    {
        public int EventHave { get { return nParam[0]; } }
        public int EventHavent { get { return nParam[1]; } }
        public uint Buff { get { return (uint)nParam[2]; } }
    }
    /// <summary>
    /// Two buff and duration pairs follow the fail slot: Buff1 and MSec1 at 1 and 2, Buff2 and
    /// MSec2 at 3 and 4.
    /// </summary>
    public class _EVENT_AddBuff : _EVENT_
    {
        public int EventFail { get { return nParam[0]; } }
        public uint Buff1 { get { return (uint)nParam[1]; } }
        public int MSec1 { get { return nParam[2]; } }
        public uint Buff2 { get { return (uint)nParam[3]; } }
        public int MSec2 { get { return nParam[4]; } }
    }

    public class _EVENT_CondLeader : _EVENT_
    {
        public int EventLeader { get { return nParam[0]; } }
        public int EventPartner { get { return nParam[1]; } }
        public int EventStranger { get { return nParam[2]; } }
    }
    public class _EVENT_CondPartner : _EVENT_
    {
        public int EventLess { get { return nParam[0]; } }
        public int EventEqual { get { return nParam[1]; } }
        public int EventGreater { get { return nParam[2]; } }
        public int Count { get { return nParam[3]; } }
    }

    public class _EVENT_CondGen : _EVENT_
    {
        public int EventLess { get { return nParam[0]; } }
        public int EventEqual { get { return nParam[1]; } }
        public int EventGreater { get { return nParam[2]; } }
        /// <summary>
        /// A byte cast keeps only the low 8 bits, so a stored 300 reads as 44, since 300 - 256 =
        /// 44. This single tag sits beside the Tags array, which is read from "pparam1" separately.
        /// </summary>
        public byte Tag { get { return (byte)nParam[3]; } }
        public int Count { get { return nParam[4]; } }
        public uint[] Tags = _GAME_SETTING_<uint,_EVENT_>.GetUIntArray("pparam1");
    }
    public class _EVENT_SetGen : _EVENT_
    {
        public byte Tag { get { return (byte)nParam[0]; } }
        public int Count { get { return nParam[1]; } }
    }
    
    public class _EVENT_CondObjEnable : _EVENT_
    {
        public int EventEnable { get { return nParam[0]; } }
        public int EventDisable { get { return nParam[1]; } }
        public byte Tag { get { return (byte)nParam[2]; } }
    }
    public class _EVENT_ObjEnable : _EVENT_
    {
        public byte Tag1 { get { return (byte)nParam[0]; } }
        /// <summary>
        /// Any nonzero value means true here, so both 1 and 2 enable the object.
        /// </summary>
        public bool Enable1 { get { return 0 != nParam[1]; } }
        public byte Tag2 { get { return (byte)nParam[2]; } }
        public bool Enable2 { get { return 0 != nParam[3]; } }
    }

    public class _EVENT_CondGuild : _EVENT_
    {
        public int EventTrue { get { return nParam[0]; } }
        public int EventFalse { get { return nParam[1]; } }
        /// <summary>
        /// All three strings are returned as stored; nothing here parses the operand, operator or
        /// value.
        /// </summary>
        public string sOperand { get { return pParam[0]; } }
        public string sOperator { get { return pParam[1]; } }
        public string sValue { get { return pParam[2]; } }
    }
    
    public class _EVENT_CondGuildMaid : _EVENT_
    {
        /// <summary>
        /// The tag comes first and the outcomes after it, the reverse of CondBuff and
        /// CondObjEnable, where the outcome slots come before the value. Data must match each
        /// class's own layout.
        /// </summary>
        public byte maidTag { get { return (byte)nParam[0]; } }
        public int EventEqual { get { return nParam[1]; } }
        public int EventDiffer { get { return nParam[2]; } }

    }
    public class _EVENT_CondGuildLV : _EVENT_
    {
        /// <summary>
        /// The outcome order here is equal, greater, less, which differs from the less, equal,
        /// greater order used by CondItem, CondPartner and CondGen.
        /// </summary>
        public byte Level { get { return (byte)nParam[0]; } }
        public int EventEqual { get { return nParam[1]; } }
        public int EventGreater { get { return nParam[2]; } }
        public int EventLess { get { return nParam[3]; } }
    }
    
    public class _EVENT_CondGuildRoom : _EVENT_
    {
        public uint roomId { get { return (uint)nParam[0]; } }
        public int EventEqual { get { return nParam[1]; } }
        public int EventDiffer { get { return nParam[2]; } }
    }

    public class _EVENT_CondPartnerReady : _EVENT_
    {
        public int EventTrue { get { return nParam[0]; } }
        public int EventFalse { get { return nParam[1]; } }

        public int x { get { return nParam[2]; } }
        public int z { get { return nParam[3]; } }
        /// <summary>
        /// The float is converted from an integer slot, so distance only ever holds whole numbers
        /// such as 5.0.
        /// </summary>
        public float distance { get { return nParam[4]; } }
    }

    public class _EVENT_QuestList : _EVENT_
    {
        public uint[] quests = _GAME_SETTING_<uint, _EVENT_>.GetUIntArray("pparam1");
    }
    public class _EVENT_SetRaidReset : _EVENT_
    {
        /// <summary>
        /// The double comes from an integer slot, so the reset time has no fractional seconds.
        /// </summary>
        public double resetSecond { get { return nParam[0]; } }
        public int EventFail { get { return nParam[1]; } }
        public uint stageGroup { get { return (uint)nParam[2]; } }
    }

    public class _EVENT_QuestCatch : _EVENT_
    {
        public uint questId { get { return (uint)nParam[0]; } }
    }

    public class _EVENT_Tutorial : _EVENT_
    {
        public uint Tutorial { get { return (uint)nParam[0]; } } // P0
    }

    public class _EVENT_EventSelector : _EVENT_
    {
        /// <summary>
        /// nParam and pParam are indexed independently, so index 0 of each is a different slot: the
        /// count is numeric and the pool is a string.
        /// </summary>
        public int SelectCount { get { return nParam[0]; } }
        public string SelectPool { get { return pParam[0]; } }
    }

    public class _EVENT_EventNPCShop : _EVENT_
    {
        public uint NPCShopID { get { return (uint)nParam[0]; } }
    }

    public class _EVENT_CondPreJob : _EVENT_
    {
        /// <summary>
        /// The job comes first, followed by three outcome slots for pass, fail and deny.
        /// </summary>
        public uint Job { get { return (uint)nParam[0]; } }
        public int PassEvent { get { return nParam[1]; } }
        public int FailEvent { get { return nParam[2]; } }
        public int DenyEvent { get { return nParam[3]; } }
    }

    public class _EVENT_Equip : _EVENT_
    {
        /// <summary>
        /// Equip, RemoveEquipment and SetMagicHotkeys share the same layout of five uint values in
        /// nParam slots 0 to 4.
        /// </summary>
        public uint Item1 { get { return (uint)nParam[0]; } }
        public uint Item2 { get { return (uint)nParam[1]; } }
        public uint Item3 { get { return (uint)nParam[2]; } }
        public uint Item4 { get { return (uint)nParam[3]; } }
        public uint Item5 { get { return (uint)nParam[4]; } }

    }
    public class _EVENT_RemoveEquipment : _EVENT_
    {
        public uint Item1 { get { return (uint)nParam[0]; } }
        public uint Item2 { get { return (uint)nParam[1]; } }
        public uint Item3 { get { return (uint)nParam[2]; } }
        public uint Item4 { get { return (uint)nParam[3]; } }
        public uint Item5 { get { return (uint)nParam[4]; } }

    }
    public class _EVENT_SetMagicHotkeys : _EVENT_
    {
        public uint Group1 { get { return (uint)nParam[0]; } }
        public uint Group2 { get { return (uint)nParam[1]; } }
        public uint Group3 { get { return (uint)nParam[2]; } }
        public uint Group4 { get { return (uint)nParam[3]; } }
        public uint Group5 { get { return (uint)nParam[4]; } }
        
    }

    public class _EVENT_ChangeJob : _EVENT_
    {
        public uint Job { get { return (uint)nParam[0]; } }
    }

    public class _EVENT_CondStage : _EVENT_
    {
        public int EventEqual { get { return nParam[0]; } }
        public int EventNotEqual { get { return nParam[1]; } }
        public uint Stage { get { return (uint)nParam[2]; } }
    }

    public class _EVENT_DebugLog : _EVENT_
    {
        /// <summary>
        /// This is true only when the slot equals exactly 1. Name and Content are the first two
        /// string slots.
        /// </summary>
        public bool IsServerLog { get { return 1 == nParam[0]; } }
        public string Name { get { return pParam[0]; } }
        public string Content { get { return pParam[1]; } }
    }

    public class _EVENT_PlayerLife : _EVENT_
    {
        public int HpValue { get { return nParam[0]; } }
        public int HpRate1000 { get { return nParam[1]; } }
        public int MpValue { get { return nParam[2]; } }
        public int MpRate1000 { get { return nParam[3]; } }
        public int OCP { get { return nParam[4]; } }
    }

    public class _EVENT_CameraMoving : _EVENT_
    {
        public string Positions { get { return pParam[0]; } }

        public _EVENT_CameraMoving() { }
        /// <summary>
        /// This forwards other to the matching base constructor. Because it is protected, only this
        /// class and its subclasses can call it, while the public parameterless constructor serves
        /// ordinary creation.
        /// </summary>
        protected _EVENT_CameraMoving(_EVENT_CameraMoving other) : base(other) { }
    }
    public class _EVENT_MonsterAction : _EVENT_
    {
        public uint MonsterId { get { return (uint)nParam[0]; } }
        public uint MagicId { get { return (uint)nParam[1]; } }
        public string AnimeName { get { return pParam[0]; } }
    }

    public class _EVENT_MonsterRevenge : _EVENT_
    {
        public uint DistanceOfCharacter { get { return (uint)nParam[0]; } }
        public uint SettingId { get { return (uint)nParam[1]; } }
        public bool ClearExisted { get { return 0 != nParam[2]; } }
        /// <summary>
        /// The cast to Int32 is the same type the other int getters return; a negative value is
        /// kept as it is.
        /// </summary>
        public Int32 Revenge { get { return (Int32)nParam[3]; } }

    }

    public class _EVENT_CondCurrentJob : _EVENT_
    {
        public uint JobId { get { return (uint)nParam[0]; } }
        public int EventIdEqual { get { return nParam[1]; } }
        public int EventIdNotEqual { get { return nParam[2]; } }
    }

    public class _EVENT_EventExtra : _EVENT_
    {
        /// <summary>
        /// Kind is byte-backed and starts at 1, so DiscardByNew is 1, IgnoreNew 2, CanReTrigger 3
        /// and RateGameWhenEnd 4.
        /// </summary>
        public enum Kind : byte
        {
            DiscardByNew = 1
            , IgnoreNew, CanReTrigger
            , RateGameWhenEnd
        }
        /// <summary>
        /// The cast performs no range check, so a stored 0 or 5 produces a Kind value with no named
        /// member.
        /// </summary>
        public Kind kind { get { return (Kind)nParam[0]; } }
        /// <summary>
        /// enable and param both read slot 1: enable is true only when the slot is 1, while param
        /// returns the raw number. A stored 5 gives enable false and param 5.
        /// </summary>
        public bool enable { get { return 1 == nParam[1]; } }
        public int param { get { return nParam[1]; } }
    }

    public class _EVENT_CondCharacterFlag : _EVENT_
    {
        public int EventSet { get { return nParam[0]; } }
        public int EventNotSet { get { return nParam[1]; } }
        public TELRELIN.Game.CharacterFlag Flag { get { return (TELRELIN.Game.CharacterFlag)nParam[2]; } }
    }
    
    public class _EVENT_SummonForPlayer : _EVENT_
    {
        /// <summary>
        /// Two monster and count pairs sit in slots 0 and 1 and slots 2 and 3; a count above int
        /// range cannot appear, because it is cast from an int-sized slot.
        /// </summary>
        public uint MonsterId1 { get { return (uint)nParam[0]; } }
        public uint MonsterCount1 { get { return (uint)nParam[1]; } }
        public uint MonsterId2 { get { return (uint)nParam[2]; } }
        public uint MonsterCount2 { get { return (uint)nParam[3]; } }
    }
}
