/*
 * Hides its own object when the first touch ends anywhere outside UI tagged "PopContainer". A
 * touch that ends on the popup's own area leaves it open.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class PopContainerCtrl : MonoBehaviour
{

    private void Update()
    {
        if (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Ended && !isPointerOverShowContainer())
        {
            gameObject.SetActive(false); // 点击DrawBtn下弹出顶层按钮区域以后，如果按到其他DrawBtn子按钮或者节点容器，则隐藏PopContainer
        }
    }

    /// <summary>
    /// 判断手指(Inupt.GetTouch(0))是否滑动到了UI区域
    /// </summary>
    /// <returns></returns>
    private bool isPointerOverShowContainer()
    {
        PointerEventData eventData = new PointerEventData(EventSystem.current);
        eventData.position = Input.GetTouch(0).position;
        List<RaycastResult> result = new List<RaycastResult>();
        // Every UI element under the touch point is hit, not just the topmost one, so a
        // PopContainer-tagged element behind other UI still counts.
        EventSystem.current.RaycastAll(eventData, result);

        if (result.Count != 0)
        {
            for (int i = 0; i < result.Count; i++)
            {
                if (result[i].gameObject.tag == "PopContainer") return true;
            }
        }

        return false;
    }

}
