/*
 * Builds a settings popup from an XML text asset loaded through Resources. Each child of
 * GameScene/SettingsContainer becomes a Btn or Toggle prefab placed under
 * Canvas/MoreContainer/Content. Each one is wrapped in PopBtn or PopToggle, and the wrapper fills
 * its own visuals from the node's attributes. The base class defines no-op virtual setters and
 * listener hooks, so callers can treat every item alike; only the overloads a subclass overrides
 * have any effect.
 */
using UnityEngine;
using System.IO;
using System.Xml;
using UnityEngine.UI;

namespace InterfaceClass
{
     public static class PopContainerFactory
     {
         public static PopContainerItem[] createPopItems(string url) 
         {
             //创建Containner的Item
             Transform contentTrans = GameObject.Find("Canvas").transform.Find("MoreContainer/Content").transform;

             TextAsset textAsset = (TextAsset)Resources.Load(url, typeof(TextAsset));//提取XML文件到TextAsset
             XmlDocument xmlDoc = new XmlDocument();
             // A null resolver stops Load from fetching any external DTD or entity the text refers
             // to.
             xmlDoc.XmlResolver = null;
             xmlDoc.Load(new StringReader(textAsset.text));
             XmlNode xmlRoot = xmlDoc.SelectSingleNode("GameScene/SettingsContainer");
             XmlNodeList xmlNodeList = xmlRoot.ChildNodes;

             //显示唯一的三个按钮
             float containerSize = 300;
             // The panel's default layout fits three items. For any other count the height is 100
             // per item plus 50, and the background sprite is picked by item height. For example,
             // 5 items give 500, a size of 400×550 and the sprite suffix _500, while offsetMax of
             // −50 keeps the top 50 px outside the content area.
             if (xmlNodeList.Count!=3)
             {
                 containerSize = xmlNodeList.Count * 100;
                 contentTrans.parent.GetComponent<RectTransform>().sizeDelta = new Vector2(400, containerSize+50);
                 contentTrans.parent.GetComponent<Image>().sprite = StaticFunctions.getSpriteInResources("Pics/SettingsContainerBg/SettingsContainerBg_" + containerSize);
                 contentTrans.GetComponent<RectTransform>().offsetMax = new Vector2(0, -50);
                 contentTrans.GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);
             }

             int popItemLength = xmlNodeList.Count;
             PopContainerItem[] popItems = new PopContainerItem[popItemLength];
             for (int i = 0; i < popItemLength; i++)
             {
                 // The Type attribute picks both the prefab name and the wrapper class; "Btn" and
                 // "Toggle" are the two handled here.
                 string typeStr = xmlNodeList[i].Attributes["Type"].Value;//Component的XML类型
                 switch (typeStr)
                 {
                     case "Btn":
                         popItems[i] = new PopBtn(addNewItem(contentTrans, typeStr));
                         break;
                     case "Toggle":
                         popItems[i] = new PopToggle(addNewItem(contentTrans, typeStr));
                         break;
                 }
                  // 根据XML文件中的类型，添加物体，赋予prefab以及在Unity设置中建立好的对应关系
                 popItems[i].setElements(xmlNodeList[i]);
             }
             return popItems;
         }
         

         //添加新的item到content中
         public static GameObject addNewItem(Transform parent, string typeName) 
         {
             GameObject obj = GameObject.Instantiate((GameObject)Resources.Load("Prefabs/SettingsContainer/" + typeName));
             // Passing false keeps the prefab's local position, scale and anchors relative to the
             // new parent instead of preserving its world placement.
             obj.transform.SetParent(parent, false);
             return obj;

        }
     }
    //在按钮根类中封装事件
     public abstract class PopContainerItem
     {
         /// <summary>
         /// Root of the instantiated prefab; the subclasses find their children by name starting
         /// from here.
         /// </summary>
         public GameObject gameObject;

         public PopContainerItem(GameObject gameObject) 
         {
             this.gameObject = gameObject;
         }

         /// <summary>
         /// A plain auto-property; none of the classes shown here link it to any UI element.
         /// </summary>
         public virtual int selectedIndex { get; set;}
         //重载
         //1.用XML的Attribute列表对两个基本类型的UI元素进行初始化
         public virtual void setElements(XmlNode node) { }
         //2.移除所有事件
         public virtual void removeAllListeners() { }

         //设定值
         public virtual void setElement(bool value) { }
         public virtual void setElement(string value) { }
         public virtual void setElement(int value) { } 

         //添加各种监听事件，不同类型根据需要重载
         /// <summary>
         /// 结合按钮事件
         /// </summary>
         /// <param name="unityAction"></param>
         public virtual void addListener(UnityEngine.Events.UnityAction unityAction) { }

         /// <summary>
         /// 开关或者下拉事件的事件
         /// </summary>
         /// <param name="unityAction"></param>
         public virtual void addListener(UnityEngine.Events.UnityAction<bool> unityAction) { }
         /// <summary>
         /// Neither PopBtn nor PopToggle overrides the string or int overloads, so calling them on
         /// those items does nothing.
         /// </summary>
         public virtual void addListener(UnityEngine.Events.UnityAction<string> unityAction) { }
         public virtual void addListener(UnityEngine.Events.UnityAction<int> unityAction) { }


     }
     /// <summary>
     /// Wraps a Button prefab that has children named "Label" and "Image". Each property looks the
     /// child up again every time it is read.
     /// </summary>
     public class PopBtn : PopContainerItem
     {
         public PopBtn(GameObject obj) : base(obj) { }
         public Text label
         {
             get { return gameObject.transform.Find("Label").GetComponent<Text>(); }
         }
         public Image image
         {
             get { return gameObject.transform.Find("Image").GetComponent<Image>(); }
         }
         public Button button
         {
             get { return gameObject.GetComponent<Button>(); }
         }

         public override void addListener(UnityEngine.Events.UnityAction unityAction)
         {
             button.onClick.AddListener(unityAction);
         }

         public override void setElements(XmlNode node)
         {
             label.text = node.Attributes["Label"].Value;
             // The SpriteName attribute is a file name under Pics/UIPics/ inside Resources.
             image.sprite = StaticFunctions.getSpriteInResources("Pics/UIPics/" + node.Attributes["SpriteName"].Value);
         }
     }

     /// <summary>
     /// Wraps a Toggle prefab; only its bool listener, its bool setter and its listener removal are
     /// overridden.
     /// </summary>
     public class PopToggle : PopContainerItem
     {
         public PopToggle(GameObject obj) : base(obj) { }
         public Text label
         {
             get { return gameObject.transform.Find("Label").GetComponent<Text>(); }
         }
         public Toggle toggle
         {
             get { return gameObject.GetComponent<Toggle>(); }
         }
         
         public override void removeAllListeners()
         {
             // Unity's RemoveAllListeners removes only listeners added in code, not persistent
             // ones set up in the inspector.
             toggle.onValueChanged.RemoveAllListeners();
         }

         public override void addListener(UnityEngine.Events.UnityAction<bool> unityAction)
         {
             toggle.onValueChanged.AddListener(unityAction);
         }

         public override void setElements(XmlNode node)
         {
             label.text = node.Attributes["Label"].Value;

             // Only the exact text "False" switches the toggle off. A missing attribute or any
             // other value leaves the prefab's initial state.
             if (node.Attributes["IsOn"] != null && node.Attributes["IsOn"].Value == "False")
             {
                 toggle.isOn = false;
             }
         }

         public override void setElement(bool value)
         {
             // Setting isOn to a different value raises onValueChanged, so any listeners already
             // added will run.
             toggle.isOn = value;
         }
     }
 }
