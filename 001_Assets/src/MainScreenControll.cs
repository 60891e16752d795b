/*
 * Runs the main game screen: the heads-up labels and bars, the main menu and the buttons that open
 * other windows, and a login-time feat timer. Only one instance is kept in the static g_Instance.
 * Create replaces any earlier copy, and Awake registers the item panel loader. Start wires input
 * and a pool recycle timer, then posts a batch of startup requests to the server. The Update* and
 * Load* methods copy values from the PlayerParams singleton into the UI, and most button handlers
 * open the main menu and then at most one copy of a window. The login-time feat uses three
 * coroutines: one counts seconds up to the target, one posts the time and checks for expiry every
 * 15 seconds, and one polls for a refresh every 5 seconds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TELRELIN;
using TELRELIN.Game;
using TELRELIN.Game.Client;
using TELRELIN.Network;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;
using TELRELIN.NetworkTasks;
using TELRELIN.Tasks;
using TELRELIN.Tasks.Base;
using TELRELIN.GameData;
using UnityEngine;

public class MainScreenControll : MonoBehaviour
{
    /// <summary>
    /// Period in seconds given to the UIEventTimer made in Start. Each tick runs
    /// CallBackPoolRecycle.
    /// </summary>
    private const float CHECK_DURATION_POOLRECYCLE = 8.0f;
    /// <summary>
    /// Sprite names for m_FeatSprite. UP is shown while the login time is counting or when no
    /// login-time feat remains; DN is shown when one is ready to claim.
    /// </summary>
    public const string LOGIN_TIME_UP = "feat03";
    public const string LOGIN_TIME_DN = "feat04";
    public static bool g_Lock;

    public BaseWnd m_NowWnd;
    public Stack<BaseWnd> m_WndStack = new Stack<BaseWnd>();

    /// <summary>
    /// Assigned in Awake and in Create. Create destroys the object of the previous instance first,
    /// so only the newest screen is referenced.
    /// </summary>
    public static MainScreenControll g_Instance;

    public GameObject m_ButtonSocial;

    public GameObject m_ColliderTopPanel;

    public PoolItemPanel m_PoolItemPanel;
    public PoolRewardSlot m_PoolRewardSlot;
    public PoolNodeItem m_PoolNodeItem;

    public GameObject m_NodeItemPanelPrefab;
    public GameObject m_NodeItemPanelDummyPrefab;
    public UIEventTimer m_TimerPoolRecycle;

    public NewsControl m_NewsControl;

    public UILabel m_MainName;
    public UILabel m_ClassLevel;
    public UISprite m_ClassIcon;
    public UILabel m_MainCystal;
    public UILabel m_MainPoint;
    public UILabel m_ClassNextExp;
    public UISprite m_ClassEXPBall;
    public UILabel m_HPText;
    public UISprite m_HPBar;
    public UILabel m_MPText;
    public UISprite m_MPBar;
    public UILabel m_OCPText;
    public UISprite m_OCPBar;
    public UILabel m_ProfessionName;

    public bool m_IsBattle;
    public uint m_ActivityBattleID;
    public uint m_uBattlePoint;
    public bool m_IsWin;

    public GameObject m_MainMenu;
    public GameObject m_MainMenuCenterArea;

    private CommonAskWnd m_ChangeTimeAsk;

    public GameObject m_ShopExpandButton;
    public GameObject m_ShopLotteryButton;

    public GameObject m_FeatWndBtn;

    /// <summary>
    /// Today's login time in seconds, shown on the feat label. UpDateFeatLoginTime loads it from
    /// the low 16 bits of the feat record, ShowUpFeatLoginTime adds one per second, and it is set
    /// to -1 when the record has no counter.
    /// </summary>
    public long m_ToDayLoginTime;
    /// <summary>
    /// Count kept on the client apart from the server value. When a record arrives with a lower
    /// time, UpDateFeatLoginTime keeps this count so the label does not jump back. It is reset to 0
    /// after a send or when the target is reached.
    /// </summary>
    private long m_ClientTime;

    public UILabel m_FeatLoginTime;
    public UISprite m_FeatSprite;

    public bool m_OpenPlayerInfoFlag;

    /// <summary>
    /// Coroutine handles are kept so that each can be stopped, or started only while its handle is
    /// still null.
    /// </summary>
    private Coroutine m_SendFeatLoginTimeCoroutine;
    private Coroutine m_ShowUpFeatLoginTime;
    private Coroutine m_CheckRefreshFeat;

    /// <summary>
    /// Claim last posted by OnFeatLoginTimeBtn. ShowGetClaimInfo reads it to build the reward
    /// message and then clears it.
    /// </summary>
    private C2M_FeatClaim m_FeatClaim;

    /// <summary>
    /// Login-time feat with the lowest id that is still being counted, chosen in
    /// UpDateFeatLoginTime. When it is null, ShowUpFeatLoginTime exits at once.
    /// </summary>
    private FeatUnit m_FeatUnit;
    /// <summary>
    /// Server date taken in Start and after each refresh. OverLoginFeatEndTime compares it with the
    /// current server date to detect a new day.
    /// </summary>
    private DateTime m_LoginDate;
    public enum Action
    {
        NONE,
        BACK,
        LOAD_NEXT_WND,
        LOAD_NEXT_MAIN_WND,
    }

    public UISprite m_NewItemBagIcon;

    /// <summary>
    /// Tap particle effect, loaded on the first press. m_TapObj first holds a placeholder object
    /// passed to the loader, then the loaded effect.
    /// </summary>
    private GameObject m_TapObj;
    private ParticleSystem m_TapEffect;

    public BaseWnd m_NextWnd;
    public UILabel m_NewFriend;
    public UISprite m_NewFriendIcon;
    public UISprite m_FeatTip;

    /// <summary>
    /// Loads the screen prefab, parents it under MainPanel and attaches the chat. g_Instance is
    /// reassigned here only when both MainPanel and the prefab exist.
    /// </summary>
    public static MainScreenControll Create()
    {
        // 同一画面再ロード時のゴミオブジェクト削除
        if (g_Instance != null)
        {
            // Unity destroys the object at the end of the frame, so the old screen still exists
            // for the rest of this one.
            Destroy(g_Instance.gameObject);
        }

        var prefab = DataLoadManager.Instance.LoadGameObject("CalraRio/MainScreen/MainScreen");
        if (MainPanel.Instance != null && prefab != null)
        {
            prefab.transform.parent = MainPanel.Instance.transform;

            g_Instance = prefab.GetComponent<MainScreenControll>();

            MainChat.Create(g_Instance.gameObject);
        }

        return g_Instance;
    }

    /// <summary>
    /// Installed in Awake as IBaseUI&lt;NodeItemPanel&gt;.LoadPrefab. Each call returns the
    /// NodeItemPanel component of a fresh copy of m_NodeItemPanelPrefab.
    /// </summary>
    public NodeItemPanel LoadPrefabItemPanel(bool duplicate)
    {
        var obj = m_NodeItemPanelPrefab.Duplicate(false);
        return obj.GetComponent<NodeItemPanel>();
    }

    public NodeItemPanelDummy CreatePrefabItemPanelDummy()
    {
        var obj = m_NodeItemPanelDummyPrefab.Duplicate();
        return obj.GetComponent<NodeItemPanelDummy>();
    }

    void Awake()
    {
        g_Instance = this;

        // Must be set before shared UI code asks IBaseUI<NodeItemPanel> to load a panel.
        TELRELIN.Game.Client.IBaseUI<NodeItemPanel>.LoadPrefab = LoadPrefabItemPanel;
    }

    /// <summary>
    /// Registered in Start as the onTap handler of the top panel collider.
    /// </summary>
    public void OnClickTopPanel(GameObject go)
    {
        TELRELIN.Logger.Instance.Notice(" #TEST OnClickTopPanel ");

        // メニューオープン中は無効
        if (g_Instance.m_MainMenu.activeSelf == false)
        {
            PointInfoWnd.Create();
        }
    }

    public void OnPressedTopPanel(GameObject go)
    {
        TELRELIN.Logger.Instance.Notice(" #TEST OnPressedTopPanel ");
    }

    void Start()
    {
        // The center area of the menu starts hidden.
        g_Instance.m_MainMenuCenterArea.SetActive(false);

        // Starts the periodic pool cleanup. CallBackPoolRecycle deletes pooled panels only while
        // no UI is open.
        this.m_TimerPoolRecycle = UIEventTimer.Create(
            this.gameObject,
            CallBackPoolRecycle,
            CHECK_DURATION_POOLRECYCLE,
            "UIEventTimer(PoolRecycle)");

        // Both handlers go on the same dispatcher of the top panel collider: pressing only logs,
        // and tapping opens the point window.
        UIEventDispatcher.Get(this.m_ColliderTopPanel.gameObject).onPressed += this.OnPressedTopPanel;
        UIEventDispatcher.Get(this.m_ColliderTopPanel.gameObject).onTap += this.OnClickTopPanel;

        // クエストの開始/終了だけが非同期で返ってくるのでそれのrelease
        TaskScheduler.Instance.ReleaseTask(TaskType.QuestTask);

        // 解決した際はバックグラウンドで通知
        NetworkTask.PostPacket(new C2M_GetAward());

        // スコアデータ取得
        NetworkTask.PostPacket(new C2M_PointUpdate());

        // スキルクールダウン取得
        NetworkTask.PostPacket(new C2M_SkillCoolDownGet());

        // アクティビティ取得
        NetworkTask.PostPacket(new C2M_GetActivity());

        // ポイント記録取得
        NetworkTask.PostPacket(new C2M_PointRecord());

        // 報酬記録取得
        NetworkTask.PostPacket(new C2M_AwardRecord());

        // A transition is created only if a Switching instance already exists.
        if (Switching.g_Instance != null)
        {
            Switching.CreateSwitching(2.5f);
        }

        // フレンド未取得の場合取得する
        if (TELRELIN.Data.PlayerParams.Instance.Friends.FriendCount == 0)
        {
            TELRELIN.Logger.Instance.Notice(" MainScr C2M_RequestFriend() ");
            NetworkTask.PostPacket(new C2M_RequestFriend());
        }

        // The feat button is visible only when the feat function option is on.
        m_FeatWndBtn.SetActive(SingletonMonoBehaviour<FunctionOption>.Instance.m_bFeatFunc);

        // Baseline date used later to detect a new day.
        m_LoginDate = TELRELIN.Data.PlayerParams.ServerTime.Date;
    }

    /// <summary>
    /// Returns at once until the player has the LoginBonusCheck flag. After that it shows the bag
    /// icon and queues the attendance UI (only when enabled) before the news list.
    /// </summary>
    public void OpenAfterLoginPopup()
    {
        var player = TELRELIN.Data.PlayerParams.Instance;
        if (player.HasFlag(TELRELIN.Game.CharacterFlag.LoginBonusCheck) == false)
            return;

        // アイテムアイコン表示
        ShowBagTipIcon();

        // ログイン時に開くポップアップ
        var loginScreen = MainScreenLogin.Create(gameObject, "MainScreenLogin");
        if (SingletonMonoBehaviour<FunctionOption>.Instance.Attendances.Enable)
        {
            loginScreen.Add(Attendance.GetLoginOpenUI());
        }
        loginScreen.Add(NewsListPOP.GetLoginOpenUI());

        if (SingletonMonoBehaviour<FunctionOption>.Instance.m_bSocialFuncFriend == false)
        {
            // Grays out the social button while the friend function is off. ClickCommunicateButton
            // also ignores clicks in that state.
            m_ButtonSocial.SetGray(true);
        }
    }

    public void ShowBagTipIcon()
    {
        var items = TELRELIN.Data.PlayerParams.Instance.Items;
        // Compares the current bag item count with the count saved under "BagItemsCount". Any
        // difference, up or down, shows the icon: 12 items against a saved 10 gives 2, so the icon
        // is shown. GetInt returns 0 when the key is absent, so a non-empty bag shows the icon.
        var bIsBagUp = items.BagItems.Count() - PlayerPrefs.GetInt("BagItemsCount") != 0;
        m_NewItemBagIcon.SetActive(bIsBagUp);
    }

    /// <summary>
    /// 成就按鈕上的提示：有可領取的成就時顯示
    /// </summary>
    public void ShowFeatFinishTip()
    {
        var feat = TELRELIN.Data.PlayerParams.Instance.FeatManager;
        // True when any of the four tabs has at least one finished feat. Any stops at the first
        // tab that matches.
        bool finished = new[] { _FEAT_.UI_TAB.FIXED, _FEAT_.UI_TAB.DAILY, _FEAT_.UI_TAB.EVENT, _FEAT_.UI_TAB.LOGINTIME }
            .Any(tab => feat.GetFeatFinishList(tab).Count > 0);
        // The tip also needs the feat function option, so it stays hidden while feats are
        // disabled.
        m_FeatTip.SetActive(SingletonMonoBehaviour<FunctionOption>.Instance.m_bFeatFunc && finished);
    }

    public void OnMusic()
    {
        // Passes null instead of a clip when system music is turned off.
        NGUITools.PlayMusic(GamePrefs.SystemMusic ?
            DataLoadManager.Instance.LoadAsAudioClip("Data/music/000/000") : null);
    }

    private void TapEffectPlay(Vector3 pos)
    {
        // Converts the screen position to world space with the stage UI camera before playing the
        // effect.
        m_TapEffect.gameObject.transform.position = Cameras.Instance.CameraStageUI.ScreenToWorldPoint(pos);
        m_TapEffect.Play();
    }

    private void TapEffect()
    {
        // Runs every frame from Update and reacts on the frame any of three mouse buttons goes
        // down. With exactly one touch it uses the touch position; otherwise it uses the mouse
        // position.
        if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1) || Input.GetMouseButtonDown(2))
        {
            Vector3 pos;
            if (Input.touchCount == 1)
            {
                pos = Input.touches[0].position;
            }
            else
            {
                pos = Input.mousePosition;
            }
            if (m_TapEffect != null)
            {
                TapEffectPlay(pos);
            }
            else
            {
                // 処理中に次の呼び出しが行われる場合があるので仮情報を書き込んでおく
                m_TapObj = new GameObject("Will be replaced by LoadEffect");

                var param = new DataLoadManager.LoadEffectParam("Data/par0002/sys1005");
                // Runs when the load ends. If the result is null it returns and leaves m_TapEffect
                // null, so a later tap starts another load. It captures pos, so the first effect
                // plays where that tap happened.
                Action<GameObject> onLoad = (GameObject clickEffect) =>
                {
                    if (clickEffect == null)
                    {
                        return;
                    }

                    // Sets the layer on the whole hierarchy and again on the root so the main
                    // camera renders it.
                    NGUITools.SetLayer(clickEffect, Cameras.Instance.CameraMain.gameObject.layer);
                    clickEffect.layer = Cameras.Instance.CameraMain.gameObject.layer;

                    // デバッグ用のオブジェクト名変更
                    clickEffect.name = "Data/par0002/sys1005(Clone)GlobalTapEffect";

                    m_TapObj = clickEffect;
                    m_TapEffect = clickEffect.GetComponent<ParticleSystem>();
                    TapEffectPlay(pos);
                };
                StartCoroutine(DataLoadManager.Instance.LoadEffect(param, m_TapObj, onLoad));
            }
        }
    }

    void Update()
    {
        TapEffect();
    }

    //能力画面
    public void HeroOnClick()
    {
        // 2重チェック
        if (ItemWndRoot.g_Instance != null)
            return;
        // Opens the item window only when none exists.
        ItemWndRoot.Create(false);
    }

    //設定画面
    public void SetOnClick()
    {
        // 操作等が無効になっているので無視
        if (TutorialWnd.CheckInTutorialOrAlert())
            return;

        // 2重チェック
        if (SetWndNew.g_Instance != null)
            return;
        // Same single-instance guard as the item window, but it also respects the tutorial lock.
        SetWndNew.Create(false);
    }

    //HPゲージを更新する
    public void UpdateHP()
    {
        var param = TELRELIN.Data.PlayerParams.Instance;
        var hp = param.m_HP;
        var max_hp = param.Attribute[_ATTRIB_.Index.MAX_HP];

        // Fills the bar by the HP ratio: 150 HP of 600 gives 0.25 and the label "HP 150/600".
        m_HPBar.fillAmount = hp / (float)max_hp;
        m_HPText.text = "HP " + hp + "/" + max_hp;

        // ここで来たら復活成功、復活リザルト破棄
        if (hp > 0 && ReviveWnd.g_Instance != null)
        {
            // Positive HP with a revive window still open means the revive succeeded, so that
            // window is destroyed.
            Destroy(ReviveWnd.g_Instance.gameObject);
        }
    }

    //MPゲージを更新する
    public void UpdateMP()
    {
        var param = TELRELIN.Data.PlayerParams.Instance;
        var mp = param.m_MP;
        var max_mp = param.Attribute[_ATTRIB_.Index.MAX_MP];

        // Same ratio as HP: 40 MP of 200 gives 0.2.
        m_MPBar.fillAmount = mp / (float)max_mp;
        m_MPText.text = "MP " + mp + "/" + max_mp;
    }

    //OCPゲージを更新する
    public void UpdateOCP()
    {
        var ocp = TELRELIN.Data.PlayerParams.Instance.m_OCP;

        // SP uses a fixed maximum of 1000: 250 gives a fill of 0.25 and the label "SP 250/1000".
        m_OCPBar.fillAmount = ocp / 1000f;
        m_OCPText.text = "SP " + ocp + "/1000";
    }

    //転職経験値を更新する
    public void UpdateJobExpBar()
    {
        // Unity's bool check also catches destroyed components, so the method stops if either
        // widget is missing.
        if (!m_ClassIcon || !m_ClassLevel)
            return;
        var param = TELRELIN.Data.PlayerParams.Instance;
        var job = param.Jobs.CurrentJobData;                // 現在の職業メモリ
        var jobSetting = param.Jobs.CurrentJobSetting;      // 現在の職業設定
        if (job != null)
        {
            // 経験値マスタを取得
            var exp = _EXP_.GetData(jobSetting.uExp);

            // 次のレベルまでの経験値
            var minExp = exp.GetExp(job.cLevel);
            // The level is a byte, so the next level is cast back to byte before the lookup.
            var nextExp = exp.GetExp((byte)(job.cLevel + 1));

            // 経験値バーの計算
            bool isMax = _EXP_.g_JobExp.GetMaxLevel() == job.cLevel;
            if (!isMax)
            {
                // Progress inside the current level. With minExp 1000, nextExp 1500 and lExp 1250
                // this gives (1250-1000)/(1500-1000) = 0.5, shown as "50%".
                float fExp = (float)(job.lExp - minExp) / (nextExp - minExp);
                // The int cast truncates, so 0.999 shows as "99%".
                m_ClassNextExp.text = (int)(fExp * 100) + "%";
                m_ClassEXPBall.fillAmount = fExp;
            }
            else
            {
                // At the top level the bar is full and no ratio is computed.
                m_ClassNextExp.text = "MAX";
                m_ClassEXPBall.fillAmount = 1.0f;
            }
            m_ClassLevel.text = "CLV." + job.cLevel;
            m_ClassIcon.atlas = DataLoadManager.Instance.LoadAtlas("Data/icon1/icon1", false);
            // The sprite name pads the job id to three digits: id 7 becomes "job007".
            m_ClassIcon.spriteName = "job" + jobSetting.id.ToString("000");
            m_ClassIcon.gameObject.SetActive(true);
            m_ProfessionName.text = jobSetting.pName;
        }
        else
        {
            // With no current job, every job widget is reset and the icon is hidden.
            m_ClassNextExp.text = "0%";
            m_ClassEXPBall.fillAmount = 0.0f;
            m_ClassLevel.text = "LV.0";
            m_ClassIcon.gameObject.SetActive(false);
            m_ProfessionName.text = string.Empty;
        }
    }

    public void LoadResourcesData()
    {
        m_MainCystal.text = TELRELIN.Data.PlayerParams.Instance.m_lMoney.ToString();
    }

    //自分自身のステータスを更新する
    public void LoadSelfData()
    {
        var param = TELRELIN.Data.PlayerParams.Instance;
        m_MainName.text = param.m_pName;

        // Sets the name once, then reuses UpdatePlayer for the points, money and job bar.
        UpdatePlayer();
    }

    public void UpdatePlayer()
    {

        var pointManager = TELRELIN.Data.PlayerParams.Instance.m_PointManager;
        m_MainPoint.text = pointManager.GetTotalPoint().ToString();

        LoadResourcesData();

        UpdateJobExpBar();
    }

    public void SetSocialButtonTip()
    {
        var param = TELRELIN.Data.PlayerParams.Instance;

        // 通知数はフレンド申請件数+メール未読件数とする
        int count =
            param.Friends.CheckFriends.Count() +
            param.m_Mails.Values.Count(m => m.Read == false);

        // 残りの件数がある時は表示する
        if (count > 0)
        {
            m_NewFriend.text = count.ToString();
            m_NewFriend.gameObject.SetActive(true);
            m_NewFriendIcon.gameObject.SetActive(true);
        }
        else
        {
            m_NewFriend.gameObject.SetActive(false);
            m_NewFriendIcon.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Undoes OpenMainFunctionButtons: shows the chat, stage menu and both stage cameras again, and
    /// hides the menu.
    /// </summary>
    public void CloseMainFunctionButtons()
    {
        MainChat.g_Instance.SetActive(true);
        StageMenu.Instance.SetActive(true);
        Cameras.Instance.CameraStageUI.SetActive(true);
        Cameras.Instance.CameraStage.SetActive(true);
        m_MainMenu.SetActive(false);
    }

    public void OpenMainFunctionButtons()
    {
        // Uses activeInHierarchy, so a menu whose parent is inactive also counts as closed and
        // this call opens it.
        bool isOpening = !m_MainMenu.activeInHierarchy;
        // 自動戦闘設定時は、開く場合highlandが必要になるタイミングではないので送らない
        if (SingletonMonoBehaviour<TestOption>.Instance.TestOptionAutoBattle == false &&
            isOpening &&
            StageMenu.Instance.AutoBattle == false)
        {
            // The stop request goes out only when opening and neither the test auto battle option
            // nor stage auto battle is on.
            NetworkTask.PostPacketAsync(new C2M_Stop());
        }

        // メニューのコライダーを有効にする
        Array.ForEach(m_MainMenu.GetComponentsInChildren<BoxCollider>(true),
            c => c.enabled = true
            );

        if (isOpening)
        {

            m_MainMenu.SetActive(true);

            // Opening the menu turns off stage auto battle unless the test option forces it.
            if (SingletonMonoBehaviour<TestOption>.Instance.TestOptionAutoBattle == false)
                StageMenu.Instance.AutoBattle = false;
            Cameras.Instance.CameraStage.SetActive(false);
            Cameras.Instance.CameraStageUI.SetActive(false);
            StageMenu.Instance.SetActive(false);
            MainChat.g_Instance.SetActive(false);
        }
        else
        {
            CloseMainFunctionButtons();
        }
    }

    public void ClickSkillButton()
    {
        // 操作等が無効になっているので無視
        if (TutorialWnd.CheckInTutorialOrAlert())
            return;
        // 2重チェック
        if (SkillWnd.g_Instance != null)
            return;
        SkillWnd.Create(false);
    }

    public void ClickShopButton()
    {
        // 2重チェック
        if (ShopWnd.g_Instance != null)
            return;

        var stageData = StageWnd.NowStageData;
        if (stageData != null)
        {
            uint stageID = stageData.id;
            // Every tutorial stage except stage 120 blocks the shop and shows alert 903.
            if (_STAGE_.IsTutorialStage(stageID) &&
                stageID != 120)
            {
                // チュートリアルステージではショップに入れない
                CommonAskWnd.Alert(903);
                return;
            }
        }
        ShopWnd.Create(false);
    }

    public void ClickShopPageBtn(GameObject obj)
    {
        // 操作等が無効になっているので無視
        if (TutorialWnd.CheckInTutorialOrAlert())
            return;
        // Chooses the page by comparing the clicked object's position with the expand button's. A
        // match with shop expand enabled gives the Expand page; anything else opens the menu if
        // needed and gives the Lottery page.
        if (SingletonMonoBehaviour<FunctionOption>.Instance.EnableShopExpand &&
            m_ShopExpandButton.transform.position == obj.transform.position)
        {
            ClickShopButton();
            // If the shop is already open, ClickShopButton returns early but g_Instance is not
            // null, so the page is switched on the existing window. It stays null only when the
            // tutorial check refused.
            if (ShopWnd.g_Instance == null)
                return;
            ShopWnd.g_Instance.m_ShopPage = _SHOP_.Page.Expand;
            ShopWnd.g_Instance.SwapShopPage();
        }
        else
        {
            if (!m_MainMenu.activeSelf)
            {
                OpenMainFunctionButtons();
            }
            ClickShopButton();
            if (ShopWnd.g_Instance == null)
                return;
            ShopWnd.g_Instance.m_ShopPage = _SHOP_.Page.Lottery;
            ShopWnd.g_Instance.SwapShopPage();
        }
    }

    public void ClickRankingButton()
    {
        // 2重チェック
        TELRELIN.Logger.Instance.Debug("MainScreen::ClickRankingButton");
        if (RankingList.g_Instance != null)
            return;
        RankingList.Create(false);
    }

    public void ClickCommunicateButton()
    {
        // 操作等が無効になっているので無視
        if (TutorialWnd.CheckInTutorialOrAlert())
            return;

        if (SingletonMonoBehaviour<FunctionOption>.Instance.m_bSocialFuncFriend == false)
            return;
        // 2重チェック
        if (FriendListWnd.g_Instance != null)
            return;
        // The list type is set before Create so the window opens in the track list.
        FriendListWnd.g_TypeNow = FriendListWnd.LISTTYPE.TRACK;
        FriendListWnd.Create(false);
    }

    /// <summary>
    /// Waits for the banner download, then for the end of the frame. It opens the menu and news
    /// list only outside a tutorial and only while a stage window exists.
    /// </summary>
    IEnumerator WaitNewsBannerDownloadThenCreateNewsPOP()
    {
        // NewsBannerManager.Instanceを有効になることを保証しなければならないので
        // ここではNewsBannerManager.Instance != nullではなくIsBannerTextureDownloadDone
        // プロパティを使用してください。

        yield return new WaitUntil(() => NewsBannerManager.Instance.IsBannerTextureDownloadDone);

        // Graphic.SetMatsの後に、 NewsListPOP.Createの再生成が必要だからEndOfFrameを待つ。
        yield return new WaitForEndOfFrame();

        // チュートリアル中であるか、メインメニュー不可能な時は表示しない
        if (!TutorialWnd.Instance && StageWnd.Instance && !_STAGE_.IsTutorialStage(StageWnd.Instance.StageID))
        {
            OpenMainFunctionButtons();
            NewsListPOP.Create(false);
        }
        yield return null;
    }

    private void CallBackPoolRecycle(GameObject go)
    {
        // Pools are emptied only while no UI is open, so panels still in use are not deleted.
        if (!MainPanel.Instance.HaveAnyOpenUI())
        {
            this.m_PoolItemPanel.DeleteAll();
            this.m_PoolRewardSlot.DeleteAll();
        }
    }

    /// <summary>
    /// フィート画面のクリックボタン
    /// </summary>
    public void OnClockFeatWndBtn(GameObject go)
    {
        // 操作等が無効になっているので無視
        if (TutorialWnd.CheckInTutorialOrAlert())
            return;

        // Opens the main menu first if it is hidden, then opens the feat window only when the feat
        // function is on.
        if (!m_MainMenu.activeSelf)
        {
            OpenMainFunctionButtons();
        }

        if (SingletonMonoBehaviour<FunctionOption>.Instance.m_bFeatFunc)
        {
            FeatWnd.Create(false);
        }
    }

    /// <summary>
    /// ずーっとログインタイマが増えていく
    /// </summary>
    /// <returns></returns>
    IEnumerator ShowUpFeatLoginTime()
    {
        if (m_FeatUnit == null)
            yield break;

        SetLoginTimeLabel();

        // needAmount is multiplied by 60 to get seconds: 30 gives 1800, so from 1795 the loop runs
        // five more one-second ticks.
        var needSec = m_FeatUnit.Step.needAmount * 60;

        while (needSec > m_ToDayLoginTime)
        {
            yield return new WaitForSeconds(1);

            // CSのほうが数秒ログインタイムが早いからずーっと戦ってると詰まる
            // なのでCSのLoginTimeとSCのLoginTimeは分けて管理する
            m_ToDayLoginTime++;
            m_ClientTime = m_ToDayLoginTime;

            SetLoginTimeLabel();
        }
        // 数秒早いときはちゃんとDB通りにクリアさせる
        m_ToDayLoginTime = needSec;
        m_ClientTime = 0;
        SetLoginTimeLabel();

        SendC2M_FeatUpLoginTime();
    }

    /// <summary>
    /// フィートのログインタイム設定
    /// </summary>
    private void SetLoginTimeLabel()
    {
        // Formats the time as mm:ss: 125 seconds gives "02:05". Minutes are not wrapped, so 3725
        // gives "62:05".
        var min = m_ToDayLoginTime / 60;
        var sec = m_ToDayLoginTime % 60;
        m_FeatLoginTime.text = string.Format("{0:00}:{1:00}", min, sec);
    }

    /// <summary>
    /// DBにログイン時間セーブ
    /// </summary>
    /// <returns></returns>
    IEnumerator SendFeatLoginTime()
    {
        // Loops while the game object exists. Every 15 seconds it posts the login time, then
        // checks for expiry or a new day.
        while (this.gameObject)
        {
            yield return new WaitForSeconds(15);
            SendC2M_FeatUpLoginTime();
            OverLoginFeatEndTime();
        }
    }

    /// <summary>
    /// アイテム全部受け取り終わったら更新しようとする
    /// </summary>
    /// <returns></returns>
    IEnumerator CheckRefreshFeat()
    {
        while (this.gameObject)
        {
            yield return new WaitForSeconds(5);
            // Polls every 5 seconds and stops the loop once FindGroupLast(331) returns null.
            var featRecord = TELRELIN.Data.PlayerParams.Instance.FeatManager.FindGroupLast(331);
            if (featRecord == null)
                break;
            OverLoginFeatEndTime();
        }
    }

    /// <summary>
    /// ログインタイム終了日が更新された
    /// </summary>
    private void OverLoginFeatEndTime()
    {
        // Fires when the tracked unit has reached its end time, or when the server date differs
        // from m_LoginDate. Storing the new date stops a date change from firing again on the next
        // check.
        if ((m_FeatUnit != null && m_FeatUnit.EndTime <= TELRELIN.Data.PlayerParams.ServerTime) ||
            m_LoginDate != TELRELIN.Data.PlayerParams.ServerTime.Date)
        {
            CommonAskWnd.CreateCommonAskWnd(_STRING_.GetString(1017), _STRING_.GetString(7109), null);
            m_LoginDate = TELRELIN.Data.PlayerParams.ServerTime.Date;
            SendC2M_FeatRefresh();
        }
    }

    /// <summary>
    /// DBに送る(ELSE)
    /// </summary>
    private void SendC2M_FeatUpLoginTime()
    {
        NetworkTask.PostPacket(new C2M_FeatUpLoginTime());
    }

    /// <summary>
    /// DBに送る(END)
    /// </summary>
    /// <returns></returns>
    private bool SendC2M_FeatRefresh()
    {
        // RefreshBegin returns the packet to send. When it returns null, RefreshEnd(null) is
        // called locally instead. Either way the polling coroutine is stopped, and the method
        // always returns true.
        var packet = TELRELIN.Data.PlayerParams.Instance.FeatManager.RefreshBegin();
        if (packet != null)
            NetworkTask.PostPacket(packet);
        else
            TELRELIN.Data.PlayerParams.Instance.FeatManager.RefreshEnd(null);

        if (m_CheckRefreshFeat != null)
            StopCoroutine(m_CheckRefreshFeat);

        return true;
    }

    public void UpDateFeatLoginTime()
    {
        // Stops any running count so that only one ShowUpFeatLoginTime coroutine runs at a time.
        if (m_ShowUpFeatLoginTime != null)
            StopCoroutine(m_ShowUpFeatLoginTime);
        var feat = TELRELIN.Data.PlayerParams.Instance.FeatManager;

        var finishList = feat.GetFeatFinishList(_FEAT_.UI_TAB.LOGINTIME);
        if (finishList.Count > 0)
        {
            // 最初に見つかったログインタイム
            m_FeatSprite.spriteName = LOGIN_TIME_DN;
            // When several login-time feats are finished, the one with the lowest id is shown at
            // its full target time.
            var unit = finishList.OrderBy(x => x.Feat.id).First();
            m_ToDayLoginTime = unit.Step.needAmount * 60;
            SetLoginTimeLabel();
        }
        else
        {
            // 普通に積んでたシーケンシャルフィート
            m_FeatUnit = feat.GetFeatList(_FEAT_.UI_TAB.LOGINTIME).All.OrderBy(unit => unit.Feat.id).FirstOrDefault();
            if (m_FeatUnit == null)
            {
                m_FeatSprite.spriteName = LOGIN_TIME_UP;
                m_FeatLoginTime.text = _STRING_.GetString(7106);

                if (m_CheckRefreshFeat == null)
                    m_CheckRefreshFeat = StartCoroutine(CheckRefreshFeat());
                return;
            }

            long clear = 0;
            var record = m_FeatUnit.Record;
            // The stored counter packs a flag above 16 bits and seconds in the low 16 bits. For
            // example, 0x10258 gives clear = 1 and a time of 600 seconds, shown as "10:00".
            if (record.TryFindValue(m_FeatUnit.Step.CounterKey(), out m_ToDayLoginTime))
            {
                clear = m_ToDayLoginTime >> 16;
                m_ToDayLoginTime = m_ToDayLoginTime & 0xFFFF;
                // Keeps the larger client count when the server value lags behind.
                if (m_ClientTime > m_ToDayLoginTime)
                    m_ToDayLoginTime = m_ClientTime;
            }
            else
            {
                // A missing counter is marked as -1.
                m_ToDayLoginTime = -1;
            }

            //　setになったら送るよ
            if (clear == 0)
            {
                SendC2M_FeatUpLoginTime();
                m_ClientTime = 0;
            }
            else
            {
                m_FeatSprite.spriteName = LOGIN_TIME_UP;
                m_ShowUpFeatLoginTime = StartCoroutine(ShowUpFeatLoginTime());
            }
        }

        // The 15-second sender is started only once and keeps running after later calls.
        if (m_SendFeatLoginTimeCoroutine == null)
            m_SendFeatLoginTimeCoroutine = StartCoroutine(SendFeatLoginTime());
    }

    /// <summary>
    /// Claims the finished login-time feat with the lowest id. If none is finished, it shows the
    /// info window for the lowest-id pending feat, or an alert when none remains.
    /// </summary>
    public void OnFeatLoginTimeBtn(GameObject go)
    {
        // 操作等が無効になっているので無視
        if (TutorialWnd.CheckInTutorialOrAlert())
            return;

        // 2重チェック
        if (QuestCatch.g_Instance != null)
            return;

        var feat = TELRELIN.Data.PlayerParams.Instance.FeatManager;

        var finishList = feat.GetFeatFinishList(_FEAT_.UI_TAB.LOGINTIME);
        if (finishList.Count > 0)
        {
            // 受け取りは最初に見つかったログインタイムを送る
            var unit = finishList.OrderBy(x => x.Feat.id).First();
            // Kept so that ShowGetClaimInfo can describe the reward after the claim.
            m_FeatClaim = new C2M_FeatClaim();
            m_FeatClaim.featstep_id = unit.Step.id;
            m_FeatClaim.lEndTime = unit.Record.lEndTime;
            // Feat Multiで来たので無駄だがマルチでしか作ってないので
            NetworkTask.PostPacket(new C2M_FeatsClaim() { feats = new[] { m_FeatClaim } });
        }
        else
        {
            var list = feat.GetFeatList(_FEAT_.UI_TAB.LOGINTIME).All;
            var unit = list.OrderBy(u => u.Feat.id).FirstOrDefault();
            if (unit == null)
            {
                // ログインタイム終わると出ない
                CommonAskWnd.Alert(_STRING_.GetString(7108), _STRING_.GetString(7107));
                return;
            }
            // 未受け取りログインタイムを表示
            FeatLoginTimeInfoWnd.Create();
            FeatLoginTimeInfoWnd.g_Instance.SetData(unit);
        }
    }

    /// <summary>
    /// Builds the reward message from the stored claim: ItemsId element 0 is the item id and
    /// element 1 is printed as the amount, so [id, 3] gives "name X 3".
    /// </summary>
    public void ShowGetClaimInfo()
    {
        if (m_FeatClaim == null)
            return;

        var featSetting = _FEAT_STEP_.GetData(m_FeatClaim.featstep_id);
        if (featSetting == null)
            return;
        var item = _ITEM_.GetData(featSetting.ItemsId.ElementAtOrDefault(0));
        if (item == null)
            return;

        var itemText = item.pName + " X " + featSetting.ItemsId.ElementAtOrDefault(1);

        var str = string.Format(_STRING_.GetString(7100), featSetting.pName, itemText);
        CommonAskWnd.CreateCommonAskWnd(_STRING_.GetString(7101), str, null);

        // Cleared before the refresh, so a second call does nothing until a new claim is posted.
        m_FeatClaim = null;
        SendC2M_FeatRefresh();
    }

    public void OpenPlayerInfoWnd(GameObject go)
    {
        // 操作等が無効になっているので無視
        if (TutorialWnd.CheckInTutorialOrAlert())
            return;

        // 2重チェック
        if (QuestInfo.LockMoving)
            return;

        // Opens the menu if hidden, creates the attribute window only if none exists, shows its
        // emotion object and sets m_OpenPlayerInfoFlag.
        if (!m_MainMenu.activeSelf)
        {
            OpenMainFunctionButtons();
        }

        if (AttribWnd.g_Instance == null)
        {
            AttribWnd.Create(false);
        }

        AttribWnd.g_Instance.OpenEmotionObj();

        m_OpenPlayerInfoFlag = true;
    }
}
