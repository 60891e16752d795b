/*
 * Typed read-only views over an event's raw parameters: each class derives from
 * _EVENT_.ParamsReader and maps its properties onto fixed slots of the inherited integer array
 * nParam and string array pParam, converting types where needed. Apart from a few arrays parsed
 * from string slot 0 and then cached, every getter reads its slot again on each access and stores
 * nothing. Each class's slot order must therefore match the order in which the event's parameters
 * fill those arrays.
 */
namespace TELRELIN.GameData
{
	/// <summary>
	/// Integer slots 0 and 1 are read independently of each other, and Name is the only string slot
	/// used.
	/// </summary>
	public class SetEventVariableEventParams : _EVENT_.ParamsReader
	{
		public int Add { get { return nParam[0]; } }
		public int Set { get { return nParam[1]; } }
		public string Name { get { return pParam[0]; } }
	}

	/// <summary>
	/// Outcome fields fill slots 0–2 and the compared operand follows in slot 3. CondJobLevel,
	/// CondItem, CondPartner and CondGen use the same layout, with a second operand in slot 4 where
	/// they have one.
	/// </summary>
	public class CondMoneyEventParams : _EVENT_.ParamsReader
	{
		public int EventLess { get { return nParam[0]; } }
		public int EventEqual { get { return nParam[1]; } }
		public int EventGreater { get { return nParam[2]; } }
		public int Money { get { return nParam[3]; } }
	}

	public class AddMoneyEventParams : _EVENT_.ParamsReader
	{
		public int EventFail { get { return nParam[0]; } }
		public int Add { get { return nParam[1]; } }
	}

	public class CondJobLevelEventParams : _EVENT_.ParamsReader
	{
		public int EventLess { get { return nParam[0]; } }
		public int EventEqual { get { return nParam[1]; } }
		public int EventGreater { get { return nParam[2]; } }
		/// <summary>
		/// Casting an int to uint in the default unchecked context reinterprets the bits, so -1
		/// reads as 4294967295. Every uint property in this file behaves this way.
		/// </summary>
		public uint Job { get { return (uint)nParam[3]; } }
		/// <summary>
		/// Casting to byte keeps only the low 8 bits, so 300 becomes 44 and -1 becomes 255. The
		/// same truncation applies to each byte-typed Tag, Level and maidTag.
		/// </summary>
		public byte Level { get { return (byte)nParam[4]; } }
	}

	public class ModifyJobEventParams : _EVENT_.ParamsReader
	{
		public int EventFail { get { return nParam[0]; } }
		public uint Add { get { return (uint)nParam[1]; } }
		public uint Del { get { return (uint)nParam[2]; } }
	}

	public class AddJobExpEventParams : _EVENT_.ParamsReader
	{
		public int EventFail { get { return nParam[0]; } }
		public uint Job { get { return (uint)nParam[1]; } }
		/// <summary>
		/// The int slot widens to long without loss, so Exp stays within int range even though the
		/// property is typed long.
		/// </summary>
		public long Exp { get { return nParam[2]; } }
	}

	public class CondItemEventParams : _EVENT_.ParamsReader
	{
		public int EventLess { get { return nParam[0]; } }
		public int EventEqual { get { return nParam[1]; } }
		public int EventGreater { get { return nParam[2]; } }
		public uint Item { get { return (uint)nParam[3]; } }
		public int Count { get { return nParam[4]; } }
	}

	/// <summary>
	/// The failure field sits in slot 0, followed by two item/count pairs in slots 1–2 and 3–4.
	/// AddBuff pairs its slots the same way.
	/// </summary>
	public class MakeItemEventParams : _EVENT_.ParamsReader
	{
		public int EventFail { get { return nParam[0]; } }
		public uint Item1 { get { return (uint)nParam[1]; } }
		public int Count1 { get { return nParam[2]; } }
		public uint Item2 { get { return (uint)nParam[3]; } }
		public int Count2 { get { return nParam[4]; } }
	}

	public class CondQuestEventParams : _EVENT_.ParamsReader
	{
		/// <summary>
		/// Five outcome fields take integer slots 0–4, and the quest ids are read from string slot
		/// 0 instead.
		/// </summary>
		public int EventQuestPassed { get { return nParam[0]; } }
		public int EventQuestReportable { get { return nParam[1]; } }
		public int EventQuestOnGoing { get { return nParam[2]; } }
		public int EventQuestValid { get { return nParam[3]; } }
		public int EventQuestInvalid { get { return nParam[4]; } }
		private uint[] m_quests = null;
		/// <summary>
		/// The ?? assignment caches the parsed array on first access, but a null result is parsed
		/// again on the next read. AddQuest, CondGen and QuestList cache their arrays the same way.
		/// </summary>
		public uint[] quests{ get { return m_quests ?? (m_quests = ReadStringParamAsUInt32Array (0)); } }
	}

	public class AddQuestEventParams : _EVENT_.ParamsReader
	{
		public int EventFail { get { return nParam[0]; } }
		public int EventCheckDaily { get { return nParam[1]; } }
		private uint[] m_quests = null;
		public uint[] quests{ get { return m_quests ?? (m_quests = ReadStringParamAsUInt32Array (0)); } }
	}

	/// <summary>
	/// Declares no slots of its own, so only the inherited reader members are available.
	/// </summary>
	public class StartQuestEventParams : _EVENT_.ParamsReader
	{
	}

	public class FailQuestEventParams : _EVENT_.ParamsReader
	{
		public uint questId { get { return (uint)nParam[0]; } }
		/// <summary>
		/// Only exactly 1 counts as true, so 2 or -1 read as false. This differs from the != 0
		/// tests in ObjEnable and MonsterRevenge.
		/// </summary>
		public bool IsHideFailEffect { get { return 1 == nParam[1]; } }
		public bool IsSendPartner { get { return 1 == nParam[2]; } }
	}

	public class CondBuffEventParams : _EVENT_.ParamsReader
	{
		public int EventHave { get { return nParam[0]; } }
		public int EventHavent { get { return nParam[1]; } }
		public uint Buff { get { return (uint)nParam[2]; } }
	}

	public class AddBuffEventParams : _EVENT_.ParamsReader
	{
		public int EventFail { get { return nParam[0]; } }
		public uint Buff1 { get { return (uint)nParam[1]; } }
		public int MSec1 { get { return nParam[2]; } }
		public uint Buff2 { get { return (uint)nParam[3]; } }
		public int MSec2 { get { return nParam[4]; } }
	}

	public class CondLeaderEventParams : _EVENT_.ParamsReader
	{
		public int EventLeader { get { return nParam[0]; } }
		public int EventPartner { get { return nParam[1]; } }
		public int EventStranger { get { return nParam[2]; } }
	}

	public class CondPartnerEventParams : _EVENT_.ParamsReader
	{
		public int EventLess { get { return nParam[0]; } }
		public int EventEqual { get { return nParam[1]; } }
		public int EventGreater { get { return nParam[2]; } }
		public int Count { get { return nParam[3]; } }
	}

	public class CondGenEventParams : _EVENT_.ParamsReader
	{
		public int EventLess { get { return nParam[0]; } }
		public int EventEqual { get { return nParam[1]; } }
		public int EventGreater { get { return nParam[2]; } }
		public byte Tag { get { return (byte)nParam[3]; } }
		public int Count { get { return nParam[4]; } }
		private uint[] m_Tags = null;
		/// <summary>
		/// The parsed Tags list is independent of the single byte Tag taken from integer slot 3,
		/// and a caller can read both.
		/// </summary>
		public uint[] Tags { get { return m_Tags ?? (m_Tags = ReadStringParamAsUInt32Array (0)); } }
	}

	public class SetGenEventParams : _EVENT_.ParamsReader
	{
		public byte Tag { get { return (byte)nParam[0]; } }
		public int Count { get { return nParam[1]; } }
	}

	public class CondObjEnableEventParams : _EVENT_.ParamsReader
	{
		public int EventEnable { get { return nParam[0]; } }
		public int EventDisable { get { return nParam[1]; } }
		public byte Tag { get { return (byte)nParam[2]; } }
	}

	/// <summary>
	/// Tags sit in slots 0 and 2, and any nonzero value in slots 1 and 3 means enabled.
	/// </summary>
	public class ObjEnableEventParams : _EVENT_.ParamsReader
	{
		public byte Tag1 { get { return (byte)nParam[0]; } }
		public bool Enable1 { get { return nParam[1] != 0; } }
		public byte Tag2 { get { return (byte)nParam[2]; } }
		public bool Enable2 { get { return nParam[3] != 0; } }
	}

	/// <summary>
	/// The whole comparison is carried as three strings in pParam 0–2, and these getters neither
	/// parse nor validate them.
	/// </summary>
	public class CondGuildEventParams : _EVENT_.ParamsReader
	{
		public int EventTrue { get { return nParam[0]; } }
		public int EventFalse { get { return nParam[1]; } }
		public string sOperand { get { return pParam[0]; } }
		public string sOperator { get { return pParam[1]; } }
		public string sValue { get { return pParam[2]; } }
	}

	public class CondGuildMaidEventParams : _EVENT_.ParamsReader
	{
		/// <summary>
		/// The operand comes first here and the branch fields follow it, the reverse of the
		/// CondMoney layout. CondGuildRoom and CondPreJob also lead with the operand.
		/// </summary>
		public byte maidTag { get { return (byte)nParam[0]; } }
		public int EventEqual { get { return nParam[1]; } }
		public int EventDiffer { get { return nParam[2]; } }
	}

	public class CondGuildLVEventParams : _EVENT_.ParamsReader
	{
		/// <summary>
		/// Slot order is Level, Equal, Greater, Less, so the indexes of the Less and Greater fields
		/// differ from CondJobLevel.
		/// </summary>
		public byte Level { get { return (byte)nParam[0]; } }
		public int EventEqual { get { return nParam[1]; } }
		public int EventGreater { get { return nParam[2]; } }
		public int EventLess { get { return nParam[3]; } }
	}

	public class CondGuildRoomEventParams : _EVENT_.ParamsReader
	{
		public uint roomId { get { return (uint)nParam[0]; } }
		public int EventEqual { get { return nParam[1]; } }
		public int EventDiffer { get { return nParam[2]; } }
	}

	public class CondPartnerReadyEventParams : _EVENT_.ParamsReader
	{
		public int EventTrue { get { return nParam[0]; } }
		public int EventFalse { get { return nParam[1]; } }
		public int x { get { return nParam[2]; } }
		public int z { get { return nParam[3]; } }
		/// <summary>
		/// The int converts implicitly to float: fractional distances cannot be expressed, and
		/// magnitudes above 16777216 may lose precision.
		/// </summary>
		public float distance { get { return nParam[4]; } }
	}

	public class QuestListEventParams : _EVENT_.ParamsReader
	{
		private uint[] m_quests = null;
		public uint[] quests { get { return m_quests ?? (m_quests = ReadStringParamAsUInt32Array(0)); } }
	}

	public class SetRaidResetEventParams : _EVENT_.ParamsReader
	{
		/// <summary>
		/// Although typed double, resetSecond comes from an integer slot, so it is always a whole
		/// number of seconds.
		/// </summary>
		public double resetSecond { get { return nParam[0]; } }
		public int EventFail { get { return nParam[1]; } }
		public uint stageGroup { get { return (uint)nParam[2]; } }
	}

	public class QuestCatchEventParams : _EVENT_.ParamsReader
	{
		public uint questId { get { return (uint)nParam[0]; } }
	}

	public class TutorialEventParams : _EVENT_.ParamsReader
	{
		public uint Tutorial { get { return (uint)nParam[0]; } }
	}

	public class EventSelectorEventParams : _EVENT_.ParamsReader
	{
		public int SelectCount { get { return nParam[0]; } }
		/// <summary>
		/// Returned unparsed as the raw text of string slot 0.
		/// </summary>
		public string SelectPool { get { return pParam[0]; } }
	}

	public class EventNPCShopEventParams : _EVENT_.ParamsReader
	{
		public uint NPCShopID { get { return (uint)nParam[0]; } }
	}

	public class CondPreJobEventParams : _EVENT_.ParamsReader
	{
		public uint Job  { get { return (uint)nParam[0]; } }
		public int PassEvent { get { return nParam[1]; } }
		public int FailEvent { get { return nParam[2]; } }
		public int DenyEvent { get { return nParam[3]; } }
	}

	/// <summary>
	/// Five ids fill slots 0–4. RemoveEquipment and SetMagicHotkeys use the identical five-slot
	/// layout.
	/// </summary>
	public class EquipEventParams: _EVENT_.ParamsReader
	{
		public uint Item1 { get { return (uint)nParam[0]; } }
		public uint Item2 { get { return (uint)nParam[1]; } }
		public uint Item3 { get { return (uint)nParam[2]; } }
		public uint Item4 { get { return (uint)nParam[3]; } }
		public uint Item5 { get { return (uint)nParam[4]; } }
	}

	public class RemoveEquipmentEventParams :_EVENT_.ParamsReader
	{
		public uint Item1 { get { return (uint)nParam[0]; } }
		public uint Item2 { get { return (uint)nParam[1]; } }
		public uint Item3 { get { return (uint)nParam[2]; } }
		public uint Item4 { get { return (uint)nParam[3]; } }
		public uint Item5 { get { return (uint)nParam[4]; } }
	}

	public class SetMagicHotkeysEventParams: _EVENT_.ParamsReader
	{
		public uint Group1 { get { return (uint)nParam[0]; } }
		public uint Group2 { get { return (uint)nParam[1]; } }
		public uint Group3 { get { return (uint)nParam[2]; } }
		public uint Group4 { get { return (uint)nParam[3]; } }
		public uint Group5 { get { return (uint)nParam[4]; } }
	}

	public class ChangeJobEventParams: _EVENT_.ParamsReader
	{
		public uint Job { get { return (uint)nParam[0]; } }
	}

	public class CondStageEventParams: _EVENT_.ParamsReader
	{
		public int EventEqual { get { return nParam[0]; } }
		public int EventNotEqual { get { return nParam[1]; } }
		public uint Stage { get { return (uint)nParam[2]; } }
	}

	public class DebugLogEventParams: _EVENT_.ParamsReader
	{
		public bool IsServerLog { get { return 1 == nParam[0]; } }
		public string Name { get { return pParam[0]; } }
		public string Content { get { return pParam[1]; } }
	}

	public class PlayerLifeEventParams : _EVENT_.ParamsReader
	{
		/// <summary>
		/// Each of the five slots is returned unchanged, and no scaling is applied to the Rate1000
		/// values here.
		/// </summary>
		public int HpValue { get { return nParam[0]; } }
		public int HpRate1000 { get { return nParam[1]; } }
		public int MpValue { get { return nParam[2]; } }
		public int MpRate1000 { get { return nParam[3]; } }
		public int OCP { get { return nParam[4]; } }
	}

	public class CameraMovingEventParams : _EVENT_.ParamsReader
	{
		/// <summary>
		/// Nothing is cached here: each read of Positions calls ReadStringParamAsInt32Array(0)
		/// again.
		/// </summary>
		public int[] Positions { get { return ReadStringParamAsInt32Array (0); } }
	}

	public class MonsterActionEventParams : _EVENT_.ParamsReader
	{
		public uint MonsterId { get { return (uint)nParam[0]; } }
		public uint MagicId { get { return (uint)nParam[1]; } }
		public string AnimeName { get { return pParam[0]; } }
	}

	public class MonsterRevengeEventParams : _EVENT_.ParamsReader
	{
		public uint DistanceOfCharacter { get { return (uint)nParam[0]; } }
		public uint SettingId { get { return (uint)nParam[1]; } }
		public bool ClearExisted { get { return nParam[2] != 0; } }
		public int Revenge { get { return nParam[3]; } }
	}

	public class CondCurrentJobEventParams : _EVENT_.ParamsReader
	{
		public uint JobId { get { return (uint)nParam[0]; } }
		public int EventIdEqual { get { return nParam[1]; } }
		public int EventIdNotEqual { get { return nParam[2]; } }
	}

	public class EventExtraEventParams : _EVENT_.ParamsReader
	{
		public enum Kind : byte
		{
			/// <summary>
			/// 新触发的事件将使旧事件作废(役柱).
			/// 无参数.
			/// </summary>
			DiscardByNew = 1,

			/// <summary>
			/// 正在处理的事件不会被新的事件打断. 使新触发的事件无视(太阳神像).
			/// 无参数.
			/// </summary>
			IgnoreNew = 2,

			/// <summary>
			/// 重新触发事件之时，进行复位(变为可触发)，否则该级的同类事件一生只会触发一次.
			/// 无参数.
			/// </summary>
			CanReTrigger = 3,

			/// <summary>
			/// 游戏结束时发生的. 应对游戏倍率 x0.5, x3.0 等等,
			/// 参数为倍率，小于等于0时代表为0倍，且已被策划调至不弹出0倍对话框
			/// </summary>
			RateGameWhenEnd = 4,
		}

		/// <summary>
		/// Casting through byte first keeps only the low 8 bits, so 257 in slot 0 yields
		/// DiscardByNew. Values with no named member, such as 0 or 5, still produce a Kind.
		/// </summary>
		public Kind kind { get { return (Kind)(byte)nParam[0]; } }
		/// <summary>
		/// enable and param both read slot 1, and enable is true only when param equals 1. So a
		/// RateGameWhenEnd rate of exactly 1 also reads as enabled.
		/// </summary>
		public bool enable { get { return 1 == nParam[1]; } }
		public int param { get { return nParam[1]; } }
	}

	public class CondCharacterFlagEventParams : _EVENT_.ParamsReader
	{
		public int EventSet { get { return nParam[0]; } }
		public int EventNotSet { get { return nParam[1]; } }
		/// <summary>
		/// The slot's bits are reinterpreted as unsigned before the enum conversion, so negative
		/// values become large flag values.
		/// </summary>
		public Game.CharacterFlag Flag { get { return (Game.CharacterFlag)(uint)nParam[2]; } }
	}

	public class SummonForPlayerEventParams : _EVENT_.ParamsReader
	{
		public uint MonsterId1 { get { return (uint)nParam[0]; } }
		public uint MonsterCount1 { get { return (uint)nParam[1]; } }
		public uint MonsterId2 { get { return (uint)nParam[2]; } }
		public uint MonsterCount2 { get { return (uint)nParam[3]; } }
	}

	public class SentEventToGroupEventParams : _EVENT_.ParamsReader
	{
		public uint NextEventID { get { return (uint)nParam[0]; } }
	}

	/// <summary>
	/// Declares no slots, so only the inherited reader members are available.
	/// </summary>
	public class SetStageClearEventParams : _EVENT_.ParamsReader
	{
	}
}
