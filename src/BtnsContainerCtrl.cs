/*
 * Closes a popup button container. Each time it is enabled, it destroys any option container still
 * open and restores the structure drawing. While it is active, a new touch that lands on no UI
 * element tagged BtnsContainer hides it.
 */
using UnityEngine;
using System.Collections.Generic;
using Vectrosity;
using Transition;
using UnityEngine.EventSystems;

public class BtnsContainerCtrl : MonoBehaviour
{	
	void OnEnable() {
		//每次啓用後，如果已有的選項容器，就刪除掉
		if (ContainerCtrl.lastContainer != null) {
			Destroy(ContainerCtrl.lastContainer);
			ContainerCtrl.lastContainer = null;
			//將原來的圖形回復
			GameManager.gameManager.processedMembers.Clear();
			GameManager.gameManager.processedVertices.Clear();
			GameManager.gameManager.freshAllLines();
			ToggleBtnCtrl.lastImage.color = Color.white;			
		}
	}
	
	void Update() {
		//如果觸及非容器按鈕,則容器消失
		if (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began && !isPointerOverShowContainer()) gameObject.SetActive(false);
	}
	
	private bool isPointerOverShowContainer() {
		//判断触碰目标是否為Bt类相关的功能按钮
		PointerEventData pointerEventData = new PointerEventData(EventSystem.current);
		pointerEventData.position = Input.GetTouch(0).position;
		List<RaycastResult> results = new List<RaycastResult>();
		EventSystem.current.RaycastAll(pointerEventData, results);
		if (results.Count != 0) {
			for (int i = 0; i < results.Count; i++) {
				if (results[i].gameObject.tag == "BtnsContainer")
				return true;
			}
		}
		return false;
	}
}
