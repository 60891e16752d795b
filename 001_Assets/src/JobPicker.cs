/*
 * Job list popup. The two static loaders open it with a different title, and LoadSelectAddExp also
 * narrows the list to jobs still below their level limit. Start builds the top "current job" row
 * and the list of other jobs, then wires the mask and back button to OnBack. Clicks on list rows
 * go out through OnPick with the job type, and a click on the current row goes through
 * OnClickCurrent. HandleM2C_ChangeJob rebuilds both parts once the server's new job is found in
 * the player's job data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TELRELIN;
using TELRELIN.Data;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.Structure;
using UnityEngine;

public class JobPicker : MonoBehaviour
{

    public UILabel Title;
    public UIScrollBar m_Scroll;
    public UIGrid m_JobGrid;
    public GameObject BackButton;

    /// <summary>
    /// 锚点OBJECT
    /// </summary>
    public GameObject m_CurrentJobRowAnchor;
    public NodeJobPanelOneRow m_CurrentJobRow;

    /// <summary>
    /// 点击back的回调，由调用者提供
    /// </summary>
    public System.Action<JobPicker> OnBack;
    /// <summary>
    /// 点击某一行的回调，由调用者提供
    /// </summary>
    public System.Action<JobPicker, byte> OnPick;

    /// <summary>
    /// Raised when the top current-job row is clicked; null means the click is ignored.
    /// </summary>
    public System.Action<JobPicker> OnClickCurrent;
    /// <summary>
    /// 显示行列表
    /// </summary>
    private readonly List<NodeJobPanelOneRow> m_JobPanelList = new List<NodeJobPanelOneRow>();

    /// <summary>
    /// 过滤器，返回true则显示，false则不显示，传入函数参数为为玩家的职业数据
    /// </summary>
    private System.Func<DB_JOB_DATA, bool> Filter =
        data => true;

    /// <summary>
    /// True sorts the list by ascending job type; see SortJobList.
    /// </summary>
    private bool m_isSortSmallToBig = true;


    public static Coroutine LoadChangeJob(Action<JobPicker> onLoad)
    {
        return MainPanelEx.LoadUiToForeground<JobPicker>(MainPanel.Instance, "CalraRio/AttribWnd/JobPicker", (v) =>
        {
            v.Title.text = _STRING_.GetString(3586);
            onLoad(v);
        });
    }

    public static Coroutine LoadSelectAddExp(Action<JobPicker> onLoad)
    {
        return MainPanelEx.LoadUiToForeground<JobPicker>(MainPanel.Instance, "CalraRio/AttribWnd/JobPicker", (v) =>
        {
            v.Title.text = _STRING_.GetString(3593);
            // Keeps only jobs that have table data and a level below that job's LevelLimit.
            v.Filter = data => data.JobData != null && data.cLevel < data.JobData.LevelLimit;
            onLoad(v);
        });
    }

    public void HandleM2C_ChangeJob(TELRELIN.Network.Protocols.M2C_ChangeJob protocol)
    {
        Logger.Instance.Debug("HandleM2C_ChangeJob");
        var outlook = protocol.outlook;
        var jobData = outlook.JobData;
        var changeJobData = PlayerParams.Instance.Jobs.GetDataByType(jobData.id);
        // An unknown job type leaves both panels as they are.
        if (changeJobData == null)
        {
            Logger.Instance.Warning("Break HandleM2C_ChangeJob of jobdata#{0} is null", jobData.id);
            return;
        }

        UpdateCurrentJobPanel();
        UpdateJobList();

    }
    // Use this for initialization
    void Start()
    {

        UpdateCurrentJobPanel();
        UpdateJobList();

        //点击背景蒙版
        UIEventListener.Get(gameObject).onClick += HandleBackgroundMaskClick;

        //点击Back按扭
        UIEventListener.Get(BackButton).onClick += HandleBackButtonClick;
    }

    private void HandleBackgroundMaskClick(GameObject go)
    {
        if (OnBack != null)
        {
            OnBack(this);
        }
    }

    private void HandleBackButtonClick(GameObject go)
    {
        if (OnBack != null)
        {
            OnBack(this);
        }
    }


    private void UpdateCurrentJobPanel()
    {
        DB_JOB_DATA jobData = PlayerParams.Instance.Jobs.CurrentJobData;

        // Created and subscribed only once, so refreshing does not stack OnClick handlers.
        if (m_CurrentJobRow == null)
        {
            m_CurrentJobRow = NodeJobPanelOneRow.CreateJobOneRow(m_CurrentJobRowAnchor);
            m_CurrentJobRow.SetActive(true);
            m_CurrentJobRow.OnClick += HandleCurrentJobClick;
        }

        if (m_CurrentJobRow != null)
        {
            // Id 119000 marks this as the current-job row; NodeJobPanelOneRow.SetData checks for
            // that value.
            m_CurrentJobRow.SetData(119000, jobData);
        }
    }

    private void UpdateJobList()
    {

        DB_JOB_DATA[] jobs = PlayerParams.Instance.Jobs.Datas.ToArray();
        //移除列表
        foreach (var i in m_JobPanelList)
        {
            Destroy(i.gameObject);
        }
        m_JobPanelList.Clear();

        for (int i = 0; i < jobs.Length; i++)
        {
            DB_JOB_DATA data = jobs[i];

            //玩家当前职业等级必需为0级之上
            if (data.cLevel == 0)
            {
                continue;
            }

            if (Filter != null && !Filter(data))
            {
                continue;
            }

            NodeJobPanelOneRow row = NodeJobPanelOneRow.CreateSwapJob(m_JobGrid.gameObject);
            row.SetActive(true);
            NGUITools.SetLayer(row.gameObject, m_JobGrid.gameObject.layer);
            // The id uses the index in the full job array, skipped jobs included, so ids can have
            // gaps.
            row.SetData((uint)(110000 + i), data);
            row.OnClick += HandleNodeJobPanelOneRowClick;

            // The current job's row is still built and kept in the list, but hidden, since the top
            // row already shows it.
            if (PlayerParams.Instance.Jobs.CurrentType == data.uType)
            {
                UpdateCurrentJobPanel();
                row.gameObject.SetActive(false);
            }

            m_JobPanelList.Add(row);
        }

        SortJobList();
    }

    private void HandleCurrentJobClick(NodeJobPanelOneRow row)
    {
        if (OnClickCurrent != null)
        {
            OnClickCurrent(this);
        }
    }

    private void HandleNodeJobPanelOneRowClick(NodeJobPanelOneRow row)
    {
        if (OnPick != null)
        {
            OnPick(this, (byte)row.m_JobDataDB.uType);
        }
    }

    private void SortJobList()
    {
        int sortOrder = 1;

        if (m_isSortSmallToBig)
        {
            sortOrder = -1;
        }

        // With sortOrder −1 the comparison becomes x.CompareTo(y), which is ascending. Types 3, 1,
        // 2 end up ordered 1, 2, 3.
        m_JobPanelList.Sort((x, y) => y.m_JobDataDB.uType.CompareTo(x.m_JobDataDB.uType) * sortOrder);

        for (int i = 0; i < m_JobPanelList.Count; i++)
        {
            // Zero-padded names ("00000", "00001", …) make name order follow list order.
            m_JobPanelList[i].name = i.ToString("00000");
        }

        m_JobGrid.repositionNow = true;

        // Resets the scroll position to the start after each rebuild.
        m_Scroll.scrollValue = 0f;
    }
}
