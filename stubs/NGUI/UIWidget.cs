// Replacement for NGUI 2.x UIWidget (the NGUI package is not shipped here): the base of the drawn widgets.
// It keeps the colour, pivot and material that are set, and gives the local rectangle that layout measures
// (NGUIMath.CalculateRelativeWidgetBounds, UITable, UIDraggablePanel). Nothing is drawn.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected Pivot mPivot = Pivot.Center;
	[SerializeField] protected Material mMat;

	public Color color { get { return mColor; } set { mColor = value; } }
	public float alpha { get { return mColor.a; } set { mColor.a = value; } }
	public Pivot pivot { get { return mPivot; } set { mPivot = value; } }
	public Transform cachedTransform { get { return transform; } }

	public virtual Material material { get { return mMat; } set { mMat = value; } }

	/// <summary>The texture of the widget's material (a material is made when a texture is given to a widget without one).</summary>
	public Texture mainTexture
	{
		get { Material mat = material; return mat != null ? mat.mainTexture : null; }
		set { if (material == null) material = new Material(Shader.Find("Unlit/Transparent Colored")); material.mainTexture = value; }
	}

	/// <summary>Size in units of the transform's scale (NGUI 2.x: sprites are 1x1 scaled to pixels, labels measure in font sizes).</summary>
	public virtual Vector2 relativeSize { get { return Vector2.one; } }

	/// <summary>Share of the size that lies left of (x) and below (y) the widget's position, from the pivot.</summary>
	public Vector2 pivotOffset
	{
		get
		{
			int p = (int)mPivot;
			return new Vector2((p % 3) * 0.5f, 1f - (p / 3) * 0.5f);
		}
	}

	public virtual void MakePixelPerfect()
	{
		Vector3 pos = cachedTransform.localPosition;
		cachedTransform.localPosition = new Vector3(Mathf.Round(pos.x), Mathf.Round(pos.y), pos.z);
		Vector3 scale = cachedTransform.localScale;
		cachedTransform.localScale = new Vector3(Mathf.Round(scale.x), Mathf.Round(scale.y), scale.z);
	}
}
