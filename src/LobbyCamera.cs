//-----------------------------------------
// ### UIScene1 Camera Controller ###
// Desc : Camera센트럴 오브젝트에 붙이자.
//-----------------------------------------
public class LobbyCamera : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// Cached so Move and the controller avoid repeated transform lookups.
    /// </summary>
    [UnityEngine.HideInInspector]
    public UnityEngine.Transform    cachedTransform;

    /// <summary>
    /// All three cameras receive the same zoom value together.
    /// </summary>
    public PerspectiveCamera        backCamera;
    public PerspectiveCamera        frontCamera;
    public OrthographicCamera       groundCamera;

    //.. Var.
    public float moveSpeed = 0.1f;

    public float limitPosX = 11.0f;
    public float zoomSpeed = 2.0f;

    public float cameraSizeMin = 2.0f;
    public float cameraSizeMax = 3.0f;

    float zoomValue;    // 0 ~ 1

    float zoomStayTimer;
    /// <summary>
    /// Drives a one-shot zoom in, a short hold, then a zoom out, stepped by Update.
    /// </summary>
    enum State
    {
        Normal, ZoomIn, ZoomStay, ZoomOut
    }
    State state;

    //-------------------------------------------------------------------------------------
    void Awake()
    {
        cachedTransform = transform;
    }
    //-------------------------------------------------------------------------------------
    void Update()
    {
        switch (state)
        {
        case State.ZoomIn:
            // Lerping toward -0.1 instead of 0 lets the value actually cross 0 in finite time,
            // since an exponential approach to 0 would never reach it.
            zoomValue = UnityEngine.Mathf.Lerp(zoomValue, -0.1f, UnityEngine.Time.deltaTime * zoomSpeed);
            if (zoomValue < 0.0f)
            {
                zoomValue = 0.0f;
                zoomStayTimer = 0.0f;
                state = State.ZoomStay;
            }
            SetZoomValue(zoomValue);
            break;
        case State.ZoomStay:
            zoomStayTimer += UnityEngine.Time.deltaTime;
            // The hold lasts about half a second before zooming back out.
            if (zoomStayTimer > 0.5f)
            {
                state = State.ZoomOut;
            }
            break;
        case State.ZoomOut:
            // The same overshoot trick applies: the target is 1.1 so the value passes 1.0 and the
            // sequence ends.
            zoomValue = UnityEngine.Mathf.Lerp(zoomValue, 1.1f, UnityEngine.Time.deltaTime * zoomSpeed);
            if (zoomValue > 1.0f)
            {
                zoomValue = 1.0f;
                state = State.Normal;
            }
            SetZoomValue(zoomValue);
            break;
        default:
            break;
        }
    }

    //-------------------------------------------------------------------------------------
    public void PlayZoomInOut()
    {
        // A request made while a sequence runs is ignored.
        if (state == State.Normal)
            state = State.ZoomIn;
    }

    //-------------------------------------------------------------------------------------
    void SetZoomValue(float value)
    {
        backCamera.Zoom(zoomValue);
        frontCamera.Zoom(zoomValue);
        groundCamera.Zoom(zoomValue);
    }
    //-------------------------------------------------------------------------------------
    /// <summary>
    /// 0 ~ 1
    /// </summary>
    //-------------------------------------------------------------------------------------
    public void Zoom(float delta)
    {
        // Adds the delta and clamps to 0..1; 0.95 plus 0.1 becomes 1.0.
        zoomValue += delta;

        if (zoomValue < 0.0f)
            zoomValue = 0.0f;

        if (zoomValue > 1.0f)
            zoomValue = 1.0f;

        SetZoomValue(zoomValue);
    }

    //-------------------------------------------------------------------------------------
    public void Move(float value)
    {
        UnityEngine.Vector3 pos = cachedTransform.position;
        // Shifts x by value times moveSpeed, clamped to ±limitPosX; value 20 with speed 0.1 moves
        // 2 units.
        pos.x = UnityEngine.Mathf.Clamp(pos.x + value * moveSpeed, -limitPosX, limitPosX);
        cachedTransform.position = pos;
        return;
    }
}
