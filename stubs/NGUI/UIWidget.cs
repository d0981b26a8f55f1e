// Stands in for NGUI's UIWidget: the base of every drawn element (colour, size in local units).
using UnityEngine;

public abstract class UIWidget : MonoBehaviour
{
	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected Material mMat;

	Transform mTrans;

	public Color color { get { return mColor; } set { mColor = value; } }

	public float alpha { get { return mColor.a; } set { mColor.a = value; } }

	public Transform cachedTransform { get { if (mTrans == null) mTrans = transform; return mTrans; } }

	/// <summary>
	/// Size of the drawn area in local units; the transform's scale turns it into pixels.
	/// </summary>
	public virtual Vector2 relativeSize { get { return Vector2.one; } }

	/// <summary>
	/// The material this widget is drawn with, or null when it has none.
	/// </summary>
	public virtual Material material { get { return mMat; } set { mMat = value; } }

	/// <summary>
	/// Where the widget's top-left corner lies from its pivot, in relativeSize units; every widget
	/// here has its pivot in the centre.
	/// </summary>
	public Vector2 pivotOffset { get { return new Vector2(-0.5f, 0.5f); } }

	/// <summary>
	/// Snaps position and scale to whole pixels.
	/// </summary>
	public virtual void MakePixelPerfect()
	{
		Transform t = cachedTransform;
		Vector3 pos = t.localPosition;
		t.localPosition = new Vector3(Mathf.Round(pos.x), Mathf.Round(pos.y), pos.z);
		Vector3 scale = t.localScale;
		t.localScale = new Vector3(Mathf.Max(1f, Mathf.Round(scale.x)), Mathf.Max(1f, Mathf.Round(scale.y)), 1f);
	}
}
