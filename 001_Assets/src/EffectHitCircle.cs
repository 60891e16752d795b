/*
 * Draws a debug ellipse with radii A and B in the XZ plane around a chosen centre for about 0.1 s
 * of effect time, redrawing it on each update. nParam[1] picks the centre: 1 for the attacker, 2
 * for the cast position, 3 for the defender, 4 for the target position.
 */
using UnityEngine;
using TELRELIN.GameData;
using TELRELIN.Game.EffectSystem;

public class EffectHitCircle : EffectBase
{
    protected Vector3 m_Center;
    protected float	m_A;
    protected float	m_B;

    public EffectHitCircle() { }

    public override void SetData(Arguments args)
    {
        base.SetData(args);
		m_Center = args.Setting.nParam[1] == 1 ? args.Attacker.transform.position
						: args.Setting.nParam[1] == 2 ? args.CastPosition
						: args.Setting.nParam[1] == 3 && args.Defender != null ? args.Defender.transform.position
						: args.Setting.nParam[1] == 4 ? args.TargetPosition
						: Vector3.zero;
		m_A = args.Setting.nParam[2];
		m_B = args.Setting.nParam[3];

        // A centre of exactly zero, which also comes from an unknown selector or a missing
        // defender, removes the effect before it starts.
        if (m_Center == Vector3.zero)
        {
            Destroy(this);
            return;
        }
    }

	protected override bool OnStart()
	{
		return true;
	}

	protected override void OnUpdate(float time)
	{
		if (time > 0.1f)
		{
			Destroy(this);
			return;
		}
		Vector3 last = m_Center + new Vector3(m_A * Mathf.Cos(0f), 0f, m_B * Mathf.Sin(0f));
		// 36 segments of 10 degrees each close the ellipse back at its first point.
		for (int i = 1; i <= 36; i++)
		{
			float radius = i / 36f * 2f * Mathf.PI;
			Vector3 current = m_Center + new Vector3(m_A * Mathf.Cos(radius), 0f, m_B * Mathf.Sin(radius));
			Debug.DrawLine(last, current, Color.red);
			last = current;
		}
	}
}
