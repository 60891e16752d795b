/*
 * Configures a tab widget from an init parameter object and switches which child objects are
 * visible according to a style. SetData stores the caption, style, tap callbacks and display
 * options, and picks background sprites for four caption ids. Start hooks the tap callbacks onto
 * the two buttons and draws the first display. Setting Style later redraws at once.
 */
using System;
using UnityEngine;
using TELRELIN.GameData;

public class CommonTabInitParam
{
    public uint capTextID;
    public CommonTab.STYLE style;
    public Action<GameObject> onTapAct;
    /// <summary>
    /// Attached to the gray button, which is shown only in the DISABLE style.
    /// </summary>
    public Action<GameObject> onTapActDisable;

    /// <summary>
    /// Pre-created, so SetData stores null here only if a caller replaces it.
    /// </summary>
    public CommonTabDisplayParam disParam = new CommonTabDisplayParam();
}

public class CommonTabDisplayParam
{
    /// <summary>
    /// Defaults to false, so a disabled tab shows no lock unless a caller sets it.
    /// </summary>
    public bool IsShowDisableLock;
}

public class CommonTab : MonoBehaviour
{
    public const string MAIN_TAB_BG_UP = "featBtn08";
    public const string MAIN_TAB_BG_DN = "featBtn07";

    public const string SUB_TAB_BG_UP = "featBtn06";
    public const string SUB_TAB_BG_DN = "featBtn05";

    public const string CORPORATELY_TAB_BG_UP = "featBtn04";
    public const string CORPORATELY_TAB_BG_DN = "featBtn03";

    public const string LIMIT_TAB_BG_UP = "featBtn02";
    public const string LIMIT_TAB_BG_DN = "featBtn01";

    public const uint MAIN_QUEST_ID = 4730;
    public const uint SUB_QUEST_ID = 4731;
    public const uint CORPORATELY_QUEST_ID = 4732;
    public const uint LIMIT_QUEST_ID = 4733;

    public enum STYLE : byte
    {
        TAB,
        DISABLE,
        BUTTON,
    }

    STYLE m_Style;
    /// <summary>
    /// The setter redraws immediately; reading has no side effects.
    /// </summary>
    public STYLE Style
    {
        get { return m_Style; }
        set
        {
            m_Style = value;
            UpdateDisplay();
        }
    }

    public UILabel m_CaptionWhite;
    public UILabel m_CaptionGray;
    public GameObject m_DisplayWhite;
    public GameObject m_DisplayGray;
    public GameObject m_Button;
    public GameObject m_ButtonGray;
    public GameObject m_NodeLock;

    public UISprite m_BG_DN;
    public UISprite m_BG_UP;

    Action<GameObject> m_OnTap;
    Action<GameObject> m_OnTapDisable;

    private CommonTabDisplayParam m_DisParam = new CommonTabDisplayParam();

    public void SetData(CommonTabInitParam p)
    {
        m_CaptionGray.text = _STRING_.GetString(p.capTextID);
        m_CaptionWhite.text = _STRING_.GetString(p.capTextID);
        // Assigns the field, not the property, so nothing redraws until Start runs or Style is set
        // later.
        m_Style = p.style;
		// Start reads these callbacks once, so SetData has to run before Start for taps to reach
		// them.
		m_OnTap = p.onTapAct;
        m_OnTapDisable = p.onTapActDisable;
        m_DisParam = p.disParam;

        // Only the four quest caption ids change sprites; any other id keeps whatever sprite names
        // the tab already has.
        switch (p.capTextID)
        {
            //主要任務
            case MAIN_QUEST_ID:
                {
                    m_BG_DN.spriteName = MAIN_TAB_BG_DN;
                    m_BG_UP.spriteName = MAIN_TAB_BG_UP;
                }
                break;

            //副次要任務
            case SUB_QUEST_ID:
                {
                    m_BG_DN.spriteName = SUB_TAB_BG_DN;
                    m_BG_UP.spriteName = SUB_TAB_BG_UP;
                }
                break;

            //公會任務
            case CORPORATELY_QUEST_ID:
                {
                    m_BG_DN.spriteName = CORPORATELY_TAB_BG_DN;
                    m_BG_UP.spriteName = CORPORATELY_TAB_BG_UP;
                }
                break;

            //限時任務
            case LIMIT_QUEST_ID:
                {
                    m_BG_DN.spriteName = LIMIT_TAB_BG_DN;
                    m_BG_UP.spriteName = LIMIT_TAB_BG_UP;
                }
                break;
        }
    }

    /// <summary>
    /// Hides every part first so that nothing from the previous style stays visible.
    /// </summary>
    private void UpdateDisplay()
    {
        m_CaptionGray.gameObject.SetActive(false);
        m_CaptionWhite.gameObject.SetActive(false);
        m_DisplayGray.gameObject.SetActive(false);
        m_DisplayWhite.gameObject.SetActive(false);
        m_Button.gameObject.SetActive(false);
        m_ButtonGray.gameObject.SetActive(false);
        m_NodeLock.gameObject.SetActive(false);

        switch (m_Style)
        {
            case STYLE.TAB:
                { 
                    m_CaptionWhite.gameObject.SetActive(true);
				    m_DisplayGray.gameObject.SetActive(true);
                }
                break;
            case STYLE.DISABLE:
                {
                    m_CaptionGray.gameObject.SetActive(true);
				    m_DisplayGray.gameObject.SetActive(true);
                    m_ButtonGray.gameObject.SetActive(true);
                    // The lock appears only when the style is DISABLE and IsShowDisableLock is
                    // set.
                    if (m_DisParam.IsShowDisableLock)
                    {
                        m_NodeLock.gameObject.SetActive(true);
                    }
                }
                break;
            case STYLE.BUTTON:
                {
                    m_CaptionWhite.gameObject.SetActive(true);
                    m_DisplayWhite.gameObject.SetActive(true);
                    m_Button.gameObject.SetActive(true);
                }
                break;
        }
    }

    /// <summary>
    /// Draws the display after subscribing, using the style that SetData stored.
    /// </summary>
    void Start()
    {
        UIEventDispatcher.Get(m_Button).onTap += m_OnTap;
        UIEventDispatcher.Get(m_ButtonGray).onTap += m_OnTapDisable;
        UpdateDisplay();
    }
}
