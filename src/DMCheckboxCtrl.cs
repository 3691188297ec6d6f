/*
 * When its Toggle turns on, sets DMContainerCtrl.stateIndex from the ninth character of the
 * object's name, so a name like Checkbox2 gives 2.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Vectrosity;
using Database;
using Transition;

public class DMCheckboxCtrl : MonoBehaviour
{
	void OnEnable() {
		Toggle tg = GetComponent<Toggle>();
		tg.onValueChanged.AddListener(toggleChanged);
	}
	
	private void toggleChanged(bool value) {
		if (value) {
			char ch = gameObject.name[8];
			DMContainerCtrl.stateIndex = int.Parse(ch + string.Empty);
		}
	}
}
