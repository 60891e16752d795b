/*
 * Spreads the creation and removal of item-slot visuals across frames: callers queue DataItemPanel
 * slots with ToDel, ToMake or ToDummy, and ProducingCore, run once per frame by Producing, acts on
 * at most one queued slot of each kind. A slot sits in the queue at most once, and its latest
 * state decides what happens to it. Deletions apply only to slots out of view and makes only to
 * slots in view; queued work that no longer applies is dropped.
 */
using System.Collections;
using System.Collections.Generic;
using TELRELIN.Game.Client;
using UnityEngine;

public class FactoryItemPanel
{
    public FactoryItemPanel(INodeItemList nil)
    {
        m_ItemList = nil;
        m_PanelProductLine = new List<DataItemPanel>();
    }

    public void ToDel(DataItemPanel dip)
    {
        dip.m_PanelState = DataItemPanel.PanelState.ToDel;
        if (!m_PanelProductLine.Contains(dip))
        {
            m_PanelProductLine.Add(dip);
        }
    }

    public bool ToMake(DataItemPanel dip)
    {
        // Nothing is queued when the slot already has a visual that needs no rebuild for the
        // list's dummy mode; the return value tells the caller which case happened.
        if (dip.Facade == null || dip.Facade.NeedRemake(m_ItemList.UseDummy))
        {
            dip.m_PanelState = DataItemPanel.PanelState.ToMake;
            if (!m_PanelProductLine.Contains(dip))
            {
                m_PanelProductLine.Add(dip);
            }
            return true;
        }
        return false;
    }

    public void ToDummy(DataItemPanel dip)
    {
        dip.m_PanelState = DataItemPanel.PanelState.ToDummy;
        if (!m_PanelProductLine.Contains(dip))
        {
            m_PanelProductLine.Add(dip);
        }
    }

    public void Abort()
    {
        // The flag is consumed by the next scan that reaches an entry, which then stops without
        // handling anything.
        m_IsAborting = true;
        m_PanelProductLine.Clear();
    }

    /// <summary>
    /// Scratch state reused by ProducingCore and cleared at the start of each call.
    /// </summary>
    List<DataItemPanel> toRemove = new List<DataItemPanel>();

    DataItemPanel toDel;
    DataItemPanel toMake;
    DataItemPanel toDummy;
    DataItemPanel dip;

    public int ProducingCore()
    {
        toDel = null;
        toMake = null;
        toDummy = null;
        toRemove.Clear();

        for (int i = 0; i < m_PanelProductLine.Count; i++)
        {
            if (m_IsAborting)
            {
                m_IsAborting = false;
                break;
            }

            dip = m_PanelProductLine[i];

            switch (dip.m_PanelState)
            {
                case DataItemPanel.PanelState.ToDel:
                    // Only the first eligible deletion per frame is taken; a slot still in view is
                    // dropped from the queue instead, and later ToDel entries wait.
                    if (toDel == null)
                    {
                        if (dip.IsSeen)
                        {
                            toRemove.Add(dip);
                        }
                        else
                        {
                            toDel = dip;
                        }
                    }
                    break;
                case DataItemPanel.PanelState.ToMake:
                    if (toMake == null)
                    {
                        // A slot scrolled out of view is dropped rather than built.
                        if (!dip.IsSeen)
                        {
                            toRemove.Add(dip);
                        }
                        else if (dip.Facade == null || dip.Facade.NeedRemake(m_ItemList.UseDummy))
                        {
                            toMake = dip;
                        }
                        else
                        {
                            toRemove.Add(dip);
                        }
                    }
                    break;
                case DataItemPanel.PanelState.ToDummy:
                    if (toDummy == null)
                    {
                        if (dip.Facade == null || dip.Facade.NeedRemake(true))
                        {
                            toDummy = dip;
                        }
                        else
                        {
                            toRemove.Add(dip);
                        }
                    }
                    break;
            }

            if (toMake != null) { // Only make 1 panel in each frame
                // Entries after the chosen make are not examined this frame and keep their place.
                break;
            }
        }

        if (toDel != null)
        {
            toDel.ItemPanelDelete();
            m_PanelProductLine.Remove(toDel);
        }
        if (toMake != null)
        {
            // A dummy is built only when the ShowItemInfo preference is on and the list uses
            // dummies; otherwise a full panel.
            toMake.ItemPanelMake(GamePrefs.ShowItemInfo && m_ItemList.UseDummy);
            m_PanelProductLine.Remove(toMake);
        }
        if (toDummy != null)
        {
            toDummy.ItemPanelMake(true);
            m_PanelProductLine.Remove(toDummy);
        }

        for (int i = 0; i < toRemove.Count; i++)
        {
			m_PanelProductLine.Remove(toRemove[i]);
        }

        // The remaining count lets a caller tell when the queue is empty.
        return m_PanelProductLine.Count;
    }

    public IEnumerator Producing()
    {
        // Runs until the coroutine is stopped, one scan per frame even with an empty queue.
        while (true)
        {
            ProducingCore();
            yield return null;
        }
    }

    private bool m_IsAborting;
    private INodeItemList m_ItemList;
    private List<DataItemPanel> m_PanelProductLine;
}
