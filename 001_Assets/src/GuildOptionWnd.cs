/*
 * Popup with up to four option buttons for a guild setting. Create loads the prefab, parents it
 * under the popup layer and labels the buttons for the given style through SetInitial; the caller
 * then sets onClickOption. Each option button sends its index to onClickOption and destroys the
 * window. Option 0 sends 0 only for query styles and otherwise just closes.
 */
using System;
using TELRELIN.Data;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;
using UnityEngine;
using Object = UnityEngine.Object;

public class GuildOptionWnd : MonoBehaviour
{
    /// <summary>
    /// Replaced by each Create call, so it refers to the most recently opened window.
    /// </summary>
    public static GuildOptionWnd g_Instance;

    /// <summary>
    /// Set by the caller after Create. While it is null, options 1 to 3 do nothing and the window
    /// stays open.
    /// </summary>
    public Action<byte> onClickOption;

    public GameObject m_Button0;
    public GameObject m_LastOneButton;
    public UILabel m_Button1;
    public UILabel m_Button2;
    public UILabel m_Button3;
    public UIGrid m_Grid;

    public GameObject m_NodeBottomCorner;

    public GameObject m_SptBgMain;

    private GuildOption.STYLE m_Style;

    public static GuildOptionWnd Create(GuildOption.STYLE style)
    {
        g_Instance = DataLoadManager.Instance.LoadUI<GuildOptionWnd>("CalraRio/GuildWnd/GuildOptionWnd", true);
        g_Instance.transform.parent = MainPanel.Instance.Popup;
        g_Instance.transform.localPosition = Vector3.zero;

        g_Instance.SetInitial(style);
        g_Instance.SetData();

        return g_Instance;
    }

    public void SetInitial(GuildOption.STYLE style)
    {
        m_Style = style;
        switch (m_Style)
        {
            case GuildOption.STYLE.NONE:
                break;
            case GuildOption.STYLE.PLAY_TIME:
            case GuildOption.STYLE.PLAY_TIME_QUERY:
                m_Button1.text = _STRING_.GetString(4922);
                m_Button2.text = _STRING_.GetString(4923);
                m_Button3.text = _STRING_.GetString(4924);
                break;
            case GuildOption.STYLE.PLAY_STYLE:
            case GuildOption.STYLE.PLAY_STYLE_QUERY:
                m_Button1.text = _STRING_.GetString(4932);
                m_Button2.text = _STRING_.GetString(4933);
                m_Button3.text = _STRING_.GetString(4934);
                break;
            case GuildOption.STYLE.PLAY_MANNER:
            case GuildOption.STYLE.PLAY_MANNER_QUERY:
                m_Button1.text = _STRING_.GetString(4942);
                m_Button2.text = _STRING_.GetString(4943);
                m_Button3.text = _STRING_.GetString(4944);
                break;
            case GuildOption.STYLE.JOIN_TYPE:
                // Join type hides option 0, so a rule can only come from buttons 1 to 3.
                m_Button0.SetActive(false);
                m_Button1.text = _STRING_.GetString(4976);
                m_Button2.text = _STRING_.GetString(4977);
                m_Button3.text = _STRING_.GetString(3164);
                break;
            case GuildOption.STYLE.JOIN_TYPE_CREATE:
                m_Button1.text = _STRING_.GetString(4976);
                m_Button2.text = _STRING_.GetString(4977);
                // The last button is hidden, leaving options 1 and 2. The grid spacing is set to
                // 120 and a reposition is requested so the remaining buttons close the gap.
                m_LastOneButton.SetActive(false);
                m_Grid.cellHeight = 120;
                m_Grid.repositionNow = true;
                break;
        }
    }

    public void SetData()
    {
    }

    public void OnBtnGuildOption0()
    {
        // For non-query styles, option 0 acts as cancel: the window closes without calling back.
        // For query styles it sends 0, which the row's setters store as the value 0.
        if (!GuildOption.IsQuery(m_Style))
        {
            OnBtnBack();
            return;
        }
        if (null != onClickOption)
        {
            onClickOption(0);
            OnBtnBack();
        }
    }

    public void OnBtnGuildOption1()
    {
        if (null != onClickOption)
        {
            onClickOption(1);
            OnBtnBack();
        }
    }

    public void OnBtnGuildOption2()
    {
        if (null != onClickOption)
        {
            onClickOption(2);
            OnBtnBack();
        }
    }

    public void OnBtnGuildOption3()
    {
        if (null != onClickOption)
        {
            onClickOption(3);
            OnBtnBack();
        }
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
