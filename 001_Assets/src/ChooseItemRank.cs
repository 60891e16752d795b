/*
 * Rank filter popup inside the item bag window: fifteen toggle handlers each flip one rank
 * checkbox, and a final handler collects matching bag items and asks for confirmation. Create
 * replaces any existing instance and parents the new one under ItemWndBag's anchor, so g_Instance
 * refers to one live popup. Each toggle writes into two parallel 15-slot arrays keyed by slot
 * index: ClickTime holds the on/off state and ItemRankNum holds slot+1 when on or 0 when off.
 * ClickToItemWndBag reads ItemRankNum to pick bag items by rank, caps the pick at 20, and opens a
 * yes/no dialog showing the count.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TELRELIN.Game;
using TELRELIN.Data;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.Structure;
using System.Linq;

public class ChooseItemRank : MonoBehaviour
{
	/// <summary>
	/// Set by Create; a second Create destroys the object held here before loading a new one.
	/// </summary>
	public static ChooseItemRank g_Instance;
    /// <summary>
    /// Indexed like the two arrays below; element i is shown while slot i is toggled on, so it
    /// needs at least 15 entries.
    /// </summary>
    public UISprite[] m_RankClickBut;
    /// <summary>
    /// Slot i holds i+1 while on and 0 while off, so zero means not chosen even for the first slot.
    /// </summary>
    private int[] ItemRankNum = new int[15];
    /// <summary>
    /// Toggle state per slot: 0 off, 1 on.
    /// </summary>
    private int[] ClickTime = new int[15];

    /// <summary>
    /// Refilled from the bag on every ClickToItemWndBag call and not kept in sync between calls.
    /// </summary>
    private List<DB_ITEM_DATA> m_AllList = new List<DB_ITEM_DATA>();

    public static void Create()
    {
        // Without the bag window there is no parent to attach to, so nothing is created.
        if (ItemWndBag.g_Instance == null)
        {
            return ;
        }
        if (g_Instance != null)
        {
            GameObject.Destroy(g_Instance.gameObject);
        }
        g_Instance = DataLoadManager.Instance.LoadUI<ChooseItemRank>("CalraRio/ItemWnd/ChooseItemRank", true);
        // Setting localPosition after parenting places the popup exactly on the bag window's
        // anchor.
        g_Instance.transform.parent = ItemWndBag.g_Instance.m_ChooseItemRankObj.transform;
		g_Instance.gameObject.transform.localPosition = new Vector3 (0f, 0f, 0f);
		
    }

    void Start()
    {
        // Clears every slot so the popup opens with no ranks chosen.
        for (int i = 0; i < 15; i++)
        {
            ClickTime[i] = 0;
            ItemRankNum[i] = 0;
        }
    }

    /// <summary>
    /// Pattern for all fifteen handlers: slot 0 on stores 1, off stores 0, and the checkbox sprite
    /// follows the state.
    /// </summary>
    public void ClickRankN()
    {
        if (ClickTime[0] == 0)
        {
            m_RankClickBut[0].gameObject.SetActive(true);
            ItemRankNum[0] = 1;
            ClickTime[0] = 1;
        }
        else
        {
            m_RankClickBut[0].gameObject.SetActive(false);
            ItemRankNum[0] = 0;
            ClickTime[0] = 0;
        }
    }
    public void ClickRankNP()
    {
        if (ClickTime[1] == 0)
        {
            m_RankClickBut[1].gameObject.SetActive(true);
            ItemRankNum[1] = 2;
            ClickTime[1] = 1;
        }
        else
        {
            m_RankClickBut[1].gameObject.SetActive(false);
            ItemRankNum[1] = 0;
            ClickTime[1] = 0;
        
        }

    }
    /// <summary>
    /// Slot 2, value 3 when on.
    /// </summary>
    public void ClickRankNPP()
    {
        if (ClickTime[2] == 0)
        {
            m_RankClickBut[2].gameObject.SetActive(true);
            ItemRankNum[2] = 3;
            ClickTime[2] = 1;
        }
        else
        {
            m_RankClickBut[2].gameObject.SetActive(false);
            ItemRankNum[2] = 0;
            ClickTime[2] = 0;
        }
    }
    public void ClickRankR()
    {
        if (ClickTime[3] == 0)
        {
            m_RankClickBut[3].gameObject.SetActive(true);
            ItemRankNum[3] = 4;
            ClickTime[3] = 1;
        }
        else
        {
            m_RankClickBut[3].gameObject.SetActive(false);
            ItemRankNum[3] = 0;
            ClickTime[3] = 0;
        }
    }
    public void ClickRankRP()
    {
        if (ClickTime[4] == 0)
        {
            m_RankClickBut[4].gameObject.SetActive(true);
            ItemRankNum[4] = 5;
            ClickTime[4] = 1;
        }
        else
        {
            m_RankClickBut[4].gameObject.SetActive(false);
            ItemRankNum[4] = 0;
            ClickTime[4] = 0;
        }
    }
    public void ClickRankRPP()
    {
        if (ClickTime[5] == 0)
        {
            m_RankClickBut[5].gameObject.SetActive(true);
            ItemRankNum[5] = 6;
            ClickTime[5] = 1;
        }
        else
        {
            m_RankClickBut[5].gameObject.SetActive(false);
            ItemRankNum[5] = 0;
            ClickTime[5] = 0;
        }
    }
    /// <summary>
    /// Slot 6, value 7 when on; the matching item rank at collection time is 6.
    /// </summary>
    public void ClickRankSR()
    {
        if (ClickTime[6] == 0)
        {
            m_RankClickBut[6].gameObject.SetActive(true);
            ItemRankNum[6] = 7;
            ClickTime[6] = 1;
        }
        else
        {
            m_RankClickBut[6].gameObject.SetActive(false);
            ItemRankNum[6] = 0;
            ClickTime[6] = 0;
        }
    }
    public void ClickRankSRP()
    {
        if (ClickTime[7] == 0)
        {
            m_RankClickBut[7].gameObject.SetActive(true);
            ItemRankNum[7] = 8;
            ClickTime[7] = 1;
        }
        else
        {
            m_RankClickBut[7].gameObject.SetActive(false);
            ItemRankNum[7] = 0;
            ClickTime[7] = 0;
        }
        
    }
    public void ClickRankSRPP()
    {
        if (ClickTime[8] == 0)
        {
            m_RankClickBut[8].gameObject.SetActive(true);
            ItemRankNum[8] = 9;
            ClickTime[8] = 1;
        }
        else
        {
            m_RankClickBut[8].gameObject.SetActive(false);
            ItemRankNum[8] = 0;
            ClickTime[8] = 0;
        }
        
    }
    public void ClickRankUR()
    {
        if (ClickTime[9] == 0)
        {
            m_RankClickBut[9].gameObject.SetActive(true);
            ItemRankNum[9] = 10;
            ClickTime[9] = 1;
        }
        else
        {
            m_RankClickBut[9].gameObject.SetActive(false);
            ItemRankNum[9] = 0;
            ClickTime[9] = 0;
        }

    }
    public void ClickRankURP()
    {
        if (ClickTime[10] == 0)
        {
            m_RankClickBut[10].gameObject.SetActive(true);
            ItemRankNum[10] = 11;
            ClickTime[10] = 1;
        }
        else
        {
            m_RankClickBut[10].gameObject.SetActive(false);
            ItemRankNum[10] = 0;
            ClickTime[10] = 0;
        }
    }
    public void ClickRankURPP()
    {
        if (ClickTime[11] == 0)
        {
            m_RankClickBut[11].gameObject.SetActive(true);
            ItemRankNum[11] = 12;
            ClickTime[11] = 1;
        }
        else
        {
            m_RankClickBut[11].gameObject.SetActive(false);
            ItemRankNum[11] = 0;
            ClickTime[11] = 0;
        }
    }
    /// <summary>
    /// Slot 12, value 13 when on.
    /// </summary>
    public void ClickRankGR()
    {
        if (ClickTime[12] == 0)
        {
            m_RankClickBut[12].gameObject.SetActive(true);
            ItemRankNum[12] = 13;
            ClickTime[12] = 1;
        }
        else
        {
            m_RankClickBut[12].gameObject.SetActive(false);
            ItemRankNum[12] = 0;
            ClickTime[12] = 0;
        }

    }
    public void ClickRankGRP()
    {
        if (ClickTime[13] == 0)
        {
            m_RankClickBut[13].gameObject.SetActive(true);
            ItemRankNum[13] = 14;
            ClickTime[13] = 1;
        }
        else
        {
            m_RankClickBut[13].gameObject.SetActive(false);
            ItemRankNum[13] = 0;
            ClickTime[13] = 0;
        }
    }
    /// <summary>
    /// Last slot, 14, value 15 when on.
    /// </summary>
    public void ClickRankGRPP()
    {
        if (ClickTime[14] == 0)
        {
            m_RankClickBut[14].gameObject.SetActive(true);
            ItemRankNum[14] = 15;
            ClickTime[14] = 1;
        }
        else
        {
            m_RankClickBut[14].gameObject.SetActive(false);
            ItemRankNum[14] = 0;
            ClickTime[14] = 0;
        }
        
    }

    public void ClickToItemWndBag()
    {
        // Starts at 1 and items are added only while it is below 21, so at most 20 IDs are
        // gathered.
        int num = 1;
        List<long> SellIitemID = new List<long>();

        // Snapshot of the bag taken as a new list at click time.
        m_AllList = PlayerParams.Instance.Items.BagItems.ToList();

        for (int Rankvalue = 0; Rankvalue < 15; Rankvalue++)
        {
            if (ItemRankNum[Rankvalue] != 0)
            {
                // Undoes the +1 offset: slot 3 (ClickRankR) stores 4, so bag items whose Rank byte
                // is 3 are picked.
                int rankaddvalue = ItemRankNum[Rankvalue] - 1;

                foreach (var tempitemlist in m_AllList)
                {
                    // Slots are scanned in order 0 to 14, so once 20 items are taken, later slots
                    // add nothing.
                    if ((byte)tempitemlist.Rank == rankaddvalue && num < 21)
                    {
                        SellIitemID.Add(tempitemlist.UniqID);
                        ++num;
                    }
                }
            }
        }

        // With nothing selected, or the bag window gone, no dialog is shown.
        if (SellIitemID.Count != 0 && ItemWndBag.g_Instance != null)
        {
            // The confirm callback only logs the count and returns true.
            Func<bool> confirmAction = () =>
            {
                TELRELIN.Logger.Instance.Debug("Item number : " + SellIitemID.Count);
                return true;
            };
            // Title comes from string 1017 and the body from format string 5512 filled with the
            // item count; no cancel callback is given.
            CommonAskWnd.CreateCommonYesNoWnd(_STRING_.GetString(1017), _STRING_.Format(5512, SellIitemID.Count.ToString()),
                confirmAction,null);
        }
        return ;
    }
}
