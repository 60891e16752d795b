/*
 * Plays one server-sent group of dialog events in a single shared window (g_Instance).
 * UpdateDialogWnd either reloads the live window or replaces it, and CreateDialogWnd then SetData
 * loads the events. StartUI closes other UI and hands the event at m_Index to RunEvent. RunEvent
 * dispatches by event type: dialog lines add a bubble and portrait, while store, quest and shop
 * types open another window and destroy this one. NextDialog advances m_Index. After the last
 * event it hides or destroys the window and, unless the group is complete, posts C2M_Dialog so the
 * server can send more. OnDestroy posts C2M_DialogDiscard for the group unless DestroyWnd(false)
 * or the hazy path cleared m_DiscardByDestroy first.
 */
using TELRELIN.GameData;
using TELRELIN.Network;
using TELRELIN.Network.Protocols;
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using TELRELIN.NetworkTasks;
using CalraRio.StorageWnd;
using TELRELIN.Data;

public class DialogWnd : MonoBehaviour
{
    /// <summary>
    /// Decides what happens to the portrait that is not speaking once both sides are taken: OVERLAY
    /// keeps it and fades it with Unfocus, MUTUAL hides it.
    /// </summary>
    public enum PORTRAIT_STYLE : byte
    {
        OVERLAY,        // 一個人顯示時，共用同一個位置
        MUTUAL,         // 一個人顯示時，會把對方隱藏
    };

    private const float CAMERA_POS_DURATION = 0.016f;   // 角色位置變動時間

    protected const int POS_LEFT = 0;
    protected const int POS_RIGHT = 1;

    /// <summary>
    /// Position in m_EventDatas of the running event; SetData resets it to 0 and only NextDialog
    /// advances it.
    /// </summary>
    protected int m_Index;
    private PORTRAIT_STYLE m_PortraitStyle = PORTRAIT_STYLE.MUTUAL;
    protected TELRELIN.GameData._EVENT_[] m_EventDatas;
    /// <summary>
    /// Sent with every outgoing dialog packet, and compared in UpdateDialogWnd to decide between
    /// reusing this window and replacing it.
    /// </summary>
    protected uint m_StartGroup;
    protected System.Collections.Generic.List<UnityEngine.GameObject> m_Options = new System.Collections.Generic.List<UnityEngine.GameObject>();
    protected System.Collections.Generic.List<UnityEngine.GameObject> m_Dialogs = new System.Collections.Generic.List<UnityEngine.GameObject>();
    /// <summary>
    /// Speaker names last shown on each side, which IsLeftPortrait uses to keep a speaker on one
    /// side; ResetUI does not clear them, so sides carry over when the window is reloaded.
    /// </summary>
    protected string m_NameLeft = string.Empty;
    protected string m_NameRight = string.Empty;

    /// <summary>
    /// Black mask built lazily by SetBlackMask and destroyed in OnDestroy.
    /// </summary>
    protected UITexture m_Background;
    public UILabel m_Title;
    public UILabel m_Talker;
    public UILabel m_Content;
    public UISprite m_Left;
    public UISprite m_Right;

    public UnityEngine.GameObject m_CachedOption;
    public UnityEngine.GameObject m_CachedDialogObj;
    public UIScrollBar m_DialogScroll;
    public UnityEngine.GameObject SkipButton;
    public UnityEngine.GameObject m_OptionFrame;
    public UISprite m_OptionBG;
    public UISprite m_OptionInnerBG;
    /// <summary>
    /// SetOption walks m_OptionPatternObj.Length and uses the same index into m_OptionRubyObj, so
    /// both arrays need the same length.
    /// </summary>
    public UnityEngine.GameObject[] m_OptionPatternObj = new UnityEngine.GameObject[2];
    public UnityEngine.GameObject[] m_OptionRubyObj = new UnityEngine.GameObject[2];

    /// <summary>
    /// Derived by InitUI from the two portrait sprites' current colors and z positions.
    /// </summary>
    protected UnityEngine.Color m_FocusColor;
    protected UnityEngine.Color m_UnfocusColor;
    protected float m_FocusDepth;
    protected float m_UnfocusDepth;

    /// <summary>
    /// Newest bubble, grayed by NextDialog when the dialog moves on.
    /// </summary>
    private DialogObj m_NowDialogObj;
    /// <summary>
    /// Set by each Dialog event. When true, finishing the sequence or picking an option hides the
    /// window instead of destroying it, so a later M2C_Dialog for the same group can reuse it.
    /// </summary>
    private bool m_KeepDialogWnd;
    /// <summary>
    /// Defaults to true, so any destruction that does not go through DestroyWnd(false) or
    /// SendDialogThenWaitStageCloseToDestroy makes OnDestroy send C2M_DialogDiscard.
    /// </summary>
    private bool m_DiscardByDestroy = true;//是否是因為被摧毀而放棄的
    /// <summary>
    /// True while the current dialog line advances on a timer; RunEvent clears it and
    /// SetDialog(DialogEventParams) may set it again.
    /// </summary>
    private bool m_AutoMode;
    /// <summary>
    /// Set by SkipDialog and never cleared here, so every later dialog line of this instance
    /// advances on its own one frame after it appears.
    /// </summary>
    private bool m_SkipMode;
    private bool m_bAskToScoringWebsite;
    /// <summary>
    /// When true, finishing the last event does not request further dialog from the server.
    /// </summary>
    private bool m_IsComplete;

    public static DialogWnd g_Instance = null;

    /// <summary>
    /// Entry point for M2C_Dialog. If the live window has the same start_group and the packet has
    /// events, it is reloaded and restarted in place; an empty packet for that group leaves it
    /// untouched. If the group differs, the old window is destroyed with discard set, so its own
    /// group gets C2M_DialogDiscard, and the code below builds a new one.
    /// </summary>
    public static void UpdateDialogWnd(TELRELIN.Network.Protocols.M2C_Dialog protocol)
    {
        if (g_Instance != null)
        {
            if (g_Instance.m_StartGroup == protocol.start_group)
            {
                var param = new DialogWndParam(protocol);

                if (param.events.Length > 0)
                {
                    g_Instance.SetData(param);
                    g_Instance.ResetUI();
                    g_Instance.StartUI();
                }
            }
            else
            {
                StageCameraMoving.FreeCamera();
                g_Instance.DestroyWnd(true);
            }
        }

        // Reached when no window existed or the old one was just replaced; an empty event list
        // returns before m_TalkToNPC is updated.
        if (g_Instance == null)
        {
            DialogWndParam p = new DialogWndParam(protocol);
            if (p.events.Length > 0)
            {
                CreateDialogWnd(p);
            }
            else
            {
                // 如果沒有下則啥都不作
                return;
            }
        }

        TELRELIN.Data.PlayerParams.Instance.m_TalkToNPC = protocol.cTalkToNPC;
    }

    /// <summary>
    /// Awake runs InitUI when the prefab loads, and Unity's Start later calls StartUI, so only the
    /// data needs setting here; the window sits 90 units up under the foreground.
    /// </summary>
    public static void CreateDialogWnd(DialogWndParam p)
    {
        g_Instance = DataLoadManager.Instance.LoadUI<DialogWnd>("CalraRio/MaidWnd/DialogWnd", true);
        g_Instance.transform.parent = MainPanel.Instance.Foreground;
        g_Instance.transform.localPosition = new Vector3(0f, 90f, 0f);        
        g_Instance.SetData(p);
    }

    /// <summary>
    /// Looks up each dialog id in the event table and drops ids with no entry, keeping the order of
    /// the rest.
    /// </summary>
    static public TELRELIN.GameData._EVENT_[] FilterDialogs(TELRELIN.Network.Protocols.M2C_Dialog protocol)
    {
        var result = protocol.dialogs
                               .Select(d => TELRELIN.GameData._GAME_SETTING_<uint, TELRELIN.GameData._EVENT_>.GetData(d))
                               .Where(e => e != null)
                               .ToArray();

        return result;
    }

    /// <summary>
    /// Closes every UI except this window, the revive and tutorial windows and the camera mask,
    /// with absent ones filtered out first. It requires an event at m_Index, which callers ensure
    /// by only loading non-empty event lists.
    /// </summary>
    public void StartUI()
    {
        var excludes = new[] { this.gameObject,
                               ReviveWnd.g_Instance ? ReviveWnd.g_Instance.gameObject : null,
                               TutorialWnd.Instance ? TutorialWnd.Instance.gameObject : null,
                               StageCameraMoving.Mask }
                        .Where(go => go != null)
                        .ToArray();

        MainPanel.CloseAllUI(excludes);
        RunEvent(m_EventDatas[m_Index]);
    }

    /// <summary>
    /// Destroys the bubbles and option buttons from the previous data, hides the option frame and
    /// reruns InitUI. Unity's Start does not run again on a reused window, so UpdateDialogWnd calls
    /// this and then StartUI.
    /// </summary>
    public void ResetUI()
    {
        m_DialogScroll.scrollValue = 0f;

        for (int i = 0; i < m_Dialogs.Count; ++i)
            GameObject.Destroy(m_Dialogs[i]);

        m_Dialogs.Clear();
        for (int i = 0; i < m_Options.Count; ++i)
            GameObject.Destroy(m_Options[i]);

        m_Options.Clear();
        m_OptionFrame.SetActive(false);

        InitUI();
    }

    private void SetOption()
    {
        // Extra height for the option panel, e.g. 2 options give 92*2 + 23*1 + 12 = 219. That
        // makes the background 423 tall, the inner background 261 tall, and puts the patterns at y
        // 112 and the rubies at y 132.
        float optionOffset = (92f * m_Options.Count) + (23 * (m_Options.Count - 1)) + 12;

        var g = m_OptionBG.transform.localScale;
        m_OptionBG.transform.localScale = new Vector3(g.x, 204f + optionOffset, g.z);
        g = m_OptionInnerBG.transform.localScale;
        m_OptionInnerBG.transform.localScale = new Vector3(g.x, 42f + optionOffset, g.z);
        for (int i = 0; i < m_OptionPatternObj.Length; ++i)
        {
            g = m_OptionPatternObj[i].transform.localPosition;
            m_OptionPatternObj[i].transform.localPosition = new Vector3(g.x, 331f - optionOffset, g.z);
            g = m_OptionRubyObj[i].transform.localPosition;
            m_OptionRubyObj[i].transform.localPosition = new Vector3(g.x, 351f - optionOffset, g.z);
        }
    }

    /// <summary>
    /// Hides both portraits. The brighter sprite color (higher grayscale) becomes the focus color
    /// and the smaller z becomes the focus depth; ShowLeft, ShowRight, Focus and Unfocus reuse
    /// these values.
    /// </summary>
    private void InitUI()
    {
        m_Left.gameObject.SetActive(false);
        m_Right.gameObject.SetActive(false);

        if (m_Left.color.grayscale > m_Right.color.grayscale)
        {
            m_FocusColor = m_Left.color;
            m_UnfocusColor = m_Right.color;
        }
        else
        {
            m_FocusColor = m_Right.color;
            m_UnfocusColor = m_Left.color;
        }

        if (m_Left.transform.localPosition.z < m_Right.transform.localPosition.z)
        {
            m_FocusDepth = m_Left.transform.localPosition.z;
            m_UnfocusDepth = m_Right.transform.localPosition.z;
        }
        else
        {
            m_FocusDepth = m_Right.transform.localPosition.z;
            m_UnfocusDepth = m_Left.transform.localPosition.z;
        }
    }

    /// <summary>
    /// Activates the object because a window kept by m_KeepDialogWnd may have been hidden; it does
    /// not run an event itself.
    /// </summary>
    public void SetData(DialogWndParam p)
    {
        m_EventDatas = p.events;
        m_Index = 0;
        m_StartGroup = p.start_group;

        m_bAskToScoringWebsite = p.rate_game;
        m_IsComplete = p.is_complete;

        this.gameObject.SetActive(true);
    }

    private void Awake()
    {
        InitUI();
    }

    private void Start()
    {
        StartUI();
    }

    /// <summary>
    /// SetBlackMask must run first because m_Background is created lazily and used on the next
    /// line. Auto mode is cleared so only a timed dialog line re-enables it. The cast to each
    /// params type must match EventType, and types not listed do nothing.
    /// </summary>
    private void RunEvent(TELRELIN.GameData._EVENT_ evt)
    {
        TELRELIN.Logger.Instance.Debug("RunEvent: ID={0}, Type={1}, Key={2}", evt.id, evt.EventType, evt.key);

        SetBlackMask();

        m_Background.SetActive(true);

        m_AutoMode = false;

        switch (evt.EventType)
        {
            case TELRELIN.GameData._EVENT_.Type.Dialog:
                this.SetDialog((TELRELIN.GameData.DialogEventParams)evt.Params);
                break;

            case TELRELIN.GameData._EVENT_.Type.Option:
                this.SetDialog((TELRELIN.GameData.OptionEventParams)evt.Params);
                break;

            case TELRELIN.GameData._EVENT_.Type.QuestList:
                this.SetDialog((TELRELIN.GameData.QuestListEventParams)evt.Params);
                break;

            case TELRELIN.GameData._EVENT_.Type.QuestCatch:
                this.SetDialog((TELRELIN.GameData.QuestCatchEventParams)evt.Params);
                break;

            case TELRELIN.GameData._EVENT_.Type.OpenStore:
                this.OpenStore();
                break;

            case TELRELIN.GameData._EVENT_.Type.OpenSetOutlook:
                this.OpenSetOutlook();
                break;

            case TELRELIN.GameData._EVENT_.Type.NPCShop:
                this.SetDialog((TELRELIN.GameData.EventNPCShopEventParams)evt.Params);
                break;

            case TELRELIN.GameData._EVENT_.Type.OpenNaming:
                this.OpenNaming();
                break;

            case TELRELIN.GameData._EVENT_.Type.CameraMoving:
                this.CameraMoving((TELRELIN.GameData.CameraMovingEventParams)evt.Params);
                break;

            case TELRELIN.GameData._EVENT_.Type.MonsterAction:
                this.MonsterAction((TELRELIN.GameData.MonsterActionEventParams)evt.Params);
                break;
        }
    }

    public void OnMusic()
    {
        NGUITools.PlayMusic(DataLoadManager.Instance.LoadAsAudioClip("Data/music/011"));// 答案選擇畫面/タイトル画面
    }
    /// <summary>
    /// Works on g_Instance rather than this. Unity destroys the object only after the current
    /// frame's update, so callers such as Option and NextDialog can still post packets and read
    /// fields after calling it.
    /// </summary>
    private void DestroyWnd(bool isDiscard)
    {
        g_Instance.m_DiscardByDestroy = isDiscard;
        GameObject.Destroy(g_Instance.gameObject);
        g_Instance = null;
    }

    /// <summary>
    /// Opens the page from string 266 and reports C2M_ScoringGame only when that string is
    /// non-empty; returns true either way.
    /// </summary>
    static public bool RateGameOK()
    {
        string ratePage = string.Empty;

        ratePage = TELRELIN.GameData._STRING_.GetString(266u);

        if (ratePage != string.Empty)
        {
            Application.OpenURL(ratePage);

            NetworkTask.PostPacket(new C2M_ScoringGame());
        }

        return true;
    }

    /// <summary>
    /// Uses this window's own m_StartGroup, so a window replaced by another group discards its own
    /// group.
    /// </summary>
    private void OnDestroy()
    {
        if (m_DiscardByDestroy)
        {
		    NetworkTask.PostPacket(new C2M_DialogDiscard() { start_group = this.m_StartGroup });
        }

        if (m_Background != null)
        {
            GameObject.Destroy(m_Background.gameObject);
        }

        if (m_bAskToScoringWebsite)
        {
            CommonAskWnd.CreateCommonYesNoRateGame();
        }
    }

    #region Event Handlers

    /// <summary>
    /// Hides both portraits, then builds one button per non-empty option, up to three, replacing
    /// %pn with the player name. Buttons sit 57, -58 and -173 units from the template. Because the
    /// left portrait was just hidden, the bubble's IsLeft is false. NextDialog returns early for
    /// Option events, so only Option() moves on from here.
    /// </summary>
    public void SetDialog(OptionEventParams eventdata)
    {
        m_Background.SetActive(true);

        if (m_Left.gameObject.activeSelf)
            m_Left.gameObject.SetActive(false);
        if (m_Right.gameObject.activeSelf)
            m_Right.gameObject.SetActive(false);

        Action<string> AddOption = (text) =>
        {
            GameObject o = m_CachedOption.Duplicate();
            o.SetActive(true);
            o.transform.parent = m_CachedOption.transform.parent;

            var buttonText = o.GetComponentInChildren<UILabel>();
            buttonText.text = text.Replace("%pn", TELRELIN.Data.PlayerParams.Instance.m_pName);

            m_Options.Add(o);
        };

        if (eventdata.Option1 != string.Empty) AddOption(eventdata.Option1);
        if (eventdata.Option2 != string.Empty) AddOption(eventdata.Option2);
        if (eventdata.Option3 != string.Empty) AddOption(eventdata.Option3);

        for (int i = 0; i < m_Options.Count; ++i)
        {
            int yPos = 57 - i * 115;
            m_Options[i].transform.position = m_CachedOption.transform.position + Vector3.up * yPos;
        }

        m_OptionFrame.SetActive(true);
        SetOption();

        DialogObjParam parameter = new DialogObjParam();
        parameter.Name = eventdata.Name;
        parameter.Content = eventdata.Content;
        parameter.IsLeft = m_Left.gameObject.activeInHierarchy;
        parameter.IsClicker = false;
        SetDialogObj(parameter);

        // Waits until the end of the frame so the scroll reset applies after the new bubble has
        // been added.
        StartCoroutine(DelayScroll());
    }

    /// <summary>
    /// Built once per window as a 2048-unit black square at alpha 192, parented to this window so
    /// it shares its layer and position.
    /// </summary>
    private void SetBlackMask()
    {
        if (m_Background == null)
        {
            m_Background = new GameObject("Background+++#DEBUG").AddComponent<UITexture>();
            m_Background.gameObject.layer = base.gameObject.layer;
            m_Background.transform.parent = base.transform;
            m_Background.transform.localPosition = Vector3.zero;
            m_Background.transform.localScale = new Vector3(2048, 2048, 1);
            m_Background.shader = Shader.Find("FY/Single");
            m_Background.mainTexture = null;
            m_Background.color = new Color32(0, 0, 0, 192);
        }
    }

    private void HidePortrait()
    {
        m_Left.SetActive(false);
        m_Right.SetActive(false);
    }

    /// <summary>
    /// A speaker keeps the side already holding their name; otherwise the empty left slot is taken
    /// first, then the empty right one. When both sides hold other speakers, OVERLAY replaces the
    /// darker (unfocused) side. MUTUAL takes the left side whenever the right portrait is visible.
    /// For example, with A on the left, B shown on the right and C speaking in MUTUAL, C replaces A
    /// on the left.
    /// </summary>
    private bool IsLeftPortrait(TELRELIN.GameData.DialogEventParams eventdata)
    {
        if (m_NameLeft == eventdata.Name)
        {
            return true;
        }

        if (m_NameRight == eventdata.Name)
        {
            return false;
        }

        if (m_NameLeft == string.Empty)
        {
            return true;
        }

        if (m_NameRight == string.Empty)
        {
            return false;
        }

        switch (m_PortraitStyle)
        {
            case PORTRAIT_STYLE.OVERLAY:
                if (m_Left.color.grayscale < m_Right.color.grayscale)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            case PORTRAIT_STYLE.MUTUAL:
                if (m_Right.gameObject.activeSelf)
                {
                    return true;
                }
                else
                {
                    return false;
                }
        }

        return true;
    }

    /// <summary>
    /// An empty atlas hides both portraits and returns true, so the bubble is placed as a left one.
    /// Otherwise the chosen side gets the speaker's name, the focus depth and the new sprite, and
    /// the other side gets the unfocus depth. The other side is then faded (OVERLAY) or hidden
    /// (MUTUAL).
    /// </summary>
    private bool SetPortrait(TELRELIN.GameData.DialogEventParams eventdata)
    {
        Action ShowLeft = () =>
        {
            m_Left.SetActive(true);
            m_NameLeft = eventdata.Name;
            m_Right.transform.localPosition = new Vector3(m_Right.transform.localPosition.x, m_Right.transform.localPosition.y, m_UnfocusDepth);
            m_Left.transform.localPosition = new Vector3(m_Left.transform.localPosition.x, m_Left.transform.localPosition.y, m_FocusDepth);
            SetCharacterSprite(m_Left, eventdata.Atlas, eventdata.Sprite, eventdata.Emot);
        };

        Action ShowRight = () =>
        {
            m_Right.SetActive(true);
            m_NameRight = eventdata.Name;
            m_Right.transform.localPosition = new Vector3(m_Right.transform.localPosition.x, m_Right.transform.localPosition.y, m_FocusDepth);
            m_Left.transform.localPosition = new Vector3(m_Left.transform.localPosition.x, m_Left.transform.localPosition.y, m_UnfocusDepth);
            SetCharacterSprite(m_Right, eventdata.Atlas, eventdata.Sprite, eventdata.Emot);
        };

        if (eventdata.Atlas == string.Empty)
        {
            HidePortrait();
            return true;
        }

        bool bLeft = IsLeftPortrait(eventdata);

        if (bLeft)
            ShowLeft();
        else
            ShowRight();

        switch (m_PortraitStyle)
        {
            case PORTRAIT_STYLE.OVERLAY:
                if (!bLeft && m_Left.gameObject.activeInHierarchy &&
                    m_Left.atlas != null)
                    StartCoroutine(Unfocus(m_Left));

                if (bLeft && m_Right.gameObject.activeInHierarchy &&
                    m_Right.atlas != null)
                    StartCoroutine(Unfocus(m_Right));
                break;

            case PORTRAIT_STYLE.MUTUAL:
                if (bLeft)
                    m_Right.SetActive(false);
                else
                    m_Left.SetActive(false);
                break;
        }

        return bLeft;
    }

    /// <summary>
    /// Clones the bubble template under its own parent. y = -(168 - (childCount - 2) * 240), so
    /// with two children it sits at -168 and each extra child raises it by 240. The clone is
    /// tracked in m_Dialogs for ResetUI.
    /// </summary>
    private void SetDialogObj(DialogObjParam p)
    {
        DialogObj obj = m_CachedDialogObj.Duplicate().GetComponent<DialogObj>();
        obj.gameObject.SetActive(true);
        obj.transform.parent = m_CachedDialogObj.transform.parent;
        obj.transform.localPosition = new Vector3(-54, -(168 - (m_CachedDialogObj.transform.parent.transform.childCount - 2) * 240), 0);
        obj.SetData(p);

        m_NowDialogObj = obj;

        m_Dialogs.Add(obj.gameObject);
    }

    /// <summary>
    /// Converts milliseconds to seconds, e.g. 1500 waits 1.5 s. It calls NextDialog directly,
    /// bypassing the auto-mode check in OnBtnNextDialog.
    /// </summary>
    protected IEnumerator DelayNextDialog(int msec)
    {
        yield return new WaitForSeconds(msec / 1000.0f);

        this.NextDialog();
    }

    /// <summary>
    /// Requests the next dialog, then waits until the StageWnd present at call time has been
    /// destroyed; with none present it continues at once. It clears the discard flag so OnDestroy
    /// sends nothing, and clears g_Instance only if no newer window has taken its place.
    /// </summary>
    private System.Collections.IEnumerator SendDialogThenWaitStageCloseToDestroy()
    {
        NetworkTask.PostPacket(new C2M_Dialog() { start_group = this.m_StartGroup });

        var lastStage = StageWnd.Instance;

        yield return new WaitWhile(() =>
        {
            return lastStage;
        });

        m_DiscardByDestroy = false;
        if (g_Instance == this)
            g_Instance = null;
        Destroy(this.gameObject);
    }

    /// <summary>
    /// Shows the skip button only for lines without auto timing and outside any tutorial. It places
    /// the portrait and bubble, plays voice and player emotion, and may start the hazy fade-out. A
    /// skip-mode line advances one frame later through DelayScroll, and a timed line advances after
    /// AutoMillSec.
    /// </summary>
    public void SetDialog(TELRELIN.GameData.DialogEventParams eventdata)
    {
        m_KeepDialogWnd = eventdata.KeepDialogWnd;
        m_Background.SetActive(!eventdata.HideBlackMask);

        // 開始自動按鈕
        m_AutoMode = (eventdata.AutoMillSec != 0);
        bool canAuto = !m_AutoMode;
        if (TutorialWnd.Instance != null ||
           (StageWnd.Instance && TELRELIN.GameData._STAGE_.IsTutorialStage(StageWnd.Instance.StageID)))
            canAuto = false;

        SkipButton.SetActive(canAuto);

        bool bLeft = SetPortrait(eventdata);

        DialogObjParam parameter = new DialogObjParam();
        parameter.Name = eventdata.Name;
        parameter.Content = eventdata.Content;
        parameter.IsLeft = bLeft;
        parameter.IsClicker = true;
        SetDialogObj(parameter);

        if (!string.IsNullOrEmpty(eventdata.Voice))
        {
            VoiceManager.MainObject.PlayerDialogVoice(eventdata.Voice);
        }

        // 如果角色有表情更變的話
        byte emot = eventdata.PlayerCharacterEmotion;
        // Zero means no change; any other value is turned into an animation name and crossfaded on
        // the player character over 0.2 s.
        if (emot > 0)
        {
            string emotion = EmotionObj.GetEmotion(emot);
            if (StageSelf.g_Instance)
                StageSelf.g_Instance.CrossFade(emotion, 0.2f);
        }

        // On a hazy line, the end of the fade-out tween hands control to
        // SendDialogThenWaitStageCloseToDestroy, and any tutorial window is destroyed right away.
        if (eventdata.Hazy)
        {
            //stage的白幕
            var fadeOut = DataLoadManager.Instance.LoadGameObject("CalraRio/MaidWnd/FadeOut", true);
            fadeOut.InitializeTransform(this.gameObject, Vector3.zero - this.transform.position + new Vector3(0f, 0f, -100f));
            var tw = fadeOut.GetComponentInChildren<UITweener>();
            tw.onFinished += (_ =>
            {
                StartCoroutine(SendDialogThenWaitStageCloseToDestroy());
            });

            if (TutorialWnd.Instance)
                GameObject.Destroy(TutorialWnd.Instance.gameObject);
        }

        StartCoroutine(DelayScroll(m_SkipMode));

        if (m_AutoMode)
        {
            StartCoroutine(DelayNextDialog(eventdata.AutoMillSec));
        }
    }

    /// <summary>
    /// A hidden sprite slides in with Enter, and the same sprite name fades back to focus with
    /// Focus; a new sprite on a visible side just snaps to the focus color. The loaded atlas is
    /// parented under this window. When no atlas loads, the sprite is hidden.
    /// </summary>
    private void SetCharacterSprite(UISprite focusSprite, string atlasName, string spriteName, string emotionName)
    {
        if (!focusSprite.gameObject.activeInHierarchy)
            StartCoroutine(Enter(focusSprite));
        else if (focusSprite.spriteName == spriteName)
            StartCoroutine(Focus(focusSprite));
        else
            focusSprite.color = m_FocusColor;

        focusSprite.atlas = atlasName == string.Empty ? null : DataLoadManager.Instance.LoadAtlas(atlasName, true);
        if (focusSprite.atlas != null)//アトラスを読み込んでSpriteを取得する
        {
            focusSprite.atlas.transform.parent = base.gameObject.transform;
            focusSprite.spriteName = spriteName;
            focusSprite.Emotion = emotionName;
            focusSprite.MakePixelPerfect();
            focusSprite.gameObject.SetActive(true);
        }
        else
            focusSprite.gameObject.SetActive(false);
    }

    /// <summary>
    /// Each handler from here through OpenNaming reopens the main function buttons, opens its
    /// target window and destroys this one without a discard.
    /// </summary>
    public void SetDialog(TELRELIN.GameData.QuestListEventParams eventdata)
    {
        // 強制解除所有按鈕動畫
        if (MainScreenControll.g_Instance != null)
        {
            MainScreenControll.g_Instance.OpenMainFunctionButtons();
        }
        QuestList.g_NowTab = QuestList.QST_TAB.MAIN;
        QuestList.Create(false, eventdata.quests);
        VoiceManager.MainObject.PlayStagePlayerVoice(StageSelf.g_Instance, PlayerFeatureVoice.Quest.access);

        DestroyWnd(false);
    }

    public void SetDialog(TELRELIN.GameData.QuestCatchEventParams eventdata)
    {
        if (MainScreenControll.g_Instance != null)
        {
            MainScreenControll.g_Instance.OpenMainFunctionButtons();
        }
        QuestCatch.Create(eventdata.questId, false);

        DestroyWnd(false);
    }

    /// <summary>
    /// An unknown shop id opens nothing, but the dialog still closes.
    /// </summary>
    public void SetDialog(TELRELIN.GameData.EventNPCShopEventParams eventdata)
    {
        if (MainScreenControll.g_Instance != null)
        {
            MainScreenControll.g_Instance.OpenMainFunctionButtons();
        }

        var npcShop = TELRELIN.GameData._NPCSHOP_.GetData(eventdata.NPCShopID);

        if (npcShop != null)
        {
            NPCShopWnd.Create(false);
            NPCShopWnd.g_Instance.SetData(npcShop);
        }

        DestroyWnd(false);
    }

    private void OpenStore()
    {
        if (MainScreenControll.g_Instance != null)
        {
            MainScreenControll.g_Instance.OpenMainFunctionButtons();
        }
        StorageWnd.Create(false);
        DestroyWnd(false);
    }

    private void OpenSetOutlook()
    {
        if (MainScreenControll.g_Instance != null)
        {
            MainScreenControll.g_Instance.OpenMainFunctionButtons();
        }
        SetOutlookWnd.Create(false);
        DestroyWnd(false);
    }

    private void OpenNaming()
    {
        if (MainScreenControll.g_Instance != null)
        {
            MainScreenControll.g_Instance.OpenMainFunctionButtons();
        }
        NamingWnd.Create().SetActive(true);
        DestroyWnd(false);
    }

    /// <summary>
    /// Only starts the animations on every StageMonster and advances at once without waiting for
    /// them; CameraMoving works the same way.
    /// </summary>
    private void MonsterAction(TELRELIN.GameData.MonsterActionEventParams eventdata)
    {
        if (StageWnd.Instance)
        {
            StageWnd.Instance.ForEach<StageMonster>(p =>
            {
                p.Play(eventdata.AnimeName);
            });
        }

        NextDialog();
    }

    private void CameraMoving(TELRELIN.GameData.CameraMovingEventParams eventdata)
    {
        if (StageSelf.g_Instance != null)
        {
            StageCameraMoving cm = StageSelf.g_Instance.GetOrAddComponent<StageCameraMoving>();
            cm.SetData(eventdata.Positions);
            cm.SetMoving();
        }

        NextDialog();
    }

#endregion Event Handlers

    /// <summary>
    /// Clicks on objects that are not option buttons are ignored. The server receives a 1-based
    /// choice, so the second button sends 2, and it is sent after the window is hidden or destroyed
    /// without a discard.
    /// </summary>
    private void Option(UnityEngine.GameObject go)
    {
        int index = m_Options.IndexOf(go);

        if (index < 0 || index >= m_Options.Count)
            return;

        if (m_KeepDialogWnd)
            this.gameObject.SetActive(false);
        else
            this.DestroyWnd(false);

        NetworkTask.PostPacket(new C2M_Option { option = (byte)(index + 1), start_group = this.m_StartGroup });
    }

    /// <summary>
    /// While a timed line runs, manual clicks are ignored so the timer alone advances it.
    /// </summary>
    private void OnBtnNextDialog()
    {
        if (m_AutoMode) return;

        NextDialog();
    }

    /// <summary>
    /// Events that wait for the player or have opened another window return without advancing.
    /// Otherwise the current bubble is grayed and m_Index moves on; with 3 events at index 2, the
    /// increment reaches 3 and ends the sequence. At the end, an incomplete group posts C2M_Dialog,
    /// and the window is hidden if kept and incomplete, otherwise destroyed.
    /// </summary>
    private void NextDialog()
    {
        var curEvent = m_EventDatas.ElementAtOrDefault(m_Index);
        if (curEvent == null)
        {
            UnityEngine.Debug.LogWarningFormat("Event#{0} Index#{1} out of range", this.m_StartGroup, m_Index);
            return;
        }

        switch (curEvent.EventType)
        {
            case _EVENT_.Type.Option:
            case _EVENT_.Type.QuestList:
            case _EVENT_.Type.NPCShop:
            case _EVENT_.Type.OpenNaming:
                return;

            default:
                if (m_NowDialogObj)
                {
                    m_NowDialogObj.SetGray();
                }

                if (++m_Index >= m_EventDatas.Length)
                {
                    if (m_KeepDialogWnd)
                    {
                        if (m_IsComplete)
                        {
                            DestroyWnd(false);
                        }
                        else
                        {
                            this.gameObject.SetActive(false);
                            NetworkTask.PostPacket(new C2M_Dialog() { start_group = this.m_StartGroup });
                        }
                    }
                    else
                    {
                        DestroyWnd(false);
                        if(!m_IsComplete)
                            NetworkTask.PostPacket(new C2M_Dialog() { start_group = this.m_StartGroup });
                    }
                }
                else
                {
                    curEvent = m_EventDatas.ElementAtOrDefault(m_Index);
                    if (curEvent == null)
                    {
                        UnityEngine.Debug.LogWarningFormat("Event#{0} Index#{1} out of range", this.m_StartGroup, m_Index);
                    }
                    else
                        RunEvent(curEvent);
                }

                break;
        }
    }

    /// <summary>
    /// Sets skip mode before advancing so that every following dialog line also advances on its own
    /// until an option or opening event stops it.
    /// </summary>
    private void SkipDialog()
    {
        this.m_SkipMode = true;
        this.NextDialog();
    }

    private IEnumerator DelayScroll(bool isSkip = false)
    {
        yield return new WaitForEndOfFrame();

        this.m_DialogScroll.scrollValue = 0f;

        if (isSkip)
        {
            this.NextDialog();
        }
    }

    /// <summary>
    /// Resumes a partial fade: the sprite's grayscale sets t, and the start time moves back by
    /// 0.15*t. A sprite already halfway gray finishes in 0.075 s, and the final assignment lands
    /// exactly on the target color. Focus below mirrors this toward the focus color.
    /// </summary>
    private IEnumerator Unfocus(UISprite sprite)
    {
        float t = Mathf.InverseLerp(m_FocusColor.grayscale, m_UnfocusColor.grayscale, sprite.color.grayscale);
        float time = Time.time - 0.15f * t;
        while ((Time.time - time) < 0.15f)
        {
            t = (Time.time - time) / 0.15f;
            sprite.color = Color.Lerp(m_FocusColor, m_UnfocusColor, t);
            yield return null;
        }
        sprite.color = m_UnfocusColor;
    }

    private IEnumerator Focus(UISprite sprite)
    {
        float t = Mathf.InverseLerp(m_UnfocusColor.grayscale, m_FocusColor.grayscale, sprite.color.grayscale);
        float time = Time.time - 0.15f * t;
        while ((Time.time - time) < 0.15f)
        {
            t = (Time.time - time) / 0.15f;
            sprite.color = Color.Lerp(m_UnfocusColor, m_FocusColor, t);
            yield return null;
        }

        sprite.color = m_FocusColor;
    }

    /// <summary>
    /// Starts 1024 units to the side given by the sign of the sprite's x scale and slides back over
    /// 0.15 s. Running up to its first yield inside StartCoroutine makes the sprite active and
    /// colored before SetCharacterSprite continues.
    /// </summary>
    private IEnumerator Enter(UISprite sprite)
    {
        sprite.color = m_FocusColor;
        sprite.gameObject.SetActive(true);
        Vector3 pos = sprite.transform.localPosition;
        float time = Time.time;
        while ((Time.time - time) < 0.15f)
        {
            sprite.transform.localPosition = pos + (Vector3.right * 1024f) * Mathf.Sign(sprite.transform.localScale.x) * (1 - ((Time.time - time) / 0.15f));
            yield return null;
        }
        sprite.transform.localPosition = pos;
    }

    /// <summary>
    /// Slides out over 0.15 s, then restores the original position before deactivating, so a later
    /// Enter starts from the right spot.
    /// </summary>
    private IEnumerator Leave(UISprite sprite)
    {
        Vector3 pos = sprite.transform.localPosition;
        float time = Time.time;
        while ((Time.time - time) < 0.15f)
        {
            sprite.transform.localPosition = pos + (Vector3.right * 1024f) * Mathf.Sign(sprite.transform.localScale.x) * ((Time.time - time) / 0.15f);
            yield return null;
        }
        sprite.transform.localPosition = pos;
        sprite.gameObject.SetActive(false);
    }
}
