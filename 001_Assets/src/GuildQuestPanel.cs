/*
 * Shows one guild quest as a row: its name, progress toward its first demand, a one-time tip, a
 * reward icon and a report button. SetData resolves the quest's static data and the player's
 * progress record. It returns false when either is missing or the quest has no first demand. The
 * button sprite doubles as state: only the reportable state uses Button0010, and a tap posts a
 * report request only in that state.
 */
using TELRELIN.Data;
using TELRELIN.GameData;
using TELRELIN.Game;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;
using UnityEngine;

public class GuildQuestPanel : MonoBehaviour
{
    public DB_GUILD_DATA m_GuildRef;

    public GameObject m_ColliderMain;
    public GameObject m_ColliderButton;

    public UILabel m_QuestName;
    public UILabel m_QuestCount;

    public GameObject m_OneTimeTip;

    public UILabel m_ButtonQuestReady;
    public UISprite m_ButtonBG;
    public GuildQuestRewardIcon m_RewardIcon;

    private DB_QUEST_DATA m_QuestDataDB;

    public DB_QUEST_DATA QuestDataDB
    {
        get { return m_QuestDataDB; }
    }

    public bool SetData(uint questId)
    {
        m_GuildRef = PlayerParams.Instance.Guilds.m_Guild;

        _QUEST_ questStatic = _GAME_SETTING_<uint, _QUEST_>.GetData(questId);
        if (null == questStatic)
        {
            return false;
        }

        DB_QUEST_DATA db;
        if (!PlayerParams.Instance.QuestManager.Quests.TryGetValue(questId, out db))
        {
            TELRELIN.Logger.Instance.Debug("Guild Quest Panel::SetData can`t find dqd.id=" + questId);
            return false;
        }

        m_QuestDataDB = db;

        m_QuestName.text = questStatic.pName;

        //已经报告完成了的检查一下
        if (db.IsReported())
        {
            SetQuestReported();
        }
        else if (PlayerParams.Instance.QuestManager.CanReportQuest(db))
        {
            SetQuestIsDone();
        }
        else
        {
            SetQuestNotDone();
        }

        _QUESTDEMAND_ onlyDemand = questStatic.GetDemand(0);
        if (null == onlyDemand)
        {
            // By this point the name label, button state and stored quest record have already been
            // set.
            TELRELIN.Logger.Instance.Error(" GuildQstPanel.SetData invalid demand idx=0 ,qid = " + questStatic.id);
            return false;
        }

        int demandAmount = onlyDemand.needAmount;
        // Progress is capped at the demand, so 12 of 10 shows 10/10.
        int nowAmount = (db.param[0] > demandAmount) ? demandAmount : db.param[0];

        m_QuestCount.text = string.Empty + nowAmount + "/" + demandAmount;


        if (questStatic.IsGuildQuestNovice())
            m_OneTimeTip.SetActive(true);
        else
            m_OneTimeTip.SetActive(false);


        m_RewardIcon.SetData(questId);

        gameObject.AddComponent<UIDragPanelContents>();

        return true;
    }

    public void SetQuestIsDone()
    {
        m_ButtonBG.spriteName = "Button0010";
        m_ButtonQuestReady.text = _STRING_.GetString(5020);
    }


    public void SetQuestNotDone()
    {
        m_ButtonBG.spriteName = "Button0011";
        m_ButtonQuestReady.text = _STRING_.GetString(5026);
    }

    public void SetQuestReported()
    {
        m_ButtonBG.spriteName = "Button0011";
        m_ButtonQuestReady.text = _STRING_.GetString(5027);
    }

    /// <summary>
    /// Darkens every child widget, including inactive ones, by halving its RGB through Color.gray.
    /// Objects whose name contains Lock are skipped, and each further call darkens the rest again.
    /// </summary>
    public void SetGray()
    {
        var allUIs = GetComponentsInChildren<UIWidget>(true);
        foreach (var ui in allUIs)
        {
            if (!ui.gameObject.name.Contains("Lock"))
                ui.color *= Color.gray;
        }
    }

    public void OnBtnGuildQuestReport(GameObject go)
    {
        // Button0011 marks both the not-done and the reported states, so only a quest that can be
        // reported sends C2M_ReportQuest.
        if ("Button0011" == m_ButtonBG.spriteName)
        {
            return;
        }

        TELRELIN.NetworkTasks.NetworkTask.PostPacket(new C2M_ReportQuest { QuestId = m_QuestDataDB.questId });
    }

    // Use this for initialization

    private void Start()
    {
        NGUITools.SetLayer(gameObject, transform.parent.gameObject.layer);

        // A tap reads the quest record, so SetData must have succeeded before the first tap.
        UIEventDispatcher.Get(m_ColliderButton).onTap += this.OnBtnGuildQuestReport;
    }
}
