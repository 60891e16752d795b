/*
 * Shows a quest icon over a monster when the current main quest demand targets it on the current
 * stage and no UI panel is open, checking at most about once per second of real time rather than
 * every frame.
 */
using TELRELIN;
using TELRELIN.Data;

using UnityEngine;

using TELRELIN.GameData;
using TELRELIN.Network.Protocols.Structure;

using TELRELIN.Game;

public class MonsterQuestInfo : MonoBehaviour
{
	private const float CHECK_DURATION = 1.0f;
	
	public GameObject m_QuestMobIcon = null;
	
	protected StageMonster m_Monster;
	
	private float m_lastCheckTime = 0f;
	
	void Start()
	{
		m_Monster = NGUITools.FindInParents<StageMonster>(gameObject);
		m_QuestMobIcon.SetActive(false);
		m_lastCheckTime = Time.realtimeSinceStartup;
	}
	
	void Update()
	{
		// Real time since startup is unaffected by time scale, so the check keeps its pace when
		// the game is slowed or paused.
		if (Time.realtimeSinceStartup - m_lastCheckTime > 1f)
		{
			m_lastCheckTime = Time.realtimeSinceStartup;
			
			bool isQuestMob = false;
			
			if (PlayerParams.Instance.QuestManager.CurrentMainQuest != null)
			{
				_QUESTDEMAND_ qd = PlayerParams.Instance.QuestManager.CurrentQuestDemand();
				if (qd != null)
				{
					// The icon stays hidden while any UI is open, even for a target monster.
					if (qd.IsTargetMob(m_Monster.m_MonsterData.id, PlayerParams.Instance.StageID)
						&& (!MainPanel.Instance.HaveAnyOpenUI()))
					{
						isQuestMob = true;
					}
				}
			}
			
			m_QuestMobIcon.SetActive(isQuestMob);
		}
	}
}
