/*
 * Runs a scripted tutorial as a full-screen overlay window, stepping through the rows that
 * `_TUTORIAL_.Range` returns for one tutorial id. `CreateTutorialWnd` waits until the player, main
 * screen and a matching stage are ready, keeps a single live window in `Instance`, and hands it
 * the step list. Each step goes through `UpdateStep`, which resets input and temporary widgets,
 * sends the step's pre-messages and starts the coroutine that `SelectCoroutine` picks for the
 * step's function. Steps end through `FinishStep`, which either sends the step's post-message or
 * advances with `NextStep`, until the list runs out and the window destroys itself. While a step
 * waits for a click, four mask colliders block everything except a focal rectangle and a mark
 * highlights it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols;
using TELRELIN.NetworkTasks;
using TELRELIN.Game.TutorialSystem;
using UnityEngine;
using TELRELIN.Data;
using TELRELIN.Game;
using TELRELIN.Network.Protocols.Structure;
using Logger = TELRELIN.Logger;
using TutorialFunction = TELRELIN.Game.TutorialSystem.TutorialFunction;

public class TutorialWnd : MonoBehaviour
{
    /// <summary>
    /// Prefab templates that are duplicated for each step's mark, comment bubble, comment text and
    /// summary text; the templates themselves are never shown directly.
    /// </summary>
    public TutorialMark m_CachedMark;
    public UISprite m_CachedComment;
    public UILabel m_CachedNormalText;
    public UILabel m_CachedSummaryText;

    /// <summary>
    /// Four blockers placed around the focal rectangle by `SetColliderFocal`, so that only the
    /// highlighted area stays clickable.
    /// </summary>
    public GameObject LeftMask;
    public GameObject BottomMask;
    public GameObject RightMask;
    public GameObject TopMask;
    private BoxCollider LeftCollider;
    private BoxCollider BottomCollider;
    private BoxCollider RightCollider;
    private BoxCollider TopCollider;

    /// <summary>
    /// Per-step input handlers called by `OnHover`, `OnPress`, `OnClick` and `OnDrag`;
    /// `ResetCollider` clears them at the start of each step, and only the summary step assigns
    /// `m_ClickFunc`.
    /// </summary>
    private Action<bool> m_HoverFunc;
    private Action<bool> m_PressFunc;
    private Action m_ClickFunc;
    private Action<Vector2> m_DragFunc;

    /// <summary>
    /// `TutorialID` and `m_Tutorials` are set by `CreateTutorialWnd`. `m_Index` is the current row
    /// in `m_Tutorials`, starting from its serialized value and moved only by `NextStep`.
    /// </summary>
    public uint TutorialID;
    private List<_TUTORIAL_> m_Tutorials;
    public int m_Index;

    /// <summary>
    /// Objects created during the current step; `ClearGarbages` destroys all of them when the next
    /// step starts and when the window is destroyed.
    /// </summary>
    private readonly List<UnityEngine.Object> m_Garbages = new List<UnityEngine.Object>();
    /// <summary>
    /// The `Time.time` after which `Update` may next close stray popups, so that check runs about
    /// once per second.
    /// </summary>
    private float NextTimeToCheckScreenClear;
    /// <summary>
    /// Delimiters for coordinate parameters. A value such as "(12.5; 30)" or "12.5 30" both split
    /// into "12.5" and "30", and empty pieces are dropped.
    /// </summary>
    private static readonly char[] ParamSeparator = { ';', ' ', '(', ')', '\t', '\n', '\r' };
    /// <summary>
    /// At most one pending start wait exists at a time; a new `CreateTutorialWnd` call stops the
    /// earlier one before starting its own.
    /// </summary>
    private static Coroutine WaitEnvironmentReadyToStartCo;

    public static TutorialWnd Instance { get; private set; }

    /// <summary>
    /// True while a tutorial window exists, or while the current stage is a tutorial stage even
    /// with no window. A destroyed window compares equal to null through Unity's object equality.
    /// </summary>
    static public bool InTutorial()
    {
        return Instance != null || (StageWnd.Instance != null && _STAGE_.IsTutorialStage(StageWnd.Instance.StageID));
    }
    
    /// <summary>
    /// When a tutorial is active, shows an alert and returns true so the caller can refuse its
    /// action.
    /// </summary>
    static public bool CheckInTutorialOrAlert()
    {
        if(InTutorial())
        {
            CommonAskWnd.Alert(903, 0);
            return true;
        }
        return false;
    }

    /// <summary>
    /// 0 when no stage data is loaded, which never matches a real stage id in the comparisons
    /// below.
    /// </summary>
    private static uint CurrentStageId
    {
        get { return StageWnd.NowStageData == null ? 0 : StageWnd.NowStageData.id; }
    }

    /// <summary>
    /// In a tutorial stage, the quest info area is shown only while a main quest exists and has not
    /// ended, and chat is switched to the private channel. The five menu pages are covered inside a
    /// tutorial stage and uncovered elsewhere, so leaving the stage restores them.
    /// </summary>
    public static void LockComponentIfNeed(uint stageId)
    {
        bool inTutorial = _STAGE_.IsTutorialStage(stageId);
        if(inTutorial)
        {
            var info = FindTutorialTarget("QuestInfoArea");
            if (info != null)
            {
                var quest = PlayerParams.Instance.QuestManager.CurrentMainQuest;
                info.SetActive(quest != null && !quest.IsQuestEnd());
            }
            MainChat.SetChannel(CHAT.TYPE.PRIVATE);
        }
        string[] pagesToControl = new[] { "SkillPage", "ItemPage", "ShopPage", "SocialPage", "OtherPage" };
        // Passes true to include inactive children, so pages hidden at the moment are still
        // covered or uncovered.
        foreach (var child in MainScreenControll.g_Instance.m_MainMenu.GetComponentsInChildren<TutorialTarget>(true))
        {
            if (pagesToControl.Contains(child.Tag))
            {
                if (inTutorial)
                {
                    child.CoverTarget();
                }
                else
                {
                    child.UncoverTarget();
                }
            }
        }
    }

    /// <summary>
    /// Requires player data, the main screen, and a stage window that is ready and has its
    /// collider. The stage must also match the stage named by the tutorial's first row; a row stage
    /// of 0 accepts any stage. For example, first-row stage 12 with stage window 12 is ready, while
    /// stage window 15 keeps waiting.
    /// </summary>
    private static bool IsEnvironmentReady(uint tutorialId)
    {
        var stage = StageWnd.Instance;
        var tutorial = _TUTORIAL_.Range(tutorialId).FirstOrDefault();
        var stageToStart = tutorial == null ? 0 : tutorial.Stage;
        var selfReady = PlayerParams.Instance.SelfDataReady;
        var mainReady = MainScreenControll.g_Instance != null;
        var stageReady = stage != null && stage.Ready && stage.m_Collider;
        var stageIdMatch = stage != null && (stageToStart == 0 || stageToStart == stage.StageID);

        return selfReady && mainReady && stageReady && stageIdMatch;
    }

    /// <summary>
    /// Runs on `GameMainObject` rather than on a tutorial window, so the wait continues even when
    /// no window exists or one is destroyed.
    /// </summary>
    private static IEnumerator WaitEnvironmentReadyToStart(uint id)
    {
        yield return new WaitUntil(() => IsEnvironmentReady(id));
        CreateTutorialWnd(id);
    }

    /// <summary>
    /// If the environment isn't ready, any earlier pending start is replaced by a wait for this id,
    /// so the most recent request wins. Once it is ready, a window with another id is destroyed and
    /// replaced, while a request for the id already running is ignored. The new window is loaded
    /// under `MainPanel` at z -250 and given its rows. `Start` then runs the first step.
    /// </summary>
    public static void CreateTutorialWnd(uint id)
    {
        Logger.Instance.Debug("CreateTutorialWnd: {0}\n{1}", id, StackTraceUtility.ExtractStackTrace());
        // Wait for environment?
        if (!IsEnvironmentReady(id))
        {
            if (WaitEnvironmentReadyToStartCo != null)
            {
                GameMainObject.Instance.StopCoroutine(WaitEnvironmentReadyToStartCo);
            }
            WaitEnvironmentReadyToStartCo = GameMainObject.Instance.StartCoroutine(WaitEnvironmentReadyToStart(id));
            return;
        }

        // Clean other tutorial.
        if (Instance != null)
        {
            if (Instance.TutorialID != id)
            {
                // `Destroy` is deferred to the end of the frame, and `Instance` is reassigned
                // right below. Code that still runs in the old window in this frame, such as a
                // `ContinueTutorial` step calling `FinishStep`, keeps working until then.
                Destroy(Instance.gameObject);
            }
            else
            {
                Logger.Instance.Debug("CreateTutorialWnd: {0} cancel by same event\n{1}", id, StackTraceUtility.ExtractStackTrace());
                return;
            }
        }

        // Construct Instance
        Instance = DataLoadManager.Instance.LoadUI<TutorialWnd>("CalraRio/TutorialWnd/TutorialWnd");
        Instance.TutorialID = id;
        Instance.transform.parent = MainPanel.Instance.transform;
        Instance.transform.localPosition = new Vector3(0, 0, -250);
        Instance.m_Tutorials = _TUTORIAL_.Range(id);
        Instance.SetActive(true);
    }

    /// <summary>
    /// Grows `rect` so it contains a 7-unit margin around the point. For example, rect
    /// (0,0)-(10,10) and point (20,5) give xMax 27, while the other edges stay unchanged because
    /// they already cover 5±7 vertically only partly: yMin becomes -2 and yMax becomes 12.
    /// </summary>
    private static void RectUnion(ref Rect rect, Vector3 point)
    {
        if (rect.xMax < point.x + 7)
        {
            rect.xMax = point.x + 7;
        }
        if (rect.xMin > point.x - 7)
        {
            rect.xMin = point.x - 7;
        }
        if (rect.yMax < point.y + 7)
        {
            rect.yMax = point.y + 7;
        }
        if (rect.yMin > point.y - 7)
        {
            rect.yMin = point.y - 7;
        }
    }

    /// <summary>
    /// Caches the mask colliders. The prefab must have a `BoxCollider` on each of the four mask
    /// objects, because `SetColliderFocal` and `SetMaskColliderActive` use them without null
    /// checks.
    /// </summary>
    private void Awake()
    {
        LeftCollider = LeftMask.GetComponent<BoxCollider>();
        TopCollider = TopMask.GetComponent<BoxCollider>();
        RightCollider = RightMask.GetComponent<BoxCollider>();
        BottomCollider = BottomMask.GetComponent<BoxCollider>();
    }

    /// <summary>
    /// Runs after `CreateTutorialWnd` has assigned `m_Tutorials`. An out-of-range serialized index
    /// falls back to the first row.
    /// </summary>
    void Start()
    {
        if (this.m_Index >= this.m_Tutorials.Count)
        {
            this.m_Index = 0;
        }
        this.UpdateStep();
    }

    /// <summary>
    /// Throttled to once per second of game time, so the popups below are closed repeatedly for as
    /// long as the tutorial runs.
    /// </summary>
    void Update()
    {
        if (NextTimeToCheckScreenClear < Time.time)
        {
            NextTimeToCheckScreenClear = Time.time + 1;
            CloseOtherPopup();
        }
    }

    private void CloseOtherPopup()
    {
        if (NewsListPOP.g_Instance != null)
        {
            NewsListPOP.g_Instance.OnBtnExit();
        }
        if (ItemWndDetail.g_Instance != null)
        {
            ItemWndDetail.g_Instance.OnBtnBack();
        }
    }

    private void SetMaskColliderActive(bool act)
    {
        LeftCollider.gameObject.SetActive(act);
        BottomCollider.gameObject.SetActive(act);
        RightCollider.gameObject.SetActive(act);
        TopCollider.gameObject.SetActive(act);
    }

    /// <summary>
    /// Places the four blockers so their inner edges touch the focal rectangle centered at (x, y).
    /// For example, with x = 0, w = 100 and a left collider 2048 wide, the left center is -1074, so
    /// its right edge sits at -50. The right center is -1074 + 2048 + 100 = 1074, and with an equal
    /// width its left edge sits at 50. Top and bottom work the same way on y. The right and top
    /// placement assume the opposite collider has the same size.
    /// </summary>
    private void SetColliderFocal(float x, float y, float w, float h)
    {
        this.SetMaskColliderActive(true);
        this.LeftCollider.center = new Vector3(x - (this.LeftCollider.size.x / 2) - (w / 2), 0);
        this.BottomCollider.center = new Vector3(0, y - (this.BottomCollider.size.y / 2) - (h / 2));
        this.RightCollider.center = new Vector3(this.LeftCollider.center.x + this.LeftCollider.size.x + w, 0);
        this.TopCollider.center = new Vector3(0, this.BottomCollider.center.y + this.BottomCollider.size.y + h);
    }

    /// <summary>
    /// Returns null when the width or height is zero or negative, so no mark appears for an empty
    /// rectangle. Otherwise the duplicate is registered for cleanup and placed over the rectangle;
    /// `mask` is passed through to the mark.
    /// </summary>
    private TutorialMark CreateMark(float x, float y, float w, float h, bool mask)
    {
        if (w > 0 && h > 0)
        {
            var mark = m_CachedMark.Duplicate(false);
            m_Garbages.Add(mark.gameObject);
            mark.SetMarkPosition(gameObject, x, y, w, h, mask);
            return mark;
        }
        return null;
    }

    /// <summary>
    /// Null or empty text yields no bubble. The label is centered horizontally with its bottom 8
    /// units below y. The bubble sprite is scaled from the label's size: width is scale.x ×
    /// relativeSize.x + 180, and height is (scale.y + 1) × relativeSize.y. For example, scale
    /// (24,24) and relativeSize (10,2) give a 420 × 50 bubble. Both objects go into `m_Garbages`;
    /// only the sprite is returned.
    /// </summary>
    private UISprite CreateComment(float x, float y, string p)
    {
        if (string.IsNullOrEmpty(p))
        {
            return null;
        }

        var textLabel = m_CachedNormalText.Duplicate(false);
        textLabel.text = p;
        textLabel.transform.parent = transform;
        textLabel.pivot = UIWidget.Pivot.Bottom;
        textLabel.transform.localPosition = new Vector3(0, y - 8, -10);
        m_Garbages.Add(textLabel.gameObject);

        var localScale = textLabel.transform.localScale;
        var relativeSize = textLabel.relativeSize;

        var comment = m_CachedComment.Duplicate(false);
        comment.transform.parent = transform;
        comment.transform.localPosition = new Vector3(x, y, -1);
        comment.transform.localScale = new Vector3(localScale.x * relativeSize.x + 180, (localScale.y + 1) * relativeSize.y, 1);
        m_Garbages.Add(comment.gameObject);

        return comment;
    }

    /// <summary>
    /// Restores the window's own collider to a 2048 × 2048 box at the origin, so by default it
    /// catches all input, and drops the previous step's handlers. This requires the window's
    /// collider to be a `BoxCollider`.
    /// </summary>
    private void ResetCollider()
    {
        BoxCollider collider = this.GetComponent<Collider>() as BoxCollider;
        collider.center = Vector3.zero;
        collider.size = new Vector3(2048, 2048);
        this.GetComponent<Collider>().enabled = true;
        m_HoverFunc = null;
        m_PressFunc = null;
        m_ClickFunc = null;
        m_DragFunc = null;
    }

    /// <summary>
    /// The two-argument form also toggles the main and stage camera objects; the one-argument form
    /// only switches the UI cameras' input on or off. Both do nothing when there is no `Cameras`
    /// instance.
    /// </summary>
    private void SetCamera(bool _active, bool enable)
    {
        if (Cameras.Instance == null)
        {
            return;
        }
        Cameras.Instance.CameraMain.SetActive(_active);
        Cameras.Instance.CameraStage.SetActive(_active);
        this.SetCamera(enable);
    }

    private void SetCamera(bool enable)
    {
        if (Cameras.Instance == null)
        {
            return;
        }
        Cameras.Instance.UICameraMain.enabled = enable;
        Cameras.Instance.UICameraStage.enabled = enable;
    }

    private void ClearGarbages()
    {
        m_Garbages.ForEach(o => Destroy(o));
        m_Garbages.Clear();
    }

    /// <summary>
    /// Removes leftover step widgets and turns every camera back on, so the game is usable again
    /// however the tutorial ended.
    /// </summary>
    private void OnDestroy()
    {
        ClearGarbages();
        this.SetCamera(true, true);
        Resources.UnloadUnusedAssets();
        Logger.Instance.Notice("Tutorial#" + this.TutorialID + " Destroy");
    }

    /// <summary>
    /// NGUI event messages reach this window through its own collider and are forwarded to the
    /// current step's handler, if one is set.
    /// </summary>
    private void OnHover(bool isOver)
    {
        if (this.m_HoverFunc != null)
        {
            this.m_HoverFunc(isOver);
        }
    }

    private void OnPress(bool isPressed)
    {
        if (this.m_PressFunc != null)
        {
            this.m_PressFunc(isPressed);
        }
    }

    private void OnClick()
    {
        if (this.m_ClickFunc != null)
        {
            this.m_ClickFunc();
        }
    }

    private void OnDrag(Vector2 delta)
    {
        if (this.m_DragFunc != null)
        {
            this.m_DragFunc(delta);
        }
    }

    /// <summary>
    /// Order matters: input and widgets from the previous step are cleared before the new step
    /// builds its own. The `Triggered` flags of all targets under `MainPanel`, including inactive
    /// ones, are reset so an earlier click can't complete this step. A step bound to another stage
    /// than the loaded one ends the whole tutorial.
    /// </summary>
    private void UpdateStep()
    {
        ResetCollider();
        ClearGarbages();

        var tutorialData = this.m_Tutorials[this.m_Index];
        if (tutorialData == null)
        {
            Logger.Instance.Error("Get tutorial sett fail: ID={0}, Index={1}, Flag={2}",
                this.TutorialID, this.m_Index, (uint)PlayerParams.Instance.CharacterFlag);
            return;
        }

        var tutorialTargetLog = new System.Text.StringBuilder("Reset TutorialTarget Triggered:");
        MainPanel.Instance.GetComponentsInChildren<TutorialTarget>(true).Aggregate(tutorialTargetLog, (log, curr) =>
        {
            curr.Triggered = false;
            return log.AppendLine(NGUITools.GetHierarchy(curr.gameObject));
        });

        var stage = StageWnd.Instance;
        if (stage != null && stage.m_StageData != null && !tutorialData.MatchTargetStage(stage.m_StageData.id))
        {
            Destroy(gameObject);
            return;
        }

        // Each pre-message is a method name delivered with `SendMessage` to this GameObject's
        // components before the step's coroutine starts.
        foreach (var message in tutorialData.pPreMsg)
        {
            SendMessage(message);
        }

        var co = this.SelectCoroutine(tutorialData);
        if (co != null)
        {
            this.StartCoroutine(co);
        }
        else
        {
            Logger.Instance.Warning("UpdateStep m_Index: " + this.m_Index + ", coroutine = null");
        }
    }

    /// <summary>
    /// Passes a fresh object as the message argument, because `FinishStep(object)` always forwards
    /// one with the post-message.
    /// </summary>
    private void FinishStep()
    {
        FinishStep(new object());
    }

    /// <summary>
    /// A non-empty post-message is sent instead of advancing, so the method it names decides what
    /// happens next; only an empty post-message moves straight to `NextStep`.
    /// </summary>
    private void FinishStep(object param)
    {
        if (this.m_Tutorials[this.m_Index].pPostMsg != string.Empty)
        {
            this.SendMessage(this.m_Tutorials[this.m_Index].pPostMsg, param);
        }
        else
        {
            this.NextStep();
        }
    }

    /// <summary>
    /// Increments before comparing, so finishing the last row destroys the window instead of
    /// running a further step.
    /// </summary>
    private void NextStep()
    {
        if (++this.m_Index < this.m_Tutorials.Count)
        {
            this.UpdateStep();
        }
        else
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Destroys this window and the currently open base window. It can be reached by name through
    /// the step messages sent with `SendMessage`.
    /// </summary>
    private void TutorialEnd()
    {
        Destroy(gameObject);
        BaseWnd.DestroyNowWnd();
    }

    /// <summary>
    /// Maps the row's function to its step coroutine. The click-on-object variants share
    /// `UpdateStepAssignClickGameObject` and differ only in the finder, which parses the first
    /// parameter as a tag, id or index. An unknown function destroys the window and returns null,
    /// which `UpdateStep` logs.
    /// </summary>
    private IEnumerator SelectCoroutine(_TUTORIAL_ tutorialData)
    {
        Logger.Instance.Debug("Select tutorial coroutine for function: {0}", tutorialData.Function); 
        switch (tutorialData.Function)
        {
            case TutorialFunction.PlayerVoice:
                return this.UpdateStepPlayerVoice(tutorialData);
            case TutorialFunction.ModifyFlag:
                return this.UpdateStepModifyFlag(tutorialData);
            case TutorialFunction.ContinueTutorial:
                return this.UpdateStepContinueTutorial(tutorialData);
            case TutorialFunction.ControlAutoBattle:
                return this.UpdateStepControlAutoBattle(tutorialData);
            case TutorialFunction.CompleteDialog:
                return this.UpdateStepCompleteDialog(tutorialData);
            case TutorialFunction.WaitStage:
                return this.UpdateStepWaitStage(tutorialData);
            case TutorialFunction.Summary:
                return this.UpdateStepSummary(tutorialData);
            case TutorialFunction.Delay:
                return this.UpdateStepDelay(tutorialData);
            case TutorialFunction.SendRequestMove:
                return this.UpdateStepSendRequestMove(tutorialData);
            case TutorialFunction.WaitMobility:
                return this.UpdateStepWaitMobility(tutorialData);
            case TutorialFunction.AssignClickStageArea:
                return this.UpdateStepAssignClickStageArea(tutorialData);
            case TutorialFunction.AssignClickTalkable:
                return this.UpdateStepAssignClickGameObject(tutorialData, t => FindStageTalkable(byte.Parse(t.pParams[0])));
            case TutorialFunction.AssignClickMonster:
                return this.UpdateStepAssignClickMonster(tutorialData);
            case TutorialFunction.AssignKillMonster:
                return this.UpdateStepAssignKillMonster(tutorialData);
            case TutorialFunction.AssignClearMonster:
                return this.UpdateStepAssignClearMonster(tutorialData);
            case TutorialFunction.AssignClickTargetComponent:
                return this.UpdateStepAssignClickTargetComponent(tutorialData);
            case TutorialFunction.AssignClickQuestBoardItem:
                return this.UpdateStepAssignClickGameObject(tutorialData, t => FindQuestPanel(uint.Parse(t.pParams[0])));
            case TutorialFunction.AssignClickChangeEquip:
                return this.UpdateStepAssignClickGameObject(tutorialData, t => FindEquipChangeObj(uint.Parse(t.pParams[0])));
            case TutorialFunction.AssignClickChangeJob:
                return this.UpdateStepAssignClickGameObject(tutorialData, t => FindJobPanelRow(uint.Parse(t.pParams[0])));
            case TutorialFunction.AssignClickHotkey:
                return this.UpdateStepAssignClickGameObject(tutorialData, t => FindHotkey(uint.Parse(t.pParams[0])));
            case TutorialFunction.AssignClickAlertButton:
                return this.UpdateStepAssignClickGameObject(tutorialData, t => FindAlertButton(int.Parse(t.pParams[0])));
            case TutorialFunction.InactiveTargetComponent:
                return this.UpdateStepInactiveTargetComponent(tutorialData);
            case TutorialFunction.ActiveTargetComponent:
                return this.UpdateStepActiveTargetComponent(tutorialData);
            default:
                Logger.Instance.Warning("Unknow tutorial function: " + tutorialData.Function);
                Destroy(gameObject);
                return null;
        }
    }

    /// <summary>
    /// Among monsters with the given data id whose collider is enabled, returns the one nearest the
    /// player, or null. Requires both the stage window and the player object to exist.
    /// </summary>
    private static GameObject FindStageMonster(uint monsterID)
    {
        var stage = StageWnd.Instance;
        var monster = stage.GetComponentsInChildren<StageMonster>().Where(m => m.m_MonsterData.id == monsterID && m.GetComponent<Collider>().enabled).OrderBy(m => Vector3.Distance(StageSelf.g_Instance.transform.localPosition, m.transform.localPosition)).Select(p => p.gameObject).FirstOrDefault();
        return monster;
    }

    private static GameObject FindStageTalkable(byte tag)
    {
        var stage = StageWnd.Instance;
        var talkable = stage.GetComponentsInChildren<StageTalkable>().Where(t => t.Tag == tag).OrderBy(m => Vector3.Distance(StageSelf.g_Instance.transform.localPosition, m.transform.localPosition)).Select(p => p.gameObject).FirstOrDefault();
        return talkable;
    }
    
    /// <summary>
    /// Searches all targets under `MainPanel`, including inactive ones, and returns the one with
    /// the tag that is nearest the world origin, or null.
    /// </summary>
    public static TutorialTarget FindTutorialTarget(string tag)
    {
        var target = MainPanel.Instance.GetComponentsInChildren<TutorialTarget>(true).Where(tt => tt != null).Where(tt => tt.Tag == tag).OrderBy(m => Vector3.Distance(Vector3.zero, m.transform.position)).FirstOrDefault();
        return target;
    }

    /// <summary>
    /// Each of these finders returns the first enabled `BoxCollider` object inside the matching row
    /// or slot, or null while the owning window is closed, so the shared click step keeps polling
    /// until the element appears.
    /// </summary>
    private static GameObject FindQuestPanel(uint id)
    {
        var questList = QuestList.g_Instance;
        if (!questList)
        {
            return null;
        }
        var panels = questList.GetComponentsInChildren<QuestPanel>();
        if (panels == null)
        {
            return null;
        }
        var panel = panels.Where(p => p.QuestData != null && p.QuestData.id == id).SelectMany(p => p.GetComponentsInChildren<BoxCollider>()).Where(c => c.enabled).Select(p => p.gameObject).FirstOrDefault();
        return panel;
    }
    private static GameObject FindEquipChangeObj(uint id)
    {
        var equipWindow = EquipChangeWnd.g_Instance;
        if (!equipWindow)
        {
            return null;
        }
        var panel = equipWindow.GetComponentsInChildren<EquipChangeObj>().Where(p => p.m_DBItem != null && p.m_DBItem.ItemID == id).Select(o => NGUITools.FindInParents<NodeItemPanel>(o.gameObject)).Where(p => p != null).SelectMany(p => p.GetComponentsInChildren<BoxCollider>()).Where(c => c.enabled).Select(p => p.gameObject).FirstOrDefault();
        return panel;
    }
    private static GameObject FindJobPanelRow(uint id)
    {
        var attrib = AttribWnd.g_Instance;
        if (!attrib)
        {
            return null;
        }
        if (!attrib.JobPicker)
        {
            return null;
        }
        if (!attrib.JobPicker.m_JobGrid)
        {
            return null;
        }
        var panel = attrib.JobPicker.m_JobGrid.GetComponentsInChildren<NodeJobPanelOneRow>().Where(p => p && p.m_JobDataDB != null && p.m_JobDataDB.uType == id).SelectMany(p => p.GetComponentsInChildren<BoxCollider>()).Where(c => c && c.enabled).Select(p => p.gameObject).FirstOrDefault();
        return panel;
    }
    private static GameObject FindHotkey(uint index)
    {
        var stageMenu = StageMenu.Instance;
        if (!stageMenu)
        {
            return null;
        }
        var hotkey = stageMenu.GetComponentsInChildren<NodeHotkeyPanel>().SelectMany(p => p.GetComponentsInChildren<NodeEqpSlot>()).Where(s => s.Group == NodeEqpSlot.SLOT_GROUP.HOTKEY).Where(s => s.Index == index).Select(s => s.GetComponentInChildren<BoxCollider>()).Where(c => c.enabled).Select(c => c.gameObject).FirstOrDefault();
        return hotkey;
    }
    /// <summary>
    /// Index -1 selects the ask window's black backdrop; any other index selects that button, or
    /// null when the index is out of range.
    /// </summary>
    private static GameObject FindAlertButton(int index)
    {
        var main = MainScreenControll.g_Instance;
        var ask = main.GetComponentsInChildren<CommonAskWnd>().FirstOrDefault();
        if (ask == null)
        {
            return null;
        }
        if (index == -1)
        {
            return ask.m_BlackMark.gameObject;
        }
        var button = ask.m_Buttons.ElementAtOrDefault(index);
        return button;
    }

    /// <summary>
    /// Posts a request that adds the parsed flag. A parse failure is only logged, and the step
    /// finishes either way.
    /// </summary>
    private IEnumerator UpdateStepModifyFlag(_TUTORIAL_ tutorialData)
    {
        yield return new WaitForFixedUpdate();

        uint flag;
        if (uint.TryParse(tutorialData.pParams[0], out flag))
        {
            NetworkTask.PostPacket(new C2M_ModifyCharacterFlag
            {
                add = uint.Parse(tutorialData.pParams[0])
            });
        }
        else
        {
            Logger.Instance.Error("Parse modify flag args fail: Tutorial#{0}[{1}], ",
                TutorialID, m_Index);
        }
        FinishStep();
    }

    /// <summary>
    /// Waits for the voice clip to finish playing before the step ends; an empty path is logged and
    /// skipped.
    /// </summary>
    private IEnumerator UpdateStepPlayerVoice(_TUTORIAL_ tutorialData)
    {
        yield return new WaitForFixedUpdate();

        var path = tutorialData.pParams[0];
        if (!string.IsNullOrEmpty(path))
        {
            yield return VoiceManager.MainObject.PlayTutorial(path);
        }
        else
        {
            Logger.Instance.Error("Player voice path args empty: Tutorial#{0}[{1}], ",
                TutorialID, m_Index);
        }
        FinishStep();
    }

    /// <summary>
    /// Starts another tutorial and then finishes this step. When the new id differs and the
    /// environment is ready, the new window replaces this one as `Instance` and this one is queued
    /// for destruction.
    /// </summary>
    private IEnumerator UpdateStepContinueTutorial(_TUTORIAL_ tutorialData)
    {
        yield return new WaitForFixedUpdate();
        uint id;
        if (uint.TryParse(tutorialData.pParams[0], out id))
        {
            CreateTutorialWnd(id);
        }
        else
        {
            Logger.Instance.Error("Parse tutorial id args fail: Tutorial#{0}[{1}], ",
                TutorialID, m_Index);
        }
        FinishStep();
    }

    /// <summary>
    /// A missing or unparsable parameter leaves the state at 0, which turns auto battle off; any
    /// non-zero number turns it on.
    /// </summary>
    private IEnumerator UpdateStepControlAutoBattle(_TUTORIAL_ tutorialData)
    {
        var param = tutorialData.pParams.FirstOrDefault();
        int state;
        int.TryParse(param, out state);
        if (StageMenu.Instance != null)
        {
            StageMenu.Instance.AutoBattle = (state != 0);
        }
        yield return new WaitForFixedUpdate();
        FinishStep();
    }

    /// <summary>
    /// Without a stage window the coroutine ends without calling `FinishStep`, so the tutorial
    /// stays on this step. The first parameter is a timeout in milliseconds: 3000 waits up to 3 s
    /// for a dialog, while a missing or unparsable value means no timeout. Once a dialog appears,
    /// its skip button is hidden and the lower dialog area (center 0,-410, 720 × 460) is
    /// highlighted without the darkening mask. The step ends when the dialog closes or shows an
    /// option button that targets the dialog.
    /// </summary>
    private IEnumerator UpdateStepCompleteDialog(_TUTORIAL_ tutorialData)
    {
        if(!StageWnd.Instance)
        {
            yield break;
        }

        float timeoutSeconds;
        if (float.TryParse(tutorialData.pParams.ElementAtOrDefault(0), out timeoutSeconds))
        {
            timeoutSeconds /= 1000f;
        }
        float startTime = Time.time;
        while (DialogWnd.g_Instance == null)
        {
            if(timeoutSeconds > 0 && Time.time - startTime > timeoutSeconds)
            {
                Logger.Instance.Notice("Wait dialog timeout");
                FinishStep();
                yield break;
            }
            yield return new WaitForFixedUpdate();
        }

        DialogWnd.g_Instance.SkipButton.SetActive(false);

        Func<DialogWnd, bool> hasOption = dialog => dialog.GetComponentsInChildren<UIButtonMessage>(false)
            .Any(uim => uim.target == dialog.gameObject && uim.functionName == "Option");

        Rect rect = new Rect(-360, -640, 720, 460);
        this.SetCamera(true);
        this.SetColliderFocal(rect.center.x, rect.center.y, rect.width, rect.height);
        this.GetComponent<Collider>().enabled = false;
        TutorialMark mark = this.CreateMark(rect.center.x, rect.center.y, rect.width, rect.height, false);
        UISprite comment = this.CreateComment(0, 450, tutorialData.pParams[2]);
        yield return new WaitWhile(() =>
        {
            var dialog = DialogWnd.g_Instance;
            return dialog != null && !hasOption(dialog);
        });
        this.GetComponent<Collider>().enabled = true;
        Destroy(comment);
        Destroy(mark);
        FinishStep();
    }

    /// <summary>
    /// With a stage id of 0 or an unparsable one, only a stage window is required; otherwise the
    /// step waits until the loaded stage has that id. The blockers and UI input are switched off
    /// during the wait.
    /// </summary>
    private IEnumerator UpdateStepWaitStage(_TUTORIAL_ tutorialData)
    {
        uint targetStageID;
        uint.TryParse(tutorialData.pParams[0], out targetStageID);
        this.SetCamera(false);
        this.SetMaskColliderActive(false);
        yield return new WaitWhile(() => StageWnd.Instance == null || ((targetStageID > 0) && !(CurrentStageId == targetStageID)));
        FinishStep();
    }

    /// <summary>
    /// The first parameter is an optional background prefab path, and the third is the text. The
    /// text is split on the literal "[FFFFFF][-]" marker into segments shown one at a time. With
    /// one segment or none, the text is shown at once and a click finishes the step.
    /// </summary>
    private IEnumerator UpdateStepSummary(_TUTORIAL_ tutorialData)
    {
        this.SetCamera(true, true);
        if (tutorialData.pParams[0] != string.Empty)
        {
            var backObject = DataLoadManager.Instance.LoadGameObject(tutorialData.pParams[0]);
            backObject.InitializeTransform(this.gameObject);
            this.m_Garbages.Add(backObject);
        }

        var label = m_CachedSummaryText.Duplicate(false);
        label.InitializeTransform(this);
        m_Garbages.Add(label.gameObject);

        var labelRed = m_CachedSummaryText.Duplicate(false);
        labelRed.InitializeTransform(this);
        m_Garbages.Add(labelRed.gameObject);

        string[] summaries = tutorialData.pParams[2].Split(new[] { "[FFFFFF][-]" }, System.StringSplitOptions.RemoveEmptyEntries);
        if (summaries.Length <= 1)
        {
            label.text = summaries.Length > 0 ? summaries[0] : string.Empty;
            labelRed.text = string.Empty;
            m_ClickFunc = this.FinishStep;
        }
        else
        {
            m_ClickFunc = this.FinishStep;
            // For segment i, `label` holds segments 0..i-1 and `labelRed` holds segment i. Each
            // label is padded with only the newlines of the segments it does not show, so both
            // keep the same line layout and overlay exactly. For example, segments "A\n", "B\n"
            // and "C": at i = 1, `label` is "A\n\n\n" and `labelRed` is "\nB\n\n".
            for (int currentSummary = 0; currentSummary < summaries.Length; currentSummary++)
            {
                label.text = string.Empty;
                labelRed.text = string.Empty;

                for (int lastSummary = 0; lastSummary < currentSummary; lastSummary++)
                {
                    label.text += summaries[lastSummary];
                    foreach (var c in summaries[lastSummary])
                    {
                        if (c == '\n')
                        {
                            labelRed.text += c;
                        }
                    }
                }

                labelRed.text += summaries[currentSummary];
                foreach (var c in summaries[currentSummary])
                {
                    if (c == '\n')
                    {
                        label.text += c;
                    }
                }

                for (int futureSummary = currentSummary + 1; futureSummary < summaries.Length; futureSummary++)
                {
                    foreach (var c in summaries[futureSummary])
                    {
                        if (c == '\n')
                        {
                            label.text += c;
                            labelRed.text += c;
                        }
                    }
                }

                // Fades the new segment in over 0.3 s of real time. A click during the fade sets
                // `now` to `float.MinValue`, which ends the loop at once, and the alpha is then
                // set to 1.
                float now = Time.realtimeSinceStartup;
                this.m_ClickFunc = delegate()
                {
                    now = float.MinValue;
                };

                while (Time.realtimeSinceStartup < now + 0.3f)
                {
                    labelRed.alpha = (Time.realtimeSinceStartup - now) / 0.3f;
                    yield return null;
                }
                labelRed.alpha = 1;

                // After the last segment, the next click finishes the step; before that, each
                // click reveals the following segment.
                if (currentSummary >= summaries.Length - 1)
                {
                    m_ClickFunc = this.FinishStep;
                    yield break;
                }

                var next = false;
                m_ClickFunc = () =>
                {
                    next = true;
                };
                yield return new WaitUntil(() => next);
            }
        }
    }

    /// <summary>
    /// The parameter is whole milliseconds, so "1500" waits 1.5 s. A non-integer value throws from
    /// `int.Parse`.
    /// </summary>
    private IEnumerator UpdateStepDelay(_TUTORIAL_ tutorialData)
    {
        this.SetCamera(false);
        this.SetMaskColliderActive(false);
        float delay = int.Parse(tutorialData.pParams[0]) / 1000f;

        yield return new WaitForSeconds(delay);

        FinishStep();
    }

    /// <summary>
    /// The first parameter gives the x and z of the target, for example "(12.5; 30)". The request
    /// is sent at the end of a frame, and the step finishes 0.1 s later with input blockers off.
    /// </summary>
    private IEnumerator UpdateStepSendRequestMove(_TUTORIAL_ tutorialData)
    {
        string[] split = tutorialData.pParams[0].Split(ParamSeparator, StringSplitOptions.RemoveEmptyEntries);
        var x = float.Parse(split[0]);
        var z = float.Parse(split[1]);
        this.SetCamera(false);
        this.SetMaskColliderActive(false);
        yield return new WaitForEndOfFrame();
        NetworkTask.SendRequestMoveToTouch(new Vector(x, z));
        yield return new WaitForSeconds(0.1f);
        FinishStep();
    }

    /// <summary>
    /// First waits up to 6 s for a `StageMobility` component to appear on the player. On timeout
    /// the window is destroyed and an ask window offers a return to the title. Otherwise the step
    /// waits until the component is gone again before finishing.
    /// </summary>
    private IEnumerator UpdateStepWaitMobility(_TUTORIAL_ tutorialData)
    {
        this.SetCamera(false);
        this.SetMaskColliderActive(false);
        float startWait = Time.time;
        while (StageSelf.g_Instance.GetComponent<StageMobility>() == null)
        {
            yield return new WaitForFixedUpdate();
            if (Time.time - startWait > 6)
            {
                Destroy(gameObject);

                Logger.Instance.Error("Wait mobility attach timeout");

                CommonAskWnd.CreateCommonAskWnd(
                    String.Empty, _STRING_.GetString(225),
                    delegate { GameMainObject.Instance.ResetToTitle(); return true; },
                    delegate { return false; }
                    );
                yield break;
            }
        }
        while (StageSelf.g_Instance != null && StageSelf.g_Instance.GetComponent<StageMobility>() != null)
        {
            yield return new WaitForFixedUpdate();
        }
        FinishStep();
    }

    /// <summary>
    /// Set by the stage collider's press callback; it becomes true on press down and false on
    /// release.
    /// </summary>
    private bool OnAssignClickStageState;
    /// <summary>
    /// The first parameter is "x z w h", with (x, z) as the center: "0 100 200 80" gives a rect
    /// from (-100, 60) with center (0, 100). The handler is subscribed only while waiting and
    /// removed right after the press, followed by a 0.1 s pause before the step ends.
    /// </summary>
    private IEnumerator UpdateStepAssignClickStageArea(_TUTORIAL_ tutorialData)
    {
        string[] split = tutorialData.pParams[0].Split(ParamSeparator, StringSplitOptions.RemoveEmptyEntries);
        string commentText = tutorialData.pParams[2];

        var x = float.Parse(split[0]);
        var z = float.Parse(split[1]);
        var w = float.Parse(split[2]);
        var h = float.Parse(split[3]);

        Rect rect = new Rect(x - w / 2f, z - h / 2f, w, h);
        this.SetCamera(true);
        this.SetColliderFocal(rect.center.x, rect.center.y, rect.width, rect.height);
        this.GetComponent<Collider>().enabled = false;
        TutorialMark mark = this.CreateMark(rect.center.x, rect.center.y, rect.width, rect.height, true);
        UISprite comment = this.CreateComment(0, 450, commentText);

        OnAssignClickStageState = false;
        var listener = UIEventListener.Get(StageWnd.Instance.m_Collider.gameObject);
        listener.onPress += OnAssignClickStageAreaPress;
        yield return new WaitUntil(() => OnAssignClickStageState);
        listener.onPress -= OnAssignClickStageAreaPress;

        yield return new WaitForSeconds(0.1f);

        this.GetComponent<Collider>().enabled = true;
        Destroy(comment);
        Destroy(mark);
        FinishStep();
    }

    private void OnAssignClickStageAreaPress(GameObject go, bool state)
    {
        OnAssignClickStageState = state;
    }

    /// <summary>
    /// If no clickable monster with the id exists, the step is skipped. Otherwise a
    /// `TutorialTarget` is added to the nearest one, and the focus and mark follow it every fixed
    /// update until it is triggered or destroyed.
    /// </summary>
    private IEnumerator UpdateStepAssignClickMonster(_TUTORIAL_ tutorialData)
    {
        var id = uint.Parse(tutorialData.pParams[0]);

        GameObject mon = FindStageMonster(id);

        if (mon == null)
        {
            this.FinishStep();
            yield break;
        }

        Rect rect = new Rect();
        TutorialTarget.GetColliderInMainCameraRange(mon, ref rect);

        var target = mon.AddComponent<TutorialTarget>();
        target.Triggered = false;
        this.SetCamera(true);
        this.SetColliderFocal(rect.center.x, rect.center.y, rect.width, rect.height);
        this.GetComponent<Collider>().enabled = false;
        TutorialMark mark = this.CreateMark(rect.center.x, rect.center.y, rect.width, rect.height, true);
        var commentWidget = this.CreateComment(0, 450, tutorialData.pParams[2]);
        while (!target.Triggered && mon)
        {
            TutorialTarget.GetColliderInMainCameraRange(mon, ref rect);
            this.SetColliderFocal(rect.center.x, rect.center.y, rect.width, rect.height);
            if (mark)
            {
                mark.SetMarkPosition(gameObject, rect.center.x, rect.center.y, rect.width, rect.height, true);
            }
            yield return new WaitForFixedUpdate();
        }
        this.GetComponent<Collider>().enabled = true;
        Destroy(commentWidget);
        Destroy(mark);
        this.FinishStep();
    }

    /// <summary>
    /// Remembers the unique id of the nearest matching monster. The loop ends when no matching
    /// monster remains or when the nearest one is a different instance, for example after the
    /// tracked one has died.
    /// </summary>
    private IEnumerator UpdateStepAssignKillMonster(_TUTORIAL_ tutorialData)
    {
        var id = uint.Parse(tutorialData.pParams[0]);

        GameObject mon = FindStageMonster(id);

        if (mon == null)
        {
            this.FinishStep();
            yield break;
        }

        var monsterUniqueID = mon.GetComponent<StageMonster>().id;

        Rect rect = new Rect();
        TutorialTarget.GetColliderInMainCameraRange(mon, ref rect);
        this.SetCamera(true);
        this.SetColliderFocal(rect.center.x, rect.center.y, rect.width, rect.height);
        this.GetComponent<Collider>().enabled = false;
        TutorialMark mark = this.CreateMark(rect.center.x, rect.center.y, rect.width, rect.height, true);
        UISprite comment = this.CreateComment(0, 450, tutorialData.pParams[2]);
        while ((mon = FindStageMonster(id)) && mon.GetComponent<StageMonster>().id == monsterUniqueID)
        {
            if (mon)
            {
                TutorialTarget.GetColliderInMainCameraRange(mon, ref rect);
                this.SetColliderFocal(rect.center.x, rect.center.y, rect.width, rect.height);
                if (mark)
                {
                    mark.transform.localPosition = new Vector3(rect.center.x, rect.center.y, 0);
                }
            }
            yield return new WaitForFixedUpdate();
        }

        this.GetComponent<Collider>().enabled = true;
        Destroy(comment);
        Destroy(mark);
        this.FinishStep();
    }

    /// <summary>
    /// Unlike the kill step, this step waits until no monster with the data id and an enabled
    /// collider remains, following whichever one is nearest.
    /// </summary>
    private IEnumerator UpdateStepAssignClearMonster(_TUTORIAL_ tutorialData)
    {
        var id = uint.Parse(tutorialData.pParams[0]);

        GameObject mon = FindStageMonster(id);

        if (mon == null)
        {
            this.FinishStep();
            yield break;
        }

        Rect rect = new Rect();
        TutorialTarget.GetColliderInMainCameraRange(mon, ref rect);
        this.SetCamera(true);
        this.SetColliderFocal(rect.center.x, rect.center.y, rect.width, rect.height);
        this.GetComponent<Collider>().enabled = false;
        TutorialMark mark = this.CreateMark(rect.center.x, rect.center.y, rect.width, rect.height, true);
        UISprite comment = this.CreateComment(0, 450, tutorialData.pParams[2]);
        while ((mon = FindStageMonster(id)))
        {
            if (mon)
            {
                TutorialTarget.GetColliderInMainCameraRange(mon, ref rect);
                this.SetColliderFocal(rect.center.x, rect.center.y, rect.width, rect.height);
                if (mark)
                {
                    mark.transform.localPosition = new Vector3(rect.center.x, rect.center.y, 0);
                }
            }
            yield return new WaitForFixedUpdate();
        }

        this.GetComponent<Collider>().enabled = true;
        Destroy(comment);
        Destroy(mark);
        this.FinishStep();
    }

    /// <summary>
    /// The first parameter is the target tag, the second an optional fixed rect and the third the
    /// comment. Here "x z w h" names the top-right corner: "100 50 40 20" gives a rect from (60,
    /// 30) with center (80, 40). A rect with fewer than four values is logged and ignored.
    /// </summary>
    private IEnumerator UpdateStepAssignClickTargetComponent(_TUTORIAL_ tutorialData)
    {
        string hook = tutorialData.pParams[0];
        string modify = tutorialData.pParams[1];
        Rect modifyRect = new Rect();
        bool useModify = false;
        if(!string.IsNullOrEmpty(modify))
        {
            string[] split = modify.Split(ParamSeparator, StringSplitOptions.RemoveEmptyEntries);
            if(split.Length >= 4)
            {
                var x = float.Parse(split[0]);
                var z = float.Parse(split[1]);
                var w = float.Parse(split[2]);
                var h = float.Parse(split[3]);
                modifyRect = new Rect(x - w, z - h, w, h);
                useModify = true;
            }
            else
            {
                Logger.Instance.Warning("Modify rect not empty but format fail: {0}", new { modify, split.Length, Data = string.Join(",", split) });
            }
        }

        // Polls every fixed update until a target with the tag exists, so the step waits for a
        // menu or page to open.
        TutorialTarget target;
        do
        {
            yield return new WaitForFixedUpdate();
            target = FindTutorialTarget(hook);
        }
        while (target == null);

        Rect rect;
        if(useModify)
        {
            rect = modifyRect;
        }
        else
        {
            rect = new Rect();
            TutorialTarget.GetColliderInMainCameraRange(target.gameObject, ref rect);
        }
        this.SetCamera(true);
        this.SetColliderFocal(rect.center.x, rect.center.y, rect.width, rect.height);
        this.GetComponent<Collider>().enabled = false;
        TutorialMark mark = this.CreateMark(rect.center.x, rect.center.y, rect.width, rect.height, true);
        UISprite comment = this.CreateComment(0, 450, tutorialData.pParams[2]);
        // The step ends when the target is triggered, disappears, or the stage no longer matches
        // this row's target stage; each pass re-finds the target and refreshes the focus.
        while (target && (!target.Triggered && tutorialData.MatchTargetStage(CurrentStageId)))
        {
            target = FindTutorialTarget(hook);
            if (target)
            {
                if (useModify)
                {
                    rect = modifyRect;
                }
                else
                {
                    rect = new Rect();
                    TutorialTarget.GetColliderInMainCameraRange(target.gameObject, ref rect);
                }
                this.SetColliderFocal(rect.center.x, rect.center.y, rect.width, rect.height);
                if (mark)
                {
                    mark.SetMarkPosition(this.gameObject, rect.center.x, rect.center.y, rect.width, rect.height, true);
                }
            }
            yield return new WaitForFixedUpdate();
        }

        this.GetComponent<Collider>().enabled = true;
        Destroy(comment);
        Destroy(mark);
        yield return new WaitForFixedUpdate();
        FinishStep();
    }

    /// <summary>
    /// Polls the finder until it returns an object, then reuses or adds a `TutorialTarget` on it
    /// and clears its trigger. The focus and mark follow the object until it is triggered or
    /// destroyed. The window collider is null-checked, unlike in the other click steps.
    /// </summary>
    private IEnumerator UpdateStepAssignClickGameObject(_TUTORIAL_ tutorialData, Func<_TUTORIAL_, GameObject> objectFinder)
    {
        GameObject obj;
        do
        {
            yield return new WaitForFixedUpdate();
            obj = objectFinder(tutorialData);
        }
        while (obj == null);
        
        Rect rect = new Rect();
        TutorialTarget.GetColliderInMainCameraRange(obj, ref rect);

        var target = obj.GetOrAddComponent<TutorialTarget>();
        target.Triggered = false;
        this.SetCamera(true);
        this.SetColliderFocal(rect.center.x, rect.center.y, rect.width, rect.height);
        var collider = this.GetComponent<Collider>();
        if(collider)
        {
            collider.enabled = false;
        }
        TutorialMark mark = this.CreateMark(rect.center.x, rect.center.y, rect.width, rect.height, true);
        var commentWidget = this.CreateComment(0, 450, tutorialData.pParams[2]);
        while (!target.Triggered && obj)
        {
            TutorialTarget.GetColliderInMainCameraRange(obj, ref rect);
            this.SetColliderFocal(rect.center.x, rect.center.y, rect.width, rect.height);
            if (mark)
            {
                mark.SetMarkPosition(gameObject, rect.center.x, rect.center.y, rect.width, rect.height, true);
            }
            yield return new WaitForFixedUpdate();
        }

        if(collider)
        {
            collider.enabled = true;
        }
        Destroy(commentWidget);
        Destroy(mark);
        yield return new WaitForFixedUpdate();
        this.FinishStep();
    }

    /// <summary>
    /// Covers the first target with the tag if one exists; a missing target is ignored, and the
    /// step still finishes after one fixed update.
    /// </summary>
    private IEnumerator UpdateStepInactiveTargetComponent(_TUTORIAL_ tutorialData)
    {
        string hook = tutorialData.pParams[0];
        var target = FindTutorialTarget(hook);
        if (target != null)
        {
            target.CoverTarget();
        }
        yield return new WaitForFixedUpdate();
        FinishStep();
    }

    /// <summary>
    /// The counterpart of the step above, uncovering the target instead.
    /// </summary>
    private IEnumerator UpdateStepActiveTargetComponent(_TUTORIAL_ tutorialData)
    {
        string hook = tutorialData.pParams[0];
        var target = FindTutorialTarget(hook);
        if (target != null)
        {
            target.UncoverTarget();
        }
        yield return new WaitForFixedUpdate();
        FinishStep();
    }
}
