/*
 * Shakes the defender's model along a sine wave for a number of half-periods and moves its shadow
 * on x only. Both offsets are reset to zero when the effect is destroyed. OnStart succeeds only
 * once the defender exists, so the shake waits until then.
 */
using UnityEngine;
using TELRELIN.GameData;
using TELRELIN.Game.EffectSystem;

public class EffectDefenderShake : EffectBase
{
    protected float m_Cycle = 0f;
    protected int m_Count = 0;
    protected float m_AmplitudeX = 0f;
    protected float m_AmplitudeY = 0f;
    protected StageChar m_Defender = null;

    public EffectDefenderShake() { }

    public override void SetData(Arguments args)
    {
        base.SetData(args);
        m_Defender = args.Defender;
        m_Cycle = args.Setting.nParam[0] / 1000f;
        // The cycle is in milliseconds, and the amplitudes are used as raw local-position units.
        m_Count = args.Setting.nParam[1];
        m_AmplitudeX = args.Setting.nParam[2];
        m_AmplitudeY = args.Setting.nParam[3];
    }

    protected override bool OnStart() { return m_Defender; }

    protected override void OnUpdate(float time)
    {
        // The duration is cycle × count; for example, 100 ms and a count of 4 shake for 0.4 s.
        if (time > (m_Cycle * m_Count))
        {
            Destroy(this);
            return;
        }

        // Each cycle is half a sine period, so the offset changes sign from one cycle to the next.
        float radius = time / m_Cycle * Mathf.PI;
        float sin = Mathf.Sin(radius);
        float dx = sin * m_AmplitudeX;
        float dy = sin * m_AmplitudeY;
        // The model's local position is replaced outright, so any other local offset it had is
        // overwritten during the shake.
        m_Defender.m_Model.transform.localPosition = new Vector3(dx, dy, 0f);
        Vector3 p = m_Defender.m_Shadow.transform.localPosition;
        m_Defender.m_Shadow.transform.localPosition = new Vector3(dx, p.y, p.z);
    }

    protected void OnDestroy()
    {
        // Each object is tested before use because the defender, model or shadow may already be
        // gone when this runs.
        if (!m_Defender) { return; }
        if (m_Defender.m_Model) { m_Defender.m_Model.transform.localPosition = Vector3.zero; }
        if (m_Defender.m_Shadow)
        {
            Vector3 p = m_Defender.m_Shadow.transform.localPosition;
            m_Defender.m_Shadow.transform.localPosition = new Vector3(0f, p.y, p.z);
        }
    }
}
