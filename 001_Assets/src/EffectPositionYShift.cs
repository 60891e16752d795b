/*
 * Moves a position supplied by the subclass from where it was at start toward a fixed height over
 * a set time, with an optional extra upward curve. When time is up, it raises a named event on the
 * manager and removes itself. OnDestroy sets the position to the target while the target is still
 * available.
 */
using UnityEngine;
using TELRELIN.GameData;
using TELRELIN.Game.EffectSystem;

public abstract class EffectPositionYShift : EffectBase
{
    protected abstract Vector3 Position { get; set; }
    protected abstract bool TargetAvailable { get; }

    protected string m_TriggerEvent = string.Empty;
    protected float m_Time = 0f;
    protected Vector3 m_TargetPosition = Vector3.zero;
    protected float m_Power = 0f;
    protected Vector3 m_Origin = Vector3.zero;

    public override void SetData(Arguments args)
    {
        base.SetData(args);
        m_TriggerEvent = args.Setting.pParam;
        m_Time = args.Setting.nParam[0] / 1000f;
        // The target is (0, height, 0), so x and z are also pulled toward zero, not only y.
        m_TargetPosition = new Vector3(0f, args.Setting.nParam[1], 0f);
        m_Power = _EFFECT_.GetPower(args.Setting.nParam[2]);
    }

    protected override bool OnStart()
    {
        if (!TargetAvailable)
            return false;
        m_Origin = Position;
        return true;
    }

    protected override void OnUpdate(float time)
    {
        // The ratio is elapsed time over duration; for example, 0.5 s into a 1 s shift gives 0.5.
        float ratio = time / m_Time;
        if (ratio >= 1f)
        {
            // Completion is checked before target availability, so the event is raised at the end
            // even if the target is gone by then.
            Manager.TriggerEvent(m_TriggerEvent);
            Destroy(this);
            return;
        }
        if (!TargetAvailable)
        {
            Destroy(this);
            return;
        }
        // Interpolation stops once the position is within 1 unit of the target.
        if (Vector3.Distance(Position, m_TargetPosition) > 1f)
            Position = Vector3.Lerp(m_Origin, m_TargetPosition, ratio);
        // Adds ratio^power units upward on top of the interpolated position, rising from 0 at the
        // start toward 1 at the end.
        if (Mathf.Abs(m_Power) > 0f)
            Position += Vector3.up * Mathf.Pow(ratio, m_Power);
    }

    protected void OnDestroy()
    {
        if (TargetAvailable)
            Position = m_TargetPosition;
    }
}
