/*
 * Starts the client, returns it to the title screen, and drives the task scheduler every frame.
 * Awake sets up logging and optional bug reports, loads the string and URL tables and readies the
 * scheduler. Start waits briefly, may start the purchase-tracking and Link SDK objects, and caches
 * attribute-window UI prefabs. Only then does it start the scheduler, create the network task and
 * queue the title task. ResetToTitle closes UI, destroys known singletons and every root object
 * not in the fixed list, resets player data and tasks, and queues a fresh title task.
 */
using TELRELIN;
using TELRELIN.Client;
using TELRELIN.Data;
using TELRELIN.GameData;
using TELRELIN.NetworkTasks;
using TELRELIN.Network;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;
using TELRELIN.Tasks;
using TELRELIN.Tasks.Base;

using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Logger = TELRELIN.Logger;

/// <summary>
/// Game main object.
/// </summary>
public class GameMainObject : SingletonMonoBehaviour<GameMainObject>
{
    /// <summary>
    /// SVN version for Assembly-CSharp and FYLibrary
    /// </summary>
    public int FySvnRevision;
    public string m_Account = string.Empty;
    public EffectSystem EffectSystem = new EffectSystem { Quality = EffectQuality.BASIC };
    /// <summary>
    /// OnNotifyToken replaces this once the notification plugin delivers a token, and until then it
    /// holds a default-constructed object.
    /// </summary>
    public static C2A_NotifyToken g_NotifyToken = new C2A_NotifyToken() ;

    /// <summary>
    /// Return to title if app lost focus.
    /// </summary>
    private bool ResetToTitleOnApplicationPauseFlag { get; set; }
        
    /// <summary>
    /// TrackPurchaseEvent reads this as the linkauthID value, and nothing in this class assigns it.
    /// </summary>
    public static string g_LinkAuthID;

    /// <summary>
    /// Names of the fixed root object.
    /// </summary>
    private static readonly string[] FixedRootObjectNames = new string[]
    {
        "GameMainObject",
        "UI Root (2D)",
        "AppsFlyerManager",
        "AppsFlyerTrackerCallbacks",
        "LinkWrapper"
    };
        
    public static string g_pAccount
    {
        get
        {
            return SingletonMonoBehaviour<GameMainObject>.Instance.m_Account;
        }
        set
        {
            SingletonMonoBehaviour<GameMainObject>.Instance.m_Account = value;
            // Every assignment clears the network task's map connection, even when the value does
            // not change.
            NetworkTask.Instance.MapConnection = null;
        }
    }

    /// <summary>
    /// initialize.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        // Captured exception reports are posted as C2M_BugReport packets, and only when bug
        // reporting is on in GamePrefs.
        if(GamePrefs.BugReport)
        { 
            ExceptionCapturer excp = gameObject.AddComponent<ExceptionCapturer>();
            excp.OnSendReport += (content) =>
            {
                NetworkTask.PostPacket(new C2M_BugReport() { Content = content });
            };
        }
        
        if( Application.platform == RuntimePlatform.IPhonePlayer )
        {
            System.Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER", "yes");
        }

        Logger.Instance.AttachTarget( new LogTargetUnityClient() );
        Logger.Instance.Notice("Protocol Version: 0x{0:X8}", 497452007u);
        Input.multiTouchEnabled = true;
        Application.runInBackground = false;

        EffectSystem.ConfigArguments();
        this.m_Account = PlayerPrefs.GetString("Account", string.Empty);

        //Read the settings of strings.
        _STRING_.Load( _GAME_SETTING_.ParseSettingFromXML(Resources.Load<TextAsset>("setting/string").text ));
        // Both tables must be loaded in Awake, because Start reads string 310 for the Link SDK and
        // later handlers read more strings.
        _GAME_SETTING_<_URL_>.Load ( _GAME_SETTING_.ParseSettingFromXML(Resources.Load<TextAsset>("setting/url").text) );

        TaskScheduler.Instance.Awake();

        PlayerParams.Reset();

        // The plugin is given the callback name "OnNotifyToken" as a string, so it must match the
        // method of that name below.
        StartCoroutine( NotificationPlugin.Instance.GetNotifyTokenCo(this, "OnNotifyToken") );
    }

    /// <summary>
    /// starting work.
    /// </summary>
    private IEnumerator Start()
    {
        // This is a one-shot option that is cleared before all PlayerPrefs are wiped, and
        // m_Account, already read in Awake, keeps its value.
        if( FunctionOption.Instance.ClearPrefs )
        {
            FunctionOption.Instance.ClearPrefs = false;
            PlayerPrefs.DeleteAll();
        }
        Cameras.Instance.AdjustResolutionAndCameraParameters();

        yield return new WaitForSeconds(0.6f);

        yield return new WaitForEndOfFrame();

        if( FunctionOption.Instance.EnableAppsFlyer )
        {
            var obj = new GameObject("AppsFlyerManager");
            obj.AddComponent<AppsFlyerManager>();
        }
        if( FunctionOption.Instance.EnableLink )
        {
            if( TestOption.Instance.m_bForTestLinkSDK )
            {
                gameObject.GetOrAddComponent<ForTestLinkSDK>();
            }
            else
            {
                Logger.Instance.Debug(" Before LinkSystem.Initialize str={0}", _STRING_.GetString(310));
                LinkSystem.Initialize(null, null, _STRING_.GetString(310), null);
                LinkSystem.SetDebugEnabled(Debug.isDebugBuild);

                // A 0.3 s pause separates SDK initialisation from the auth-token request, and the
                // token callback only logs the result code.
                yield return new WaitForSeconds(0.3f);

                LinkAuth.RequestLinkAuthToken(delegate(LinkErrorHandle.ResultCode resultCode, string linkAuthToken)
                {
                    Logger.Instance.Notice(" RequestLinkAuthToken res:{0} ", resultCode);
                });
            }
        }

        // Start waits here until the listed UI prefabs are cached, so the scheduler and title task
        // cannot begin sooner.
        yield return DataLoadManager.Instance.CacheUICo(
                                          "CalraRio/AttribWnd/AttribWnd",
                                          "CalraRio/AttribWnd/AttribBottomTabs",
                                          "CalraRio/AttribWnd/AttribBottomVisual",
                                          "CalraRio/AttribWndNew/NodeTriAny",
                                          "CalraRio/AttribWnd/SwapJobPanel",
                                          "CalraRio/AttribWnd/NodeJobPanelOneRow",
                                          "CalraRio/AttribWnd/ExplanText",
                                          "CalraRio/AttribWnd/SkillDetail");

        // The scheduler starts and the network task exists before the title task is queued, and
        // both TitleControll start flags are set true first.
        TaskScheduler.Instance.Start();
        NetworkTask.Create();
        TitleControll.LoadSettingOnStart = true;
        TitleControll.LoadPatchOnStart = true;
        TaskScheduler.Instance.AddTask(new TitleTask(50));
    }
    /// <summary>
    /// Clears the root game object.
    /// </summary>
    private void ClearRootGameObject()
    {
        // Destroys each root object of the active scene unless its name exactly matches one in
        // FixedRootObjectNames. Root objects made after this scan, such as the network task
        // created later in ResetToTitle, are not in the array and survive.
        var sceneObjects = UnityEngine.SceneManagement.SceneManager.GetActiveScene().GetRootGameObjects();
        foreach (var o in sceneObjects)
        {
            if (System.Linq.Enumerable.Contains(FixedRootObjectNames, o.name))
                continue;


            Destroy(o);
        }
    }

    /// <summary>
    /// Return to the title.
    /// </summary>
    /// <param name="withinStageLostFocus">Within stage lost focus: whether to return to the title only when stage lose focus</param>
    public void ResetToTitle(bool withinStageLostFocus = false)
    {
        // Passing true makes OnApplicationFocus, including the call at the end of this method,
        // press the title screen once it exists.
        ResetToTitleOnApplicationPauseFlag = withinStageLostFocus;

        Logger.Instance.Debug("ResetToTitle");

        MainPanel.CloseAllUI();

        if( AniMapName.g_Instance )
        {
            Destroy( AniMapName.g_Instance.gameObject );
        }
        if( MainScreenControll.g_Instance )
        {
            Destroy(MainScreenControll.g_Instance.gameObject);
        }
        if( QuestInfo.g_Instance != null )
        {
            QuestInfo.LockMoving = false;
            Destroy(QuestInfo.g_Instance.gameObject);
        }
        if( StageWnd.Instance != null )
        {
            Destroy(StageWnd.Instance.gameObject);
        }
        if( TutorialWnd.Instance )
        {
            Destroy(TutorialWnd.Instance.gameObject);
        }
        if( NetworkTask.Instance != null )
        {
            // The network task is disconnected before its object is destroyed.
            NetworkTask.Instance.Disconnect();
            Destroy(NetworkTask.Instance.gameObject);
        }

        ClearRootGameObject();

        Cameras.Instance.CameraStageUI.SetActive(true);
        Cameras.Instance.CameraMain.SetActive(true);
        Cameras.Instance.UICameraStage.enabled = true;
        Cameras.Instance.UICameraMain.enabled = true;

        // This rebuilds the start-of-game state as Start does, with player data reset, every task
        // released, a new network task and a title task, but without setting the TitleControll
        // flags.
        PlayerParams.Reset();
        TaskScheduler.Instance.ReleaseAllTask();
        NetworkTask.Create();
        TaskScheduler.Instance.AddTask(new TitleTask(50));

        OnApplicationFocus();
    }

    private void OnApplicationFocus()
    {
        // Does nothing unless ResetToTitle asked for it. If no title controller exists yet, the
        // flag stays set so a later call tries again.
        if (!ResetToTitleOnApplicationPauseFlag)
            return;

        if (TitleControll.g_Instance != null)
        {
            TitleControll.g_Instance.TouchClick();
            ResetToTitleOnApplicationPauseFlag = false;
        }
    }

    /// <summary>
    /// The handle of search Token
    /// </summary>
    private void OnNotifyToken(string token) 
    {
        Logger.Instance.Warning(" OnNotifyToken token received");

        g_NotifyToken = C2A_NotifyToken.Load(token);
    }

    /// <summary>
    /// Set while a back-key confirmation is open and cleared by both buttons of each dialog, so
    /// repeated presses cannot stack dialogs.
    /// </summary>
    private bool IsPressBackConfirmShowing;
    public void OnPressBack()
    {
        // Back presses are ignored while the loading screen exists.
        if (NowLoading.g_Instance != null)
        {
            return;
        }

        if (IsPressBackConfirmShowing)
        {
            return;
        }

        /// quest
        if (StageWnd.Instance != null)
        {
            // Inside a stage the dialog offers a return to the title instead of quitting, and
            // tutorial stages ignore the key.
            if (_STAGE_.IsTutorialStage(StageWnd.Instance.StageID))
            {
                /// no response in tutorial-quest
                return;
            }
            
            IsPressBackConfirmShowing = true;
            CommonAskWnd.CreateCommonYesNoWnd(string.Empty, _STRING_.GetString(687), 
                (() => 
                {
                    ResetToTitle();
                    IsPressBackConfirmShowing = false;
                    return true;
                }),(()=>
                {
                    IsPressBackConfirmShowing = false;
                    return true;
                }));

            return;
        }

        /// exit game?
        IsPressBackConfirmShowing = true;
        // Outside a stage, confirming quits the application through Native.
        CommonAskWnd.CreateCommonYesNoWnd(_STRING_.GetString(1011), _STRING_.GetString(1023),
            (() =>
             {
                 Native.Instance.Quit();
                 IsPressBackConfirmShowing = false;

                 return true;

             }), (() =>
                 {
                     IsPressBackConfirmShowing = false;
                     return true;
                 }));
    }

    private void FixedUpdate()
    {
        // FixedUpdate, Update and LateUpdate each forward their Unity tick to the shared task
        // scheduler.
        TaskScheduler.Instance.FixedUpdate();
    }

    private void Update()
    {
        if( Input.GetKeyDown( KeyCode.Escape) )
        {
            OnPressBack();
        }

        // Check for the close all UI request
        if( SingletonMonoBehaviour<FunctionOption>.Instance.CloseMainScreenAllUiNow )
        {
            // The request flag is cleared before closing, so each request closes the UI once.
            SingletonMonoBehaviour<FunctionOption>.Instance.CloseMainScreenAllUiNow = false;
            MainPanel.CloseAllUI();
        }

        TaskScheduler.Instance.Update();
    }

    private void LateUpdate()
    {
        TaskScheduler.Instance.LateUpdate();
    }

    private void OnDestroy()
    {
        // Tasks are released and then one more LateUpdate pass is run while this object is
        // destroyed.
        TaskScheduler.Instance.ReleaseAllTask();
        TaskScheduler.Instance.LateUpdate();
    }


    public void HandleM2C_LinkPurchaseBuyEnd(M2C_LinkPurchaseBuyEnd recvparam)
    {
        if( !SingletonMonoBehaviour<FunctionOption>.Instance.EnableLink ) return;
        // LinkPurchaseBuyEndConsume never yields a value, so StartCoroutine runs it to completion
        // within this call.
        StartCoroutine( LinkPurchaseBuyEndConsume(recvparam) );
    }

    public static IEnumerator LinkPurchaseBuyEndConsume(M2C_LinkPurchaseBuyEnd recvparam)
    {
        if( !SingletonMonoBehaviour<FunctionOption>.Instance.EnableLink )  yield break;

        // The purchase event is sent only when AppsFlyerManager is ready, and the rest runs either
        // way.
        if (AppsFlyerManager.g_Ready)
        {
            TrackPurchaseEvent(recvparam);
        }

        if( BuyPointWnd.g_Instance != null )
        {
            BuyPointWnd.g_Instance.CloseWnd();
        }
        NowLoading.DestroyNowLoading();

        // After the buy window and loading screen close, a notice with string 337 is shown and
        // FunctionOption.ResetToTitleAtLostFocus is set.
        CommonAskWnd.CreateCommonAskWnd(string.Empty, _STRING_.GetString(337), null, null, "CalraRio/Common/CommonAskWnd");
        SingletonMonoBehaviour<FunctionOption>.Instance.ResetToTitleAtLostFocus = true;

        GamePrefs.LinkBuyWaiting = false;
        Application.runInBackground = false;
    }

    private static void TrackPurchaseEvent(M2C_LinkPurchaseBuyEnd recvparam)
    {
        _IAB_ iabtable = _GAME_SETTING_<string, _IAB_>.GetData(recvparam.sProductID);  // productID
        Logger.Instance.Warning("pre af_purchase recvparam.sProductID=" + recvparam.sProductID);

        // An unknown product ID logs the warning and sends no event.
        if( iabtable == null ) return;
        string OSName = "NA";
        OSName = "ANDROID";

        // For example, nPoint 100 and nFreePoint 10 give "ANDROID:100;FREE:10;".
        String content_type = String.Format("{0}:{1};FREE:{2};", OSName, iabtable.nPoint, iabtable.nFreePoint);
        Dictionary<string, string> eventValues = new Dictionary<string, string>();

        // world, linkauthID, CharacterID
        eventValues.Add("world", PlayerParams.Instance.AccServerID.ToString() );
        eventValues.Add("linkauthID", g_LinkAuthID );
        eventValues.Add("CharacterID", PlayerParams.Instance.LoginID.ToString());

        // af_revenue, af_content_type, af_content_id, af_quantity, af_currency, af_order_id
        eventValues.Add("af_revenue", iabtable.nPrice.ToString());
        eventValues.Add("af_content_type", content_type);
        eventValues.Add("af_content_id", recvparam.sProductID );
        eventValues.Add("af_quantity", iabtable.nIcon.ToString() );
        eventValues.Add("af_currency", "JPY" );
        eventValues.Add("af_order_id", recvparam.sOrderID );

        // All nine keys are distinct, so none of the Add calls collides.
        AppsFlyer.trackRichEvent("af_purchase", eventValues );
        Logger.Instance.Warning("ensure af_purchase ");
    }

}
