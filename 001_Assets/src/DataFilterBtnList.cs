/*
 * List view for item-window filter buttons: SetFilterButtonList pads the given parameters with
 * blank entries and refreshes the list, which then creates one ItemWndFilterBtn per entry through
 * the row callback. Entries with a null callback act as section headers; blank entries complete a
 * run of small buttons before a header, add two after it, and add one after every two full-size
 * buttons.
 */
using System.Collections.Generic;
using TELRELIN.Game.Client;
using UnityEngine;

public class DataFilterBtnList : DataAnyList
{
    public GameObject m_FilterButton;
    private FilterBtnParam[] m_filterButtons;

    public FilterBtnParam[] FilterButtons { get { return m_filterButtons; } }

	private void Awake()
    {
        // Hooks the row factory before any list update can ask for rows.
        onCreateOneRow=CallBackCreateFilterBtnOneRow;
	}

    public void SetFilterButtonList(FilterBtnParam[] filterButtons)
    {
        TELRELIN.Logger.Instance.Debug("filterButtons Len=" +filterButtons.Length);
        // Padding changes the length, so AnyListCount and row indices refer to the padded array.
        m_filterButtons = AddSpaceBtn(filterButtons);
        UpdateListDisplay();
    }

    private FilterBtnParam[] AddSpaceBtn(FilterBtnParam[] buttons)
    {
        if(buttons.Length==0)
        {
            return buttons;
        }
        int bigBtnNum = 0 ;
        int smallBtnNum = 0;
        List<FilterBtnParam> retButtons= new List<FilterBtnParam>();
        for (int i = 0; i < buttons.Length; i++ )
        {
            if(!buttons[i].SmallFlag)
            {
                bigBtnNum++;
            }
            else
            {
                smallBtnNum++;
            }
            // Before a header, pad the small-button count up to a multiple of three: with 2
            // counted, 3-2=1 blank entry is added.
            if(buttons[i].CallBack==null&&smallBtnNum%3!=0)
            {
                int lackOfSmall = smallBtnNum % 3;
                for (int j = 0; j < 3-lackOfSmall; j++ )
                {
                    retButtons.Add(new FilterBtnParam(0, string.Empty, null, FilterBtnParam.GAP_Y, false));
                }
            }
            retButtons.Add(buttons[i]);
            if(buttons[i].CallBack==null)
            {
                for (int k = 0; k < 2; k++ )
                {
                    retButtons.Add(new FilterBtnParam(0, string.Empty, null, FilterBtnParam.GAP_Y));
                }
                // A header starts a new section, so both counters restart.
                bigBtnNum = 0;
                smallBtnNum = 0;
            }
            // Every second full-size button is followed by one blank entry.
            if (bigBtnNum == 2)
            {
                retButtons.Add(new FilterBtnParam(0, string.Empty, null, FilterBtnParam.GAP_Y));
                bigBtnNum = 0;
            }
        }
        return retButtons.ToArray();
    }

    public GameObject CallBackCreateFilterBtnOneRow(int idx)
    {
        var go = m_FilterButton.Duplicate(false);

        var resultFilterBtn = go.GetComponent<ItemWndFilterBtn>();
        // The SetData shown always returns true, so a row is always produced.
        if (resultFilterBtn.SetData(m_filterButtons[idx]))
        {
            return resultFilterBtn.gameObject;
        }
        return null;

    }
    
    public override int AnyListCount()
    {
        return m_filterButtons.Length;
    }
}
