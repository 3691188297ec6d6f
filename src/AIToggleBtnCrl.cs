/*
 * Handles a press on the AI mode button. It marks this button as the selected mode button and
 * saves the current response mode before switching to ObserveAI. It then hides its parent
 * container and applies the mode by this object's name 0.2 seconds later.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Sprites;
using UnityEngine.EventSystems;
using Vectrosity;
using Transition;

public class AIToggleBtnCrl : MonoBehaviour, IPointerDownHandler
{
	public void OnPointerDown(PointerEventData eventData) {
		// The previous button's colour is reset only when coming from another mode.
		if (GameManager.gameManager.responseMode != InterfaceClass.ResponseMode.ObserveAI) {
			//回復之前的Mode按鍵
			if (ToggleBtnCtrl.lastImage) ToggleBtnCtrl.lastImage.color = Color.white;
		}
		//換成新的Mode按鍵
		ToggleBtnCtrl.lastImage = GameObject.Find("Canvas/PopContainer/AIBtn").GetComponent<Image>();
		ToggleBtnCtrl.lastImage.color = Color.black;
		ContainerCtrl.lastResponseMode = GameManager.gameManager.responseMode;
		GameManager.gameManager.responseMode = InterfaceClass.ResponseMode.ObserveAI;
		Invoke("setMode", 0.2f);		
		transform.parent.gameObject.SetActive(false);
	}
	
	private void setMode() {
		GameManager.gameManager.setResponseMode(gameObject.name);
	}
}
