/*
 * Runs the title and login screen. Start loads the connection list, either from a bundled resource
 * or by download, and UpdateServerList rebuilds the server entries and counters from it.
 * SelectDefaultConnection then picks a server, and CheckCanLoginAndShowServerListStateUi chooses
 * between the server list, maintenance, a new-version prompt or the link path. Only when login may
 * proceed does Start load pending settings and patches, attach the title artwork, start the EULA
 * flow and play music. UpdateServerList must run before the selection and the state check, because
 * both read m_ServerList and the counters it fills; TouchClick reads them later too.
 */
using System;
using System.Collections;
using System.Diagnostics.CodeAnalysis;
using System.Text;
using System.Collections.Generic;
using TELRELIN;
using TELRELIN.Client;
using TELRELIN.Game;
using TELRELIN.GameData;
using TELRELIN.Tasks;
using UnityEngine;
using System.Linq;
using Client = TELRELIN.Client;
using NetworkTasks = TELRELIN.NetworkTasks;
using Logger = TELRELIN.Logger;

[SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable", Justification = "Unity Type")]
public class TitleControll : MonoBehaviour {

    /// <summary>
    /// Set by Create, which destroys the previous instance's GameObject first, so only the newest
    /// title window is kept.
    /// </summary>
    public static TitleControll g_Instance;
    public GameObject m_ButtonLeft;
    public GameObject m_ButtonRight;
    public GameObject m_SelectServer;
    public GameObject m_Menu;
    public GameObject m_Server;
    public GameObject m_ServerMenu;

    /// <summary>
    /// 接續碼
    /// </summary>
    public GameObject m_ContinueCodeBtn;   //接續碼按鈕
    public GameObject m_ContinueCode;      //接續碼窗
    public GameObject m_FBBtn;
    public GameObject m_GoogleBtn;

    public AgreeControl m_AgreeMenu;
    public GameObject m_LoginWnd;
    public GameObject BottomBar;

    public GameObject m_MaintainWnd;
    public GameObject m_MaintainBtn;
    public UILabel m_MaintainDetail;

    public UIGrid m_ServerGrid;
    public UILabel m_ServerNow;
    public UILabel m_Version;


    public UIInput m_ContinueCodeID;
    public UIInput m_ContinueCodePassWord;

    public static bool LoadSettingOnStart = false;
    public static bool LoadPatchOnStart = false;
    /// <summary>
    /// Static, so the chosen server survives the title window being destroyed and recreated; always
    /// written through SelectedConnection.
    /// </summary>
    protected static _CONNECTION_ _ConnectionData;
    public TitleTask m_TitleTask; // 這TitleControll控制title(登入)畫面
    /// <summary>
    /// The first connection marked as a maintenance entry; its pName fills the maintenance detail
    /// and its pIP is the URL opened by the maintenance button.
    /// </summary>
    private _CONNECTION_ m_MaintenanceObj;
    private readonly List<ServerSet> m_ServerList = new List<ServerSet>();

    #region Maintenance
    /// <summary>
    /// Both counters are reset and recounted by every UpdateServerList call, then read by the
    /// login-state check and TouchClick.
    /// </summary>
    private uint NewVersionConnections = 0;
    private uint AvailableConnections = 0;
    #endregion

    public static _CONNECTION_ SelectedConnection {
        get {
            return _ConnectionData;
        }
        // The map connection is cleared only when a different connection object is assigned;
        // assigning the same one keeps it.
        private set {
            if (_ConnectionData != value) {
                NetworkTasks.NetworkTask.Instance.MapConnection = null;
            }
            _ConnectionData = value;
        }
    }

    public static void SaveSelectedConnectionIdToPrefs() {
        // Stores 0 when nothing is selected, and SelectDefaultConnection later matches this id
        // against the listed entries.
        GamePrefs.LastLoginConnectionId = _ConnectionData == null ? 0 : _ConnectionData.id;
    }

    /// <summary>
    /// The new window is registered and given the task only when MainPanel exists and the
    /// duplicated resource is a GameObject.
    /// </summary>
    public static TitleControll Create(TitleTask task) {
        if (g_Instance != null) {
            Destroy(g_Instance.gameObject);
        }
        UnityEngine.Object o = Resources.Load("CalraRio/TitleWnd/TitleWnd");
        GameObject go = o.Duplicate(false) as GameObject;
        if (MainPanel.Instance && go != null) {
            go.transform.parent = MainPanel.Instance.Main;

            g_Instance = go.GetComponent<TitleControll>();
            g_Instance.m_TitleTask = task;
        }
        return g_Instance;
    }

    private void InitializeBottomBar() {
        // The left button backs up the link account on tap, and on a long press opens the
        // continue-code window when the test option is on.
        UIEventDispatcher eventDispatcher = UIEventDispatcher.Get(m_ButtonLeft);
        eventDispatcher.SetHowLongAsPressed(4);
        eventDispatcher.onTap += OnTapBindAccount;
        eventDispatcher.onPressed += OnPressedBindAccount;

        BoxCollider collider = m_ButtonLeft.GetComponent<BoxCollider>();
        collider.center = new Vector3(0, 0, -15);

        UIEventDispatcher.Get(m_ButtonRight).onTap += OnTapRestoreAccount;

        BoxCollider rcollider = m_ButtonRight.GetComponent<BoxCollider>();
        rcollider.center = new Vector3(0, 0, -15);

        BottomBar.SetActive(true);
    }

    private void Awake() {

        // Both inputs start with their prompt strings as text as well as default text;
        // ContinueCodeOpen restores the same values.
        m_ContinueCodeID.defaultText= _STRING_.GetString(746);
        m_ContinueCodeID.text = _STRING_.GetString(746);
        m_ContinueCodePassWord.defaultText = _STRING_.GetString(747);
        m_ContinueCodePassWord.text = _STRING_.GetString(747);

        // The bottom bar and agreement stay hidden until ShowLogo decides whether the EULA must be
        // shown.
        BottomBar.SetActive(false);

        m_AgreeMenu.SetActive(false);
        m_AgreeMenu.OnClickAgree += (AgreeControl menu) => {
            OnAgree();
        };

        // Escape acts like OnAgree but also hides the agreement menu, which OnAgree itself leaves
        // as it is.
        m_AgreeMenu.OnClickEsc += (AgreeControl menu) => {
            m_LoginWnd.SetActive(true);
            if (FunctionOption.Instance.EnableTitleButtons) {
                InitializeBottomBar();
            } else {
                BottomBar.SetActive(false);
            }
            m_AgreeMenu.SetActive(false);
        };

        UIEventListener.Get(m_SelectServer).onClick += delegate(GameObject o) {
            ToggleServerMenu();
        };
    }

    private void OnAgree() {
        m_LoginWnd.SetActive(true);
        if (FunctionOption.Instance.EnableTitleButtons) {
            InitializeBottomBar();
        } else {
            BottomBar.SetActive(false);
        }
    }

    /// <summary>
    /// When no environment is configured, it reads the bundled connection setting; otherwise it
    /// downloads from the filtered URL. On a download error it shows a dialog whose confirm quits
    /// the app and ends the coroutine early. In that case UpdateServerList is skipped, and Start
    /// goes on with an empty server list and zero counters.
    /// </summary>
    public IEnumerator LoadServerList() {
        string xml = string.Empty;
        if (UrlOption.Instance.Connection == ServerEnvironment.None) {
            if (Application.isMobilePlatform) Logger.Instance.Warning("Load Account Server list from local setting");
            xml = Resources.Load<TextAsset>("setting/connection").text;
        } else {
            string serverListUrl = UrlOption.Instance.ConnectionUrl;
            serverListUrl = Client.Native.Instance.FilterUrl(serverListUrl);
            Logger.Instance.Debug("Load Account Server list from [" + serverListUrl + "]");
            WWW www = new WWW(serverListUrl);
            yield return www;
            if (string.IsNullOrEmpty(www.error)) {
                xml = www.text;
            } else {
                Logger.Instance.Error("Download connection fail: {0}", new { www.error, serverListUrl });
                string message = _STRING_.GetStringOrDefeult(226) ?? "Can't get server connection info";
                CommonAskWnd.CreateCommonAskWnd(string.Empty, message, () => { Client.Native.Instance.Quit(); return true; }, () => false);
                yield break;
            }
        }

        // Empty text skips parsing, but the list is still rebuilt from whatever connection data is
        // already loaded.
        if (xml != string.Empty) {
            _CONNECTION_.Load(_GAME_SETTING_.ParseSettingFromXML(xml));
        }
        UpdateServerList();
    }

    /// <summary>
    /// For example, version name "1.2.0" with revision 345 gives "1.2.0r345". Debug builds add the
    /// setting MD5 and the patch hash as eight hex digits.
    /// </summary>
    public void SetVersionLabel() {
        m_Version.text = Client.Native.Instance.VersionName;
        m_Version.text += string.Format("r{0}", GameMainObject.Instance.FySvnRevision);
        if (!string.IsNullOrEmpty(_GAME_SETTING_.MD5) && Debug.isDebugBuild) {
            m_Version.text += "\nSetting: " + _GAME_SETTING_.MD5;
        }
        if (DataLoadManager.Instance.Manifest != null && Debug.isDebugBuild) {
            m_Version.text += string.Format("\nPatch: 0x{0:X8}", DataLoadManager.Instance.Manifest.TotalHash());
        }
    }

    /// <summary>
    /// Checks in priority order. Any available connection shows the server list and returns true.
    /// Otherwise, listed entries (all shut down or maintaining) show maintenance, and new-version
    /// servers prompt an update. If there is none of these, refund-state connections with link
    /// enabled open the login window, and anything else shows maintenance.
    /// </summary>
    bool CheckCanLoginAndShowServerListStateUi() {
        // Maintenance
        Action fnStateMaintain = () => {
            m_Server.SetActive(false);
            m_MaintainWnd.SetActive(true);
            // Falls back to string 5900 when no maintenance entry was found.
            m_MaintainDetail.text = (m_MaintenanceObj == null) ? _STRING_.GetString(5900) : m_MaintenanceObj.pName;
        };

        Action fnStateNewVersion = () => {
            m_Server.SetActive(false);
            string dialog = _STRING_.GetStringOrDefeult(208);
            // Uses a fallback text with the client version code when string 208 is missing.
            string text = dialog ?? string.Format("Connection not found: {0}", this.ClientVersion);
            Func<bool> onTheAskSure = () => {
                return Client.Native.Instance.OpenExecutableURLThenExit();
            };
            CommonAskWnd.CreateCommonAskWnd(_STRING_.GetString(226), text, onTheAskSure, () => false);
        };

        if (AvailableConnections > 0) {
            m_Server.SetActive(true);
            return true;
        } else if (m_ServerList.Count > 0) {
            fnStateMaintain();
            return false;
        } else if (NewVersionConnections > 0) {
            fnStateNewVersion();
            return false;
        } else {
            // 對於帳號系統不同步/找不到Server的處裡：
            //   目前的作法是定位為需要連結帳號，引導該帳號連結->complete後刪除該帳號重新開始

            _CONNECTION_[] allConnections = _GAME_SETTING_<uint, _CONNECTION_>.GetDataList().Where(c => c.state == _CONNECTION_.State.Refund).ToArray();
            if (allConnections.Length > 0 && FunctionOption.Instance.EnableLink) {
                OnAgree();
                return false;
            }

            fnStateMaintain();
            return false;
        }
    }

    /// <summary>
    /// -1 is SleepTimeout.NeverSleep, keeping the screen awake while loading. It is set to the
    /// user's preference only at the end, so an early exit leaves it at never sleep.
    /// </summary>
    private IEnumerator Start() {
        Screen.sleepTimeout = -1;
        SetVersionLabel();
        UIEventDispatcher.Get(m_MaintainBtn).onTap += OnTapOpenMaintainURL;

        if (SelectedConnection != null) {
            m_ServerNow.text = SelectedConnection.pName;
        }
        m_LoginWnd.SetActive(false);
        m_Menu.SetActive(false);

        yield return LoadServerList();
        SelectDefaultConnection();
        // A false result stops here, so the settings and patch loading, artwork, EULA flow and
        // music never start.
        if (!CheckCanLoginAndShowServerListStateUi()) { //是否應該完全拒絕登入
            yield break;
        }

        // Each flag is cleared before its load runs, so the load happens once per request even if
        // the title is shown again.
        if (LoadSettingOnStart) {
            LoadSettingOnStart = false;
            yield return SettingLoadWnd.LoadSetting();
        }
        if (LoadPatchOnStart) {
            LoadPatchOnStart = false;
            yield return AssetBundleLoadWnd.LoadPatch();
        }

        // The title artwork is parented to this window and moved to its layer, so it renders with
        // the same UI camera.
        GameObject go = DataLoadManager.Instance.LoadGameObject("Data/par0002/sys_op01", duplicate: true);
        go.transform.parent = transform;
        go.transform.localPosition = Vector3.zero;
        NGUITools.SetLayer(go, gameObject.layer);
        StartCoroutine(ShowLogo());
        if (GamePrefs.SystemMusic) {
            AudioClip clip = DataLoadManager.Instance.LoadAsAudioClip("Data/music/010/010");
            if (clip != null) {
                AudioSource Source = NGUITools.PlayMusic(clip);
                // Volume comes from the "BGMusic" preference, defaulting to full volume 1.
                Source.volume = PlayerPrefs.GetFloat("BGMusic", 1);
            }
        }
        Screen.sleepTimeout = GamePrefs.ScreenSleep ? SleepTimeout.SystemSetting : SleepTimeout.NeverSleep;
    }

    /// <summary>
    /// The server version is always read with the Android naming rule, whatever the platform.
    /// </summary>
    private static int GetServerVersion(_CONNECTION_ connection) {
        return connection.VersionByNameAndroid();
    }

    private int ClientVersion {
        get {
            return VersionInfoPlugin.Instance.VersionCode;
        }
    }

    /// <summary>
    /// maxVersion is the highest version among connections with an address. A client at or above it
    /// hides only servers older than the client; otherwise, servers newer than the client are
    /// hidden. For example, with client 10 and servers 9, 11 and 12, maxVersion is 12, so 11 and 12
    /// are hidden and 9 is listed. Server 11 counts as a new-version connection because it is below
    /// 12, while 12 does not. With client 12, server 11 is hidden and 12 is listed.
    /// </summary>
    private void UpdateServerList() {
        // Maintenance
        NewVersionConnections = 0;
        AvailableConnections = 0;

        // Old entries are destroyed first, so repeated calls don't stack duplicate rows in the
        // grid.
        m_ServerList.ForEach(s => Destroy(s.gameObject));
        m_ServerList.Clear();


        IEnumerable<_CONNECTION_> allConnections = _CONNECTION_.GetDataListWithinXmlOrder().Where(c => c != null);
        int v = ClientVersion;
        // DefaultIfEmpty(v) keeps Max from throwing when no connection has an address, making
        // maxVersion equal to the client version.
        int maxVersion = allConnections.Where(c => c.AddressAvailable).Select(c => GetServerVersion(c)).DefaultIfEmpty(v).Max();
        bool showRightsideAsMoreUpdated = v >= maxVersion;
        // The maintenance entry is searched among all non-null connections, including ones without
        // an address.
        m_MaintenanceObj = allConnections.FirstOrDefault(c => c.IsMaintainEntry);

        foreach (_CONNECTION_ connetion in allConnections) {
            if (!connetion.AddressAvailable) {
                continue;
            }
            // Refund-state connections are never listed; only the link path in the state check and
            // TouchClick looks at them.
            if (connetion.state == _CONNECTION_.State.Refund) {
                continue;
            }
            int connectionVersion = GetServerVersion(connetion);
            // Maintenance
            if (FunctionOption.Instance.EnableConnectionVersionFilter) {
                if (showRightsideAsMoreUpdated) {
                    if (v > connectionVersion) {
                        continue;
                    }
                } else {
                    if (v < connectionVersion) {
                        if (!connetion.isShutDown && connetion.state != _CONNECTION_.State.Maintain && connectionVersion < maxVersion) {
                            NewVersionConnections++;
                        }
                        continue;
                    }
                }
            }

            ServerSet server = DataLoadManager.Instance.LoadUI<ServerSet>("CalraRio/TitleWnd/Server");
            server.transform.parent = m_ServerGrid.transform;
            server.transform.localPosition = Vector3.zero;
            server.SetData(connetion);
            server.OnSelected += OnSetSelected;
            m_ServerList.Add(server);

            // Shut-down and maintaining servers are still listed, but only the others count toward
            // AvailableConnections.
            if (!connetion.isShutDown && connetion.state != _CONNECTION_.State.Maintain) {
                AvailableConnections++;
            }
        }
    }

    /// <summary>
    /// Prefers the last-used id among listed entries, even if that server is shut down. Otherwise
    /// it takes the first entry that isn't shut down and is in a loginable state. If neither
    /// exists, the previous selection stays.
    /// </summary>
    private void SelectDefaultConnection() {
        _CONNECTION_[] allConnections = m_ServerList.Select(so => so.ConnectionSetting).ToArray();
        _CONNECTION_ connection = allConnections
            .FirstOrDefault(c => c.id == GamePrefs.LastLoginConnectionId);
        if (connection == null) {
            connection = allConnections.FirstOrDefault(c => !c.isShutDown && c.CanLoginState);
        }
        if (connection != null) {
            m_ServerNow.text = connection.pName;
            SelectedConnection = connection;
        } else {
            Logger.Instance.Warning("Not any connection of default selected");
        }
    }

    /// <summary>
    /// Drops the current network connection before switching, then toggles the menu closed, since
    /// selection happens while it is open.
    /// </summary>
    private void OnSetSelected(_CONNECTION_ connection) {
        NetworkTasks.NetworkTask.Instance.Disconnect();
        m_ServerNow.text = connection.pName;
        SelectedConnection = connection;
        ToggleServerMenu();
    }

    /// <summary>
    /// Forces the grid to reposition and waits a frame before downloading the EULA. It shows the
    /// agreement when it hasn't been accepted, otherwise goes straight to the login window.
    /// </summary>
    IEnumerator ShowLogo() {
        m_ServerGrid.repositionNow = true;
        yield return new WaitForEndOfFrame();
        yield return m_AgreeMenu.DownloadEula();
        if(!CheckAgreeMenuThenShow()) {
            OnAgree();
        }
    }

    /// <summary>
    /// Without a maintenance entry, string 5901 is opened. With one, its pIP is used, and a
    /// fragment token "collect_env" (for example "page#x&amp;collect_env", split into "", "x" and
    /// "collect_env") appends environment data. An unparsable pIP is logged and opened as it is.
    /// </summary>
    void OnTapOpenMaintainURL(GameObject go) {
        string mtUrl = _STRING_.GetString(5901);
        if (m_MaintenanceObj != null) {
            mtUrl = m_MaintenanceObj.pIP;
            try {
                string fragment = (new Uri(mtUrl).Fragment) ?? string.Empty;
                bool hasCollectEnvKeywordKey = fragment.Split('#', '&').Any(f => f == "collect_env");
                if (hasCollectEnvKeywordKey) {
                    mtUrl = SetOptionWnd.CollectEnvironmentToQueryString(mtUrl);
                }
            } catch (Exception ex) {
                Logger.Instance.Warning("original not valid uri: " + ex);
            }
        }
        Logger.Instance.Debug(" 1013 TODO OnTapOpenMaintainURL=" + mtUrl);
        Application.OpenURL(mtUrl);
    }

    bool CheckAgreeMenuThenShow()
    {
        // A missing preference reads as 0, meaning not accepted. Returns true only when the
        // agreement menu was shown.
        int Agree = PlayerPrefs.GetInt(m_AgreeMenu.EulaPrefKey, 0);
        if (Agree == 0)
        {
            m_AgreeMenu.SetActive(true);
            BottomBar.SetActive(false);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Holds the running coroutine so a repeated tap restarts the flow instead of running several
    /// at once.
    /// </summary>
    Coroutine DownloadAgreeThenCheckShowCo;
    IEnumerator DownloadAgreeThenCheckShow() {
        yield return m_AgreeMenu.DownloadEula();
        if (!CheckAgreeMenuThenShow()) {
            m_TitleTask.TitleClick();
        }
    }

   
    /// <summary>
    /// When link is enabled, no server is listed, available or newer, and refund connections exist,
    /// this opens the refund window once with a link token. Otherwise it re-downloads the EULA and
    /// calls TitleClick only if it is already accepted.
    /// </summary>
    public void TouchClick() {
        int linkServerNumber = _GAME_SETTING_<uint, _CONNECTION_>.GetDataList().Count(c => c.state == _CONNECTION_.State.Refund);
        if (FunctionOption.Instance.EnableLink && !(0 < AvailableConnections || 0 < m_ServerList.Count || 0 < NewVersionConnections) && 0 < linkServerNumber) {
            if (!RefundWnd.Instance) {
                string linkAuthToken = LinkAuth.GetLinkAuthToken();

                RefundWnd.Create(linkAuthToken);

            }
            return;
        }
        if (DownloadAgreeThenCheckShowCo != null) {
            StopCoroutine(DownloadAgreeThenCheckShowCo);
        }
        DownloadAgreeThenCheckShowCo = StartCoroutine(DownloadAgreeThenCheckShow());
    }
    public void ToggleServerMenu()
    {
        m_Menu.SetActive( !m_Menu.activeSelf );  // toggle with state
    }
    public void OnTapRestoreAccount( GameObject obj )
    {
        if (!FunctionOption.Instance.EnableLink) {
            return;
        }
        // The callback only logs the result code; nothing else reacts to the restore here.
        LinkAuth.RestoreLinkAccount((LinkErrorHandle.ResultCode resultCode, string linkAuthToken) => {
            Logger.Instance.Debug(" RestoreLinkAccount Android res:{0} ", resultCode);
         });
    }

    public void OnTapBindAccount( GameObject obj )
    {
        if (!FunctionOption.Instance.EnableLink) {
            return;
        }
        LinkAuth.BackupLinkAccount();
    }

    public void OnPressedBindAccount( GameObject obj )
    {
        Logger.Instance.Debug(" OnPressedBindAccount ");
        if( TestOption.Instance.m_bTestLinkIAB )
        {
            ContinueCodeOpen();
        }
    }

    private void ContinueCodeOpen()
    {
        m_ContinueCode.SetActive( true );
        m_ContinueCodeID.text = _STRING_.GetString(746);
        m_ContinueCodePassWord.text = _STRING_.GetString(747);
    }

    private void ContinueCodeClose()
    {
        m_ContinueCode.SetActive( false );
    }

    /// <summary>
    /// The special id "clr_acc" asks to delete the stored Account preference and reset to the
    /// title. Otherwise the password must be 12 characters or fewer (13 is rejected) and contain
    /// only letters or digits, which char.IsLetter extends to non-ASCII letters. The code is sent
    /// only after the user confirms.
    /// </summary>
    private void ContinueCodeEnter()
    {
        if( m_ContinueCodeID.text == "clr_acc" )
        {
            CommonAskWnd.CreateCommonAskWnd
            (
                _STRING_.GetString(1011)
                , "Clear account ?"
                , delegate { PlayerPrefs.DeleteKey( "Account" ); PlayerPrefs.Save(); GameMainObject.Instance.ResetToTitle(); return true; }
                , null
            );
            return;
        }

        if( m_ContinueCodePassWord.text.Length > 12 )
        {
            CommonAskWnd.CreateCommonAskWnd( _STRING_.GetString(1059), _STRING_.GetString(743), null, null );
            return;
        }
        foreach( char chr in m_ContinueCodePassWord.text )
        {
            if( !char.IsNumber( chr ) &&
                !char.IsLetter(chr) )
            {
                CommonAskWnd.CreateCommonAskWnd( _STRING_.GetString(1059), _STRING_.GetString(743), null, null );
                return;
            }
        }

        string strAsk = _STRING_.Format( 749, m_ContinueCodeID.text, m_ContinueCodePassWord.text );

        CommonAskWnd.CreateCommonAskWnd
        (
            _STRING_.GetString(1011), strAsk
            , delegate { m_TitleTask.SendContinueCode( m_ContinueCodeID.text, m_ContinueCodePassWord.text ); return true; }
            , null
        );
    }

    public void OnBtnTestLinkPurchase( GameObject go )
    {
        Logger.Instance.Debug(" -- -- OnBtnTestLinkPurchase " );
        return;
    }
}
