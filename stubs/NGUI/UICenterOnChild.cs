// Stands in for NGUI's UICenterOnChild: springs the draggable panel above so that the child nearest
// the centre of the view sits in the centre.
using UnityEngine;

public class UICenterOnChild : MonoBehaviour
{
	public SpringPanel.OnFinished onFinished;

	UIDraggablePanel mDrag;

	void OnEnable()
	{
		Recenter();
	}

	void OnDragFinished()
	{
		if (enabled) Recenter();
	}

	public void Recenter()
	{
		if (mDrag == null)
		{
			mDrag = NGUITools.FindInParents<UIDraggablePanel>(gameObject);

			if (mDrag == null)
			{
				Debug.LogWarning(GetType() + " requires " + typeof(UIDraggablePanel) + " on a parent object in order to work", this);
				enabled = false;
				return;
			}
			mDrag.onDragFinished = OnDragFinished;
		}
		if (mDrag.panel == null) return;

		// The centre of the view in world space, less the momentum still carrying the content
		Vector4 clip = mDrag.panel.clipRange;
		Transform panelTrans = mDrag.panel.cachedTransform;
		Vector3 center = panelTrans.localPosition;
		center.x += clip.x;
		center.y += clip.y;
		if (panelTrans.parent != null) center = panelTrans.parent.TransformPoint(center);

		Vector3 picking = center - mDrag.currentMomentum * (mDrag.momentumAmount * 0.1f);
		mDrag.currentMomentum = Vector3.zero;

		float min = float.MaxValue;
		Transform closest = null;
		Transform trans = transform;

		for (int i = 0, imax = trans.childCount; i < imax; ++i)
		{
			Transform t = trans.GetChild(i);
			if (!t.gameObject.activeSelf) continue;

			float sqrDist = Vector3.SqrMagnitude(t.position - picking);
			if (sqrDist < min)
			{
				min = sqrDist;
				closest = t;
			}
		}

		if (closest == null) return;

		Vector3 offset = panelTrans.InverseTransformPoint(closest.position) - panelTrans.InverseTransformPoint(center);
		if (mDrag.scale.x == 0f) offset.x = 0f;
		if (mDrag.scale.y == 0f) offset.y = 0f;
		if (mDrag.scale.z == 0f) offset.z = 0f;

		SpringPanel.Begin(mDrag.gameObject, panelTrans.localPosition - offset, 8f).onFinished = onFinished;
	}
}
