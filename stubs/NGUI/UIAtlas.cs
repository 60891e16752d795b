// Replacement for NGUI 2.x UIAtlas (the NGUI package is not shipped here): the material and the list of named
// sprites (pixel rectangles) that UISprite draws from. The game's atlases are blank art here: an atlas lists
// only the sprites its prefab gives it.
using System.Collections.Generic;
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
	[System.Serializable]
	public class Sprite
	{
		public string name;
		public Rect outer = new Rect(0f, 0f, 1f, 1f);
	}

	public Material spriteMaterial;
	public float pixelSize = 1f;
	public List<Sprite> spriteList = new List<Sprite>();

	public Texture texture { get { return spriteMaterial != null ? spriteMaterial.mainTexture : null; } }

	public Sprite GetSprite(string name)
	{
		if (string.IsNullOrEmpty(name)) return null;
		foreach (Sprite sp in spriteList)
			if (sp.name == name) return sp;
		return null;
	}
}
