/*
 * Describes one filter button: label, order, small flag, click callback and a vertical offset of
 * Order times the gap (order 2 with the default -86 gives y -172).
 */
using UnityEngine;
using TELRELIN.GameData;
public class FilterBtnParam
{
    public const int MAX_NUM = 4;
    public const int GAP_Y = -86;
    public int Order = 0;
    public string String=string.Empty;
    public bool SmallFlag = false;
    public Vector3 Shift = Vector3.zero;
    /// <summary>
    /// A null callback makes ItemWndFilterBtn show the entry as a header label.
    /// </summary>
    public System.Action<ItemWndFilterBtn> CallBack = null;

    public FilterBtnParam(int order, string str, System.Action<ItemWndFilterBtn> callback, float gapY = GAP_Y, bool smallFlag = false)
    {
        Order = order;
        String = str;
        SmallFlag = smallFlag;
        CallBack = callback;
        Shift = new Vector3(0,order*gapY,0);
    }
    public FilterBtnParam(int order, uint strId, System.Action<ItemWndFilterBtn> callback, float gapY = GAP_Y, bool smallFlag = false)
    {
        // Resolves the label from the string table by ID.
        string str = _STRING_.GetString(strId);
        Order = order;
        String = str;
        SmallFlag = smallFlag;
        CallBack = callback;
        Shift = new Vector3(0, order * gapY, 0);
    }

    public void SetShiftY(float gapY)
    {
        // Recomputes the offset with a new gap, keeping Order.
        Shift = new Vector3(0, Order * gapY, 0);
    }

}
