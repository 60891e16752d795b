/*
 * Drives the title-screen login flow: it shows the title window, reacts to account-server replies,
 * and hands the player from the account server to a map server before creating the main task.
 * Entry goes through TitleClick, which either requests an account with a link auth token, runs
 * C2A_Login, or replays the last stored A2C_EntryWorld; OnA2C_LinkAuthId and
 * OnA2C_CheckContinueCode call TitleClick again. The connecting coroutines reconnect NetworkTask,
 * wait until the status is no longer idle or connecting, and only then post the next packet.
 * Shared state lives in GameMainObject.g_pAccount, PlayerParams.m_lLoginID,
 * NetworkTask.MapConnection and two static entry-world fields that outlive any one TitleTask.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TELRELIN.Network.Protocols;
using TELRELIN.Game;
using TELRELIN.GameData;
using TELRELIN.Client;
using TELRELIN.Network.Protocols.Structure;
using TELRELIN.Utilities;
using TELRELIN.Tasks.Base;
using TELRELIN.NetworkTasks;

namespace TELRELIN.Tasks
{
    public class TitleTask : Tasks.Base.Task
    {
        /// <summary>
        /// Message ID that HandleMessage answers by showing the title window again.
        /// </summary>
        public const int Message_ExitCreateCharacter = 20001;
        /// <summary>
        /// Current title window. OnNoAccount destroys it and sets it to null, and OnA2C_Note tests
        /// for that null to decide whether to rebuild it.
        /// </summary>
        private TitleControll m_TitleControll;

        #region Constructor

        public TitleTask(int priority)
            : base(TaskType.TITLE, priority)
        {
        }

        #endregion Constructor

        private static TELRELIN.Data.PlayerParams PlayerParams
        { get { return TELRELIN.Data.PlayerParams.Instance; } }

        #region Task Events

        public override void OnAddTask()
        {
            ShowTitleWnd();
        }

        public override void OnRelease()
        {
            // The Unity object test is false once the screen has been destroyed, so a screen that
            // is already gone is skipped.
            if (CreateCharacterControll.Instance)
            {
                UnityEngine.Object.Destroy(CreateCharacterControll.Instance.gameObject);
            }

            if (m_TitleControll != null)
            {
                UnityEngine.Object.Destroy(m_TitleControll.gameObject);
            }
        }

        /// <summary>
        /// Every message is logged and null is returned in all cases; only
        /// Message_ExitCreateCharacter has an effect, rebuilding the title window.
        /// </summary>
        public override System.Object HandleMessage(Message message)
        {
            Logger.Instance.Warning(" HandleMessage get " + message.ID);

            int msgId = message.ID;
            if (msgId == Message_ExitCreateCharacter)
            {
                ShowTitleWnd();
            }

            return null;
        }

        #endregion Task Events

        #region Network Handles

        /// <summary>
        /// An empty account in the reply asks the player whether to leave character creation:
        /// confirming resets the game to the title, and the cancel delegate added to m_ExitFunc
        /// returns false. A non-empty account becomes the global account and starts a fresh
        /// C2A_Login.
        /// </summary>
        public void OnA2C_CreateCharacter(A2C_CreateCharacter protocol)
        {
            Logger.Instance.Notice(" -- -- -- A2C_CreateCharacter -- -- -- protocol.pAccount = " + protocol.pAccount);

            if (protocol.pAccount == string.Empty)
            {
                System.Func<bool> exitCreate = delegate()
                {
                    GameMainObject.Instance.ResetToTitle(false);
                    return true;
                };

                System.Func<bool> cancel = delegate()
                {
                    return false;
                };

                CommonAskWnd wnd = CommonAskWnd.CreateCommonAskWnd(TELRELIN.GameData._STRING_.GetString(1017u),
                                                     TELRELIN.GameData._STRING_.GetString(612u), exitCreate);
                wnd.m_ExitFunc += cancel;
            }
            else
            {
                // Only plain accounts are remembered across runs. Accounts starting with fb_, gl_
                // or amg_ (the prefix OnA2C_LinkAuthId builds) stay in memory only, so "amg_123"
                // is not stored but "abc" is.
                if (!protocol.pAccount.StartsWith("fb_", StringComparison.Ordinal) &&
                    !protocol.pAccount.StartsWith("gl_", StringComparison.Ordinal) &&
                    !protocol.pAccount.StartsWith("amg_", StringComparison.Ordinal))
                {
                    PlayerPrefs.SetString("Account", protocol.pAccount);

                }

                // Save runs on both branches, so it also flushes any preference change made
                // earlier and still pending.
                PlayerPrefs.Save();
                GameMainObject.g_pAccount = protocol.pAccount;
                GameMainObject.Instance.StartCoroutine(C2A_Login());
            }
        }

        public void OnA2C_NoAccount(A2C_NoAccount protocol)
        {
            OnNoAccount();
        }

        public void OnA2C_Note(A2C_Note protocol)
        {
            // Note 208 gets a callback that opens an external URL and exits. Every other note
            // passes null for both buttons.
            System.Func<bool> go = null;

            if (protocol.uNoteID == 208)
            {
                go = delegate()
                { return Native.Instance.OpenExecutableURLThenExit(); };
            }

            _STRING_ notestr = _GAME_SETTING_<uint, _STRING_>.GetData(protocol.uNoteID);
            // A note is shown when its ID has a string entry or the server sent parameters. With
            // no entry, the parameters are formatted through a bare "{0}" template.
            if (notestr != null || protocol.Params.Length > 0)
            {
                string content = string.Format((notestr != null ? notestr.pString : "{0}"),
                                               protocol.Params);

                CommonAskWnd.CreateCommonAskWnd(TELRELIN.GameData._STRING_.GetString(110), content, go, go);
            }

            // The title window is rebuilt only when OnNoAccount has removed it, so the note is
            // followed by a title screen.
            if (m_TitleControll == null)
            {
                ShowTitleWnd();
            }
        }

        public void OnA2C_InputContinueCode(A2C_InputContinueCode protocol)
        {
            // Runs as a coroutine on GameMainObject because handling this reply has to wait for a
            // reconnect.
            GameMainObject.Instance.StartCoroutine(_A2C_InputContinueCode(protocol));
        }

        public void OnA2C_CheckContinueCode(A2C_CheckContinueCode protocol)
        {
            // Clearing MapConnection makes TitleClick skip its entry-world replay branch. With the
            // account already set by _A2C_InputContinueCode, it goes to C2A_Login.
            NetworkTask.Instance.MapConnection = null;

            TitleClick();
        }

        public void OnA2C_LinkAuthId(A2C_LinkAuthId protocol)
        {
            Logger.Instance.Warning(" TtlTask A2C_LinkAuthId get " + protocol.sLinkAuthId);

            // The amg_ prefix is one that OnA2C_CreateCharacter keeps out of PlayerPrefs.
            GameMainObject.g_pAccount = "amg_" + protocol.sLinkAuthId;
            GameMainObject.g_LinkAuthID = protocol.sLinkAuthId;

            GameMainObject.Instance.StartCoroutine(AppsFlyerSetCustomerID(protocol.sLinkAuthId));
            // Now that g_pAccount is non-empty, TitleClick takes the replay or C2A_Login branch
            // instead of requesting another link auth token.
            TitleClick();
        }

        /// <summary>Wait for AppsFlyer ready, then set CustomerID= Link AuthID </summary>
        /// <param name="linkAuthID">A2C_LinkAuthId.sLinkAuthId</param>
        private IEnumerator AppsFlyerSetCustomerID(string linkAuthID)
        {
            // Readiness is checked once per frame. The customer ID is set only after g_Ready turns
            // true, and the wait is abandoned with a debug log once the elapsed-time check below
            // trips.
            System.DateTime whenStartWait = System.DateTime.Now;
            while (false == AppsFlyerManager.g_Ready)
            {
                if ((System.DateTime.Now - whenStartWait).Minutes > 5)
                {
                    Logger.Instance.Debug(" Failed for AppsFlyer.setCustomerUserID({0}) ", linkAuthID);
                    yield break;
                }
                yield return null;
            }

            AppsFlyer.setCustomerUserID(linkAuthID);
            Logger.Instance.Debug(" AppsFlyer.setCustomerUserID({0}) ", linkAuthID);
        }
        #endregion Network Handles

        #region Static Network Handles

        public static IEnumerator A2C_EntryWorld(A2C_EntryWorld protocol)
        {
            NetworkTask nettask = NetworkTask.Instance;
            // A port of zero means no map server was given, so the connection is reset and nothing
            // is sent.
            if (protocol.wPort == 0)
            {
                nettask.ResetConnection();
                yield break;
            }

            // The login ID, account server ID and map connection are stored before connecting. The
            // whole protocol is kept in _lastEntryWorld so that TitleClick can replay it later
            // without asking the account server again.
            PlayerParams.m_lLoginID = protocol.login_id;
            PlayerParams.AccServerID = protocol.uAccSvrID;
            NetworkTask.Instance.MapConnection = new ServerConnection(protocol.pIP, protocol.wPort, 3f);
            nettask.Reconnect(NetworkTask.Instance.MapConnection);
            _lastEntryWorld = protocol;
            _receiveLastEntryWorldTime = DateTime.Now;

            // C2M_MapLogin can only go out once the reconnect has settled, so the coroutine yields
            // until the status leaves idle or connecting.
            yield return new WaitWhile(() => nettask.ConnectStatus.IsIdelOrConnecting());
            /// Waiting a period time for last Connect / Disconnect process accomplish
            if (nettask.ConnectStatus.IsDisconnected())
            {
                // The timestamp is set just before the wait, so this measures how long this
                // attempt took. Past three minutes, the login ID and map connection are cleared,
                // which sends the next TitleClick to a fresh C2A_Login. Under three minutes they
                // are kept, and a later TitleClick replays this protocol.
                if (DateTime.Now - _receiveLastEntryWorldTime > TimeSpan.FromMinutes(3.0))
                {
                    PlayerParams.m_lLoginID = 0;
                    NetworkTask.Instance.MapConnection = null;
                }
                yield break;
            }


            // The invite ID comes from the protocol here, while M2C_EntryWorld uses the stored
            // PlayerParams.m_pInviteId.
            NetworkTask.PostPacket(new C2M_MapLogin() {
                login_id = protocol.login_id,
                notify_token = GameMainObject.g_NotifyToken,
                pVerifyToken = protocol.pVerifyToken,
                pInviteID = protocol.pInviteID,
                ClientInfo = Native.Instance.ClientInfo,
            });
        }

        /// <summary>
        /// Same connect-then-login sequence as A2C_EntryWorld, but for an entry order from the map
        /// server. It stores no login ID, timestamp or replay state, and a failed connection simply
        /// ends the coroutine.
        /// </summary>
        public static IEnumerator M2C_EntryWorld(M2C_EntryWorld protocol)
        {
            NetworkTask nettask = NetworkTask.Instance;
            if (protocol.wPort == 0)
            {
                nettask.ResetConnection();
                yield break;
            }

            NetworkTask.Instance.MapConnection = new ServerConnection(protocol.pIP, protocol.wPort, 3f);
            nettask.Reconnect(NetworkTask.Instance.MapConnection);

            yield return new WaitWhile(() => nettask.ConnectStatus.IsIdelOrConnecting());
            if (nettask.ConnectStatus.IsDisconnected())
            {
                yield break;
            }

            NetworkTask.PostPacket(new C2M_MapLogin() {
                login_id = protocol.login_id,
                notify_token = GameMainObject.g_NotifyToken,
                pVerifyToken = protocol.pVerifyToken,
                pInviteID = PlayerParams.m_pInviteId,
                ClientInfo = Native.Instance.ClientInfo,
            });
        }

        static void ApplyFunctionSwitch(TELRELIN.Network.Protocols.Structure.FunctionSwitch protocol)
        {
            // Builds one debug line from each flag and its index, such as "FunctionSwitch
            // [0]=1,[1]=0,".
            var text = protocol.flags.Select((f, i) => new { f, i })
                                  .Aggregate("FunctionSwitch ", (s, x) => { return s + "[" + x.i + "]=" + x.f + ","; });
            Logger.Instance.Debug(text);

            var testOption = TestOption.Instance;
            // Each test option turns on only for a flag value of exactly 1. Any other value, 2
            // included, leaves it false.
            testOption.m_HideQstCatchMob3D = (1 == protocol[FunctionSwitch.FLAG.HIDE_QSTCATCH_MOB3D]);
            testOption.m_HideQstCatchRwdList = (1 == protocol[FunctionSwitch.FLAG.HIDE_QSTCATCH_RWDLIST]);
            testOption.m_HideQstCatchAll = (1 == protocol[FunctionSwitch.FLAG.HIDE_QSTCATCH_ALL]);
            testOption.m_QstInfoDetailAsItemRoot = (1 == protocol[FunctionSwitch.FLAG.TEST_QSTCATCH_AS_ITEMROOT]);

            var atd = FunctionOption.Instance.Attendances;
            // Attendance settings take the raw flag values rather than a test against 1.
            atd.Monthly25DRewards = protocol[FunctionSwitch.FunctionFlag.MonthlyLogin25DayRewards];
            atd.Accumulation30DRewards = protocol[FunctionSwitch.FunctionFlag.AccumulationLogin30DayRewards];
            atd.Keep10DRewards = protocol[FunctionSwitch.FunctionFlag.KeepLogin10DayRewards];
            atd.DailyWheelLottery = protocol[FunctionSwitch.FunctionFlag.DailyWheelLottery];
        }

        public static void HandleM2C_MapLogin(M2C_MapLogin protocol)
        {
            // The reply is packed only to log its size, and only in debug builds.
            if (UnityEngine.Debug.isDebugBuild)
            {
                var pack = protocol.Pack();
                Logger.Instance.Debug("HandleM2C_MapLogin {0} bytes", pack.Length);
            }

            // A failed map login resets the connection and returns before any player state is
            // touched.
            if (!protocol.is_succeeded)
            {
                NetworkTask.Instance.ResetConnection();
                return;
            }
            else
            {
                // Bug-report upload starts only after a successful login, and only when the
                // capturer exists and the preference allows it.
                if (ExceptionCapturer.Instance && GamePrefs.BugReport)
                {
                    ExceptionCapturer.Instance.StartUploadCoroutine();
                }
            }

            ApplyFunctionSwitch(protocol.FunctionSwitch);


            PlayerParams.Guilds.GuildSetup(protocol.guild);

            // Follow-up data requests are posted right after login, before the task switch below.
            NetworkTask.PostPacket(new C2M_Government());
            NetworkTask.PostPacket(new C2M_RequestPoolDrawData());
            NetworkTask.PostPacket(new C2M_RequestStage());

            if (TELRELIN.Game.FEAT.ENABLE)
            {
                NetworkTask.PostPacket(new C2M_FeatLoad());
            }

            var group = protocol.group;
            // A group_id of 0 means no group, which is stored as null.
            PlayerParams.m_Group = (group.group_id != 0) ? group : null;
            // An existing MAIN task is reused, or one is added with priority 50, before TITLE is
            // released. A task therefore exists to receive SelfData.
            MainTask MainTask = (MainTask)TELRELIN.Tasks.Base.TaskScheduler.Instance.GetTask(TELRELIN.Tasks.Base.TaskType.MAIN);
            if (MainTask == null)
            {
                TELRELIN.Tasks.Base.TaskScheduler.Instance.AddTask(MainTask = new MainTask(50));
            }
            TELRELIN.Tasks.Base.TaskScheduler.Instance.ReleaseTask(TELRELIN.Tasks.Base.TaskType.TITLE);
            MainTask.HandleM2C_SelfData(protocol.SelfData);

            // Without a main screen, the method returns here and skips the group window and the
            // button and panel resets at the end.
            if (MainScreenControll.g_Instance == null)
            {
                Logger.Instance.Warning("HandleM2C_MapLogin break by after handle SelfData but MainScreen inst is null");
                return;
            }

            var partners = new List<TELRELIN.Network.Protocols.Structure.DB_CLIENT_DATA>();
            // Each partner ID in the group is matched against the partner records sent with the
            // login. When the player's own ID has no record, PlayerParams.ToClientData fills it
            // in, and IDs matching neither are dropped. For partners [A, self, C] with a record
            // only for A, the list becomes [A, self].
            for (int i = 0; i < group.partners.Length; ++i)
            {
                var partnerId = group.partners[i];
                var partner = Array.Find<DB_CLIENT_DATA>(protocol.partners, delegate(DB_CLIENT_DATA p)
                {
                    return p.login_id == partnerId;
                });
                if (partner == null && PlayerParams.m_lLoginID == group.partners[i])
                {
                    partner = PlayerParams.ToClientData();
                }

                if (partner != null)
                {
                    partners.Add(partner);
                }
            }

            // A group window is created only when none exists; an existing one is left untouched.
            // Having no group or an empty partner list destroys it.
            if (group.group_id != 0 && group.partners.Length > 0 && GroupInfo.g_Instance == null)
            {
                GroupInfo.Create().SetData(partners.ToArray());
            }
            else if (group.group_id == 0 || group.partners.Length <= 0)
            {
                if (GroupInfo.g_Instance != null)
                {
                    UnityEngine.Object.Destroy(GroupInfo.g_Instance.gameObject);
                }
            }

            MainScreenControll.g_Instance.CloseMainFunctionButtons();
            AttribWnd.g_BottomPanelType = AttribWnd.BottomPanelType.Personal;
        }

        /// <summary>
        /// Starts the continue-code exchange on GameMainObject's coroutine runner; the reply is
        /// handled by OnA2C_InputContinueCode.
        /// </summary>
        public void SendContinueCode(string ContinueCodeID, string ContinueCodePassword)
        {
            GameMainObject.Instance.StartCoroutine(ContinueCode(ContinueCodeID, ContinueCodePassword));
        }

        private IEnumerator ContinueCode(string continueCodeID, string continueCodePassword)
        {
            NowLoading.CreateNowLoading(5f, GameMainObject.Instance);
            // While maintenance is flagged, the loading overlay's timeout text becomes the
            // maintenance message.
            if (AssetBundleLoadWnd.IsMaintain)
            {
                NowLoading.g_Instance.m_TimeoutMsg = TELRELIN.GameData._STRING_.GetString(252u);
            }

            // Every attempt reconnects to the account server selected on the title screen.
            var connection = new ServerConnection(
                TitleControll.SelectedConnection.pIP,
                TitleControll.SelectedConnection.wPort
                , 3f
            );

            NetworkTask nettask = TELRELIN.NetworkTasks.NetworkTask.Instance;
            nettask.Reconnect(connection);

            yield return new WaitWhile(() => nettask.ConnectStatus.IsIdelOrConnecting());

            // Link SDK test commands run here, before the code is submitted. DoLinkTest returns at
            // once unless its test flag is set.
            if (FunctionOption.Instance.EnableLink)
            {
                DoLinkTest(continueCodeID, continueCodePassword);
            }

            C2A_InputContinueCode send = new C2A_InputContinueCode();
            send.ContinueID = continueCodeID;
            // Only the MD5 of the password is sent, taken from its bytes in the platform's default
            // encoding.
            send.Password = Utility.CalcMD5String(System.Text.Encoding.Default.GetBytes(continueCodePassword));
            TELRELIN.NetworkTasks.NetworkTask.Instance.SendPacketAccount(send);
        }

        /// <summary>
        /// Debug hook: the password field selects a link SDK command and the ID field carries its
        /// argument. For example, password "lat" with ID "abc" sends C2A_LinkAuthToken with token
        /// "abc". Unmatched passwords do nothing.
        /// </summary>
        private void DoLinkTest(string ContinueCodeID, string ContinueCodePassword)
        {
            if (!TestOption.Instance.m_bTestLinkIAB) { return; }

            Logger.Instance.Notice(" == == == #TEST Link IAB.op=" + ContinueCodePassword);

            /// "lat"  GetLinkAuthToken
            if ("lat" == ContinueCodePassword)
            {
                Logger.Instance.Notice(" == C2A_LinkAuthToken ");
                C2A_LinkAuthToken msg_lAT = new C2A_LinkAuthToken();
                msg_lAT.sLinkAuthToken = ContinueCodeID;

                TELRELIN.NetworkTasks.NetworkTask.Instance.SendPacketAccount(msg_lAT);
            }
            /// "lpcs"
            else if ("lpcs" == ContinueCodePassword)
            {
                Logger.Instance.Notice(" == LnkPur.ChBySet()");
                LinkPurchase.CheckSettingAvailable((LinkErrorHandle.ResultCode result) => {
                    Logger.Instance.Warning(" ChBySet result =" + result + " ");
                });
            }
            /// "lpca"
            else if ("lpca" == ContinueCodePassword)
            {
                Logger.Instance.Notice(" == LnkPur.ChByAge ");
                LinkPurchase.CheckAgeAvailable((LinkErrorHandle.ResultCode result) => {
                    Logger.Instance.Warning(" ChByAge result =" + result + " ");
                });
            }
            /// "lpgp" lnk_purchase_get_products
            else if ("lpgp" == ContinueCodePassword)
            {
                Logger.Instance.Notice(" == Obsolete: ");
            }
            /// "lpfp" lnk_purchase_fetch_product
            else if ("lpfp" == ContinueCodePassword)
            {
                Logger.Instance.Notice(" == LnkPur.FetPro ");

                Logger.Instance.Notice(" == TODO: LnkPur.FetPro[[..]]");
            }
            /// "lpb" BUY; 
            else if ("lpb" == ContinueCodePassword)
            {
                PlayerParams.m_lLoginID = 6205382806608509961;
                PlayerParams.AccServerID = 8;

                string purchaseInfo = BuyPointObj.GetLinkPurchaseBuyGameInfo(WalletType.Android);
                Logger.Instance.Notice(" == LnkPur.Buy(" + ContinueCodeID + ") game_info=" + purchaseInfo);
                LinkPurchase.BuyProduct(/*ProductID*/ContinueCodeID, purchaseInfo,
                    (string productId, string gameInfo, LinkErrorHandle.ResultCode result) => {
                        Logger.Instance.Warning("result =" + result
                            + ", gameInfo =" + gameInfo);
                    });
            }
            /// "rlat"  R_RestoreLinkAccountToken
            else if ("rlat" == ContinueCodePassword)
            {
                Logger.Instance.Notice(" == RestoreLinkAuthToken ");
                LinkAuth.RestoreLinkAccount(
                    (LinkErrorHandle.ResultCode resultCode, string linkAuthToken) => {
                        Logger.Instance.Warning(" RestoreLinkAccount res:{0} token:{1} ",
                            resultCode, linkAuthToken);
                    });
            }
            /// "clat"  Connect
            else if ("clat" == ContinueCodePassword)
            {
                Logger.Instance.Notice(" == ConnectLinkAuthToken ");
                LinkAuth.BackupLinkAccount();
                LinkAuth.BackupLinkAccount();
            }
            /// "ftest"  ForTestLinkSDK
            else if ("ftest" == ContinueCodePassword)
            {
                Logger.Instance.Notice(" == ForTestLinkSDK ");
                // "ftest" toggles the ForTestLinkSDK component, removing it when present and
                // adding it when absent.
                var comp = GameMainObject.Instance.gameObject.GetComponent<ForTestLinkSDK>();
                if (comp != null)
                    GameMainObject.Instance.gameObject.DestroyComponentIfGot<ForTestLinkSDK>();
                else
                    GameMainObject.Instance.gameObject.AddComponent<ForTestLinkSDK>();
            }
            /// "lci"  ForceConsume 
            else if ("lci" == ContinueCodePassword)
            {
                LinkPurchase.ForceConsume((string productId, string result) => {
                    Logger.Instance.Warning(" lci result = " + result + ", productId = " + productId);
                });
            }
        }

        ///  Continue Code responses
        private IEnumerator _A2C_InputContinueCode(A2C_InputContinueCode protocol)
        {
            // An empty account in the reply ends the coroutine without any action. Otherwise the
            // account is adopted and saved, the account server is reconnected, and
            // C2A_CheckContinueCode is sent. OnA2C_CheckContinueCode then logs in through
            // TitleClick.
            if (!string.IsNullOrEmpty(protocol.Account))
            {
                GameMainObject.g_pAccount = protocol.Account;
                PlayerPrefs.SetString("Account", protocol.Account);

                NowLoading.CreateNowLoading(5f, GameMainObject.Instance);
                if (AssetBundleLoadWnd.IsMaintain)
                {
                    NowLoading.g_Instance.m_TimeoutMsg = TELRELIN.GameData._STRING_.GetString(252u);
                }
                var connection = new ServerConnection(
                    TitleControll.SelectedConnection.pIP,
                    TitleControll.SelectedConnection.wPort
                    , 3f
                );
                NetworkTask nettask = TELRELIN.NetworkTasks.NetworkTask.Instance;
                nettask.Reconnect(connection);

                yield return new WaitWhile(() => nettask.ConnectStatus.IsIdelOrConnecting());

                C2A_CheckContinueCode send = new C2A_CheckContinueCode();
                send.Account = protocol.Account;
                send.ContinueID = protocol.ContinueID;
                nettask.SendPacketAccount(send);
            }
        }

        /// <summary>
        /// Removes the character-creation screen first so it does not stay beneath the title
        /// window, then builds a new title window bound to this task.
        /// </summary>
        public void ShowTitleWnd()
        {
            if (CreateCharacterControll.Instance)
            {
                UnityEngine.Object.Destroy(CreateCharacterControll.Instance.gameObject);
            }

            m_TitleControll = TitleControll.Create(this);
        }

        public static IEnumerator C2A_Login()
        {
            Logger.Instance.Notice(" C2A_Login ");

            // An existing loading overlay is reused by raising its limit to 8 instead of creating
            // a second one.
            if (NowLoading.g_Instance == null)
            {
                NowLoading.CreateNowLoading(8f);

            }
            else
            {
                NowLoading.g_Instance.SetMaxTime(8f);
            }
            if (AssetBundleLoadWnd.IsMaintain)
            {
                NowLoading.g_Instance.m_TimeoutMsg = TELRELIN.GameData._STRING_.GetString(252u);
            }
            var connection = new ServerConnection(
                TitleControll.SelectedConnection.pIP,
                TitleControll.SelectedConnection.wPort
                , 3f
            );
            NetworkTask nettask = TELRELIN.NetworkTasks.NetworkTask.Instance;
            nettask.Reconnect(connection);

            yield return new WaitWhile(() => nettask.ConnectStatus.IsIdelOrConnecting());
            // A connection that ends disconnected stops the coroutine before any login packet is
            // sent.
            if (nettask.ConnectStatus.IsDisconnected())
            {
                yield break;
            }

            C2A_Login send = new C2A_Login();
            send.pAccount = GameMainObject.g_pAccount;

            // The version is a fixed constant sent with every login.
            send.uVersion = 497452007u;
            send.ClientInfo = Native.Instance.ClientInfo;
            nettask.SendPacketAccount(send);
        }
        #endregion Static Network Handles

        #region Controll Handles

        /// <summary>
        /// Test window for entering a link auth token. The cancel callback copies tk into testToken
        /// and the label. Once that has happened, confirming sends tk whatever was typed; before
        /// that, the typed input is sent. Both callbacks return false.
        /// </summary>
        private void TestLinkAuthToken(string tk)
        {
            // The "DUMMY_LAT" token is swapped for a placeholder before it is shown for editing.
            if (tk == "DUMMY_LAT")
            {
                tk = "YOUR_TEST_LINK_AUTH_TOKEN";
            }

            string testToken = string.Empty;
            CommonInputWnd inputWnd = null;

            System.Func<bool> cancel = delegate()
            {
                testToken = tk;

                if (inputWnd != null)
                {
                    inputWnd.m_ContentLabel.text = testToken;
                }

                return false;
            };

            System.Func<string, bool> netGo = delegate(string input)
            {
                Logger.Instance.Notice(" TestLinkAuthToken get input=" + input);

                C2A_LinkAuthToken msg_lAT = new C2A_LinkAuthToken();
                if (string.Empty != testToken)
                {
                    msg_lAT.sLinkAuthToken = testToken;
                }
                else
                {
                    msg_lAT.sLinkAuthToken = input;
                }
                GameMainObject.Instance.StartCoroutine(
                    TELRELIN.NetworkTasks.NetworkTask.Instance.SendPacketC2A(msg_lAT));

                UnityEngine.Object.Destroy(inputWnd.gameObject);
                return false;
            };

            inputWnd = CommonInputWnd.CreateCommonInputWnd(tk, "Input Test Link Auth Token"
                                                        , netGo, cancel);
        }


        /// <summary>
        /// Picks one of three login paths from the current state. With no account, link-enabled
        /// builds send a link auth token (or open the test window), and the A2C_LinkAuthId reply
        /// sets the account and calls back here; without link, character creation begins. With a
        /// stored login ID and map connection, the last A2C_EntryWorld is replayed to the map
        /// server. Otherwise a full C2A_Login runs.
        /// </summary>
        public void TitleClick()
        {

            if (GameMainObject.g_pAccount == string.Empty)
            {

                Logger.Instance.Notice(" TitleClick GameMainObject.g_pAccount == '' ");

                if (FunctionOption.Instance.EnableLink)
                {
                    string token = LinkAuth.GetLinkAuthToken();

                    if (TestOption.Instance.m_bTestAimingLoginSDK)
                    {
                        TestLinkAuthToken(token);
                    }
                    else
                    {
                        C2A_LinkAuthToken msg_lAT = new C2A_LinkAuthToken();
                        msg_lAT.sLinkAuthToken = token;
                        GameMainObject.Instance.StartCoroutine(TELRELIN.NetworkTasks.NetworkTask.Instance.SendPacketC2A(msg_lAT));
                    }
                }
                else
                {
                    OnNoAccount();
                }
            }
            else if (PlayerParams.m_lLoginID != 0 && NetworkTask.Instance.MapConnection != null)
            {
                Logger.Instance.Notice(" TitleClick m_lLoginID != 0 ");

                NowLoading no = NowLoading.g_Instance;
                if (no == null)
                {
                    NowLoading.CreateNowLoading(8f);
                }
                else
                {
                    no.SetMaxTime(8f);
                }

                GameMainObject.Instance.StartCoroutine(A2C_EntryWorld(_lastEntryWorld));
            }
            else
            {
                Logger.Instance.Notice(" TitleClick C2A_Login ");

                GameMainObject.Instance.StartCoroutine(C2A_Login());
            }
        }

        /// <summary>
        /// Shows a transition, destroys the title window and clears the field so OnA2C_Note can
        /// tell it is gone, then continues in a coroutine.
        /// </summary>
        private void OnNoAccount()
        {
            Logger.Instance.Notice(" TtlTask OnNoAccount ");

            Switching.CreateSwitching(2.5f);
            if (m_TitleControll != null)
            {
                UnityEngine.Object.Destroy(m_TitleControll.gameObject);
                m_TitleControll = null;
            }

            GameMainObject.Instance.StartCoroutine(WaitOpeningThenCreateCharacter());
        }

        /// <summary>
        /// After a two-second wait the transition is removed. Non-mobile platforms, and builds
        /// whose opening movie option is None, go straight to character creation; other mobile
        /// builds play the movie first.
        /// </summary>
        private IEnumerator WaitOpeningThenCreateCharacter()
        {
            yield return new WaitForSeconds(2.0f);

            if (Switching.g_Instance)
            {
                UnityEngine.Object.Destroy(Switching.g_Instance.gameObject);
            }
            if (!UnityEngine.Application.isMobilePlatform)
            {
                CreateCharacterControll.Create();
                yield break;
            }
            if (ServerEnvironment.None == UrlOption.Instance.OpeningMovie)
            {
                CreateCharacterControll.Create();
                yield break;
            }

            OpeningMovie opening = OpeningMovie.Create(GameMainObject.Instance);
            // Checked at each end of frame. The loop ends when the movie object is destroyed,
            // finishes or fails, and character creation follows in all three cases.
            while (opening)
            {
                yield return new WaitForEndOfFrame();

                if (!opening)
                {
                    break;
                }
                if (opening.IsDone || opening.Failed)
                {
                    break;
                }
            }
            CreateCharacterControll.Create();
        }

        /// <summary>
        /// Kept static so the last entry-world order survives release of this task and can be
        /// replayed by a later TitleClick.
        /// </summary>
        static A2C_EntryWorld _lastEntryWorld;
        /// <summary>
        /// Set in A2C_EntryWorld just before its connect wait and compared against the time after
        /// it.
        /// </summary>
        static DateTime _receiveLastEntryWorldTime;

        #endregion Controll Handles
    }
}
