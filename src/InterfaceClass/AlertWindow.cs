/*
 * Builds a modal two-button dialog from the AlertWindow prefab under "Canvas" and activates the
 * Canvas child "Cover2" behind it. Both buttons get destroy as their first listener, so a click
 * runs destroy before any listener the caller adds; Unity removes the object itself at the end of
 * the frame. isMultiPlatform swaps which physical button the numbered setElement texts and
 * addListener calls address. Optional prefabs add one input field, a group of inputs or a group of
 * toggles inside the window.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace InterfaceClass {
	public class AlertWindow
	{
		public GameObject gameObject;
		public GameObject cover;

		public Text label;
		public Button btn1;
		public Button btn2;

		/// <summary>
		/// When true, addListener1 and the second text of the three-argument setElement go to Btn2,
		/// and the "2" forms go to Btn1.
		/// </summary>
		public bool isMultiPlatform;

		public AlertWindow (bool isMultiPlatform = true)
		{
			Transform canvasTrans = GameObject.Find ("Canvas").transform;
			gameObject = addNewWindow (canvasTrans);

			Transform trans = gameObject.transform;

			label = trans.Find ("Label").GetComponent<Text> ();
			btn1 = trans.Find ("Btn1").GetComponent<Button> ();
			btn2 = trans.Find ("Btn2").GetComponent<Button> ();

			cover = canvasTrans.Find ("Cover2").gameObject;
			cover.SetActive (true);

			btn1.onClick.AddListener (destroy);
			btn2.onClick.AddListener (destroy);

			this.isMultiPlatform = isMultiPlatform;
		}

		/// <summary>
		/// This overload leaves isMultiPlatform at its default of false, fills in the default
		/// captions and turns on best fit for the message.
		/// </summary>
		public AlertWindow (string str)
		{
			Transform canvasTrans = GameObject.Find ("Canvas").transform;
			gameObject = addNewWindow (canvasTrans);

			Transform trans = gameObject.transform;

			label = trans.Find ("Label").GetComponent<Text> ();
			btn1 = trans.Find ("Btn1").GetComponent<Button> ();
			btn2 = trans.Find ("Btn2").GetComponent<Button> ();

			cover = canvasTrans.Find ("Cover2").gameObject;
			cover.SetActive (true);

			btn1.onClick.AddListener (destroy);
			btn2.onClick.AddListener (destroy);

			setElement(str);
			setLabelBigSize ();
		}

		/// <summary>
		/// Reads the Text component on the button object itself, not on a child, and looks it up
		/// again on every access.
		/// </summary>
		public Text label1 {
			get {
				return btn1.transform.GetComponent<Text> ();
			}
		}

		public Text label2 {
			get {
				return btn2.transform.GetComponent<Text> ();
			}
		}

		public void setElement (string str) {
			label.text = str;
			label1.text = "确定";
			label2.text = "取消";
		}

		/// <summary>
		/// str1 always goes on Btn2 here, whatever isMultiPlatform is.
		/// </summary>
		public void setElement (string str, string str1) {
			label.text = str;
			label2.text = str1;
			label1.text = "确定";
		}

		/// <summary>
		/// Example with isMultiPlatform true: setElement(m, a, b) puts b on Btn1 and a on Btn2,
		/// which matches addListener1 binding to Btn2.
		/// </summary>
		public void setElement (string str, string str1, string str2) {
			label.text = str;
			if (isMultiPlatform) {
				label1.text = str2;
				label2.text = str1;
			} else {
				label1.text = str1;
				label2.text = str2;
			}
		}
			
		public void setElementAndAddInput (string str, string inputTypeStr, string unitLbStr = null) {
			var inputField = addNewInputForWindow (gameObject.transform);

			InputField inputF = inputField.GetComponent<InputField> ();
			StaticFunctions.setInputType (inputF, inputTypeStr);

			// The unit "Label" inside the input prefab keeps its prefab state unless unitLbStr is
			// non-null.
			if (unitLbStr != null) {
				Text lb = inputField.transform.Find ("Label").GetComponent<Text>();
				lb.gameObject.SetActive (true);
				lb.text = unitLbStr;
			}

			label.text = str;
			label1.text = "确定";
			label2.text = "取消";
		}

		public void setElementAndAddInputs (string str) {
			addNewInputsForWindow (gameObject.transform);

			label.text = str;
			label1.text = "确定";
			label2.text = "取消";
		}

		public void setElementAndAddToggles (string str) {
			addNewTogglesForWindow (gameObject.transform);

			label.text = str;
			label1.text = "确定";
			label2.text = "取消";
		}

		public void setLabelBigSize() {
			label.resizeTextForBestFit = true;
		}


		public void addListener1 (UnityAction unityAction) {
			if (isMultiPlatform) {
				btn2.onClick.AddListener (unityAction);
			} else {
				btn1.onClick.AddListener (unityAction);
			}
		}

		public void addListener2 (UnityAction unityAction) {
			if (isMultiPlatform) {
				btn1.onClick.AddListener (unityAction);
			} else {
				btn2.onClick.AddListener (unityAction);
			}
		}

		/// <summary>
		/// This also removes the destroy listeners added in the constructor, so after this call a
		/// click no longer closes the window.
		/// </summary>
		public void removeListeners() {
			btn1.onClick.RemoveAllListeners ();
			btn2.onClick.RemoveAllListeners ();
		}

		public void destroy () {
			GameObject.Destroy (gameObject);
			cover.SetActive (false);
		}

		/// <summary>
		/// Removes the window but leaves Cover2 active.
		/// </summary>
		public void destroy2 () {
			GameObject.Destroy (gameObject);
		}
			
		/// <summary>
		/// Each addNew helper loads a prefab from Resources, instantiates it and parents it with
		/// worldPositionStays false, so it keeps its prefab-local layout under the new parent.
		/// </summary>
		public static GameObject addNewWindow(Transform parent) { 
			var itemPrefab = Resources.Load ("Prefabs/AlertWindow/AlertWindow");

			var go = GameObject.Instantiate (itemPrefab) as GameObject;

			go.transform.SetParent (parent, false);

			return go;
		}

		public static GameObject addNewInputForWindow(Transform parent) { 
			var itemPrefab = Resources.Load ("Prefabs/AlertWindow/AlertWindowInput");

			var go = GameObject.Instantiate (itemPrefab) as GameObject;

			go.transform.SetParent (parent, false);

			return go;
		}

		public static GameObject addNewInputsForWindow(Transform parent) { 
			var itemPrefab = Resources.Load ("Prefabs/AlertWindow/AlertWindowInputs");

			var go = GameObject.Instantiate (itemPrefab) as GameObject;

			go.transform.SetParent (parent, false);

			return go;
		}

		public static GameObject addNewTogglesForWindow(Transform parent) { 
			var itemPrefab = Resources.Load ("Prefabs/AlertWindow/AlertWindowToggles");

			var go = GameObject.Instantiate (itemPrefab) as GameObject;

			go.transform.SetParent (parent, false);

			return go;
		}
			
	}
}
