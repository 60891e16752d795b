// Replacement for NGUI 2.x UILabel (the NGUI package is not shipped here): a widget showing text in a font.
// Keeps the text and settings set; relativeSize measures the printed text as NGUI 2.x gives it (in font sizes:
// x the widest line, y the number of lines), wrapping at lineWidth (pixels; the label's scale is its font size)
// and stopping at maxLineCount. With no font art a glyph is one font size wide (CJK) or half of it (others),
// and the colour codes [rrggbb] / [-] take no room. m_Gap, gradientTop and gradientBottom are the project's own
// additions to its NGUI copy (ChangeBackground, StageJump): kept as set.
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

public class UILabel : UIWidget
{
	public enum Effect { None, Shadow, Outline }

	static readonly Regex ColorCode = new Regex(@"\[([0-9a-fA-F]{6}|-)\]");

	public string text = "";
	public UIFont font;
	public int lineWidth;
	public int maxLineCount;
	public Effect effectStyle = Effect.None;
	public Color gradientTop = Color.white;
	public Color gradientBottom = Color.white;
	public Vector2 m_Gap;

	public override Vector2 relativeSize
	{
		get
		{
			float fontSize = cachedTransform.localScale.x;
			float wrap = (lineWidth > 0 && fontSize > 0f) ? lineWidth / fontSize : float.MaxValue;
			List<float> lines = new List<float>();
			foreach (string paragraph in ColorCode.Replace(text ?? "", "").Split('\n'))
			{
				float width = 0f;
				foreach (char c in paragraph)
				{
					float w = c >= 0x1100 ? 1f : 0.5f;
					if (width > 0f && width + w > wrap) { lines.Add(width); width = 0f; }
					width += w;
				}
				lines.Add(width);
			}
			if (maxLineCount > 0 && lines.Count > maxLineCount) lines.RemoveRange(maxLineCount, lines.Count - maxLineCount);
			float widest = 0f;
			foreach (float w in lines) widest = Mathf.Max(widest, w);
			return new Vector2(widest, lines.Count);
		}
	}
}
