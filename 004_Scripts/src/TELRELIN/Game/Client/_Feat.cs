/*
 * Holds the feat units shown in one UI tab, with a sorted copy built on demand and discarded on
 * every change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TELRELIN.Data;
using TELRELIN.GameData;

namespace TELRELIN.Game.Client
{
	public class FeatList
	{
		/// <summary>
		/// 任務們清單
		/// </summary>
		private PlayerParams m_PlayerParams;
		private readonly List<FeatUnit> m_All;
		private readonly List<FeatUnit> m_AllCache;

		public FeatList(PlayerParams playerParams)
		{
			m_PlayerParams = playerParams;
			m_AllCache = new List<FeatUnit>();
			m_All = new List<FeatUnit>();
		}

		public List<FeatUnit> All
		{
			get
			{
				// An empty cache counts as stale; units sort finished first, then by EndTime, then
				// by feat id. An empty m_All leaves the cache empty, so it is rebuilt on each
				// call.
				if (m_AllCache.Count > 0)
				{
					return m_AllCache;
				}
				else
				{
					var temp = m_All.OrderBy(fa => (m_PlayerParams.FeatManager.IsFinished(fa) ? 0 : 1)).ThenBy(fa => fa.EndTime).ThenBy(fa => fa.Feat.id).ToList();
					m_AllCache.AddRange(temp);
					Logger.Instance.Warning("#DEBUG FeatList.All update m_AllCache.Count={0}", m_AllCache.Count);
					return m_AllCache;
				}
			}
		}

		public void PanelAdd(FeatUnit featA)
		{
			m_All.Add(featA);
			m_AllCache.Clear();
		}

		public void PanelUpdate()
		{

			for (int i = 0; i < m_All.Count; i++)
			{
				FeatUnit featA = m_All[i];
				if (featA.UpdateStep())
				{
				}
				else
				{
					Logger.Instance.Warning(" FeatList ActiveUpdate try remove NULL fa for feat.{0}", featA.Feat.id);
					// Stepping back one index keeps the next unit from being skipped: removing at
					// 2 makes i 1, and the loop moves on to 2, which now holds the unit that was
					// at 3.
					m_All.RemoveAt(i--);
					continue;
				}
			}
			m_AllCache.Clear();
		}

		public void PanelClear()
		{
			m_All.Clear();
			m_AllCache.Clear();
		}
	}
}
