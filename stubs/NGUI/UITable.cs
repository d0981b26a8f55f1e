// Stands in for NGUI's UITable, with this game's Reposition(bool): lays the children out in columns,
// each cell as big as the widgets in it.
using System.Collections.Generic;
using UnityEngine;

public class UITable : MonoBehaviour
{
	public int columns = 0;
	public Vector2 padding = Vector2.zero;
	public bool sorted = false;
	public bool hideInactive = true;
	public bool keepWithinPanel = false;
	public bool repositionNow = false;

	void Start()
	{
		Reposition();
	}

	void LateUpdate()
	{
		if (repositionNow)
		{
			repositionNow = false;
			Reposition();
		}
	}

	public void Reposition()
	{
		Reposition(keepWithinPanel);
	}

	/// <summary>
	/// Places the (active) children top-down, columns to a row (one row when columns is 0); every
	/// column is as wide and every row as tall as its largest child plus padding. With
	/// keepWithinPanel the draggable panel above is then kept within its content.
	/// </summary>
	public void Reposition(bool keepWithinPanel)
	{
		Transform myTrans = transform;
		List<Transform> list = new List<Transform>();

		for (int i = 0; i < myTrans.childCount; ++i)
		{
			Transform t = myTrans.GetChild(i);
			if (!hideInactive || t.gameObject.activeSelf) list.Add(t);
		}
		if (sorted) list.Sort(delegate(Transform a, Transform b) { return string.Compare(a.name, b.name); });

		int cols = (columns > 0) ? columns : Mathf.Max(1, list.Count);
		Bounds[] bounds = new Bounds[list.Count];
		float[] widths = new float[cols];
		float[] heights = new float[(list.Count + cols - 1) / cols];

		for (int i = 0; i < list.Count; ++i)
		{
			bounds[i] = NGUIMath.CalculateRelativeWidgetBounds(myTrans, list[i]);
			bounds[i].center = (bounds[i].size == Vector3.zero) ? Vector3.zero : bounds[i].center - list[i].localPosition;
			widths[i % cols] = Mathf.Max(widths[i % cols], bounds[i].size.x);
			heights[i / cols] = Mathf.Max(heights[i / cols], bounds[i].size.y);
		}

		float y = 0f;
		for (int row = 0; row < heights.Length; ++row)
		{
			float x = 0f;
			for (int col = 0; col < cols && row * cols + col < list.Count; ++col)
			{
				int i = row * cols + col;
				Vector3 pos = list[i].localPosition;
				pos.x = x + padding.x - bounds[i].min.x;
				pos.y = -(y + padding.y) - bounds[i].max.y;
				list[i].localPosition = pos;
				x += widths[col] + padding.x * 2f;
			}
			y += heights[row] + padding.y * 2f;
		}

		if (keepWithinPanel)
		{
			UIDraggablePanel drag = NGUITools.FindInParents<UIDraggablePanel>(gameObject);
			if (drag != null) drag.RestrictWithinBounds(true);
		}
	}
}
