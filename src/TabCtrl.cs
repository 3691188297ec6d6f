/*
 * Colours a tab as selected or not. Selected: 80%-opaque black behind white text. Unselected:
 * 80%-opaque blue (RGB 51, 153, 255) behind black text.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class TabCtrl : MonoBehaviour {

  /// <summary>
  /// 设置背景颜色与字体颜色
  /// </summary>
  /// <param name="value">是否是选中的标签</param>
  public void setImageAndTextColor(bool value)
  {
    Image selfImage = GetComponent<Image>();
    Text selfText = GetComponentInChildren<Text>();
    if (value)
    {
      selfImage.color = new Color(0.0f, 0.0f, 0.0f, 0.8f);
      selfText.color = Color.white;
    }
    else
    {
      selfImage.color = new Color(51f / 255f, 153f / 255f, 1f, 0.8f);
      selfText.color = Color.black;
    }
  }
}
