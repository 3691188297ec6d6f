/*
 * Represents one saved file in the open-file list. Its row shows the file name and the local
 * modification time decoded from the node's Date stamp. A click loads the file through
 * GameManager, and the delete button asks for confirmation before removing the file from
 * persistentDataPath.
 */
using UnityEngine;
using System;
using System.IO;
using System.Xml;
using UnityEngine.UI;
using UnityEngine.Events;

namespace InterfaceClass
{
	public class OpenFilesItem : ProductsItem
	{
		public string timeValue;
		public string sceneName;

		public Button deleteBtn;

		public OpenFilesItem (GameObject gameObject, XmlNode node) : base (gameObject) {
			// Title

			timeValue = node.Attributes ["Date"].Value;
			string timeStr = getTimeStr (timeValue);

			titleLb.text = node.Attributes ["FileName"].Value;
			contentLb.text = "修改日期：" + timeStr;

			deleteBtn = gameObject.transform.Find("DeleteBtn").GetComponent<Button> ();
			deleteBtn.onClick.AddListener (deleteBtnClicked);
		}

		/// <summary>
		/// Rebuilds the on-disk name from the stamp: timeValue "123" gives "/1.123.xml", which is
		/// then appended to persistentDataPath.
		/// </summary>
		public string fileName {
			get {
				return "/1." + timeValue + ".xml";
			}
		}


		public static string getTimeStr (string str) {
			long timeValueL = long.Parse (str);
			DateTime dt = DateTime.FromFileTime (timeValueL);
			// The fields are not zero-padded, so 9:05 shows as "9:5".
			string timeStr = dt.Year + "." + dt.Month + "." + dt.Day + " " + dt.Hour + ":" + dt.Minute;
			return timeStr;
		}

		public override void btnClicked() {
			GameManager.gameManager.loadFile (fileName);
		}

		public void deleteBtnClicked() {
			// create AlertWindow
			AlertWindow alert = new AlertWindow ();
			
			alert.setElement ("确定删除该文件吗？");

			alert.setLabelBigSize ();

			GameObject productsContainer = GameObject.Find ("ProductsContainer");
			productsContainer.SetActive (false);

			// The window defaults to isMultiPlatform, so this listener sits on Btn2 and only
			// restores the list; the deleting listener below sits on Btn1.
			alert.addListener1 (() => {
				productsContainer.SetActive (true);
			});
			alert.addListener2 (() => {
				productsContainer.SetActive (true);

				GameObject cover = GameObject.Find ("Canvas").transform.Find ("Cover").gameObject;
				cover.SetActive (true);

				string filePath = Application.persistentDataPath + fileName;
				if (File.Exists (filePath)) {
					File.Delete (filePath);
					GameObject.Destroy (this.gameObject);

					new AlertContainer("删除文件成功");
				}
			});
		}
	}
}
