/*
 * Holds quest definitions loaded from the settings table. Each row's constructor registers the
 * quest in two static indexes, guild quests by difficulty and quests by group, and builds three
 * _QUESTDEMAND_ entries from its type and param columns. Load clears those indexes, loads all rows
 * and then links every prerequisite to its follow-up quests; after that, _QUESTEX_ rows may
 * replace or annotate demands. The remaining members classify a quest, resolve its NPC objects,
 * map can-catch result codes to display strings and decide visibility from activity records.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using static TELRELIN.Game.QUEST;
using TELRELIN.Game.RewardSystem;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;
using TELRELIN.Game;

namespace TELRELIN.GameData
{
	public class _QUEST_ : _GAME_SETTING_<_QUEST_>
	{
		/// <summary>
		/// Both indexes are filled only by the constructor and emptied only by Load, so a reload
		/// starts from scratch.
		/// </summary>
		public static SortedList<_QUEST_.Difficulty, List<uint>> g_GuildQuest = new SortedList<_QUEST_.Difficulty, List<uint>>();
		public static SortedList<uint, SortedList<uint, _QUEST_>> g_QuestGroups = new SortedList<uint, SortedList<uint, _QUEST_>>();
		/// <summary>
		/// Three demand types and a 3 by 5 parameter grid, with one row of five ints per demand.
		/// </summary>
		private TELRELIN.Game.QUEST.DemandType[] Types = Array.ConvertAll<byte, TELRELIN.Game.QUEST.DemandType>(_GAME_SETTING_<uint, _QUEST_>.GetMultipleAttributeToByteArray("type", 3), (byte i) => (TELRELIN.Game.QUEST.DemandType)i);
        private int[,] nParam = _GAME_SETTING_<uint, _QUEST_>.GetMultipleAttributeToIntArray2D("param{0}_{1}", 3, 5);
		public const int GuildQuestBase = 40000;
		public enum ChangeEquipSlot
		{
			None,
			Head,
			Face,
			Weapon,
			Shield,
			Armor,
			Suit,
			Back,
			Boots,
			Decoration
		}
		public enum ResetType
		{
			Never,
			Always,
			Daily
		}
		public enum ResetReportCount
		{
			Never,
			Daily,
			Activity,
			Date
		}
		public enum QuestType
		{
			None,
			Solo,
			Raid,
			Root
		}
		public enum Difficulty
		{
			None,
			Novice,
			Easy,
			Normal,
			Hard
		}
		public TELRELIN.Game.QUEST.DemandType GetDemandType(int i)
		{
			// No bounds check, so indexes outside 0 to 2 throw.
			return this.Types[i];
		}
		public int[] GetDemandParam(int di)
		{
			// Returns a fresh copy of the demand's five params, so a _QUESTDEMAND_ that keeps it
			// does not share this grid.
			int[] array = new int[5];
			for (int i = 0; i < 5; i++)
			{
				array[i] = this.nParam[di, i];
			}
			return array;
		}
		public _QUESTDEMAND_[] QuestDemands
		{
			get;
			private set;
		}
		public void SetDemand(_QUESTEX_ qexd)
		{
			int num = qexd.uDemandID - 1;
			// uDemandID is one-based, and ids beyond the three slots are ignored.
			if (3 <= num)
			{
				return;
			}
			// Replacing a demand discards its GuidePoints, so guide rows for a demand must load
			// after the row that redefines it. The warning flags the reverse order.
			if (this.QuestDemands[num] != null && DemandType.None != this.QuestDemands[num].type && 0 < this.QuestDemands[num].GuidePoints.Count)
			{
				Logger.Instance.Warning(" Override existed _QUESTDEMAND_ which have GuidePoints ! Possible GuidePoints Lost ! qid=" + qexd.uQuestID + " did=" + qexd.uDemandID + " about line=" + qexd.id, new object[0]);
			}
			this.QuestDemands[num] = new _QUESTDEMAND_();
			this.QuestDemands[num].SetDemandData(qexd);
		}
		public _QUESTDEMAND_ GetDemand(_QUESTEX_ qexd)
		{
			return this.GetDemand(qexd.uDemandID - 1);
		}
		public _QUESTDEMAND_ GetDemand(int i)
		{
			// Out-of-range indexes, including the one from demand_id 0, return null instead of
			// throwing.
			if (0 > i)
			{
				return null;
			}
			if (this.QuestDemands.Length > i)
			{
				return this.QuestDemands[i];
			}
			return null;
		}
		public List<uint> postQuests
		{
			get;
			private set;
		}
		public string pName = GetString("name");
		public _QUEST_.Difficulty cDifficulty = (_QUEST_.Difficulty)_GAME_SETTING_<uint, _QUEST_>.GetByte("difficulty");
		public _QUEST_.ResetType resetType = (_QUEST_.ResetType)_GAME_SETTING_<uint, _QUEST_>.GetByte("reset");
		public bool Immutable = _GAME_SETTING_<uint, _QUEST_>.GetByte("immutable") != 0;
		public _QUEST_.QuestType questType = (_QUEST_.QuestType)_GAME_SETTING_<uint, _QUEST_>.GetByte("quest_type");
		public TAB questTab = (TAB)_GAME_SETTING_<uint, _QUEST_>.GetByte("quest_tab");
		public uint uStageGroupLimit = _GAME_SETTING_<uint, _QUEST_>.GetUInt("stage_group_limit");
		public uint uTimeLimitSec = _GAME_SETTING_<uint, _QUEST_>.GetUInt("time_limit");
		public uint uReqBatPwr = _GAME_SETTING_<uint, _QUEST_>.GetUInt("req_batpwr");
		public byte cAlign = _GAME_SETTING_<uint, _QUEST_>.GetByte("align");
		public uint[] uPreQuest = _GAME_SETTING_<uint, _QUEST_>.GetUIntArray("prequest");
		public uint uSrcMap = _GAME_SETTING_<uint, _QUEST_>.GetUInt("src_map");
		public byte cSrcNPC = _GAME_SETTING_<uint, _QUEST_>.GetByte("src_npc");
		public uint uDstMap = _GAME_SETTING_<uint, _QUEST_>.GetUInt("dst_map");
		public byte cDstNPC = _GAME_SETTING_<uint, _QUEST_>.GetByte("dst_npc");
		public byte cSeqDemand = _GAME_SETTING_<uint, _QUEST_>.GetByte("seq_demand");
		public uint job_buff_group = _GAME_SETTING_<uint, _QUEST_>.GetUInt("job_buff_group");
		public uint[] uExp = _GAME_SETTING_<uint, _QUEST_>.GetUIntArray("exp");
		public uint[] uJExp = _GAME_SETTING_<uint, _QUEST_>.GetUIntArray("jexp");
		public long lGExp = _GAME_SETTING_<uint, _QUEST_>.GetLong("gexp");
		public uint[] uMoney = _GAME_SETTING_<uint, _QUEST_>.GetUIntArray("money");
		public uint[] uPoint = _GAME_SETTING_<uint, _QUEST_>.GetUIntArray("point");
		public uint[] uSuppSlotWp = _GAME_SETTING_<uint, _QUEST_>.GetUIntArray("supp_slot_wp");
		public uint[] uSuppSlotSh = _GAME_SETTING_<uint, _QUEST_>.GetUIntArray("supp_slot_sh");
		public _QUEST_.ResetReportCount resetReportCount = (_QUEST_.ResetReportCount)_GAME_SETTING_<uint, _QUEST_>.GetByte("report_count_reset");
		public bool isReportCount = _GAME_SETTING_<uint, _QUEST_>.GetByte("is_report_count") != 0;
		public uint[] uItems1 = _GAME_SETTING_<uint, _QUEST_>.GetUIntArray("items");
		public uint[] uItems2 = _GAME_SETTING_<uint, _QUEST_>.GetUIntArray("items2");
		public byte[] bItemsRank1 = _GAME_SETTING_<uint, _QUEST_>.GetByteToArray("item_rank");
		public byte[] bItemsRank2 = _GAME_SETTING_<uint, _QUEST_>.GetByteToArray("item_rank2");
		public uint uTakePreMsg = _GAME_SETTING_<uint, _QUEST_>.GetUInt("take_pre_msg");
		public uint uTakeMsg = _GAME_SETTING_<uint, _QUEST_>.GetUInt("take_msg");
		public uint uTakeNextMsg = _GAME_SETTING_<uint, _QUEST_>.GetUInt("take_next_msg");
		public uint uFinishMsg = _GAME_SETTING_<uint, _QUEST_>.GetUInt("finish_msg");
		public uint uFinishNextMsg = _GAME_SETTING_<uint, _QUEST_>.GetUInt("finish_next_msg");
		public int nPlayerDieHomeEvt = _GAME_SETTING_<uint, _QUEST_>.GetInt("player_die_home_evt");
		public bool bFinishToScroingWebsite = _GAME_SETTING_<uint, _QUEST_>.GetByte("finish_toscoring_website") != 0;
		public string pComment = GetString("comment");
		public string pCommentFinished = GetString("comment_finished");
		public uint uGroup = (uint)_GAME_SETTING_<uint, _QUEST_>.GetInt("group");
		public _QUEST_()
		{
			// postQuests starts empty and is filled by SetupQuestRelation once all rows exist.
			this.postQuests = new List<uint>();
			// Only quests with a difficulty set and an id in the 40000 to 40999 range are indexed,
			// and each id at most once per difficulty.
			if (_QUEST_.Difficulty.None < this.cDifficulty && this.IsGuildQuest())
			{
				List<uint> list;
				if (_QUEST_.g_GuildQuest.TryGetValue(this.cDifficulty, out list))
				{
					if (!list.Contains(this.id))
					{
						list.Add(this.id);
					}
				}
				else
				{
					list = new List<uint>();
					list.Add(this.id);
					_QUEST_.g_GuildQuest.Add(this.cDifficulty, list);
				}
			}
			if (this.uGroup > 0u)
			{
				SortedList<uint, _QUEST_> sortedList;
				if (_QUEST_.g_QuestGroups.TryGetValue(this.uGroup, out sortedList))
				{
					// SortedList.Add throws if the same quest id is added to a group twice.
					sortedList.Add(this.id, this);
				}
				else
				{
					sortedList = new SortedList<uint, _QUEST_>();
					sortedList.Add(this.id, this);
					_QUEST_.g_QuestGroups.Add(this.uGroup, sortedList);
				}
			}
			// Every slot is filled from this row's columns, and _QUESTEX_ may replace slots later.
			this.QuestDemands = new _QUESTDEMAND_[3];
			for (int i = 0; i < 3; i++)
			{
				this.QuestDemands[i] = new _QUESTDEMAND_(this, i);
			}
		}
		public static void Load(List<Dictionary<string, string>> Data_list)
		{
			if (null == Data_list)
			{
				return;
			}
			// Clearing before loading keeps a reload from adding every quest a second time.
			_QUEST_.g_QuestGroups.Clear();
			_QUEST_.g_GuildQuest.Clear();
			_GAME_SETTING_<_QUEST_>.Load(Data_list);
			// Runs after the whole table is loaded, because a prerequisite may appear in a later
			// row.
			_QUEST_.SetupQuestRelation();
		}
		public static void SetupQuestRelation()
		{
			// Each prerequisite id gets this quest appended to its postQuests without duplicates,
			// and an unknown prerequisite is logged and skipped. Example: quest 7 with prequest
			// [3] adds 7 to quest 3's postQuests.
			foreach (_QUEST_ current in _GAME_SETTING_<uint, _QUEST_>.GetDataList().ToList<_QUEST_>())
			{
				for (int i = 0; i < current.uPreQuest.Length; i++)
				{
					_QUEST_ data = _GAME_SETTING_<uint, _QUEST_>.GetData(current.uPreQuest[i]);
					if (data == null)
					{
						object[] args = new object[]
						{
							"Can`t find pre-quest:",
							current.uPreQuest[i],
							" from quest:",
							current.id,
							" ,plz check quest setting again! "
						};
						Logger.Instance.Error(string.Concat(args), new object[0]);
					}
					else
					{
						if (!data.postQuests.Contains(current.id))
						{
							data.postQuests.Add(current.id);
						}
					}
				}
			}
		}
		public static string CanCatchQuestResultToString(M2C_CanCatchQuest ccq)
		{
			// Known result codes pick a string table entry formatted with the packet's numeric or
			// string parameter. Code 1 yields an empty string, and any other code, or code 252
			// with an unknown quest, falls back to the general message.
			byte cResult = ccq.cResult;
			switch (cResult)
			{
			case 247:
				return _STRING_.Format(4759u, new object[]
				{
					ccq.nParam
				});
			case 248:
				return _STRING_.Format(4758u, new object[]
				{
					ccq.sParam
				});
			case 249:
				return _STRING_.Format(4756u, new object[]
				{
					ccq.nParam
				});
			case 250:
				return _STRING_.Format(4757u, new object[]
				{
					ccq.nParam
				});
			case 251:
				return _STRING_.Format(4754u, new object[]
				{
					ccq.nParam
				});
			case 252:
			{
				_QUEST_ data = _GAME_SETTING_<uint, _QUEST_>.GetData(ccq.nParam);
				if (data != null)
				{
					return _STRING_.Format(4753u, new object[]
					{
						data.pName
					});
				}
				break;
			}
			case 253:
				return _STRING_.GetString(4751u);
			default:
				switch (cResult)
				{
				case 1:
					return "";
				default:
					if (cResult == 203)
					{
						return _STRING_.Format(4760u, new object[]
						{
							ccq.nParam
						});
					}
					break;
				}
				break;
			}
			return _STRING_.GetString(4750u);
		}
		public bool IsGuildQuest()
		{
			// Inclusive id range, so 40000 and 40999 both count.
			return this.id >= 40000u && this.id <= 40999u;
		}
		public bool IsGuildQuestNovice()
		{
			return this.IsGuildQuest() && _QUEST_.Difficulty.Novice == this.cDifficulty;
		}
		public bool IsGuildQuestEasy()
		{
			return this.IsGuildQuest() && _QUEST_.Difficulty.Easy == this.cDifficulty;
		}
		public bool IsGuildQuestNormal()
		{
			return this.IsGuildQuest() && _QUEST_.Difficulty.Normal == this.cDifficulty;
		}
		public bool IsGuildQuestHard()
		{
			return this.IsGuildQuest() && _QUEST_.Difficulty.Hard == this.cDifficulty;
		}
		public bool IsTutorialQuest()
		{
			return 10017u == this.uGroup;
		}
		public bool IsQuestChapter()
		{
			// Guild quests are never chapters, even if their first demand is AllDone.
			return !this.IsGuildQuest() && DemandType.AllDone == this.QuestDemands[0].type;
		}
		public bool IsRootChapter()
		{
			return _QUEST_.QuestType.Root == this.questType;
		}
		public bool IsQuestSolo()
		{
			return _QUEST_.QuestType.Solo == this.questType;
		}
		public bool IsPartyRaid()
		{
			return _QUEST_.QuestType.Raid == this.questType;
		}
		public _OBJECT_ GetSrcNPC()
		{
			return _OBJECT_.GetData(this.uSrcMap, this.cSrcNPC);
		}
		public _OBJECT_ GetDstPortal()
		{
			return _OBJECT_.GetData(this.uDstMap, this.cDstNPC);
		}
		public bool IsSequential()
		{
			return 1 == this.cSeqDemand;
		}
		public bool IsInLimitStage(_STAGE_ stg)
		{
			// A null stage fails. A limit of 0 accepts any stage; otherwise the stage's group must
			// match.
			if (stg == null)
			{
				return false;
			}
			if (this.uStageGroupLimit != 0u && stg.uGroup != this.uStageGroupLimit)
			{
				return false;
			}
			return true;
		}
		public bool IsBackTownThenReportEvent()
		{
			// True only when a finish-next message, the destination map and the destination NPC
			// are all set.
			return this.uFinishNextMsg != 0u && this.cDstNPC != 0 && this.uDstMap != 0u;
		}
		public bool IsHiddenByActivities(DB_ACTIVITY_DATA[] acts, DateTime now)
		{
			return this.IsHiddenByActivity(this.FindActivity(acts, now), now);
		}
		public bool IsHiddenByActivity(DB_ACTIVITY_DATA act, DateTime now)
		{
			// Hidden only when a matching activity exists and is not active at now; with no match
			// the quest stays visible.
			return act != null && !act.IsActive(now);
		}
		public DB_ACTIVITY_DATA FindActivity(DB_ACTIVITY_DATA[] acts, DateTime now)
		{
			// Quests without a group never match an activity.
			if (this.uGroup == 0u)
			{
				return null;
			}
			DB_ACTIVITY_DATA result = null;
			DB_ACTIVITY_DATA[] array = acts;
			for (int i = 0; i < array.Length; i++)
			{
				DB_ACTIVITY_DATA activity = array[i];
				// Matches type 10 records where param0 equals this quest id, or where param0 is 0
				// and target equals this quest's group. The first active match wins; otherwise the
				// last inactive match is returned. Example: inactive A then active B gives B, and
				// inactive A then inactive C gives C.
				if (activity.type == 10 && (0L == activity.param0 || this.id == activity.param0) && (activity.param0 != 0L || this.uGroup == (long)((ulong)activity.target)))
				{
					if (activity.IsActive(now))
					{
						return activity;
					}
					result = activity;
				}
			}
			return result;
		}
	}
}
