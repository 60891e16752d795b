/*
 * Applies job protocols to the base job manager: a change switches CurrentType only when a job of
 * that type is known, and an update stores the job under its uType.
 */
using TELRELIN.GameData;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;

namespace TELRELIN.Game.Client
{
	public class JobManager : JobManagerBase
	{
		public JobManager(EquipManager equips)
				: base(equips)
		{
		}

		public void Receive(M2C_ChangeJob protocol)
		{
			uint type = protocol.outlook.job;
			DB_JOB_DATA job = GetDataByType(type);
			if (job != null)
			{
				CurrentType = type;
			}
		}

		public void Receive(M2C_UpdateJob protocol)
		{
			m_JobData[protocol.job.uType] = protocol.job; //ID => 職業代碼
		}
	}
}
