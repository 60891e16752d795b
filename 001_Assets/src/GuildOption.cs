/*
 * Drives one guild setting row: a caption, plus a button whose text and color reflect a value in
 * m_GuildRef (play time, play style, play manner or join rule). SetStyle picks which value the row
 * shows and calls UpdateDisplay. UpdateDisplay picks the caption and button text by string index,
 * colors the button and stores the matching setter in m_CallBackSet. A click opens GuildOptionWnd
 * with that setter as its callback, and the window passes the chosen button index back. The setter
 * writes it into m_GuildRef and redraws the row, so SetStyle must run before a click for the
 * callback to be set.
 */
using System;
using TELRELIN.Data;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;
using UnityEngine;
using Object = UnityEngine.Object;

public class GuildOption : MonoBehaviour
{
    /// <summary>
    /// The *_QUERY styles show the same values under different captions. In the popup they also let
    /// option 0 through, which stores the value 0.
    /// </summary>
    public enum STYLE : byte
    {
        NONE,
        PLAY_TIME,
        PLAY_STYLE,
        PLAY_MANNER,
        PLAY_TIME_QUERY,
        PLAY_STYLE_QUERY,
        PLAY_MANNER_QUERY,
        JOIN_TYPE,
        JOIN_TYPE_CREATE,
    }

    /// <summary>
    /// Cast directly from a stored value, so 0 through 3 map to gray, blue, green and red in that
    /// order.
    /// </summary>
    public enum BTN_STYLE : byte
    {
        GRAY,
        BLUE,
        GREEN,
        RED,
    }

    private const string BTN_WHITE = "Button0018";
    private const string BTN_BLUE = "k0009";
    private const string BTN_GREEN = "k0007";
    private const string BTN_RED = "Button0020";

    public STYLE m_Style;
    public UILabel m_Caption;
    public UILabel m_ButtonText;
    public UISprite m_ButtonSprite;
    public UISprite m_Bar;

    public DB_GUILD_DATA m_GuildRef;

    private Action<byte> m_CallBackSet;

    /// <summary>
    /// True only for the three *_QUERY styles. GuildOptionWnd uses this to decide whether its
    /// option 0 button sends 0 or just closes. It logs a warning on every call.
    /// </summary>
    public static bool IsQuery(STYLE style)
    {
        TELRELIN.Logger.Instance.Warning("GuildOption IsQuery style={0}", style.ToString());
        switch (style)
        {
            case STYLE.PLAY_TIME_QUERY:
            case STYLE.PLAY_STYLE_QUERY:
            case STYLE.PLAY_MANNER_QUERY:
                return true;
            default:
                return false;
        }
    }

    public void SetStyle(STYLE style, DB_GUILD_DATA guild)
    {
        m_Style = style;
        m_GuildRef = guild;
        UpdateDisplay();
    }

    /// <summary>
    /// Sets caption and button text straight from the two string indexes. The color follows
    /// cPlayTime, and a later click sets the play time.
    /// </summary>
    public void UpdateDisplayUnit(uint capIdx, uint idx)
    {
        m_Caption.text = _GAME_SETTING_<uint, _STRING_>.GetData(capIdx).pString;
        m_ButtonText.text = _GAME_SETTING_<uint, _STRING_>.GetData(idx).pString;
        SetButtonStyle((BTN_STYLE) m_GuildRef.cPlayTime);
        m_CallBackSet = CallBackSetPlayTime;
    }


    public void UpdateDisplay()
    {
        switch (m_Style)
        {
            case STYLE.NONE:
                break;
            case STYLE.PLAY_TIME:
                m_Caption.text = _STRING_.GetString(4920);
                // Value 0 shows string 4905, and any other value v shows 4921 + v. For example, 2
                // gives 4923, the same index GuildOptionWnd puts on its second button for this
                // style.
                int playTime = 0 == m_GuildRef.cPlayTime ? 4905 : 4921 + m_GuildRef.cPlayTime;
                m_ButtonText.text = _GAME_SETTING_<uint, _STRING_>.GetData((uint) playTime).pString;
                SetButtonStyle((BTN_STYLE) m_GuildRef.cPlayTime);
                m_CallBackSet = CallBackSetPlayTime;
                break;
            case STYLE.PLAY_TIME_QUERY:
                m_Caption.text = _STRING_.GetString(4921);
                int playTimeQ = 0 == m_GuildRef.cPlayTime ? 4905 : 4921 + m_GuildRef.cPlayTime;
                m_ButtonText.text = _GAME_SETTING_<uint, _STRING_>.GetData((uint) playTimeQ).pString;
                SetButtonStyle((BTN_STYLE) m_GuildRef.cPlayTime);
                m_CallBackSet = CallBackSetPlayTime;
                break;
            case STYLE.PLAY_STYLE:
                m_Caption.text = _STRING_.GetString(4930);
                // Same scheme offset from 4931: 0 shows 4905 and value 1 shows 4932, matching the
                // popup's first label.
                int playStyle = 0 == m_GuildRef.cPlayStyle ? 4905 : 4931 + m_GuildRef.cPlayStyle;
                m_ButtonText.text = _GAME_SETTING_<uint, _STRING_>.GetData((uint) playStyle).pString;
                SetButtonStyle((BTN_STYLE) m_GuildRef.cPlayStyle);
                m_CallBackSet = CallBackSetPlayStyle;
                break;
            case STYLE.PLAY_STYLE_QUERY:
                m_Caption.text = _STRING_.GetString(4931);
                int playStyleQ = 0 == m_GuildRef.cPlayStyle ? 4905 : 4931 + m_GuildRef.cPlayStyle;
                m_ButtonText.text = _GAME_SETTING_<uint, _STRING_>.GetData((uint) playStyleQ).pString;
                SetButtonStyle((BTN_STYLE) m_GuildRef.cPlayStyle);
                m_CallBackSet = CallBackSetPlayStyle;
                break;
            case STYLE.PLAY_MANNER:
                m_Caption.text = _STRING_.GetString(4940);
                int playManner = 0 == m_GuildRef.cPlayManner ? 4905 : 4941 + m_GuildRef.cPlayManner;
                m_ButtonText.text = _GAME_SETTING_<uint, _STRING_>.GetData((uint) playManner).pString;
                SetButtonStyle((BTN_STYLE) m_GuildRef.cPlayManner);
                m_CallBackSet = CallBackSetPlayManner;
                break;
            case STYLE.PLAY_MANNER_QUERY:
                m_Caption.text = _STRING_.GetString(4941);
                int playMannerQ = 0 == m_GuildRef.cPlayManner ? 4905 : 4941 + m_GuildRef.cPlayManner;
                m_ButtonText.text = _GAME_SETTING_<uint, _STRING_>.GetData((uint) playMannerQ).pString;
                SetButtonStyle((BTN_STYLE) m_GuildRef.cPlayManner);
                m_CallBackSet = CallBackSetPlayManner;
                break;
            case STYLE.JOIN_TYPE:
                m_Caption.text = _STRING_.GetString(5110);
                // Join rule 2 shows string 3164, while rules 0 and 1 show 4976 and 4977; these
                // match the three labels GuildOptionWnd sets for this style.
                int joinText = 2 == m_GuildRef.cJoinRule ? 3164 : 4976 + m_GuildRef.cJoinRule;
                m_ButtonText.text = _GAME_SETTING_<uint, _STRING_>.GetData((uint) joinText).pString;
                // The rule is shifted by one for the color, so rule 0 is blue, 1 green and 2 red.
                int idx_Q = m_GuildRef.cJoinRule + 1;
                SetButtonStyle((BTN_STYLE) idx_Q);
                m_CallBackSet = CallBackSetJoinType;
                break;
            case STYLE.JOIN_TYPE_CREATE:
                m_Caption.text = _STRING_.GetString(4975);
                byte joinTypeC = m_GuildRef.cJoinRule;
                // Here 255 marks no join rule picked yet: it shows 4905 and a gray button, while
                // rules 0 and 1 show 4976 and 4977 in blue and green.
                int joinTextC = 255 == joinTypeC ? 4905 : 4976 + joinTypeC;
                m_ButtonText.text = _GAME_SETTING_<uint, _STRING_>.GetData((uint) joinTextC).pString;

                int gbs;
                if (255 == joinTypeC)
                    gbs = 0;
                else
                    gbs = (byte) (joinTypeC + 1);

                BTN_STYLE style_Q = (BTN_STYLE) (byte) (gbs);
                SetButtonStyle(style_Q);
                m_CallBackSet = CallBackSetJoinTypeCreate;
                break;
        }
    }

    /// <summary>
    /// Gray reuses the white sprite tinted gray. Values outside 0 to 3 leave the sprite and color
    /// as they were.
    /// </summary>
    private void SetButtonStyle(BTN_STYLE idx)
    {
        switch (idx)
        {
            case BTN_STYLE.GRAY:
                m_ButtonSprite.spriteName = BTN_WHITE;
                m_ButtonSprite.color = Color.gray;
                break;
            case BTN_STYLE.BLUE:
                m_ButtonSprite.spriteName = BTN_BLUE;
                m_ButtonSprite.color = Color.white;
                break;
            case BTN_STYLE.GREEN:
                m_ButtonSprite.spriteName = BTN_GREEN;
                m_ButtonSprite.color = Color.white;
                break;
            case BTN_STYLE.RED:
                m_ButtonSprite.spriteName = BTN_RED;
                m_ButtonSprite.color = Color.white;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Opens the popup for this row's style and hands it the setter chosen by the last
    /// UpdateDisplay.
    /// </summary>
    public void OnBtnGuildOptionClick()
    {
        string pop = "GuildConfig(Clone)";
        GuildOptionWnd gWnd = GuildOptionWnd.Create(m_Style);
        if (null != gWnd)
        {
            gWnd.onClickOption = m_CallBackSet;
            // When a GuildConfig clone exists in the scene, the popup hides its option 0 button,
            // raises its bottom corner by 100 units and resizes its background to 310 by 310.
            if (null != GameObject.Find(pop))
            {
                gWnd.m_Button0.SetActive(false);
                gWnd.m_NodeBottomCorner.transform.position += new Vector3(0, 100, 0);
                gWnd.m_SptBgMain.gameObject.transform.localScale = new Vector3(310, 310, 0);
            }
        }
    }

    /// <summary>
    /// Popup callback: the button index becomes the stored value. For example, option 1 stores 1,
    /// which then shows string 4922.
    /// </summary>
    public void CallBackSetPlayTime(byte c)
    {
        m_GuildRef.cPlayTime = c;
        UpdateDisplay();
    }

    public void CallBackSetPlayStyle(byte c)
    {
        m_GuildRef.cPlayStyle = c;
        UpdateDisplay();
    }

    public void CallBackSetPlayManner(byte c)
    {
        m_GuildRef.cPlayManner = c;
        UpdateDisplay();
    }

    /// <summary>
    /// Buttons 1 to 3 become rules 0 to 2. Option 0 is hidden for this style, and IsQuery returns
    /// false for it, so the popup never sends 0 here.
    /// </summary>
    public void CallBackSetJoinType(byte c)
    {
        c--;
        m_GuildRef.cJoinRule = c;
        UpdateDisplay();
    }

    /// <summary>
    /// A 0 stores 255 (no rule picked); 1 and 2 store rules 0 and 1.
    /// </summary>
    public void CallBackSetJoinTypeCreate(byte c)
    {
        m_GuildRef.cJoinRule = 0 < c ? (byte) (c - 1) : (byte) 255;
        UpdateDisplay();
    }

    // Use this for initialization

    private void Start()
    {
        // Keeps the row on the same layer as its parent, which requires the row to have a parent
        // transform.
        NGUITools.SetLayer(gameObject, transform.parent.gameObject.layer);
    }
}
