// Stands in for NGUI's NGUIMath: the bounds of widgets measured in another object's space.
using UnityEngine;

public static class NGUIMath
{
	public static Bounds CalculateRelativeWidgetBounds(Transform trans)
	{
		return CalculateRelativeWidgetBounds(trans, trans);
	}

	/// <summary>
	/// Bounds of the active widgets under child, in root's local space.
	/// </summary>
	public static Bounds CalculateRelativeWidgetBounds(Transform root, Transform child)
	{
		return Calculate(root, child.GetComponentsInChildren<UIWidget>(), null);
	}

	/// <summary>
	/// Bounds of the widgets under root that the draggable panel's own UIPanel draws, in root's
	/// local space; widgets under a nested panel (an effect drawn on top) do not count.
	/// </summary>
	public static Bounds CalculateRelativeWidgetBounds2(Transform root, UIDraggablePanel drag)
	{
		return Calculate(root, root.GetComponentsInChildren<UIWidget>(), drag.panel);
	}

	static Bounds Calculate(Transform root, UIWidget[] widgets, UIPanel panel)
	{
		Bounds b = new Bounds(Vector3.zero, Vector3.zero);
		bool any = false;
		Matrix4x4 toRoot = root.worldToLocalMatrix;

		foreach (UIWidget w in widgets)
		{
			if (panel != null && NGUITools.FindInParents<UIPanel>(w.gameObject) != panel) continue;

			Vector2 size = w.relativeSize;
			Vector2 offset = w.pivotOffset;
			float x0 = offset.x * size.x;
			float y0 = offset.y * size.y;
			Transform t = w.cachedTransform;

			for (int i = 0; i < 4; ++i)
			{
				Vector3 corner = new Vector3(x0 + ((i & 1) != 0 ? size.x : 0f), y0 - ((i & 2) != 0 ? size.y : 0f), 0f);
				Vector3 v = toRoot.MultiplyPoint3x4(t.TransformPoint(corner));

				if (!any)
				{
					b = new Bounds(v, Vector3.zero);
					any = true;
				}
				else b.Encapsulate(v);
			}
		}
		return b;
	}
}
