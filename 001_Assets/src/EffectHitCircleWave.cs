/*
 * Draws a debug ellipse in the XZ plane whose radii change from one pair to another over a set
 * time, then removes itself. The centre is chosen by nParam[1]: 1 for the attacker, 2 for the cast
 * position, 3 for the defender, 4 for the target position.
 */
using UnityEngine;
using TELRELIN.GameData;
using TELRELIN.Game.EffectSystem;

public class EffectHitCircleWave : EffectBase
{
    protected Vector3 m_Center;
    protected float m_Time;
    protected float	m_FromA;
    protected float	m_FromB;
    protected float m_ToA;
    protected float m_ToB;

    public EffectHitCircleWave() { }

    public override void SetData(Arguments args)
    {
        base.SetData(args);
		// A zero centre is not rejected here, so in that case the ellipse is drawn around the
		// origin.
		m_Center = args.Setting.nParam[1] == 1 ? args.Attacker.transform.position
						: args.Setting.nParam[1] == 2 ? args.CastPosition
						: args.Setting.nParam[1] == 3 && args.Defender != null ? args.Defender.transform.position
						: args.Setting.nParam[1] == 4 ? args.TargetPosition
						: Vector3.zero;
        m_Time = args.Setting.nParam[2] / 1000f;
        m_FromA = args.Setting.nParam[3];
        m_FromB = args.Setting.nParam[4];
        m_ToA = args.Setting.nParam[5];
        m_ToB = args.Setting.nParam[6];
    }

	protected override bool OnStart()
	{
		
		return true;
	}

	protected override void OnUpdate(float time)
	{
		if (time > m_Time)
		{
            Destroy(this);
            return;
		}
        // The radii change linearly; for example, from 100 to 300 over 1 s gives 200 at 0.5 s.
        float a = Mathf.Lerp(m_FromA, m_ToA, time / m_Time);
        float b = Mathf.Lerp(m_FromB, m_ToB, time / m_Time);
        Vector3 last = m_Center + new Vector3(a * Mathf.Cos(0f), 0f, b * Mathf.Sin(0f));
        for (int i = 1; i <= 36; i++)
        {
            float radius = i / 36f * 2f * Mathf.PI;
            Vector3 current = m_Center + new Vector3(a * Mathf.Cos(radius), 0f, b * Mathf.Sin(radius));
            Debug.DrawLine(last, current, Color.red);
            last = current;
        }
	}
}
