/*
 * Marks a UI object as a tutorial target and records taps on it in Triggered. Start hooks that tap
 * or click unless an enabled release message is already present. A static helper works out a
 * rectangle around the object's first box collider. CoverTarget and UncoverTarget dim and disable
 * the object's sprites and colliders, then put them back. The original colors and collider flags
 * are stored per hierarchy path between the two calls.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TutorialTarget : MonoBehaviour
{
	public GameObject LockMask;
	public string Tag;
	
	/// <summary>
	/// Both maps are keyed by hierarchy path, so objects sharing a path share one saved entry.
	/// Covering fills them and uncovering reads them.
	/// </summary>
	private readonly IDictionary<string, Color> ObjectPathToWidgetColor = new Dictionary<string, Color>();
	private readonly IDictionary<string, bool> ObjectPathToColliderEnable = new Dictionary<string, bool>();
	/// <summary>
	/// True means uncovered. Because it starts false, CoverTarget does nothing until UncoverTarget
	/// has run once.
	/// </summary>
	private bool State = false;
	public bool Triggered { get; set; }

	void Start()
	{
		// When an enabled OnRelease UIButtonMessage exists, Start returns here and never sets
		// Triggered.
		var listner = this.GetComponents<UIButtonMessage>().FirstOrDefault(m => m.enabled && m.trigger == UIButtonMessage.Trigger.OnRelease);
		if (listner != null)
		{
			return;
		}

		var dispatcher = this.GetComponent<UIEventDispatcher>();
		if (dispatcher != null)
		{
			if (dispatcher.onTap != null)
			{
				dispatcher.onTap += (o) => { Triggered = true; };
			}
    	}
		else
		{
			// With no dispatcher, a click listener is fetched or added so that a click sets
			// Triggered.
			var uiEventListener = gameObject.GetOrAddComponent<UIEventListener>();
			uiEventListener.onClick += (o) => { Triggered = true; };
		}
	}


    /// <summary>
    /// Writes into rect the area of the first BoxCollider in obj or its children, or all zeros if
    /// there is none. Objects seen by the stage camera are projected into main-camera world space;
    /// all others use their own position and scaled collider size.
    /// </summary>
    public static void GetColliderInMainCameraRange(GameObject obj, ref Rect rect)
    {
		var box = obj.GetComponentsInChildren<BoxCollider>().FirstOrDefault();
		if (box == null)
		{
			rect.Set(0,0,0,0);
			return;
		}
		
		var objCam = NGUITools.FindCameraForLayer(obj.layer);
		var mainCam = Cameras.Instance.CameraMain;
		if (objCam == Cameras.Instance.CameraStage)
		{
			var pos = obj.transform.position+ box.center;
			var screen = objCam.WorldToScreenPoint(pos);
			var world = mainCam.ScreenToWorldPoint(screen) + Vector3.up * 16;
			var size = Cameras.Instance.CameraStage.transform.rotation * box.size * 4;
			size.x *= 1.6f;
			size.y *= 1.6f;
			// Example: a 10 by 10 box with identity rotation becomes 40, then 64 after the 1.6
			// factor, giving a 64 wide, 51.2 high rect centred on the lifted point.
			rect.Set(world.x - size.x / 2, world.y - size.y / 2, size.x, size.y * 0.8f);
		}
		else
		{
			var pos = obj.transform.position + box.center;
			var scale = box.gameObject.transform.localScale;
			var size = new Vector3(box.size.x * scale.x, box.size.y * scale.y, box.size.z * scale.z);
			rect.Set(pos.x - size.x / 2, pos.y - size.y / 2, size.x, size.y);
		}
		
		var sprite = obj.GetComponent<UISprite>();
		if (sprite != null)
		{
			// Left pivots move x by half the width (+50 for width 100) and right pivots by minus
			// half. Top pivots move y down and bottom pivots up by half the height; centre pivots
			// stay put.
			switch (sprite.pivot)
			{
				case UIWidget.Pivot.TopLeft:
				case UIWidget.Pivot.Left:
				case UIWidget.Pivot.BottomLeft:
					rect.x += rect.width / 2;
					break;
				case UIWidget.Pivot.TopRight:
				case UIWidget.Pivot.Right:
				case UIWidget.Pivot.BottomRight:
					rect.x -= rect.width / 2;
					break;
			}
			switch (sprite.pivot)
			{
				case UIWidget.Pivot.BottomLeft:
				case UIWidget.Pivot.Bottom:
				case UIWidget.Pivot.BottomRight:
					rect.y += rect.height / 2;
					break;
				case UIWidget.Pivot.TopLeft:
				case UIWidget.Pivot.Top:
				case UIWidget.Pivot.TopRight:
					rect.y -= rect.height / 2;
					break;
			}
		}

		// If the collider's own object has no UISprite, width and height are multiplied by its
		// lossy scale around the same centre.
		var boxBox = box.GetComponent<UISprite>() == null;
		if (boxBox)
		{
			var center = rect.center;
			var croppedScale = box.transform.lossyScale;
			rect.width *= croppedScale.x;
			rect.height *= croppedScale.y;
			rect.center = center;
		}
	}

	public void CoverTarget()
	{
		SetTargetState(false);
	}

	public void UncoverTarget()
	{
		SetTargetState(true);
	}

	private void SetTargetState(bool enable)
	{
		// Returning early keeps a repeated cover from saving colors that are already dimmed.
		if (enable == State)
		{
			return;
		}
		
		if (enable)
		{
			foreach (var sprite in GetComponents<UISprite>().Concat(GetComponentsInChildren<UISprite>()))
			{
				Color color;
				var path = NGUITools.GetHierarchy(sprite.gameObject);
				if (ObjectPathToWidgetColor.TryGetValue(path, out color))
				{
					sprite.color = color;
				}
			}
			// Only objects with a saved entry are restored; others keep their current state.
			foreach (var collider in GetComponents<BoxCollider>().Concat(GetComponentsInChildren<BoxCollider>()))
			{
				bool enabled;
				var path = NGUITools.GetHierarchy(collider.gameObject);
				if (ObjectPathToColliderEnable.TryGetValue(path, out enabled))
				{
					collider.enabled = enabled;
				}
			}
		}
		else
		{
			// GetComponentsInChildren also returns this object's own components. Distinct stops a
			// sprite from being darkened twice and its saved color being overwritten with the
			// darkened one.
			foreach (var sprite in GetComponents<UISprite>().Concat(GetComponentsInChildren<UISprite>()).Distinct())
			{
				var path = NGUITools.GetHierarchy(sprite.gameObject);
				ObjectPathToWidgetColor[path] = sprite.color;
				sprite.color *= Color.gray;
			}
			foreach (var collider in GetComponents<BoxCollider>().Concat(GetComponentsInChildren<BoxCollider>()).Distinct())
			{
				var path = NGUITools.GetHierarchy(collider.gameObject);
				ObjectPathToColliderEnable[path] = collider.enabled;
				collider.enabled = false;
			}
		}

		State = enable;
	}
}
