/*
 * Clicking the object this sits on records an analytics event and creates a copy of
 * settingsContainer under GameManager's containersParent, keeping the copy's local transform.
 */
using UnityEngine;
using UnityEngine.EventSystems;


public class SettingsBtnCtrl : MonoBehaviour, IPointerClickHandler {
    public GameObject settingsContainer;

    public void OnPointerClick(PointerEventData eventData) {
        addSettingsContainer();
    }

    /// <summary>
    /// 给当前的挂载的模块添加一个设置窗口
    /// </summary>
    private void addSettingsContainer() {
        Umeng.Analytics.Event("Settings");
		GameObject go = Object.Instantiate<GameObject>(settingsContainer);
		go.transform.SetParent(GameManager.gameManager.containersParent, false);
    }
}
