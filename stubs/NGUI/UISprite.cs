// Replacement for NGUI 2.x UISprite (the NGUI package is not shipped here): a widget showing a sprite of an atlas.
// Keeps atlas, sprite name, type and fill amount; MakePixelPerfect takes the sprite's pixel size when the atlas
// lists it (the art is blank, so it mostly keeps the scale). mFillColor and Emotion are the project's own
// additions to its NGUI copy (NodeEqpSlot, DialogWnd): kept as set.
using UnityEngine;

public class UISprite : UIWidget
{
	public enum Type { Simple, Sliced, Tiled, Filled }

	public UIAtlas atlas;
	public string spriteName;
	public Type type = Type.Simple;
	public float fillAmount = 1f;
	public Color mFillColor = Color.white;
	public string Emotion;

	public override Material material { get { return atlas != null ? atlas.spriteMaterial : base.material; } set { base.material = value; } }

	/// <summary>The sprite's outer rectangle in texture coordinates (0..1, y up).</summary>
	public Rect outerUV
	{
		get
		{
			UIAtlas.Sprite sp = atlas != null ? atlas.GetSprite(spriteName) : null;
			Texture tex = mainTexture;
			if (sp == null || tex == null) return new Rect(0f, 0f, 1f, 1f);
			Rect o = sp.outer;
			return Rect.MinMaxRect(o.xMin / tex.width, 1f - o.yMax / tex.height, o.xMax / tex.width, 1f - o.yMin / tex.height);
		}
	}

	public override void MakePixelPerfect()
	{
		UIAtlas.Sprite sp = atlas != null ? atlas.GetSprite(spriteName) : null;
		if (sp != null && type == Type.Simple)
		{
			Vector3 scale = cachedTransform.localScale;
			cachedTransform.localScale = new Vector3(Mathf.Round(sp.outer.width * atlas.pixelSize), Mathf.Round(sp.outer.height * atlas.pixelSize), scale.z);
		}
		base.MakePixelPerfect();
	}
}
