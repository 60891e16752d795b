using System.Collections.Generic;
using TELRELIN.Game.RewardSystem;
using TELRELIN.Network.Protocols.Structure;

namespace TELRELIN.Game.Client
{
	/// <summary>
	/// The player's login awards and award records (attendance).
	/// </summary>
	public class RewardManager
	{
		public readonly List<DB_AWARD_DATA> m_Awards = new List<DB_AWARD_DATA>();
		public readonly IDictionary<AwardFinType, DB_AWARD_RECORD> m_AwardRecords = new Dictionary<AwardFinType, DB_AWARD_RECORD>();

		/// <summary>
		/// The records came from the server at least once.
		/// </summary>
		public bool AwardRecordsInitialize { get; private set; }

		public void LoadAward(DB_AWARD_DATA[] awards)
		{
			// Each load replaces the whole list.
			m_Awards.Clear();
			m_Awards.AddRange(awards);
		}

		public void LoadAwardRecord(DB_AWARD_RECORD[] records)
		{
			// Merged by award type: types absent from the array keep their old record, and on a
			// repeated type the last one wins.
			foreach (DB_AWARD_RECORD record in records)
				m_AwardRecords[(AwardFinType)record.AwardType] = record;
			// Set even when the array is empty.
			AwardRecordsInitialize = true;
		}
	}
}
