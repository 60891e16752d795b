/*
 * Draws a row of trapezoids as debug lines, one at a time. Every interval the shape steps one
 * length further along the direction, until the count is used up.
 */
using UnityEngine;
using TELRELIN.GameData;
using TELRELIN.Game.EffectSystem;

/// <summary>
/// 連續梯形命中 (奇蹟之砸, 除錯顯示): [2] 個梯形每 [3] 毫秒往前一段, 近邊寬 [4], 遠邊寬 [5], 長 [6].
/// </summary>
public class EffectHitTrapChain : EffectBase
{
    protected Vector3 m_Center;
    protected Vector3 m_Direction;
    protected int m_Count;
    protected float m_Interval;
    protected float m_Near;
    protected float m_Far;
    protected float m_Length;

    public EffectHitTrapChain() { }

    public override void SetData(Arguments args)
    {
        base.SetData(args);
        m_Center = EffectHitTrap.GetCenter(args);
        m_Direction = EffectHitTrap.GetDirection(args);
        m_Count = args.Setting.nParam[2];
        m_Interval = args.Setting.nParam[3] / 1000f;
        m_Near = args.Setting.nParam[4];
        m_Far = args.Setting.nParam[5];
        m_Length = args.Setting.nParam[6];
    }

    protected override void OnUpdate(float time)
    {
        // For example, an interval of 0.2 s at time 0.45 gives index 2, drawn two lengths past the
        // center. A zero interval ends the effect at once.
        int index = m_Interval > 0f ? (int)(time / m_Interval) : m_Count;
        if (index >= m_Count)
        {
            Destroy(this);
            return;
        }
        EffectHitTrap.DrawTrap(m_Center + m_Direction * (m_Length * index), m_Direction, m_Near, m_Far, m_Length);
    }
}
