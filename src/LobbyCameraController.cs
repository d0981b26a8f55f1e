//-----------------------------------------
// ### UIScene Camera Controller ###
// Desc : Camera센트럴 오브젝트에 붙이자.
//-----------------------------------------
public class LobbyCameraController : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// Within this class only Free is ever assigned, from OnDrag.
    /// </summary>
    public enum EMode
    {
        Auto, Target, FindAutoTarget, Free
    }
    [UnityEngine.HideInInspector]
    public EMode cameraMode = EMode.Auto;

    UnityEngine.GameObject  targetObject;
    float                   offsetX = 0.0f;

    bool                    returnZeroPositionMode = false;

    LobbyCamera             LobbyCamera;

    UnityEngine.Camera      groundCamera;

    //-------------------------------------------------------------------------------------
    void Awake()
    {
        LobbyCamera  = GetComponent<LobbyCamera>();

        // Looked up by child name under this transform.
        groundCamera = transform.Search("Camera Ground").GetComponent<UnityEngine.Camera>();
    }

    //-------------------------------------------------------------------------------------
    void Update()
    {
        // Following a target takes priority over returning to zero; only x eases, by a per-frame
        // factor of deltaTime*2.
        if (targetObject != null)
        {
            UnityEngine.Vector3 temp = LobbyCamera.cachedTransform.transform.position;
            // The camera aims at the target's x plus the offset given to SetTargetObject.
            temp.x = UnityEngine.Mathf.Lerp(temp.x, targetObject.transform.position.x + offsetX, UnityEngine.Time.deltaTime * 2.0f);

            LobbyCamera.cachedTransform.transform.position = temp;
        }
        else if (returnZeroPositionMode == true)
        {
            UnityEngine.Vector3 temp = LobbyCamera.cachedTransform.transform.position;
            temp.x = UnityEngine.Mathf.Lerp(temp.x, 0.0f, UnityEngine.Time.deltaTime * 2.5f);
            LobbyCamera.cachedTransform.transform.position = temp;

            // The mode ends within 0.1 of zero, leaving that small residue in x rather than
            // snapping.
            if (UnityEngine.Mathf.Abs(temp.x) < 0.1f)
            {
                returnZeroPositionMode = false;
            }
        }
    }

    //-------------------------------------------------------------------------------------
    public void SetTargetObject(UnityEngine.GameObject go, float offsetX)
    {
        targetObject        = go;

        this.offsetX        = offsetX;
    }

    //-------------------------------------------------------------------------------------
    public void ReturnCameraToZero()
    {
        // Clearing the target is required, otherwise Update's follow branch would keep winning
        // over the return.
        SetTargetObject(null, 0.0f);
        returnZeroPositionMode = true;
    }

    //-------------------------------------------------------------------------------------
    public void SetPosition(UnityEngine.Vector3 pos)
    {
        // Jumps immediately and copies only x; an active target will pull the camera back on the
        // next frame.
        UnityEngine.Vector3 camPos = LobbyCamera.cachedTransform.position;
        camPos.x = pos.x;
        LobbyCamera.cachedTransform.position = camPos;
    }

    //-------------------------------------------------------------------------------------
    void OnDrag(UIForwardEvents.ForwardMessage msg)
    {
        // The forwarded action is the drag delta.
        UnityEngine.Vector2 delta = (UnityEngine.Vector2)msg.action;

        cameraMode = EMode.Free;

        // Horizontal drag is inverted before moving, and vertical drag is scaled by 0.01 into
        // zoom, so a 50-pixel vertical drag adds 0.5.
        LobbyCamera.Move(-delta.x);
        LobbyCamera.Zoom(delta.y * 0.01f);
    }

    //-------------------------------------------------------------------------------------
    public void PlayZoomInOut()
    {
        LobbyCamera.PlayZoomInOut();
    }
}
