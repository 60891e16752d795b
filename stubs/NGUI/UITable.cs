// Replacement for NGUI 2.x UITable (the NGUI package is not shipped here): lays its children out by their own
// size (the bounds of their widgets), `columns` to a row (0: one row), each column as wide and each row as tall
// as its largest cell, going down (or up) from the table's origin with `padding` around each cell; in child
// order or sorted by name, leaving out inactive children. Done at Start, on Reposition(), and on the next Update
// after repositionNow is set; onReposition is called after each layout.
using System.Collections.Generic;
using UnityEngine;

public class UITable : MonoBehaviour
{
	public delegate void OnReposition();
	public enum Direction { Down, Up }

	public int columns = 0;
	public Direction direction = Direction.Down;
	public Vector2 padding = Vector2.zero;
	public bool sorted = false;
	public bool hideInactive = true;
	public bool repositionNow = false;
	public OnReposition onReposition;

	void Start() { Reposition(); }

	void Update()
	{
		if (!repositionNow) return;
		repositionNow = false;
		Reposition();
	}

	public void Reposition()
	{
		List<Transform> list = NGUITools.GetLayoutChildren(transform, sorted, hideInactive);
		int cols = columns > 0 ? columns : Mathf.Max(1, list.Count);
		Bounds[] bounds = new Bounds[list.Count];
		float[] colWidth = new float[cols];
		float[] rowHeight = new float[(list.Count + cols - 1) / cols];
		for (int i = 0; i < list.Count; ++i)
		{
			bounds[i] = NGUIMath.CalculateRelativeWidgetBounds(transform, list[i]);
			bounds[i].center -= list[i].localPosition;
			colWidth[i % cols] = Mathf.Max(colWidth[i % cols], bounds[i].size.x);
			rowHeight[i / cols] = Mathf.Max(rowHeight[i / cols], bounds[i].size.y);
		}
		float x = 0f, y = 0f;
		for (int i = 0; i < list.Count; ++i)
		{
			Bounds b = bounds[i];
			Vector3 pos = list[i].localPosition;
			pos.x = x + padding.x - b.min.x;
			pos.y = direction == Direction.Down ? -(y + padding.y) - b.max.y : y + padding.y - b.min.y;
			list[i].localPosition = pos;
			x += colWidth[i % cols] + padding.x * 2f;
			if ((i + 1) % cols == 0) { x = 0f; y += rowHeight[i / cols] + padding.y * 2f; }
		}
		UIDraggablePanel drag = NGUITools.FindInParents<UIDraggablePanel>(gameObject);
		if (drag != null) drag.UpdateScrollbars(true);
		if (onReposition != null) onReposition();
	}
}
