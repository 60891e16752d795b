// Replacement for NGUI 2.x UISpriteAnimation (the NGUI package is not shipped here): plays the sprites of the
// sprite's atlas whose names start with namePrefix, in name order, framesPerSecond a second (looping when
// `loop`). With the blank atlases here the list is usually empty and the sprite keeps its name.
using System.Collections.Generic;
using UnityEngine;

public class UISpriteAnimation : MonoBehaviour
{
	public int framesPerSecond = 30;
	public string namePrefix = "";
	public bool loop = true;

	UISprite mSprite;
	List<string> mSpriteNames = new List<string>();
	string mPrefix;
	int mIndex;
	float mDelta;

	void Update()
	{
		if (mSprite == null) mSprite = GetComponent<UISprite>();
		if (mSprite == null || mSprite.atlas == null) return;
		if (mPrefix != namePrefix)
		{
			mPrefix = namePrefix;
			mSpriteNames.Clear();
			mIndex = 0;
			foreach (UIAtlas.Sprite sp in mSprite.atlas.spriteList)
				if (sp.name != null && sp.name.StartsWith(namePrefix ?? "")) mSpriteNames.Add(sp.name);
			mSpriteNames.Sort(string.CompareOrdinal);
			if (mSpriteNames.Count > 0) mSprite.spriteName = mSpriteNames[0];
		}
		if (mSpriteNames.Count < 2 || framesPerSecond <= 0) return;
		mDelta += Time.deltaTime;
		float rate = 1f / framesPerSecond;
		while (mDelta >= rate)
		{
			mDelta -= rate;
			if (mIndex + 1 < mSpriteNames.Count) ++mIndex;
			else if (loop) mIndex = 0;
			else { enabled = false; return; }
			mSprite.spriteName = mSpriteNames[mIndex];
		}
	}
}
