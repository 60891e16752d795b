/*
 * One row showing a job's name, level, experience bar and up to three enabled-weapon icons. The
 * two static constructors load either the current-job prefab or the list-row prefab under a
 * parent. SetData stores the row's id and job data, looks up the job table entry, then fills the
 * panel and sprites. Taps reach OnClickActions, which is guarded by the static
 * m_isWaitingChangeJobAck flag shared by every row. SetData on any row clears that flag.
 */
using System;
using System.Diagnostics;
using TELRELIN.Data;
using UnityEngine;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.Structure;
using Debug = UnityEngine.Debug;

/// <summary>
/// 显示单个职业状态：更换职业面板使用
/// </summary>
public class NodeJobPanelOneRow : MonoBehaviour
{
    #region 常量及变量
    /// <summary>
    /// 当前职业预置体
    /// </summary>
    public const string ResourcePath_JobOneRow = "CalraRio/AttribWnd/NodeJobPanelOneRow";
    /// <summary>
    /// 其他职业预置体
    /// </summary>
    public const string ResourcePath_ShowJob = "CalraRio/AttribWnd/SwapJobPanel";
    /// <summary>
    /// 换职业请求后，超时的时间设定数值，暂时设置为999999秒，暂时没有确定下来，将来可能再修改
    /// </summary>
    private const int CH_JOB_TIMEOUT = 999999;
    /// <summary>
    /// 职业上限等级
    /// </summary>
    public const uint MAX_JOB_EXP = 99999;

    /// <summary>
    /// Set by SetData; the owner reads uType from it when the row is picked.
    /// </summary>
    public DB_JOB_DATA m_JobDataDB;

    /// <summary>
    /// 职业的名字
    /// </summary>
    public UILabel m_JobName;

    /// <summary>
    /// 职业的等级
    /// </summary>
    public UILabel m_JobCLV;

    /// <summary>
    /// 职业当前经验
    /// </summary>
    public UILabel m_JobEXP;

    /// <summary>
    /// 职业的经验百分比
    /// </summary>
    public UISprite m_JobSpriteEXP;

    /// <summary>
    /// 职业的完成进度图片
    /// </summary>
    public UISprite m_JobSpriteIcon;

    /// <summary>
    /// 图片组，显示最多三个
    /// </summary>
    public UISprite[] m_EnableIcon = new UISprite[3];

    /// <summary>
    /// 回调
    /// </summary>
    public event System.Action<NodeJobPanelOneRow> OnClick;

    // 每次生成都记录其ID对应的序号，在滑动框中第0行的ID为110000
    private uint m_JobPanelId;

    // 更换完职业后，若直接按[更换]按扭，是没用的，提示需要等多久.
    // 需要等到收到返回消息[M2C_Outlook]才能再按"更换职业".
    // 消息有超时时间,防止客户端死锁
    public static bool m_isWaitingChangeJobAck = false;
    #endregion

    #region API

    public static NodeJobPanelOneRow CreateJobOneRow(GameObject parent)
    {
        NodeJobPanelOneRow node = DataLoadManager.Instance.LoadUI<NodeJobPanelOneRow>(ResourcePath_JobOneRow);
        //继承属性
        node.transform.parent = parent.transform;
        //初始化位置(从原位置移动到锚点)
        node.transform.localPosition = Vector3.zero;
        return node;
    }

    public static NodeJobPanelOneRow CreateSwapJob(GameObject parent)
    {
        NodeJobPanelOneRow node = DataLoadManager.Instance.LoadUI<NodeJobPanelOneRow>(ResourcePath_ShowJob);
        //继承属性
        node.transform.parent = parent.transform;
        //初始化位置(从原位置移动到锚点)
        node.transform.localPosition = Vector3.zero;
        return node;
    }

    // 经验值刷新
    public void UpdateData(DB_JOB_DATA jdb)
    {
        // Refreshes with the id stored by the last SetData call, so it has to come after SetData.
        SetData(m_JobPanelId, jdb);
    }

    public void SetData(uint id, DB_JOB_DATA jdb)
    {
        // Cleared before the table lookup, so it is reset even when the job entry is missing.
        m_isWaitingChangeJobAck = false;
        m_JobPanelId = id;
        m_JobDataDB = jdb;
        _JOB_ jd = _GAME_SETTING_<uint, _JOB_>.GetData(jdb.uType);
        // With no table entry the labels keep their previous contents.
        if (jd == null)
            return;
        //显示面板
        SetPanel(jd);
        //显示图片
        SetSprite(jd);

        switch (m_JobPanelId)
        {
            //当前职业0.9级不在CharIcon中点击往上推,所以添加此组件
            case 119000:
                // Only the current-job row gets drag contents, so dragging on it scrolls the
                // panel. Each call with this id adds another component.
                gameObject.AddComponent<UIDragPanelContents>();
                break;
        }
    }
    #endregion

    #region IMPLEMETS

    public void SetPanel(_JOB_ jd)
    {
        DB_JOB_DATA db = m_JobDataDB;

        m_JobName.text = jd.pName;
        m_JobCLV.text = db.cLevel.ToString();

        _EXP_ exp = _GAME_SETTING_<uint, _EXP_>.GetData(jd.uExp);
        // Progress is measured inside the current level. Example: level start 100, next level 300,
        // lExp 150 gives "50/200" and a fill of 0.25.
        long lastexp = exp.GetExp(db.cLevel);
        long nextxp = exp.GetExp((byte)(db.cLevel + 1));
        float dif_accoutexp = db.lExp - lastexp;
        float dif_exp = nextxp - lastexp;
        float ratio = dif_accoutexp / dif_exp;

        m_JobEXP.text = dif_accoutexp + "/" + dif_exp;
        m_JobSpriteEXP.fillAmount = ratio;
    }

    public void SetSprite(_JOB_ jd)
    {
        // 设置职业的收缩Icon图片，图片名称为"job"+id
        m_JobSpriteIcon.atlas = DataLoadManager.Instance.LoadAtlas("Data/icon1/icon1");
        // Icon names are zero-padded to three digits, so job id 7 becomes "job007".
        m_JobSpriteIcon.spriteName = "job" + jd.id.ToString("000");

        // The order here sets the icon suffix: index i maps to "Enable" plus (i+1) in four digits,
        // so the bow flag at index 4 gives "Enable0005".
        bool[] s_skills = new bool[]
            {
                jd.bEnableShield, jd.bEnableDagger, jd.bEnableSword, jd.bEnableEpee,
                jd.bEnableBow, jd.bEnableBook, jd.bEnableStick, jd.bEnableStaff,
                jd.bEnableDual, jd.bEnableGun, jd.bEnableBoxing
            };

        int nCount = 0;
        // 初始化隐藏三个光亮图标
        foreach (UISprite i in m_EnableIcon)
        {
            // All three icons are hidden first, so slots left unfilled stay hidden.
            i.SetActive(false);
        }

        var altas = DataLoadManager.Instance.LoadAtlas("Atlas/ui_main/ui_main");
        for (int i = 0; i < s_skills.Length; i++)
        {
            // Slots fill from 0 in flag order, and only the first three enabled flags get an icon.
            if (s_skills[i] && nCount < 3) // 多余三个光亮技能图标的自动屏蔽掉，此情况填表人数据有误
            {
                m_EnableIcon[nCount].atlas = altas;
                m_EnableIcon[nCount].spriteName = "Enable" + (i + 1).ToString("0000");
                m_EnableIcon[nCount].SetActive(true);
                nCount++;
            }
        }
    }
    #endregion

    #region  EVENT_HANDLE

    public void OnClickActions(GameObject go)
    {
        if (m_isWaitingChangeJobAck == false)
        {
            // 只有换成别的职业才送 C2M_ChangeJob, 等它的回应
            m_isWaitingChangeJobAck = (m_JobDataDB.uType != PlayerParams.Instance.Jobs.CurrentType);
            // 有注册监听
            if (OnClick != null)
            {
                OnClick(this);
            }
        }

    }
    #endregion

    #region MONO

    /// <summary>
    /// 类似WIN_FORM的OnLoad事件
    /// </summary>
    void Start()
    {
        UIEventDispatcher.Get(gameObject).onTap += OnClickActions;
    }
    #endregion
}
