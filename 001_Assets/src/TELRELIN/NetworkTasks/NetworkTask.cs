/*
 * Keeps the game's one client connection to the servers, sends requests over it and routes every
 * server message to whichever screen or task should handle it. Outgoing requests go through
 * SendPacket, which either writes to the current endpoint or queues the request in SendList and
 * rebuilds the connection to MapConnection; the later reconnect or map-login reply sends the
 * queue. Incoming messages go from the endpoint into Receives in LateUpdate and are handed out in
 * FixedUpdate, where each passes the package cache and the loading-screen check before the
 * inherited Dispatch reaches one of the Handle overrides. ConnectStatus is shared between endpoint
 * callbacks and main-thread code. Most handlers forward to the main task, the stage window or the
 * attendance window, and drop the message when that receiver does not exist.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using Object = UnityEngine.Object;

using TELRELIN.Network;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;
using TELRELIN.Data;
using TELRELIN.Tasks;
using GameData = TELRELIN.GameData;
using TELRELIN.Tasks.Base;

namespace TELRELIN.NetworkTasks {

/// <summary>
/// A component on its own GameObject, since Create adds it with AddComponent. The protected Handle
/// overrides below are what the inherited Dispatch reaches for each received message.
/// </summary>
public class NetworkTask
    : ClientProtocolDispatcher
{
    /// <summary>
    /// The server SendPacket reconnects to. While it is null, SendPacket never starts a connection
    /// and neither sends nor queues the request it is given.
    /// </summary>
    public ServerConnection MapConnection;
    /// <summary>
    /// Null until ResetConnection makes one, and null again after Disconnect. Most send paths
    /// branch on this null.
    /// </summary>
    private ProtocolEndPoint EndPoint;
    /// <summary>
    /// Volatile because endpoint callbacks write it while Update, FixedUpdate and the send methods
    /// read it.
    /// </summary>
    public volatile ConnectStatus ConnectStatus;
    /// <summary>
    /// Requests held back until a connection is usable. HandleM2C_Reconnect and a successful
    /// HandleM2C_MapLogin send and clear it, and ReconnectTimeout and the settings reload clear it
    /// without sending.
    /// </summary>
    private readonly List<ProtocolBase> SendList = new List<ProtocolBase>();
    /// <summary>
    /// Holds acknowledgements used by PostPacketCached. FixedUpdate feeds it every received message
    /// before dispatch, and OnDestroy releases it.
    /// </summary>
    private OblefenPackageCache m_PackageCache = new OblefenPackageCache();

    //////////////////////////////////////////////
    public static	NetworkTask	Instance
    {
	// Set both by Awake and by Create, so a NetworkTask made any other way also becomes the
	// instance.
	get;
	private set;
    }

    /// <summary>
    /// Destroying the old GameObject is deferred by Unity, so for the rest of the frame two tasks
    /// exist. The old one's OnDestroy later disconnects only its own endpoint.
    /// </summary>
    public static NetworkTask Create()
    {
	// release the old instance
	if (Instance != null)
	    Destroy(Instance.gameObject);
        
	// Awake already runs inside AddComponent and sets Instance. The explicit assignment below
	// gives the same result either way.
	var task = new GameObject("NetworkTask");
	task.AddComponent<NetworkTask>();
	// Parented under the main object, so the task is destroyed together with it.
	task.transform.parent = GameMainObject.Instance.transform;  
	Instance = task.GetComponent<NetworkTask>();

	return Instance;
    }

    /// <summary>
    /// Connects to the server picked on the title screen and keeps a loading screen up until the
    /// attempt settles. It expects Instance to exist, because the wait below reads its status.
    /// </summary>
    public static IEnumerator SetupC2A()
    {
	var	nettask = Instance;
	if(nettask) {
            // Reconnect builds a fresh endpoint first, with a 3 second timeout for this
            // connection.
            nettask.Reconnect(new ServerConnection(TitleControll.SelectedConnection.pIP, TitleControll.SelectedConnection.wPort, 3.0f));
	}
        // The loading screen starts with no limit of its own. Connect then shortens it to the
        // timeout plus 0.5, so 3.5 seconds here.
        NowLoading.CreateNowLoading(float.MaxValue);
	// Keeps waiting only while the status is idle or connecting. Both Connected and Disconnected
	// end the wait, and the caller checks which one it got.
	yield return new WaitWhile(delegate() {
            if (nettask.ConnectStatus.IsDisconnected()) {
		return false;
            } else if (nettask.ConnectStatus.IsIdelOrConnecting()) {
		return true;
            }
            return false;
	});
        // The loading screen is removed whether the connection succeeded or not.
        NowLoading.DestroyNowLoading();
    }

    /// <summary>
    /// Started by HandleM2C_ReloadSetting. It reloads settings and patches only when needed, then
    /// logs in again from scratch and waits for the main screen.
    /// </summary>
    IEnumerator ReloadSettingThenRepatchThenC2ALogin(string settingMD5,ulong patchCRC)
    {
        // Requests queued for the old session are dropped, so they are never sent after the
        // reload.
        SendList.Clear();
        
        // Settings are reloaded only when the server's MD5 differs from the loaded one.
        bool needLoadSetting = GameData._GAME_SETTING_.MD5 != settingMD5;
        // A CRC of 0 forces a repatch. HandleM2C_ReloadSetting passes 0 on every platform other
        // than Android and iPhone, so there the patch is always reloaded, and also whenever
        // maintenance is flagged.
        bool needRepatch = patchCRC == 0 || AssetBundleLoadWnd.IsMaintain;

        // When nothing needs reloading, a short 2.5 second switching screen covers the relogin
        // instead. The frame wait gives it a chance to draw before the heavy work below.
        if (!needLoadSetting && !needRepatch) {
            Switching.CreateSwitching(2.5f);
            yield return new WaitForEndOfFrame();
        }

        NowLoading.DestroyNowLoading();
        
	// The main task and player params are reset before any loading, so the login below starts from
	// an empty game state.
	TaskScheduler.Instance.ReleaseTask(TaskType.MAIN);
        PlayerParams.Reset();

        if (needLoadSetting) {
            // Setting load and patch load are each awaited in turn, and the login only starts
            // after both have finished.
            yield return GameMainObject.Instance.StartCoroutine(SettingLoadWnd.LoadSetting());
        }
        if (needRepatch) {
            yield return GameMainObject.Instance.StartCoroutine(AssetBundleLoadWnd.LoadPatch());
        }

	yield return GameMainObject.Instance.StartCoroutine(TitleTask.C2A_Login());
	// The coroutine ends only once the main screen exists again.
	yield return new WaitWhile(() =>
				   {
				       return MainScreenControll.g_Instance == null;
				   });
    }

    /// <summary>
    /// Handlers are removed before Close, so anything the closing endpoint raises afterwards no
    /// longer reaches this object. ConnectStatus is left as it was.
    /// </summary>
    public void Disconnect()
    {
	if (EndPoint != null) {
	    EndPoint.OnConnected -= OnEndPointConnected;
	    EndPoint.OnConnectFail -= OnEndPointConnectFail;
	    EndPoint.OnDisconnected -= OnEndPointDisconnected;
            EndPoint.Close();
            EndPoint = null;
	}
    }

    /// <summary>
    /// ResetConnection must come first, because Connect calls EndPoint without a null check.
    /// </summary>
    public void Reconnect(ServerConnection server)
    {
        ResetConnection();
        Connect(server);
    }

    // the endpoint's handlers are in place before it connects: its connect callback runs on another thread
    private void Connect(ServerConnection server)
    {
        // Set before the connect call, so code reading the status sees Connecting even if the
        // callback fires at once.
        ConnectStatus = ConnectStatus.Connecting;
	Logger.Instance.Notice("Connect: {0}:{1}", server.Host, server.Port);
        EndPoint.Connect(server.Host, server.Port);
	// If a loading screen is showing, its limit follows the server timeout plus half a second. For
	// example, a 3.0 timeout gives 3.5 seconds.
	if (NowLoading.g_Instance != null) {
            NowLoading.g_Instance.SetMaxTime(server.Timeout + 0.5f);
	}
    }

    /// <summary>
    /// Only the queue is dropped; the endpoint and ConnectStatus are left untouched.
    /// </summary>
    public void ReconnectTimeout()
    {
	SendList.Clear();
    }

    /// <summary>
    /// Replaces any old endpoint with a new, unconnected one carrying the default handlers.
    /// SendPacket swaps some of these handlers straight afterwards.
    /// </summary>
    public void ResetConnection()
    {
        Disconnect();
        EndPoint = new ProtocolEndPoint();
        EndPoint.OnConnected += OnEndPointConnected;
        EndPoint.OnConnectFail += OnEndPointConnectFail;
        EndPoint.OnDisconnected += OnEndPointDisconnected;
    }
    //////////////////////////////////////////////
    void Awake()
    {
	Instance = this;
    }
    //////////////////////////////////////////////
    void LateUpdate()
    {
	// Receiving only moves messages from the endpoint into Receives once per frame. While
	// disconnected nothing is taken, so anything the endpoint still holds stays there.
	if (EndPoint == null)
	    return;
        if (this.ConnectStatus.IsDisconnected())
	    return;
	EndPoint.DequeueProtocols(Receives);
    }
    //////////////////////////////////////////////
    void CheckCloseNowLoading(ProtocolBase protocol)
    {
	// Replies that end a login or map-login wait. Any other message leaves the loading screen
	// alone.
	bool needCloseNowLoading =  protocol.ID == ProtocolID.M2C_MapLogin 
	    || protocol.ID == ProtocolID.A2C_EntryWorld
	    || protocol.ID == ProtocolID.A2C_CheckContinueCode
	    || protocol.ID == ProtocolID.A2C_InputContinueCode
	    || protocol.ID == ProtocolID.A2C_LinkAuthId 
	    || protocol.ID == ProtocolID.A2C_Note 
	    || protocol.ID == ProtocolID.A2C_CreateCharacter 
	    || protocol.ID == ProtocolID.A2C_NoAccount;
        
	if (needCloseNowLoading) {
	    if (NowLoading.g_Instance != null && NowLoading.g_Instance.m_Target != null) {
                // Tells the object registered by PostPacket that its wait is over.
                // DontRequireReceiver keeps Unity from logging an error if that object has no
                // OnTimeout method.
                NowLoading.g_Instance.m_Target.SendMessage("OnTimeout", SendMessageOptions.DontRequireReceiver);
	    }
            NowLoading.DestroyNowLoading();
	}
    }

    //////////////////////////////////////////////
    private readonly  Queue<ProtocolBase> Receives = new Queue<ProtocolBase>();
    /// <summary>
    /// FixedUpdate can run zero or several times per frame. The loop empties the whole queue on the
    /// first run, so later runs that frame find it empty.
    /// </summary>
    void FixedUpdate()
    {
        while (Receives.Count > 0) {
            var msg = Receives.Dequeue();
            // For every message the cache is recycled and offered the message before dispatch.
            // This way an acknowledgement is stored before any handler reacts to it.
            m_PackageCache.Recycle();
            m_PackageCache.SetCachedAck(msg);
            CheckCloseNowLoading(msg);
            Dispatch(msg);
        }
    }
    //////////////////////////////////////////////
    void OnDestroy()
    {
	// The cache is released before disconnecting, and both happen whenever the task's GameObject
	// goes away.
	if (m_PackageCache != null)
	    m_PackageCache.Release();
	Disconnect();
    }

    /// <summary>
    /// The failure handler is removed once connected, so a later failure report cannot set this
    /// task to Disconnected.
    /// </summary>
    void OnEndPointConnected(ProtocolEndPoint obj)
    {
	EndPoint.OnConnectFail -= OnEndPointConnectFail;
        ConnectStatus = ConnectStatus.Connected;
    }

    /// <summary>
    /// After a failure the connected and disconnected handlers are removed, leaving this endpoint
    /// with no handler pointing back here.
    /// </summary>
    void OnEndPointConnectFail(ProtocolEndPoint endPoint, System.Exception ex)
    {
	Logger.Instance.Warning("OnEndPointConnectFail: {0}", ex);
	
	EndPoint.OnConnected -= OnEndPointConnected;
	EndPoint.OnDisconnected -= OnEndPointDisconnected;

        ConnectStatus = ConnectStatus.Disconnected;
    }
    /// <summary>
    /// Only the status changes here. The endpoint is kept, and queued requests wait for the next
    /// reconnect.
    /// </summary>
    void OnEndPointDisconnected(ProtocolEndPoint obj)
    {
        ConnectStatus = ConnectStatus.Disconnected;
    }
  
    /// <summary>
    /// Runs SetupC2A to completion inline when no endpoint exists yet. If that leaves the task
    /// disconnected, it shows an alert, chosen by the maintenance flag, and drops the request.
    /// </summary>
    public IEnumerator SendPacketC2A(ProtocolBase protocol)
    {
	if (EndPoint == null) {
	    yield return SetupC2A();
	    if (this.ConnectStatus.IsDisconnected()) {
		string msg = GameData._STRING_.GetString(678);
		if(AssetBundleLoadWnd.IsMaintain) {
		    msg = GameData._STRING_.GetString(252);
		}
		CommonAskWnd.Alert(msg, string.Empty);
		Disconnect();
		yield break;
	    }
	}
	// With an existing endpoint the request is sent straight away, whatever ConnectStatus says.
	var result = EndPoint.Send(protocol);
	Logger.Instance.Notice("SendPacketC2A: {0}", result);
    }

    /// <summary>
    /// Never connects on its own; with no endpoint the request is only logged and dropped.
    /// </summary>
    public void SendPacketAccount(ProtocolBase protocol)
    {
	if (EndPoint == null) {
	    Logger.Instance.Error(" SendPacketAccount(EndPoint == null) ");
	    return;
	}
	var result = EndPoint.Send(protocol);
	Logger.Instance.Notice("SendPacketAccount: {0}", result);
    }

    /// <summary>
    /// Sent only when a task exists and is Connected. Otherwise the request is silently dropped,
    /// and it is never queued or reconnected.
    /// </summary>
    public static void PostPacketAsync(ProtocolBase protocol)
    {
	if (Instance && Instance.ConnectStatus == ConnectStatus.Connected) {
	    var endPoint = Instance.EndPoint;
	    endPoint.SendWithThreadPool(protocol);
	}
    }

    /// <summary>
    /// Uses a default expiry of 180 seconds from now in local time.
    /// </summary>
    public static void PostPacketCached(ProtocolBase protocolBase, ProtocolID protocolID)
    {
	var expiredTime = System.DateTime.Now.AddSeconds(180.0);
	PostPacketCached(protocolBase, protocolID, expiredTime);
    }

    /// <summary>
    /// When the cache already holds an acknowledgement for this request, the request is not sent.
    /// Instead the stored reply is dispatched again after a short delay. Otherwise a hook for
    /// protocolID is registered and the request goes through the normal PostPacket path.
    /// </summary>
    public static void PostPacketCached(ProtocolBase protocolBase, ProtocolID protocolID, System.DateTime cacheExpiredTime)
    {
	if (Instance == null)
	    return;

	var cached = Instance.m_PackageCache.GetCachedAck(protocolBase);
	if (cached != null) {
	    Logger.Instance.Warning(" ! Get ACK from CACHE ! ");
	    GameMainObject.Instance.StartCoroutine(DelayToDispatch(cached));
	} else {
	    var hook = new OblefenPackageCacheHook(protocolBase, cacheExpiredTime, null);
	    Instance.m_PackageCache.SetAckReceiver(protocolID, hook);
	    PostPacket(protocolBase);
	}
    }

    /// <summary>
    /// The 0.3 second delay runs on the main object, and the reply is then dispatched through
    /// whatever Instance is current at that moment.
    /// </summary>
    private static IEnumerator DelayToDispatch(ProtocolBase protocolBase)
    {
	yield return new WaitForSeconds(0.3f);
	Instance.Dispatch(protocolBase);
    }

    public static void PostPacket(ProtocolBase protocolBase)
    {
        PostPacket(protocolBase, null);
    }

    /// <summary>
    /// Maps a world position onto the ground plane: x stays x, z becomes the second coordinate, and
    /// y is dropped.
    /// </summary>
    public static void SendRequestMoveToTouch(Vector3 pos)
    {
	SendRequestMoveToTouch(new Vector(pos.x, pos.z));
    }

    public static void SendRequestMoveToTouch(Vector pos)
    {
	PostPacket(new C2M_RequestMove() { to = pos });
    }
    
    /// <summary>
    /// Requires Instance to be set. The target is attached only if a loading screen exists after
    /// SendPacket, which may have just created one.
    /// </summary>
    public static void PostPacket(ProtocolBase protocolBase, MonoBehaviour onTimeoutTarget)
    {
	Instance.SendPacket(protocolBase);
	if (onTimeoutTarget == null)
            return;
        
	// CheckCloseNowLoading later sends OnTimeout to this target when a closing reply arrives.
	if (NowLoading.g_Instance != null)
            NowLoading.g_Instance.m_Target = onTimeoutTarget;
    }

    // 如果已连接, 直接发送, 否则发送但缓存列表, 实现当发送网络请求时，
    // 首先尝试判断网络是否已经连接,
    // 如果没有连接,先开始connect, 然后再发送缓存协议
    private void SendPacket(ProtocolBase protocol)
    {
	// Decides between sending now, queueing behind a connection already in progress, or queueing
	// and reconnecting. For example, a Connected endpoint whose Send returns BufferFull leads to
	// queueing, a 5 second loading screen and a fresh connection to MapConnection.
	bool connectNeeded;

	if (MapConnection == null)
	{
	    // With no map server, this request is neither sent nor queued.
	    connectNeeded = false;
	}
	else if (EndPoint == null)
	{
	    connectNeeded = true;
	}
	else if (EndPoint.RemoteHost != MapConnection.Host ||
		 EndPoint.RemotePort != MapConnection.Port)
	{
	    // An endpoint aimed at another host or port counts as unusable for map traffic.
	    connectNeeded = true;
	}
        else if (ConnectStatus == ConnectStatus.Connecting)
        {
            // While a connection is already under way the request just joins the queue. No new
            // loading screen or connection is started.
            SendList.Add(protocol);
            return;
        }
        else if (ConnectStatus != ConnectStatus.Connected)
        {
            connectNeeded = true;
        }
	else
	{
	    SendResult result = EndPoint.Send(protocol);
	    if (result == SendResult.NotConnected)
	    {
		connectNeeded = true;
	    }
	    else if (result == SendResult.BufferFull)
	    {
		// A full buffer is handled like a lost connection, so the request is queued and the
		// endpoint is rebuilt.
		connectNeeded = true;
	    }
	    else
	    {
		connectNeeded = false;
	    }
	}

	if (connectNeeded) {
	    // Every path that needs a connection also queues this request and shows a 5 second loading
	    // screen.
	    SendList.Add(protocol);
	    NowLoading.CreateNowLoading(5.0f);
	}

	if (connectNeeded && MapConnection != null) {
	    // ResetConnection attaches the default handlers, and the default connect and fail handlers
	    // are then swapped for the ones below. The status therefore stays Connecting until
	    // HandleM2C_Reconnect sets Connected, and that handler acts only in the Connecting state.
	    ResetConnection();
	    EndPoint.OnConnected -= OnEndPointConnected;
	    EndPoint.OnConnectFail -= OnEndPointConnectFail;
            // Once connected, the endpoint asks the server to resume the session under the current
            // login id. The queued requests wait for its reply.
            EndPoint.OnConnected += delegate (ProtocolEndPoint ep) {
                var data = new C2M_Reconnect();
                data.login_id = PlayerParams.Instance.m_lLoginID;
                // The patch type is 0 while the tutorial window exists, and otherwise the
                // PatchBase option cut to a byte.
                data.patch_type = (byte)(TutorialWnd.Instance != null ? 0 : UrlOption.Instance.PatchBase);
                EndPoint.Send(data);
            };
            // On failure the task goes Disconnected and a fresh login is prepared. That login is
            // only stored here; Update starts it.
            EndPoint.OnConnectFail += delegate(ProtocolEndPoint ep, System.Exception ex) {
                ConnectStatus = ConnectStatus.Disconnected;
                OnConnectFailRelogin = TitleTask.C2A_Login();
            };
	    // The default disconnected handler stays attached, so a later drop still sets
	    // Disconnected.
	    Connect(MapConnection);
	}
    }
    
    /// <summary>
    /// A login coroutine waiting for Update to start it. Null when nothing is waiting.
    /// </summary>
    private IEnumerator	OnConnectFailRelogin;
    /// <summary>
    /// The field is cleared before the coroutine starts, so each stored login runs once.
    /// </summary>
    private void Update()
    {
        if (OnConnectFailRelogin != null) {
            var di = OnConnectFailRelogin;
            OnConnectFailRelogin = null;
            GameMainObject.Instance.StartCoroutine(di);
        }
    }

    /// <summary>
    /// A failed resume starts a full login instead. A reply that arrives when no reconnect is under
    /// way is ignored.
    /// </summary>
    protected override void HandleM2C_Reconnect(M2C_Reconnect protocol)
    {
	Logger.Instance.Notice("OnM2C_Reconnect");
	
	if (!protocol.Success) {
	    GameMainObject.Instance.StartCoroutine(TitleTask.C2A_Login());
	    return;
	}
        if (ConnectStatus != ConnectStatus.Connecting)
            return;
        ConnectStatus = ConnectStatus.Connected;

        // Queued requests are sent in the order they were queued. The count is read before Clear,
        // so the loading screen is extended to 10 seconds only when something was actually sent.
        SendList.ForEach(p => EndPoint.Send(p));
        if (NowLoading.g_Instance != null && SendList.Count > 0) {
            NowLoading.g_Instance.SetMaxTime(10.0f);
        }
        SendList.Clear();
        
        // 在重新连接服务器成功，更新玩家加好友数据，功能开放数据，邮件数据
        PlayerParams.Instance.Friends.AddCheckFriendList(protocol.new_check_friends);
        PlayerParams.Instance.AddMail(protocol.new_mails);
        // These arrays are read by Length and not null-checked, so the reply must always carry
        // them, even if empty.
        if (protocol.new_governments.Length > 0) {
            NewsBannerManager.Instance.LoadGovernment(protocol.new_governments);
        }
        if (protocol.new_activities.Length > 0) {
            PlayerParams.Instance.Activitys.LoadActivity(protocol.new_activities);
        }
        if (protocol.newPoolDraw.Length > 0) {
            PlayerParams.Instance.PoolDraws.LoadSetting(protocol.newPoolDraw);
        }
        // The main screen's hints are refreshed only if it exists at this moment.
        if (MainScreenControll.g_Instance != null) {
            MainScreenControll.g_Instance.SetSocialButtonTip();
            MainScreenControll.g_Instance.ShowFeatFinishTip();
            MainScreenControll.g_Instance.UpDateFeatLoginTime();
        }
    }

    /// <summary>
    /// Closes the main function buttons and hands the rest to the reload coroutine.
    /// </summary>
    protected override void HandleM2C_ReloadSetting(M2C_ReloadSetting protocol)
    {
	// The old and new setting MD5 are paired only for the log line.
	var pair0 = new StructSystem.Pair<string,string>(GameData._GAME_SETTING_.MD5, protocol.setting_md5);
	Logger.Instance.Notice("_M2C_ReloadSetting: {0}", pair0);

        if(MainScreenControll.g_Instance != null) {
            MainScreenControll.g_Instance.CloseMainFunctionButtons();
        }

        // Stays 0 on every other platform, and a 0 CRC makes the reload coroutine repatch.
        ulong patchCrc = 0;
	if (Application.platform == RuntimePlatform.Android) {
	    patchCrc = protocol.crc_android;
	} else if (Application.platform == RuntimePlatform.IPhonePlayer) {
	    patchCrc = protocol.crc_iphone;
	} 

        GameMainObject.Instance.StartCoroutine(ReloadSettingThenRepatchThenC2ALogin(protocol.setting_md5, patchCrc));
    }

    /// <summary>
    /// A successful map login sends and clears the queued requests the same way a resume does,
    /// without changing ConnectStatus. The title task receives the reply whether or not login
    /// succeeded.
    /// </summary>
    protected override void HandleM2C_MapLogin(M2C_MapLogin protocol)
    {
      	if (protocol.is_succeeded) {
            SendList.ForEach(p => EndPoint.Send(p));
            if(NowLoading.g_Instance != null && SendList.Count > 0) {
		NowLoading.g_Instance.SetMaxTime(10.0f);
            }
	    SendList.Clear();
	}
        
        TitleTask.HandleM2C_MapLogin(protocol);
    }

    /// <summary>
    /// Title-screen replies go to the title task only if it is currently scheduled. Otherwise they
    /// are dropped.
    /// </summary>
    protected override void HandleA2C_CreateCharacter(A2C_CreateCharacter protocol)
    {
        var task = TaskScheduler.Instance.GetTask(TaskType.TITLE) as TitleTask;
        if (task != null) 
            task.OnA2C_CreateCharacter(protocol);
    }
    protected override void HandleA2C_NoAccount(A2C_NoAccount protocol)
    {
        var task = TaskScheduler.Instance.GetTask(TaskType.TITLE) as TitleTask;
        if (task != null)
            task.OnA2C_NoAccount(protocol);

        // The chosen server is saved even when the account does not exist; HandleA2C_EntryWorld
        // saves it as well.
        TitleControll.SaveSelectedConnectionIdToPrefs();
    }
    protected override void HandleA2C_Note(A2C_Note protocol)
    {
        var task = TaskScheduler.Instance.GetTask(TaskType.TITLE) as TitleTask;
        if (task != null)
            task.OnA2C_Note(protocol);
    }
    protected override void HandleA2C_InputContinueCode(A2C_InputContinueCode protocol)
    {
        var task = TaskScheduler.Instance.GetTask(TaskType.TITLE) as TitleTask;
        if (task != null)
            task.OnA2C_InputContinueCode(protocol);
    }
    protected override void HandleA2C_CheckContinueCode(A2C_CheckContinueCode protocol)
    {
        var task = TaskScheduler.Instance.GetTask(TaskType.TITLE) as TitleTask;
        if (task != null)
            task.OnA2C_CheckContinueCode(protocol);
    }
    protected override void HandleA2C_LinkAuthId(A2C_LinkAuthId protocol)
    {
        var task = TaskScheduler.Instance.GetTask(TaskType.TITLE) as TitleTask;
        if (task != null)
            task.OnA2C_LinkAuthId(protocol);
    }
    /// <summary>
    /// Server time is stored before the entry coroutine starts, so that coroutine already sees it.
    /// </summary>
    protected override void HandleA2C_EntryWorld(A2C_EntryWorld protocol)
    {
        PlayerParams.ServerTime = protocol.server_time;
	GameMainObject.Instance.StartCoroutine(TitleTask.A2C_EntryWorld(protocol));
        TitleControll.SaveSelectedConnectionIdToPrefs();
    }
    /// <summary>
    /// Stores the server time first, then hands the rest to the title task's coroutine.
    /// </summary>
    protected override void HandleM2C_EntryWorld(M2C_EntryWorld protocol)
    {
        PlayerParams.ServerTime = protocol.server_time;
	GameMainObject.Instance.StartCoroutine(TitleTask.M2C_EntryWorld(protocol));
    }

    /////////////////////C2M协议协调

    private MainTask MainTask 
    {
	// Looked up again on every access, so each handler below asks the scheduler twice. It is null
	// whenever no main task is scheduled.
	get 
	{
	    return TaskScheduler.Instance.GetTask(TaskType.MAIN) as MainTask;
	}
    }

    /// <summary>
    /// This and every handler down to HandleM2C_UpdateEquipSkillReplace pass the message straight
    /// to the main task's matching handler. The message is lost if the main task is missing when it
    /// is dispatched.
    /// </summary>
    protected override void HandleM2C_SelfData(M2C_SelfData protocol)
    {
	if (MainTask != null)
	    MainTask.HandleM2C_SelfData(protocol);
    }

    protected override void HandleM2C_StageData(M2C_StageData protocol)
    {
	if (MainTask != null)
	    MainTask.HandleM2C_StageData(protocol);
    }

    protected override void HandleM2C_Dialog(M2C_Dialog protocol)
    {
	if (MainTask != null)
	    MainTask.HandleM2C_Dialog(protocol);
    }

    /// <summary>
    /// Only the main task reacts to this message; the connection and ConnectStatus here are left as
    /// they are.
    /// </summary>
    protected override void HandleM2C_DisconnectClient(M2C_DisconnectClient protocol)
    {
	if (MainTask != null)
	    MainTask.HandleM2C_DisconnectClient(protocol);
    }

    protected override void HandleM2C_AskForRate(M2C_AskForRate protocol)
    {
	if (MainTask != null)
	    MainTask.HandleM2C_AskForRate(protocol);
    }

    protected override void HandleM2C_UpdateActiveMarquee(M2C_UpdateActiveMarquee protocol)
    {
        if (MainTask != null)
            MainTask.HandleM2C_UpdateActiveMarquee(protocol);
    }

    protected override void HandleM2C_StartTutorial(M2C_StartTutorial protocol)
    {
	if (MainTask != null)
	    MainTask.HandleM2C_StartTutorial(protocol);
    }

    protected override void HandleM2C_OpenUI(M2C_OpenUI protocol)
    {
	if (MainTask != null)
	    MainTask.HandleM2C_OpenUI(protocol);
    }

    protected override void HandleM2C_UpdateState(M2C_UpdateState protocol)
    {
	if (MainTask != null)
	    MainTask.HandleM2C_UpdateState(protocol);
    }

    protected override void HandleM2C_PetAttrib(M2C_PetAttrib protocol)
    {
	if (MainTask != null)
	    MainTask.HandleM2C_PetAttrib(protocol);
    }

    protected override void HandleM2C_PetAI(M2C_PetAI protocol)
    {
	if (MainTask != null)
	    MainTask.HandleM2C_PetAI(protocol);
    }

    protected override void HandleM2C_MagicCoolDown(M2C_MagicCoolDown protocol)
    {
	if (MainTask != null)
	    MainTask.HandleM2C_MagicCoolDown(protocol);
    }

    protected override void HandleM2C_ChangeJob(M2C_ChangeJob protocol)
    {
	if (MainTask != null)
	    MainTask.HandleM2C_ChangeJob(protocol);
    }


    protected override void HandleM2C_ChangePlayerIcon(M2C_ChangePlayerIcon protocol)
    {
	if (MainTask != null)
	    MainTask.HandleM2C_ChangePlayerIcon(protocol);
    }

    protected override void HandleM2C_EditPlayerMessage(M2C_EditPlayerMessage protocol)
    {
        if (MainTask != null)
            MainTask.HandleM2C_EditPlayerMessage(protocol);
    }

    protected override void HandleM2C_LoadMagicUpgrades(M2C_LoadMagicUpgrades protocol)
    {
	if (MainTask != null)
	    MainTask.HandleM2C_LoadMagicUpgrades(protocol);
    }

    protected override void HandleM2C_SetHotkey(M2C_SetHotkey protocol)
    {
	if (MainTask != null)
	    MainTask.HandleM2C_SetHotkey(protocol);
    }

    protected override void HandleM2C_EqpsetSave(M2C_EqpsetSave protocol)
    {
	if (MainTask != null)
	    MainTask.HandleM2C_EqpsetSave(protocol);
    }

    protected override void HandleM2C_UpdateMobRecord(M2C_UpdateMobRecord protocol)
    {
	if (MainTask != null)
	    MainTask.HandleM2C_UpdateMobRecord(protocol);
    }

    protected override void HandleM2C_UpdateStageVisited(M2C_UpdateStageVisited protocol)
    {
	if (MainTask != null)
	    MainTask.HandleM2C_UpdateStageVisited(protocol);
    }

    protected override void HandleM2C_FeatLoad(M2C_FeatLoad protocol)
    {
	if (MainTask != null)
	    MainTask.HandleM2C_FeatLoad(protocol);
    }

    protected override void HandleM2C_FeatRefresh(M2C_FeatRefresh protocol)
    {
	if (MainTask != null)
	    MainTask.HandleM2C_FeatRefresh(protocol);
    }

    protected override void HandleM2C_FeatCounterUpdate(M2C_FeatCounterUpdate protocol)
    {
	if (MainTask != null)
	    MainTask.HandleM2C_FeatCounterUpdate(protocol);
    }

    protected override void HandleM2C_QuestFail(M2C_QuestFail protocol)
    {
	if (MainTask != null)
	    MainTask.HandleM2C_QuestFail(protocol);
    }

    protected override void HandleM2C_AddQuest(M2C_AddQuest protocol)
    {
	if (MainTask != null)
	    MainTask.HandleM2C_AddQuest(protocol);
    }

    protected override void HandleM2C_AddQuestByPlayer(M2C_AddQuestByPlayer protocol)
    {
	if (MainTask != null)
	    MainTask.HandleM2C_AddQuestByPlayer(protocol);
    }

    protected override void HandleM2C_RemoveQuest(M2C_RemoveQuest protocol)
    {
	if (MainTask != null)
	    MainTask.HandleM2C_RemoveQuest(protocol);
    }

    protected override void HandleM2C_QuestReported(M2C_QuestReported protocol)
    {
	if (MainTask != null)
	    MainTask.HandleM2C_QuestReported(protocol);
    }

    protected override void HandleM2C_DataError(M2C_DataError protocol)
    {
	if (MainTask != null)
	    MainTask.HandleM2C_DataError(protocol);
    }

    protected override void HandleM2C_ErrorQuestReport(M2C_ErrorQuestReport protocol)
    {
	if (MainTask != null)
	    MainTask.HandleM2C_ErrorQuestReport(protocol);
    }

    protected override void HandleM2C_MaintainServer(M2C_MaintainServer protocol)
    {
	if (MainTask != null)
	    MainTask.HandleM2C_MaintainServer(protocol);
    }

    protected override void HandleM2C_UpdateQuests(M2C_UpdateQuests protocol)
    {
	if (MainTask != null)
	    MainTask.HandleM2C_UpdateQuests(protocol);
    }

    protected override void HandleM2C_CanCatchQuest(M2C_CanCatchQuest protocol)
    {
	if (MainTask != null)
	    MainTask.HandleM2C_CanCatchQuest(protocol);
    }

    protected override void HandleM2C_UpdateQuestDemand(M2C_UpdateQuestDemand protocol)
    {
	if (MainTask != null)
	    MainTask.HandleM2C_UpdateQuestDemand(protocol);
    }

    protected override void HandleM2C_UpdateQuestDemands(M2C_UpdateQuestDemands protocol)
    {
	if (MainTask != null)
	    MainTask.HandleM2C_UpdateQuestDemands(protocol);
    }

    protected override void HandleM2C_RankingPlayers(M2C_RankingPlayers protocol)
    {
	if (MainTask != null)
	    MainTask.HandleM2C_RankingPlayers(protocol);
    }

    protected override void HandleM2C_GuildSearch(M2C_GuildSearch protocol)
    {
	if (MainTask != null)
	    MainTask.HandleM2C_GuildSearch(protocol);
    }

    protected override void HandleM2C_UpdateBuffs(M2C_UpdateBuffs protocol)
    {
	if (MainTask != null)
	    MainTask.HandleM2C_UpdateBuffs(protocol);
    }

    protected override void HandleM2C_RemoveBuff(M2C_RemoveBuff protocol)
    {
	if (MainTask != null)
	    MainTask.HandleM2C_RemoveBuff(protocol);
    }

    protected override void HandleM2C_UpdateOutlook(M2C_UpdateOutlook protocol)
    {
	if (MainTask != null)
	    MainTask.HandleM2C_UpdateOutlook(protocol);
    }

    protected override void HandleM2C_PlayerNaming(M2C_PlayerNaming protocol)
    {
        if (MainTask != null)
            MainTask.HandleM2C_PlayerNaming(protocol);
    }

    protected override void HandleM2C_UpdateEquip(M2C_UpdateEquip protocol)
    {
	if (MainTask != null)
	    MainTask.HandleM2C_UpdateEquip(protocol);
    }

    protected override void HandleM2C_UpdateEXP(M2C_UpdateEXP protocol)
    {
        if (MainTask != null)
            MainTask.HandleM2C_UpdateEXP(protocol);
    }

    protected override void HandleM2C_UpdateJob(M2C_UpdateJob protocol)
    {
        if (MainTask != null)
            MainTask.HandleM2C_UpdateJob(protocol);
    }

    protected override void HandleM2C_ApplyGroup(M2C_ApplyGroup protocol)
    {
	if (MainTask != null)
	    MainTask.HandleM2C_ApplyGroup(protocol);
    }

    protected override void HandleM2C_UpdateGroupData(M2C_UpdateGroupData protocol)
    {
	if (MainTask != null)
	    MainTask.HandleM2C_UpdateGroupData(protocol);
    }

    protected override void HandleM2C_InviteAllAutoGroupMember(M2C_InviteAllAutoGroupMember protocol)
    {
	if (MainTask != null)
	    MainTask.HandleM2C_InviteAllAutoGroupMember(protocol);
    }

    protected override void HandleM2C_GroupDisband(M2C_GroupDisband protocol)
    {
	if (MainTask != null)
	    MainTask.HandleM2C_GroupDisband(protocol);
    }

    protected override void HandleM2C_UpdateClientData(M2C_UpdateClientData protocol)
    {
	if (MainTask != null)
	    MainTask.HandleM2C_UpdateClientData(protocol);
    }

    protected override void HandleM2C_PlayerMail(M2C_PlayerMail protocol)
    {
	if (MainTask != null)
	    MainTask.HandleM2C_PlayerMail(protocol);
    }

    protected override void HandleM2C_ReadMail(M2C_ReadMail protocol)
    {
	if (MainTask != null)
	    MainTask.HandleM2C_ReadMail(protocol);
    }

    protected override void HandleM2C_LinkPurchaseBuyStart(M2C_LinkPurchaseBuyStart protocol)
    {
	if (MainTask != null)
	    MainTask.HandleM2C_LinkPurchaseBuyStart(protocol);
    }

    protected override void HandleM2C_LinkPurchaseBuyEnd(M2C_LinkPurchaseBuyEnd protocol)
    {
	if (MainTask != null)
	    MainTask.HandleM2C_LinkPurchaseBuyEnd(protocol);
    }

    protected override void HandleM2C_Resources(M2C_Resources protocol)
    {
	if (MainTask != null)
	    MainTask.HandleM2C_Resources(protocol);
    }

    protected override void HandleM2C_Note(M2C_Note protocol)
    {
	if (MainTask != null)
	    MainTask.HandleM2C_Note(protocol);
    }

    protected override void HandleM2C_Items(M2C_Items protocol)
    {
        if (MainTask != null)
            MainTask.HandleM2C_Items(protocol);
    }

    protected override void HandleM2C_ItemsRemoveUpdate(M2C_ItemsRemoveUpdate protocol)
    {
	if (MainTask != null)
	    MainTask.HandleM2C_ItemsRemoveUpdate(protocol);
    }

    protected override void HandleM2C_ModifyCharacterFlag(M2C_ModifyCharacterFlag protocol)
    {
	if (MainTask != null)
	    MainTask.HandleM2C_ModifyCharacterFlag(protocol);
    }

    protected override void HandleM2C_PointUpdate(M2C_PointUpdate protocol)
    {
	if (MainTask != null)
	    MainTask.HandleM2C_PointUpdate(protocol);
    }

    protected override void HandleM2C_Government(M2C_Government protocol)
    {
	if (MainTask != null)
	    MainTask.HandleM2C_Government(protocol);
    }

    protected override void HandleM2C_RequestPoolDrawData(M2C_RequestPoolDrawData protocol)
    {
	if (MainTask != null)
	    MainTask.HandleM2C_RequestPoolDrawData(protocol);
    }

    protected override void HandleM2C_PoolDraw(M2C_PoolDraw protocol)
    {
	if (MainTask != null)
	    MainTask.HandleM2C_PoolDraw(protocol);
    }

    protected override void HandleM2C_ClearPoolDrawRecord(M2C_ClearPoolDrawRecord protocol)
    {
	if (MainTask != null)
	    MainTask.HandleM2C_ClearPoolDrawRecord(protocol);
    }

    protected override void HandleM2C_FriendIDSearch(M2C_FriendIDSearch protocol)
    {
        if (MainTask != null)
            MainTask.HandleM2C_FriendIDSearch(protocol);
    }

    protected override void HandleM2C_FriendNameSearch(M2C_FriendNameSearch protocol)
    {
        if (MainTask != null)
            MainTask.HandleM2C_FriendNameSearch(protocol);
    }

    protected override void HandleM2C_AddFriendApply(M2C_AddFriendApply protocol)
    {
        if (MainTask != null)
            MainTask.HandleM2C_AddFriendApply(protocol);
    }

    protected override void HandleM2C_GetCheckFriend(M2C_GetCheckFriend protocol)
    {
	if (MainTask != null)
	    MainTask.HandleM2C_GetCheckFriend(protocol);
    }

    protected override void HandleM2C_GetFriend(M2C_GetFriend protocol)
    {
        if (MainTask != null)
            MainTask.HandleM2C_GetFriend(protocol);
    }

    protected override void HandleM2C_ItemExpand(M2C_ItemExpand protocol)
    {
	if (MainTask != null)
	    MainTask.HandleM2C_ItemExpand(protocol);
    }

    protected override void HandleM2C_FriendExpand(M2C_FriendExpand protocol)
    {
	if (MainTask != null)
	    MainTask.HandleM2C_FriendExpand(protocol);
    }

    protected override void HandleM2C_BuyShopItem(M2C_BuyShopItem protocol)
    {
	if (MainTask != null)
	    MainTask.HandleM2C_BuyShopItem(protocol);
    }

    protected override void HandleM2C_BuyNPCShopItem(M2C_BuyNPCShopItem protocol)
    {
	if (MainTask != null)
	    MainTask.HandleM2C_BuyNPCShopItem(protocol);
    }

    protected override void HandleM2C_ExchangeShop(M2C_ExchangeShop protocol)
    {
	if (MainTask != null)
	    MainTask.HandleM2C_ExchangeShop(protocol);
    }

    protected override void HandleM2C_RequestLotteryInfo(M2C_RequestLotteryInfo protocol)
    {
	if (MainTask != null)
	    MainTask.HandleM2C_RequestLotteryInfo(protocol);
    }

    protected override void HandleM2C_RequestMate(M2C_RequestMate protocol)
    {
	if (MainTask != null)
	    MainTask.HandleM2C_RequestMate(protocol);
    }

    protected override void HandleM2C_SellItem(M2C_SellItem protocol)
    {
	if (MainTask != null)
	    MainTask.HandleM2C_SellItem(protocol);
    }

    protected override void HandleM2C_ItemMerge(M2C_ItemMerge protocol)
    {
	if (MainTask != null)
	    MainTask.HandleM2C_ItemMerge(protocol);
    }

    protected override void HandleM2C_ItemRefine(M2C_ItemRefine protocol)
    {
	if (MainTask != null)
	    MainTask.HandleM2C_ItemRefine(protocol);
    }

    protected override void HandleM2C_GetGift(M2C_GetGift protocol)
    {
	if (MainTask != null)
	    MainTask.HandleM2C_GetGift(protocol);
    }


    protected override void HandleM2C_GetAward(M2C_GetAward protocol)
    {
	if (MainTask != null)
	    MainTask.HandleM2C_GetAward(protocol);
    }

    protected override void HandleM2C_CollectAward(M2C_CollectAward protocol)
    {
	if (MainTask != null)
	    MainTask.HandleM2C_CollectAward(protocol);
    }

    protected override void HandleM2C_GetActivity(M2C_GetActivity protocol)
    {
	if (MainTask != null)
	    MainTask.HandleM2C_GetActivity(protocol);
    }
    
    protected override void HandleM2C_PointRecord(M2C_PointRecord protocol)
    {
	if (MainTask != null)
	    MainTask.HandleM2C_PointRecord(protocol);
    }

    protected override void HandleM2C_AccountLock(M2C_AccountLock protocol)
    {
	if (MainTask != null)
	    MainTask.HandleM2C_AccountLock(protocol);
    }

    protected override void HandleM2C_GuildApplicantGet(M2C_GuildApplicantGet protocol)
    {
	if (MainTask != null)
	    MainTask.HandleM2C_GuildApplicantGet(protocol);
    }

    protected override void HandleM2C_GuildApplicantAdd(M2C_GuildApplicantAdd protocol)
    {
	if (MainTask != null)
	    MainTask.HandleM2C_GuildApplicantAdd(protocol);
    }

    protected override void HandleM2C_GuildMemberDelete(M2C_GuildMemberDelete protocol)
    {
	if (MainTask != null)
	    MainTask.HandleM2C_GuildMemberDelete(protocol);
    }

    protected override void HandleM2C_GuildMemberGet(M2C_GuildMemberGet protocol)
    {
	if (MainTask != null)
	    MainTask.HandleM2C_GuildMemberGet(protocol);
    }

    protected override void HandleM2C_GuildExpUpdate(M2C_GuildExpUpdate protocol)
    {
	if (MainTask != null)
	    MainTask.HandleM2C_GuildExpUpdate(protocol);
    }

    protected override void HandleM2C_GuildLogGet(M2C_GuildLogGet protocol)
    {
	if (MainTask != null)
	    MainTask.HandleM2C_GuildLogGet(protocol);
    }

    protected override void HandleM2C_GuildGet(M2C_GuildGet protocol)
    {
	if (MainTask != null)
	    MainTask.HandleM2C_GuildGet(protocol);
    }

    protected override void HandleM2C_GuildCreate(M2C_GuildCreate protocol)
    {
	if (MainTask != null)
	    MainTask.HandleM2C_GuildCreate(protocol);
    }

    protected override void HandleM2C_CastTargetGuild(M2C_CastTargetGuild protocol)
    {
	if (MainTask != null)
	    MainTask.HandleM2C_CastTargetGuild(protocol);
    }

    protected override void HandleM2C_SkillCoolDownGet(M2C_SkillCoolDownGet protocol)
    {
	if (MainTask != null)
	    MainTask.HandleM2C_SkillCoolDownGet(protocol);
    }

    protected override void HandleM2C_GuildApply(M2C_GuildApply protocol)
    {
	if (MainTask != null)
	    MainTask.HandleM2C_GuildApply(protocol);
    }

    protected override void HandleM2C_GuildQuit(M2C_GuildQuit protocol)
    {
	if (MainTask != null)
	    MainTask.HandleM2C_GuildQuit(protocol);
    }

    protected override void HandleM2C_GuildApplyAccept(M2C_GuildApplyAccept protocol)
    {
	if (MainTask != null)
	    MainTask.HandleM2C_GuildApplyAccept(protocol);
    }

    protected override void HandleM2C_GuildApplyDeny(M2C_GuildApplyDeny protocol)
    {
	if (MainTask != null)
	    MainTask.HandleM2C_GuildApplyDeny(protocol);
    }

    protected override void HandleM2C_GuildMasterChange(M2C_GuildMasterChange protocol)
    {
	if (MainTask != null)
	   MainTask.HandleM2C_GuildMasterChange(protocol);
    }
    
    protected override void HandleM2C_LockFriend(M2C_LockFriend protocol)
    {
	if (MainTask != null)
	    MainTask.HandleM2C_LockFriend(protocol);
    }

    protected override void HandleM2C_RequestFriend(M2C_RequestFriend protocol)
    {
	if (MainTask != null)
	    MainTask.HandleM2C_RequestFriend(protocol);
    }

    protected override void HandleM2C_TrackFriend(M2C_TrackFriend protocol)
    {
	if (MainTask != null)
	    MainTask.HandleM2C_TrackFriend(protocol);
    }

    protected override void HandleM2C_AddBlackList(M2C_AddBlackList protocol)
    {
        if (MainTask != null)
            MainTask.HandleM2C_AddBlackList(protocol);
    }

    protected override void HandleM2C_StopTrackFriend(M2C_StopTrackFriend protocol)
    {
	if (MainTask != null)
	    MainTask.HandleM2C_StopTrackFriend(protocol);
    }

    protected override void HandleM2C_ReceiveReward(M2C_ReceiveReward protocol)
    {
	if (MainTask != null)
	    MainTask.HandleM2C_ReceiveReward(protocol);
    }

    /// <summary>
    /// The override's name and the main task method it calls are spelled differently, so both names
    /// must be kept when renaming either.
    /// </summary>
    protected override void HandleM2C_AwardReocrd(M2C_AwardReocrd protocol)
    {
        if (MainTask != null)
            MainTask.HandleM2C_AwardRecord(protocol);
    }

    protected override void HandleM2C_GetWorldBossRank(M2C_GetWorldBossRank protocol)
    {
	if (MainTask != null)
	    MainTask.HandleM2C_GetWorldBossRank(protocol);
    }

    protected override void HandleM2C_GetWorldBossAward(M2C_GetWorldBossAward protocol)
    {
	if (MainTask != null)
	    MainTask.HandleM2C_GetWorldBossAward(protocol);
    }

    protected override void HandleM2C_UpdateWorldBoss(M2C_UpdateWorldBoss protocol)
    {
	if (MainTask != null)
	    MainTask.HandleM2C_UpdateWorldBoss(protocol);
    }

    protected override void HandleM2C_GuildUpdate(M2C_GuildUpdate protocol)
    {
	if (MainTask != null)
	    MainTask.HandleM2C_GuildUpdate(protocol);
    }

    protected override void HandleM2C_UpdateChatRoom(M2C_UpdateChatRoom protocol)
    {
	if (MainTask != null)
	    MainTask.HandleM2C_UpdateChatRoom(protocol);
    }

    protected override void HandleM2C_RequestChatGuyData(M2C_RequestChatGuyData protocol)
    {
	if (MainTask != null)
	    MainTask.HandleM2C_RequestChatGuyData(protocol);
    }

    protected override void HandleM2C_RequestChatRoomData(M2C_RequestChatRoomData protocol)
    {
	if (MainTask != null)
	    MainTask.HandleM2C_RequestChatRoomData(protocol);
    }

    protected override void HandleM2C_RequestChatRoomContent(M2C_RequestChatRoomContent protocol)
    {
	if (MainTask != null)
	    MainTask.HandleM2C_RequestChatRoomContent(protocol);
    }

    protected override void HandleM2C_ChatRoomSearch(M2C_ChatRoomSearch protocol)
    {
	if (MainTask != null)
	    MainTask.HandleM2C_ChatRoomSearch(protocol);
    }

    protected override void HandleM2C_RemoveChatRoomMember(M2C_RemoveChatRoomMember protocol)
    {
	if (MainTask != null)
	    MainTask.HandleM2C_RemoveChatRoomMember(protocol);
    }

    protected override void HandleM2C_InviteChatRoomMember(M2C_InviteChatRoomMember protocol)
    {
	if (MainTask != null)
	    MainTask.HandleM2C_InviteChatRoomMember(protocol);
    }

    protected override void HandleM2C_UpdatePrivateChat(M2C_UpdatePrivateChat protocol)
    {
	if (MainTask != null)
	    MainTask.HandleM2C_UpdatePrivateChat(protocol);
    }

    protected override void HandleM2C_UpdatePrivateChatClient(M2C_UpdatePrivateChatClient protocol)
    {
	if (MainTask != null)
	    MainTask.HandleM2C_UpdatePrivateChatClient(protocol);
    }

    protected override void HandleM2C_RequestTeamChat(M2C_RequestTeamChat protocol)
    {
	if (MainTask != null)
	    MainTask.HandleM2C_RequestTeamChat(protocol);
    }

    protected override void HandleM2C_RequestCharacterCover(M2C_RequestCharacterCover protocol)
    {
        if (MainTask != null)
            MainTask.HandleM2C_RequestCharacterCover(protocol);
    }

    protected override void HandleM2C_RequestIabShopData(M2C_RequestIabShopData protocol)
    {
	if (MainTask != null)
	    MainTask.HandleM2C_RequestIabShopData(protocol);
    }

    protected override void HandleM2C_QuestFinishByParners(M2C_QuestFinishByParners protocol)
    {
	if (MainTask != null)
	    MainTask.HandleM2C_QuestFinishByParners(protocol);
    }

    protected override void HandleM2C_RequestMessageLog(M2C_RequestMessageLog protocol)
    {
	if (MainTask != null)
	    MainTask.HandleM2C_RequestMessageLog(protocol);
    }

    protected override void HandleM2C_UpdateEquipSkillReplace(M2C_UpdateEquipSkillReplace protocol)
    {
	if (MainTask != null)
	    MainTask.HandleM2C_UpdateEquipSkillReplace(protocol);
    }

    /// <summary>
    /// From here to HandleM2C_TriggerMagicFirstHitVoice, stage messages go to the stage window and
    /// are dropped when none is open. Colliders and talkables go to its Create methods, and the
    /// rest go to handlers of the same name.
    /// </summary>
    protected override void HandleM2C_Collider(M2C_Collider protocol)
    {
	if (StageWnd.Instance != null)
	    StageWnd.Instance.CreateCollider(protocol);
    }

    protected override void HandleM2C_Talkable(M2C_Talkable protocol)
    {
	if (StageWnd.Instance != null)
	    StageWnd.Instance.CreateTalkable(protocol);
    }

    protected override void HandleM2C_MoveSegment(M2C_MoveSegment protocol)
    {
	if (StageWnd.Instance != null)
	    StageWnd.Instance.HandleM2C_MoveSegment(protocol);
    }

    protected override void HandleM2C_Mobility(M2C_Mobility protocol)
    {
	if (StageWnd.Instance != null)
	    StageWnd.Instance.HandleM2C_Mobility(protocol);
    }

    protected override void HandleM2C_MobilityAcc(M2C_MobilityAcc protocol)
    {
	if (StageWnd.Instance != null)
	    StageWnd.Instance.HandleM2C_MobilityAcc(protocol);
    }

    protected override void HandleM2C_Stop(M2C_Stop protocol)
    {
	if (StageWnd.Instance != null)
	    StageWnd.Instance.HandleM2C_Stop(protocol);
    }

    protected override void HandleM2C_Charge(M2C_Charge protocol)
    {
	if (StageWnd.Instance != null)
	    StageWnd.Instance.HandleM2C_Charge(protocol);
    }

    protected override void HandleM2C_NormalAttack(M2C_NormalAttack protocol)
    {
	if (StageWnd.Instance != null)
	    StageWnd.Instance.HandleM2C_NormalAttack(protocol);
    }

    protected override void HandleM2C_Stun(M2C_Stun protocol)
    {
	if (StageWnd.Instance != null)
	    StageWnd.Instance.HandleM2C_Stun(protocol);
    }

    protected override void HandleM2C_UpdateHP(M2C_UpdateHP protocol)
    {
	if (StageWnd.Instance != null)
	    StageWnd.Instance.HandleM2C_UpdateHP(protocol);
    }
    
    protected override void HandleM2C_UpdateMP(M2C_UpdateMP protocol)
    {
	if (StageWnd.Instance != null)
	    StageWnd.Instance.HandleM2C_UpdateMP(protocol);
    }

    protected override void HandleM2C_UpdateOCP(M2C_UpdateOCP protocol)
    {
	if (StageWnd.Instance != null)
	    StageWnd.Instance.HandleM2C_UpdateOCP(protocol);
    }

    protected override void HandleM2C_Effect(M2C_Effect protocol)
    {
	if (StageWnd.Instance != null)
	    StageWnd.Instance.HandleM2C_Effect(protocol);
    }

    protected override void HandleM2C_JumpHP(M2C_JumpHP protocol)
    {
	if (StageWnd.Instance != null)
	    StageWnd.Instance.HandleM2C_JumpHP(protocol);
    }

    protected override void HandleM2C_JumpMP(M2C_JumpMP protocol)
    {
	if (StageWnd.Instance != null)
	    StageWnd.Instance.HandleM2C_JumpMP(protocol);
    }

    protected override void HandleM2C_JumpOCP(M2C_JumpOCP protocol)
    {
	if (StageWnd.Instance != null)
	    StageWnd.Instance.HandleM2C_JumpOCP(protocol);
    }

    protected override void HandleM2C_JumpMulti(M2C_JumpMulti protocol)
    {
	if (StageWnd.Instance != null)
	    StageWnd.Instance.HandleM2C_JumpMulti(protocol);
    }

    protected override void HandleM2C_Emotion(M2C_Emotion protocol)
    {
	if (StageWnd.Instance != null)
	    StageWnd.Instance.HandleM2C_Emotion(protocol);
    }

    protected override void HandleM2C_Miss(M2C_Miss protocol)
    {
	if (StageWnd.Instance != null)
	    StageWnd.Instance.HandleM2C_Miss(protocol);
    }

    protected override void HandleM2C_StageCharEffect(M2C_StageCharEffect protocol)
    {
	if (StageWnd.Instance != null)
	    StageWnd.Instance.HandleM2C_StageCharEffect(protocol);
    }

    protected override void HandleM2C_Cast(M2C_Cast protocol)
    {
	if (StageWnd.Instance != null)
	    StageWnd.Instance.HandleM2C_Cast(protocol);
    }

    protected override void HandleM2C_ShowDrop(M2C_ShowDrop protocol)
    {
	if (StageWnd.Instance != null)
	    StageWnd.Instance.HandleM2C_ShowDrop(protocol);
    }

    protected override void HandleM2C_KillMobMoney(M2C_KillMobMoney protocol)
    {
	if (StageWnd.Instance != null)
	    StageWnd.Instance.HandleM2C_KillMobMoney(protocol);
    }

    protected override void HandleM2C_TriggerMagicFirstHitVoice(M2C_TriggerMagicFirstHitVoice protocol)
    {
	if (StageWnd.Instance != null)
	    StageWnd.Instance.HandleM2C_TriggerMagicFirstHitVoice(protocol);
    }

    /// <summary>
    /// Ignored when attendance is disabled. When the server flags a time mismatch, a prompt is
    /// shown instead, and its callback closes the attendance window if one is open and returns
    /// true.
    /// </summary>
    protected override void HandleM2C_LoginGetItem(M2C_LoginGetItem protocol)
    {
        if (!FunctionOption.Instance.Attendances.Enable) {
            return;
        }
	if (protocol.m_AsynchronousTimeFlag) {
	    System.Func<bool> func = delegate() {
	      if(Attendance.g_Instance != null) {
		  Attendance.g_Instance.OnBtnExit(null);
	      }
	      return true;
	    };
	    // The prompt's title and text are entries 1011 and 3252 of the string table. The same pair
	    // is used by both other attendance handlers.
	    CommonAskWnd.CreateCommonAskWnd(GameData._STRING_.GetString(1011), 
					    GameData._STRING_.GetString(3252), 
					    func);
	    return;
	}
	
	// Without a time mismatch, the reply goes to the attendance window if it is open.
	if (Attendance.g_Instance != null)
	    Attendance.g_Instance.HandleM2C_LoginGetItem(protocol);
    }
    
    /// <summary>
    /// Same guard and time-mismatch prompt as HandleM2C_LoginGetItem, but a normal reply plays the
    /// receive step in the attendance window.
    /// </summary>
    protected override void HandleM2C_KeepLogin(M2C_KeepLogin protocol)
    {
        if (!FunctionOption.Instance.Attendances.Enable) {
            return;
        }
	if (protocol.m_AsynchronousTimeFlag) {
	    System.Func<bool> func = delegate() {
	      if(Attendance.g_Instance != null) {
		  Attendance.g_Instance.OnBtnExit(null);
	      }
	      return true;
	    };
	    CommonAskWnd.CreateCommonAskWnd(GameData._STRING_.GetString(1011), 
					    GameData._STRING_.GetString(3252), 
					    func);
	    return;
	}
        if (Attendance.g_Instance != null) {
	    Attendance.g_Instance.PlayReceive(protocol);
        }
    }

    /// <summary>
    /// Has no time-mismatch check. The ballot info goes to the window's ballot script when
    /// attendance is enabled and the window is open.
    /// </summary>
    protected override void HandleM2C_DayBallotInfo(M2C_DayBallotInfo protocol)
    {
        if (!FunctionOption.Instance.Attendances.Enable) {
            return;
        }
        if(Attendance.g_Instance != null) {
            Attendance.g_Instance.m_BallotScript.ItemSprit(protocol);
        }
    }
    
    /// <summary>
    /// Same guard and time-mismatch prompt as the other attendance handlers. It then tells apart a
    /// closing reply from a ballot result.
    /// </summary>
    protected override void HandleM2C_BallotItem(M2C_BallotItem protocol)
    {
        if (!FunctionOption.Instance.Attendances.Enable) {
            return;
        }
	if (protocol.m_AsynchronousTimeFlag) {
	    System.Func<bool> func = delegate() {
	      if(Attendance.g_Instance != null) {
		  Attendance.g_Instance.OnBtnExit(null);
	      }
	      return true;
	    };
	    CommonAskWnd.CreateCommonAskWnd(GameData._STRING_.GetString(1011), GameData._STRING_.GetString(3252), func);
	    return;
	}
        // A reply with Type 0 and Index -1 only closes the window, and only while its back node is
        // inactive. Every other pair goes to the ballot script.
        if (protocol.Type == 0 && protocol.Index == -1) {
            if (Attendance.g_Instance != null && !Attendance.g_Instance.m_NodeBtnBack.activeSelf) {
                Attendance.g_Instance.OnBtnExit(null);
            }
        }
        else {
            if (Attendance.g_Instance != null)
                Attendance.g_Instance.m_BallotScript.HandleM2C_BallotItem(protocol);
        }
    }

    /// <summary>
    /// The map list goes only to the thread window, and is ignored when that window is closed.
    /// </summary>
    protected override void HandleM2C_RequestMapList(M2C_RequestMapList protocol)
    {
	if (ThreadWnd.g_Instance != null)
	    ThreadWnd.g_Instance.UpdateList(protocol);
    }
    
    /// <summary>
    /// The recommendation can reach both receivers; each one that exists gets the same message.
    /// </summary>
    protected override void HandleM2C_ShopRecommend(M2C_ShopRecommend protocol)
    {
        if (ShopLotteryListObj.g_Instance != null)
            ShopLotteryListObj.g_Instance.HandleM2C_ShopRecommend(protocol);

        if (ShopWnd.g_Instance)
            ShopWnd.g_Instance.HandleM2C_ShopRecommend(protocol);
    }

}

}
