/*
 * Fills an app-list row from an XML node's attributes: its title, its slash-separated intro lines
 * and an image from Pics/AppPics. A click logs a Umeng event and opens the node's AndroidUrl.
 */
using UnityEngine;
using System.Xml;
using Umeng;

namespace InterfaceClass
{
	public class MoreAppsItem : ProductsItem
	{
		public string url;

		public MoreAppsItem (GameObject gameObject, XmlNode node) : base (gameObject) {
			// Title

			titleLb.text = node.Attributes ["Title"].Value;

			// Introduction

			string[] contents = node.Attributes ["Introduction"].Value.Split ('/');
			int contentsLen = contents.Length;

			for (int i = 0; i < contentsLen; i++) {
				if (i != 0) {
					contentLb.text += "\n";
				}

				contentLb.text += contents [i];
			}

			// SpriteName

			image.sprite = StaticFunctions.getSpriteInResources ("Pics/AppPics/" + node.Attributes ["SpriteName"].Value);

			// Type

			string type = node.Attributes ["Type"].Value;

			// Only type "B" changes the layout, capping the title's best-fit size at 50; other
			// types keep the prefab setting.
			switch (type) {
			case "B":
				titleLb.resizeTextMaxSize = 50;
				break;
			}

			// url

			string androidUrl = node.Attributes ["AndroidUrl"].Value;

			url = androidUrl;
		}

		public override void btnClicked() {
			Umeng.Analytics.Event("MoreApps");
			Application.OpenURL (url);
		}
	}
}
