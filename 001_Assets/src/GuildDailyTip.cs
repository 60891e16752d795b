/*
 * Shows the guild daily tip window on the foreground panel. A checkbox, checked by default,
 * toggles isChecked. When the window closes while checked, today's date is saved in PlayerPrefs
 * under "GuildDailyTipToday", and the window is then destroyed.
 */
using System;
using UnityEngine;

using TELRELIN.Network.Protocols;


public class GuildDailyTip : MonoBehaviour
{
    #region /// const & instance variables

    public static GuildDailyTip g_Instance;
    public GameObject ButtonChecked;

    bool isChecked = true;

    #endregion /// const & instance variables

    public GuildDailyTip()
    {

    }
    public static GuildDailyTip Create()
    {
        g_Instance = DataLoadManager.Instance.LoadUI<GuildDailyTip>("CalraRio/GuildWnd/GuildDailyTip");
        g_Instance.transform.parent = MainPanel.Instance.Foreground;
        g_Instance.transform.localPosition = Vector3.zero;

        return g_Instance;
    }

    #region /// event handler

    public void OnBtnChecked()
    {
        isChecked = !isChecked;
        // The check mark object is shown or hidden to match the new state.
        ButtonChecked.SetActive(isChecked);
    }

    void OnClose()
    {
        if (isChecked)
        {
            // DateTime.Today has a zero time part, so the stored string always ends in 00:00:00.
            // The "/" separators follow the current culture's date separator.
            string dateString = DateTime.Today.Date.ToString("yyyy/MM/dd HH:mm:ss");

            PlayerPrefs.SetString("GuildDailyTipToday", dateString);
        }
        Destroy(gameObject);
    }

    void OnBtnBack()
    {
        OnClose();
    }

    #endregion /// event handler

    #region /// mono-behavior

    void Start()
    {
        // Every opened window starts checked.
        isChecked = true;
    }
    #endregion /// mono-behavior
}
