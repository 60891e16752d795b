// Replacement for NGUI 2.x UIButtonScale (the NGUI package is not shipped here): scales the button by `pressed`
// while pressed and by `hover` while hovered, from the scale it had at start.
using UnityEngine;

public class UIButtonScale : MonoBehaviour
{
	public Transform tweenTarget;
	public Vector3 hover = new Vector3(1.1f, 1.1f, 1.1f);
	public Vector3 pressed = new Vector3(1.05f, 1.05f, 1.05f);

	Vector3 mScale;
	bool mStarted;

	void Start()
	{
		if (tweenTarget == null) tweenTarget = transform;
		mScale = tweenTarget.localScale;
		mStarted = true;
	}

	void OnPress(bool isPressed) { if (enabled && mStarted) tweenTarget.localScale = isPressed ? Vector3.Scale(mScale, pressed) : mScale; }

	void OnHover(bool isOver) { if (enabled && mStarted) tweenTarget.localScale = isOver ? Vector3.Scale(mScale, hover) : mScale; }
}
