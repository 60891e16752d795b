/*
 * Draws a trapezoid hit area as debug lines for about a tenth of a second. It also exposes the
 * center, direction and drawing helpers that the chain and wave variants reuse. SetData reads the
 * shape from the setting's parameters and drops the effect when no center can be chosen.
 */
using UnityEngine;
using TELRELIN.GameData;
using TELRELIN.Game.EffectSystem;

/// <summary>
/// 梯形命中範圍 (除錯顯示): 由中心朝施法點到目標的方向, 近邊寬 [2], 遠邊寬 [3], 長 [4].
/// </summary>
public class EffectHitTrap : EffectBase
{
    protected Vector3 m_Center;
    protected Vector3 m_Direction;
    protected float m_Near;
    protected float m_Far;
    protected float m_Length;

    public EffectHitTrap() { }

    public static Vector3 GetCenter(Arguments args)
    {
        // Parameter 1 picks the center: 1 is the attacker, 2 the cast position, 3 the defender
        // (when present) and 4 the target position. Anything else gives the zero vector, which
        // SetData treats as no center.
        return args.Setting.nParam[1] == 1 ? args.Attacker.transform.position
             : args.Setting.nParam[1] == 2 ? args.CastPosition
             : args.Setting.nParam[1] == 3 && args.Defender != null ? args.Defender.transform.position
             : args.Setting.nParam[1] == 4 ? args.TargetPosition
             : Vector3.zero;
    }

    public static Vector3 GetDirection(Arguments args)
    {
        // The direction is flattened onto the ground plane; when the target and cast points
        // coincide it falls back to +x.
        Vector3 dir = args.TargetPosition - args.CastPosition;
        dir.y = 0f;
        return dir.sqrMagnitude > 0f ? dir.normalized : Vector3.right;
    }

    public static void DrawTrap(Vector3 center, Vector3 dir, float near, float far, float length)
    {
        // The side vector lies on the ground, perpendicular to dir; the near edge straddles the
        // center and the far edge sits length units along dir.
        Vector3 side = Vector3.Cross(Vector3.up, dir);
        Vector3 a = center + side * (near * 0.5f);
        Vector3 b = center - side * (near * 0.5f);
        Vector3 c = center + dir * length - side * (far * 0.5f);
        Vector3 d = center + dir * length + side * (far * 0.5f);
        Debug.DrawLine(a, b, Color.red);
        Debug.DrawLine(b, c, Color.red);
        Debug.DrawLine(c, d, Color.red);
        Debug.DrawLine(d, a, Color.red);
    }

    public override void SetData(Arguments args)
    {
        base.SetData(args);
        m_Center = GetCenter(args);
        m_Direction = GetDirection(args);
        m_Near = args.Setting.nParam[2];
        m_Far = args.Setting.nParam[3];
        m_Length = args.Setting.nParam[4];

        if (m_Center == Vector3.zero)
        {
            Destroy(this);
            return;
        }
    }

    protected override void OnUpdate(float time)
    {
        if (time > 0.1f)
        {
            Destroy(this);
            return;
        }
        DrawTrap(m_Center, m_Direction, m_Near, m_Far, m_Length);
    }
}
