// Replacement for NGUI 2.x UICamera (the NGUI package is not shipped here): the camera component that turns
// touches into events. There is no touch screen here: an event is Notify(go, "OnClick", null), which sends the
// message to the object (when it is active), as NGUI does, reaching UIEventListener, UIButtonMessage and the
// scripts' own OnClick methods. lastHit and currentTouch hold the last touch (none unless one is given).
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public class MouseOrTouch
	{
		public Vector2 pos;
		public Vector2 delta;
		public Vector2 totalDelta;
	}

	public static RaycastHit lastHit;
	public static MouseOrTouch currentTouch;

	public LayerMask eventReceiverMask = -1;
	public float rangeDistance = -1f;

	public static void Notify(GameObject go, string funcName, object obj)
	{
		if (go != null) go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
	}
}
