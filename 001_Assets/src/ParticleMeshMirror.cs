/*
 * Swaps a particle renderer's mesh between the original and a copy mirrored on x. The copy is
 * built once, on the first request, and destroyed with the component.
 */
using UnityEngine;

/// <summary>
/// 網格粒子的鏡射: 粒子的網格不隨縮放翻轉, 改用 x 軸鏡射後的網格.
/// </summary>
public class ParticleMeshMirror : MonoBehaviour
{
    protected Mesh m_Origin;
    protected Mesh m_Mirror;

    public void InitData(bool mirror)
    {
        var r = GetComponent<ParticleSystemRenderer>();
        if (r == null) return;
        // The first mesh seen is kept as the original, so later calls never take the mirrored mesh
        // as the source.
        if (m_Origin == null) m_Origin = r.mesh;
        if (m_Origin == null) return;

        if (mirror && m_Mirror == null)
        {
            Vector3[] vertices = m_Origin.vertices;
            // Negating x on positions and normals flips the shape. Swapping the last two indices
            // of each triangle then restores the winding, so faces are not culled from the wrong
            // side.
            for (int i = 0; i < vertices.Length; i++) vertices[i].x = -vertices[i].x;
            Vector3[] normals = m_Origin.normals;
            for (int i = 0; i < normals.Length; i++) normals[i].x = -normals[i].x;
            int[] triangles = m_Origin.triangles;
            for (int i = 0; i + 2 < triangles.Length; i += 3)
            {
                int t = triangles[i + 1];
                triangles[i + 1] = triangles[i + 2];
                triangles[i + 2] = t;
            }
            m_Mirror = new Mesh();
            m_Mirror.vertices = vertices;
            m_Mirror.normals = normals;
            m_Mirror.uv = m_Origin.uv;
            m_Mirror.triangles = triangles;
            m_Mirror.RecalculateBounds();
        }
        r.mesh = mirror ? m_Mirror : m_Origin;
    }

    void OnDestroy()
    {
        if (m_Mirror != null) Destroy(m_Mirror);
    }
}
