/*
 * Base behaviour for timed stage effects. SetData turns an _EFFECT_ setting into a start time and
 * an optional wait event. Update then polls UpdateCore, which calls OnStart once the start time
 * has passed and calls OnUpdate after that with the scaled elapsed seconds. An effect that waits
 * for an event stays disabled until TriggerEvent receives that event name. TriggerEvent then makes
 * the stored delay absolute and runs one unthrottled update. SetTimeScale rescales the elapsed or
 * remaining interval so a speed change keeps progress continuous.
 */
using UnityEngine;
using System.Collections;
using TELRELIN.GameData;
using TELRELIN.Game.EffectSystem;

public abstract class EffectBase : MonoBehaviour
{
	#region Properties

	public StageChar StageChar { get; protected set; }

	#endregion

	#region Data

	public class Arguments
	{
		public _EFFECT_ Setting;
		public StageChar Attacker;
		public StageChar Defender;
		public Vector3 CastPosition;
		public Vector3 TargetPosition;
	}

	public virtual void SetData(Arguments args)
	{
		if (args.Setting == null)
		{
			TELRELIN.Logger.Instance.Warning("EffectBase - _EFFECT_ is Null");
			return;
		}
		Setting = args.Setting;
		StageChar = args.Attacker;
        WaitEventName = args.Setting.pWaitEvent;
        // nStartTime is in milliseconds, so 1500 gives a delay of 1.5 s.
        StartTime = args.Setting.nStartTime / 1000f;

		int paramFixed = args.Setting.nParam[0];

        // Effects that start on their own get an absolute start time now. Event-driven effects
        // keep the relative delay and are disabled, so Update does not run until TriggerEvent
        // enables them.
        if ( (WaitEventName == string.Empty) ||
			 (args.Setting.cType == EffectType.CondTriggerEvent) ||
			 (args.Setting.cType == EffectType.CreateObject &&
			  paramFixed >=21 && paramFixed <= 24))
			StartTime += Time.time;
		else
			enabled = false;
	}

    /// <summary>
    /// 修改速度播放时，需要做出相应的修改！！！
    /// </summary>
    /// <param name="scale"></param>
    public virtual void SetTimeScale(float scale)
    {
        if (m_bStarted)
        {
            /// 修改以知时间间隔
            float delta = (Time.time - StartTime) * TimeScale;
            // Effect time elapsed so far is (now - StartTime) * old scale, and StartTime is moved
            // so the same effect time holds at the new scale. Example: after 2 s at scale 1, a new
            // scale of 2 puts StartTime 1 s before now.
            StartTime = Time.time - (delta / scale);
        }
        else if (WaitEventName == string.Empty)
        {
            // Before the start, the remaining delay is rescaled the same way. Event-driven effects
            // are skipped because their StartTime is still a relative delay.
            float delta = (StartTime - Time.time) * TimeScale;
            StartTime = Time.time + (delta / scale);
        }
        TimeScale = scale;
    }
	#endregion

    #region Interface

	public StageChar.ModelType GetModelType()
	{
		return this.StageChar.m_ModelType;
	}

	/// <summary>
	/// 根据时间换算为Timeline中的相应时间
	/// </summary>
	/// <returns>The time index.</returns>
	public uint GetTimeIndex()
	{
		// Takes the real seconds elapsed since the start, not multiplied by TimeScale, times the
		// effect system's CacheTimeDetail, rounded to the nearest integer.
		return (uint)Mathf.RoundToInt(
			(Time.time-StartTime)
			*SingletonMonoBehaviour< GameMainObject >.Instance.EffectSystem.CacheTimeDetail);
	}
	#endregion

    #region Operation
    /// <summary>
    /// 触发event时判断
    /// </summary>
    /// <param name="e"></param>
    virtual public void TriggerEvent(string e)
    {
        if ((!enabled) &&
            (WaitEventName != string.Empty) &&
                (WaitEventName == e))
        {
            // StartTime still holds the relative delay at this point, so adding Time.time makes it
            // absolute. UpdateCore(false) bypasses the update throttle, so a zero delay can start
            // in this same call.
            StartTime = Time.time + StartTime;
            enabled = true;
            UpdateCore(false);
        }
    }

    public virtual IEnumerator Interrupt()
    {
        // Removes only this component; the coroutine ends without yielding anything.
        Destroy(this);
        yield break;
    }
	#endregion

    #region StageInternal
    protected StageEffectManager Manager;
    protected string WaitEventName = string.Empty;
    protected float StartTime = 0f;
    protected float TimeScale = 1f;
    public _EFFECT_ Setting;
    protected bool m_bStarted = false;

    protected virtual bool OnStart()
    {
        return true;
    }
    protected virtual void OnUpdate(float time)
    {
    }

    void Start()
    {
        // Manager is found among the parent objects. Effects that call Manager depend on Start
        // having run before they use it.
        Manager = NGUITools.FindInParents<StageEffectManager>(gameObject);
    }

    /// <summary>
    /// Time of the last throttled update, in unscaled real time, so the update interval does not
    /// depend on Time.timeScale.
    /// </summary>
    float m_lastRenderTime = Time.realtimeSinceStartup;
    protected void Update()
    {
        UpdateCore(true);
    }
    protected void UpdateCore(bool IsSkip = true)
    {
        // When called from Update after the start, OnUpdate runs at most once per
        // EffectSystem.UpdateTime real seconds, and the calls in between return early.
        if (IsSkip && m_bStarted)
        {
            if (Time.realtimeSinceStartup - m_lastRenderTime >= SingletonMonoBehaviour<GameMainObject>.Instance.EffectSystem.UpdateTime)
                m_lastRenderTime = Time.realtimeSinceStartup;
            else
                return;
        }

        // Before the start, OnStart is tried on each call once Time.time has passed StartTime. If
        // it returns false, StartTime is moved to now, so elapsed time counts from the call where
        // OnStart finally succeeds.
        if (m_bStarted)
            OnUpdate((Time.time - StartTime) * TimeScale);
        else if (Time.time > StartTime &&
                 OnStart())
            m_bStarted = true;
        else if (Time.time > StartTime)
            StartTime = Time.time;
    }

    #endregion
}
