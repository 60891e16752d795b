/*
 * Feeds quest reward slots to a scrolling list that builds rows on demand. Awake hooks three
 * callbacks into the base list. Rows are created from the shared slot pool or from a copy of the
 * prefab, set up again when pooled, and returned to the pool or destroyed when freed. Slot data
 * built for each reward index is cached for reuse.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TELRELIN.Game.Client;
using TELRELIN.GameData;
using TELRELIN.Game;

public class DataRewardSlotList : DataAnyList {
	public GameObject			m_UnitPrefab;
	public UIDraggablePanel		m_DragPanel;

    public bool m_IsPartialMake = true;


    private SortedList<int, RewardSlotParam> m_RewardsCache = new SortedList<int, RewardSlotParam>();

	public void CallBackSetup(GameObject go)
	{
		RewardSlot	rs = go.GetComponent<RewardSlot> ();
		// Only slots that came from the pool get their drag panel, node UI and display refreshed
		// here.
		if (null != rs && rs.m_FromPool) {
			rs.SetDragPanel(m_DragPanel);
			rs.m_NodeUI.SetActive(true);
			rs.UpdateDisplay();
		}
	}

	public void CallBackFreeOneUnit(GameObject go)
	{
		// With a pool present the slot is pushed back for reuse by CallBackCreateOneUnit;
		// otherwise the object is destroyed.
		if (null != BaseWnd.NowPoolRewardSlot) {
			RewardSlot			rq = go.GetComponent<RewardSlot>();
			BaseWnd.NowPoolRewardSlot.Push(rq);
		}
		else
			Destroy( go.gameObject );
	}

	/// <summary>
	/// 一行一行的创建
	/// </summary>
	/// <returns>The one unit.</returns>
	/// <param name="idx">Index.</param>
	public GameObject CallBackCreateOneUnit(int idx)
	{
		if (idx > 1000) return null;
		if (QuestReward.g_Instance.m_Style == QuestReward.STYLE.REPORT)
		{
			// In REPORT style the row index moves forward by whole blocks of six reports:
			// ReportCount 14 gives multiple 2, so row 3 reads reward 15.
			int multiple = ((int)(QuestReward.g_Instance.m_NowQstRwd.ReportCount) / 6);
			idx += multiple * 6;
		}

		if (null != QuestReward.g_Instance && null != QuestReward.g_Instance.m_AllQuestRewards &&
		    idx < QuestReward.g_Instance.m_AllQuestRewards.Count ) {
			IUnitPool<RewardSlot>		pool = BaseWnd.NowPoolRewardSlot;
			RewardSlot					rs = pool.Pop();
			// An empty pool yields null, so a copy of the prefab is made and marked as not pooled.
			if (null == rs) {
				rs = m_UnitPrefab.gameObject.Duplicate(false).GetComponent<RewardSlot> ();
				rs.m_FromPool = false;
			}
			else
				rs.m_FromPool = true;

			if (null == rs)
				return null;

            RewardSlotParam param;
            // SetSlotData is reached only on a cache miss, so its Add calls don't meet an existing
            // key from this path.
            if (m_RewardsCache.TryGetValue(idx, out param))
            {
                SetSlotDataByCache(param, rs);
            }
            else
            {
                SetSlotData(idx, rs);
            }

			return rs.gameObject;
		}
		return null;
	}

    void SetSlotData(int idx, RewardSlot rs)
    {
        _QUESTREWARD_ q_reward = QuestReward.g_Instance.m_AllQuestRewards[idx];
        IDictionary<TELRELIN.Game.ItemRankData, int> items = TELRELIN.Game.IRewardItemHelper.GetItems(q_reward);

        if (items.Count > 0)
        {
            // Only the first entry of the reward's item dictionary is shown.
            RewardSlotParam r = new RewardSlotParam((uint)idx, items.Keys.FirstOrDefault(), items.Values.FirstOrDefault());
            rs.SetData(r);
            m_RewardsCache.Add(idx, r);
        }
        else
        {
            // A reward with no items still gets a slot with item id 0, rank N and count 1.
            ItemRankData itemData = new ItemRankData(0, TELRELIN.Game.ItemSystem.ItemRank.N);
            RewardSlotParam r = new RewardSlotParam((uint)idx, itemData, 1);
            rs.SetData(r);
            m_RewardsCache.Add(idx, r);
        }
    }

    void SetSlotDataByCache(RewardSlotParam p, RewardSlot rs)
    {
        rs.SetData(p);
    }

	#region implementation

	public override int	AnyListCount()
	{
		return QuestReward.RewardCount ();
	}

	void	Awake()
	{
		if (m_DragPanel == null) {
			TELRELIN.Logger.Instance.Error(" DragPanel Not set! may result Drag of RewardSlot failed ");
		}

		isPartialMake = true;
		onCreateOneRow = CallBackCreateOneUnit;
		onFreeOne = 	CallBackFreeOneUnit;
		onSetup = 		CallBackSetup;
		UpdatePartialScope (300, 500);
		SetScrollParam (0.48f, 75.0f);
	}

	#endregion
}
