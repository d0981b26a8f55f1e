// Stands in for NGUI's UIGrid, with this game's additions (skipReposition, customCallback, userData):
// lays the children out on a grid of cells.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public enum Arrangement
	{
		Horizontal,
		Vertical,
	}

	public delegate void CustomCallback(UIGrid grid, Transform target);

	public Arrangement arrangement = Arrangement.Horizontal;
	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool repositionNow = false;
	public bool sorted = false;
	public bool hideInactive = true;
	/// <summary>
	/// When set, the children keep the places their owner gives them.
	/// </summary>
	public bool skipReposition = false;
	/// <summary>
	/// Called after every reposition with userData as the target.
	/// </summary>
	public CustomCallback customCallback;
	public object userData;

	bool mStarted = false;

	void Start()
	{
		mStarted = true;
		Reposition();
	}

	void Update()
	{
		if (repositionNow)
		{
			repositionNow = false;
			Reposition();
		}
	}

	/// <summary>
	/// Places the (active) children in name order when sorted, row by row (or column by column),
	/// maxPerLine to a line.
	/// </summary>
	public void Reposition()
	{
		if (!mStarted)
		{
			repositionNow = true;
			return;
		}

		if (!skipReposition)
		{
			Transform myTrans = transform;
			List<Transform> list = new List<Transform>();

			for (int i = 0; i < myTrans.childCount; ++i)
			{
				Transform t = myTrans.GetChild(i);
				if (!hideInactive || t.gameObject.activeSelf) list.Add(t);
			}
			if (sorted) list.Sort(delegate(Transform a, Transform b) { return string.Compare(a.name, b.name); });

			int x = 0;
			int y = 0;

			foreach (Transform t in list)
			{
				float depth = t.localPosition.z;
				t.localPosition = (arrangement == Arrangement.Horizontal) ?
					new Vector3(cellWidth * x, -cellHeight * y, depth) :
					new Vector3(cellWidth * y, -cellHeight * x, depth);

				if (++x >= maxPerLine && maxPerLine > 0)
				{
					x = 0;
					++y;
				}
			}

			UIDraggablePanel drag = NGUITools.FindInParents<UIDraggablePanel>(gameObject);
			if (drag != null) drag.UpdateScrollbars(true);
		}

		if (customCallback != null) customCallback(this, userData as Transform);
	}
}
