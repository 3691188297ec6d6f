/*
 * Base class for list rows that wrap an instantiated prefab. Each property runs its child lookup
 * again on every access.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace InterfaceClass
{
	public class ProductsItem
	{

		public GameObject gameObject;

		public ProductsItem (GameObject gameObject)
		{
			this.gameObject = gameObject;
			// btnClicked is virtual, so a click runs the subclass override. Fields it reads, such
			// as url, are set before any click can happen.
			btn.onClick.AddListener (btnClicked);
		}

		public Image image {
			get {
				return gameObject.transform.Find ("Image").GetComponent<Image>();
			}
		}

		public Button btn {
			get {
				return gameObject.GetComponent<Button> ();
			}
		}

		public Text titleLb {
			get {
				return gameObject.transform.Find ("TitleLb").GetComponent<Text> ();
			}
		}

		public Text contentLb {
			get {
				return gameObject.transform.Find ("ContentLb").GetComponent<Text> ();
			}
		}

		public virtual void btnClicked () {
		}
			
	}
}
