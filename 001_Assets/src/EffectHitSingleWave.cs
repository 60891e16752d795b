/*
 * Draws a debug marker that travels from the cast position toward the defender on each update. It
 * starts the set distance out and moves at the set speed, and removes itself once it arrives or
 * the defender is gone.
 */
using UnityEngine;
using TELRELIN.GameData;
using TELRELIN.Game.EffectSystem;

/// <summary>
/// 單體命中波 (除錯顯示): 由施法點以速度 [1] (起始距離 [2]) 飛向受擊者.
/// </summary>
public class EffectHitSingleWave : EffectBase
{
    protected Vector3 m_CastPos;
    protected StageChar m_Defender;
    protected float m_Speed;
    protected float m_InitDistance;

    public EffectHitSingleWave() { }

    public override void SetData(Arguments args)
    {
        base.SetData(args);
        m_CastPos = args.CastPosition;
        m_Defender = args.Defender;
        m_Speed = args.Setting.nParam[1];
        m_InitDistance = args.Setting.nParam[2];
    }

    protected override void OnUpdate(float time)
    {
        if (m_Defender == null)
        {
            Destroy(this);
            return;
        }
        Vector3 target = m_Defender.transform.position;
        float distance = Vector3.Distance(m_CastPos, target);
        // The ratio is distance travelled over the full distance. For example, start 0, speed 100,
        // time 0.5 and distance 200 give 0.25 of the way. A zero distance counts as arrived.
        float ratio = distance > 0f ? (m_InitDistance + time * m_Speed) / distance : 1f;
        Vector3 pos = Vector3.Lerp(m_CastPos, target, Mathf.Min(ratio, 1f));
        Debug.DrawLine(m_CastPos, pos, Color.red);
        Debug.DrawLine(pos + Vector3.left * 5f, pos + Vector3.right * 5f, Color.red);
        Debug.DrawLine(pos + Vector3.back * 5f, pos + Vector3.forward * 5f, Color.red);
        if (ratio >= 1f)
        {
            Destroy(this);
        }
    }
}
