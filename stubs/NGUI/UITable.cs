// Stands in for NGUI's UITable, with this game's Reposition(bool): lays the children out in a row,
// each cell as big as the widgets in it.
using UnityEngine;

public class UITable : MonoBehaviour
{
	public bool repositionNow = false;

	void Start()
	{
		Reposition(false);
	}

	void LateUpdate()
	{
		if (repositionNow)
		{
			repositionNow = false;
			Reposition(false);
		}
	}

	/// <summary>
	/// Places the active children in one row, each as wide as its widgets, their tops in line. With
	/// keepWithinPanel the draggable panel above is then kept within its content.
	/// </summary>
	public void Reposition(bool keepWithinPanel)
	{
		Transform myTrans = transform;
		float x = 0f;

		for (int i = 0; i < myTrans.childCount; ++i)
		{
			Transform t = myTrans.GetChild(i);
			if (!t.gameObject.activeSelf) continue;

			Bounds b = NGUIMath.CalculateRelativeWidgetBounds(myTrans, t);
			b.center = (b.size == Vector3.zero) ? Vector3.zero : b.center - t.localPosition;
			Vector3 pos = t.localPosition;
			pos.x = x - b.min.x;
			pos.y = -b.max.y;
			t.localPosition = pos;
			x += b.size.x;
		}

		if (keepWithinPanel)
		{
			UIDraggablePanel drag = NGUITools.FindInParents<UIDraggablePanel>(gameObject);
			if (drag != null) drag.RestrictWithinBounds(true);
		}
	}
}
