/*
 * Builds a window of twelve editable quick-chat entries. Each entry shows the text saved in
 * GamePrefs for its slot, falling back to a string-table default, and writes user edits back to
 * that same slot.
 */
using UnityEngine;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols;
using TELRELIN.NetworkTasks;

public class QuickChatObj : MonoBehaviour
{
    public UIInput Input;
    public UILabel Context;

    /// <summary>
    /// Slot number of this entry, from 0 to 11; it is also the key into GamePrefs.
    /// </summary>
    int index;
    public void SetData(int i)
    {
        index = i;
        // The default text comes from string id 4550 plus the slot; for example, slot 3 falls back
        // to string 4553 when nothing is saved.
        Context.text = GamePrefs.GetQuickChat(index, _STRING_.GetString(4550u + (uint)index));
    }

    /// <summary>
    /// Turns the input on so the user can edit the entry; SetString turns it off again after
    /// saving.
    /// </summary>
    void Rewrite()
    {
        Input.enabled = true;
    }

    /// <summary>
    /// Saves under the slot set by SetData, so SetData must run before any edit is committed.
    /// </summary>
    void SetString()
    {
        string txt = Input.text;
        Context.text = txt;
        GamePrefs.SetQuickChat(index, txt);
        Input.enabled = false;
    }
}

public class QuickChatWnd : BaseWnd
{
    public static QuickChatWnd g_Instance;

    public UIGrid m_Grid;
    public UIDraggablePanel m_DraggablePanel;

    private const int QUICK_CHAT_COUNT = 12;

    /// <summary>
    /// Any existing instance is destroyed first, so g_Instance refers to at most one live window.
    /// The window is then parented under MainPanel's main transform and registered with
    /// ChangeNowWnd(false).
    /// </summary>
    public static QuickChatWnd Create()
    {
        if (g_Instance != null)
        {
            Destroy(g_Instance.gameObject);
        }
        g_Instance = DataLoadManager.Instance.LoadUI<QuickChatWnd>("CalraRio/SetWndNew/QuickChatWnd", true);

        g_Instance.transform.parent = MainPanel.Instance.Main;

        g_Instance.ChangeNowWnd(false);

        return g_Instance;
    }

    protected override void Start()
    {
        base.Start();
        // Creates one entry per slot and gives it this window's layer so it draws with the rest of
        // the UI. SetData(i) then ties the entry to its stored text.
        for (int i = 0; i < QUICK_CHAT_COUNT; i++)
        {
            QuickChatObj obj = DataLoadManager.Instance.LoadUI<QuickChatObj>("CalraRio/SetWndNew/QuickChatObj", true);
            NGUITools.SetLayer(obj.gameObject, gameObject.layer);
            obj.transform.parent = m_Grid.transform;
            obj.SetData(i);
        }
        // Lays out the entries added above in the grid.
        m_Grid.repositionNow = true;
    }

    void OnBtnBack()
    {
        BackToPreWnd();
    }

    void OnClose()
    {
        Destroy(gameObject);
    }

    public void OnBtnExit()
    {
        OnClickExit();
    }
}
