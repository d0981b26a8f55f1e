// Stands in for NGUI's UIDraggablePanel as this game modified it (Init, isDragging, origin, and the
// virtual members that XSUIDraggablePanelInventory overrides): a clipped panel whose content scrolls.
using UnityEngine;

public class UIDraggablePanel : MonoBehaviour
{
	public delegate void OnDragFinished();

	public Vector3 scale = Vector3.one;
	public bool disableDragIfFits = false;
	public float momentumAmount = 35f;
	public UIScrollBar horizontalScrollBar;
	public UIScrollBar verticalScrollBar;
	public OnDragFinished onDragFinished;
	[System.NonSerialized] public Vector3 currentMomentum = Vector3.zero;
	/// <summary>
	/// Set while a touch drags the panel; no touch input reaches this stand-in.
	/// </summary>
	[System.NonSerialized] public bool isDragging = false;
	/// <summary>
	/// Position and clip area the panel had when Init ran.
	/// </summary>
	public Vector3 originLocalPosition;
	protected Vector4 originClipRange;

	protected Transform mTrans;
	protected UIPanel mPanel;
	protected bool mCalculatedBounds = false;
	protected Bounds mBounds;

	public UIPanel panel { get { if (mPanel == null) mPanel = GetComponent<UIPanel>(); return mPanel; } }

	/// <summary>
	/// Bounds of the content in the panel's local space, measured once until something changes.
	/// </summary>
	public virtual Bounds bounds
	{
		get
		{
			if (!mCalculatedBounds)
			{
				mCalculatedBounds = true;
				mBounds = NGUIMath.CalculateRelativeWidgetBounds(mTrans, mTrans);
			}
			return mBounds;
		}
	}

	/// <summary>
	/// False when disableDragIfFits is on and the content fits within the clip area.
	/// </summary>
	protected virtual bool shouldMove
	{
		get
		{
			if (!disableDragIfFits) return true;
			Bounds b = bounds;
			Vector4 clip = panel.clipRange;
			return (scale.x != 0f && b.size.x > clip.z) || (scale.y != 0f && b.size.y > clip.w);
		}
	}

	public virtual void Awake()
	{
		// A panel its owner set up (Init) before it woke keeps that origin.
		if (mTrans == null) Init();
	}

	public virtual void Start()
	{
		UpdateScrollbars(true);
	}

	/// <summary>
	/// Takes the panel's present position and clip area as its origin.
	/// </summary>
	public void Init()
	{
		mTrans = transform;
		mPanel = GetComponent<UIPanel>();
		originLocalPosition = mTrans.localPosition;
		if (mPanel != null) originClipRange = mPanel.clipRange;
	}

	/// <summary>
	/// Brings the content back within the clip area: at once, or by a spring. Content smaller than
	/// the area goes to its top-left. Returns whether anything had to move.
	/// </summary>
	public bool RestrictWithinBounds(bool instant)
	{
		if (panel == null) return false;

		Bounds b = bounds;
		Vector4 clip = mPanel.clipRange;
		Vector2 half = new Vector2(clip.z * 0.5f, clip.w * 0.5f);
		if (mPanel.clipping == UIDrawCall.Clipping.SoftClip) half -= mPanel.clipSoftness;

		Vector3 offset = new Vector3(
			Constrain(b.min.x, b.max.x, clip.x - half.x, clip.x + half.x, false),
			Constrain(b.min.y, b.max.y, clip.y - half.y, clip.y + half.y, true), 0f);
		if (scale.x == 0f) offset.x = 0f;
		if (scale.y == 0f) offset.y = 0f;
		if (offset.sqrMagnitude <= 0.0001f) return false;

		if (instant) MoveRelative(offset);
		else SpringPanel.Begin(gameObject, mTrans.localPosition + offset, 13f);
		return true;
	}

	static float Constrain(float min, float max, float areaMin, float areaMax, bool toMax)
	{
		if (max - min <= areaMax - areaMin) return toMax ? areaMax - max : areaMin - min;
		if (min > areaMin) return areaMin - min;
		if (max < areaMax) return areaMax - max;
		return 0f;
	}

	public void DisableSpring()
	{
		SpringPanel sp = GetComponent<SpringPanel>();
		if (sp != null) sp.enabled = false;
	}

	/// <summary>
	/// Sets the scroll bars from where the view stands in the content; they show only while the
	/// panel can move.
	/// </summary>
	public void UpdateScrollbars(bool recalculateBounds)
	{
		if (recalculateBounds) mCalculatedBounds = false;
		if (panel == null) return;

		Bounds b = bounds;
		Vector4 clip = mPanel.clipRange;
		bool move = shouldMove;

		if (horizontalScrollBar != null)
		{
			horizontalScrollBar.gameObject.SetActive(move);
			SetBar(horizontalScrollBar, b.min.x, b.max.x, clip.x - clip.z * 0.5f, clip.z);
		}
		if (verticalScrollBar != null)
		{
			verticalScrollBar.gameObject.SetActive(move);
			SetBar(verticalScrollBar, -b.max.y, -b.min.y, -clip.y - clip.w * 0.5f, clip.w);
		}
	}

	static void SetBar(UIScrollBar bar, float min, float max, float viewMin, float viewSize)
	{
		float size = max - min;
		bar.barSize = (size > viewSize) ? viewSize / size : 1f;
		bar.scrollValue = (size > viewSize) ? Mathf.Clamp01((viewMin - min) / (size - viewSize)) : 0f;
	}

	/// <summary>
	/// Moves the view to x, y of the content (0 to 1 each; y from the top).
	/// </summary>
	public virtual void SetDragAmount(float x, float y, bool updateScrollbars)
	{
		DisableSpring();

		Bounds b = bounds;
		Vector4 c = mPanel.clipRange;
		float targetX = Mathf.Lerp(b.min.x + c.z * 0.5f, b.max.x - c.z * 0.5f, x);
		float targetY = Mathf.Lerp(b.max.y - c.w * 0.5f, b.min.y + c.w * 0.5f, y);

		MoveRelative(new Vector3(scale.x != 0f ? c.x - targetX : 0f, scale.y != 0f ? c.y - targetY : 0f, 0f));
		if (updateScrollbars) UpdateScrollbars(false);
	}

	/// <summary>
	/// Shows the top-left of the content.
	/// </summary>
	public void ResetPosition()
	{
		mCalculatedBounds = false;
		SetDragAmount(0f, 0f, true);
	}

	/// <summary>
	/// Moves the content by relative and the clip area the other way.
	/// </summary>
	public virtual void MoveRelative(Vector3 relative)
	{
		mTrans.localPosition += relative;
		Vector4 cr = mPanel.clipRange;
		cr.x -= relative.x;
		cr.y -= relative.y;
		mPanel.clipRange = cr;
		UpdateScrollbars(false);
	}

	/// <summary>
	/// Puts the panel at pos with its clip area centred at clipRange.
	/// </summary>
	public virtual void MoveToPos(Vector3 pos, Vector2 clipRange)
	{
		mTrans.localPosition = pos;
		Vector4 cr = mPanel.clipRange;
		cr.x = clipRange.x;
		cr.y = clipRange.y;
		mPanel.clipRange = cr;
		UpdateScrollbars(false);
	}

	/// <summary>
	/// Hook for panels that reuse their rows while scrolling; a plain panel shows all of them.
	/// </summary>
	public virtual void UpdateList()
	{
	}

	/// <summary>
	/// Index of the grid cell at the start of the view, counted from the origin along the scroll
	/// axis; with adjustItemCenter a cell counts once half of it has gone by.
	/// </summary>
	public virtual int GetStartIndex(bool adjustItemCenter)
	{
		UIGrid grid = GetComponentInChildren<UIGrid>();
		if (grid == null) return 0;

		Vector3 offset = mTrans.localPosition - originLocalPosition;
		Vector3 gs = grid.transform.localScale;

		if (scale.x > 0f)
		{
			float cell = grid.cellWidth * gs.x;
			return Mathf.Max(0, (int)((-offset.x + (adjustItemCenter ? cell * 0.5f : 0f)) / cell));
		}
		if (scale.y > 0f)
		{
			float cell = grid.cellHeight * gs.y;
			return Mathf.Max(0, (int)((offset.y + (adjustItemCenter ? cell * 0.5f : 0f)) / cell));
		}
		return 0;
	}
}
