/*
 * Opens the guild applicant window on the foreground panel. Create loads the prefab into the
 * static g_Instance, sets its local z to -12, and fills the player list only when the guild has
 * applicants. Leaving through OnBtnBack saves the current applicant count in PlayerPrefs under
 * "GuildApplicantsCount" and then destroys the window.
 */
using UnityEngine;

using TELRELIN.Data;
using TELRELIN.Game;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols;

public class GuildApplyWnd : MonoBehaviour {

    #region /// const & instance variables

    public static GuildApplyWnd g_Instance;
    public NodePlayerList m_PlayerList;

    #endregion /// const & instance variables

    public GuildApplyWnd()
    {

    }
    public static GuildApplyWnd Create()
    {
        // g_Instance is replaced on each Create call.
        g_Instance = DataLoadManager.Instance.LoadUI<GuildApplyWnd>("CalraRio/GuildWnd/GuildApplyWnd");
        g_Instance.transform.parent = MainPanel.Instance.Foreground;
        g_Instance.transform.localPosition = new Vector3(0, 0, -12);
        g_Instance.SetInitial();
        g_Instance.SetData();
        return g_Instance;
    }

    public void SetInitial()
    {

        // With no applicants the player list is not set up at all.
        if (PlayerParams.Instance.Guilds.m_GuildApplicants.Count == 0)
        {
            return;
        }
        m_PlayerList.SetPlayerList();
    }

    public void SetData()
    {
    }

    #region /// event handler

    void OnClose()
    {
        Destroy(gameObject);
    }

    void OnBtnBack()
    {
        PlayerPrefs.SetInt("GuildApplicantsCount", PlayerParams.Instance.Guilds.m_GuildApplicants.Count);
        OnClose();
    }

    #endregion /// event handler
}
