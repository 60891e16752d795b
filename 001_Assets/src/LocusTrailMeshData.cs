/*
 * Holds one ribbon mesh's arrays and writes them into a Mesh. It clears the mesh first so arrays
 * of a new size fit, then recomputes the bounds.
 */
using UnityEngine;

/// <summary>
/// 刀光網格的一份資料 (EffectAttackerSlash 依時間/模型/方向快取).
/// </summary>
public class LocusTrailMeshData
{
    public Vector3[] vertices;
    public Color[] colors;
    public Vector2[] uv;
    public int[] triangles;

    public void Apply(Mesh mesh)
    {
        mesh.Clear();
        mesh.vertices = vertices;
        mesh.colors = colors;
        mesh.uv = uv;
        mesh.triangles = triangles;
        mesh.RecalculateBounds();
    }
}
