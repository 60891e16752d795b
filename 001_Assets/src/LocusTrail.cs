/*
 * Keeps timed sample points and, on each late update, rebuilds a ribbon mesh from them: each point
 * becomes two vertices along its side vector, with width and alpha changing with age. Points come
 * from the followed transform or from Sample, and expire after the fade time. While the slash
 * effect is active, mesh data goes through the effect's cache instead.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 刀光/拖曳線: 以取樣點連成的條帶網格, 寬度由 m_StartWidth 到 m_EndWidth, 依 m_FadeTime 淡出.
/// 取樣來源為 m_Transform (跟隨物件) 或 effect (刀光); 來源結束且全部淡出後自毀.
/// </summary>
public class LocusTrail : MonoBehaviour
{
    public Material m_Material;
    public Transform m_Transform;
    public Vector3 m_LocalPosition;
    public float m_FadeTime;
    public float m_StartWidth;
    public float m_EndWidth;
    public Color m_Color;
    public float m_FadePower;
    public EffectAttackerSlash effect;

    protected struct Point
    {
        public Vector3 Position;
        public Vector3 Side;
        public float Time;
    }

    protected readonly List<Point> m_Points = new List<Point>();
    protected Mesh m_Mesh;

    public void Sample(float time, Transform coord)
    {
        // The sample keeps a world position, so the ribbon stays where it was drawn when coord
        // moves; coord.up sets the width direction.
        m_Points.Add(new Point { Position = coord.TransformPoint(m_LocalPosition), Side = coord.up, Time = time });
    }

    void Start()
    {
        m_Mesh = new Mesh();
        gameObject.AddComponent<MeshFilter>().mesh = m_Mesh;
        gameObject.AddComponent<MeshRenderer>().sharedMaterial = m_Material;
    }

    void LateUpdate()
    {
        if (m_Transform != null)
        {
            Sample(Time.time, m_Transform);
        }
        // Expired points are removed before the checks below, so the trail ends once the last
        // point fades.
        m_Points.RemoveAll(p => Time.time - p.Time > m_FadeTime);

        bool slashing = effect != null && effect.enabled && effect.StageChar != null;
        if (m_Transform == null && !slashing && m_Points.Count == 0)
        {
            Destroy(gameObject);
            return;
        }

        if (!slashing)
        {
            Build().Apply(m_Mesh);
            return;
        }

        transform.position = effect.StageChar.transform.position;
        var cache = EffectAttackerSlash.Cache.By(effect);
        var data = cache.GetMeshData(effect);
        if (data == null)
        {
            data = Build();
            cache.SaveMeshData(effect, data);
        }
        data.Apply(m_Mesh);
    }

    protected LocusTrailMeshData Build()
    {
        int count = m_Points.Count;
        var data = new LocusTrailMeshData {
            vertices = new Vector3[count * 2],
            colors = new Color[count * 2],
            uv = new Vector2[count * 2],
            triangles = new int[count < 2 ? 0 : (count - 1) * 6],
        };
        for (int i = 0; i < count; i++)
        {
            Point p = m_Points[i];
            // Age runs from 0 for a new point to 1 at the fade time. For example, a fade of 0.5 s
            // and a point 0.25 s old give 0.5: halfway between the widths, with alpha scaled by
            // 0.5 to the fade power.
            float age = m_FadeTime > 0 ? Mathf.Clamp01((Time.time - p.Time) / m_FadeTime) : 1f;
            Vector3 half = p.Side * (Mathf.Lerp(m_StartWidth, m_EndWidth, age) * 0.5f);
            Color c = m_Color;
            c.a *= Mathf.Pow(1f - age, m_FadePower);
            data.vertices[i * 2] = transform.InverseTransformPoint(p.Position + half);
            data.vertices[i * 2 + 1] = transform.InverseTransformPoint(p.Position - half);
            data.colors[i * 2] = data.colors[i * 2 + 1] = c;
            data.uv[i * 2] = new Vector2(age, 0f);
            data.uv[i * 2 + 1] = new Vector2(age, 1f);
            if (i == 0) continue;
            // Each pair of consecutive points adds two triangles (six indices) joining their four
            // vertices; with fewer than two points the triangle array is empty.
            int t = (i - 1) * 6, v = (i - 1) * 2;
            data.triangles[t] = v;
            data.triangles[t + 1] = v + 1;
            data.triangles[t + 2] = v + 2;
            data.triangles[t + 3] = v + 1;
            data.triangles[t + 4] = v + 3;
            data.triangles[t + 5] = v + 2;
        }
        return data;
    }
}
