// Stands in for NGUI's UIGrid, with this game's additions (skipReposition, customCallback, userData):
// lays the children out on a grid of cells.
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public delegate void CustomCallback(UIGrid grid, Transform target);

	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool repositionNow = false;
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
	/// Places the active children row by row, maxPerLine to a row.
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
			int x = 0;
			int y = 0;

			for (int i = 0; i < myTrans.childCount; ++i)
			{
				Transform t = myTrans.GetChild(i);
				if (!t.gameObject.activeSelf) continue;

				float depth = t.localPosition.z;
				t.localPosition = new Vector3(cellWidth * x, -cellHeight * y, depth);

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
