/*
 * Fills scrolling lists with item rows. The app and help branches read the MainSceneConfig XML
 * resource and create one row per child node of their section. The remaining branch reads every
 * file in persistentDataPath, newest first, loads each one as XML and, for OpenFilesItem, builds a
 * row from its SaveFile root. Each row's wrapper class wires its own button in its constructor, so
 * the created wrapper objects do not need to be kept.
 */
using UnityEngine;
using System.IO;
using System.Xml;
using System.Linq;
using Umeng;

namespace InterfaceClass
{
	public static class ProductsItemFactory
	{
		public enum ProductsItemType {
			MoreAppsItem,
			OpenFilesItemInMainScene,
			SaveFilesItem,
			OpenFilesItem,
			HelpInstructionsItem
		}

		public static void createProductsItems(ProductsItemType itemType) {
			if (itemType == ProductsItemType.MoreAppsItem) {
				Transform parent = GameObject.Find("Canvas").transform
					.Find("MoreAppsContainer/ScrollRect/Content")
						.transform;
				
				TextAsset asset = (TextAsset)Resources.Load ("Xmls/MainSceneConfig", typeof(TextAsset));
				XmlDocument doc = new XmlDocument();
				// A null resolver stops XmlDocument from fetching external DTDs or entities while
				// parsing.
				doc.XmlResolver = null;
				doc.Load(new StringReader(asset.text));

				var items = doc.SelectSingleNode("GameScene/MoreProductsItems").ChildNodes;
				int itemsLen = items.Count;

				for (int i = 0; i < itemsLen; i++) {
					GameObject go = addNewAppItem(parent);
					new MoreAppsItem(go, items[i]);
				}
			}

			else if (itemType == ProductsItemType.HelpInstructionsItem) {
				Transform parent = GameObject.Find("Canvas").transform
					.Find("HelpInstructionsContainer/ScrollRect/Content")
					.transform;

				TextAsset asset = (TextAsset)Resources.Load ("Xmls/MainSceneConfig", typeof(TextAsset));
				XmlDocument doc = new XmlDocument();
				doc.XmlResolver = null;
				doc.Load(new StringReader(asset.text));

				var items = doc.SelectSingleNode("GameScene/HelpInstructionsItems").ChildNodes;
				int itemsLen = items.Count;

				for (int i = 0; i < itemsLen; i++) {
					GameObject go = addNewHelpInstructionItem(parent);
					new HelpInstructionsItem(go, items[i]);
				}

				// The grandparent of Content is HelpInstructionsContainer, which is shown once it
				// is filled.
				parent.parent.parent.gameObject.SetActive(true);
			}

			else {
				Transform canvasTrans = GameObject.Find ("Canvas").transform;

				Transform parent = canvasTrans
					.Find("ProductsContainer/ScrollRect/Content")
					.transform;


				// This is null when the directory does not exist; the loop below treats null as
				// zero files.
				string[] strs = getFileNamesInPersistentPath ();

				// One document is reused, and each Load replaces the previous file's contents.
				XmlDocument doc = new XmlDocument();
				doc.XmlResolver = null;

				for (int i = 0, len = (strs == null ? 0 : strs.Length); i < len; i++) {
					doc.Load (strs [i]);
					XmlNode node = doc.SelectSingleNode ("SaveFile");

					if (itemType == ProductsItemType.OpenFilesItem) {
						GameObject go = addNewOpenFileItem (parent);
						new OpenFilesItem (go, node);
					}
				}

				parent.parent.parent.gameObject.SetActive (true);
			}
		}

		static GameObject addNewAppItem(Transform parent) { 
			var itemPrefab = Resources.Load ("Prefabs/ProductsContainer/AppItem");

			var go = GameObject.Instantiate (itemPrefab) as GameObject;

			go.transform.SetParent (parent, false);

			return go;
		}

		static GameObject addNewOpenFileItem(Transform parent) { 
			var itemPrefab = Resources.Load ("Prefabs/ProductsContainer/OpenFileItem");

			var go = GameObject.Instantiate (itemPrefab) as GameObject;

			go.transform.SetParent (parent, false);

			return go;
		}

		static GameObject addNewHelpInstructionItem(Transform parent) { 
			var itemPrefab = Resources.Load ("Prefabs/ProductsContainer/HelpInstructionItem");

			var go = GameObject.Instantiate (itemPrefab) as GameObject;

			go.transform.SetParent (parent, false);

			return go;
		}

		public static string[] getFileNamesInPersistentPath() {
			string filePath = Application.persistentDataPath;
			if (!Directory.Exists (filePath)) {
				return null;
			} else {
				string[] allFiles = Directory.GetFiles (filePath);
				return ProductsItemFactory.OrderByDescending (allFiles);
			}
		}

		// 降序排序
		public static string[] OrderByDescending(string[] files) {
			// The sort key is the second dot-separated part of each file name. Every file must
			// look like "1.<number>.xml", or long.Parse throws.
			int len = files.Length;

			long[] intArr = new long[len];
			string[] res = new string[len];

			for (int i = 0; i < len; i++) {
				intArr [i] = long.Parse( Path.GetFileName (files [i]).Split ('.')[1] );
			}
			
			long[] ordered = intArr.OrderByDescending(x => x).ToArray();

			// Sorted keys are mapped back to file paths by position: keys [5, 9, 7] sort to [9, 7,
			// 5] and pick files 1, 2 and 0.
			for (int j = 0; j < len; j++) {
				int index = getIndex (ordered[j], intArr);
				res [j] = files [index];
			}

			return res;
		}

		/// <summary>
		/// Searches linearly for the first position holding number. It returns 0 if number is
		/// absent, the same result as a match at index 0.
		/// </summary>
		public static int getIndex (long number, long[] numbers) {
			int len = numbers.Length;

			for (int i = 0; i < len; i++) {
				if (number == numbers [i]) {
					return i;
				}
			}

			return 0;
		}
	}
}
