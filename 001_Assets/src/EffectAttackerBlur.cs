/*
 * Draws fading afterimages of the attacking character by copying its renderers, baking skinned
 * meshes into static copies and spreading the copies along the path the model moved.
 * EffectAttackerBlurCache keeps up to five EffectAttackerBlurOneCache entries, looked up by
 * setting key through EffectCache.By. Each entry holds a shared add-colour material, every mesh
 * created for copies, and one blur object per model key for reuse. EffectAttackerBlur records the
 * start position in OnStart. OnUpdate spawns copies at m_Speed per second while the spawn window
 * or a pending event lasts, and fades each copy by its age. OnDestroy hides cached copies under
 * the character and destroys the rest.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Holds at most five per-setting caches. Requesting a sixth setting releases the oldest one.
/// </summary>
public class EffectAttackerBlurCache : EffectCache<EffectAttackerBlurOneCache>
{
    public EffectAttackerBlurCache() : base(5)
    {
    }

    public override EffectAttackerBlurOneCache Create()
    {
        return new EffectAttackerBlurOneCache();
    }

    /// <summary>
    /// Runs when an entry is evicted or the pool is cleared, and destroys the Unity objects that
    /// entry owns.
    /// </summary>
    public override void Release(EffectAttackerBlurOneCache data)
    {
        data.Release();
    }
}

public class EffectAttackerBlurOneCache : EffectCacheBase
{
    private Material m_CachedMaterial;
    /// <summary>
    /// Keyed by GetDataKeyByModel, so there is one blur object per time index, model type and
    /// direction.
    /// </summary>
    private EffectDataCache<GameObject> CachedBlur;

    /// <summary>
    /// CreateBlurObject adds every mesh it builds here, so Release can destroy them.
    /// </summary>
    public readonly List<Mesh> Meshs = new List<Mesh>();

    public EffectAttackerBlurOneCache()
    {
        CachedBlur = new EffectDataCache<GameObject>(GetDataKeyByModel);
    }

    /// <summary>
    /// Destroys the material, every cached blur object and every mesh, then empties the blur
    /// dictionary.
    /// </summary>
    public void Release()
    {
        if (m_CachedMaterial != null)
        {
            Object.Destroy(m_CachedMaterial);
        }

        foreach (KeyValuePair<ulong, GameObject> pair in CachedBlur.CachedData)
        {
            Object.Destroy(pair.Value);
        }

        foreach (Mesh mesh in Meshs)
        {
            Object.Destroy(mesh);
        }

        CachedBlur.Clear();
    }

    /// <summary>
    /// Linear search over the cached objects. OnDestroy uses it to decide whether a copy is kept or
    /// destroyed.
    /// </summary>
    public bool HaveBlur(GameObject go)
    {
        return CachedBlur.CachedData.Values.Contains(go);
    }

    public GameObject GetBlurData(EffectBase eb)
    {
        return CachedBlur.Get(eb);
    }

    public void SaveBlurData(EffectBase eb, GameObject data)
    {
        CachedBlur.Save(eb, data);
    }

    /// <summary>
    /// Only one add material is held. A request with a different colour destroys the held one and
    /// creates a new flash material.
    /// </summary>
    public Material GetMaterial(Color addColor)
    {
        if (m_CachedMaterial != null)
        {
            if (m_CachedMaterial.color == addColor)
            {
                return m_CachedMaterial;
            }

            Object.Destroy(m_CachedMaterial);
        }

        m_CachedMaterial = MaterialExtension.NewFlash();
        m_CachedMaterial.SetColor("_Color", addColor);

        return m_CachedMaterial;
    }
}

/// <summary>
/// 공격자 잔상 처리.
/// </summary>
public class EffectAttackerBlur : EffectBase
{
    #region *** 변수 & 컨스트럭터 ***

    /// <summary>
    /// Spawn window in seconds, read from milliseconds.
    /// </summary>
    protected float m_Time;
    /// <summary>
    /// Copies spawned per second.
    /// </summary>
    protected float m_Speed;
    protected Color m_MulColor;
    protected float m_FadeTime;
    /// <summary>
    /// Exponent of the fade curve.
    /// </summary>
    protected float m_Power;
    protected Color m_AddColor;
    /// <summary>
    /// While this is non-empty, spawning continues past m_Time until the named event arrives.
    /// </summary>
    protected string m_TilEvent = string.Empty;
    /// <summary>
    /// Model position at the last spawn. New copies are interpolated between it and the current
    /// position.
    /// </summary>
    private Vector3 m_Pos;

    /// <summary>
    /// The list position gives spawn order, and the fade uses it as the spawn time. Slots become
    /// null when CreateBlurObject reuses a faded copy.
    /// </summary>
    private readonly List<GameObject> m_Blurs = new List<GameObject>();
    private Material m_AddMaterial;

    public EffectAttackerBlur() : base()
    {
    }
    #endregion //*** 변수 & 컨스트럭터 ***

    #region *** 전처리 & 후처리 ***

    /// <summary>
    /// 데이터를 설정한다.
    /// </summary>
    public override void SetData(Arguments args)
    {
        base.SetData(args);
        m_TilEvent = args.Setting.pParam;
        m_Time = args.Setting.nParam[0] / 1000f;
        m_Speed = args.Setting.nParam[1];
        // The signed setting is cast to uint so colours with the high bit set unpack correctly.
        m_MulColor = Colors.FromUInt32((uint) args.Setting.nParam[2]);
        m_FadeTime = args.Setting.nParam[3] / 1000f;
        m_Power = TELRELIN.GameData._EFFECT_.GetPower(args.Setting.nParam[4]);
        m_AddColor = Colors.FromUInt32((uint) args.Setting.nParam[5]);
    }

    #endregion //*** 전처리 & 후처리 ***

    #region *** 루틴 영역 ***

    /// <summary>
    /// 시작이벤트 루틴.
    /// </summary>
    protected override bool OnStart()
    {
        if (StageChar == null)
        {
            TELRELIN.Logger.Instance.Error("StageChar is null");
            return false;
        }

        m_Pos = StageChar.m_Model.transform.position;

        // Color.clear means no add material is applied.
        if (m_AddColor != Color.clear)
        {
            m_AddMaterial = StageChar.CacheEAB.By(this).GetMaterial(m_AddColor);
        }

        return true;
    }

    public override void TriggerEvent(string e)
    {
        base.TriggerEvent(e);
        // When the awaited event arrives while the effect is enabled, the spawn window grows by
        // the time since StartTime. For example, with m_Time at 0.5 and the event 2 s after start,
        // m_Time becomes 2.5.
        if (m_TilEvent != string.Empty && m_TilEvent == e)
        {
            if (enabled)
            {
                m_Time += Time.time - StartTime;
            }
        }

        // The pending event is cleared even when the effect is disabled, so the end check in
        // OnUpdate can pass.
        if (m_TilEvent == e)
        {
            m_TilEvent = string.Empty;
        }
    }

    /// <summary>
    /// Alpha is written as vertex colours on every readable mesh under the object. Unreadable
    /// meshes are skipped.
    /// </summary>
    private void SetAlpha(GameObject go, float alpha)
    {
        Color color = new Color(1f, 1f, 1f, alpha);
        foreach (MeshFilter mf in go.GetComponentsInChildren<MeshFilter>())
        {
            if (!mf.mesh.isReadable)
            {
                continue;
            }

            Color[] cs = new Color[mf.mesh.vertexCount];
            for (int i = 0; i < cs.Length; i++)
            {
                cs[i] = color;
            }
            mf.mesh.colors = cs;
        }
    }

    private void PositionBlurObject(GameObject blur, Vector3 pos)
    {
        // Copies sit on the stage camera layer and are parented to this effect's object.
        blur.layer = Cameras.Instance.CameraStage.gameObject.layer;
        blur.transform.parent = transform;
        blur.transform.position = pos;
    }

    private GameObject CreateBlurObject(Vector3 pos)
    {
        GameObject blur ;
        // If the per-model cache already holds a blur object, that object is repositioned and
        // shown as is, without rebaking.
        blur = StageChar.CacheEAB.By(this).GetBlurData(this);
        if (blur != null)
        {
            PositionBlurObject(blur, pos);
            blur.SetActive(true);
            return blur;
        }

        // Otherwise a faded-out copy of this effect is reused. Its children are hidden and then
        // re-enabled per renderer below. Its slot is nulled so the fade loop no longer treats it
        // by its old spawn order.
        for (int i = 0; i < m_Blurs.Count; i++)
        {
            if (m_Blurs[i] == null || m_Blurs[i].activeSelf)
            {
                continue;
            }

            blur = m_Blurs[i];
            blur.SetActive(true);
            for (int j = 0; j < blur.transform.childCount; j++)
            {
                blur.transform.GetChild(j).gameObject.SetActive(false);
            }

            m_Blurs[i] = null;
            break;
        }

        if (blur == null)
        {
            blur = new GameObject();
        }
        PositionBlurObject(blur, pos);

        // For each character renderer, a child named by the renderer's instance ID is reused and
        // updated. If no such child exists and the renderer is active, a new one is built.
        StageChar.ForeachRenderer(r =>
        {
            Transform t = blur.transform.FindChild((r.GetInstanceID()).ToString());
            if (t != null)
            {
                GameObject go = t.gameObject;
                go.SetActive(true);
                go.transform.position = r.transform.position;
                go.transform.rotation = r.transform.rotation;
                SkinnedMeshRenderer smr = r as SkinnedMeshRenderer;
                if (smr != null)
                {
                    // A skinned renderer's current pose is baked into the existing mesh. A static
                    // copy only needs its scale refreshed.
                    smr.BakeMesh(go.GetComponent<MeshFilter>().mesh);
                }
                else
                {
                    go.transform.localScale = r.transform.lossyScale;
                }
            }
            else if (r.gameObject.activeInHierarchy)
            {
                GameObject go = new GameObject();
                go.layer = Cameras.Instance.CameraStage.gameObject.layer;
                go.name = r.GetInstanceID().ToString();
                go.transform.parent = blur.transform;
                go.transform.position = r.transform.position;
                go.transform.rotation = r.transform.rotation;

                Mesh mesh;
                SkinnedMeshRenderer smr = r as SkinnedMeshRenderer;
                if (smr != null)
                {
                    mesh = new Mesh();
                    smr.BakeMesh(mesh);
                }
                else
                {
                    // Static meshes are duplicated so the vertex colours SetAlpha writes land on
                    // the copy, not on the character's mesh.
                    mesh = Object.Instantiate(r.GetComponent<MeshFilter>().mesh);
                    go.transform.localScale = r.transform.lossyScale;
                }

                // MarkDynamic suits the repeated baking and colour writes.
                mesh.hideFlags = HideFlags.DontSave;
                mesh.MarkDynamic();
                // Registered with the cache so Release destroys it.
                StageChar.CacheEAB.By(this).Meshs.Add(mesh);

                go.AddComponent<MeshFilter>().mesh = mesh;
                List<Material> materials = new List<Material>();
                foreach (Material m in r.sharedMaterials)
                {
                    // Outline materials are dropped. Every other material becomes a transparent
                    // version tinted with m_MulColor, and the add material goes last as an extra
                    // material.
                    if (m != null && !m.IsOutline())
                    {
                        Material material = StageChar.CreateTransparencyMaterial(m);
                        material.SetColor("_Color", m_MulColor);
                        materials.Add(material);
                    }
                }
                if (m_AddMaterial != null)
                {
                    materials.Add(m_AddMaterial);
                }
                MeshRenderer mr = go.AddComponent<MeshRenderer>();
                mr.sharedMaterials = materials.ToArray();
            }
        });
        // Save stores only when the key is empty, so the first blur object built for a model key
        // becomes the cached one.
        StageChar.CacheEAB.By(this).SaveBlurData(this, blur);

        return blur;
    }
    /// <summary>
    /// 갱신이벤트 루틴.
    /// </summary>
    protected override void OnUpdate(float time)
    {
        // The total wanted is floor(time × m_Speed). At m_Speed 20 and time 0.26 that is 5, so
        // with 3 already spawned, 2 are added. Copy i sits i/amount of the way from the current
        // position back to m_Pos, offset 2 units forward.
        if (time <= m_Time || m_TilEvent != string.Empty)
        {
            int amount = (int) (time * m_Speed) - m_Blurs.Count;
            for (int i = 0; i < amount; i++)
            {
                m_Blurs.Add(CreateBlurObject(StageChar.m_Model.transform.position +
                                             (m_Pos - StageChar.m_Model.transform.position)*i/amount + Vector3.forward*2));
                SetAlpha(m_Blurs[m_Blurs.Count - 1], 1f);
            }
            m_Pos = StageChar.m_Model.transform.position;
        }

        for (int i = 0; i < m_Blurs.Count; i++)
        {
            if (m_Blurs[i] == null)
            {
                continue;
            }

            // Copy i is taken as spawned at (i+1)/m_Speed, and its alpha is (1 − age/fade)^power.
            // With fade 0.5, power 2 and age 0.25 that gives 0.25. Copies past the fade time are
            // hidden.
            float delta = time - (i + 1)/m_Speed;
            if (delta >= m_FadeTime)
            {
                m_Blurs[i].gameObject.SetActive(false);
                continue;
            }
            SetAlpha(m_Blurs[i], Mathf.Pow(1f - (delta/m_FadeTime), m_Power));
        }

        // Ends once the last possible copy has faded and no event is pending.
        if (time >= m_Time + m_FadeTime && m_TilEvent == string.Empty)
        {
            Destroy(this);
        }
    }

    /// <summary>
    /// Copies that are cached for reuse are moved under the character and hidden so they outlive
    /// this component. All others are destroyed.
    /// </summary>
    private void OnDestroy()
    {
        for (int i = 0; i < m_Blurs.Count; i++)
        {
            GameObject m_Blur = m_Blurs[i];
            if (m_Blur == null)
            {
                continue;
            }

            if (StageChar && StageChar.CacheEAB.By(this).HaveBlur(m_Blur))
            {
                m_Blur.transform.parent = StageChar.transform;
                m_Blur.SetActive(false);
            }
            else
            {
                Destroy(m_Blur);
            }
        }
    }
    #endregion
}
