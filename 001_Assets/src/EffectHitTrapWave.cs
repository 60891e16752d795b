/*
 * Draws one trapezoid as debug lines whose length grows linearly from the start length to the end
 * length over the set duration, then removes itself.
 */
using UnityEngine;
using TELRELIN.GameData;
using TELRELIN.Game.EffectSystem;

/// <summary>
/// 梯形命中波 (除錯顯示): [2] 毫秒內長度由 [5] 變到 [6], 近邊寬 [3], 遠邊寬 [4].
/// </summary>
public class EffectHitTrapWave : EffectBase
{
    protected Vector3 m_Center;
    protected Vector3 m_Direction;
    protected float m_Time;
    protected float m_Near;
    protected float m_Far;
    protected float m_FromLength;
    protected float m_ToLength;

    public EffectHitTrapWave() { }

    public override void SetData(Arguments args)
    {
        base.SetData(args);
        m_Center = EffectHitTrap.GetCenter(args);
        m_Direction = EffectHitTrap.GetDirection(args);
        // The setting gives milliseconds, which are converted to seconds to match the update time.
        m_Time = args.Setting.nParam[2] / 1000f;
        m_Near = args.Setting.nParam[3];
        m_Far = args.Setting.nParam[4];
        m_FromLength = args.Setting.nParam[5];
        m_ToLength = args.Setting.nParam[6];
    }

    protected override void OnUpdate(float time)
    {
        if (time > m_Time)
        {
            Destroy(this);
            return;
        }
        // For example, a duration of 0.5 s, lengths 100 to 300 and time 0.25 give a length of 200.
        EffectHitTrap.DrawTrap(m_Center, m_Direction, m_Near, m_Far, Mathf.Lerp(m_FromLength, m_ToLength, time / m_Time));
    }
}
