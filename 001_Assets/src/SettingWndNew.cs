/*
 * Provides a settings menu whose buttons open other windows (map, collection, news lists,
 * attendance, channel change, options, quick chat) or the official URL. Most of these handlers
 * destroy this menu after opening the next window. Create keeps a single instance in g_Instance.
 * Start wires the news panel's press to NewsListPOP and shows the coupon panel only when coupons
 * are enabled.
 */
using UnityEngine;
using TELRELIN;
using TELRELIN.Data;
using TELRELIN.Game;
using TELRELIN.GameData;
using TELRELIN.Game.EffectSystem;
using TELRELIN.Network;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;
using TELRELIN.NetworkTasks;
using TELRELIN.Utilities;

public class SetWndNew : BaseWnd
{
    public static SetWndNew g_Instance;

    public GameObject m_PanelNews;
    public GameObject m_PanelCoupon;

    public UIGrid m_Grid;

    public override void Resume()
    {
        base.Resume();
        SetWndNew.Create(true);
    }

    /// <summary>
    /// Destroys any earlier instance, so at most one menu exists; the flag is passed on to
    /// ChangeNowWnd.
    /// </summary>
    public static SetWndNew Create(bool isIgnorePreviousWnd = false)
    {

        if (g_Instance != null)
        {
            Destroy(g_Instance.gameObject);
        }

        g_Instance = DataLoadManager.Instance.LoadUI<SetWndNew>("CalraRio/SetWndNew/SetWndNew", true);

        g_Instance.transform.parent = MainPanel.Instance.Main;

        g_Instance.ChangeNowWnd(isIgnorePreviousWnd);


        return g_Instance;
    }

    public void OnBtnEtc()
    {
    }

    /// <summary>
    /// Opens the map, then destroys this menu; the collection and news handlers follow the same
    /// order.
    /// </summary>
    public void OnBtnEtcMap()
    {
        MapWnd.Create(false);
        OnClose();
    }

    public void OnBtnEtcCollection()
    {
        MobAlbumWnd.Create(false);
        OnClose();
    }

    public void OnBtnNewsPressed(GameObject go)
    {
        NewsListPOP.Create(false);
        OnClose();
    }

    public void OnBtnEtcNews(GameObject go)
    {
        NewsList.Create(false);
        OnClose();
    }

    public void OnBtnEtcSerialInput()
    {

    }

    /// <summary>
    /// Unlike the other navigation handlers, this one leaves the menu open.
    /// </summary>
    public void OnBtnEtcChannelChange()
    {
        OpenChannelChange();
    }

    public void OnBtnAttendance()
    {
        // Does nothing while the attendance feature is disabled.
        if (!SingletonMonoBehaviour<FunctionOption>.Instance.Attendances.Enable)
        {
            return;
        }
        // The attendance window opens with its back button hidden, its collider off and its exit
        // sprite off, and then this menu closes.
        Attendance at = Attendance.Create(false);
        at.HideBackBtn(true);
        at.m_BoxCollider.SetActive(false);
        at.OpenExitSprite(false);
        OnClose();
    }

    /// <summary>
    /// Static so it can be called without this menu. It does nothing without a stage window or
    /// stage data. Raid stages show alert 3167 instead, and other stages open ThreadWnd with the
    /// given quest id.
    /// </summary>
    public static void OpenChannelChange(uint selectQstId = 0)
    {
        if (StageWnd.Instance == null)
        {
            return;
        }

        _STAGE_ _stagedata = StageWnd.Instance.m_StageData;
        if (_stagedata == null)
        {
            return;
        }

        if (_stagedata.IsRaid == true)
        {
            CommonAskWnd.Alert(3167, 0);
        }
        else
        {
            ThreadWnd.Create(false, selectQstId);
        }

    }

    public void OnBtnEtcLoginGift()
    {
    }

    public void OnBtnEtcSystem()
    {
        SetOptionWnd.Create(false);
    }

    public void OnBtnQuickChatSystem()
    {
        QuickChatWnd.Create();
    }
  
    public void OnBtnCustomerService()
    {
        // ServerEnvironment.None means no official address is set, so the handler only logs a
        // warning.
        if (SingletonMonoBehaviour<UrlOption>.Instance.Official == ServerEnvironment.None)
        {
            Debug.LogWarning("Break OnBtnCustomerService with UrlOption.Official not set");
        }
        else
        {
			//받아온 OfficialUrl를 오픈하는것으로 함.
			Application.OpenURL( SingletonMonoBehaviour<UrlOption>.Instance.OfficialUrl );
        }
    }

    private void OnClose()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// Back returns to the home UI rather than to the previous window.
    /// </summary>
    private void OnBtnBack()
    {
        BackToHomeUI();
    }

    public void OnBtnExit()
    {
        OnClickExit();
    }

    protected override void Start()
    {
        base.Start();
        UIEventDispatcher.Get(m_PanelNews).onPressed += OnBtnNewsPressed;
        // The coupon panel is shown only when PlayerParams reports coupons as enabled.
        m_PanelCoupon.SetActive(PlayerParams.Instance.IsEnableCoupon());
        m_Grid.repositionNow = true;
    }
}
