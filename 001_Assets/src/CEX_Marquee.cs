/*
 * Scrolls a ticker label left from m_StartPos to m_EndPos and cycles through the player's marquee
 * list. Reset drops expired entries and shows the entry at ShowMarqueeCount when any is live, or
 * else government entry 1 after a reload delay. Handle swaps in decompressed server text.
 */
using UnityEngine;
using System.Collections.Generic;
using TELRELIN;
using TELRELIN.Data;
using TELRELIN.Game;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;

public class Marquee : MonoBehaviour
{
    public UILabel m_Text;
    public Vector3 m_StartPos = new Vector3(375, 0, -10);
    public Vector3 m_EndPos = new Vector3(-375, 0, -10);

    private bool m_Pause;
    private float m_LastMoveTime;
    public float m_fMoveSpeed = 10f;
    public float m_DefaultReloadTime = 3f;

    static DB_GOVERNMENT_DATA g_ActiveMarquee;

	private int ShowMarqueeCount = 0;

    public void Handle(M2C_UpdateActiveMarquee protocol)
    {
        if (g_ActiveMarquee == null)
            return;

        string s = protocol.CompressedStrings[0];
        g_ActiveMarquee.content = GovernmentEncoder.Decompress(s);
        m_Text.text = g_ActiveMarquee.content;
    }

	void Start()
	{
        m_Text.lineWidth = 0;
		m_Text.text = string.Empty;
		Reset();
	}

	void Update() 
	{
		// While the text is empty, Reset is retried every m_DefaultReloadTime seconds instead of
		// scrolling.
		if (string.IsNullOrEmpty((m_Text.text ?? string.Empty).Trim()))
		{
			if(m_LastMoveTime < Time.time )
			{
				m_LastMoveTime = Time.time + m_DefaultReloadTime;
				Reset();
			}
			return;
		}
		if(m_Pause == false && m_LastMoveTime < Time.time)
		{
			// Moves m_fMoveSpeed/10 units per frame, which is one unit a frame at the default of
			// 10.
			transform.localPosition -= new Vector3(m_fMoveSpeed/10, 0, 0);
			if (transform.localPosition.x < m_EndPos.x)
			{
				List<DB_GOVERNMENT_DATA> Govs = PlayerParams.Instance.m_MarqueeList;
				// Wraps to 0 after the last entry; with an empty list Count - 1 is -1, so the
				// index resets as well.
				if (ShowMarqueeCount >= Govs.Count - 1)
					ShowMarqueeCount = 0;
				else
					ShowMarqueeCount++;

				Reset();
			}
		}
	}

	private void Reset()
	{
		m_Pause = true;
		m_Text.pivot = UIWidget.Pivot.Left;
		
		bool bDefaultText = true;

		List<DB_GOVERNMENT_DATA> expired = new List<DB_GOVERNMENT_DATA>();
		
		PlayerParams p = PlayerParams.Instance;

		List<DB_GOVERNMENT_DATA> Govs = p.m_MarqueeList;
		for (int i = 0; i < Govs.Count; i++)
		{
			DB_GOVERNMENT_DATA d = Govs[i];
			if (d.lEndTime < PlayerParams.ServerTime)
			{
				expired.Add(d);
				// Each expired entry before the current index shifts it down by one, so it keeps
				// pointing at the same later entry once removals happen.
				if (ShowMarqueeCount > i)
				{
					ShowMarqueeCount--;
				}
			}
			else if (d.lStartTime < PlayerParams.ServerTime)
			{
				bDefaultText = false;
			}
			else
			{
				// Entries that have not started yet are skipped by stepping the index past them,
				// wrapping to 0 at the end.
				if (ShowMarqueeCount == i)
					ShowMarqueeCount++;
				if (ShowMarqueeCount == Govs.Count)
					ShowMarqueeCount = 0;
			}
		}

		expired.ForEach(g => Govs.Remove(g));

		if (bDefaultText)
		{
			if (p.m_GovernmentList.TryGetValue(1, out g_ActiveMarquee))
				m_Text.text = g_ActiveMarquee.content;

			m_LastMoveTime = Time.time + m_DefaultReloadTime;
		}
		else
		{
			if(Govs.Count > 0)
			{
				if(ShowMarqueeCount >= Govs.Count)
					ShowMarqueeCount = 0;
				DB_GOVERNMENT_DATA d = Govs[ShowMarqueeCount];
				g_ActiveMarquee = d;
				m_Text.text = d.content;
				// cLV_to sets the delay in seconds before this entry starts scrolling.
				m_LastMoveTime = Time.time + d.cLV_to;
			}
			else
			{
				TELRELIN.Logger.Instance.Warning("Gov list.Count == 0");
			}
		}

		transform.localPosition = m_StartPos;
		m_Text.pivot = UIWidget.Pivot.Right;
		m_Pause = false;
	}
}
