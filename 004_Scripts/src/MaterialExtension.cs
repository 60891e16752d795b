/*
 * Hands out shared outline materials that are created on first access from named shaders and
 * cached in static fields. Each call to NewFlash makes a new flash material. IsOutline tells
 * whether a material's shader is one of the three outline shaders.
 */
using UnityEngine;

public static class MaterialExtension
{
    static Material g_OutlineMat = null;
    static Material g_OutlineDiffuse3Mat = null;
    static Material g_OutlineSimpleMat = null;
    /// <summary>
    /// These are the names IsOutline matches, and they must equal the shader names the outline
    /// properties load.
    /// </summary>
    static readonly string[] OutLineShaders = new[] {
        "TELRELIN/NpcOutline",
        "TELRELIN/NpcOutlineDiffuse3",
        "TELRELIN/NpcOutlineSimple"
    };

    public static Material NewFlash()
    {
        // Not cached, so each call creates a new Material that the caller is responsible for.
        return new Material(Shader.Find("TELRELIN/NpcFlash"));
    }

    public static Material OutlineMaterial
    {
        get {
            // Unity's == also reports a destroyed material as null, so the material is recreated
            // if it was destroyed.
            if (g_OutlineMat == null) {
                g_OutlineMat = new Material(Shader.Find("TELRELIN/NpcOutline"));
                // These values are set only when the material is created, and any later change to
                // the shared instance affects every user.
                g_OutlineMat.SetColor("_Color", new Color(0, 0, 0, 0.8f));
                g_OutlineMat.SetFloat("_Outline", 0.6f);
            }
            return g_OutlineMat;
        }
    }
    public static Material OutlineDiffuse3
    {
        get {
            if (g_OutlineDiffuse3Mat == null) {
                g_OutlineDiffuse3Mat = new Material(Shader.Find("TELRELIN/NpcOutlineDiffuse3"));
                g_OutlineDiffuse3Mat.SetFloat("_Outline", 1.7f);
            }
            return g_OutlineDiffuse3Mat;
        }
    }
    public static Material OutlineFySimple
    {
        get
        {
            if (g_OutlineSimpleMat == null)
            {
                g_OutlineSimpleMat = new Material(Shader.Find("TELRELIN/NpcOutlineSimple"));
            }
            return g_OutlineSimpleMat;
        }
    }

    public static bool IsOutline(this Material mat)
    {
        for (int i = 0; i < OutLineShaders.Length; ++i)
        {
            // Compares exact, case-sensitive shader names.
            if (mat.shader.name == OutLineShaders[i])
                return true;
        }
        return false;
    }
}
