// Replacement for NGUI 2.x UITexture (the NGUI package is not shipped here): a widget showing a whole texture
// through its material. Keeps the material, texture and shader set; MakePixelPerfect takes the texture's size.
using UnityEngine;

public class UITexture : UIWidget
{
	public Shader shader
	{
		get { return material != null ? material.shader : null; }
		set { if (material == null) material = new Material(value); else material.shader = value; }
	}

	public override void MakePixelPerfect()
	{
		Texture tex = mainTexture;
		if (tex != null)
		{
			Vector3 scale = cachedTransform.localScale;
			cachedTransform.localScale = new Vector3(tex.width, tex.height, scale.z);
		}
		base.MakePixelPerfect();
	}
}
