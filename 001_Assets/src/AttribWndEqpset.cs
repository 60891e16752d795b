/*
 * Shows a window listing ten equipment-set rows; clicking a row stores its id in a static property
 * and opens a save/load popup for that set. Create destroys any existing instance, loads the
 * prefab and parents it to the main panel foreground. Start builds the list, then hides the 3D
 * character at the end of the frame, and OnDestroy shows it again.
 */
using UnityEngine;
using System.Collections;
using System.IO;

public class AttribWndEqpset : BaseWnd
{
    public UIGrid m_Grid;
    public UIScrollBar m_Scroll;
    public GameObject m_PanelList;
    public static AttribWndEqpset g_Instance;

    /// <summary>
    /// Static, so it keeps the last clicked id after the window closes.
    /// </summary>
    public static byte EqpsetSelectedId { get; private set; }
    public static AttribWndEqpset Create()
    {
        if (g_Instance != null)
        {
            GameObject.Destroy(g_Instance.gameObject);
        }
        g_Instance = DataLoadManager.Instance.LoadUI<AttribWndEqpset>("CalraRio/AttribWnd/AttribWndEqpset", true);
        g_Instance.transform.parent = MainPanel.Instance.Foreground;
        g_Instance.transform.localPosition = Vector3.zero;
        return g_Instance;
    }
    
    public void SetData()
    {
        MakeEqpsetList();
    }

    private void MakeEqpsetList()
    {
        m_Grid.DestroyChildrenObjects();
        for (byte i = 0; i < 10; ++i)
        {

            var row = EqpsetOneRow.Create(m_Grid.gameObject);
            row.SetEquipSetIndex(i);
            row.OnClick += OnClickOneRow;

            // Zero-padded names such as "00009" sort alphabetically in the same order as the
            // indices.
            row.gameObject.name = i.ToString("00000");
        }
        
        m_Grid.repositionNow = true;
        m_Scroll.scrollValue = 0;
    }


    private void OnClose()
    {
        // With the static reference cleared, the next Create skips its destroy step.
        g_Instance = null;
        GameObject.Destroy(this.gameObject);
    }

    private void OnBtnBack()
    {
        OnClose();
    }

    private void OnClickOneRow(EqpsetOneRow row)
    {
        EqpsetSelectedId = row.EqpsetId;
        EqpsetSaveLoadPop.Create(row.EqpsetId);
    }

    IEnumerator DelayToHideModel()
    {
        yield return new WaitForEndOfFrame();
        AttribWnd.HideChar3D();
    }

    protected override void Start()
    {
        SetData();
        StartCoroutine(DelayToHideModel());
    }

    protected override void OnDestroy()
    {
        AttribWnd.ShowChar3D();
    }
 }
