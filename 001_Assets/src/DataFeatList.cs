/*
 * Supplies the rows of the feat list for the tab held in FeatWnd.g_Tab, reading both the row count
 * and each row's unit from the FeatManager's list for that tab. Awake registers the row callback
 * with the base list, and SetFeatList triggers a redraw that calls it once per index. Each call
 * reuses the existing pane's FeatPanel when there is one and otherwise duplicates the prefab.
 */
using System.Linq;
using TELRELIN;
using TELRELIN.Data;
using TELRELIN.Game;
using TELRELIN.Game.Client;
using TELRELIN.GameData;
using TELRELIN.NetworkTasks;
using UnityEngine;

public class DataFeatList : DataAnyList
{
    public GameObject m_FeatPanelPrefab;

    public void SetFeatList()
    {
        UpdateListDisplay();
    }

    public GameObject CallBackCreateFeatOneRow(int idx)
    {
        FeatPanel featPanel = null;

        PanelAnyList anyOne = m_PanelAnyList.ElementAtOrDefault(0);
        TELRELIN.Game.Client.FeatList m_FeatList = PlayerParams.Instance.FeatManager.GetFeatList(FeatWnd.g_Tab);
        FeatUnit FeatAlive = m_FeatList.All.ElementAtOrDefault(idx);

        if (FeatAlive == null)
        {
            Logger.Instance.Warning("CallBackCreateFeatOneRow({0}) featPanel is NULL",idx);
            return null;
        }

        // Null-placeholder units produce no row, without the warning logged above.
        if (FeatAlive.IsNull)
            return null;


        if (anyOne != null)
        {
            GameObject one = anyOne.GetPaneObj(idx);
            if (one != null)
            {
                featPanel = one.GetComponentInChildren<FeatPanel>();
            }
            if (featPanel != null)
            {
                featPanel.SetData(FeatAlive);
                return one;
            }
        }

        // Reached only when no reusable pane exists; the copy is returned only if SetData accepts
        // the unit.
        featPanel = m_FeatPanelPrefab.gameObject.Duplicate(false).GetComponent<FeatPanel>();
        if (featPanel.SetData(FeatAlive))
        {
            return featPanel.gameObject;
        }
        return null;
    }

    public override int AnyListCount() { return PlayerParams.Instance.FeatManager.GetFeatList(FeatWnd.g_Tab).All.Count; }

    void Awake()
    {
        onCreateOneRow = CallBackCreateFeatOneRow;
        // Turns off partial building, so the base list builds the rows in one pass.
        isPartialMake = false;
    }
}
