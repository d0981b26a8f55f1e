/*
 * Turns the object toward the main camera, only on late updates where the camera has moved since
 * this object last turned.
 */
using UnityEngine;


[AddComponentMenu("Renvanix/Util/Billboard")]
public class Billboard : MonoBehaviour
{
    /// <summary>
    /// Shared by every billboard, so once any instance finds the camera, the others reuse it.
    /// </summary>
    private static Camera mainCamera;

    [HideInInspector]
    public Transform cachedTransform;

    private Vector3 mainCameraPos;

    private void Awake()
    {
        cachedTransform = base.transform;
    }

    // Use LateUpdate for camera movement (ensures camera's position is updated this frame)
    private void LateUpdate()
    {
        if (mainCamera == null)
        {
            mainCamera = Camera.main;
            if (mainCamera == null)
            {
                return;
            }
            // The instance that finds the camera only records its position and does not turn this
            // frame.
            mainCameraPos = mainCamera.transform.position;
            return;
        }
        if (mainCamera.transform.position != mainCameraPos)
        {
            cachedTransform.LookAt(mainCamera.transform);
            mainCameraPos = mainCamera.transform.position;
        }
    }
}
