/*
 * Runs the guild window, which switches between a creation family of pages (join list, search
 * form, search results, create form) for players with no guild and a main family (members, buffs,
 * daily achievements by difficulty, notice and logs) for guild members. Create loads the window,
 * InitData picks a valid page in the static g_NowState and posts the first requests, and Start
 * builds the option rows and draws the page. Tab and button handlers change the page through
 * SetState, which redraws through UpdateDisplay. Guild data comes from the shared GuildManager,
 * and requests go out as network packets.
 */
using TELRELIN;
using TELRELIN.Data;
using TELRELIN.Game.Client;
using TELRELIN.GameData;
using TELRELIN.Network;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;
using TELRELIN.NetworkTasks;
using System;
using System.Linq;
using UnityEngine;

public class GuildListWnd : BaseWnd
{
    /// <summary>
    /// Name given to the notice input window so that InputGuildNoticeOK can find it again through
    /// CommonAskWnd.Get.
    /// </summary>
    private const string NAME_INPUT_NOTICE_WND = "CommonInputWnd(Clone) as InputGuildNotice)";
    private const string TAB_TOP_SPT_UP            = "k0034";
    private const string TAB_TOP_SPT_DOWN          = "k0035";
    private const string TAB_SEEK_SPT_UP           = "k0034";
    private const string TAB_SEEK_SPT_DOWN         = "k0035";
    private const string TAB_MAKE_SPT_UP           = "k0009";
    private const string TAB_MAKE_SPT_DOWN         = "k0008";
    private const string TAB_MAIN_SPT_UP = "k0034";
    private const string TAB_MAIN_SPT_DOWN = "k0035";
    private const string TAB_SUB_SPT_UP            = "k0009";
    private const string TAB_SUB_SPT_DOWN          = "k0008";
    private const string BTN_TO_ROOM_UP            = "k0009";
    private const string BTN_TO_ROOM_DOWN          = "k0008";
    /// <summary>
    /// Row counts at or below which the guild, skill and member lists do not need dragging.
    /// </summary>
    private const int GuildList_Limit              = 6;
    private const int GuildSkillList_Limit         = 5;
    private const int GuildMemberList_Limit        = 4;
    /// <summary>
    /// Local y positions of the search/create button: it sits lower on the search form than on the
    /// create form.
    /// </summary>
    private const int ButtonSeek_LocalPosition     = -52;
    private const int ButtonMake_LocalPosition     = 0;
    /// <summary>
    /// String-table IDs for the title and the default text of the guild notice editor.
    /// </summary>
    private const int GUILD_NOTICE_INPUT_TTL       = 51;
    private const int GUILD_NOTICE_INPUT_INI       = 56;
    public static GuildListWnd g_Instance          = null;
    /// <summary>
    /// Static, so the last page shown survives after this window is destroyed and is checked again
    /// by InitData on the next Create.
    /// </summary>
    public static GuildListWnd.STATE g_NowState    = GuildListWnd.STATE.NONE;
    /// <summary>
    /// Set before asking for this player's own guild, so g_ShowMyGuildDetail tells code outside
    /// this class why the request was sent.
    /// </summary>
    public static bool g_ShowMyGuildDetail         = false;
    public static bool g_ApplyToAuto               = false;
    public static GuildListWnd.MODE m_Mode;

    /// <summary>
    /// Criteria for the guild search form, kept apart from Manager.m_Guild, which the create form
    /// fills in instead.
    /// </summary>
    private DB_GUILD_DATA       m_GuildSeek = new DB_GUILD_DATA();

    public GuildListWnd()
    {
    }

    #region Property

    /// <summary>
    /// Shared guild state that holds the player's guild ID, the guild record, member and log
    /// collections, and the notice backup.
    /// </summary>
    private static GuildManager Manager
    {
        get { return PlayerParams.Instance.Guilds; }
    }

    #endregion

    public UnityEngine.GameObject[] m_CreateTypeObject = new UnityEngine.GameObject[3];
    public UIDraggablePanel                 m_DraggablePanel;
    public UIDraggablePanel        m_DraggablePanel_guildskilllist;
    public UnityEngine.GameObject[] m_SelectTypeObject = new UnityEngine.GameObject[4];
    public UnityEngine.GameObject          m_ButtonSeekOrMake;
    public UnityEngine.GameObject          m_PlayerListPanel;
    public UnityEngine.GameObject          m_NodeCreateButtons;
    public UnityEngine.GameObject          m_NodeMainButtons;
    public GuildIcon                        m_GuildIcon;
    public UIGrid                             m_GuildOptionGrid;
    public UnityEngine.GameObject          m_GuildIconObject;
    /// <summary>
    /// Four rows built from m_GuildOption Prefab in Start. Indexes 0 to 2 hold play time, style and
    /// manner, and index 3 holds the join rule.
    /// </summary>
    private GuildOption[]                    m_GuildOption;
    public UnityEngine.GameObject                 m_GuildOptionPrefab;
    public UILabel                          m_ButtonSeekMakeText;
    public UILabel                          m_TipGuildNameSeek;
    public UILabel                          m_TipGuildOption;
    public UnityEngine.GameObject          m_ButtonNameChecking;
    public UIInput                         m_GuildNameInput;
    public UnityEngine.GameObject          m_ButtonShowApplyList;
    public DataGuildBtnApplicants          m_DataApplicants;
    public UnityEngine.GameObject           m_ButtonGuildNotice;
    public UILabel                          m_TextGuildNotice;
    public UISprite[] m_CreateTypeButton = new UISprite[3];
    public UISprite[] m_SelectTypeButton = new UISprite[4];
    public UILabel[]  m_SelectTypeLabel  = new UILabel[4];
    public UISprite[]  m_DifficultyButton = new UISprite[4];
    public UISprite                         m_ButtonGuildRoomEnter;
    public DataGuildExpPanel                m_GuildExpSkill;
    public DataGuildExpPanel                 m_GuildExpQuest;
    public UnityEngine.GameObject           m_AreaGuildCreationJoin;
    public UnityEngine.GameObject            m_AreaGuildCreationSeekMake;
    public UnityEngine.GameObject            m_AreaGuildMember;
    public UnityEngine.GameObject            m_AreaGuildBuffer;
    public UnityEngine.GameObject            m_AreaDailyAchieve;
    public UnityEngine.GameObject            m_AreaGuildOthers;
    public UnityEngine.GameObject            m_AreaChatRoom;
    public DataGuildList                   m_GuildList;
    public DataGuildSkillList              m_GuildSkillList;
    public DataGuildQuestList              m_GuildQuestList;
    public DataGuildLogList                m_GuildLogList;
    [HideInInspector]
    public bool                             isChatRoomSearch = false;
    public NodePlayerList                  m_PlayerList;

    [HideInInspector]
    public bool                              isBlackList = true;
    [HideInInspector]
    public bool                              WaitForApplyResult = false;
    public UIGrid                           m_Grid;
    #region Inited at Start()
    private void Start()
    {
        UIInputExtension.SetFilterNewLine(m_GuildNameInput);
        // The search form starts with join rule 2. The draft guild starts with 255, which
        // OnBtnGuildSeekMake treats as no join rule chosen yet.
        m_GuildSeek.cJoinRule = 2;
        Manager.m_Guild.cJoinRule = 255;
        // Builds the rows only once, even if Start runs again on the same object.
        if (m_GuildOption == null)
        {
            m_GuildOption = new GuildOption[4];
            for (Int32 i = 0; i < m_GuildOption.Length; i++)
            {
                // Each row is a copy of the prefab placed at the grid's origin. The grid lays the
                // rows out later, when repositionNow is set.
                GuildOption tempRow = (m_GuildOption[i] = UnityEngineExtension.Duplicate<UnityEngine.GameObject>(m_GuildOptionPrefab, false).GetComponent<GuildOption>());
                tempRow.transform.parent = m_GuildOptionGrid.transform;
                tempRow.transform.localPosition = Vector3.zero;
                // Rows are named 1_ to 4_ so they can be told apart in the hierarchy.
                tempRow.name        = i + 1 + "_GuildOption(Clone)";
            }
        }
        // Runs after Create has already called InitData, so g_NowState is already corrected when
        // the page is first drawn.
        UpdateDisplay();
    }
    #endregion
    #region SET Function
    /// <summary>
    /// Sends the first requests and moves g_NowState to a page that fits the player, since the
    /// saved state may date from before the player joined or left a guild.
    /// </summary>
    public void InitData()
    {
        if (Manager.m_lGuildID == 0)
        {
            // DateTime.Today has no time part, so this string always ends in 00:00:00 and only
            // changes once a day. The daily tip shows when it differs from the saved PlayerPrefs
            // value, or when no value is saved.
            String nowTime = DateTime.Today.Date.ToString("yyyy/MM/dd HH:mm:ss");
            if (nowTime != PlayerPrefs.GetString("GuildDailyTipToday", String.Empty))
            {
                GuildDailyTip.Create();
            }
        }
        else
        {
            // This refresh request sets no guild ID. OnBtnMyGuildDetail sends the same packet with
            // lGuildID filled in.
            NetworkTask.PostPacket(new C2M_GuildGet());
        }
        GuildNameInputReset();
        switch (g_NowState)
        {
            // First open: the page depends only on whether a guild ID is set.
            case STATE.NONE:
                if (Manager.m_lGuildID == 0)
                {
                    g_NowState = STATE.CREATION_JOIN;
                }
                else
                {
                    g_NowState = STATE.MAIN_MEMBER;
                    InitDataMember();
                }
                break;
            // A creation page left open before joining a guild changes to the member page. Without
            // a guild it stays where it was.
            case STATE.CREATION_JOIN:
            case STATE.CREATION_SEEK:
            case STATE.CREATION_SEEKLIST:
            case STATE.CREATION_MAKE:
                if (Manager.m_lGuildID != 0)
                {
                    InitDataMember();
                    g_NowState = STATE.MAIN_MEMBER;
                }
                break;
            case STATE.MAIN_MEMBER:
                if (Manager.m_lGuildID == 0)
                {
                    g_NowState = STATE.CREATION_JOIN;
                }
                else
                {
                    InitDataMember();
                }
                break;
            // Main pages other than members stay put while the player is still in a guild and fall
            // back to the join list once they are not.
            case STATE.MAIN_BUFFER:
            case STATE.MAIN_ACHIEVE_NOVICE:
            case STATE.MAIN_ACHIEVE_EASY:
            case STATE.MAIN_ACHIEVE_NOR:
            case STATE.MAIN_ACHIEVE_HARD:
            case STATE.MAIN_ETC:
                if (Manager.m_lGuildID == 0)
                {
                    g_NowState = STATE.CREATION_JOIN;
                }
                break;
            // Shows the expelled notice, resets the page to the join list for next time, then
            // closes this window. BE_ACCEPTED has no case here, so it stays unchanged.
            case STATE.BE_EXPELLED:
                String content = _STRING_.GetString(1227);
                CommonAskWnd.CreateCommonAskWnd(_STRING_.GetString(1011), content, null, null);
                g_NowState = STATE.CREATION_JOIN;
                ClickCloseButton();
                break;
        }
    }

    /// <summary>
    /// Clears the cached member list before asking for a new one, so old members are not shown with
    /// the new reply. Only a master also asks for the applicant list.
    /// </summary>
    public void InitDataMember()
    {
        Manager.m_GuildList.Clear();
        C2M_GuildMemberGet temp = new C2M_GuildMemberGet { lGuildID = Manager.m_lGuildID };
        NetworkTask.PostPacket(temp);
        if (Manager.IsGuildMaster())
        {
            C2M_GuildApplicantGet temp2 = new C2M_GuildApplicantGet { lGuildID = Manager.m_lGuildID };
            NetworkTask.PostPacket(temp2);
        }
    }
	#endregion

	#region Update Display
	public void SetData()
	{

	}
	#endregion

	#region UI UPDATE
	/// <summary>
	/// The tip label under the name input is used for both prompts and errors. The color tells
	/// which kind is shown.
	/// </summary>
	public void UpdateNameInputTip(String str, Color c)
	{
		m_TipGuildNameSeek.color = c;
		m_TipGuildNameSeek.text = str;
	}

	public void UpdateOptionTip(String str, Color c)
	{
		m_TipGuildOption.color = c;
		m_TipGuildOption.text = str;
	}

	/// <summary>
	/// Highlights one of the three creation tabs (0 join, 1 search, 2 create). mainBtn must be 0 to
	/// 2, since it is used as an index into a three-item array.
	/// </summary>
	public void UpdateDisplayCreate(Int32 mainBtn)
	{
		m_NodeCreateButtons.SetActive(true);
		m_NodeMainButtons.SetActive(false);

		m_CreateTypeButton[0].spriteName = TAB_SEEK_SPT_UP;
		m_CreateTypeButton[1].spriteName = TAB_SEEK_SPT_UP;
		m_CreateTypeButton[2].spriteName = TAB_SUB_SPT_UP;
		String m_SpriteName = TAB_SUB_SPT_DOWN;
		// Tabs 0 and 1 use the same pressed sprite, and tab 2 uses a different one.
		if (mainBtn == 0)
			m_SpriteName = TAB_SEEK_SPT_DOWN;
		if (mainBtn == 1)
			m_SpriteName = TAB_SEEK_SPT_DOWN;
		if (mainBtn == 2)
			m_SpriteName = TAB_SUB_SPT_DOWN;

		m_CreateTypeButton[mainBtn].spriteName = m_SpriteName;
	}

	/// <summary>
	/// Highlights main tab mainBtn and difficulty button diffBtn, both 0 to 3, and writes the four
	/// tab labels.
	/// </summary>
	public void UpdateDisplayMain(Int32 mainBtn, Int32 diffBtn)
	{
		m_NodeCreateButtons.SetActive(false);
		m_NodeMainButtons.SetActive(true);
		m_SelectTypeObject[3].SetActive(true);

		m_SelectTypeButton[0].spriteName = TAB_MAIN_SPT_UP;
		m_SelectTypeButton[1].spriteName = TAB_MAIN_SPT_UP;
		m_SelectTypeButton[2].spriteName = TAB_MAIN_SPT_UP;
		m_SelectTypeButton[3].spriteName = TAB_MAIN_SPT_UP;
		m_SelectTypeButton[mainBtn].spriteName = TAB_MAIN_SPT_DOWN;

		m_DifficultyButton[0].spriteName = TAB_SUB_SPT_UP;
		m_DifficultyButton[1].spriteName = TAB_SUB_SPT_UP;
		m_DifficultyButton[2].spriteName = TAB_SUB_SPT_UP;
		m_DifficultyButton[3].spriteName = TAB_SUB_SPT_UP;
		m_DifficultyButton[diffBtn].spriteName = TAB_SUB_SPT_DOWN;

		m_SelectTypeLabel[0].text = _STRING_.GetString(4911);

		// A disabled buff or quest feature still shows its tab, but the label is wrapped in an
		// NGUI color tag to grey it out. Tab2 and Tab3 then refuse the click.
		if (FunctionOption.Instance.m_bGuildFuncBuff)
			m_SelectTypeLabel[1].text = _STRING_.GetString(4912);
		else
			m_SelectTypeLabel[1].text = "[998899]" + _STRING_.GetString(4912) + "[-]";

		if (FunctionOption.Instance.m_bGuildFuncQuest)
			m_SelectTypeLabel[2].text = _STRING_.GetString(4913);
		else
			m_SelectTypeLabel[2].text = "[998899]" + _STRING_.GetString(4913) + "[-]";

		m_SelectTypeLabel[3].text = _STRING_.GetString(4914);

	}

	/// <summary>
	/// Clears the name and shows the hint in gray. The name checks count any label color other than
	/// black as no real input, so this also marks the field as empty.
	/// </summary>
	public void GuildNameInputReset()
	{
		UIInput comp = m_GuildNameInput;
		comp.text = String.Empty;
		comp.label.text = _STRING_.GetString(4906);
		comp.label.color = Color.gray;
	}

	/// <summary>
	/// Redraws the page for g_NowState from scratch. All areas are hidden first and only the area
	/// for the current page is shown again.
	/// </summary>
	public void UpdateDisplay()
	{
		TELRELIN.Logger.Instance.Notice(" GuildListWnd::UpdateDisplay.rt = " + Time.realtimeSinceStartup);

		m_AreaGuildCreationJoin.SetActive(false);
		m_AreaGuildCreationSeekMake.SetActive(false);
		m_AreaGuildMember.SetActive(false);
		m_AreaGuildBuffer.SetActive(false);
		m_AreaDailyAchieve.SetActive(false);
		m_AreaGuildOthers.SetActive(false);

		m_ButtonGuildRoomEnter.spriteName = BTN_TO_ROOM_UP;
		// The room button looks pressed (unavailable) when the guild has no room or the room
		// feature is off.
		if (Manager.m_Guild.uRoom == 0)
			m_ButtonGuildRoomEnter.spriteName = BTN_TO_ROOM_DOWN;
		if (!FunctionOption.Instance.m_bGuildFuncRoom)
			m_ButtonGuildRoomEnter.spriteName = BTN_TO_ROOM_DOWN;

		if (Manager.IsGuildMaster())
		{
			m_Mode = MODE.MASTER;
			m_ButtonShowApplyList.SetActive(true);
		}
		else
		{
			m_Mode = MODE.MEMBER;
			m_ButtonShowApplyList.SetActive(false);
		}

		switch (g_NowState)
		{
			// Join list: the name input is cleared and the guild list is drawn under the first
			// creation tab.
			case STATE.CREATION_JOIN:
				GuildNameInputReset();
				UpdateDisplayCreate(0);
				m_AreaGuildCreationJoin.SetActive(true);
				UpdateGuildList();
				break;
			// Search results share the join list area but keep the search tab highlighted and keep
			// the typed name.
			case STATE.CREATION_SEEKLIST:
				UpdateDisplayCreate(1);
				m_AreaGuildCreationJoin.SetActive(true);
				UpdateGuildList();
				break;
			// Search form: the button moves down because the icon is hidden, and the option rows
			// read and write m_GuildSeek through the query styles.
			case STATE.CREATION_SEEK:
				GuildNameInputReset();
				UpdateDisplayCreate(1);
				m_AreaGuildCreationSeekMake.SetActive(true);
				Vector3 modPos = m_ButtonSeekOrMake.transform.localPosition;
				modPos.y = ButtonSeek_LocalPosition;
				m_ButtonSeekOrMake.transform.localPosition = modPos;

				m_GuildIconObject.SetActive(false);

				m_GuildOption[3].gameObject.SetActive(true);

				m_GuildOption[0].SetStyle(GuildOption.STYLE.PLAY_TIME_QUERY, m_GuildSeek);
				m_GuildOption[1].SetStyle(GuildOption.STYLE.PLAY_STYLE_QUERY, m_GuildSeek);
				m_GuildOption[2].SetStyle(GuildOption.STYLE.PLAY_MANNER_QUERY, m_GuildSeek);
				m_GuildOption[3].SetStyle(GuildOption.STYLE.JOIN_TYPE, m_GuildSeek);

				m_ButtonSeekMakeText.text = _STRING_.GetString(4955);

				m_GuildOptionGrid.repositionNow = true;
				UpdateNameInputTip(_STRING_.GetString(4954), Color.white);
				UpdateOptionTip(_STRING_.GetString(4907), Color.black);
				m_ButtonNameChecking.SetActive(false);
				break;
			// Create form: the same rows are bound to Manager.m_Guild, so whatever the player
			// picks there is what OnClickGuildCreateAskYes sends.
			case STATE.CREATION_MAKE:
				UpdateDisplayCreate(2);
				m_AreaGuildCreationSeekMake.SetActive(true);
				Vector3 modPos2 = m_ButtonSeekOrMake.transform.localPosition;
				modPos2.y = ButtonMake_LocalPosition;
				m_ButtonSeekOrMake.transform.localPosition = modPos2;

				m_GuildOption[3].gameObject.SetActive(true);

				m_GuildIconObject.SetActive(true);
				m_GuildIcon.ChangeIcon(Manager.m_Guild.uPic);

				m_GuildOption[0].SetStyle(GuildOption.STYLE.PLAY_TIME, Manager.m_Guild);
				m_GuildOption[1].SetStyle(GuildOption.STYLE.PLAY_STYLE, Manager.m_Guild);
				m_GuildOption[2].SetStyle(GuildOption.STYLE.PLAY_MANNER, Manager.m_Guild);
				m_GuildOption[3].SetStyle(GuildOption.STYLE.JOIN_TYPE_CREATE, Manager.m_Guild);

				m_ButtonSeekMakeText.text = _STRING_.GetString(49);

				m_GuildOptionGrid.repositionNow = true;

				UpdateNameInputTip(String.Empty, Color.white);
				UpdateOptionTip(_STRING_.GetString(4907), Color.black);
				m_ButtonNameChecking.SetActive(true);
				// Row height is set to 95 here. OnBtnGuildTab2 uses 100 and OnBtnGuildTab3 uses 95
				// for the same grid.
				m_Grid.cellHeight = 95f;
				m_Grid.repositionNow = true;
				break;
			case STATE.MAIN_MEMBER:
				UpdateDisplayMain(0, 0);
				m_AreaGuildMember.SetActive(true);
				SetGuildMember();
				SetApplicantCount();
				break;
			case STATE.MAIN_BUFFER:
				UpdateDisplayMain(1, 0);
				m_AreaGuildBuffer.SetActive(true);
				SetGuildBuffer();
				m_GuildExpSkill.UpdateDisplay(null);
				break;

			// The four achievement pages differ only in the highlighted difficulty button (0 to 3)
			// and the difficulty passed to the quest list.
			case STATE.MAIN_ACHIEVE_NOVICE:
				UpdateDisplayMain(2, 0);
				m_AreaDailyAchieve.SetActive(true);
				UpdateDailyAchieveList(_QUEST_.Difficulty.Novice);
				break;
			case STATE.MAIN_ACHIEVE_EASY:
				UpdateDisplayMain(2, 1);
				m_AreaDailyAchieve.SetActive(true);
				UpdateDailyAchieveList(_QUEST_.Difficulty.Easy);
				break;
			case STATE.MAIN_ACHIEVE_NOR:
				UpdateDisplayMain(2, 2);
				m_AreaDailyAchieve.SetActive(true);
				UpdateDailyAchieveList(_QUEST_.Difficulty.Normal);
				break;
			case STATE.MAIN_ACHIEVE_HARD:
				UpdateDisplayMain(2, 3);
				m_AreaDailyAchieve.SetActive(true);
				UpdateDailyAchieveList(_QUEST_.Difficulty.Hard);
				break;
			case STATE.MAIN_ETC:
				UpdateDisplayMain(3, 0);
				m_AreaGuildOthers.SetActive(true);
				SetGuildOthers();
				break;
		}
	}

	//Tab2 Difficulty 4
	public void UpdateDailyAchieveList(_QUEST_.Difficulty style)
	{
		// Refreshes the guild experience panel, then the quest list for the chosen difficulty.
		m_GuildExpQuest.UpdateDisplay(null);
		if (m_GuildQuestList != null)
		{
			m_GuildQuestList.SetGuildQuestList(style);
		}
	}

	// TOP-1
	public void UpdateGuildList()
	{
		if (m_GuildList != null)
		{
			// Dragging is on only when there are more rows than fit. For example, 7 guilds give 7
			// > 6, so dragging is on, while 6 guilds turn it off.
			m_DraggablePanel.enabled = m_GuildList.Count > GuildList_Limit;
			m_GuildList.SetGuildList();
		}
	}

	// MAIN-others
	public void SetGuildOthers()
	{
		if (m_GuildLogList != null)
		{
			m_GuildLogList.SetGuildLogList();
		}
		// Shows the notice text, and the edit button only for the guild master.
		m_TextGuildNotice.text = Manager.m_Guild.pNotice;
		m_ButtonGuildNotice.SetActive(Manager.IsGuildMaster());
	}

	// MAIN-buffer
	public void SetGuildBuffer()
	{
		if (m_GuildSkillList != null)
		{
			// Same rule as the guild list, with room for 5 rows: 6 skills turn dragging on.
			m_DraggablePanel_guildskilllist.enabled = m_GuildSkillList.Count > GuildSkillList_Limit;
			m_GuildSkillList.SetGuildSkillList();
		}
	}

	// apply
	public void SetApplicantCount()
	{
		// Updates the applicant count only while applicant button objects exist.
		if (DataGuildBtnApplicants.HaveObjects())
		{
			DataGuildBtnApplicants.SetCount();
		}
	}

	// MAIN-member
	public void SetGuildMember()
	{
		// The list is filled first so that Count() reflects the new members. Dragging turns on
		// from 5 members, since 5 > 4.
		m_PlayerList.SetPlayerList();
		UIDraggablePanel panel = m_PlayerListPanel.GetComponent<UIDraggablePanel>();
		panel.enabled = m_PlayerList.Count() > GuildMemberList_Limit;
	}

	#endregion
	#region UI EVENT HANDLER
	/// <summary>
	/// Clears any error shown under the name input once it gets focus.
	/// </summary>
	public void OnBtnInputFocus() //handler only
	{
		UpdateNameInputTip(String.Empty, Color.white);
	}
	public void OnBtnGuildNameChecking() // 확인 button
	{
		UIInput comp = m_GuildNameInput;
		// Rejects an empty field or one still showing the gray hint, using the same test as the
		// create form.
		if ((comp.label.color != Color.black) || (String.IsNullOrEmpty(comp.text)))
		{
			UpdateNameInputTip(_STRING_.GetString(54), Color.red);
			return;
		}
		UpdateNameInputTip(String.Empty, Color.white);
		//POST
		C2M_GuildExistCheck temp = new C2M_GuildExistCheck { pInputName = comp.text };
		NetworkTask.PostPacket(temp);
	}
	public void OnBtnMemberApplyConfirm()
	{
		m_DataApplicants.OnBtnApplyWndOpen(base.gameObject);
	}
	public void ShowNewApplyTip()
	{
		m_DataApplicants.ShowNewApplyTip();
	}
	#region PAGE TAB1
	/// <summary>
	/// Tab 1 opens the join list without a guild or the member page with one. Members are asked for
	/// again whenever a guild ID is set.
	/// </summary>
	public void OnBtnGuildTab1()
	{
		Manager.m_GuildList.Clear();
		if (Manager.m_lGuildID != 0)
		{
			C2M_GuildMemberGet temp = new C2M_GuildMemberGet { lGuildID = Manager.m_lGuildID };
			NetworkTask.PostPacket(temp);
		}
		SetState(STATE.CREATION_JOIN, STATE.MAIN_MEMBER);
	}
	public void OnBtnGuildTab2()
	{
		// With a guild, a disabled buff feature makes this tab do nothing. Without a guild the tab
		// opens the search form.
		if (Manager.HaveGuild() && FunctionOption.Instance.m_bGuildFuncBuff == false)
			return;

		SetState(STATE.CREATION_SEEK, STATE.MAIN_BUFFER);

		m_Grid.cellHeight = 100f;
		m_Grid.repositionNow = true;
	}
	public void OnBtnGuildTab3()
	{
		if (Manager.HaveGuild() && FunctionOption.Instance.m_bGuildFuncQuest == false)
			return;

		// The page changes first. Quests are asked for only when a guild ID is set, and the quest
		// tab always opens on the easy difficulty.
		SetState(STATE.CREATION_MAKE, STATE.MAIN_ACHIEVE_EASY);
		if (Manager.m_lGuildID != 0)
		{
			C2M_QuestGetAll temp = new C2M_QuestGetAll();
			NetworkTask.PostPacket(temp);
		}

		m_Grid.cellHeight = 95f;
		m_Grid.repositionNow = true;
	}
	public void OnBtnGuildTab4()
	{
		// Asks for logs starting from the first key in the cached log collection, or the key
		// type's default value when nothing is cached. Both the creation and main families map
		// this tab to a page, and the request is sent either way.
		C2M_GuildLogGet temp = new C2M_GuildLogGet { lLastLogId = Manager.m_GuildLogs.Keys.FirstOrDefault() };
		NetworkTask.PostPacket(temp);
		SetState(STATE.CREATION_MAKE, STATE.MAIN_ETC);
	}

	//탭2 퀘스트 달성조건
	public void OnBtnAchieve1()
	{
		// The difficulty buttons map the creation family back to the join list, so only the main
		// family actually changes difficulty.
		SetState(STATE.CREATION_JOIN, STATE.MAIN_ACHIEVE_NOVICE);
	}
	public void OnBtnAchieve2()
	{
		SetState(STATE.CREATION_JOIN, STATE.MAIN_ACHIEVE_EASY);
	}
	public void OnBtnAchieve3()
	{
		SetState(STATE.CREATION_JOIN, STATE.MAIN_ACHIEVE_NOR);
	}
	public void OnBtnAchieve4()
	{
		SetState(STATE.CREATION_JOIN, STATE.MAIN_ACHIEVE_HARD);
	}
	#endregion
	/// <summary>
	/// Picks which of the two targets to use from the family of the current page: creation pages go
	/// to nextCreateState and main pages to nextMainState. From NONE, BE_EXPELLED or BE_ACCEPTED
	/// nothing changes and nothing is redrawn.
	/// </summary>
	public void SetState(STATE nextCreateState, STATE nextMainState)
	{
		switch (g_NowState)
		{
			case STATE.CREATION_JOIN:
			case STATE.CREATION_SEEK:
			case STATE.CREATION_SEEKLIST:
			case STATE.CREATION_MAKE:
				{
					g_NowState = nextCreateState;
					UpdateDisplay();
					break;
				}
			case STATE.MAIN_MEMBER:
			case STATE.MAIN_BUFFER:
			case STATE.MAIN_ACHIEVE_NOVICE:
			case STATE.MAIN_ACHIEVE_EASY:
			case STATE.MAIN_ACHIEVE_NOR:
			case STATE.MAIN_ACHIEVE_HARD:
			case STATE.MAIN_ETC:
				{
					g_NowState = nextMainState;
					UpdateDisplay();
					break;
				}
		}
	}

	public void OnBtnGuildSeekMake()
	{
		UIInput comp;
		comp = m_GuildNameInput;
		switch (g_NowState)
		{
			case STATE.CREATION_SEEK:
				// Search criteria come from m_GuildSeek, which holds the join rule in cJoinRule
				// and is sent as cJoinType. The request goes through the cached path keyed on the
				// M2C_GuildSearch reply.
				C2M_GuildSearch temp = new C2M_GuildSearch { pName = comp.text, cPlayTime = m_GuildSeek.cPlayTime, cPlayStyle = m_GuildSeek.cPlayStyle, cPlayManner = m_GuildSeek.cPlayManner, cJoinType = m_GuildSeek.cJoinRule };
				NetworkTask.PostPacketCached(temp, ProtocolID.M2C_GuildSearch);
				// Only the state changes here. UpdateDisplay is not called in this method, so the
				// results page is drawn elsewhere.
				g_NowState = STATE.CREATION_SEEKLIST;
				break;
			case STATE.CREATION_MAKE:
				{
					// The name is checked before the options, so an empty name error is shown even
					// when options are missing too.
					if ((comp.label.color != Color.black) || (String.IsNullOrEmpty(comp.text)))
					{
						UpdateNameInputTip(_STRING_.GetString(54), Color.red);
						return;
					}
					// Zero means play time, style or manner is not chosen yet, and 255 means no
					// join rule, the value Start set.
					if (Manager.m_Guild.cPlayTime == 0 || Manager.m_Guild.cPlayStyle == 0 || Manager.m_Guild.cPlayManner == 0 || Manager.m_Guild.cJoinRule == 255)
					{
						UpdateOptionTip(_STRING_.GetString(4904), Color.red);
						return;
					}
					UpdateNameInputTip(String.Empty, Color.white);
					UpdateOptionTip(String.Empty, Color.white);
					// Tips are cleared before the yes/no dialog opens, so a valid form shows no
					// leftover errors.
					OnBtnGuildCreateConfirm();
					break;
				}
		}
	}

	public void OnBtnGuildCreateConfirm()
	{
		String wrTitle = _STRING_.GetString(49);
		String wrContent = _STRING_.GetString(55);
		// Yes sends the create request. No only closes the dialog.
		CommonAskWnd.CreateCommonYesNoWnd(wrTitle, wrContent,
			OnClickGuildCreateAskYes, () => true);
	}

	private Boolean OnClickGuildCreateAskYes()
	{
		// The name is read again when Yes is clicked, so this sends the text in the field at that
		// moment.
		C2M_GuildCreate temp = new C2M_GuildCreate
		{
			pName = m_GuildNameInput.text,
			uPic = Manager.m_Guild.uPic,
			cPlayTime = Manager.m_Guild.cPlayTime,
			cPlayStyle = Manager.m_Guild.cPlayStyle,
			cPlayManner = Manager.m_Guild.cPlayManner,
			cJoinRule = Manager.m_Guild.cJoinRule
		};
		NetworkTask.PostPacket(temp);
		return true;
	}

	public void OnBtnGuildRoom()
	{
		DB_GUILD_DATA guild = Manager.m_Guild;

		// The stage change is sent only when _GUILD_INFO_ accepts this room for the guild's level.
		// Otherwise the button does nothing.
		if (_GUILD_INFO_.IsValidGuildRoom(guild.uRoom, guild.cLevel))
		{
			C2M_ChangeStage temp = new C2M_ChangeStage { stageId = Manager.m_Guild.uRoom, tag = 1 };
			NetworkTask.PostPacket(temp);
		}
	}

	public void OnBtnGuildEditNotice()
	{
		// The editor starts with the current notice, or with the default notice text when there is
		// none.
		String old = String.Empty;
		if ((m_TextGuildNotice.text != String.Empty) && (!String.IsNullOrEmpty(m_TextGuildNotice.text)))
		{
			old = m_TextGuildNotice.text;
		}
		else
		{
			old = _STRING_.GetString(GUILD_NOTICE_INPUT_INI);
		}
		CommonInputWnd temp = CommonInputWnd.CreateCommonInputWnd(_STRING_.GetString(GUILD_NOTICE_INPUT_TTL), old, InputGuildNoticeOK, () => true);
		// Naming the window is what lets InputGuildNoticeOK find it by name.
		temp.SetTemplate(140);
		temp.name = NAME_INPUT_NOTICE_WND;
	}

	/// <summary>
	/// Reads the notice from the editor's content label, not from the text argument. If the label
	/// still holds the default text, an empty notice is sent.
	/// </summary>
	private Boolean InputGuildNoticeOK(String text)
	{
		CommonInputWnd inputWnd = CommonAskWnd.Get(NAME_INPUT_NOTICE_WND) as CommonInputWnd;
		if (inputWnd == null)
			return false;

		// The notice sent is kept in GuildNoticeBackup on the shared manager.
		Manager.GuildNoticeBackup = inputWnd.m_ContentLabel.text == _STRING_.GetString(GUILD_NOTICE_INPUT_INI) ? String.Empty : inputWnd.m_ContentLabel.text;
		C2M_GuildSetNotice setTemp = new C2M_GuildSetNotice { notice = Manager.GuildNoticeBackup };
		NetworkTask.PostPacket(setTemp);

		// The callback destroys the editor window itself before returning false.
		UnityEngine.Object.Destroy(inputWnd.gameObject);
		return false;
	}

	/// <summary>
	/// Opens the game guide on its guild page, unless it is already open, and then removes this
	/// window.
	/// </summary>
	public void OpenGameDirections()
	{
		if (GameDirections.g_Instance != null)
			return;

		GameDirections.Create().WakeUpGuildListPage();
		if (g_Instance != null)
		{
			UnityEngine.Object.Destroy(g_Instance.gameObject);
		}
	}

	public void OnBtnMyGuildDetail()
	{
		g_ShowMyGuildDetail = true;
		C2M_GuildGet temp = new C2M_GuildGet { lGuildID = Manager.m_lGuildID };
		NetworkTask.PostPacket(temp);
	}

	/// <summary>
	/// Clears the static reference before opening the friend list in TRACK mode, without destroying
	/// this object.
	/// </summary>
	public void OnBtnClickTabFriend()
	{
		if (FriendListWnd.g_Instance != null)
			return;

		g_Instance = null;
		FriendListWnd.g_TypeNow = FriendListWnd.LISTTYPE.TRACK;
		FriendListWnd.Create(false);
	}
	#endregion
	#region UI Destroy
	/// <summary>
	/// Clears the static reference and closes any open guild config window together with this one.
	/// </summary>
	protected override void OnDestroy()
	{
		g_Instance = null;
		if (GuildConfig.g_Instance != null)
		{
			UnityEngine.Object.Destroy(GuildConfig.g_Instance.gameObject);
		}
		base.OnDestroy();
	}
	public void ClickCloseButton()
	{
		base.OnClickExit();
	}

	public void ClickBackButton()
	{
		BackToHomeUI();
	}
	#endregion
	/// <summary>
	/// Resuming rebuilds the window: Create destroys the current instance and loads a fresh one
	/// that reads g_NowState again.
	/// </summary>
	public override void Resume()
	{
		base.Resume();
		Create(true);
	}
	/// <summary>
	/// Any existing instance is destroyed first, so at most one stays in g_Instance. InitData runs
	/// before Start and sets g_NowState, which the first UpdateDisplay then draws.
	/// </summary>
	public static void Create(Boolean isResume = false)
	{
		if (g_Instance != null)
		{
			UnityEngine.Object.Destroy(g_Instance.gameObject);
		}
		g_Instance = DataLoadManager.Instance.LoadUI<GuildListWnd>("CalraRio/GuildWnd/GuildListWnd", true);
		g_Instance.transform.parent = MainPanel.Instance.Main;
		g_Instance.gameObject.transform.localPosition = new Vector3(0f, 0f, 0f);
		g_Instance.InitData();
		g_Instance.SetData();
		g_Instance.ChangeNowWnd(isResume);
	}
	//Enum
	public enum TAB_CREATE : Int32
	{
		TOP,
		SEEK,
		MAKE
	}
	public enum TAB_MAIN : Int32
	{
		GUY,
		BUFF,
		QST,
		ETC
	}
	public enum TAB2_QUEST : Int32
	{
		NOVICE,
		LOW,
		MED,
		HIGH
	}
	/// <summary>
	/// InitData and SetState group the first seven values as main pages and the next four as
	/// creation pages. NONE is the starting value, and BE_EXPELLED is handled only by InitData.
	/// </summary>
	public enum STATE : Byte
	{
		MAIN_MEMBER,
		MAIN_BUFFER,
		MAIN_ACHIEVE_NOVICE,
		MAIN_ACHIEVE_EASY,
		MAIN_ACHIEVE_NOR,
		MAIN_ACHIEVE_HARD,
		MAIN_ETC,
		CREATION_JOIN,
		CREATION_SEEK,
		CREATION_SEEKLIST,
		CREATION_MAKE,
		BE_EXPELLED,
		BE_ACCEPTED,
		NONE
	}
	public enum MODE : Byte
	{
		MEMBER,
		MASTER
	}
}
