/*
 * Popup announcing a reported guild quest. Create loads it under the foreground layer, and SetData
 * hands the quest id to the reward icon, which resolves the quest. The caption is formatted with
 * the quest name only when that lookup succeeds. Its button just destroys the window.
 */
using System;
using TELRELIN.Data;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;
using UnityEngine;
using Object = UnityEngine.Object;

public class GuildQuestReport : MonoBehaviour
{
    public static GuildQuestReport g_Instance;

    public GuildQuestRewardIcon m_RewardIcon;
    public UILabel m_MainCaption;

    private _QUEST_ m_QuestData
    {
        get { return m_RewardIcon.QuestData; }
    }

    public static GuildQuestReport Create(uint questId)
    {
        g_Instance = DataLoadManager.Instance.LoadUI<GuildQuestReport>("CalraRio/GuildWnd/GuildQuestReport", true);
        g_Instance.transform.parent = MainPanel.Instance.Foreground;
        g_Instance.transform.localPosition = Vector3.zero;

        g_Instance.SetData(questId);

        return g_Instance;
    }

    public void SetData(uint questId)
    {
        if (m_RewardIcon.SetData(questId))
        {
            m_MainCaption.text = _STRING_.Format(5023, m_QuestData.pName);
        }
    }

    public void OnBtnGuildQuestReport()
    {
        OnBtnBack();
    }

    private void OnClose()
    {
        Object.Destroy(gameObject);
    }

    private void OnBtnBack()
    {
        OnClose();
    }
}
