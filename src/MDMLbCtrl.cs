/*
 * Makes a label draggable: while dragged it follows the mouse position, and its text turns blue on
 * press and black on release.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Database;
using InterfaceClass;

public class MDMLbCtrl : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler
{
    public Text label;

    public void OnDrag(PointerEventData data)
    {
        GetComponent<RectTransform>().pivot.Set(0, 0);
        transform.position = Input.mousePosition;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        label.color = Color.blue;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        label.color = Color.black;
    }
}
