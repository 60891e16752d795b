/*
 * Edits the guild's settings in a foreground window and sends them to the server. Create loads the
 * window and calls SetData, which copies the current guild data into m_GuildOrigin and sets the
 * buttons from Manager.m_Guild. Every button handler writes straight into Manager.m_Guild.
 * OnSubmit compares that data with the backup: when it differs it posts a C2M_GuildSet packet
 * holding the whole guild record, and otherwise it closes the window. Destroying this window also
 * destroys an open GuildRoomManage window.
 */
using UnityEngine;

using TELRELIN.Game;
using TELRELIN.GameData;
using TELRELIN.Network;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;
using TELRELIN.NetworkTasks;
using TELRELIN.Data;
using Logger = TELRELIN.Logger;


public class GuildConfig : MonoBehaviour {

    #region /// const & instance variables

    public static GuildConfig g_Instance;
    /// <summary>
    /// Sprite names for a button's two states; in each pair the DOWN sprite marks the chosen
    /// option.
    /// </summary>
    const string BTN_UP = "k0009";
    const string BTN_DOWN = "k0008";

    /// <summary>
    /// String ids for the title and the placeholder text of the recruit input window.
    /// </summary>
    const int GUILD_RECRUIT_INPUT_TTL = 52;
    const int GUILD_RECRUIT_INPUT_INI = 57;

    public UISprite m_ButtonShowOnListYes;
    public UISprite m_ButtonShowOnListNo;
    public UILabel m_TextGuildRecruit;
    public UILabel m_TextHowLongAbsent;
    public UISprite m_ButtonApplyAuto;
    public UISprite m_ButtonApplyConfirm;
    public GameObject m_ButtonApplicants;
    public DataGuildBtnApplicants m_DataApplicants;
    public GuildIcon m_GuildIcon;
    /// <summary>
    /// Three option panels, created once by SetData.
    /// </summary>
    GuildOption[] m_GuildOption;
    public GameObject m_GuildOptionConfigPrefab;
    public UIGrid m_GuildOptionConfigGrid;
    public UISprite m_ButtonGuildRoom;
    public UILabel m_TextGuildRoom;
    #endregion /// const & instance variables


    private static TELRELIN.Game.Client.GuildManager Manager
    {
        get { return PlayerParams.Instance.Guilds; }
    }

    /// <summary>
    /// Snapshot read by IsGuildConfigChanged and IsGuildFacilitiesChanged, so SetData must run
    /// before either of them.
    /// </summary>
    TELRELIN.Network.Protocols.Structure.DB_GUILD_DATA m_GuildOrigin;

    public void BackupGuildSetting()
    {
        // 基本情報
        m_GuildOrigin = new DB_GUILD_DATA();
        // Fills a separate object, so later edits to Manager.m_Guild do not change the backup.
        m_GuildOrigin.CopyFrom(Manager.m_Guild);
    }

    public static GuildConfig Create()
    {
        g_Instance = DataLoadManager.Instance.LoadUI<GuildConfig>("CalraRio/GuildWnd/GuildConfig");
        g_Instance.transform.parent = MainPanel.Instance.Foreground;
        g_Instance.transform.localPosition = Vector3.zero;
        g_Instance.SetData();

        return g_Instance;
    }

    public void SetData()
    {
        // Backing up first means every later comparison measures only the edits made in this
        // window.
        BackupGuildSetting();

        // BtnShowOnList
        if (Manager.m_Guild.cShowOnList == 0)
        {
            // A cShowOnList of 0 marks Yes as chosen, the same state that OnBtnShowOnListYes sets.
            m_ButtonShowOnListYes.spriteName = BTN_DOWN;
            m_ButtonShowOnListNo.spriteName = BTN_UP;
        }
        else
        {
            m_ButtonShowOnListYes.spriteName = BTN_UP;
            m_ButtonShowOnListNo.spriteName = BTN_DOWN;
        }

        // Guild Recruitment
        m_TextGuildRecruit.text = Manager.m_Guild.pIntroduction;

        // JoinRule
        if (Manager.m_Guild.cJoinRule == 0)
        {
            // A cJoinRule of 0 selects automatic joining and hides the applicants button; 1
            // selects confirmation and shows it.
            m_ButtonApplyAuto.spriteName = BTN_DOWN;
            m_ButtonApplyConfirm.spriteName = BTN_UP;
            m_ButtonApplicants.SetActive(false);
        }
        else
        {
            m_ButtonApplyAuto.spriteName = BTN_UP;
            m_ButtonApplyConfirm.spriteName = BTN_DOWN;
            m_ButtonApplicants.SetActive(true);
        }

        // Guild icon
        m_GuildIcon.ChangeIcon(Manager.m_Guild.uPic);

        // Guild option
        if (m_GuildOption == null)
        {
            // The panels are created only on the first SetData call; later calls reuse them and
            // only restyle them.
            m_GuildOption = new GuildOption[3];
            for (int i = 0; i < m_GuildOption.Length; ++i)
            {
                m_GuildOption[i] = m_GuildOptionConfigPrefab.Duplicate(false).GetComponent<GuildOption>();
                m_GuildOption[i].transform.parent = m_GuildOptionConfigGrid.transform;
                m_GuildOption[i].transform.localPosition = Vector3.zero;
            }
            // Asks the grid to lay out its new children.
            m_GuildOptionConfigGrid.repositionNow = true;
        }
        // Slots 0 to 2 map to play time, play style and play manner, each read from the guild
        // data.
        m_GuildOption[0].SetStyle(GuildOption.STYLE.PLAY_TIME, Manager.m_Guild);
        m_GuildOption[1].SetStyle(GuildOption.STYLE.PLAY_STYLE, Manager.m_Guild);
        m_GuildOption[2].SetStyle(GuildOption.STYLE.PLAY_MANNER, Manager.m_Guild);
    }

    public bool IsGuildConfigChanged()
    {
        // Compares the whole record through IsTheSame, so a change in any field counts.
        return !m_GuildOrigin.IsTheSame(Manager.m_Guild);
    }

    public bool IsGuildFacilitiesChanged()
    {
        // Returns true when either the room or the maid differs from the backup; taps on
        // GuildBtnMaidSelect change these two fields.
        if (m_GuildOrigin.uRoom == Manager.m_Guild.uRoom  &&
            m_GuildOrigin.cMaid == Manager.m_Guild.cMaid )
        {
            return false;
        }
        return true;
    }

    #region /// event handler

    /// <summary> 隱せをBtn </summary>
    public void OnBtnShowOnListYes()
    {
        m_ButtonShowOnListYes.spriteName = BTN_DOWN;
        m_ButtonShowOnListNo.spriteName = BTN_UP;
        Manager.m_Guild.cShowOnList = 0;
    }

    /// <summary> 隱せをBtn </summary>
    public void OnBtnShowOnListNo()
    {
        m_ButtonShowOnListYes.spriteName = BTN_UP;
        m_ButtonShowOnListNo.spriteName = BTN_DOWN;
        Manager.m_Guild.cShowOnList = 1;
    }

    /// <summary> ギルド募集の編集 </summary>
    public void OnBtnRecruitEdit()
    {
        var originalText = m_TextGuildRecruit.text;
        // Empty recruit text is replaced by the placeholder string, so the input window opens with
        // it.
        if (m_TextGuildRecruit.text != string.Empty && !string.IsNullOrEmpty(m_TextGuildRecruit.text))
        {
            originalText = m_TextGuildRecruit.text;
        }
        else
        {
            originalText = _STRING_.GetString(GUILD_RECRUIT_INPUT_INI);
        }


        var wnd = CommonInputWnd.CreateCommonInputWnd(_GAME_SETTING_<uint, _STRING_>.GetData(GUILD_RECRUIT_INPUT_TTL).pString, originalText, InputGuildRecruitOK, InputGuildRecruitCancel);
        wnd.SetTemplate(140);
        // The window is named so that InputGuildRecruitOK can find it through CommonAskWnd.Get.
        wnd.name = "InputGuildRecruit";
    }

    bool InputGuildRecruitOK(string text)
    {
        Logger.Instance.Debug("InputGuildRecruitOK");
        var wnd = CommonAskWnd.Get("InputGuildRecruit") as CommonInputWnd;
        if (wnd == null)
        {
            return false;
        }
        // When the placeholder is submitted unchanged, the introduction is stored as empty while
        // the label still shows the placeholder.
        Manager.m_Guild.pIntroduction = wnd.m_ContentLabel.text == _STRING_.GetString(GUILD_RECRUIT_INPUT_INI) ? string.Empty : wnd.m_ContentLabel.text;
        m_TextGuildRecruit.text = wnd.m_ContentLabel.text;

        // Destroys the input window itself and returns false; the cancel handler only returns
        // true.
        GameObject.Destroy(wnd.gameObject);
        return false;
    }

    bool InputGuildRecruitCancel()
    {
        Logger.Instance.Debug("InputGuildRecruitCancel");
        return true;
    }

    /// <summary> ギルド申請に入れる（自動） </summary>
    public void OnBtnApplyAuto()
    {
        // Pressing the option that is already active sends nothing.
        if (Manager.m_Guild.cJoinRule == 0)
        {
            return;
        }
        m_ButtonApplyAuto.spriteName = BTN_DOWN;
        m_ButtonApplyConfirm.spriteName = BTN_UP;
        m_ButtonApplicants.SetActive(false);
        Manager.m_Guild.cJoinRule = 0;
        // Only the switch to automatic joining sets GuildListWnd.g_ApplyToAuto.
        GuildListWnd.g_ApplyToAuto = true;
        // Submits with isClosing set to false, and that value goes into g_IsWaitingToClose when a
        // packet is posted.
        OnSubmit(false);
    }

    /// <summary> ギルド申請に入れる（確認必要）</summary>
    public void OnBtnApplyConfirm()
    {
        if (Manager.m_Guild.cJoinRule == 1)
        {
            return;
        }
        m_ButtonApplyAuto.spriteName = BTN_UP;
        m_ButtonApplyConfirm.spriteName = BTN_DOWN;
        m_ButtonApplicants.SetActive(true);
        Manager.m_Guild.cJoinRule = 1;
        OnSubmit(false);
    }

    /// <summary> 申請者の確認画面へ </summary>
    public void OnBtnMemberApplyConfirm()
    {
        m_DataApplicants.OnBtnApplyWndOpen(gameObject);
    }

    /// <summary> [強化中]ギルドマネージ画面 </summary>
    public void OnBtnGuildRoomManage()
    {
        // Does nothing while the room feature is disabled, and creates a GuildRoomManage window
        // only when none exists.
        if (!FunctionOption.Instance.m_bGuildFuncRoom)
        {
            return;
        }
        if (GuildRoomManage.g_Instance == null)
        {
            GuildRoomManage.Create();
        }
    }
    public void OnClose() { Destroy(gameObject); }
    public void OnBtnBack() { OnSubmit(); }
    public static bool g_IsWaitingToClose = false;
    /// <summary>
    /// Nothing in this class refreshes the backup after posting, so each later OnSubmit posts again
    /// until SetData runs again.
    /// </summary>
    public void OnSubmit(bool isClosing = true)
    {
        if (IsGuildConfigChanged())
        {
            Logger.Instance.Debug(" OnBtnBack-> C2M_GuildSet");
            // The static flag records isClosing at the moment the packet is posted.
            g_IsWaitingToClose = isClosing;
            NetworkTask.PostPacket(new C2M_GuildSet { guild = Manager.m_Guild });
        }
        else
        {
            Logger.Instance.Debug(" OnBtnBack-> C2M_GuildSet::NoChange ");
            OnClose();
        }
    }

    #endregion /// event handler

    public void SetApplicantCount()
    {
        m_DataApplicants.SetApplicantCount();
    }

    void OnDestroy()
    {
        // Keeps the room management window from outliving this one.
        if (GuildRoomManage.g_Instance != null)
        {
            Destroy(GuildRoomManage.g_Instance.gameObject);
        }
    }

    #region /// mono-behavior

    void Start()
    {
        // The absence text is formatted with a fixed value of 30.
        m_TextHowLongAbsent.text = string.Format(_STRING_.GetString(4970), 30);

        // Refreshes the applicant count only when applicant objects exist.
        if(DataGuildBtnApplicants.HaveObjects())
        {
            DataGuildBtnApplicants.SetCount();
        }

        if (FunctionOption.Instance.m_bGuildFuncRoom)
        {
            m_ButtonGuildRoom.spriteName = BTN_UP;
            m_TextGuildRoom.text = _STRING_.GetString(4982);
        }
        else
        {
            m_ButtonGuildRoom.spriteName = BTN_DOWN;
            // When the room feature is off, the button shows the pressed sprite and its text is
            // wrapped in NGUI color markup.
            m_TextGuildRoom.text = "[998899]" + _STRING_.GetString(4982) + "[-]";
        }

    }

    #endregion /// mono-behavior
}
