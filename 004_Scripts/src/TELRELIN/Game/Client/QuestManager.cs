using System.Linq;
using TELRELIN.Data;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;

namespace TELRELIN.Game.Client
{
	/// <summary>
	/// The player's quests as the client follows them: the main quest the quest info shows, its demands and the reports.
	/// </summary>
	public class QuestManager : QuestManagerBase
	{
		/// <summary>
		/// The quest chosen in the thread window, accepted once the stage is entered (0: none).
		/// </summary>
		public uint m_QuestIdSelect;
		public bool bNeedUpdateQuestBoardMessage;
		public bool bGetNewQuestDemandUpdate;

		public QuestManager(PlayerParams character)
			: base(character)
		{
		}

		/// <summary>
		/// A quest just accepted: it becomes the main quest if it can be one.
		/// </summary>
		public void AddQuest(DB_QUEST_DATA dqd)
		{
			// The quest is stored or replaced either way. The main quest is reset and reassigned
			// only when the quest matches the main-quest rules.
			m_Quests[dqd.questId] = dqd;
			if (MatchCurrentQuestRules(dqd))
			{
				CurrentMainQuestReset();
				CurrentMainQuestAssign(dqd);
			}
		}

		public void UpdateQuest(DB_QUEST_DATA dqd)
		{
			m_Quests[dqd.questId] = dqd;
			// Unlike AddQuest, this never reassigns the main quest.
			CurrentMainQuestUpdate(dqd);
		}

		/// <summary>
		/// Sets one demand parameter of a quest; null if the player has no such quest.
		/// </summary>
		public DB_QUEST_DATA UpdateQuestDemand(uint questId, int paramId, int paramValue)
		{
			DB_QUEST_DATA dqd;
			// Also returns null for a paramId outside the quest's param array, so null does not
			// only mean an unknown quest.
			if (!m_Quests.TryGetValue(questId, out dqd) || paramId < 0 || paramId >= dqd.param.Length)
				return null;
			dqd.param[paramId] = paramValue;
			return dqd;
		}

		public bool IsCurrentMainQuest(DB_QUEST_DATA dqd)
		{
			return CurrentMainQuest != null && dqd != null && CurrentMainQuest.questId == dqd.questId;
		}

		/// <summary>
		/// The demand of the main quest the player is at, or null.
		/// </summary>
		public _QUESTDEMAND_ CurrentQuestDemand()
		{
			// Uses QuestDemandIndex to pick the main quest's demand.
			return CurrentMainQuest == null ? null : CurrentMainQuest.QuestData.GetDemand(QuestDemandIndex);
		}

		/// <summary>
		/// The demand of the given quest the player is at.
		/// </summary>
		public _QUESTDEMAND_ CurrentQuestDemand(DB_QUEST_DATA dqd)
		{
			// Uses the same QuestDemandIndex as the main quest, not an index of dqd's own.
			return dqd == null ? null : dqd.QuestData.GetDemand(QuestDemandIndex);
		}

		/// <summary>
		/// Whether the player may accept the quest; the quest activity that opens it, if any, comes out.
		/// </summary>
		public M2C_CanCatchQuest CanCatchQuestResult(_QUEST_ qd, out DB_ACTIVITY_DATA activity)
		{
			// The activity is searched at server time among the player's activities, so it
			// reflects the server's clock.
			activity = qd.FindActivity(((PlayerParams)m_Character).Activitys.m_Activities.ToArray(), PlayerParams.ServerTime);
#pragma warning disable 0612
			M2C_CanCatchQuest result = GetCanCatchQuest(qd);
#pragma warning restore 0612
			// Only a success is turned into RESULT_FAIL_ACTIVITY, with the activity id in nParam.
			// Any other failure keeps its own code.
			if (result.cResult == M2C_CanCatchQuest.RESULT_SUCCESS_CANCATCH
				&& qd.IsHiddenByActivity(activity, PlayerParams.ServerTime))
			{
				result.cResult = M2C_CanCatchQuest.RESULT_FAIL_ACTIVITY;
				result.nParam = activity.id;
			}
			return result;
		}

		/// <summary>
		/// Counts again the bag items a hunt or collect demand asks for; true when the count changed.
		/// </summary>
		public bool IsItemCountUpdated(DB_QUEST_DATA dqd, _QUESTDEMAND_ qdm, out bool isFinished)
		{
			// The value is read before IsFinished, which may write the demand's param. A different
			// value afterwards means the count changed.
			int before = dqd.param[qdm.paramIdx];
			isFinished = IsFinished(qdm.paramIdx, dqd);
			return dqd.param[qdm.paramIdx] != before;
		}

		public bool CanReportQuest(DB_QUEST_DATA dqd)
		{
			// False for null.
			return dqd != null && dqd.IsOnGoing() && IsFinished(dqd);
		}

		/// <summary>
		/// Starts the report count of the quest anew when its reset time (day, activity) has passed.
		/// </summary>
		public void ClientReportCountReset(_QUEST_ qd)
		{
			DB_QUEST_DATA dqd;
			// Does nothing when qd is null or the player does not hold the quest.
			if (qd != null && m_Quests.TryGetValue(qd.id, out dqd))
				dqd.ReportCountReset(PlayerParams.ServerTime, ((PlayerParams)m_Character).Activitys.m_Activities.ToArray());
		}
	}
}
