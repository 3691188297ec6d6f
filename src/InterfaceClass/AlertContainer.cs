/*
 * Shows a short-lived toast on the scene's "Canvas". The constructor instantiates the
 * AlertContainer prefab, gets its "Label" text and starts a fade that destroys the instance when
 * it ends. Normal messages use white text and alerts use red; apart from the colour, the two paths
 * behave the same.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace InterfaceClass
{
	public class AlertContainer
	{
		public GameObject gameObject;
		public DOTweenAnimation animation;
		public Text label;

		public AlertContainer (string contentStr, bool isAlert = false)
		{
			Transform canvasTrans = GameObject.Find ("Canvas").transform;
			gameObject = addNewContainer (canvasTrans);

			Transform trans = gameObject.transform;

			label = trans.Find ("Label").GetComponent<Text> ();
			animation = trans.GetComponent<DOTweenAnimation> ();

			if (isAlert) {
				alertText (contentStr);
			}

			else {
				fadeText (contentStr);
			}
		}

		public void fadeText (string text) {
			label.color = Color.white;
			gameObject.SetActive (true);
			label.text = text;

			// The hold before fading and the fade length share this value, so a short message
			// lasts about 1.6 s and one over 15 characters about 3 s.
			float delay = 0.8f;

			if (text.Length > 15) {
				delay = 1.5f;
			}

			//define the duration of the tween
			gameObject.GetComponent<Image> ().DOFade (0, delay)
				.SetDelay(delay)
				.SetEase(Ease.OutCirc)
				.OnComplete (Destroy);

			// The label fades with the same timing as the image. Only the image tween above
			// destroys the object, so the two fades end together.
			label.DOFade (0, delay)
				.SetDelay(delay)
				.SetEase(Ease.OutCirc);
		}

		void onFinished() {
			gameObject.SetActive (false);
			gameObject.GetComponent<Image> ().color = Color.white;
		}

		void Destroy() {
			GameObject.Destroy (gameObject);
		}
			
		public void alertText (string text) {
			label.color = Color.red;
			gameObject.SetActive (true);
			label.text = text;

			float delay = 0.8f;

			if (text.Length > 15) {
				delay = 1.5f;
			}

			//define the duration of the tween
			gameObject.GetComponent<Image> ().DOFade (0, delay)
				.SetDelay(delay)
				.SetEase(Ease.OutCirc)
				.OnComplete (Destroy);

			label.DOFade (0, delay)
				.SetDelay(delay)
				.SetEase(Ease.OutCirc);
		}

		static GameObject addNewContainer(Transform parent) { 
			var itemPrefab = Resources.Load ("Prefabs/Others/AlertContainer");

			var go = GameObject.Instantiate (itemPrefab) as GameObject;

			go.transform.SetParent (parent, false);

			return go;
		}
	}
}
