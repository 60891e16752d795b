using System;
using System.Collections.Generic;
using UnityEngine;
using TELRELIN.Game.Client;

/// <summary>
/// A pool of UI units kept for reuse: Push hides a unit (once: a unit it holds already stays where it is), Pop shows
/// one again as the last under its parent, as a new one would be, or makes a new one from IBaseUI&lt;T&gt;.LoadPrefab
/// when the pool is empty (null if there is none).
/// </summary>
public class UIPool<T> : MonoBehaviour, IUnitPool<T> where T : Component
{
    private readonly Stack<T> m_Units = new Stack<T>();

    /// <summary>
    /// The most units the pool keeps.
    /// </summary>
    private int m_Count;

    public T Pop()
    {
        while (m_Units.Count > 0)
        {
            T unit = m_Units.Pop();
            // A unit destroyed while pooled compares equal to null under Unity and is dropped.
            if (unit != null)
            {
                unit.gameObject.SetActive(true);
                unit.transform.SetAsLastSibling();
                return unit;
            }
        }

        Func<bool, T> load = IBaseUI<T>.LoadPrefab;
        return load == null ? null : load(true);
    }

    public void Push(T unit)
    {
        if (unit == null || m_Units.Contains(unit))
            return;

        // m_Count starts at 0, so until SetCount is called every pushed unit is destroyed rather
        // than kept. Lowering the count later does not remove units already held.
        if (m_Units.Count >= m_Count)
        {
            Destroy(unit.gameObject);
            return;
        }

        unit.gameObject.SetActive(false);
        m_Units.Push(unit);
    }

    public int GetCount()
    {
        return m_Units.Count;
    }

    public void SetCount(int i)
    {
        m_Count = i;
    }

    /// <summary>
    /// Destroys every unit the pool keeps.
    /// </summary>
    public void DeleteAll()
    {
        foreach (T unit in m_Units)
        {
            if (unit != null)
                Destroy(unit.gameObject);
        }
        m_Units.Clear();
    }
}
