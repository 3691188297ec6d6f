/*
 * When its toggle turns on, stores the ninth character of this object's name, parsed as an
 * integer, in FMContainerCtrl.stateIndex.
 */
using UnityEngine;
using UnityEngine.UI;

public class FMCheckboxCtrl : MonoBehaviour {

	// Use this for initialization
	void OnEnable () {
		Toggle self = GetComponent<Toggle>();
		self.onValueChanged.AddListener(toggleChanged);
	}

    void toggleChanged(bool value) {
        if (value) {
            char obtain = gameObject.name[8];
            FMContainerCtrl.stateIndex = int.Parse(obtain + string.Empty);
            
        }
    }
}
