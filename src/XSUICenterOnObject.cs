/*
 * When OnCenter is called, it springs the draggable panel, at strength 8, to the negated position
 * of this object in panel space.
 */
using UnityEngine;

[AddComponentMenu("Renvanix/XSUICenterOnObject")]
public class XSUICenterOnObject : MonoBehaviour
{
    public UIDraggablePanel dragPanel;

    public void OnCenter()
    {
        //가운데가 되는 아이템의 월드좌표를 패널의 로컬좌표로 변환
        Vector3 localPosition = dragPanel.transform.worldToLocalMatrix.MultiplyPoint3x4(transform.position);
        SpringPanel.Begin(dragPanel.gameObject, -localPosition,8f);
    }
}
