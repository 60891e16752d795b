// Replacement for NGUI 2.x NGUIMath (the NGUI package is not shipped here): the measuring helpers the scripts call.
using UnityEngine;

public static class NGUIMath
{
	/// <summary>The box around the active widgets at and under trans, in trans's own space.</summary>
	public static Bounds CalculateRelativeWidgetBounds(Transform trans)
	{
		return CalculateRelativeWidgetBounds(trans, trans);
	}

	/// <summary>The box around the active widgets at and under child, in root's space (empty box at zero when there are none).</summary>
	public static Bounds CalculateRelativeWidgetBounds(Transform root, Transform child)
	{
		UIWidget[] widgets = child.GetComponentsInChildren<UIWidget>();
		if (widgets.Length == 0) return new Bounds(Vector3.zero, Vector3.zero);
		bool first = true;
		Bounds b = new Bounds();
		foreach (UIWidget w in widgets)
		{
			Vector2 size = w.relativeSize;
			Vector2 offset = w.pivotOffset;
			float x0 = -offset.x * size.x, x1 = (1f - offset.x) * size.x;
			float y0 = -offset.y * size.y, y1 = (1f - offset.y) * size.y;
			foreach (Vector3 corner in new[] { new Vector3(x0, y0, 0f), new Vector3(x1, y1, 0f), new Vector3(x0, y1, 0f), new Vector3(x1, y0, 0f) })
			{
				Vector3 p = root.InverseTransformPoint(w.cachedTransform.TransformPoint(corner));
				if (first) { b = new Bounds(p, Vector3.zero); first = false; }
				else b.Encapsulate(p);
			}
		}
		return b;
	}

	/// <summary>Texture coordinates (0..1, y up) to pixels (y down) of a width x height texture.</summary>
	public static Rect ConvertToPixels(Rect rect, int width, int height, bool round)
	{
		Rect final = Rect.MinMaxRect(rect.xMin * width, (1f - rect.yMax) * height, rect.xMax * width, (1f - rect.yMin) * height);
		if (round) final = Rect.MinMaxRect(Mathf.Round(final.xMin), Mathf.Round(final.yMin), Mathf.Round(final.xMax), Mathf.Round(final.yMax));
		return final;
	}
}
