using System;
using System.Collections.Generic;
using System.Threading;

namespace TELRELIN.GameData
{
	using TELRELIN.Game;

	public sealed class _FEAT_STEP_ : _GAME_SETTING_<ulong, _FEAT_STEP_>, IRewardItem, IFeatCounterKeyParam
	{
		public enum TYPE : UInt16
		{
			NONE = 0, /// 備註欄, only complete after all done
			[Obsolete]		GROUP_DONE = 1, /// 就緒欄, must all chkDone

			LOGIN_SUM = 101,	/// [param0,none,none,none,none] 累計登入x次. CONT_TYPE must be ONCE.
			GACHA_GOLD = 201,
			GACHA_POINT = 202,
			TEAM_UP = 301,

			MOB_KILL = 401,		/// [kill_count,mob_id,stage_id,race,none]
			MOB_ALBUM = 402,

			CHAR_ATTR_BAT_PWR = 501,
			CHAR_ATTR_ATK = 502,		/// [value,element,none,none,none]
			CHAR_ATTR_DEF = 503,		/// [value,element,none,none,none]
			CHAR_ATTR_HP = 504,
			CHAR_ATTR_MP = 505,
			CHAR_ATTR_ATK_PHY = 506,
			CHAR_ATTR_ATK_MAG = 507,
			CHAR_ATTR_DEF_PHY = 508,
			CHAR_ATTR_DEF_MAG = 509,
			CHAR_ATTR_DODGE = 510,
			CHAR_ATTR_HIT = 511,
			CHAR_ATTR_CRITICAL = 512,

			SOCIAL_FOLLOW_TO = 611,
			SOCIAL_FOLLOW_FROM = 612,

			SOCIAL_GUILD_JOIN = 651,
			SOCIAL_GUILD_LEFT = 652,

			JOB_LEVEL = 701,			/// [sum(lv),job,none,none,none]
			JOB_CHANGE = 702,

			SKILL_USE = 801,
			SKILL_LV_UP = 802,

			EQP_MERGE = 901,
			EQP_MERGE_MAX = 902,
			EQP_BREAK_THRU = 903,
			EQP_MERGE_ELEMENT = 904,	/// [count, element,rank,type,level]
			EQP_MERGE_ELEMENT_MAX = 905,/// [count, element,rank,type, none]
			EQP_BREAK_ELEMENT = 906,	/// [count, element,rank,type, breakthru]

			QST_REPORT = 1001,			/// [1, btl_qst_id, none, none, none]
			QST_REPORT_GROUP = 1002,	/// [count, file_group , none, none, none]
			QST_PASSED = 1003,			/// [1, qst_id, none, none, none]
			QST_REPORT_TAB = 1004,		/// [count, file_tab , none, none, none]

			FEAT_CLAIM_GROUP = 1101,	/// [count, feat_group, none, none, none]
			FEAT_CLAIM_TAB = 1102,		/// [count, feat_tab , none, none, none]

			LOGIN_TIME = 1201,			/// [seconde, none, none, none, none] 累計登入x秒.

			PROGRESS = 65535,
		}

		public uint feat_id = GetUInt("feat_id");
		/// <summary>
		/// Low 32 bits of the key, which is this row's position within its feat, starting at 0.
		/// </summary>
		public uint step_id;	// cut ulong to uint
		public ulong id;

		public uint[] ItemsId
		{
			get { return mItems; }
		}
		public byte[] ItemsRank
		{
			get { return mItemsRank; }
		}
		private uint[] mItems = GetUIntArray("rwd_items");
		private byte[] mItemsRank = GetByteToArray("rwd_items_rank");

		public TYPE Type { get { return type; } }

		/// <summary>
		/// The value is cast to 16 bits, so only its low 16 bits select the TYPE.
		/// </summary>
		public TYPE type = (TYPE)(UInt16)GetUInt("type");

		/// <summary>
		/// Always five entries. SetData reads indices 0 to 4.
		/// </summary>
		public int[] param = GetMultipleAttributeToIntArray("param", 5);
		public string pName = GetString("name");

		public _FEAT_STEP_()
		{
			id = m_Key;		// key by runtime
			// Feat 7's third row has key 0x0000000700000002, so step_id is 2.
			step_id = (UInt32)( m_Key & 0xFFFFFFFFUL);	// cut ulong to uint
			SetData();
		}

		public static void Load(List<Dictionary<string, string>> Data_list)
		{
			// make sure _FEAT_.Load first
			if (Data_list == null) return;

			Logger.Instance.Debug("Begin SpinWait wait _FEAT_ loading by _FEAT_STEP_ load");
			// Spins until _FEAT_ reports Done, because SetData reads _FEAT_ data for LOGIN_SUM
			// steps. If _FEAT_ never finishes, this thread never returns.
			while (!_FEAT_.Done)
				Thread.SpinWait(4);
			Logger.Instance.Debug("End SpinWait wait _FEAT_ loading by _FEAT_STEP_ load");

			// Reset so numbering restarts at step 0 on every load instead of continuing from the
			// previous one.
			g_LastKey = 0;

			Load(Data_list, m_KeyFunc);
		}

		private static KeyFunc m_KeyFunc = (out ulong key) =>
		{
			// feat_id fills the high 32 bits. A zero feat_id gives key 0, and the row is skipped.
			key = (((ulong)GetUInt("feat_id")) << 32) + 0;	// step_id will be set to every step be unique sequence.
			if (key == 0)
				return false;
			// Consecutive rows of one feat are numbered 7<<32, 7<<32 + 1, and so on. Rows of a
			// feat must be contiguous, or a later run restarts at step 0 and repeats a key.
			if ((g_LastKey >> 32) == (key >> 32))
				key = ++g_LastKey;
			else
				g_LastKey = key;
			return true;
		};

		private static ulong g_LastKey;

		public static List<_FEAT_STEP_> GetFeatSteps(UInt32 featID)
		{
			// Covers every step of the feat, from step 0 up to 0xFFFFFFFF.
			return RangeData(((UInt64)featID) << 32, (((UInt64)featID) << 32) + 0xFFFFFFFFUL);
		}
		public static _FEAT_STEP_ GetFeatStep(UInt32 featID, UInt32 stepIdx)
		{
			// stepIdx is 0 for the feat's first loaded row.
			return GetData((((UInt64)featID) << 32) + stepIdx);
		}

		public int needAmount { get; private set; }
		public UInt32 GroupId { get; private set; }
		public UInt32 JobType { get; private set; }
		public UInt32 MobId { get; private set; }
		public UInt32 StageId { get; private set; }
		public UInt32 Race { get; private set; }
		public UInt32 QuestId { get; private set; }
		public UInt32 QuestGroup { get; private set; }
		public Byte QuestTab { get; private set; }
		public UInt32 FeatGroup { get; private set; }
		public Byte FeatTab { get; private set; }
		public Byte MergeElement { get; private set; }
		public Byte EquipRank { get; private set; }
		public Byte EquipType { get; private set; }
		public int EquipLV { get; private set; }
		public Byte BreakThru { get; private set; }
		public Byte AgosElement { get; private set; }

		/// <summary>
		/// Field initializers run before the constructor body, so type and param are already filled
		/// when this runs.
		/// </summary>
		private void SetData()
		{
			switch (type)
			{
				case TYPE.MOB_KILL:	// [kill_count,mob_id,stage_id,race,none]
					needAmount = param[0];
					MobId = (UInt32)param[1];
					StageId = (UInt32)param[2];
					Race = (UInt32)param[3];
					break;

				case TYPE.JOB_LEVEL:	// [sum(lv),job,none,none,none]
					needAmount = param[0];
					JobType = (UInt32)param[1];
					break;

				// Fixed at 1. The params are ignored.
				case TYPE.SOCIAL_GUILD_JOIN:	// [none,none,none,none,none]	完成“加入公會”： 達成一項需求即可
					needAmount = 1;
					break;

				case TYPE.LOGIN_SUM:			// [累計登入次數,none,none,none,none]  累計登入x次. CONT_TYPE must be ONCE.
					// A LOGIN_SUM step is allowed only when its feat's group symbol is
					// CONT_TYPE.ONCE. Otherwise it throws, which aborts the load.
					var feat_step = _FEAT_.GetSymbol(_FEAT_.GetData(feat_id).uGroup);
					if (_FEAT_.CONT_TYPE.ONCE != feat_step.cont_type)
					{
						string what = $" TYPE.LOGIN_SUM must as CONT_TYPE.ONCE for {new { featid = feat_id, id = step_id, }}";
						Logger.Instance.Error(what);
						throw new Exception(what);
					}
					needAmount = param[0];
					break;

				case TYPE.CHAR_ATTR_ATK:	// [value,element,none,none,none]
				case TYPE.CHAR_ATTR_DEF:	// [value,element,none,none,none]
					needAmount = param[0];
					// Only the low 8 bits of param[1] are kept.
					AgosElement = (byte)param[1];
					break;

				case TYPE.GACHA_GOLD:
				case TYPE.GACHA_POINT:
				case TYPE.TEAM_UP:
				case TYPE.MOB_ALBUM:
				case TYPE.CHAR_ATTR_BAT_PWR:
				case TYPE.CHAR_ATTR_HP:
				case TYPE.CHAR_ATTR_MP:
				case TYPE.CHAR_ATTR_ATK_PHY:
				case TYPE.CHAR_ATTR_ATK_MAG:
				case TYPE.CHAR_ATTR_DEF_PHY:
				case TYPE.CHAR_ATTR_DEF_MAG:
				case TYPE.CHAR_ATTR_DODGE:
				case TYPE.CHAR_ATTR_HIT:
				case TYPE.CHAR_ATTR_CRITICAL:
				case TYPE.SOCIAL_FOLLOW_TO:
				case TYPE.JOB_CHANGE:
				case TYPE.SKILL_USE:
				case TYPE.SKILL_LV_UP:
				case TYPE.EQP_MERGE:		// [count,element,rank,type,none]
				case TYPE.EQP_MERGE_MAX:	// [count,element,rank,type,none]
				case TYPE.EQP_BREAK_THRU:	// [count,element,rank,type,breakthru]
				case TYPE.LOGIN_TIME:		// [秒數,none,none,none,none]
					needAmount = param[0];
					break;

				case TYPE.EQP_MERGE_ELEMENT:		// [count, element,rank,type,level]
					needAmount = param[0];
					MergeElement = (byte)param[1];
					EquipRank = (byte)param[2];
					EquipType = (byte)param[3];
					EquipLV = param[4];
					break;
				case TYPE.EQP_MERGE_ELEMENT_MAX:	// [count, element,rank,type, none]
					needAmount = param[0];
					MergeElement = (byte)param[1];
					EquipRank = (byte)param[2];
					EquipType = (byte)param[3];
					break;
				case TYPE.EQP_BREAK_ELEMENT:	// [count, element,rank,type, breakthru]
					needAmount = param[0];
					MergeElement = (byte)param[1];
					EquipRank = (byte)param[2];
					EquipType = (byte)param[3];
					BreakThru = (byte)param[4];
					break;

				case TYPE.QST_REPORT:			// [count, btl_qst_id, none, none, none]
					needAmount = param[0];
					QuestId = (UInt32)param[1];
					break;

				case TYPE.QST_REPORT_GROUP:		// [count, file_group , none, none, none]
					needAmount = param[0];
					QuestGroup = (UInt32)param[1];
					break;

				case TYPE.QST_REPORT_TAB:		// [count, file_tab , none, none, none]
					needAmount = param[0];
					QuestTab = (Byte)param[1];
					break;

				// param[0] is ignored and the amount is always 1.
				case TYPE.QST_PASSED:			// [1, qst_id, none, none, none]
					needAmount = 1;
					QuestId = (UInt32)param[1];
					break;

				case TYPE.FEAT_CLAIM_GROUP:		// [count, feat_group, none, none, none]
					needAmount = param[0];
					FeatGroup = (UInt32)param[1];
					break;

				case TYPE.FEAT_CLAIM_TAB:		// [count, file_tab , none, none, none]
					needAmount = param[0];
					FeatTab = (Byte)param[1];
					break;

				// Unhandled types still take param[0] as the amount after the warning.
				default: // 尚未處理 TYPE
					Logger.Instance.Warning("FeatStep{0}.{1} type.[{2}] is not complete yet, will be hide ? .", feat_id, step_id, type);
					needAmount = param[0];
					break;
			}
		}

		// key.32 (step_id 1..) is incresing .
		// classify data2list: [feat_id].[step_id..]
		// dictionary list: [keyA.step_id] = data
		#region Feat Counter Key

		public UInt64 CounterKey()
		{
			return Game.FEAT.CounterKey(this);
		}
		#endregion
	}
}
