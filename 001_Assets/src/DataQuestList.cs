/*
 * Keeps a list of quest IDs and builds one display row per ID on request. SetQuestList stores the
 * IDs, resizes QuestPanels to the same length and asks the inherited list to redraw. Awake plugs
 * CallBackCreateQuestOneRow into the inherited onCreateOneRow delegate, and AnyListCount reports
 * how many IDs are held.
 */
using UnityEngine;
using TELRELIN;
using TELRELIN.GameData;

/// <summary>
/// 任务列表
/// </summary>
public class DataQuestList : DataAnyList
{
    /// <summary>
    /// 实例化任务
    /// </summary>
    public GameObject m_QuestPanel;
    /// <summary>
    /// 存放任务
    /// </summary>
    public QuestPanel[] QuestPanels;

    /// <summary>
    /// 设置任务列表
    /// </summary>
    public uint[] QuestIDs { get; private set; }
	/// <summary>
	/// 设置任务列表
	/// </summary>
    public void SetQuestList(uint[] quests)
    {
        QuestIDs = quests;
        // The array is recreated at the new length so that each row index has exactly one slot;
        // panels from an earlier list are dropped from it.
        QuestPanels = new QuestPanel[quests.Length];
        UpdateListDisplay();
    }

    /// <summary>
    /// 获取一line的info
    /// </summary>
    /// <param name="idx"></param>
    /// <returns></returns>
    public GameObject CallBackCreateQuestOneRow(int idx)
    {
        // A quest ID with no table entry gives no row. If SetData rejects the quest, the slot for
        // this index is cleared as well.
        _QUEST_ quest = _GAME_SETTING_<uint, _QUEST_>.GetData(QuestIDs[idx]);
        if (quest == null)
        {
            return null;
        }
        QuestPanel questPanel = m_QuestPanel.Duplicate().GetComponent<QuestPanel>();
        if (questPanel.SetData(quest))
        {
            QuestPanels[idx] = questPanel;
            return questPanel.gameObject;
        }
        else
        {
            QuestPanels[idx] = null;
            return null;
        }
    }

    /// <summary>
    /// 排序倒置时间
    /// </summary>
    /// <param name="obj"></param>
    public void CallBackSortOrderRevert(GameObject obj)
    {
    }

    /// <summary>
    /// 获取UI数量
    /// </summary>
    /// <returns></returns>
    public override int AnyListCount()
    {
        return QuestIDs.Length;
    }

    void Awake()
    {
        onCreateOneRow = CallBackCreateQuestOneRow;
    }
}
