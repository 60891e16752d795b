/*
 * Shows the detail window for one applied-guild record: name, level, member count against the
 * level's cap, introduction, and four option labels each tinted by its value. Create loads the
 * prefab under the foreground layer, runs the empty SetInitial, then calls SetData, which fills
 * the labels and calls StyleCheckSet and WindowTypeSet. StyleCheckSet compares the record with the
 * player's own guild and login to set the static g_Style. OnBtnGuildJoin later reads g_Style to
 * either post a join request or open guild configuration. The three info buttons open
 * GuildDetailTip popups about the player's own guild.
 */
using TELRELIN.Game;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;
using UnityEngine;
using STRUCT = TELRELIN.Network.Protocols.Structure;

public class GuildDetailWnd : MonoBehaviour
{
    private const string BTN_APPLY_UP = "k0007";
    private const string BTN_APPLY_DOWN = "k0006";

    public static TYPE g_Type = TYPE.DEFAULT;
    /// <summary>
    /// Static, so every instance shares it, and it holds whatever the last StyleCheckSet decided.
    /// </summary>
    public static STYLE g_Style = STYLE.DEFAULT;
    /// <summary>
    /// StyleCheckSet and OnBtnGuildJoin read this record, so SetData must have set it first.
    /// </summary>
    public STRUCT.DB_GUILD_APPLIED_DATA m_GuildRef;

    public GuildIcon m_GuildIcon;
    public UILabel m_GuildName;
    public UILabel m_GuildLV;
    public UILabel m_GuildMemberAmount;
    public UILabel m_GuildOptionPlayTime;
    public UILabel m_GuildOptionPlayStyle;
    public UILabel m_GuildOptionPlayManner;
    public UILabel m_GuildOptionJoinType;
    public UILabel m_GuildIntroduction;
    public UILabel m_GuildIntroSmall;
    public GameObject m_NodeIntro;
    public GameObject m_NodeIntroSmall;
    public GameObject m_ButtonJoinEdit;
    public UILabel m_ButtonText;
    public UISprite m_ButtonJoinSprite;
    public UIGrid m_ButtonInfoTip;

    public static readonly Color GUILD_OPT_BLUE = new Color(0.0f, 0.627451f, 0.9137255f);
    public static readonly Color GUILD_OPT_GREEN = new Color(0.56078434f, 0.7647059f, 0.12156863f);
    public static readonly Color GUILD_OPT_RED = new Color(0.9019608f, 0.0f, 0.07058824f);

    public enum STYLE : byte
    {
        DEFAULT = 0,
        MEMBER,
        MASTER,
    }
    public enum TYPE : byte
    {
        DEFAULT = 0,
        MYGUILD,
    }
    public static GuildDetailWnd g_Instance = null;

    private static TELRELIN.Game.Client.GuildManager Manager
    {
        get { return TELRELIN.Data.PlayerParams.Instance.Guilds; }
    }

    public static GuildDetailWnd Create(STRUCT.DB_GUILD_APPLIED_DATA dbgd, byte type)
    {
        g_Instance = DataLoadManager.Instance.LoadUI<GuildDetailWnd>("CalraRio/GuildWnd/GuildDetailWnd");
        g_Instance.transform.parent = MainPanel.Instance.Foreground;
        g_Instance.transform.localPosition = Vector3.zero;
        g_Instance.SetInitial();
        g_Instance.SetData(dbgd, type);

        return g_Instance;
    }

    public void SetInitial()
    {
    }
    
    public void SetData(STRUCT.DB_GUILD_APPLIED_DATA dbgd,byte type)
    {
        m_GuildRef = dbgd;
        // A null record leaves all labels, g_Style and node visibility untouched.
        if (m_GuildRef != null)
        {
            m_GuildIcon.ChangeIcon(dbgd.guild.uPic);

            m_GuildName.text = dbgd.guild.pName;
            m_GuildLV.text = dbgd.guild.cLevel.ToString();
            // Shows current members over the cap that the level table gives, e.g. 12 members at a
            // level whose cap is 30 reads 12/30.
            m_GuildMemberAmount.text = string.Empty + dbgd.guild.uMemberNumber + "/" + _EXP_.g_GuildMemberNumber.GetExp(dbgd.guild.cLevel);
            m_GuildIntroduction.text = dbgd.guild.pIntroduction;
            m_GuildIntroSmall.text = dbgd.guild.pIntroduction;

            // Each option's text id is a base id plus the option byte, so cPlayTime 2 reads string
            // 4923.
            m_GuildOptionPlayTime.text = _GAME_SETTING_<uint, _STRING_>.GetData(4921u + dbgd.guild.cPlayTime).pString;
            // Values 1 to 3 map to the three option colours, and any other value keeps the current
            // colour, which starts as white.
            var gClr = Color.white;
            gClr = dbgd.guild.cPlayTime == 1 ? GUILD_OPT_BLUE : gClr;
            gClr = dbgd.guild.cPlayTime == 2 ? GUILD_OPT_GREEN : gClr;
            gClr = dbgd.guild.cPlayTime == 3 ? GUILD_OPT_RED : gClr;
            m_GuildOptionPlayTime.color = gClr;

            m_GuildOptionPlayStyle.text = _GAME_SETTING_<uint, _STRING_>.GetData(4931u + dbgd.guild.cPlayStyle).pString;
            gClr = dbgd.guild.cPlayStyle == 1 ? GUILD_OPT_BLUE : gClr;
            gClr = dbgd.guild.cPlayStyle == 2 ? GUILD_OPT_GREEN : gClr;
            gClr = dbgd.guild.cPlayStyle == 3 ? GUILD_OPT_RED : gClr;
            m_GuildOptionPlayStyle.color = gClr;

            m_GuildOptionPlayManner.text = _GAME_SETTING_<uint, _STRING_>.GetData(4941u + dbgd.guild.cPlayManner).pString;
            gClr = dbgd.guild.cPlayManner == 1 ? GUILD_OPT_BLUE : gClr;
            gClr = dbgd.guild.cPlayManner == 2 ? GUILD_OPT_GREEN : gClr;
            gClr = dbgd.guild.cPlayManner == 3 ? GUILD_OPT_RED : gClr;
            m_GuildOptionPlayManner.color = gClr;

            // The join rule uses base 4976, and only the values 0 and 1 get a colour.
            m_GuildOptionJoinType.text = _GAME_SETTING_<uint, _STRING_>.GetData(4976u + dbgd.guild.cJoinRule).pString;
            gClr = dbgd.guild.cJoinRule == 0 ? GUILD_OPT_BLUE : gClr;
            gClr = dbgd.guild.cJoinRule == 1 ? GUILD_OPT_GREEN : gClr;
            m_GuildOptionJoinType.color = gClr;

            StyleCheckSet();
            WindowTypeSet(type);
        }
    }

    public void WindowTypeSet(byte type)
    {
        // Type 0 shows only the full introduction. Any other type shows the small introduction
        // together with the info tip buttons.
        if (type == 0)
        {
            m_NodeIntro.gameObject.SetActive(true);
            m_NodeIntroSmall.gameObject.SetActive(false);
            m_ButtonInfoTip.gameObject.SetActive(false);
        }
        else
        {
            m_NodeIntro.gameObject.SetActive(false);
            m_NodeIntroSmall.gameObject.SetActive(true);
            m_ButtonInfoTip.gameObject.SetActive(true);
        }
    }

    public void StyleCheckSet()
    {
        // For the player's own guild, the button uses the up sprite and only the guild master sees
        // it, giving MASTER. Other members get MEMBER and no button.
        if (m_GuildRef.guild.lUniqueID == Manager.m_lGuildID)
        {
            m_ButtonText.text = _STRING_.GetString(98);
            m_ButtonJoinSprite.spriteName = BTN_APPLY_UP;
            if (m_GuildRef.guild.lMasterId == TELRELIN.Data.PlayerParams.Instance.m_lLoginID)
            {
                m_ButtonJoinEdit.SetActive(true);
                g_Style = STYLE.MASTER;
            }
            else
            {
                m_ButtonJoinEdit.SetActive(false);
                g_Style = STYLE.MEMBER;
            }
        }
        else
        {
            // For another guild, the button is shown as DEFAULT. It appears as a pending
            // application if this record says one was already sent, otherwise as a fresh join
            // button.
            m_ButtonJoinEdit.SetActive(true);
            g_Style = STYLE.DEFAULT;
            if (m_GuildRef.isApplied)
            {
                ButtonJoinAsWaiting();
            }
            else
            {
                m_ButtonText.text = _STRING_.GetString(65);
                m_ButtonJoinSprite.spriteName = BTN_APPLY_UP;
            }
        }
    }

    public void DisableButtonJoin()
    {
        m_ButtonJoinEdit.SetActive(false);
    }
    /// <summary>
    /// Switches the button to the waiting text and the down sprite. StyleCheckSet uses this for
    /// records that are already applied.
    /// </summary>
    public void ButtonJoinAsWaiting()
    {
        m_ButtonText.text = _STRING_.GetString(64);
        m_ButtonJoinSprite.spriteName = BTN_APPLY_DOWN;
    }

    #region 按钮事件
    /// <summary>
    /// The info buttons use the player's own guild level, not the shown record's. Each one logs the
    /// next step and opens the matching tip, which recomputes the same data itself.
    /// </summary>
    public void OnBtnGuildInfoFacilities()
    {
        byte nextGLv;
        var gLv = Manager.m_Guild.cLevel;
        var nextGF = _GUILD_INFO_.GetNextGuildFacilityAndGLV(gLv, out nextGLv);
        if(nextGF!=null)
            TELRELIN.Logger.Instance.Debug(string.Empty + gLv + "=cLV OnBtnGuildInfoFacilities Next nLV,gf.id(" + nextGLv + "," + nextGF.uId + ")");
        GuildDetailTip.Create(GuildDetailTip.STYLE.FACILITIES);
    }

    public void OnBtnGuildInfoMemberCount()
    {
        byte nextGLv;
        var gLv = Manager.m_Guild.cLevel;
        var nextMC = _GUILD_INFO_.GetNextMemberCountAndGLV(gLv, out nextGLv);
        TELRELIN.Logger.Instance.Debug(string.Empty + gLv + "=cLV OnBtnGuildInfoMemberCount Next nLV,memN(" + nextGLv + "," + nextMC + ")");
        GuildDetailTip.Create(GuildDetailTip.STYLE.MEMBER);
    }
    public void OnBtnGuildInfoSkillCount()
    {
        byte nextGLv;
        var gLv = Manager.m_Guild.cLevel;
        var nextSC = _GUILD_INFO_.GetNextSkillCountAndGLV(gLv, out nextGLv);
        TELRELIN.Logger.Instance.Debug(string.Empty + gLv + "=cLV OnBtnGuildInfoSkillCount Next nLV,sklN(" + nextGLv + "," + nextSC + ")");
        GuildDetailTip.Create(GuildDetailTip.STYLE.SKILL);
    }

    public void OnBtnGuildJoin()
    {
        // DEFAULT posts a guild apply packet with the shown guild's id. MASTER opens the guild
        // configuration window only if none exists yet, then closes this window. MEMBER does
        // nothing.
        switch (g_Style)
        {
            case STYLE.DEFAULT:
                var guildApply = new C2M_GuildApply();
                guildApply.lGuildID = m_GuildRef.guild.lUniqueID;
                TELRELIN.NetworkTasks.NetworkTask.PostPacket(guildApply);
                break;
            case STYLE.MASTER:
                if (GuildConfig.g_Instance == null)
                {
                    GuildConfig.Create();
                    OnBtnBack();
                }
                break;
        }
    }

    void OnClose()
    {
        Destroy(gameObject);
    }
    public void OnBtnBack()
    {
        OnClose();
    }
    #endregion
}
