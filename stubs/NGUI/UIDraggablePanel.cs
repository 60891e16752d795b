// Replacement for NGUI 2.x UIDraggablePanel (the NGUI package is not shipped here): scrolls the contents of its
// clipped UIPanel. Moving shifts the panel by an offset and its clip area back by the same, so the view stays
// and the contents move under it. Dragging moves by the drag (times `scale`); releasing keeps the contents
// within the view (restrictWithinPanel) and calls onDragFinished. The scroll bars, when given, show the
// position (0 top/left .. 1 bottom/right) and move the contents when their value is set. Moves are immediate
// (no springs or momentum).
using UnityEngine;

public class UIDraggablePanel : MonoBehaviour
{
	public delegate void OnDragFinished();

	public bool restrictWithinPanel = true;
	public Vector3 scale = Vector3.one;
	public Vector2 relativePositionOnReset = Vector2.zero;
	public UIScrollBar horizontalScrollBar;
	public UIScrollBar verticalScrollBar;
	public OnDragFinished onDragFinished;

	UIPanel mPanel;
	bool mIgnoreCallbacks;

	UIPanel panel { get { if (mPanel == null) mPanel = GetComponent<UIPanel>(); return mPanel; } }

	/// <summary>The contents' box in the panel's space.</summary>
	public Bounds bounds { get { return NGUIMath.CalculateRelativeWidgetBounds(transform); } }

	void Start()
	{
		if (horizontalScrollBar != null) horizontalScrollBar.onChange += OnScrollBar;
		if (verticalScrollBar != null) verticalScrollBar.onChange += OnScrollBar;
		UpdateScrollbars(true);
	}

	public void MoveRelative(Vector3 relative)
	{
		transform.localPosition += relative;
		if (panel != null)
		{
			Vector4 clip = panel.clipRange;
			clip.x -= relative.x;
			clip.y -= relative.y;
			panel.clipRange = clip;
		}
		UpdateScrollbars(false);
	}

	public void MoveAbsolute(Vector3 absolute)
	{
		MoveRelative(transform.InverseTransformPoint(absolute) - transform.InverseTransformPoint(Vector3.zero));
	}

	/// <summary>Moves the contents back inside the view; true when they had to move.</summary>
	public bool RestrictWithinBounds(bool instant)
	{
		if (panel == null || (panel.clipRange.z <= 0f && panel.clipRange.w <= 0f)) return false;
		Bounds b = bounds;
		Vector4 clip = panel.clipRange;
		Vector3 offset = new Vector3(
			scale.x != 0f ? ConstrainOffset(b.min.x, b.max.x, clip.x - clip.z * 0.5f, clip.x + clip.z * 0.5f) : 0f,
			scale.y != 0f ? ConstrainOffset(b.min.y, b.max.y, clip.y - clip.w * 0.5f, clip.y + clip.w * 0.5f) : 0f, 0f);
		if (offset.sqrMagnitude < 0.0001f) return false;
		MoveRelative(offset);
		return true;
	}

	/// <summary>How far the contents [min, max] move to fill the view [viewMin, viewMax] (or to lie in it when smaller).</summary>
	static float ConstrainOffset(float min, float max, float viewMin, float viewMax)
	{
		bool larger = max - min > viewMax - viewMin;
		if (larger ? min > viewMin : min < viewMin) return viewMin - min;
		if (larger ? max < viewMax : max > viewMax) return viewMax - max;
		return 0f;
	}

	/// <summary>Scrolls to x (0 left .. 1 right) and y (0 top .. 1 bottom) of the contents (contents that fit show from their top left).</summary>
	public void SetDragAmount(float x, float y, bool updateScrollbars)
	{
		if (panel == null) return;
		Bounds b = bounds;
		Vector4 clip = panel.clipRange;
		float cx = clip.x, cy = clip.y;
		if (scale.x != 0f && clip.z > 0f) cx = b.min.x + clip.z * 0.5f + x * Mathf.Max(0f, b.size.x - clip.z);
		if (scale.y != 0f && clip.w > 0f) cy = b.max.y - clip.w * 0.5f - y * Mathf.Max(0f, b.size.y - clip.w);
		mIgnoreCallbacks = !updateScrollbars;
		MoveRelative(new Vector3(clip.x - cx, clip.y - cy, 0f));
		mIgnoreCallbacks = false;
	}

	public void ResetPosition()
	{
		SetDragAmount(relativePositionOnReset.x, relativePositionOnReset.y, true);
	}

	public void UpdateScrollbars(bool recalculateBounds)
	{
		if (mIgnoreCallbacks || panel == null || (horizontalScrollBar == null && verticalScrollBar == null)) return;
		Bounds b = bounds;
		Vector4 clip = panel.clipRange;
		mIgnoreCallbacks = true;
		if (horizontalScrollBar != null)
			horizontalScrollBar.scrollValue = clip.z > 0f && b.size.x > clip.z ? (clip.x - clip.z * 0.5f - b.min.x) / (b.size.x - clip.z) : 0f;
		if (verticalScrollBar != null)
			verticalScrollBar.scrollValue = clip.w > 0f && b.size.y > clip.w ? (b.max.y - clip.y - clip.w * 0.5f) / (b.size.y - clip.w) : 0f;
		mIgnoreCallbacks = false;
	}

	void OnScrollBar(UIScrollBar sb)
	{
		if (mIgnoreCallbacks) return;
		SetDragAmount(horizontalScrollBar != null ? horizontalScrollBar.scrollValue : 0f,
			verticalScrollBar != null ? verticalScrollBar.scrollValue : 0f, false);
	}

	public void Press(bool pressed)
	{
		if (pressed || !enabled) return;
		if (restrictWithinPanel) RestrictWithinBounds(false);
		if (onDragFinished != null) onDragFinished();
	}

	public void Drag(Vector2 delta)
	{
		if (enabled) MoveRelative(Vector3.Scale(new Vector3(delta.x, delta.y, 0f), scale));
	}
}
