/*
 * Shows a projectile path with debug lines. A cross marker moves from the cast position toward the
 * target at a set speed, starting a set distance along the line. When the marker arrives, an
 * ellipse is drawn at the target and the effect removes itself.
 */
using UnityEngine;
using TELRELIN.GameData;
using TELRELIN.Game.EffectSystem;

public class EffectHitCircleShoot : EffectBase
{
    protected Vector3 m_CastPos;
    protected Vector3 m_Target;
    protected float m_Speed;
    protected float m_InitDistance;
    protected float	m_A;
    protected float	m_B;

    public EffectHitCircleShoot() { }

    public override void SetData(Arguments args)
    {
        base.SetData(args);
        m_Speed = args.Setting.nParam[1];
        m_InitDistance = args.Setting.nParam[2];
        m_A = args.Setting.nParam[3];
        m_B = args.Setting.nParam[4];
		m_CastPos = args.CastPosition;
        m_Target = args.TargetPosition;
    }

	protected override bool OnStart()
	{
		return true;
	}

	protected override void OnUpdate(float time)
	{
        // The ratio is the distance travelled over the cast-to-target distance. For example, with
        // an initial distance of 10, a speed of 100 and a total distance of 60, the ratio is 0.5
        // at 0.2 s and arrival comes at 0.5 s.
        float ratio = (m_InitDistance + (time * m_Speed)) / Vector3.Distance(m_CastPos, m_Target);
        if (ratio >= 1f)
        {
            Vector3 last = m_Target + new Vector3(m_A * Mathf.Cos(0f), 0f, m_B * Mathf.Sin(0f));
            for (int i = 1; i <= 36; i++)
            {
                float radius = i / 36f * 2f * Mathf.PI;
                Vector3 current = m_Target + new Vector3(m_A * Mathf.Cos(radius), 0f, m_B * Mathf.Sin(radius));
                // The 0.1 s duration keeps the impact ellipse visible after this component has
                // been destroyed.
                Debug.DrawLine(last, current, Color.red, 0.1f);
                last = current;
            }
            Destroy(this);
        }
        else
        {
            Vector3 pos = Vector3.Lerp(m_CastPos, m_Target, ratio);
            
            // Draws a cross of ±5 units on each axis, visible for one frame only.
            Debug.DrawLine(pos + Vector3.left * 5f, pos + Vector3.right * 5f, Color.red);
			Debug.DrawLine(pos + Vector3.up * 5f, pos + Vector3.down * 5f, Color.red);
			Debug.DrawLine(pos + Vector3.back * 5f, pos + Vector3.forward * 5f, Color.red);
        }
	}
}
