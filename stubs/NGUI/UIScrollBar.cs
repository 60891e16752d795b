// Replacement for NGUI 2.x UIScrollBar (the NGUI package is not shipped here): keeps its scroll value (0..1)
// and calls onChange when it changes; onDragFinished is called when the bar is released after a drag.
using UnityEngine;

public class UIScrollBar : MonoBehaviour
{
	public delegate void OnScrollBarChange(UIScrollBar sb);
	public delegate void OnDragFinished();

	public OnScrollBarChange onChange;
	public OnDragFinished onDragFinished;

	[SerializeField] float mScroll = 0f;

	public float scrollValue
	{
		get { return mScroll; }
		set
		{
			float v = Mathf.Clamp01(value);
			if (mScroll == v) return;
			mScroll = v;
			if (onChange != null) onChange(this);
		}
	}

	void OnPress(bool isPressed) { if (!isPressed && onDragFinished != null) onDragFinished(); }
}
