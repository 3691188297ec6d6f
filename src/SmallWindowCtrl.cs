/*
 * Runs one shared two-button window, reached through the static smallWindowCtrl that Awake sets.
 * Showing and hiding act on the parent object: Start hides it, and setLabel shows it with text and
 * a state. Button 1 closes the window after 0.2 seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class SmallWindowCtrl : MonoBehaviour {

  public static SmallWindowCtrl smallWindowCtrl;

  public Text label;
  public Button btn1;
  public Button btn2;
  public SmallWindowState state;

	// Use this for initialization
  void Awake()
  {
    smallWindowCtrl = this;
  }

	void Start () {
    /* 开机时关闭窗口 */
    transform.parent.gameObject.SetActive(false);
	}

  /// <summary>
  /// Every activation wipes all listeners on both buttons, so other scripts must add theirs after
  /// the window is shown.
  /// </summary>
  void OnEnable()
  {
    //移除之前绑定的监听，避免重复绑定
    btn1.onClick.RemoveAllListeners();
    btn2.onClick.RemoveAllListeners();
    btn1.onClick.AddListener(btn1Clicked);
    btn2.onClick.AddListener(btn2Clicked);
  }

  void btn1Clicked()
  {
    // The close is called by name, so renaming setActiveFalse stops it.
    Invoke("setActiveFalse", 0.2f);
  }

  void btn2Clicked()
  {
    if (state == SmallWindowState.Alert)
    {
      /* 什么都不做 */
      return;
    }
  }

  /// <summary>
  /// 根据类型设置小窗口文本
  /// </summary>
  public void setLabel(SmallWindowState state, string text)
  {
    // Activating a hidden parent runs OnEnable, which resets the button listeners.
    transform.parent.gameObject.SetActive(true);
    label.text = text;
    this.state = state;
    // In Alert state btn2 is greyed out and its click does nothing.
    if (state == SmallWindowState.Alert)
    {
      //btn2文本变为灰色
      btn2.transform.GetComponent<Text>().color = new Color(0.71f, 0.7f, 0.68f, 1f);
    }
    else
    {
      btn2.transform.GetComponent<Text>().color = new Color(51.0f / 255.0f, 153.0f / 255.0f, 1.0f, 1.0f);
    }
  }

  /// <summary>
  /// 关闭小窗口
  /// </summary>
	public void setActiveFalse () {
    transform.parent.gameObject.SetActive(false);
	}
}
