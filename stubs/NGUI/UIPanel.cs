// Replacement for NGUI 2.x UIPanel (the NGUI package is not shipped here): the owner of its child widgets' draw
// calls and of their clip area. Keeps the clip rectangle (x, y centre, z, w size in the panel's space; zero size
// is no clipping) that UIDraggablePanel scrolls. Drawing is not done: Refresh and UpdateDrawcalls have nothing to rebuild.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	public Vector4 clipRange = Vector4.zero;

	public void Refresh() { }

	public void UpdateDrawcalls() { }
}
