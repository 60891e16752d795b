/*
 * Drives the on-screen panel for the player's current main quest: its caption, one row per quest
 * demand, a countdown bar, and the success or failure sequence that plays when the quest ends. One
 * live instance is kept in g_Instance by Create, and the static SetAs, UpdateDemand and Clear
 * helpers work through it. Start loads the manager's current main quest and wires the tap and
 * press handlers. After that, Update polls about once per CHECK_DURATION second: it refreshes the
 * demand rows, decides whether the quest is cleared, failed or still running, and redraws the
 * timer. The effect stage is stored in PlayerPrefs per login ID, so Awake can rewind a sequence
 * that was cut off and let it replay on the next poll.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using TELRELIN.Data;
using TELRELIN.GameData;
using TELRELIN.Network;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;
using TELRELIN.NetworkTasks;

public class QuestInfo : MonoBehaviour {
    /// <summary>
    /// Clip names passed to StageSelf.Play near the end of the success and failure sequences.
    /// </summary>
    public const string SUCCESS_EMOTION = "w17at00006";
    public const string FAILED_EMOTION = "w16at00003";
    /// <summary>
    /// Durations in seconds, compared against Time.time differences in QuestDoneStep and
    /// QuestFailStep. PRE is the pause after SharedEffectResetUI and DURATION is how long the
    /// effect stays up. EMOTION is the wait while the emote plays, and EVT is the stretch after the
    /// done event.
    /// </summary>
    private const float QST_FAIL_PRE_DURATION = 0.4f;
    private const float QST_FAIL_DURATION = 3.2f;
    private const float QST_FAIL_EMOTION_DURATION = 2.1f;
    private const float QST_FAIL_EVT_DURATION = 1.8f;
    private const float QST_DONE_PRE_DURATION = 0.4f;
    private const float QST_DONE_DURATION = 3.9f;
    private const float QST_DONE_EMOTION_DURATION = 2.1f;
    private const float QST_DONE_EVT_DURATION = 1.8f;

    /// <summary>
    /// Seconds of real time between the polls in Update. Realtime is used, so scaled game time does
    /// not stretch the polling.
    /// </summary>
    private const float CHECK_DURATION = 1;

    /// <summary>
    /// Result of GetClientCheckQuest. A FAILED state on the quest record wins over a done result.
    /// </summary>
    private enum ClientCheckQuest : byte {
        NONE,
        CLEAR,
        FAIL
    }

    /// <summary>
    /// Stored per login. UpdateQuestDoneOnlyCore* moves INIT to INIT_SUCCESS or INIT_FAILED,
    /// UpdateQuestDoneOnly moves those to RUN_* when it starts a sequence, and Awake turns RUN_*
    /// and DONE_* back into startable states.
    /// </summary>
    public enum EFFECT_STATE : byte {
        INIT = 0,
        INIT_SUCCESS = 1,
        RUN_SUCCESS = 2,
        DONE_SUCCESS = 3,
        INIT_FAILED = 4,
        RUN_FAILED = 5,
        DONE_FAILED = 6,
    }

    /// <summary>
    /// Set by Create. SetAs dereferences it without a check, while UpdateDemand and Clear skip
    /// their work when it is null.
    /// </summary>
    public static QuestInfo g_Instance = null;
    public UILabel m_DebugCaption;

    public UIGrid m_GridQuestDemand;

    public GameObject m_QuestRoot;
    public UILabel m_QuestCaption;

    public GameObject m_QuestDoneSpt;

    public GameObject m_QuestNewSpt;

    public UILabel m_InfoContent;
    public GameObject m_InfoNewSpt;

    public GameObject m_ButtonReport;
    public GameObject m_ButtonWarp;
    public GameObject m_ButtonDetail;

    public GameObject m_TabQuest;
    public GameObject m_TabInfo;
    public GameObject m_PanelInfoRoot;
    public GameObject m_PanelInfoBig;

    public GameObject m_PanelQuestRoot;
    public GameObject m_PanelQuestBig;
    public GameObject m_PanelQuestSmall;

    public GameObject m_ColliderQuestBig;
    public GameObject m_ColliderQuestSmall;

    public GameObject m_AnchorQstDoneEffect;

    public GameObject m_Mask;
    public GameObject m_MaskView;

    public GameObject m_MainUI;

    public GameObject m_NodeQuestTimer;
    public UILabel m_LabelQuestTimer;
    public UISprite m_SptQuestTimer;
    /// <summary>
    /// Remaining-time fractions in descending order; each threshold pairs with the color at the
    /// same index in TIMER_COLOR. UpdateQuestTimerOnly blends between neighbouring entries.
    /// </summary>
    private float[] TIMER_COLOR_DIVISION = new float[]{ 1, 0.8f, 0.5f, 0.35f, 0.0001f };
    private Color[] TIMER_COLOR = new Color[]{ Color.blue, Color.cyan, Color.yellow, Color.red, Color.magenta };

    private List<QuestDemand> m_QuestDemands = new List<QuestDemand>();

    /// <summary>
    /// Zero means no quest is held. QuestDataDB resolves the ID through the quest manager on every
    /// read.
    /// </summary>
    private UInt32 m_NowQstID = 0;

    private float m_lastCheckTime = 0;
    /// <summary>
    /// Band index into TIMER_COLOR_DIVISION. It is reset whenever a new quest, a restarted stage
    /// timer or a hidden timer makes the old band meaningless.
    /// </summary>
    private int m_NowTimerColorIdx = 0;

	public UISprite m_SprCountdown;
	/// <summary>
	/// Total seconds of the pre-report countdown, its start time, and the last digit shown.
	/// QuestDoneStep keeps looping until the shown digit reaches 0.
	/// </summary>
	private float m_CountdownNum = 0;
    private float m_CountTime = 0;
	private float m_FlagCount;

	public AudioClip m_QuestSound;

    /// <summary>
    /// Shared flags. g_SkipMask is set by tapping the mask, and it ends the skippable waits of the
    /// done and fail sequences early.
    /// </summary>
    public static bool g_OnLoad = false;
    public static bool g_OnReport = false;
    public static bool g_SkipMask = false;

    /// <summary>
    /// g_NoQstUnLockTip is false while an unlock alert is open, so only one is shown at a time.
    /// g_UnlockQuests is keyed by KeyUnlockQst, so its first entry has the lowest group and then
    /// the lowest ID.
    /// </summary>
    public static bool g_NoQstUnLockTip = true;
    public static SortedList<ulong, _QUEST_> g_UnlockQuests = new SortedList<ulong, _QUEST_>();

    /// <summary>
    /// Includes the login ID so that each account keeps its own effect stage on the same device.
    /// </summary>
    private static string KeyQstEffect {
        get { return "AGOS.QstEffect." + PlayerParams.Instance.m_lLoginID; }
    }

    public static EFFECT_STATE g_EffectState {
        // Reads INIT when nothing has been stored yet. The stored int is narrowed to byte before
        // the enum cast.
        get { return (EFFECT_STATE)(byte)PlayerPrefs.GetInt(KeyQstEffect, (byte)EFFECT_STATE.INIT); }
        set { PlayerPrefs.SetInt(KeyQstEffect, (byte)value); }
    }

    /// <summary>
    /// Records that UpdateQuestDoneOnly disabled the stage UI camera. The unlock in
    /// UpdateQuestDoneOnlyCoreNone then runs only once per lock.
    /// </summary>
    public static bool LockMoving { get; set; }

    public void NoticeQuest() {
        if (m_QuestNewSpt != null) {
            m_QuestNewSpt.SetActive(true);
        }
    }

    private static TELRELIN.Game.Client.QuestManager Manager {
        get { return PlayerParams.Instance.QuestManager; }
    }

    public bool IsQuestDone() {
        // The report button stands in for the done flag. UpdateQuestDoneOnly shows it when the
        // success sequence starts, and Clear and UpdateQuestDoneOnlyCoreNone hide it.
        return m_ButtonReport.gameObject.activeSelf;
    }

    public static bool IsQstTimerStart() {
        return g_Instance != null && g_Instance.IsQuestTimerStart();
    }

    public bool IsQuestTimerStart() {
        // A nonzero uTimeLimitSec marks a timed quest. Untimed quests fall back to the stage time
        // limit in UpdateQuestTimerOnly.
        return IsQuestStart() && QuestDataDB.QuestData.uTimeLimitSec != 0;
    }

    public bool IsQuestStart() {
        // True only for an ongoing, started quest whose success sequence has not begun, because
        // the report button must still be hidden.
        return QuestDataDB != null && QuestDataDB.IsOnGoing() &&
               g_Instance != null && !g_Instance.IsQuestDone() && QuestDataDB.IsStart();
    }

    /// <summary>
    /// The getter returns null when the ID is 0 or no longer in Manager.Quests, because TryGetValue
    /// leaves the out value null. The setter clears on null and ignores a record the manager does
    /// not hold, which keeps the previous ID.
    /// </summary>
    public DB_QUEST_DATA QuestDataDB {
        get {
            if (m_NowQstID == 0)
                return null;
            else {
                DB_QUEST_DATA _qdd;
                Manager.Quests.TryGetValue(m_NowQstID, out _qdd);
                return _qdd;
            }
        }
        set {
            if (value == null) {
                m_NowQstID = 0;
            } else if (Manager.Quests.ContainsKey(value.questId)) {
                m_NowQstID = value.questId;
            }
        }
    }

    private static void UnlockAvatarMoving() {
        // Enabling or disabling UICameraStage switches input and rendering through that camera.
        // The enabled checks avoid redundant writes.
        if (!Cameras.Instance.UICameraStage.enabled) {
            Cameras.Instance.UICameraStage.enabled = true;
        }
    }

    private static void LockAvatarMoving() {
        if (Cameras.Instance.UICameraStage.enabled) {
            Cameras.Instance.UICameraStage.enabled = false;
        }
    }

    /// <summary>
    /// Starts showing a newly assigned quest. It re-arms the effect stage, shows the main UI,
    /// expands the big panel past the tutorial lock and restarts the timer colors. Requires
    /// g_Instance to exist.
    /// </summary>
    public static void SetAs(DB_QUEST_DATA dqd) {
        g_OnReport = false;
        g_EffectState = EFFECT_STATE.INIT;
        g_Instance.m_MainUI.SetActive(true);
        g_Instance.SetData(dqd);
        g_Instance.UpdateDisplay();
        g_Instance.NoticeQuest();
        g_Instance.OnBtnShowQuestBigCore(null, false);
        g_Instance.m_NowTimerColorIdx = 0;
        Manager.QuestDemandIndexUpdate();
    }

    public static void UpdateDemand(DB_QUEST_DATA dqd) {
        if (g_Instance != null) {
            g_Instance.SetData(dqd);
            g_Instance.UpdateDisplay();
            g_Instance.NoticeQuest();
        }
    }

    /// <summary>
    /// Runs when no main quest remains. It drops the quest, hides the UI and the report button, and
    /// releases any camera lock.
    /// </summary>
    public static void Clear() {
        if (g_Instance != null) {
            g_EffectState = EFFECT_STATE.INIT;
            g_Instance.SetData(null);
            g_Instance.UpdateDisplay();
            g_Instance.m_MainUI.SetActive(false);
            g_Instance.m_ButtonReport.SetActive(false);
            QuestInfo.LockMoving = false;
            UnlockAvatarMoving();
        }
    }

    /// <summary>
    /// Loads the prefab under the parent and copies the parent's layer to the whole hierarchy, so
    /// the parent's camera renders it. The local position is zeroed to sit on the parent.
    /// </summary>
    public static QuestInfo Create(GameObject parent) {
        g_Instance = DataLoadManager.Instance.LoadUI<QuestInfo>("CalraRio/QuestWnd/QuestInfo");
        g_Instance.transform.parent = parent.transform;
        NGUITools.SetLayer(g_Instance.gameObject, parent.layer);
        g_Instance.transform.localPosition = Vector3.zero;

        return g_Instance;
    }

    /// <summary>
    /// Passes false to bypass the tutorial lock, so the panel resets to the quest tab and the big
    /// view even during a tutorial quest.
    /// </summary>
    private void SetInitial() {
        OnBtnGoQuest(false);
        OnBtnShowQuestBigCore(this.gameObject, false);

        m_InfoNewSpt.SetActive(false);
        m_QuestNewSpt.SetActive(false);
    }

    public void UpdateDisplay() {
        DB_QUEST_DATA dqd = this.QuestDataDB;
        // A finish time of DateTime.MinValue means unfinished. Finished quests, and quests without
        // static config, hide the panel.
        if (dqd != null && dqd.finish == DateTime.MinValue) {
            _QUEST_ qd = _GAME_SETTING_<UInt32, _QUEST_>.GetData(dqd.questId);
            if (qd != null)
                this.ShowData(qd, dqd);
            else
                this.HideQuest();
        } else
            this.HideQuest();
    }

    public void SetData(DB_QUEST_DATA dqd) {
        // Demand rows are rebuilt only when the quest ID changes or no quest was held. For
        // example, holding 5 and receiving 7 rebuilds the rows, while receiving 5 again only swaps
        // the record reference.
        if (this.QuestDataDB != null && dqd != null && dqd.questId != this.QuestDataDB.questId) {
            this.QuestDataDB = dqd;
            this.UpdateQuestDemand(true);
        } else if (this.QuestDataDB == null) {
            this.QuestDataDB = dqd;
            this.UpdateQuestDemand(true);
        } else {
            this.QuestDataDB = dqd;
        }
    }

    /// <summary>
    /// With reset false, it refreshes the existing rows and returns the AND of their results, so it
    /// returns true when there are no rows. With reset true, it destroys every row and creates one
    /// per entry of param, returning false when no quest is held.
    /// </summary>
    public bool UpdateQuestDemand(bool reset = false) {
        bool _done = true;
        if (reset) {
            foreach (QuestDemand qd in m_QuestDemands) {
                Destroy(qd.gameObject);
            }
            m_QuestDemands.Clear();
        } else {
            _done = true;
            foreach (QuestDemand qd in m_QuestDemands) {
                _done &= qd.UpdateDisplay();
            }
            return _done;
        }

        if (QuestDataDB == null) {
            return false;
        }

        _done = true;
        int _count = QuestDataDB.param.Length;
        for (int i = 0; i < _count; i++) {
            QuestDemand _q = QuestDemand.Create(m_GridQuestDemand.gameObject);
            _q.SetData(i);
            _done &= _q.UpdateDisplay();

            // Zero-padded names keep name order equal to index order; 2 becomes "00002" and sorts
            // before 10, which becomes "00010".
            _q.name = i.ToString("00000");
            m_QuestDemands.Add(_q);
        }

        // Makes the NGUI grid lay the new children out on its next update.
        m_GridQuestDemand.repositionNow = true;
        return _done;
    }

    public void ShowData(_QUEST_ qd, DB_QUEST_DATA dqd) {
        m_QuestRoot.SetActive(true);
        m_QuestCaption.text = qd.pName;

        // The AND of the demand results decides whether UpdateQuestDoneOnly treats the quest as
        // done.
        UpdateQuestDoneOnly(UpdateQuestDemand(false));
    }

    /// <summary>
    /// Tells the server that the done sequence reached its event point. The packet is sent only
    /// when the quest config has a nonzero uFinishMsg.
    /// </summary>
    private void QuestDoneEvent() {
        bool _block = false;
        if (this.QuestDataDB == null) {
            return;
        }

        if (this.QuestDataDB.QuestData == null) {
            return;
        }

        _block = true;
        if (_block && this.QuestDataDB.QuestData.uFinishMsg != 0) {
            C2M_QuestDoneEvent _pk = new C2M_QuestDoneEvent();
            NetworkTask.PostPacket(_pk);
        }
    }

    /// <summary>
    /// Shared by both sequences. It closes any revive window, restarts the stage clock from server
    /// time, resets the timer colors and turns auto battle off.
    /// </summary>
    private void SharedEffectResetUI() {
        if (ReviveWnd.g_Instance != null)
            GameObject.Destroy(ReviveWnd.g_Instance.gameObject);

        PlayerParams.Instance.m_StageStartTime = PlayerParams.ServerTime.Ticks;
        m_NowTimerColorIdx = 0;

        if (StageMenu.Instance)
            StageMenu.Instance.AutoBattle = false;
    }

    /// <summary>
    /// Runs the success sequence: a 0.4 s pause, then sound, then the effect for up to 3.9 s, which
    /// a tap can cut short. The emote follows, with a countdown of 2.1 + 1.8 = 3.9 s, then the done
    /// event and the report. The report waits until no dialog is open.
    /// </summary>
    private IEnumerator QuestDoneStep() {
        float _time = 0;
        System.Func<bool> f_time;

        #region Reset UI
        this.SharedEffectResetUI();

        _time = Time.time;
        yield return new WaitWhile(() => Time.time - _time < QuestInfo.QST_DONE_PRE_DURATION);
        #endregion

        #region Sound
		m_QuestSound = DataLoadManager.Instance.LoadAsAudioClip("Data/sound/SEVoice/JINGLE_LEVELUP_CHARACTER");
		NGUITools.PlaySound(m_QuestSound);
		#endregion

        #region Quest Done Layer
		GameObject _qe = ShowQuestEffects("Data/par0002/sys1008", QuestInfo.QST_DONE_DURATION);
		_time = Time.time;
        f_time = () => Time.time - _time < QST_DONE_DURATION;
        // WaitWhile re-evaluates the predicate every frame, so a tap on the mask ends this wait on
        // the next frame.
        yield return new WaitWhile(() => f_time() && !g_SkipMask);
        this.m_MaskView.SetActive(false);
		Destroy(_qe);
		#endregion

        if (StageSelf.g_Instance != null) {
            StageSelf.g_Instance.Play(SUCCESS_EMOTION);
        }

        #region Countdown
        m_CountdownNum = QST_DONE_EMOTION_DURATION + QST_DONE_EVT_DURATION;
        m_CountTime = Time.time;
        // Starts one above the first digit so the first call always sets a sprite. (UInt32)3.9 + 1
        // gives 4, and the first shown value is 3.
        m_FlagCount = (UInt32)m_CountdownNum + 1;
        m_SprCountdown.atlas = DataLoadManager.Instance.LoadAtlas("Atlas/ui_quest/ui_quest");
        m_SprCountdown.SetActive(true);

        _time = Time.time;
        while (Time.time - _time < QuestInfo.QST_DONE_EMOTION_DURATION && !g_SkipMask) {
            this.CountdownToQuestCatch(Time.time - m_CountTime);
            yield return null;
        }
        #endregion

		QuestDoneEvent();
	
		#region Reset UI
		_time = Time.time;
        // Runs at least 1.8 s and until the digit reaches 0, which happens once more than 2.9 s
        // have passed since m_CountTime. Skipping the emote therefore does not shorten the
        // countdown below that.
        while (Time.time - _time < QuestInfo.QST_DONE_EVT_DURATION || m_FlagCount > 0) {
            this.CountdownToQuestCatch(Time.time - m_CountTime);
			yield return null;
		}
		m_SprCountdown.SetActive(false);
		
        if (DisplayBuffArea.g_Instance != null) {
            DisplayBuffArea.g_Instance.CloseCoolTimeBox();
        }

		m_Mask.gameObject.SetActive(false);
		UnlockAvatarMoving();

        // Holds the report until any dialog window has closed. g_AutoReport is then set and the
        // detail opens without the tutorial lock check.
        yield return new WaitWhile(() => DialogWnd.g_Instance != null);
        QuestCatch.g_AutoReport = true;
        this.OnBtnQuestReportCore(false);
            
		#endregion
	}

    /// <summary>
    /// Runs the failure sequence: the same reset and pause, a skippable 3.2 s effect and a 2.1 s
    /// emote, then an ask window. Both buttons call doDropQst, so either answer drops the quest.
    /// </summary>
    private IEnumerator QuestFailStep(uint qid) {
        System.Func<bool> doDropQst = () => {
            C2M_DropQuest _pk = new C2M_DropQuest();
            _pk.questID = qid;
            NetworkTask.PostPacket(_pk);
            return true;
        };

        float _time = Time.time;

        #region Reset UI
        this.SharedEffectResetUI();

        _time = Time.time;
        yield return new WaitWhile(() => Time.time - _time < QST_FAIL_PRE_DURATION);
        #endregion

        #region Quest Fail Layer
        GameObject _qe = ShowQuestEffects("Data/par0002/sys1009", QST_FAIL_DURATION);
        _time = Time.time;
        yield return new WaitWhile(() => !g_SkipMask && Time.time - _time < QST_FAIL_DURATION);
        m_MaskView.SetActive(false);
        Destroy(_qe);
        #endregion

        #region Emote
        if (StageSelf.g_Instance != null) {
            StageSelf.g_Instance.Play(QuestInfo.FAILED_EMOTION);
        }

        _time = Time.time;
        yield return new WaitWhile(() => Time.time - _time < QST_FAIL_EMOTION_DURATION && !g_SkipMask);
        #endregion

        #region Reset UI
        m_Mask.gameObject.SetActive(false);
        UnlockAvatarMoving();
        StageSelf.g_Instance.Play("fp");
        // If the current quest has changed since the failure, there is nothing to drop. The window
        // is shown without callbacks and the stage is marked DONE_FAILED, which stops
        // UpdateQuestDoneOnly from acting on it again.
        if (QuestDataDB != null && QuestDataDB.questId == qid) {
            CommonAskWnd.CreateCommonAskWnd(QuestDataDB.QuestData.pName,
                                            _STRING_.GetString(4725),
                                            doDropQst, doDropQst);
        } else {
            CommonAskWnd.CreateCommonAskWnd(string.Empty, _STRING_.GetString(4725), null, null);
            g_EffectState = EFFECT_STATE.DONE_FAILED;
        }
        #endregion
    }


    /// <summary>
    /// The coroutine belongs to this MonoBehaviour, so Unity stops it if this object is destroyed
    /// or deactivated. Awake then rewinds the stored stage.
    /// </summary>
    public void QuestFailProcess(uint qid) {
        TELRELIN.Logger.Instance.Notice(" QuestFailProcess ");

        StartCoroutine(QuestFailStep(qid));
    }

    private void QuestDoneProcess() {
        StartCoroutine(QuestDoneStep());
    }

    /// <summary>
    /// Places the effect on the popup layer, 50 units in front of the popup panel. The anchor
    /// position is overwritten. The caller destroys the returned object when its wait ends.
    /// </summary>
    public GameObject ShowQuestEffects(string sfxPath, float howLong) {
        GameObject _qe = DataLoadManager.Instance.LoadGameObject(sfxPath);
        NGUITools.SetLayer(_qe, MainPanel.Instance.Popup.gameObject.layer);
        _qe.transform.position = m_AnchorQstDoneEffect.transform.position;
        Vector3 zVec = MainPanel.Instance.Popup.transform.position + Vector3.forward * 50;
        _qe.transform.position = zVec;

        return _qe;
    }

    private void UpdateTimerOnly() {
        UpdateQuestTimerOnly();
    }

    /// <summary>
    /// A timed quest uses its own limit and start time with a white label. Otherwise a stage limit
    /// is shown with a gray label, counted from m_StageStartTime. With neither, the timer node is
    /// hidden. The fill is the remaining fraction; for example, 30 s left of 100 gives 0.3.
    /// </summary>
    private void UpdateQuestTimerOnly() {
        DateTime _sTime = DateTime.MinValue;
        DateTime _eTime = DateTime.MaxValue;
        UInt32 _period = 0;
        if (!IsQuestTimerStart()) {
            if(StageWnd.NowStageData != null && StageWnd.NowStageData.uTimeLimit != 0u) {
                _period = StageWnd.NowStageData.uTimeLimit;
                _sTime = new DateTime(PlayerParams.Instance.m_StageStartTime);
                _eTime = _sTime.AddSeconds(_period);
                m_LabelQuestTimer.color = Color.gray;
            }else
                _sTime = DateTime.MinValue;
        } else {
            _period = QuestDataDB.QuestData.uTimeLimitSec;
            _sTime = QuestDataDB.StartTime;
            _eTime = _sTime.AddSeconds(_period);
            m_LabelQuestTimer.color = Color.white;
        }

        if (DateTime.MinValue != _sTime) {
            m_NodeQuestTimer.gameObject.SetActive(true);

            // Remaining time is measured against server time, not the local clock.
            TimeSpan _leftTime = new TimeSpan(_eTime.Ticks - PlayerParams.ServerTime.Ticks);

            if (0 < _leftTime.TotalSeconds) {
                // Only the minutes and seconds components are printed; 1 h 5 min shows as "05:00".
                m_LabelQuestTimer.text = _leftTime.Minutes.ToString("00") + ":" + _leftTime.Seconds.ToString("00");
                float _a = (float)(_leftTime.TotalSeconds / _period);
                
                // A fill that grows means a new or restarted timer, so the color band restarts at
                // the top.
                if (m_SptQuestTimer.fillAmount < _a) {
                    m_NowTimerColorIdx = 0;
                }
                m_SptQuestTimer.fillAmount = _a;

                // The band advances at most one step per poll. After a large jump it catches up
                // over several seconds, and Color.Lerp clamps the factor meanwhile.
                if (_a < TIMER_COLOR_DIVISION[m_NowTimerColorIdx]) {
                    ++m_NowTimerColorIdx;
                    if (TIMER_COLOR_DIVISION.Length <= m_NowTimerColorIdx) {
                        m_NowTimerColorIdx = TIMER_COLOR_DIVISION.Length - 1;
                    }
                }

                if (0 >= m_NowTimerColorIdx) { m_NowTimerColorIdx = 1; }

                // Example: in band 3 with a fill of 0.4, the range is 0.5 - 0.35 = 0.15 and the
                // factor is 0.05 / 0.15 ≈ 0.33. The bar therefore sits a third of the way from red
                // toward yellow.
                float _clrRange = TIMER_COLOR_DIVISION[m_NowTimerColorIdx-1] - TIMER_COLOR_DIVISION[m_NowTimerColorIdx];
                float _clrLerp = _a - TIMER_COLOR_DIVISION[m_NowTimerColorIdx];
                m_SptQuestTimer.color = Color.Lerp(TIMER_COLOR[m_NowTimerColorIdx], TIMER_COLOR[m_NowTimerColorIdx-1], _clrLerp / _clrRange);
            } else {
                m_LabelQuestTimer.text = "Time Up!";
                TELRELIN.Logger.Instance.Notice(_eTime + "=qEnd SvrTime=" + PlayerParams.ServerTime);
                // A timed quest is marked FAILED, and the next GetClientCheckQuest picks that up.
                // A stage limit instead sends a stage change. Zeroing m_StageStartTime makes the
                // next poll build new DateTime(0), which equals DateTime.MinValue, so the timer
                // hides.
                if (IsQuestTimerStart()) {
                    QuestDataDB.state = DB_QUEST_DATA.STATE.FAILED;
                } else {
                    C2M_ChangeStage _pk = new C2M_ChangeStage();
                    _pk.stageId = 0xA;
                    _pk.tag = 1;
                    TELRELIN.NetworkTasks.NetworkTask.PostPacket(_pk);

                    PlayerParams.Instance.m_StageStartTime = 0;
                }
            }
        } else {
            m_NodeQuestTimer.gameObject.SetActive(false);
            m_NowTimerColorIdx = 0;
        }
    }

    /// <summary>
    /// Requires QuestDataDB to be non-null. A FAILED state returns FAIL even when every demand is
    /// met.
    /// </summary>
    private ClientCheckQuest GetClientCheckQuest(bool isQuestDone) {
        if (isQuestDone && QuestDataDB.state != DB_QUEST_DATA.STATE.FAILED) {
            return ClientCheckQuest.CLEAR;
        } else if (QuestDataDB.state == DB_QUEST_DATA.STATE.FAILED) {
            return ClientCheckQuest.FAIL;
        } else {
            return ClientCheckQuest.NONE;
        }
    }

   /// <summary>
   /// Arms the success sequence. UpdateQuestDoneOnly starts it on a later poll, once no other UI is
   /// open.
   /// </summary>
   private void UpdateQuestDoneOnlyCoreClear() {
        m_QuestDoneSpt.SetActive(true);

        m_ButtonWarp.SetActive(false);
        m_ButtonDetail.SetActive(false);

        g_EffectState = EFFECT_STATE.INIT_SUCCESS;
    }
 
    private void UpdateQuestDoneOnlyCoreFail() {
        g_EffectState = EFFECT_STATE.INIT_FAILED;
    }

    /// <summary>
    /// Still running: it releases the camera lock, hides the done sprite and report button, and
    /// shows Warp when the current demand allows it on this stage, otherwise Detail. A null demand
    /// logs an error and leaves both buttons unchanged.
    /// </summary>
    private void UpdateQuestDoneOnlyCoreNone() {
        if (LockMoving) {
            LockMoving = false;
            UnlockAvatarMoving();
        }
        m_QuestDoneSpt.SetActive(false);
        m_ButtonReport.SetActive(false);

        _QUESTDEMAND_ _qdm = Manager.CurrentQuestDemand(QuestDataDB);
        if (_qdm == null) {
            TELRELIN.Logger.Instance.Error(" QstInfo.UpdateQuestDoneOnly invalid demand ");
            return;
        }
        if (_qdm.IsShowQstInfoWarp(PlayerParams.Instance.StageID)) {
            m_ButtonWarp.SetActive(true);
            m_ButtonDetail.SetActive(false);
        } else {
            m_ButtonWarp.SetActive(false);
            m_ButtonDetail.SetActive(true);
        }
    }

    private void UpdateQuestDoneOnlyCore(bool isQuestDone) {
        switch (GetClientCheckQuest(isQuestDone)) {
        case ClientCheckQuest.CLEAR: 
            UpdateQuestDoneOnlyCoreClear();
            break;

        case ClientCheckQuest.FAIL:
            UpdateQuestDoneOnlyCoreFail();
            break;

        case ClientCheckQuest.NONE:
            UpdateQuestDoneOnlyCoreNone();
            break;
        }
    }

    /// <summary>
    /// The camera is locked as soon as clear or fail is detected, even while other UI is open. A
    /// sequence starts only when no UI is open. Arming happens in the INIT branch, so the sequence
    /// begins on the following poll, about one second later.
    /// </summary>
    private void UpdateQuestDoneOnly(bool isQuestDone) {

        if (QuestDataDB == null) {
            return;
        }

        switch (GetClientCheckQuest(isQuestDone)) {
        case ClientCheckQuest.CLEAR:
        case ClientCheckQuest.FAIL:
            if (!LockMoving) {
                LockMoving = true;
                LockAvatarMoving();
            }
            break;
        }


        if (MainPanel.Instance.HaveAnyOpenUI()) {
            return;
        }

        // Showing the report button makes IsQuestDone true, which stops IsQuestStart and the quest
        // timer. The DONE state is set locally and sent to the server in the same step.
        if (g_EffectState == EFFECT_STATE.INIT_SUCCESS) {
            m_Mask.gameObject.SetActive(true);
            m_MaskView.gameObject.SetActive(true);
            g_SkipMask = false;
            m_ButtonReport.SetActive(true);
            g_EffectState = EFFECT_STATE.RUN_SUCCESS;
            
            this.QuestDoneProcess();

            QuestDataDB.state = DB_QUEST_DATA.STATE.DONE;
            C2M_UpdateQuestState pk = new C2M_UpdateQuestState();
            pk.ClientQstState = (byte)QuestDataDB.state;
            NetworkTask.PostPacket(pk);

            VoiceManager.MainObject.PlayStagePlayerVoice(StageSelf.g_Instance, PlayerFeatureVoice.Quest.complete);

        } else if (g_EffectState == EFFECT_STATE.INIT_FAILED) {
            m_Mask.gameObject.SetActive(true);
            m_MaskView.gameObject.SetActive(true);
            g_SkipMask = false;
            g_EffectState = EFFECT_STATE.RUN_FAILED;
            QuestFailProcess(QuestDataDB.questId);

            VoiceManager.MainObject.PlayStagePlayerVoice(StageSelf.g_Instance, PlayerFeatureVoice.Quest.fail);

        } else if (g_EffectState == EFFECT_STATE.INIT) {
            UpdateQuestDoneOnlyCore(isQuestDone);
        }
    }

    public void HideQuest() {
        OnBtnShowQuestSmallCore(this.gameObject, false);
        m_QuestRoot.SetActive(false);
    }

    /// <summary>
    /// Scoped by quest ID and player name, so each character sees each unlock alert once.
    /// </summary>
    public static string KeyShownUnlock(UInt32 qid) {
        return "AGOSmQst" + qid + "ShowTo" + PlayerParams.Instance.m_pName;
    }

    public static UInt64 KeyUnlockQst(_QUEST_ qd) {
        // The group goes in the high 32 bits and the ID in the low bits. Group 2 with ID 5 gives
        // 0x0000000200000005, so SortedList orders by group first.
        return ((UInt64)qd.uGroup << 32) | qd.id;
    }

    public static bool NeedShownUnlockAlert(UInt32 questID) {
        // True unless the key holds exactly 1, including when it was never written.
        return 1 != PlayerPrefs.GetInt(KeyShownUnlock(questID), 0);
    }

    public static void SetHaveShownUnlockAlert(UInt32 questID) {
        PlayerPrefs.SetInt(KeyShownUnlock(questID), 1);
    }

    /// <summary>
    /// Used for both buttons of the unlock alert. It removes the alert just shown and allows Update
    /// to show the next one. It is reached only after Update has seen a non-empty list.
    /// </summary>
    public static bool OnUnlockAlertOK() {
        g_UnlockQuests.RemoveAt(0);
        g_NoQstUnLockTip = true;

        return true;
    }

    /// <summary>
    /// Blocks panel buttons while the current quest is a tutorial quest. Core methods called with
    /// checkLock false bypass it.
    /// </summary>
    private bool OnBtnLocked() {
        if (this.QuestDataDB != null &&
            this.QuestDataDB.QuestData.IsTutorialQuest()) {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Call by UI ON GO
    /// </summary>
    public void OnBtnGoInfo(bool checkLock = true) {
        // Switches to the info panel and hides both tab objects.
        if (checkLock && OnBtnLocked()) { return; }
        m_QuestNewSpt.SetActive(false);

        m_TabInfo.SetActive(false);
        m_TabQuest.SetActive(false);
        m_PanelInfoRoot.SetActive(true);
        m_PanelQuestRoot.SetActive(false);
    }

    /// <summary>
    /// Call by UI ON GO
    /// </summary>
    public void OnBtnGoQuest(bool checkLock = true) {
        // Switches to the quest panel and hides both tab objects.
        if (checkLock && OnBtnLocked()) { return; }
        m_QuestNewSpt.SetActive(false);

        m_TabInfo.SetActive(false);
        m_TabQuest.SetActive(false);
        m_PanelInfoRoot.SetActive(false);
        m_PanelQuestRoot.SetActive(true);
    }

    /// <summary>
    /// Call by UI ON GO
    /// </summary>
    public void OnBtnShowQuestBig(GameObject go) {
        OnBtnShowQuestBigCore(go);
    }

    public void OnBtnShowQuestBigCore(GameObject go, bool checkLock = true) {
        // Expands the quest panel and clears the new-quest marker.
        if (checkLock && OnBtnLocked()) { return; }
        m_QuestNewSpt.SetActive(false);

        m_PanelQuestBig.SetActive(true);
        m_PanelQuestSmall.SetActive(false);
    }

    /// <summary>
    /// Call by UI ON GO
    /// </summary>
    public void OnBtnShowQuestSmall(GameObject go) {
        OnBtnShowQuestSmallCore(go);
    }

    public void OnBtnShowQuestSmallCore(GameObject go, bool checkLock = true) {
        // Collapses the quest panel and clears the new-quest marker.
        if (checkLock && OnBtnLocked()) { return; }
        m_QuestNewSpt.SetActive(false);

        m_PanelQuestBig.SetActive(false);
        m_PanelQuestSmall.SetActive(true);
    }

    /// <summary>
    /// Call by UI ON GO
    /// </summary>
    public void OnBtnShowQuestDetail(GameObject go) {
        // The press handler checks the tutorial first, so a long press during a tutorial shows its
        // alert instead of the detail.
        if (TutorialWnd.CheckInTutorialOrAlert()) {
            return;
        }
        OnBtnShowQuestDetailCore(go);
    }

    public void OnBtnShowQuestDetailCore(GameObject go, bool checkLock = true) {
        if (checkLock && OnBtnLocked()) { return; }
        if (this.QuestDataDB == null) {
            return;
        }

        // TestOption flags decide whether the main function buttons open and whether the hero view
        // or the QuestCatch window shows the detail.
        if (null != MainScreenControll.g_Instance &&
            !SingletonMonoBehaviour<TestOption>.Instance.m_QstInfoDetailOnly) {
            MainScreenControll.g_Instance.OpenMainFunctionButtons();
        }

        if (SingletonMonoBehaviour<TestOption>.Instance.m_QstInfoDetailAsItemRoot) {
            MainScreenControll.g_Instance.HeroOnClick();
        } else {
            QuestCatch.Create(QuestDataDB.questId, false);
        }
    }

    public void OnBtnQuestWarpToTarget() {
        OnBtnQuestWarpToTargetCore();
    }

    public void OnBtnQuestWarpToTargetCore(bool checkLock = true) {
        if (checkLock && OnBtnLocked()) { return; }

        C2M_QuestWarpToTarget _pk = new C2M_QuestWarpToTarget();
        // Sends the demand index currently selected in QuestStatic, not necessarily the first
        // demand.
        _pk.cDemandIndex = TELRELIN.Game.QuestStatic.g_SelectQuestDemandIdx;
        NetworkTask.PostPacket(_pk);
    }

    /// <summary>
    /// Call by UI ON GO
    /// </summary>
    public void OnBtnQuestReport() {
        OnBtnQuestReportCore(true);
    }

    public void OnBtnQuestReportCore(bool checkLock) {
        if (checkLock && OnBtnLocked()) {
            return;
        }

        m_QuestNewSpt.SetActive(false);

        OnBtnShowQuestDetailCore(this.gameObject, checkLock);
    }

    /// <summary>
    /// The digit is the remaining whole seconds. With 1.2 s elapsed, 3.9 - 1.2 = 2.7 truncates to
    /// 2, giving "Countdown02". The sprite is set only when the digit changes.
    /// </summary>
    private void CountdownToQuestCatch(float timecout) {
        UInt32 qCd = (UInt32)(m_CountdownNum - timecout);

        if (m_FlagCount != qCd) {
            m_SprCountdown.spriteName = "Countdown" + qCd.ToString("00");
            m_FlagCount = qCd;
        }
    }
	
    /// <summary>
    /// Call by UI ON GO
    /// </summary>
    private void OnTapSkipMask(GameObject go) {
        g_SkipMask = true;
    }

    /// <summary>
    /// Call by UI ON GO
    /// </summary>
    private void OnClose() {
        Destroy(this.gameObject);
    }

    /// <summary>
    /// Rewinds a stored stage from an interrupted sequence. A failed run or done becomes
    /// INIT_FAILED, so the fail sequence replays on the next poll. A success becomes INIT, so
    /// UpdateQuestDoneOnlyCore re-evaluates it. The quest is dropped until Start loads it.
    /// </summary>
    void Awake() {
        m_DebugCaption.SetActive(SingletonMonoBehaviour<TestOption>.Instance.m_bDebugQuestInfo);
        switch (g_EffectState) {
        case EFFECT_STATE.RUN_FAILED: case EFFECT_STATE.DONE_FAILED:
            g_EffectState = EFFECT_STATE.INIT_FAILED; break;
        case EFFECT_STATE.RUN_SUCCESS: case EFFECT_STATE.DONE_SUCCESS:
            g_EffectState = EFFECT_STATE.INIT; break;
        }
        QuestDataDB = null;
        g_OnLoad = false;
        g_OnReport = false;
    }

    // Use this for initialization
    void Start() {
        // A tap on the small panel expands it, a tap on the big panel collapses it, and a press on
        // either opens the detail. A tap on the mask sets g_SkipMask.
        g_OnLoad = true;
        m_lastCheckTime = Time.realtimeSinceStartup;
        
        SetInitial();

        SetData(Manager.CurrentMainQuest);
        UIEventDispatcher.Get(m_ColliderQuestSmall).onTap += OnBtnShowQuestBig;
        UIEventDispatcher.Get(m_ColliderQuestSmall).onPressed += OnBtnShowQuestDetail;
        UIEventDispatcher.Get(m_ColliderQuestBig).onTap += OnBtnShowQuestSmall;
        UIEventDispatcher.Get(m_ColliderQuestBig).onPressed += OnBtnShowQuestDetail;

        UIEventDispatcher.Get(m_Mask).onTap += OnTapSkipMask;

        UpdateDisplay();
    }

    // Update is called once per frame
    void Update() {
        // A missing main quest while the UI is still visible means none remain, so the panel is
        // cleared.
        if (Manager.CurrentMainQuest == null &&
            g_Instance.m_MainUI.activeInHierarchy) {
            // means complete all others
            Clear();
        }

        // Shows unlock alerts one at a time, lowest key first, and only while no dialog window is
        // open.
        if (0 < g_UnlockQuests.Count && DialogWnd.g_Instance == null &&
            g_NoQstUnLockTip) {
            g_NoQstUnLockTip = false;
            CommonAskWnd.CreateCommonAskWnd(
                _STRING_.GetString(4743),
                g_UnlockQuests.Values[0].pName,
                OnUnlockAlertOK, OnUnlockAlertOK, "CalraRio/QuestWnd/QuestTip");
        }

        // Once per CHECK_DURATION second, the demand rows are refreshed and their combined result
        // drives the clear and fail check before the timer is redrawn.
        if (Time.realtimeSinceStartup - m_lastCheckTime > CHECK_DURATION) {
            m_lastCheckTime = Time.realtimeSinceStartup;
            this.UpdateQuestDoneOnly(this.UpdateQuestDemand());
            
            UpdateTimerOnly();
        }
    }
}
