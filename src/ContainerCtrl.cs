/*
 * Tracks the open option container in the static lastContainer. Enabling one destroys the previous
 * container and switches the response mode to Observe. Its return button clears the
 * processed-element records, redraws the lines and restores the saved mode.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class ContainerCtrl : MonoBehaviour
{	
	public static InterfaceClass.ResponseMode lastResponseMode;
	public static GameObject lastContainer;
	Button returnBtn;
	
	private GameManager gameManager{
		get { return GameManager.gameManager; }
	}
	
	void OnEnable() {
		//每次啓用時就檢查是否有選單存在
		if (lastContainer) {
			// When one container replaces another, lastResponseMode keeps the mode saved by the
			// first one, so closing returns to the mode used before any container opened.
			Destroy(lastContainer);
		} else {
			//沒有其他選單存在時才儲存用戶之前的操作模式
			lastResponseMode = gameManager.responseMode;
		}
		//目前啓用的選單保存
		lastContainer = gameObject;
		gameManager.responseMode = InterfaceClass.ResponseMode.Observe;
		//檢查返回按键的事件
		returnBtn = transform.Find("ReturnBtn").GetComponent<Button>();
		returnBtn.onClick.AddListener(closeThisContainer);
	}
	
	/// <summary>
	/// 关闭当前容器。点击其返回按钮时，会呼叫本函式。
	/// </summary>
	public void closeThisContainer() {
		//清除已处理的元素记录，重新选取元素改变其颜色
		gameManager.processedVertices.Clear();
		gameManager.processedMembers.Clear();
		gameManager.freshAllLines();
		//将用户的操作模式恢复成之前的操作模式
		gameManager.responseMode = lastResponseMode;
		//记录本次容器为空
		lastContainer = null;
		Destroy(gameObject);
	}
}
