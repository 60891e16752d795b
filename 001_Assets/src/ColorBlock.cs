/*
 * Wraps a color swatch for selection: Color reads and writes the sprite's tint, Selected shows or
 * hides the indicator object, and a click on the sprite is raised as OnClick with this block.
 */
using System;
using UnityEngine;

/// <summary>
/// 色LineEditの色のリスト
/// </summary>
public class ColorBlock : MonoBehaviour
{
	/// <summary>
	/// 色のスプライト
	/// </summary>
	public UISprite ColorSprite;
	
	/// <summary>
	/// 選択中の表示
	/// </summary>
	public UISprite SelectedIndicator;	
	
	/// <summary>
	/// 色
	/// </summary>
	public Color Color
	{
		get { return ColorSprite.color; }
		set { ColorSprite.color = value; }
	}
	
	/// <summary>
	/// 選択してあるか？
	/// </summary>
	public bool Selected
	{
		get { return SelectedIndicator.gameObject.activeSelf; }
		set { SelectedIndicator.gameObject.SetActive(value); }
	}

	void Start ()
	{
		UIEventListener.Get(ColorSprite.gameObject).onClick += OnClickColorSprite;
	}

	private void OnClickColorSprite(GameObject obj)
	{
		// When no handler is attached, the click is dropped.
		if (OnClick != null)
		{
			OnClick(this);
		}
	}
	
	public event Action<ColorBlock> OnClick;
}
