// Stands in for NGUI's UIPanel: the clip area of its widgets and their draw calls.
using System.Collections.Generic;
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	public UIDrawCall.Clipping clipping = UIDrawCall.Clipping.None;
	public Vector4 clipRange = Vector4.zero;
	public Vector2 clipSoftness = new Vector2(40f, 40f);

	Transform mTrans;
	BetterList<UIDrawCall> mDrawCalls = new BetterList<UIDrawCall>();

	public Transform cachedTransform { get { if (mTrans == null) mTrans = transform; return mTrans; } }

	/// <summary>
	/// One draw call per material among the active widgets this panel draws (those with no
	/// nearer panel above them).
	/// </summary>
	public BetterList<UIDrawCall> drawCalls
	{
		get
		{
			mDrawCalls.Clear();
			List<Material> seen = new List<Material>();

			foreach (UIWidget w in GetComponentsInChildren<UIWidget>())
			{
				Material mat = w.material;
				if (mat == null || seen.Contains(mat) || NGUITools.FindInParents<UIPanel>(w.gameObject) != this) continue;
				seen.Add(mat);
				UIDrawCall dc = new UIDrawCall();
				dc.material = mat;
				mDrawCalls.Add(dc);
			}
			return mDrawCalls;
		}
	}
}
