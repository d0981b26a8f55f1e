/*
 * Snaps a scrolling panel so that one active child of this object sits at the panel's clip center,
 * and can report the move with a message. Recenter finds the draggable panel among the parents on
 * first use and points the drag-finished callbacks of the panel and its scroll bars back at
 * OnDragFinished. It then picks the child nearest the momentum-adjusted center and starts a spring
 * toward it. With isCenterNext set, a horizontal swipe steps to the neighbouring active child
 * instead. After a drag ends, Send dispatches functionName when the last Recenter chose a child.
 */
using UnityEngine;

[AddComponentMenu("Renvanix/UI/XS Center On Child")]
public class XSUICenterOnChild : MonoBehaviour
{
    /// <summary>
    /// 스프링이 완료될때 보낼 이벤트
    /// </summary>
    public SpringPanel.OnFinished onFinished;

    /// <summary>
    /// 이동할때 무조건 옆으로 이동 (구글 달력 같은 형태)
    /// </summary>
    public bool isCenterNext;

    /// <summary>
    /// 이동할때 사운드 출력
    /// </summary>
    public AudioClip movingSound;

    /// <summary>
    /// Receiver of the message Send dispatches; when left null, Send fills it with this object at
    /// send time.
    /// </summary>
    public GameObject target;
    public string functionName;
    /// <summary>
    /// Added to the panel's local position before the clip center is applied, which shifts the
    /// point that children are measured against.
    /// </summary>
    public Vector3 offset = Vector3.zero;
    /// <summary>
    /// When true, Send messages every active Transform under target, passing this object; otherwise
    /// only target gets the message, with the panel index.
    /// </summary>
    public bool includeChildren = false;
    public bool doNotAutoRegister = false;

    public float strength = 8f;
    UIDraggablePanel mDrag;
    GameObject mCenteredObject;
    Vector3 mLastPos;
    /// <summary>
    /// Set by Recenter only when it chose a child and started a spring; OnDragFinished reads it to
    /// decide whether to call Send.
    /// </summary>
    bool isMoved;

    public GameObject centeredObject { get { return mCenteredObject; } }

    void OnEnable()
    {
        Recenter();
    }

    void OnDragFinished()
    {
        // isMoved keeps the value from the last Recenter call, so the Send check runs even when
        // this Recenter call is skipped.
        if (enabled) Recenter();
        if (isMoved)
            Send();
    }

    public void Recenter()
    {
        // The first call searches the parents for the panel. If none is found, the component
        // disables itself so that later calls stop searching.
        if (mDrag == null)
        {
            mDrag = NGUITools.FindInParents<UIDraggablePanel>(gameObject);

            if (mDrag == null)
            {
                Debug.LogWarning(GetType() + " requires " + typeof(UIDraggablePanel) + " on a parent object in order to work", this);
                enabled = false;
                return;
            }
            else
            {
                // These are plain assignments, so they replace whatever callback the panel or
                // scroll bar already held.
                mDrag.onDragFinished = OnDragFinished;

                if (mDrag.horizontalScrollBar != null)
                    mDrag.horizontalScrollBar.onDragFinished = OnDragFinished;

                if (mDrag.verticalScrollBar != null)
                    mDrag.verticalScrollBar.onDragFinished = OnDragFinished;
            }
        }

        if (mDrag.panel == null)
            return;

        // Calculate the panel's center in world coordinates
        Vector4 clip = mDrag.panel.clipRange;
        // clip.x and clip.y are the clip center inside the panel, so adding them to the panel's
        // local position gives the center in the parent's space; TransformPoint then makes it
        // world space.
        Transform panelTrans = mDrag.panel.cachedTransform;
        Vector3 panelCenter = panelTrans.localPosition + offset;
        panelCenter.x += clip.x;
        panelCenter.y += clip.y;
        panelCenter = panelTrans.parent.TransformPoint(panelCenter);

        // Offset this value by the momentum
        Vector3 pickingPoint = panelCenter - mDrag.currentMomentum * (mDrag.momentumAmount * 0.1f);
        // The picking point is biased by the drag's momentum: momentum (-20,0,0) with
        // momentumAmount 35 moves it +70 in x. The momentum is cleared so the panel stops coasting
        // once the spring takes over.
        mDrag.currentMomentum = Vector3.zero;

        // Calculate the dragged object's position
        float min = float.MaxValue;
        Transform closest = null;
        Transform trans = transform;

        int closestIndex = -1;

        // Inactive children are skipped; squared distance is enough for comparing, and the strict
        // < keeps the earlier child on ties.
        for (int i = 0, imax = trans.childCount; i < imax; ++i)
        {
            Transform t = trans.GetChild(i);
            if (!t.gameObject.activeSelf) continue;
            float sqrDist = Vector3.SqrMagnitude(t.position - pickingPoint);

            if (sqrDist < min)
            {
                min = sqrDist;
                closest = t;
                closestIndex = i;
            }
        }

        isMoved = false;
        // A swipe right (totalDelta.x > 5) picks the nearest active child before the closest one,
        // and a swipe left (< -5) picks the next active child after it. When no such neighbour
        // exists, the closest child stays.
        if (isCenterNext && UICamera.currentTouch != null)
        {
            if (UICamera.currentTouch.totalDelta.x > 5f)
            {
                for (int i = closestIndex - 1; i >= 0; --i)
                    if (trans.GetChild(i).gameObject.activeSelf) { closest = trans.GetChild(i); break; }
            }
            else if (UICamera.currentTouch.totalDelta.x < -5f)
            {
                for (int i = closestIndex + 1; i < trans.childCount; ++i)
                    if (trans.GetChild(i).gameObject.activeSelf) { closest = trans.GetChild(i); break; }
            }
            else
            {
                // A drag within 5 units either way leaves no target, so nothing springs and
                // isMoved stays false.
                closest = null;
            }
        }

        if (closest != null)
        {
            isMoved = true;
            mCenteredObject = closest.gameObject;

            // Figure out the difference between the chosen child and the panel's center in local coordinates
            Vector3 cp = panelTrans.InverseTransformPoint(closest.position);
            Vector3 cc = panelTrans.InverseTransformPoint(panelCenter);
            // The child's offset from the center in panel space; springing the panel to its local
            // position minus this offset brings the child onto the center.
            Vector3 localOffset = cp - cc;

            // Offset shouldn't occur if blocked
            if (mDrag.scale.x == 0f) localOffset.x = 0f;
            if (mDrag.scale.y == 0f) localOffset.y = 0f;
            // Axes with a zero drag scale are locked, so no movement is applied on them.
            if (mDrag.scale.z == 0f) localOffset.z = 0f;

            // Spring the panel to this calculated position
            SpringPanel.Begin(mDrag.gameObject,
                panelTrans.localPosition - localOffset, strength).onFinished = onFinished;
        }
        else
        {
            // With no chosen child, centeredObject reads null until a later Recenter picks one.
            mCenteredObject = null;
        }
    }

    void Send()
    {
        if (string.IsNullOrEmpty(functionName)) return;
        // The fallback is stored in target, so later sends keep using this object.
        if (target == null) target = gameObject;

        if (includeChildren)
        {
            // GetComponentsInChildren includes target's own Transform and skips inactive objects,
            // so target also receives the message.
            Transform[] transforms = target.GetComponentsInChildren<Transform>();

            for (int i = 0, imax = transforms.Length; i < imax; ++i)
            {
                Transform t = transforms[i];
                t.gameObject.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
            }
        }
        else
        {
            // This path passes the value UIManagerHelper.GetDragPanelIndex returns for the panel's
            // object, not a GameObject.
            target.SendMessage(functionName, UIManagerHelper.GetDragPanelIndex(mDrag.gameObject), SendMessageOptions.DontRequireReceiver);
        }
    }
}
