/*
 * Spawns an effect prefab at a coordinate and owns it for its lifetime. OnStart creates a
 * placeholder at the target position and starts an asynchronous load through DataLoadManager. The
 * callback swaps in the loaded object, applies mirroring and marks the component running. Other
 * control components read EffectObject, EffectObjectAvailable, m_InitScale and GetMaterials.
 * Interrupt fades the cached materials out, and OnDestroy destroys the effect object and any
 * cached materials.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TELRELIN.GameData;
using Coord = TELRELIN.GameData._EFFECT_.Coord;

public class EffectCreateObject : EffectBase
{
    /// <summary>
    /// LOADING lasts from OnStart until the load callback runs; only RUNNING triggers
    /// self-destruction when the object disappears.
    /// </summary>
    private enum EffectState : byte
    {
        INIT = 0,
        LOADING,
        RUNNING,
    }

    /// <summary>
    /// Local scale of the placeholder at start, which control components use as the base for
    /// relative scaling.
    /// </summary>
    public Vector3 m_InitScale;
    protected string m_Path;
    protected Coord m_Coord;
    protected Vector3 m_LocalPosition;
    protected bool IsMirror;
    protected bool m_IsMesh;
    /// <summary>
    /// Chooses InitEffectUnity5, which sets X scale signs outright, instead of InitEffect, which
    /// flips them.
    /// </summary>
    protected bool ApplyUnity5Mirror;
    private EffectState m_EffectState;
    protected List<Material> m_Mats;

    public GameObject EffectObject { get; protected set; }
    public bool EffectObjectAvailable { get { return EffectObject != null; } }

    public override void SetData(EffectBase.Arguments args)
    {
        base.SetData(args);
        int[] nParam = args.Setting.nParam;
        m_Path = args.Setting.pParam;
        m_Coord = (Coord)nParam[0];
        m_LocalPosition = new Vector3(nParam[1], nParam[2], nParam[3]);
        IsMirror = nParam[4] > 0;
        m_IsMesh = nParam[5] > 0;
        ApplyUnity5Mirror = nParam[6] > 0;
    }

    private void InitEffect(Transform coord)
    {
        var particles = EffectObject.GetComponentsInChildren<ParticleSystem>();
        for (var i = 0; i < particles.Length; ++i)
        {
            ParticleSystem particle = particles[i];

			if (m_IsMesh)
			{
				if (IsMirror)
					particle.gameObject.GetOrAddComponent<ParticleMeshMirror>().InitData(coord.localScale.x < 0);
			}
			else
			{
                particle.scalingMode = ParticleSystemScalingMode.Hierarchy;
                // Only leaf particle systems are flipped; flipping parents too would cancel out
                // through the hierarchy scaling set above.
                if (IsMirror && particle.transform.childCount == 0)
                    if (coord.localScale.x < 0)
                    {
                        Vector3 s = particle.transform.localScale;
                        s.x *= -1;
                        particle.transform.localScale = s;
                    }
			}
		}

		EffectObject.SetActive(true);
	}

    private void InitEffectUnity5(Transform coord)
    {
        if (IsMirror)
        {
            if (m_IsMesh)
            {
                Vector3 s = EffectObject.transform.localScale;
                // Replaces the X scale with plus or minus one, discarding any magnitude rather
                // than flipping it.
                s.x = coord.localScale.x < 0 ? -1 : 1;
                EffectObject.transform.localScale = s;
            }
            else
            {
                var particles = EffectObject.GetComponentsInChildren<ParticleSystem>();

                for (int i = 0; i < particles.Length; ++i)
                {
                    ParticleSystem particle = particles[i];

                    particle.scalingMode = ParticleSystemScalingMode.Hierarchy;
                    if (particle.transform.childCount == 0)
                    {
                        Vector3 s = particle.transform.localScale;
                        s.x = coord.localScale.x < 0 ? -1 : 1;
                        particle.transform.localScale = s;
                    }
                }
            }
        }
    }

    private Transform GetCoordinate()
    {
        switch (m_Coord)
        {
            case Coord.AttackerCustomTag:
            case Coord.DefenderCustomTag:
            case Coord.AttackerCustomTagReverse:
            case Coord.DefenderCustomTagReverse:
                // Custom-tag coordinates also need the setting to resolve which tagged transform
                // is meant.
                return Manager.GetCoordTransform(m_Coord, Setting);

            default:
                return Manager.GetCoordTransform(m_Coord);
        }
    }

    protected override bool OnStart()
    {
		m_EffectState = EffectState.LOADING;
		// The placeholder lets position and layer be set right away; the load callback then
		// replaces EffectObject with the real object.
		EffectObject = new GameObject("EffectObject Placeholder");
		NGUITools.SetLayer(EffectObject, gameObject.layer);
		EffectObject.transform.parent = transform;
		EffectObject.transform.localPosition = Vector3.zero;
		// Resolved once here and captured by the callback, so mirroring uses the coordinate as it
		// was at start.
		var coord = GetCoordinate();
		EffectObject.transform.position = coord.TransformPoint(m_LocalPosition);
		m_InitScale = EffectObject.transform.localScale;

		DataLoadManager.LoadEffectParam p = new DataLoadManager.LoadEffectParam(Setting);
		Manager.StartCoroutine(DataLoadManager.Instance.LoadEffect(p, EffectObject, (newObj) =>
		{
			EffectObject = newObj;
			if (ApplyUnity5Mirror)
				InitEffectUnity5(coord);
			else
				InitEffect(coord);
			EffectObject.SetActive(true);
			m_EffectState = EffectState.RUNNING;
		}));
        return true;
    }

    protected override void OnUpdate(float time)
    {
        switch (m_EffectState)
        {
            case EffectState.RUNNING:
                {
                    // Destroys this component once the loaded effect object has been destroyed
                    // elsewhere.
                    if (EffectObjectAvailable == false)
                        Destroy(this);
                }
                break;
        }
    }
    public void UpdateEffectObjectMirror(float originScaleX, float currentScaleX, float posXFixer)
    {
        if (IsMirror && EffectObjectAvailable)
        {
            var scale = EffectObject.transform.localScale;
            EffectObject.transform.localScale = new Vector3(scale.x * -1, scale.y, scale.z);

            // Same value as the X of m_LocalPosition, read straight from the setting.
            int posX = Setting.nParam[1];

            float originX = originScaleX;
            float scaleX = currentScaleX;

            Vector3 position = EffectObject.transform.localPosition;
            // With originX 1, scaleX -1, posXFixer 0 and posX 10 this adds -1*1*(0-10)*2 = 20 to
            // local X.
            position.x += scaleX * originX * (posXFixer + (posX * -originX)) * 2;
            EffectObject.transform.localPosition = position;
        }
    }
    public override IEnumerator Interrupt()
    {
        if (!m_bStarted || !enabled)
        {
            Destroy(this);
            yield break;
        }
        // Disabling stops OnUpdate while the fade runs.
        enabled = false;

        float t = Time.time;
        while (true)
        {
            bool wait = false;
            // With no cached materials there is nothing to fade, so it ends at once.
            if (m_Mats == null)
                break;

            for (int i = 0; i < m_Mats.Count; ++i)
            {
                Color c = m_Mats[i].GetColor("_Color");
                if (c.a <= 0f)
                    continue;

                // Alpha falls by elapsed time over 0.3 seconds, so a full alpha of 1 reaches zero
                // in about 0.3 seconds.
                c.a -= (Time.time - t) / 0.3f;
                if (c.a < 0f)
                {
                    c.a = 0f;
                }
                else
                {
                    wait = true;
                }
                m_Mats[i].SetColor("_Color", c);
            }

            // Resetting the timestamp makes each loop subtract only that frame's elapsed time.
            t = Time.time;

            // Keeps looping only while some material still had alpha left after this step.
            if (wait)
                yield return null;
            else
                break;
        }
        Destroy(this);
    }
    public List<Material> GetMaterials()
    {
        // The list is built once; later calls return it even if the effect object's children
        // change.
        if (m_Mats != null)
            return m_Mats;

        m_Mats = new List<Material>();
        foreach (var item in EffectObject.GetComponentsInChildren<ParticleSystem>())
            m_Mats.AddRange(item.GetComponent<ParticleSystemRenderer>().materials);
        foreach (var item in EffectObject.GetComponentsInChildren<MeshRenderer>())
            m_Mats.AddRange(item.materials);
        foreach (var item in EffectObject.GetComponentsInChildren<SkinnedMeshRenderer>())
            m_Mats.AddRange(item.materials);

        return m_Mats;
    }
    protected void OnDestroy()
    {
        if (EffectObjectAvailable)
        {
            var trail = EffectObject.GetComponentInChildren<TrailRenderer>();
            if (trail != null)
            {
                // Moved out of EffectObject so the trail is not destroyed with it below, and
                // autodestruct removes it once it finishes.
                trail.transform.parent = this.transform;
                trail.autodestruct = true;
            }

            Destroy(EffectObject);

            if (m_Mats != null)
                m_Mats.FindAll((m) => m != null).ForEach(Destroy);
        }
    }
}
