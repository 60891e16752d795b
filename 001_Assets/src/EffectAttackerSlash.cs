/*
 * Draws a trail that follows a point on the attacker during an attack. Each frame it samples the
 * point, and when the point jumped far it replays the pose in steps: it interpolates every playing
 * animation's normalized time and the clock between the previous and current frame, giving about
 * one sample per unit moved. A static cache, bounded at 20 settings, stores animation times per
 * time index and mesh data per model key. The effect ends when the trail is gone and is
 * interrupted when the character gains a StageMobility component.
 */
using System.Collections;
using System.Collections.Generic;
using TELRELIN.GameData;
using UnityEngine;

/// <summary>
/// 공격자 잔상 처리.
/// </summary>
public class EffectAttackerSlashCache : EffectCache<EffectAttackerSlashOneCache>
{
    /// <summary>
    /// Holds at most twenty per-setting caches.
    /// </summary>
    public EffectAttackerSlashCache() : base(20)
    {
    }

    public override EffectAttackerSlashOneCache Create()
    {
        return new EffectAttackerSlashOneCache();
    }

    /// <summary>
    /// Only empties dictionaries; no Unity objects are destroyed.
    /// </summary>
    public override void Release(EffectAttackerSlashOneCache data)
    {
        data.Clear();
    }
}

public class EffectAttackerSlashOneCache : EffectCacheBase
{
    private EffectDataCache<SortedList<string, float>> CachedAnimationTimes;
    private EffectDataCache<LocusTrailMeshData> CachedMesh;

    public EffectAttackerSlashOneCache()
    {
        CachedAnimationTimes = new EffectDataCache<SortedList<string, float>>(GetDataKeyByTime);
        CachedMesh = new EffectDataCache<LocusTrailMeshData>(GetDataKeyByModel);
    }

    public void Clear()
    {
        CachedAnimationTimes.Clear();
        CachedMesh.Clear();
    }

    public SortedList<string, float> GetAnimationTimes(EffectBase eb)
    {
        return CachedAnimationTimes.Get(eb);
    }

    public void SaveAnimationTimes(EffectBase eb, SortedList<string,float> data)
    {
        CachedAnimationTimes.Save(eb, data);
    }

    public bool HaveMeshData(EffectBase eb)
    {
        return CachedMesh.Have(eb);
    }

    public LocusTrailMeshData GetMeshData(EffectBase eb)
    {
        return CachedMesh.Get(eb);
    }

    public void SaveMeshData(EffectBase eb, LocusTrailMeshData data)
    {
        CachedMesh.Save(eb, data);
    }
}

public class EffectAttackerSlash : EffectBase
{
    /// <summary>
    /// Static, so every slash effect shares the same per-setting caches.
    /// </summary>
    public static EffectAttackerSlashCache Cache = new EffectAttackerSlashCache();

    #region *** 변수 & 컨스트럭터 ***

    protected string m_Path = string.Empty;
    protected _EFFECT_.Coord m_Coord;
    protected Vector3 m_LocalPosition;
    protected float m_Time;
    protected float m_StartWidth;
    protected float m_EndWidth;
    protected Color m_Color;
    protected float m_Power;

    public LocusTrail m_Trail;
    protected SortedList<string, float> m_LastAnimationTimes;
    protected Vector3 m_LastPosition;
    protected float m_LastTime;

    public EffectAttackerSlash() : base()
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
        m_Path = args.Setting.pParam;
        m_Coord = (_EFFECT_.Coord) args.Setting.nParam[0];
        // The local offset is given in whole units.
        m_LocalPosition = new Vector3(args.Setting.nParam[1], args.Setting.nParam[2], args.Setting.nParam[3]);
        m_Time = args.Setting.nParam[4] / 1000f;
        m_StartWidth = args.Setting.nParam[5];
        m_EndWidth = args.Setting.nParam[6];
        m_Color = Colors.FromUInt32((uint) args.Setting.nParam[7]);
        m_Power = _EFFECT_.GetPower(args.Setting.nParam[8]);
    }

    #endregion //*** 전처리 & 후처리 ***

    protected SortedList<string, float> GetCurrentAnimationTimes()
    {
        // Cached per time index. The first effect at a time index records the playing animations,
        // and later ones with the same index reuse those values instead of reading the model.
        SortedList<string, float> animTimes = Cache.By(this).GetAnimationTimes(this);
        if (animTimes != null)
        {
            return animTimes;
        }

        animTimes = new SortedList<string, float>();
        foreach (AnimationState anim in StageChar.m_Model)
        {
            if (!StageChar.m_Model.IsPlaying(anim.name))
            {
                continue;
            }

            animTimes.Add(anim.name, anim.normalizedTime);
        }
        Cache.By(this).SaveAnimationTimes(this, animTimes);

        return animTimes;
    }

    /// <summary>
    /// Each animation present in both lists is set to the interpolated time, and Sample then
    /// applies the pose right away so the coord transform reflects it. Animations in only one list
    /// are left alone.
    /// </summary>
    protected void LerpAnimation(SortedList<string, float> fromAnim, SortedList<string, float> toAnim, float t)
    {
        foreach (AnimationState anim in StageChar.m_Model)
        {
            float from;
            float to;
            if (fromAnim.TryGetValue(anim.name, out from) &&
                toAnim.TryGetValue(anim.name, out to))
            {
                anim.normalizedTime = Mathf.Lerp(from, to, t);
            }
        }
        StageChar.m_Model.Sample();
    }

    /// <summary>
    /// 시작이벤트 루틴.
    /// </summary>
    protected override bool OnStart()
    {
        m_Trail = new GameObject("Slash").AddComponent<LocusTrail>();
        m_Trail.gameObject.layer = Cameras.Instance.CameraStage.gameObject.layer;
        m_Trail.transform.parent = transform;
        m_Trail.m_Material = DataLoadManager.Instance.LoadAsMaterial(m_Path);
        m_Trail.m_LocalPosition = m_LocalPosition;
        // The fade is scaled by TimeScale: 0.3 s at TimeScale 2 gives 0.15 s.
        m_Trail.m_FadeTime = m_Time / TimeScale;
        m_Trail.m_StartWidth = m_StartWidth;
        m_Trail.m_EndWidth = m_EndWidth;
        m_Trail.m_Color = m_Color;
        m_Trail.m_FadePower = m_Power;
        m_Trail.effect = this;

        Transform coordTransform = Manager.GetCoordTransform(m_Coord, Setting);
        m_Trail.Sample(Time.time, coordTransform);

        m_LastAnimationTimes = GetCurrentAnimationTimes();
        m_LastPosition = coordTransform.position;
        m_LastTime = Time.time;

        return true;
    }

    public void Sample()
    {
        SortedList<string, float> animationTimes = GetCurrentAnimationTimes();
        Transform coordTransform = Manager.GetCoordTransform(m_Coord, Setting);
        Vector3 position = coordTransform.position;
        // With no movement, nothing is sampled and the last state is kept, so the next move
        // interpolates from the last frame that moved.
        if (Vector3.SqrMagnitude(position - m_LastPosition) <= 0)
        {
            return;
        }

        if (!Cache.By(this).HaveMeshData(this))
        {
            // The step is one over the distance. Moving 4 units gives samples at t = 0.25, 0.5,
            // 0.75 and 1. Moving 0.5 units gives a single sample clamped to t = 1.
            float distance = 1f/(position - m_LastPosition).magnitude;
            for (float t = 0; t < 1f;)
            {
                t += distance;
                if (t > 1f)
                {
                    t = 1f;
                }

                LerpAnimation(m_LastAnimationTimes, animationTimes, t);
                // The coord transform is read again after each pose change.
                m_Trail.Sample(Mathf.Lerp(m_LastTime, Time.time, t), Manager.GetCoordTransform(m_Coord, Setting));
            }
        }

        m_LastAnimationTimes = animationTimes;
        m_LastPosition = position;
        m_LastTime = Time.time;
    }

    /// <summary>
    /// 갱신이벤트 루틴.
    /// </summary>
    protected override void OnUpdate(float time)
    {
        if (m_Trail == null)
        {
            Destroy(this);
            return;
        }

        // Once the character has a StageMobility component, sampling stops and Interrupt runs on
        // the manager.
        if (StageChar.GetComponent<StageMobility>() != null)
        {
            Manager.StartCoroutine(Interrupt());
            return;
        }

        Sample();
    }

    /// <summary>
    /// Not started or already disabled means immediate removal. Otherwise the component is disabled
    /// and waits until the trail object is destroyed.
    /// </summary>
    public override IEnumerator Interrupt()
    {
        if (!m_bStarted || !enabled)
        {
            Destroy(this);
            yield break;
        }

        enabled = false;
        yield return new WaitWhile(() => m_Trail != null);
        Destroy(this);
    }
}
