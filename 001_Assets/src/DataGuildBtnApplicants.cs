/*
 * Keeps every live applicant button in a static list so guild code can refresh all of them at
 * once. Awake registers the component, OnDestroy removes it, and the static SetCount and ShowTip
 * call the matching method on each registered button. Each button shows the current applicant
 * count and a new-apply badge, and opening the apply window hides the badge.
 */
using UnityEngine;
using TELRELIN;
using System.Collections.Generic;

public class DataGuildBtnApplicants : MonoBehaviour
{
    public static List<DataGuildBtnApplicants> g_Instances = new List<DataGuildBtnApplicants>();
    public static bool HaveObjects()
    {
        return (0 != g_Instances.Count);
    }
    public static void SetCount()
    {
        foreach (DataGuildBtnApplicants win in g_Instances)
            win.SetApplicantCount();
    }

    public static void ShowTip()
    {
        foreach (DataGuildBtnApplicants win in g_Instances)
            win.ShowNewApplyTip();
    }
    // SETTING
    public UISprite m_HaveNewApply;
    public UILabel m_TextShowApplyList;

    public void SetApplicantCount()
    {
        int nowCount = TELRELIN.Data.PlayerParams.Instance.Guilds.m_GuildApplicants.Count;
        this.m_TextShowApplyList.text = TELRELIN.GameData._STRING_.Format(4959, nowCount);

        // GetInt returns 0 when the key was never saved, so any applicant then lights the badge.
        // With 2 stored and 3 now, 3 > 2 shows it, while 2 or fewer hides it.
        int lastedCount = PlayerPrefs.GetInt("GuildApplicantsCount");
        this.m_HaveNewApply.gameObject.SetActive(nowCount > lastedCount);
    }

    public void ShowNewApplyTip()
    {
        this.m_HaveNewApply.gameObject.SetActive(true);
    }

    public void OnBtnApplyWndOpen(GameObject go)
    {
        // With no applicants the click is ignored and the badge stays as it was.
        if (0 == TELRELIN.Data.PlayerParams.Instance.Guilds.m_GuildApplicants.Count)
            return;

        TELRELIN.Logger.Instance.Debug("OnBtnApplyWndOpen");
        this.m_HaveNewApply.gameObject.SetActive(false);

        GuildApplyWnd.Create();
    }


    void OnDestroy()
    {
        if (g_Instances.Contains(this))
            g_Instances.Remove(this);
    }

    void Awake()
    {
        if (!g_Instances.Contains(this))
            g_Instances.Add(this);
    }

    void Start()
    {
    }
}
