// Replacement for NGUI 2.x UIImageButton (the NGUI package is not shipped here): a button that shows its
// target sprite as normalSprite, or pressedSprite while pressed.
using UnityEngine;

public class UIImageButton : MonoBehaviour
{
	public UISprite target;
	public string normalSprite;
	public string pressedSprite;

	void OnEnable() { if (target != null) target.spriteName = normalSprite; }

	void OnPress(bool pressed)
	{
		if (enabled && target != null) target.spriteName = pressed ? pressedSprite : normalSprite;
	}
}
