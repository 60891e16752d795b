/*
 * Keeps one live stage scene: Create destroys the previous StageWnd, saves that stage's camera
 * zoom and builds a new instance. The Start coroutine then loads the model from Resources or an
 * asset bundle, preloads monster models, spawns the initial objects, restores the zoom and replays
 * queued move segments. Only after that does it set Ready, flush deferred packet handlers and post
 * C2M_StageReady. Stage objects live in m_Objs keyed by server id; most network handlers look them
 * up through GetChar and attach movement, stun, jump or effect components. Until Ready, most
 * handlers queue themselves so packets arriving during loading are applied afterwards in arrival
 * order.
 */
using UnityEngine;
using System.Linq;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System;
using TELRELIN;
using TELRELIN.GameData;
using TELRELIN.Game.AttribSystem;
using TELRELIN.Game.StageSyatem;
using TELRELIN.Utilities;
using TELRELIN.Network;
using TELRELIN.Network.Protocols;
using TELRELIN.NetworkTasks;
using TELRELIN.Data;
using Logger = TELRELIN.Logger;

public class StageWnd : MonoBehaviour
{
	/// <summary>
	/// The count per hit key starts at 1 when the key is absent, so with MaxHit 3 a key shows its
	/// effect twice (count 2, then 3) before later hits are dropped, until RemoveHit lowers the
	/// count.
	/// </summary>
	public const uint MaxHit = 3;
    // Static menbers

    public static StageWnd Instance { get; private set; }

    // Menbers

    public _STAGE_ m_StageDataPre = null;
	/// <summary>
	/// Current stage definition; StageID, NowStageData, the camera pref key, music and camera
	/// offset all read from it.
	/// </summary>
	public _STAGE_ m_StageData = null;
	/// <summary>
	/// Instantiated stage prefab. A null value after LoadModel means loading failed, and Start
	/// stops there.
	/// </summary>
	public GameObject m_Model = null;
	/// <summary>
	/// Copy of the model's mesh collider with a y scale of 0, used for pointer raycasts and as part
	/// of the camera bounds.
	/// </summary>
	public MeshCollider m_Collider = null;
	/// <summary>
	/// Set by AdjustCameraRange to a renderer whose name contains "_BG"; if several match, the last
	/// one found wins.
	/// </summary>
	public Renderer m_Background = null;
    /// <summary>
    /// Built in stage-camera space, not world space, from the eight transformed corners of each
    /// counted renderer's bounds.
    /// </summary>
    public Bounds CameraTraceBounds;
    public UIPanel m_Panel = null;
    /// <summary>
    /// Setting this true makes the next Update recompute CameraTraceBounds once, because the flag
    /// is cleared before the recompute.
    /// </summary>
    public bool AdjustCameraRangeAtUpdate = false;
    /// <summary>
    /// MaxValue means no recent press: DateTime.Now minus MaxValue is negative, so the 0.5 s
    /// hold-repeat in Update cannot fire until OnPress records a time.
    /// </summary>
    public DateTime m_LastClickTime = DateTime.MaxValue;

	/// <summary>
	/// SortedList, so Values iterate in ascending id order. Add throws on a duplicate id, while the
	/// indexer replaces the entry; the Create methods use both.
	/// </summary>
	readonly SortedList<long, StageObj> m_Objs = new SortedList<long, StageObj>();
	/// <summary>
	/// Display counts per EncodeHitKey value, raised by HandleM2C_StageCharEffect and lowered by
	/// RemoveHit.
	/// </summary>
	readonly Dictionary<ulong, uint> m_Hits = new Dictionary<ulong, uint>();

    /// <summary>
    /// Packet passed to Create, kept for Start, which builds the initial objects from it and echoes
    /// its stage id in C2M_StageReady.
    /// </summary>
    M2C_StageData M2C_StageData;

    /// <summary>
    /// Runs action on every stored object that is a T, in ascending id order.
    /// </summary>
    public void ForEach<T>(Action<T> action) where T : StageChar
    {
        m_Objs.Values.OfType<T>().ForEach(action);
    }

    /// <summary>
    /// Returns the nearest character that self can cast on and whose enemy flag equals enemy,
    /// measured in local positions; returns null when none qualifies.
    /// </summary>
    public StageChar FindClosingChar(StageSelf self, bool enemy)
    {
        Vector3 p = self.transform.localPosition;
        float d = float.MaxValue;
        StageChar r = null;
        foreach (StageChar i in m_Objs.Values.OfType<StageChar>())
        {
            if (!self.CanCast(i) || i.m_bEnemy != enemy)
                continue;
            float t = Vector3.Distance(p, i.transform.localPosition);
            // Only strictly farther candidates are skipped, so on equal distances the later one in
            // id order wins.
            if (t > d)
                continue;
            d = t;
            r = i;
        }
        return r;
    }

    /// <summary>
    /// Sort record pairing a player with its distance from the local player.
    /// </summary>
    struct PlayerDistancePair
    {
        public StagePlayer Player;
        public float Distance;
    }
	
	/// <summary>
	/// Reused between calls to avoid a new list each time; cleared at the start of
	/// PlayerDisplayControl.
	/// </summary>
	readonly List<PlayerDistancePair> PlayerDisplayControlTargets = new List<PlayerDistancePair>();

    /// <summary>
    /// Shows the GamePrefs.PlayerDisplayLimit players closest to StageSelf.g_Instance and hides the
    /// rest; self is never toggled. Example: limit 5 and 8 other players gives the 5 nearest active
    /// and the other 3 hidden. StageSelf.g_Instance must exist.
    /// </summary>
    public void PlayerDisplayControl()
    {
        StageSelf self = StageSelf.g_Instance;
        Vector3 p = self.transform.position;
        List<PlayerDistancePair> ts = PlayerDisplayControlTargets;
        ts.Clear();

        IList<StageObj> os = m_Objs.Values;
        for (int i = 0; i < os.Count; ++i)
        {
            StagePlayer o = os[i] as StagePlayer;
            if (o == null || o == self)
                continue;
            ts.Add(new PlayerDistancePair
            {
                Player = o,
                Distance = Vector3.Distance(o.transform.position, p)
            });
        }
        // List.Sort is unstable, so which of two equally distant players is shown is not fixed.
        ts.Sort((l, r) => l.Distance.CompareTo(r.Distance));

        int m = GamePrefs.PlayerDisplayLimit;
        // With a limit of 0 or less, i < m is false for every index and all other players are
        // hidden.
        m = Math.Min(m, ts.Count);

        for (int i = 0; i < ts.Count; ++i)
        {
            StagePlayer o = ts[i].Player;
            bool s = i < m;
            o.SetActive(s);
        }
    }

    /// <summary>
    /// Undoes one display count for the hit's key. An unknown key is ignored, and the entry is
    /// deleted when the count reaches zero so the dictionary does not keep empty keys.
    /// </summary>
    public void RemoveHit(M2C_StageCharEffect hit)
    {
        ulong k = EncodeHitKey(hit);

        uint n;
        if (!m_Hits.TryGetValue(k, out n))
            return;

        n -= 1;
        if (n == 0)
            m_Hits.Remove(k);
        else
            m_Hits[k] = n;
    }

    /// <summary>
    /// Packs the target's 16-unit grid cell and the effect id into one key: x cell in bits 44 and
    /// up, z cell in bits 32-43, effect in the low 32 bits. Example: target (10.7, -3.2), effect 5
    /// gives x = (32768+10)&gt;&gt;4 = 2048 and z = (32768-4)&gt;&gt;4 = 2047, so key =
    /// 2048&lt;&lt;44 | 2047&lt;&lt;32 | 5. Hits of the same effect in the same cell share a key.
    /// </summary>
    static ulong EncodeHitKey(M2C_StageCharEffect hit)
    {
        TELRELIN.Network.Protocols.Structure.Vector p = hit.target;
        // Adding 32768 before the shift keeps negative coordinates ordered; for coordinates from
        // -32768 to 32767 each cell index fits in 12 bits.
        ulong x = (ulong)(32768 + Mathf.FloorToInt(p.x)) >> 4;
        ulong z = (ulong)(32768 + Mathf.FloorToInt(p.z)) >> 4;
        ulong h = x;
        h <<= 12;
        h |= z;
        h <<= 32;
        h |= hit.effect;
        return h;
    }

    /// <summary>
    /// False from creation until Start finishes; handlers check it to decide between running and
    /// deferring.
    /// </summary>
    public bool Ready { get; private set; }

    /// <summary>
    /// 0 when no stage data is set.
    /// </summary>
    public uint StageID { get { return m_StageData == null ? 0 : m_StageData.id; } }

    public static _STAGE_ NowStageData { get { return Instance == null ? null : Instance.m_StageData; } }

    /// <summary>
    /// Grows max and min per axis to include p. Callers start max at float.MinValue and min at
    /// float.MaxValue, so the first point sets both.
    /// </summary>
    static void ExtendRange(Vector3 p, ref Vector3 max, ref Vector3 min)
    {
        max.x = Mathf.Max(p.x, max.x);
        max.y = Mathf.Max(p.y, max.y);
        max.z = Mathf.Max(p.z, max.z);
        min.x = Mathf.Min(p.x, min.x);
        min.y = Mathf.Min(p.y, min.y);
        min.z = Mathf.Min(p.z, min.z);
    }

    /// <summary>
    /// Transforms all eight corners of the box, because after rotation into camera space the
    /// extremes can come from any corner, not only b.min and b.max.
    /// </summary>
    static void ExtendRange(Matrix4x4 cameraMatrix, Bounds b, ref Vector3 max, ref Vector3 min)
    {
        // The Vector3 converts to a Vector4 with w = 0, so the matrix's translation is dropped;
        // AdjustCameraRange puts the camera at the origin first, so only its rotation matters.
        ExtendRange((Vector3)(cameraMatrix * b.max), ref max, ref min);
        ExtendRange((Vector3)(cameraMatrix * new Vector3(b.max.x, b.max.y, b.min.z)), ref max, ref min);
        ExtendRange((Vector3)(cameraMatrix * new Vector3(b.max.x, b.min.y, b.max.z)), ref max, ref min);
        ExtendRange((Vector3)(cameraMatrix * new Vector3(b.max.x, b.min.y, b.min.z)), ref max, ref min);
        ExtendRange((Vector3)(cameraMatrix * new Vector3(b.min.x, b.max.y, b.max.z)), ref max, ref min);
        ExtendRange((Vector3)(cameraMatrix * new Vector3(b.min.x, b.max.y, b.min.z)), ref max, ref min);
        ExtendRange((Vector3)(cameraMatrix * new Vector3(b.min.x, b.min.y, b.max.z)), ref max, ref min);
        ExtendRange((Vector3)(cameraMatrix * b.min), ref max, ref min);
    }

	// Propertys

	private string CameraSizePrefKey { get { return m_StageData == null ? null : "camera_size_in_stage" + m_StageData.id; } }

	// Methods

	public static StageWnd Create(M2C_StageData recvparam)
    {
		// locate stage data

		_STAGE_ s = _GAME_SETTING_<uint, TELRELIN.GameData._STAGE_>.GetData(recvparam.stage);
        // Definition of the stage being left, handed to the new window as m_StageDataPre.
        _STAGE_ pre = null;
		
		// destroy pre-stage
		
		if (Instance!=null)
        {
            pre = Instance.m_StageData;
            if (pre!=null)
                PlayerPrefs.SetFloat(Instance.CameraSizePrefKey, Cameras.Instance.TargetStageCameraSize);
            // Object.Destroy takes effect at the end of the frame, and it happens even when the
            // new stage lookup fails below.
            UnityEngine.Object.Destroy(Instance.gameObject);
        }
		
		// create stage

        if (s == null || string.IsNullOrEmpty(s.pModel))
        {
            // The previous window has already been destroyed by now, so this failure leaves no new
            // stage.
            Logger.Instance.Error("Create stage#{0} model not set", recvparam.stage);
            return null;
        }
		
		// Instance points at the new window before its Start runs; handlers called in the meantime
		// see Ready false and defer.
		StageWnd wnd = StageWnd.Instance = new GameObject().AddComponent<StageWnd>();
		// Line breaks in the display name become spaces, e.g. name "Forest\nRoad" with id 12
		// becomes "Forest Road#12".
		wnd.name = s.pName.Replace('\r', ' ').Replace('\n',' ') + "#" + s.id;
        wnd.Ready = false;
        wnd.m_StageDataPre = pre;
        wnd.m_StageData = s;
        wnd.M2C_StageData = recvparam;

        // The map name banner's mask is active only for tutorial stages.
        AniMapName mapnameWnd = AniMapName.Create();
        mapnameWnd.Mask.SetActive(_STAGE_.IsTutorialStage(recvparam.stage));
		
		return wnd;
	}
    
    /// <summary>
    /// Loads the model of every distinct monster placed on this stage, once per monster id, waiting
    /// one fixed update after each load to spread the work across frames.
    /// </summary>
    IEnumerator PreloadCharacterModel()
    {
        var objects = _GAME_SETTING_<ulong, _OBJECT_>.GetDataList();
        var mids = new List<uint>();
        for (int i = 0; i < objects.Count; ++i)
        {
            var o = objects[i];
            // Only MONSTER objects of this stage with a positive nParam1 qualify; nParam1 is read
            // as the _MONSTER_ id.
            if (o.uStage != m_StageData.id || o.cType != ObjectType.MONSTER || o.nParam1 <= 0)
                continue;
            var m = _GAME_SETTING_<uint, _MONSTER_>.GetData((uint)o.nParam1);
            if (m == null)
                continue;
            // mids prevents loading the same monster's model twice when it is placed several
            // times.
            if (mids.Contains(m.id))
                continue;
            if (string.IsNullOrEmpty(m.pModel))
                continue;
            mids.Add(m.id);
            DataLoadManager.Instance.LoadModel(m.pModel, false);
            yield return new WaitForFixedUpdate();
        }
    }
	
	/// <summary>
	/// Runs as a coroutine; each step depends on the previous one, so reordering breaks loading.
	/// </summary>
	IEnumerator Start()
	{
        Ready = false;
		yield return LoadModel();
		// The second test also catches a model object that was destroyed. On failure Ready stays
		// false, so deferred handlers are not run and the ready packet is not sent.
		if (m_Model == null || !m_Model)
			yield break;

        yield return this.PreloadCharacterModel();

        // Initial objects are created only after preloading and after InitModel has added the
        // UIPanel and collider.
        this.CreateStageObjects(M2C_StageData);

        // Restores the zoom saved for this stage id, falling back to the current target size when
        // none was saved.
        Cameras.Instance.TargetStageCameraSize = PlayerPrefs.GetFloat(CameraSizePrefKey, Cameras.Instance.TargetStageCameraSize);
        Cameras.Instance.AdjustStageCameraPosition();
        OnMusic();
		
		// Replays move segments queued before the window was ready, keeping only those for this
		// stage and waiting one fixed update between them; Clear then drops the rest.
		foreach (var move in M2C_MoveSegmentsForWaitStageReady.Where(r => r.stage == StageID))
        {
            HandleM2C_MoveSegmentUncheck(move);
            yield return new WaitForFixedUpdate();
        }
        M2C_MoveSegmentsForWaitStageReady.Clear();

        yield return new WaitForEndOfFrame();
        // AdjustCameraRange zeroed the stage camera's position, so this waits until something has
        // moved it off the origin before the stage is declared ready.
        yield return new WaitWhile(() => Cameras.Instance.CameraStage.transform.localPosition == Vector3.zero);
        yield return new WaitForEndOfFrame();

        // Destroys the Switching instance, if any, once the stage has reached this point.
        if (Switching.g_Instance)
            Destroy(Switching.g_Instance.gameObject);

        // Ready is set before the flush so the replayed handlers run their bodies instead of
        // queuing themselves again.
        Ready = true;

        // Deferred packets run in the order they arrived.
        WaitReadyToHandleList.ForEach(h => h.Handle());

        // Tells the server this client is ready, using the stage id from the packet given to
        // Create.
        NetworkTask.PostPacket(new C2M_StageReady { stage = this.M2C_StageData.stage });
	}

    /// <summary>
    /// Filled by HandleM2C_MoveSegment when the stage id does not match or the model is not set up
    /// yet, and drained in Start.
    /// </summary>
    readonly Queue<M2C_MoveSegment> M2C_MoveSegmentsForWaitStageReady = new Queue<M2C_MoveSegment>();

    /// <summary>
    /// Non-generic base so a single list can hold deferred packets of different protocol types.
    /// </summary>
    abstract class WaitReadyToHandle
    {
        public abstract void Handle();
    }
    /// <summary>
    /// Binds one packet to the handler that should receive it once the stage is ready.
    /// </summary>
    class WaitReadyToHandle<T> : WaitReadyToHandle where T : ProtocolBase
    {
        public T Protocol;
        public Action<T> Handler;

        public override void Handle()
        {
            this.Handler(this.Protocol);
        }
    }

    /// <summary>
    /// Builds a deferred entry; the handler passed is the same public method, so the replay goes
    /// through its normal checks again.
    /// </summary>
    static WaitReadyToHandle CreateWaitHandle<TP>(TP protocol, Action<TP> handler)
        where TP : ProtocolBase
    {
        return new WaitReadyToHandle<TP> { Protocol = protocol, Handler = handler };
    }

    /// <summary>
    /// Filled by the handlers while Ready is false and run in order at the end of Start.
    /// </summary>
    readonly List<WaitReadyToHandle> WaitReadyToHandleList = new List<WaitReadyToHandle>();

    /// <summary>
    /// Order is talkables, colliders, monsters, pets, players. Talkables and colliders use Add, so
    /// a repeated id throws; monsters update the existing entry, while pets and players replace it.
    /// </summary>
    void CreateStageObjects(M2C_StageData stageData)
    {
        foreach (var data in stageData.talkables)
            this.CreateTalkable(data);

        foreach (var data in stageData.colliders)
            this.CreateCollider(data);

        foreach (var data in stageData.monsters)
            this.CreateMonster(data);

        foreach (var data in stageData.pets)
            this.CreatePet(data);

        foreach (var data in stageData.players)
            this.CreatePlayer(data);
    }

    /// <summary>
    /// Fits CameraTraceBounds around every model renderer except "_BG" and "_MASK" ones, plus the
    /// flattened collider, all in stage-camera space. The box center is then shifted by the stage's
    /// camera offset.
    /// </summary>
    void AdjustCameraRange()
    {
        // setup camera matrix

        Vector3 max = new Vector3(float.MinValue, float.MinValue, float.MinValue);
        Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
        StringBuilder sb = new StringBuilder("Extend bounds:");
        // set camera to 0, for extend range option is too complicated
        Cameras.Instance.CameraStage.transform.position = Vector3.zero;
        // Taken after the camera is moved to the origin, so the matrix holds only the camera's
        // rotation.
        var cameraMatrix = Cameras.Instance.CameraStage.worldToCameraMatrix;
        // foreach render mesh
        foreach (Renderer r in m_Model.GetComponentsInChildren<Renderer>(true))
        {
            // Background renderers are remembered and left out of the bounds.
            if (r.name.Contains("_BG"))
            {
                // background
                m_Background = r;
                continue;
            }
            // stage mesh
            if (r.name.Contains("_MASK"))
                continue;
            // normal, ok
            ExtendRange(cameraMatrix, r.bounds, ref max, ref min);
            // Logs each mesh with the running max and min so the bounds can be traced in the
            // notice log.
            sb.AppendLine().AppendFormat("Mesh '{0}', max: {1}, min: {2}", r.name, max, min);
        }
        // extend from collider (2-dimensions)
        ExtendRange(cameraMatrix, this.m_Collider.bounds, ref max, ref min);
        Logger.Instance.Notice(sb.AppendLine().AppendFormat("End extend bounds from collider, max: {0}, min: {1}", max, min));
        // center position of camera trace bounds

        Vector3 center = (max + min) / 2f;
        // Missing offset elements default to 0, e.g. an offset array {0, 6} gives (0, 6, 0).
        var ofs = m_StageData.CameraCenterOffset;
        var def = new Vector3(ofs.ElementAtOrDefault(0), ofs.ElementAtOrDefault(1), ofs.ElementAtOrDefault(2));
        // A zero offset falls back to a 4-unit lift. Example: max (10,8,5) and min (-10,0,-5) give
        // center (0,4,0) plus (0,4,0), so (0,8,0), with size (20,8,10).
        if (def != UnityEngine.Vector3.zero)
        {
            center += def;
        }
        else
        {
            center += Vector3.up * 4f;
        }
        // Bounds takes the full size, so max - min gives the exact extents.
        CameraTraceBounds = new Bounds(center, max - min);
    }

    /// <summary>
    /// Must run after m_Model is loaded and before AdjustCameraRange, which reads m_Collider. The
    /// UIPanel added here is what HandleM2C_MoveSegment checks to decide that the stage can take
    /// segments directly.
    /// </summary>
    void InitModel()
    {
        this.m_Panel = this.gameObject.AddComponent<UIPanel>();

        // The window sits on the stage UI camera's layer, while the model is moved onto the stage
        // camera's layer.
        gameObject.layer = Cameras.Instance.CameraStageUI.gameObject.layer;
        m_Model.transform.parent = transform;
        // Mirrors x and z and doubles the model's size.
        m_Model.transform.localScale = new Vector3(-2, 2, -2);
        NGUITools.SetLayer(m_Model, Cameras.Instance.CameraStage.gameObject.layer);

        // retrieve mesh from model and destroy model itself

        MeshCollider collider = m_Model.GetComponent<MeshCollider>();
        // The model's root must carry a MeshCollider; its mesh is copied into a separate object
        // and the original component is destroyed.
        m_Collider = new GameObject("Collider").AddComponent<MeshCollider>();
        m_Collider.gameObject.layer = Cameras.Instance.CameraStage.gameObject.layer;
        m_Collider.sharedMesh = collider.sharedMesh;
        m_Collider.transform.parent = transform;
        // A y scale of 0 flattens the collider, so pointer raycasts hit a flat surface at this
        // transform's height.
        m_Collider.transform.localScale = new Vector3(-2, 0, -2);
        Destroy(collider);

        // add mouse button handle to camera to see position we clicked

        UIEventListener.Get(m_Collider.gameObject).onScroll += (GameObject obj, float delta) => 
        {
            // Each unit of scroll delta lowers the target size by 32, e.g. delta 0.1 gives -3.2.
            Cameras.Instance.TargetStageCameraSize -= delta * 32;
        };

        // UIButtonMessage calls methods on this object by name: release calls StageClick and press
        // calls OnPress, so renaming either breaks the clicks.
        UIButtonMessage trig = m_Collider.gameObject.AddComponent<UIButtonMessage>();
        trig.trigger = UIButtonMessage.Trigger.OnRelease;
        trig.target = gameObject;
        trig.functionName = "StageClick";

         UIButtonMessage trigdown = m_Collider.gameObject.AddComponent<UIButtonMessage>();
         trigdown.trigger = UIButtonMessage.Trigger.OnPress;
         trigdown.target = gameObject;
         trigdown.functionName = "OnPress";

        // The stage effect is optional and is parented at the window's origin on the window's
        // layer.
        if (!String.IsNullOrEmpty(m_StageData.Effect))
        {
            GameObject effect = DataLoadManager.Instance.LoadGameObject(m_StageData.Effect, true);
            if (effect != null)
            {
                effect.transform.parent = this.transform;
                effect.transform.localPosition = Vector3.zero;
                NGUITools.SetLayer(effect.gameObject, this.gameObject.layer);
            }
        }
    }

    /// <summary>
    /// Kept so OnDestroy can unload the bundle together with its loaded assets.
    /// </summary>
    AssetBundle AssetBundle;

    /// <summary>
    /// Loads the stage prefab from Resources or from a downloaded asset bundle, then runs InitModel
    /// and AdjustCameraRange when the prefab instantiated.
    /// </summary>
    IEnumerator LoadModel()
    {
        string dir = m_StageData.pModel;
        string desc = m_StageData == null ? "(null)" : m_StageData.id.ToString();

        // InitModel must run first, because AdjustCameraRange reads the collider and model it sets
        // up.
        Action action = () =>
        {
            InitModel();
            AdjustCameraRange();
        };

        var patchBase = SingletonMonoBehaviour<UrlOption>.Instance.PatchBase;
        // For these two patch bases the prefab is read from local Resources and no bundle is
        // requested.
        if (patchBase == TELRELIN.Game.ServerEnvironment.AssetsPureBinaryReleaseCdnLocation || patchBase == TELRELIN.Game.ServerEnvironment.None)
        {
            var inst = UnityEngine.Resources.LoadAsync<GameObject>(dir);
            yield return inst;
            m_Model = inst.asset == null ? null : UnityEngine.Object.Instantiate(inst.asset) as GameObject;
            if (m_Model != null)
                action();
            else
            {
                Logger.Instance.Error("Load stage#{0} model({1}) from local resources", desc, dir);
                // Destroying the window also ends the Start coroutine, so the stage never becomes
                // ready.
                UnityEngine.Object.Destroy(gameObject);
            }
            yield break;
        }

        // The download request hands the bundle back through this callback; it stays null if
        // nothing is delivered.
        Action<AssetBundle> dac = p => AssetBundle = p;

        yield return DataLoadManager.Instance.RequestStageModelAssetBundle(dir, dac);
        if (AssetBundle == null)
        {
            // Shows an alert and stops; m_Model stays null, so Start ends without setting Ready.
            CommonAskWnd.Alert(_STRING_.GetString(228), _STRING_.GetString(4502));
            yield break;
        }

        // The bundle asset path mirrors the Resources path, e.g. pModel "Stage/s001" becomes
        // "Assets/Resources/Stage/s001.prefab".
        var ari = AssetBundle.LoadAssetAsync<GameObject>(string.Format("Assets/Resources/{0}.prefab", dir));
        yield return ari;
        m_Model = ari.asset == null ? null : UnityEngine.Object.Instantiate(ari.asset) as GameObject;
        if (m_Model == null)
        {
            Logger.Instance.Error("Load stage#{0} model({1}) is null after download asset bundle", desc, dir);
            StringBuilder sb = new StringBuilder("Assets: ").AppendLine();
            // Logs every asset name in the bundle to show which prefab paths it actually holds.
            AssetBundle.GetAllAssetNames().Aggregate(sb, (s, n) => s.AppendLine(n));
            Logger.Instance.Warning(sb);
            
        }
        else
        {
			action();
        }
    }
	
	/// <summary>
	/// With both flags false, this call runs the lost-focus branch and sets pauseState. The next
	/// call clears both flags, either through the first branch when no focus call came in between,
	/// or through the final check when OnApplicationFocus set focusState.
	/// </summary>
	void OnApplicationPause()
	{
        if (pauseState && !focusState)
        {
            pauseState = false;
            focusState = false;
            return;
        }
        else if (!pauseState && !focusState)
        {
            // The reset to title only happens when the function option ResetToTitleAtLostFocus is
            // on.
            Logger.Instance.Debug("Lost focus at {0:yyyy/MM/dd HH:mm:ss.fff} will reset to title", DateTime.Now);
            if (FunctionOption.Instance.ResetToTitleAtLostFocus)
                GameMainObject.Instance.ResetToTitle(true);
        }
        pauseState = true;
        if (pauseState && focusState)
        {
            pauseState = false;
            focusState = false;
        }
	}
	
	/// <summary>
	/// focusState can only become true after a pause has been flagged, and it stays true until
	/// OnApplicationPause clears it.
	/// </summary>
	void OnApplicationFocus()
	{
        focusState |= pauseState;
	}

	/// <summary>
	/// Unload(true) also unloads every asset already loaded from the bundle.
	/// </summary>
	void OnDestroy()
	{
        if (AssetBundle != null)
            AssetBundle.Unload(true);
	}

	
    bool pauseState = false;
    bool focusState = false;

	AudioClip m_CycleSound;
	
	/// <summary>
	/// Starts the stage's repeating ambient sound when one is set, then plays the stage BGM; when
	/// system music is off, PlayMusic is called with null.
	/// </summary>
	public void OnMusic()
	{
		// Music

		if (m_StageData.pCycleSound != string.Empty && !string.IsNullOrEmpty(m_StageData.pCycleSound))
        {
			m_CycleSound = DataLoadManager.Instance.LoadAsAudioClip(m_StageData.pCycleSound);
			// PlayCycleSound is invoked by name, first after 0.1 s and then every
			// CycleSoundInterval seconds.
			InvokeRepeating("PlayCycleSound",0.1f, m_StageData.CycleSoundInterval);
		}

        AudioClip bgm = null;
        if (GamePrefs.SystemMusic)
            bgm = DataLoadManager.Instance.LoadAsAudioClip(m_StageData.pBGM);

        NGUITools.PlayMusic(bgm);
	}
	
	void PlayCycleSound()
	{
		// Ambient cycle sound plays at volume 0.3.
		NGUITools.PlaySound(m_CycleSound, 0.3f);
	}

	/// <summary>
	/// Per frame: a one-shot bounds recompute when requested, pinch zoom, and repeated move
	/// requests while a pointer is held on the stage.
	/// </summary>
	protected void Update () 
	{
        // The flag is cleared before the recompute, so the recompute happens once per request.
        if (AdjustCameraRangeAtUpdate)
        {
            AdjustCameraRangeAtUpdate = false;
            AdjustCameraRange();
        }

        UpdateCameraZoomByTouch();
		
		// mouse click
		
        bool clickstage = Input.touchCount == 1 || Input.GetMouseButton(0) || Input.GetMouseButton(1) || Input.GetMouseButton(2);
		if (clickstage)
        {
            var span = DateTime.Now - m_LastClickTime;
            // Repeats at most every 0.5 s after a recorded press. Example: press at 0 s, still
            // held at 0.6 s sends a move and resets the time, so the next repeat comes after 1.1
            // s.
            if (span.TotalSeconds >0.5)
            {
                var pos = Input.touchCount == 1 ? (Vector3)Input.touches[0].position : Input.mousePosition;
                RaycastHit hit;
                // The raycast only decides whether the pointer is over the stage collider; the
                // destination sent is UICamera.lastHit.point.
                if (m_Collider.Raycast(Cameras.Instance.CameraStage.ScreenPointToRay(pos), out hit, float.MaxValue))
                {
                    // With auto battle on, a manual move clears the remembered cast target.
                    if (StageMenu.Instance.AutoBattle)
                        StageSelf.g_Instance.LastCastTarget = null;
                    NetworkTask.SendRequestMoveToTouch(UICamera.lastHit.point);
                    StageSelf.g_Instance.ExtendAutoBattleCheckTime();
                }
			    // The timestamp is renewed after each check past 0.5 s, whether or not the raycast
			    // hit.
			    m_LastClickTime = DateTime.Now;
            }
		}        
	}

    /// <summary>
    /// Zoom baseline captured when a finger touches down during a two-finger gesture.
    /// </summary>
    float m_BeginDistance = 0;
    float m_BeginOrthoSize = 0;

    /// <summary>
    /// Pinch zoom, only when the main menu is hidden and no sub window is open. A touch beginning
    /// records the baseline; movement sets the size to baseline × start distance ÷ current
    /// distance, e.g. size 10 with fingers going from 200 to 400 pixels apart gives 5.
    /// </summary>
    protected void UpdateCameraZoomByTouch()
    {
        if (Input.touchCount >= 2 &&
            !MainScreenControll.g_Instance.m_MainMenu.activeSelf &&                                  //主ui检测
            MainPanel.Instance.SubTransChildCount == 0)                                              // 副窗口检测
        {
            var t0 = Input.touches[0];
            var t1 = Input.touches[1];
            // A frame where either finger lifts changes nothing.
            if (t0.phase == TouchPhase.Ended || t1.phase == TouchPhase.Ended)
                return;
            if (t0.phase == TouchPhase.Began || t1.phase == TouchPhase.Began)
            {
                m_BeginOrthoSize = Cameras.Instance.CameraStage.orthographicSize;
                m_BeginDistance = Vector2.Distance(t0.position, t1.position);
            }
            else if (t0.phase == TouchPhase.Moved || t1.phase == TouchPhase.Moved)
            {
                var now = Vector2.Distance(t0.position, t1.position);
                Cameras.Instance.TargetStageCameraSize = m_BeginOrthoSize * m_BeginDistance / now;
            }
        }
    }


	/// <summary>
	/// Returns null when the id is unknown or when the stored object is not a StageChar.
	/// </summary>
	public StageChar GetChar(long id)
    {
		StageObj o;
		return m_Objs.TryGetValue(id, out o) ? o as StageChar : null;
	}
	
    /// <summary>
    /// Drops the object from m_Objs at once and fades it out through a coroutine on this window. If
    /// it was the player's pet, the pet attributes and the pet info window are cleared too.
    /// </summary>
    public void RemoveObj(long id)
    {
        StageObj o;
        if (!m_Objs.TryGetValue(id, out o))
            return;

        // Removing before the fade means lookups fail at once, even while the object is still
        // visible.
        m_Objs.Remove(id);
        StartCoroutine(o.Fadeout());

        if (PlayerParams.Instance.m_PetAttrib != null && PlayerParams.Instance.m_PetAttrib.id == id)
        {
            PlayerParams.Instance.m_PetAttrib = null;
            if (PetInfo.g_Instance != null)
                Destroy(PetInfo.g_Instance.gameObject);
        }
	}

	// Messages

    public void HandleM2C_MoveSegment(M2C_MoveSegment recvparam)
    {
		// A segment for another stage id is queued; Start replays only segments whose stage
		// matches this window and discards the rest.
		if (StageID != recvparam.stage)
        {
            Logger.Instance.Warning("Receive M2C_MoveSegment stage mismatch: wnd.stage={0}\n{1}", StageID, recvparam);
            M2C_MoveSegmentsForWaitStageReady.Enqueue(recvparam);
			return;
		}
        // The UIPanel only exists after InitModel, so its absence means the model is not set up
        // yet.
        if (gameObject.GetComponent<UIPanel>() == null)
		{
            Logger.Instance.Debug("Receive M2C_MoveSegment panel not ready: recv.stage={0}, wnd.stage={1}", recvparam.stage, StageID);
			M2C_MoveSegmentsForWaitStageReady.Enqueue(recvparam);
			return;
		}
        HandleM2C_MoveSegmentUncheck(recvparam);
	}

	/// <summary>
	/// Removals run before creations, so an id that is both removed and re-sent in one segment ends
	/// up present. A warning is logged when the whole segment takes more than 200 ms.
	/// </summary>
	void HandleM2C_MoveSegmentUncheck(M2C_MoveSegment recvparam)
	{
		System.Diagnostics.Stopwatch tc = new System.Diagnostics.Stopwatch();
		tc.Start();
		// handle removed
		
        foreach (var id in recvparam.removed)
            RemoveObj(id);
		
		// handle monsters
		
        foreach (M2C_Monster recv in recvparam.monsters)
            CreateMonster(recv);
		
		// handle players
		
        foreach (M2C_Player recv in recvparam.players)
            CreatePlayer(recv);
		
		// handle pets
		
        foreach (M2C_Pet recv in recvparam.pets)
            CreatePet(recv);

		long tce = tc.ElapsedMilliseconds;
		if (tce<=200)
			return;
		Logger.Instance.Warning("HandleM2C_MoveSegment: {0} ms", tc.ElapsedMilliseconds);
	}
	
    /// <summary>
    /// The login id decides between StageSelf and StagePlayer. On a duplicate id the local player
    /// is kept and only its display is updated, while any other player is destroyed and rebuilt.
    /// </summary>
    public StagePlayer CreatePlayer(M2C_Player data)
    {
        bool p = data.mobility.id == PlayerParams.Instance.m_lLoginID;
		
		// eliminate repeative

		StageObj exist;
		if (m_Objs.TryGetValue(data.mobility.id, out exist))
		{
			// replace repeative
			
			Logger.Instance.Warning("Create player id duplicate: {0} !!", data.mobility.id);
			
			if (p)
			{
                StageSelf.g_Instance.SetDisplay(data);
				return StageSelf.g_Instance;
			}
			// Destroy is deferred to the end of the frame; the indexer below replaces the map
			// entry with the new object.
			Destroy(exist.gameObject);
		}
		
		// create
		
		StagePlayer r = p ? StageSelf.Create(gameObject, data) : StagePlayer.Create(gameObject, data);
		
		// insert to dictionary
		
		m_Objs[data.mobility.id] = r;
		
		// return

		return r;
	}
	
    /// <summary>
    /// An existing entry with this id is updated in place with SetData and returned; it is expected
    /// to be a StageMonster.
    /// </summary>
    public StageMonster CreateMonster(M2C_Monster data)
    {
		StageObj exist;
		if (m_Objs.TryGetValue(data.mobility.id, out exist))
		{
            Logger.Instance.Warning("Create monster#{1}${0} but id exists", data.monster, data.mobility.id);
			StageMonster m = exist as StageMonster;
			m.SetData(data);
			return m;
		}
		// A null result from StageMonster.Create is not stored; the key used is the created
		// monster's id.
		StageMonster r = StageMonster.Create(gameObject, data);
		if (r == null)
		    return null;
		m_Objs.Add(r.id, r);
		return r;
	}
	
    /// <summary>
    /// The pet is created before the duplicate check, so a previous object with the same id is
    /// destroyed and then replaced through the indexer.
    /// </summary>
    public StagePet CreatePet(M2C_Pet data)
    {
        StagePet r = StagePet.Create(gameObject, data);
		if (r == null)
		    return null;
		StageObj exist;
		if (m_Objs.TryGetValue(r.id, out exist) && exist != null)
			Destroy(exist.gameObject);
		m_Objs[r.id] = r;
		return r;
	}
	
    /// <summary>
    /// Add throws if the id already exists in m_Objs.
    /// </summary>
    public StageTalkable CreateTalkable(M2C_Talkable data)
    {
		StageTalkable r = StageTalkable.Create(data);
		if (r==null) return null;
		m_Objs.Add(r.id, r);
		return r;
	}
	
    /// <summary>
    /// Same as talkables: Add throws on a duplicate id.
    /// </summary>
    public StageCollider CreateCollider(M2C_Collider data)
    {
		StageCollider r = StageCollider.Create(data);
		if (r==null) return null;
		m_Objs.Add(r.id, r);
		return r;
	}
	
	/// <summary>
	/// Runs on press down. MagicInfo may consume the click for skill targeting; otherwise a move is
	/// requested and the press time is recorded, which enables the hold-repeat in Update and the
	/// quick-tap check in StageClick.
	/// </summary>
	void OnPress()
	{
		if (UICamera.lastHit.collider != m_Collider)
			return;
        if (MagicInfo.g_Instance != null)
            if (MagicInfo.g_Instance.StageClick(UICamera.lastHit.point))
                return;
        NetworkTask.SendRequestMoveToTouch(UICamera.lastHit.point);
        StageSelf.g_Instance.ExtendAutoBattleCheckTime();
        m_LastClickTime = DateTime.Now;
	}
	
	void StageClick()
	{
        // A release within 0.2 s of the press counts as the same tap OnPress already sent, so
        // nothing more is sent. Resetting to MaxValue stops the hold-repeat either way.
        if ((DateTime.Now - m_LastClickTime).TotalSeconds < 0.2)
        {
            m_LastClickTime = DateTime.MaxValue;
            return;
        }
        m_LastClickTime = DateTime.MaxValue;
		if (UICamera.lastHit.collider != m_Collider)
			return;
        if (MagicInfo.g_Instance != null)
            if (MagicInfo.g_Instance.StageClick(UICamera.lastHit.point))
                return;
		NetworkTask.SendRequestMoveToTouch(UICamera.lastHit.point);
        StageSelf.g_Instance.ExtendAutoBattleCheckTime();
        // After a longer hold, the release sends one more move and stamps the time with
        // PlayerParams.ServerTime.
        this.m_LastClickTime = PlayerParams.ServerTime;
	}
	
	/// <summary>
	/// Priority: MagicInfo consuming the click remembers the character as the cast target; an enemy
	/// gets a normal attack and becomes the target. Another player opens the player menu in party
	/// search mode, or is walked to in a CITY stage; anything else does nothing.
	/// </summary>
	public void ClickStageChar(StageChar c)
    {
        if (MagicInfo.g_Instance != null)
        {
            if (MagicInfo.g_Instance.ClickStageChar(c))
            {
                StageSelf.g_Instance.LastCastTarget = c;
                StageSelf.g_Instance.LastCastTargetTime = Time.time;
                return;
            }
        }

		if (c.m_bEnemy)
        {
            NetworkTask.PostPacket(new C2M_NormalAttack(){target = c.id});
            StageSelf.g_Instance.LastCastTarget = c;
            StageSelf.g_Instance.LastCastTargetTime = Time.time;
            return;
        }
		
        StagePlayer p = c as StagePlayer;
        if (p != null && p.id != PlayerParams.Instance.LoginID)
        {
            if (StageMenu.Instance.m_PartySearchMode && PlayerMenu.g_Instance == null)
                PlayerMenu.Create(p);
            else if (m_StageData.Type == StageType.CITY)
                NetworkTask.SendRequestMoveToTouch(c.transform.localPosition);
            return;
        }
    }
    
    #region M2C_HandlePacket
    /// <summary>
    /// Most handlers in this region follow one pattern: while not Ready they queue themselves with
    /// the packet and return, and the replay in Start runs them again. ShowDrop, KillMobMoney and
    /// TriggerMagicFirstHitVoice instead drop packets that arrive early.
    /// </summary>
    public void HandleM2C_PlayerNaming(M2C_PlayerNaming protocol)
    {
        if (!Ready)
        {
            WaitReadyToHandleList.Add(CreateWaitHandle<M2C_PlayerNaming>(protocol, this.HandleM2C_PlayerNaming));
            return;
        }
        var stageObj = GetChar(protocol.LoginID);
        if (stageObj == null)
            return;
        stageObj.gameObject.name = protocol.Name;
        stageObj.SetName();
    }

    /// <summary>
    /// Any accelerated movement is removed first. msec 0 or less places the character at "to"; msec
    /// equal to 32767 places it at "from"; either case removes StageMobility. Otherwise the stun is
    /// cleared and StageMobility follows the packet. The height is always set to 0.
    /// </summary>
    public void HandleM2C_Mobility(M2C_Mobility protocol)
    {
        if (!Ready)
        {
            WaitReadyToHandleList.Add(CreateWaitHandle<M2C_Mobility>(protocol, this.HandleM2C_Mobility));
            return;
        }

        var chari = GetChar(protocol.id);
        if (chari == null)
        {
            return;
        }

        chari.DestroyComponentIfGot<StageMobilityAcc>();
        if (protocol.msec <= 0)
        {
            chari.transform.position = new Vector3(protocol.to.x, 0, protocol.to.z);
            chari.DestroyComponentIfGot<StageMobility>();
            return;
        }
        if (protocol.msec == 32767)
        {
            chari.transform.position = new Vector3(protocol.from.x, 0, protocol.from.z);
            chari.DestroyComponentIfGot<StageMobility>();
            return;
        }

        chari.DestroyComponentIfGot<StageStun>();
        var moving = chari.GetOrAddComponent<StageMobility>();
        moving.SetData(protocol);
    }

    /// <summary>
    /// A positive stun is stored as an end time in seconds, e.g. stun 1500 at Time.time 10 gives
    /// 11.5. Linear movement is replaced by StageMobilityAcc.
    /// </summary>
    public void HandleM2C_MobilityAcc(M2C_MobilityAcc protocol)
    {
        if (!Ready)
        {
            WaitReadyToHandleList.Add(CreateWaitHandle<M2C_MobilityAcc>(protocol, this.HandleM2C_MobilityAcc));
            return;
        }
        var chari = GetChar(protocol.id);
        if (chari == null)
        {
            return;
        }
        if (protocol.stun > 0)
            chari.GetOrAddComponent<StageStun>().SetData(Time.time + protocol.stun / 1000f);
        chari.DestroyComponentIfGot<StageMobility>();

        var moving = chari.GetOrAddComponent<StageMobilityAcc>();
        moving.SetData(protocol);
    }

    /// <summary>
    /// Adds or refreshes the stun, with its end time computed from milliseconds like in
    /// HandleM2C_MobilityAcc.
    /// </summary>
    public void HandleM2C_Stun(M2C_Stun protocol)
    {
        if (!Ready)
        {
            WaitReadyToHandleList.Add(CreateWaitHandle<M2C_Stun>(protocol, this.HandleM2C_Stun));
            return;
        }
        var chari = GetChar(protocol.target);
        if (chari == null)
        {
            return;
        }
        chari.GetOrAddComponent<StageStun>().SetData(Time.time + protocol.stun / 1000f);
    }

	/// <summary>
	/// A null packet is rejected before the Ready check so it is never queued. The character is
	/// snapped to the position, walking "wk" turns to "fp", and both movement components are
	/// removed.
	/// </summary>
	public void HandleM2C_Stop(M2C_Stop protocol)
	{
        if (protocol == null)
        {
            return;
        }

        if (!Ready)
        {
            WaitReadyToHandleList.Add(CreateWaitHandle<M2C_Stop>(protocol, this.HandleM2C_Stop));
            return;
        }

        var chari = GetChar(protocol.id);
        if (chari == null)
        {
            return;
        }

		chari.transform.position = new Vector3(protocol.pos.x, 0, protocol.pos.z);
        // The packet carries the direction divided by 3, e.g. 40 becomes 120.
        chari.SetDir(protocol.dir_div_3 * 3);
		if (chari.AnimationName == "wk") chari.Play("fp");
        chari.DestroyComponentIfGot<StageMobilityAcc>();
        chari.DestroyComponentIfGot<StageMobility>();
	}
	
    /// <summary>
    /// Stops the character first, then applies the optional stun and spawns the charge effect.
    /// </summary>
    public void HandleM2C_Charge(M2C_Charge protocol)
    {
        if (!Ready)
        {
            WaitReadyToHandleList.Add(CreateWaitHandle<M2C_Charge>(protocol, this.HandleM2C_Charge));
            return;
        }

        var chari = GetChar(protocol.stop.id);
        if (chari == null)
        {
            return;
        }

        HandleM2C_Stop(protocol.stop);

        if (protocol.stun > 0)
            chari.GetOrAddComponent<StageStun>().SetData(Time.time + protocol.stun / 1000f);

        new GameObject().AddComponent<StageEffectManager>().SetData(protocol);
    }
	
	/// <summary>
	/// When the caster is the local player, its HP display is refreshed and an enemy defender
	/// becomes its last cast target. The caster is then stopped, stunned if needed, and the effect
	/// manager gets the packet through the overload matching its runtime type.
	/// </summary>
	public void HandleM2C_Cast(M2C_Cast protocol)
    {
        if (!Ready)
        {
            WaitReadyToHandleList.Add(CreateWaitHandle<M2C_Cast>(protocol, this.HandleM2C_Cast));
            return;
        }

        var chari = GetChar(protocol.stop.id);
        if (chari == null)
        {
            return;
        }
        StageSelf s = chari as StageSelf;
        if (s != null)
        {
            s.m_ExtraInfo.SetHPDisplay();
            var c = GetChar(protocol.defender);
            if (c != null && c.m_bEnemy)
            {
                s.LastCastTarget = c;
                s.LastCastTargetTime = Time.time;
            }
        }
        HandleM2C_Stop(protocol.stop);

        if (protocol.stun > 0)
            chari.GetOrAddComponent<StageStun>().SetData(Time.time + protocol.stun / 1000f);

        var manager = new GameObject().AddComponent<StageEffectManager>();
        if (protocol is M2C_NormalAttack) manager.SetData((M2C_NormalAttack)protocol); else manager.SetData(protocol);
    }

    /// <summary>
    /// Deferred under its own handler, then forwarded to HandleM2C_Cast, which picks the
    /// normal-attack effect by checking the type.
    /// </summary>
    public void HandleM2C_NormalAttack(M2C_NormalAttack protocol)
    {
        if (!Ready)
        {
            WaitReadyToHandleList.Add(CreateWaitHandle<M2C_NormalAttack>(protocol, this.HandleM2C_NormalAttack));
            return;
        }

        HandleM2C_Cast(protocol);
    }

    /// <summary>
    /// The job-change voice plays only when the character is the local player.
    /// </summary>
    public void HandleM2C_ChangeJob(M2C_ChangeJob protocol)
    {
        if (!Ready)
        {
            WaitReadyToHandleList.Add(CreateWaitHandle<M2C_ChangeJob>(protocol, this.HandleM2C_ChangeJob));
            return;
        }

        var chari = GetChar(protocol.stop.id);
        if (chari == null)
        {
            return;
        }

        HandleM2C_Stop(protocol.stop);

        new GameObject().AddComponent<StageEffectManager>().SetData(protocol);

        if (chari == StageSelf.g_Instance)
            VoiceManager.Stage.PlayStagePlayerChangeJob(StageSelf.g_Instance, protocol.outlook.job);
    }

    public void HandleM2C_UpdateBuffs(M2C_UpdateBuffs protocol)
    {
        if (!Ready)
        {
            WaitReadyToHandleList.Add(CreateWaitHandle<M2C_UpdateBuffs>(protocol, this.HandleM2C_UpdateBuffs));
            return;
        }

        // Targets and Buffs are parallel arrays read by the same index, so Buffs must be at least
        // as long as Targets; unknown targets are skipped.
        for (int i = 0; i < protocol.Targets.Length; i++)
        {
            var target = GetChar(protocol.Targets[i]);
            if (target != null)
                target.AddBuff(protocol.Buffs[i]);
        }
        // The support-buff voice depends on the login id being listed, not on the local character
        // being found.
        if (protocol.PlaySupportBuffVoice && protocol.Targets.Contains(PlayerParams.Instance.LoginID))
        {
            VoiceManager.Stage.PlayStagePlayerVoice(StageSelf.g_Instance, PlayerBattleVoice.buffed);
        }
    }

    public void HandleM2C_RemoveBuff(M2C_RemoveBuff protocol)
    {
        if (!Ready)
        {
            WaitReadyToHandleList.Add(CreateWaitHandle<M2C_RemoveBuff>(protocol, this.HandleM2C_RemoveBuff));
            return;
        }
        var chari = GetChar(protocol.target);
        if (chari == null) return;
        foreach (var id in protocol.buffs)
        {
            // Buff ids missing from the game data are skipped.
            var bd = _GAME_SETTING_<uint, _BUFF_>.GetData(id);
            if (bd == null) continue;
            chari.RemoveBuff(bd);
        }
    }

    /// <summary>
    /// Stops the character, rebuilds the model of players from the new outlook, cross-fades to "fp"
    /// over 0.1 s, then applies the stop a second time after the model change.
    /// </summary>
    public void HandleM2C_UpdateOutlook(M2C_UpdateOutlook protocol)
    {
        if (!Ready)
        {
            WaitReadyToHandleList.Add(CreateWaitHandle<M2C_UpdateOutlook>(protocol, this.HandleM2C_UpdateOutlook));
            return;
        }

        var chari = GetChar(protocol.stop.id);
        if (chari == null)
        {
            return;
        }

        HandleM2C_Stop(protocol.stop);
        var player = chari as StagePlayer;
        if (player != null)
        {
            player.CreateModel(protocol.outlook);
        }
        chari.CrossFade("fp", 0.1f);
        HandleM2C_Stop(protocol.stop);
    }

    /// <summary>
    /// Needs both attacker and defender present. Repeats of one effect in the same 16-unit cell are
    /// capped through m_Hits before an effect object is spawned.
    /// </summary>
    public void HandleM2C_StageCharEffect(M2C_StageCharEffect protocol)
    {
        if (!Ready)
        {
            WaitReadyToHandleList.Add(CreateWaitHandle<M2C_StageCharEffect>(protocol, this.HandleM2C_StageCharEffect));
            return;
        }

        var defender = GetChar(protocol.defender);
        if (defender == null)
        {
            return;
        }

        var attacker = GetChar(protocol.attacker);
        if (attacker == null)
        {
            return;
        }
        
        ulong hitkey = EncodeHitKey(protocol);
        uint shows;
        if (!m_Hits.TryGetValue(hitkey, out shows ))
            shows = 1;
        if (shows >= MaxHit)
            return;
        ++shows;
        m_Hits[hitkey] = shows;

        new GameObject().AddComponent<StageEffectManager>().SetData(protocol, attacker, defender);
    }

    /// <summary>
    /// Applies a packet that changes HP: shows the info panel for defense devices or when the local
    /// player is the attacker, updates HP, the element effect and the jump number, then dies or
    /// hurts. For the local player it also plays a hurt voice.
    /// </summary>
    public void HandleM2C_JumpHP(M2C_JumpHP protocol)
    {
        if (!Ready)
        {
            WaitReadyToHandleList.Add(CreateWaitHandle<M2C_JumpHP>(protocol, this.HandleM2C_JumpHP));
            return;
        }

        var chari = GetChar(protocol.target);
        if (chari == null)
        {
            return;
        }
        var sm = chari as StageMonster;
        if (sm != null && sm.m_MonsterData.IsDefenseDevice)
            chari.CreateInfo();
        else if (protocol.attacker == PlayerParams.Instance.m_lLoginID)
            chari.CreateInfo();

        chari.SetHP(protocol.hp, protocol.max_hp);
        this.ShowHitElementEffect(protocol);
        if (GamePrefs.ShowJump)
            chari.gameObject.AddComponent<StageJump>().SetData(protocol);
        if (protocol.hp <= 0)
            chari.Die();
        else if (protocol.interrupt && sm != null && sm.m_MonsterData != null && sm.m_MonsterData.IsDefenseDevice)
			chari.Hurt();
        if (protocol.buffEffect > 0)
            StageEffectManager.Create().SetData(protocol, chari);
        StageSelf s = chari as StageSelf;
        // Voice only for damage (delta below 0) from a positive attacker id that is not the local
        // character. Example with max_hp 100: hp 30 gives ratio 0.3 and "hurt", hp 15 gives
        // "pinch", hp 0 gives "die".
        if (s != null && protocol.delta < 0 && protocol.attacker > 0 && GetChar(protocol.attacker) != s)
        {
            // Multiplying by 1.0 forces floating division, so 30/100 gives 0.3 instead of integer
            // 0.
            if (1.0 * protocol.hp / protocol.max_hp > 0.2)
                VoiceManager.Stage.PlayStagePlayerVoice(StageSelf.g_Instance, PlayerBattleVoice.hurt);
            else if (protocol.hp > 0)
                VoiceManager.Stage.PlayStagePlayerVoice(StageSelf.g_Instance, PlayerBattleVoice.pinch);
            else
                VoiceManager.Stage.PlayStagePlayerVoice(StageSelf.g_Instance, PlayerBattleVoice.die);
        }
    }

    /// <summary>
    /// Sets MP and shows a jump number when jumps are enabled.
    /// </summary>
    public void HandleM2C_JumpMP(M2C_JumpMP protocol)
    {
        if (!Ready)
        {
            WaitReadyToHandleList.Add(CreateWaitHandle<M2C_JumpMP>(protocol, this.HandleM2C_JumpMP));
            return;
        }

        var chari = GetChar(protocol.target);
        if (chari == null)
        {
            return;
        }

        chari.SetMP(protocol.mp);
        if (GamePrefs.ShowJump)
            chari.gameObject.AddComponent<StageJump>().SetData(protocol);
    }

    /// <summary>
    /// Same as MP, plus a buff effect when buffEffect is positive.
    /// </summary>
    public void HandleM2C_JumpOCP(M2C_JumpOCP protocol)
    {
        if (!Ready)
        {
            WaitReadyToHandleList.Add(CreateWaitHandle<M2C_JumpOCP>(protocol, this.HandleM2C_JumpOCP));
            return;
        }

        var chari = GetChar(protocol.target);
        if (chari == null)
        {
            return;
        }

        chari.SetOCP(protocol.ocp);
        if (GamePrefs.ShowJump)
            chari.gameObject.AddComponent<StageJump>().SetData(protocol);
        if (protocol.buffEffect > 0)
            new GameObject().AddComponent<StageEffectManager>().SetData(protocol, chari);
    }

    /// <summary>
    /// Sets all three values at once. Each nonzero delta gets its own jump, with index 0 for HP, 1
    /// for MP and 2 for OCP.
    /// </summary>
    public void HandleM2C_JumpMulti(M2C_JumpMulti protocol)
    {
        if (!Ready)
        {
            WaitReadyToHandleList.Add(CreateWaitHandle<M2C_JumpMulti>(protocol, this.HandleM2C_JumpMulti));
            return;
        }

        var chari = GetChar(protocol.target);
        if (chari == null)
        {
            return;
        }

        chari.SetHP(protocol.hp, protocol.max_hp);
        chari.SetMP(protocol.mp);
        chari.SetOCP(protocol.ocp);
        if (GamePrefs.ShowJump)
        {
            if (protocol.HPdelta != 0)
                chari.gameObject.AddComponent<StageJump>().SetData(protocol, 0);
            if (protocol.MPdelta != 0)
                chari.gameObject.AddComponent<StageJump>().SetData(protocol, 1);
            if (protocol.OCPdelta != 0)
                chari.gameObject.AddComponent<StageJump>().SetData(protocol, 2);
        }
        if (protocol.buffEffect > 0)
            new GameObject().AddComponent<StageEffectManager>().SetData(protocol, chari);
    }

    /// <summary>
    /// Shows only a miss jump, and only when jumps are enabled.
    /// </summary>
    public void HandleM2C_Miss(M2C_Miss protocol)
    {
        if (!Ready)
        {
            WaitReadyToHandleList.Add(CreateWaitHandle<M2C_Miss>(protocol, this.HandleM2C_Miss));
            return;
        }
        var chari = GetChar(protocol.target);
        if (chari == null)
        {
            return;
        }
        if (GamePrefs.ShowJump)
            chari.gameObject.AddComponent<StageJump>().SetData(protocol);
    }

    /// <summary>
    /// Maps the emotion id to an animation name through EmotionObj and plays it on the character.
    /// </summary>
    public void HandleM2C_Emotion(M2C_Emotion protocol)
    {
        if (!Ready)
        {
            WaitReadyToHandleList.Add(CreateWaitHandle<M2C_Emotion>(protocol, this.HandleM2C_Emotion));
            return;
        }

        var chari = GetChar(protocol.target);
        if (chari == null)
        {
            return;
        }
        Logger.Instance.Notice("  M2C_Emotion = " + EmotionObj.GetEmotion(protocol.emotion));
        chari.Play(EmotionObj.GetEmotion(protocol.emotion));
    }

	/// <summary>
	/// "ds" is treated as the death animation: Die runs only when it is not already playing, and a
	/// positive HP while in "ds" returns the character to "fp". The player's pet at 0 HP has its
	/// attributes and info window cleared.
	/// </summary>
	public void HandleM2C_UpdateHP(M2C_UpdateHP protocol)
    {
        if (!Ready)
        {
            WaitReadyToHandleList.Add(CreateWaitHandle<M2C_UpdateHP>(protocol, this.HandleM2C_UpdateHP));
            return;
        }

        var chari = GetChar(protocol.target);
        if (chari == null)
        {
            return;
        }

        chari.SetHP(protocol.hp, protocol.max_hp);
        if (protocol.hp <= 0 && chari.AnimationName != "ds")
            chari.Die();
        else if (protocol.hp > 0 && chari.AnimationName == "ds")
            chari.Play("fp");
        if (protocol.hp <= 0 && PlayerParams.Instance.m_PetAttrib != null && PlayerParams.Instance.m_PetAttrib.id == protocol.target)
        {
            PlayerParams.Instance.m_PetAttrib = null;
            if (PetInfo.g_Instance != null)
                Destroy(PetInfo.g_Instance.gameObject);
        }
	}

    /// <summary>
    /// Unknown targets are ignored.
    /// </summary>
    public void HandleM2C_UpdateMP(M2C_UpdateMP protocol)
    {
        if (!Ready)
        {
            WaitReadyToHandleList.Add(CreateWaitHandle<M2C_UpdateMP>(protocol, this.HandleM2C_UpdateMP));
            return;
        }

        var chari = GetChar(protocol.target);
        if (chari != null)
        {
            chari.SetMP(protocol.mp);
        }
    }

    /// <summary>
    /// Unknown targets are ignored.
    /// </summary>
    public void HandleM2C_UpdateOCP(M2C_UpdateOCP protocol)
    {
        if (!Ready)
        {
            WaitReadyToHandleList.Add(CreateWaitHandle<M2C_UpdateOCP>(protocol, this.HandleM2C_UpdateOCP));
            return;
        }

        var chari = GetChar(protocol.target);
        if (chari != null)
        {
            chari.SetOCP(protocol.ocp);
        }
    }

    /// <summary>
    /// The stop and the effect only happen when the character exists; the job level-up voice needs
    /// the local player and effect id 913.
    /// </summary>
    public void HandleM2C_Effect(M2C_Effect protocol)
    {
        if (!Ready)
        {
            WaitReadyToHandleList.Add(CreateWaitHandle<M2C_Effect>(protocol, this.HandleM2C_Effect));
            return;
        }

        var chari = GetChar(protocol.stop.id);
        if (chari != null)
        {
            HandleM2C_Stop(protocol.stop);
            Vector3 pos = chari.transform.position;
            new GameObject().AddComponent<StageEffectManager>().SetData(chari, null, pos, protocol.effect);
        }
        
        if (chari is StageSelf && protocol.effect == 913)
            VoiceManager.Stage.PlayStagePlayerJobLevelUp(StageSelf.g_Instance);
    }
	
	/// <summary>
	/// Ignored when the sender is not a player on this stage.
	/// </summary>
	public void PopupChat(long senderID,string message)
    {
		var p = GetChar(senderID) as StagePlayer;
		if (p!=null)
			p.PopupBubble(message);
	}
	
	/// <summary>
	/// Attaches the feat-finished display to the local player's object, if present.
	/// </summary>
	public void ShowFeatFinished()
	{
		var p = GetChar(PlayerParams.Instance.m_lLoginID) as StagePlayer;
		if (p!=null)
			FeatFinished.Create(p.gameObject);
	}
	
	/// <summary>
	/// Refreshes names of every stored object; the two variants below limit this to players with
	/// talkables, or to monsters.
	/// </summary>
	public void NameDisplayControl()
	{
        m_Objs.Values.ForEach(p => p.SetName());
	}
	
	public void PlayerNameDisplayControl()
	{
        m_Objs.Values.OfType<StagePlayer>().ForEach(p => p.SetName());
        m_Objs.Values.OfType<StageTalkable>().ForEach(p => p.SetName());
	}
	
	/// <summary>
	/// Turning effects off destroys every effect manager under this window; turning them back on
	/// does not bring them back.
	/// </summary>
	public void EffectDisplayControl()
	{
		if (!GamePrefs.ShowEffect)
        {
            GetComponentsInChildren<StageEffectManager>().ForEach(sem => Destroy(sem.gameObject));
		}
	}
	
	public void MobNameDisplayControl()
	{
		m_Objs.Values.OfType<StageMonster>().ForEach(p => p.SetName());
	}

    /// <summary>
    /// Rank 0, 1, and 2 or more choose sys_box1, sys_box2 and sys_box3. The effect is loaded under
    /// a placeholder parented to the monster, and the loaded object gets a DropBox linked to that
    /// monster.
    /// </summary>
    public void HandleM2C_ShowDrop(M2C_ShowDrop protocol)
    {
        if (!Ready)
        {
            return;
        }

        var stageObj = this.GetChar(protocol.MonsterId);
        if (stageObj == null)
        {
            return;
        }

        var effectPath = string.Empty;

        if (protocol.Rank == 0)
        {
            effectPath = "Data/par0002/sys_box1";
        }
        else if (protocol.Rank == 1)
        {
            effectPath = "Data/par0002/sys_box2";
        }
        else if (protocol.Rank >= 2)
        {
            effectPath = "Data/par0002/sys_box3";
        }

        var parentObj = new GameObject("Effect Placeholder");
        NGUITools.SetLayer(parentObj, Cameras.Instance.CameraStageUI.gameObject.layer);

        parentObj.transform.parent = stageObj.transform;
        // The placeholder is tilted by a fixed (10, 30, 0) Euler rotation relative to the monster.
        parentObj.transform.localRotation = Quaternion.Euler(new Vector3(10, 30, 0));

        parentObj.gameObject.SetActive(true);

        var loadInfo = new DataLoadManager.LoadEffectParam(effectPath);

        var ie = DataLoadManager.Instance.LoadEffect(loadInfo, parentObj, (newObj) =>
           {
               var dropBox = newObj.GetOrAddComponent<DropBox>();
               dropBox.StageObj = stageObj;
           });
        StartCoroutine(ie);
    }



    /// <summary>
    /// Also skipped when effects are turned off. The amount picks the effect: below 500 uses
    /// sys_cash1, 500 to 5000 uses sys_cash (5000 included), above 5000 uses sys_cash2.
    /// </summary>
    public void HandleM2C_KillMobMoney(M2C_KillMobMoney protocol)
    {
        if (!Ready)
        {
            return;
        }
        if (!GamePrefs.ShowEffect)
        {
            return;
        }
        var stageObj = this.GetChar(protocol.MonsterId);
        if (stageObj == null)
        {
            return;
        }

        string effectPath;

        if (protocol.Money < 500)
        {
            effectPath = "Data/par0002/sys_cash1";
        }
        else if (protocol.Money <= 5000)
        {
            effectPath = "Data/par0002/sys_cash";
        }
        else
        {
            effectPath = "Data/par0002/sys_cash2";
        }

        var parentObj = new GameObject("Effect Placeholder");
        NGUITools.SetLayer(parentObj, Cameras.Instance.CameraStageUI.gameObject.layer);

        parentObj.transform.parent = stageObj.transform;
        parentObj.transform.localRotation = Quaternion.Euler(new Vector3(10, 30, 0));

        parentObj.gameObject.SetActive(true);

        var loadInfo = new DataLoadManager.LoadEffectParam(effectPath);

        StartCoroutine(DataLoadManager.Instance.LoadEffect(loadInfo, parentObj, (newObj) =>
        {
            var dropBox = newObj.GetOrAddComponent<DropBox>();
            dropBox.StageObj = stageObj;
        }));
    }

    /// <summary>
    /// Only player attackers get a voice; a magic id missing from the game data is logged and
    /// ignored.
    /// </summary>
    public void HandleM2C_TriggerMagicFirstHitVoice(M2C_TriggerMagicFirstHitVoice protocol)
    {
        if (!Ready)
        {
            return;
        }

        var attacker = GetChar(protocol.AttackerId) as StagePlayer;
        if (attacker == null)
            return;

        var magic = _GAME_SETTING_<uint, _MAGIC_>.GetData(protocol.MagicId);
        if (magic == null)
        {
            Logger.Instance.Warning("HandleM2C_TriggerMagicFirstHitVoice but magic#{0} data not found", protocol.MagicId);
            return;
        }

        PlayerMagicFirstHit(magic, attacker);
    }
	
	/// <summary>
	/// Picks the first-hit voice. Normal magic plays the attack voice. Magical attacks try, in
	/// order, the damage element, then the first BUFF rule (debuff if the buff attacks, otherwise
	/// summon-or-buff), then a SUMMON rule, then the job skill. Physical attacks use the job skill,
	/// and non-attacks play the heal voice only with an ADD_HP or ADD_MP rule.
	/// </summary>
	private void PlayerMagicFirstHit(_MAGIC_ magic, StagePlayer attacker)
	{
        if (magic.bNormal)
            VoiceManager.Stage.PlayStagePlayerVoice(attacker, PlayerBattleVoice.attack);
        else
        {
            // Indices into magic.Rule; nParam is read by the same index as its first dimension.
            var range = Enumerable.Range(0, magic.Rule.Length).ToArray();
            if (magic.bAttack)
            {
                if (magic.bMagical)
                {
                    // element
                    var element = range.Where(i => magic.Rule[i] == MagicRule.DAMAGE).Select(i => (Element)(byte)magic.nParam[i, 1]).DefaultIfEmpty((Element)0).FirstOrDefault();
                    if (element != 0)
                        VoiceManager.Stage.PlayStagePlayerBattleElementMagicSkill(attacker, element);
                    else
                    {
                        // debuff or buff
                        var buff = range.Where(i => magic.Rule[i] == MagicRule.BUFF).Select(i => _GAME_SETTING_<uint, _BUFF_>.GetData((uint)magic.nParam[i, 0])).FirstOrDefault();
                        // Only the first BUFF rule is looked up; if its data is missing this falls
                        // through to the summon check.
                        if (buff != null)
                        {
                            if (buff.bAttack)
                                VoiceManager.Stage.PlayStagePlayerBattleDeBuffSkill(attacker);
                            else
                                VoiceManager.Stage.PlayStagePlayerBattleSummonAndBuffSkill(attacker);
                        }
                        else
                        {
                            //summon
                            if (range.Any(i => magic.Rule[i] == MagicRule.SUMMON))
                                VoiceManager.Stage.PlayStagePlayerBattleSummonAndBuffSkill(attacker);
                            else
                            {
                                // attack by job
                                VoiceManager.Stage.PlayStagePlayerBattleJobSkill(attacker);
                            }
                        }
                    }
                }
                else
                {
                    // attack by job
                    VoiceManager.Stage.PlayStagePlayerBattleJobSkill(attacker);
                }
            }
            else
            {
                //treat
                bool heal = range.Any(i => magic.Rule[i] == MagicRule.ADD_HP || magic.Rule[i] == MagicRule.ADD_MP);
                if (heal)
                    VoiceManager.Stage.PlayStagePlayerBattleHealSkill(attacker);
            }
        }
	}

    /// <summary>
    /// Shows an element reaction only on monsters: 351 when the monster is weak to the attacker's
    /// element, 352 when it guards; any other relation shows nothing. A critical hit switches the
    /// effect to 355, but only in those two cases.
    /// </summary>
    public void ShowHitElementEffect(M2C_JumpHP protocol)
    {
        if (!Ready)
        {
            return;
        }
        // The attacker may be absent from the stage; it is passed on to the effect manager as is.
        var attacker = GetChar(protocol.attacker);
        var defender = GetChar(protocol.target) as StageMonster;
        if (defender == null)
        {
            return;
        }
        Element element = (Element)(byte)protocol.attackerElement;
        uint effectId;
        ElementRelation relation = ElementExtends.HurtFrom(defender.m_MonsterData.MainElement, element);
        switch (relation)
        {
            case ElementRelation.Weak:
                effectId = 351;
                break;
            case ElementRelation.Guard:
                effectId = 352;
                break;
            default:
                
                return;
        }
        if (protocol.critical)
        {
            effectId = 355;
            
        }

        Vector3 pos = defender.transform.position;
        new GameObject().AddComponent<StageEffectManager>().SetData(attacker, defender, pos, effectId);
    }
    #endregion
}
