using UnityEngine;

/// <summary>
/// 模型的表情: m_Faces 為各表情的臉部貼圖 (表情1 為預設臉), 顯示在 skinRenderer 的材質上.
/// </summary>
public class AnimationFaceControl : MonoBehaviour
{
    public SkinnedMeshRenderer skinRenderer;
    public Texture[] m_Faces;

    /// <summary>
    /// 玩家模型: 臉合併進身體後 (StagePlayer.CombineMesh) 為名為 "face" 的蒙皮渲染器.
    /// </summary>
    public void SetToPlayer()
    {
        foreach (var r in GetComponentsInChildren<SkinnedMeshRenderer>())
        {
            // If several renderers are named "face", the last one wins. With none, the previous
            // renderer is kept.
            if (r.name == "face")
            {
                skinRenderer = r;
            }
        }
    }

    public void SetFace1()
    {
        if (m_Faces != null && m_Faces.Length > 0)
        {
            // Renderer.material gives this renderer its own material copy, so other meshes sharing
            // the material keep their face.
            skinRenderer.material.SetTexture("_MainTex", m_Faces[0]);
        }
    }
}
