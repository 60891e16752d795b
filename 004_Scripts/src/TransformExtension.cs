/// <summary>
/// Adjusts transforms: InitializeTransform calls InitializeTransform on self's transform with the
/// parent's transform, passing the optional local position, rotation and scale through. The Adjust
/// methods rebuild localScale, localPosition or world position, replacing only the axes given and
/// keeping the rest, so AdjustLocalScale(y: 2) on (1,1,1) gives (1,2,1). DestroyChildrenObjects
/// walks children from the last index down, so immediate destruction cannot shift indices still to
/// visit, and skips any transform listed in ignore.
/// </summary>
public static class TransformExtension {
	public static void InitializeTransform(this UnityEngine.Component self, UnityEngine.Component parent, UnityEngine.Vector3? localPosition = null, UnityEngine.Vector3? localRotation = null, UnityEngine.Vector3? localScale = null) {
		self.transform.InitializeTransform(parent.transform, localPosition, localRotation, localScale);
	}
	public static void AdjustLocalScale(this UnityEngine.Transform t, float? x = null, float? y = null, float? z = null) {
		var s = t.localScale;
		t.localScale = new UnityEngine.Vector3(
			x != null ? x.Value : s.x,
			y != null ? y.Value : s.y,
			z != null ? z.Value : s.z
		);
	}
	public static void DestroyChildrenObjects(this UnityEngine.Transform transform, params UnityEngine.Transform[] ignore) {
		for (var i = transform.childCount - 1; i >= 0; --i) {
			var child = transform.GetChild(i);
			if (System.Array.IndexOf(ignore, child) < 0)
			NGUITools.DestroyImmediate(child.gameObject);
		}
	}
	public static void AdjustLocalPosition(this UnityEngine.Transform t, float? x = null, float? y = null, float? z = null) {
		var s = t.localPosition;
		t.localPosition = new UnityEngine.Vector3(
			x != null ? x.Value : s.x,
			y != null ? y.Value : s.y,
			z != null ? z.Value : s.z
		);
	}
	public static void AdjustPosition(this UnityEngine.Transform t, float? x = null, float? y = null, float? z = null) {
		var s = t.position;
		t.position = new UnityEngine.Vector3(
			x != null ? x.Value : s.x,
			y != null ? y.Value : s.y,
			z != null ? z.Value : s.z
		);
	}
}
