/*
 * Lets a UI panel be dragged by the pointer within Canvas/ContainersParent. On press it records
 * the panel's local position and the pointer's position in the parent's local space. While
 * dragging, it sets the panel to that start position plus the pointer's offset since the press; on
 * release it records again and stops reacting.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class DragCtrl : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
{
    private bool isTouch = false;
    private Vector2 orgLocalPointerPos;
    private Vector3 orgLocalContainerPos;

    private RectTransform rectTransform;
    private RectTransform parentTransform;

    // Use this for initialization
    private void OnEnable()
    {
        rectTransform = this.transform as RectTransform;
        // Found by path in OnEnable, so the object must exist whenever this component is enabled.
        parentTransform = GameObject.Find("Canvas/ContainersParent").transform as RectTransform;
    }

    public void OnPointerDown(PointerEventData data)
    {
        orgLocalContainerPos = rectTransform.localPosition;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(parentTransform, data.position, data.pressEventCamera, out orgLocalPointerPos);
        isTouch = true;
    }

    public void OnDrag(PointerEventData data)
    {
        Vector2 localPointerPosition;
        // Moves only after a press, and only when the screen point maps onto the parent's plane.
        if (isTouch && RectTransformUtility.ScreenPointToLocalPointInRectangle(parentTransform, data.position, data.pressEventCamera, out localPointerPosition))
        {
            // Example: a press at (100, 50) and a drag to (130, 40) move the panel by (30, -10)
            // from where it started.
            Vector3 offsetToOriginal = localPointerPosition - orgLocalPointerPos;
            rectTransform.localPosition = orgLocalContainerPos + offsetToOriginal;
        }
    }

    public void OnPointerUp(PointerEventData data)
    {
        orgLocalContainerPos = rectTransform.localPosition;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(parentTransform, data.position, data.pressEventCamera, out orgLocalPointerPos);
        isTouch = false;
    }
}
