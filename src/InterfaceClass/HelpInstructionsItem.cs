/*
 * Fills a help-list row from one XML node's Title, Introduction, SpriteName and Url attributes. A
 * click logs a Umeng event and opens that URL.
 */
using UnityEngine;
using System.Xml;
using Umeng;

namespace InterfaceClass
{
	public class HelpInstructionsItem : ProductsItem
	{
		public string url;

		public HelpInstructionsItem (GameObject gameObject, XmlNode node) : base (gameObject) {
			// Title

			titleLb.text = node.Attributes ["Title"].Value;

			// Introduction

			string[] contents = node.Attributes ["Introduction"].Value.Split ('/');
			// Each '/' in Introduction becomes a line break, so "a/b" shows as the two lines "a"
			// and "b".
			int contentsLen = contents.Length;

			for (int i = 0; i < contentsLen; i++) {
				if (i != 0) {
					contentLb.text += "\n";
				}

				contentLb.text += contents [i];
			}

			// SpriteName

			image.sprite = StaticFunctions.getSpriteInResources ("Pics/HelpInstructionsPics/" + node.Attributes ["SpriteName"].Value);

			// url

			string urlVlue = node.Attributes ["Url"].Value;

			url = urlVlue;
		}

		public override void btnClicked() {
			Umeng.Analytics.Event("HelpInstruction");
			Application.OpenURL (url);
		}
	}
}
