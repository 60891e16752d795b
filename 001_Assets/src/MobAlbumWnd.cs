/*
 * Runs the monster album window. Create loads the window prefab under the main panel, builds the
 * 3D model, element resistance and drop panels, and then hands the window to ChangeNowWnd. Which
 * monster is shown is kept in the static g_MobSelected, which a list row sets before it calls
 * OnBtnMobSelected. That method looks up the player's kill record for the monster's group and
 * fills the name, kill count, analysis percentage, resistances and model. If no row is selected or
 * no record exists, it shows the empty state instead. g_Instance holds the one live window.
 */
using UnityEngine;
using TELRELIN;
using TELRELIN.Data;
using TELRELIN.GameData;
using TELRELIN.Utilities;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;

public class MobAlbumWnd : BaseWnd {
    public static MobAlbumWnd g_Instance = null;
    public static MobDataOneRow g_MobSelected = null;

    public DataMobList m_MobList = null;

    public GameObject m_TabOverview = null;
    public GameObject m_TabDetail = null;

    public GameObject m_PanelOverview = null;
    public GameObject m_PanelDetail = null;

    public GameObject m_AnchorWarpWnd = null;

    public GameObject m_AnchorPanelMob3D = null;
    public GameObject m_AnchorPanelMobEleDef = null;
    public GameObject m_AnchorPanelMobDrop = null;

    public UILabel m_MobName = null;
    public UILabel m_MobKillCount = null;
    public UILabel m_MobAnalyze = null;
    public UILabel m_MobDetail = null;
    public UIScrollBar m_DetailScroll = null;


    private PanelMob3D m_PanelMob3D = null;
    private PanelMobEleDef m_PanelMobEleDef = null;
    public PanelMobDrop m_PanelMobDrop = null;

    public override void Resume()
    {
        base.Resume();
        // Resume builds a fresh window rather than reusing this one, passing true so Create
        // forwards it to ChangeNowWnd as isIgnorePreviousWnd.
        MobAlbumWnd.Create(true);
    }

    public static MobAlbumWnd Create(bool isIgnorePreviousWnd = false)
    {
        // Only one album window exists at a time: the earlier one is destroyed before the prefab
        // is loaded again.
        if (g_Instance != null)
        {
            GameObject.Destroy(g_Instance.gameObject);
        }

        g_Instance = DataLoadManager.Instance.LoadUI<MobAlbumWnd>("CalraRio/MobAlbumWnd/MobAlbumWnd");
        g_Instance.transform.parent = MainPanel.Instance.Main;
        // The window is parented first, then SetInitial builds its child panels, and only after
        // that does ChangeNowWnd switch to it.
        g_Instance.SetInitial();
        g_Instance.ChangeNowWnd(isIgnorePreviousWnd);
        return g_Instance;
    }

    private void SetInitial()
    {
        // This does nothing when no list component is assigned in the prefab.
        MakeMobDataList();
        m_PanelMob3D = PanelMob3D.CreateAlbum(m_AnchorPanelMob3D);

        m_PanelMobEleDef = DataLoadManager.Instance.LoadUI<PanelMobEleDef>("CalraRio/MobAlbumWnd/PanelMobEleDef");
        if (m_PanelMobEleDef != null)
            m_PanelMobEleDef.SetData(m_AnchorPanelMobEleDef);

        m_PanelMobDrop = DataLoadManager.Instance.LoadUI<PanelMobDrop>("CalraRio/MobAlbumWnd/PanelMobDrop");
        if (m_PanelMobDrop != null)
            m_PanelMobDrop.SetData(m_AnchorPanelMobDrop);

        // 清除 / 列出怪物資料
        ShowEmptyMobData();
    }

    private void MakeMobDataList()
    {
        if (m_MobList != null)
            m_MobList.UpdateListDisplay();
    }

    /// <summary>
    /// Resets every field to the locked state. It calls both sub-panels without a null check, so it
    /// needs SetInitial to have created them.
    /// </summary>
    public void ShowEmptyMobData()
    {
        // String 4607 is the same name text that MobDataOneRow shows for rows the player has not
        // unlocked.
        m_MobName.text = _STRING_.GetString(4607);
        m_MobKillCount.text = "0";
        m_MobAnalyze.text = "0%";
        m_MobDetail.text = string.Empty;
        m_DetailScroll.scrollValue = 0f;

        m_PanelMobEleDef.LoadData(null);
        m_PanelMob3D.ClearModel();
    }

    public void OnBtnMobSelected()
    {
        // 選取怪物
        if (g_MobSelected != null)
        {
            _MONSTER_ settingMonster = g_MobSelected.MobSetting;
            _MONSTER_ targetMonster = settingMonster;

            DB_MOB_RECORD mobRecord;
            // The kill record is keyed by the monster's group, not its id. A locked row has a null
            // MobSetting, so it also ends in the empty state.
            if (targetMonster != null && PlayerParams.Instance.m_MobRecord.TryGetValue(targetMonster.uGroup, out mobRecord))
            {
                int nKillCount = mobRecord.KillCount;

                m_MobName.text = targetMonster.pName;
                m_MobDetail.text = targetMonster.pComment;
                m_MobKillCount.text = nKillCount.ToString();
                // A zero or negative nKillMax is treated as 1, which keeps the division below from
                // dividing by zero.
                float need = (targetMonster.nKillMax > 0) ? targetMonster.nKillMax : 1;
                // Example: 7 kills with nKillMax 20 gives 700 / 20 = 35, shown as 35%. 50 kills
                // gives 250, which is clamped to 100.
                float analyze = NumericExtended.Clamp(Mathf.Floor((100 * nKillCount) / need), 0f, 100f);
                m_MobAnalyze.text = string.Format("{0:N0}%", analyze);
                // A TestOption flag also appends the percentage to the displayed name.
                if (SingletonMonoBehaviour<TestOption>.Instance.m_MobAlbumShowRate == true)
                {
                    m_MobName.text += " " + m_MobAnalyze.text;
                }

                m_PanelMobEleDef.LoadData(targetMonster);

                m_PanelMob3D.UpdateModel(targetMonster);

                // 重置大頭貼內容垂直捲軸長度與顯示區塊
                m_DetailScroll.scrollValue = 0f;
            }
            else
            {
                ShowEmptyMobData();
            }
        }
        else
        {
            ShowEmptyMobData();
        }

        // The drop grid is rebuilt in every branch from whatever drop list g_MobSelected currently
        // holds.
        if (null != m_PanelMobDrop)
            m_PanelMobDrop.UpdateItemMobDrop();
    }

    /// <summary>
    /// Start calls this as well, so the window always opens on the overview tab.
    /// </summary>
    void OnBtnMobTabOverview()
    {
        m_TabOverview.SetActive(true);
        m_TabDetail.SetActive(false);
        m_PanelOverview.SetActive(true);
        m_PanelDetail.SetActive(false);

        // 回復成概覽頁的時候要重新開啟動畫。
        if (MobAlbumWnd.g_MobSelected != null)
            m_PanelMob3D.UpdateModel(MobAlbumWnd.g_MobSelected.MobSetting);
    }

    /// <summary>
    /// Leaving the model untouched here is fine, because returning to the overview tab rebuilds it.
    /// </summary>
    void OnBtnMobTabDetail()
    {
        m_TabOverview.SetActive(false);
        m_TabDetail.SetActive(true);
        m_PanelOverview.SetActive(false);
        m_PanelDetail.SetActive(true);
    }

    void OnBtnBack()
    {
        BackToPreWnd();
    }

    void OnBtnExit()
    {
        OnClickExit();
    }

    private void OnClose()
    {
        GameObject.Destroy(gameObject);
    }

    void Start()
    {
        // Opening on the overview tab also rebuilds the model if a row was already selected.
        OnBtnMobTabOverview();
    }
}
