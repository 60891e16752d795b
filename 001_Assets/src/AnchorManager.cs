/*
 * Maps indices to vertical offsets in a sorted list: SetData gives index num offset 0 and each
 * lower index gapY further down, and GetLocalY reads unknown indices as 0.
 */
using System.Collections.Generic;

// Only Support a Vertical Window
public class AnchorManager
{
    public SortedList<int, float> m_Anchors;

    public AnchorManager()
    {
        m_Anchors = new SortedList<int, float>();
    }

    public void ClearData()
    {
        m_Anchors.Clear();
    }

    public void SetData(int num, int gapY)
    {
        float localY = 0f;
        for (int i = 0; i < num; i++)
        {
            // For example num 3 and gapY 10 give 3 at 0, 2 at -10 and 1 at -20; SortedList.Add
            // throws on a key already present.
            m_Anchors.Add(num - i, localY);
            localY -= gapY;
        }
    }

    public float GetLocalY(int idx)
    {
        return m_Anchors.ContainsKey(idx) ? m_Anchors[idx] : 0f;
    }
}
