// Replacement for NGUI 2.x UIButtonOffset (the NGUI package is not shipped here): moves the button by `pressed`
// while it is pressed, from the position it had at start.
using UnityEngine;

public class UIButtonOffset : MonoBehaviour
{
	public Transform tweenTarget;
	public Vector3 pressed = new Vector3(2f, -2f, 0f);

	Vector3 mPos;
	bool mStarted;

	void Start()
	{
		if (tweenTarget == null) tweenTarget = transform;
		mPos = tweenTarget.localPosition;
		mStarted = true;
	}

	void OnPress(bool isPressed) { if (enabled && mStarted) tweenTarget.localPosition = isPressed ? mPos + pressed : mPos; }
}
