/*
 * Extra markers around a player. For the local player it points an arrow at the current quest's
 * guide point on this stage and shows an HP bar for five seconds after SetHPDisplay, then fades it
 * out over a second; for other players it shows a no-party icon in party-search mode when the
 * player has no group. The guide point is a static shared by every instance and refreshed on each
 * Update.
 */
using TELRELIN;
using TELRELIN.Game;
using TELRELIN.GameData;
using TELRELIN.Data;

using UnityEngine;
using System;
using System.Collections;
using TELRELIN.Network.Protocols.Structure;

public class PlayerExtraInfo : MonoBehaviour
{
	public GameObject m_NoPartyIcon;
	public long m_GroupID = 0;

	public static Vector3 g_PosQuestTarget = Vector3.zero;
	
	private static readonly Vector3 Scale = new Vector3 ( 12, 12, 0);

	protected StagePlayer StagePlayer;
	protected StageSelf StageSelf;

	public GameObject m_HPObj;
	public UISprite m_HPBar;
	public UISprite m_HPBG;
	public UISprite m_IconQuestTarget; //方向
	
	protected float m_HPDisplayTime = 0; 
	protected bool m_Hide = true;

	void Start()
	{
		StagePlayer = NGUITools.FindInParents<StagePlayer>(gameObject);
		m_NoPartyIcon.SetActive(false);
		m_HPObj.SetActive(false);
		StageSelf = StagePlayer as StageSelf;
	}
	
	public void SetHPDisplay()
	{
		// Each call restarts the five-second window from now.
		m_HPDisplayTime = Time.realtimeSinceStartup + 5f;
		m_Hide = false;
	}
	
	public static void UpdateQuestGuide(uint stgID)
	{
		_QUESTDEMAND_ q = PlayerParams.Instance.QuestManager.CurrentQuestDemand();
		// With no current demand the previous guide point is kept.
		if(q != null)
		{
			if(q.GuidePoints.ContainsKey(stgID))
			{
				Vector vec = q.GuidePoints[stgID];
				g_PosQuestTarget = new Vector3(vec.x, 0, vec.z );
			}else{
				// Vector3.zero means there is no guide point, and Update hides the arrow for it.
				g_PosQuestTarget = Vector3.zero;
			}	
		}
	}
	
	void Update()
	{
		UpdateQuestGuide(PlayerParams.Instance.StageID);
		if (StageSelf != null && PlayerParams.Instance.QuestManager.CurrentMainQuest != null && Vector3.zero != g_PosQuestTarget)
		{
			Vector3 self = StageSelf.transform.position;
			float val1 = g_PosQuestTarget.x - self.x;
			float val2 = g_PosQuestTarget.z - self.z;
			// The ground-plane offset maps to screen axes, with world z becoming screen y.
			Vector3 p = new Vector3(val1, val2, 0);
			// Clamped to length 10 and then multiplied by 12, so the arrow sits at most 120 units
			// from the player; an offset of (30, 40) clamps to (6, 8) and becomes (72, 96).
			p = Vector3.ClampMagnitude ( p, 10f );
			p.Scale ( Scale );
			m_IconQuestTarget.gameObject.SetActive (true);
			// Below 1 after scaling means the target is within one twelfth of a unit, so the arrow
			// sits on the target and points straight down.
			if (1 > p.magnitude)
			{
				m_IconQuestTarget.transform.position = g_PosQuestTarget;
				m_IconQuestTarget.transform.eulerAngles = new Vector3(0f, 0f, 270f);
			}
			else
			{
				m_IconQuestTarget.transform.localPosition = new Vector3(p.x, p.y);
				// The angle uses the unclamped offset, which has the same direction as the clamped
				// one.
				double radian = Math.Atan2(val2, val1); 
				m_IconQuestTarget.transform.eulerAngles = new Vector3(0f, 0f, ((float)radian) * Mathf.Rad2Deg);
			}
		}
		else
			m_IconQuestTarget.gameObject.SetActive (false);
		
		
		if (StagePlayer != null)
		{
			if (StageSelf == null)
			{
				m_NoPartyIcon.SetActive(StageMenu.Instance.m_PartySearchMode && m_GroupID == 0);
			}
			else
			{
				if (m_HPDisplayTime > Time.realtimeSinceStartup)
				{
					// Stops any running fade so that a new display window shows the bar at full
					// alpha.
					StopAllCoroutines();
					m_HPBar.alpha = 1;
					m_HPBG.alpha = 1;
					m_HPObj.SetActive(true);
					// Fill is HP over max HP, so 250 of 1000 fills a quarter.
					m_HPBar.fillAmount = PlayerParams.Instance.m_HP / (float)PlayerParams.Instance.Attribute[_ATTRIB_.Index.MAX_HP];
				}
				else if (!m_Hide)
				{
					// m_Hide makes the fade start only once after each display window ends.
					m_Hide = true;
					StartCoroutine(DisplayHPAlpha(m_HPBar.alpha, 0f));
				}
			}
		}
	}

	IEnumerator DisplayHPAlpha(float start, float end)
	{
		float duration = Time.realtimeSinceStartup + 1f;
		while (duration > Time.realtimeSinceStartup)
		{
			// The lerp factor goes from 0 to 1 as the second passes.
			m_HPBar.alpha = Mathf.Lerp(start, end, 1f - (duration - Time.realtimeSinceStartup));
			m_HPBG.alpha = Mathf.Lerp(start, end, 1f - (duration - Time.realtimeSinceStartup));
			yield return null;
		}
		m_HPBar.alpha = 0f;
		m_HPBG.alpha = 0f;
		m_HPObj.SetActive(false);
	}
}
