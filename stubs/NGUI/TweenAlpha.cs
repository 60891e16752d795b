// Replacement for NGUI 2.x TweenAlpha (the NGUI package is not shipped here): fades the alpha of the object's
// widget (the first one at or under it) from `from` to `to`.
using UnityEngine;

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	UIWidget mWidget;

	UIWidget widget { get { if (mWidget == null) mWidget = GetComponentInChildren<UIWidget>(); return mWidget; } }

	public float alpha
	{
		get { return widget != null ? widget.alpha : 0f; }
		set { if (widget != null) widget.alpha = value; }
	}

	protected override void OnUpdate(float factor, bool isFinished) { alpha = Mathf.Lerp(from, to, factor); }

	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha comp = Begin<TweenAlpha>(go, duration);
		comp.from = comp.alpha;
		comp.to = alpha;
		if (duration <= 0f) { comp.Sample(1f, true); comp.enabled = false; }
		return comp;
	}
}
