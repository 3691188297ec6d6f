/*
 * Shows the assigned button group when this element is pressed.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PopBtnCtrl : MonoBehaviour, IPointerDownHandler
{
    public GameObject btns;
    
    public void OnPointerDown(PointerEventData eventData)
    {
        btns.SetActive(true);
    }

}
