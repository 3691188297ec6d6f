/*
 * Handles a press on an option button inside one of the four pop-up groups. The parent group's
 * name picks a main button under Canvas/PopContainer, which takes this option's sprite and a black
 * highlight. The static lastImage remembers the highlighted main button so it can be reset to
 * white later. Most presses save the current response mode, switch to Observe, and after 0.2 s
 * pass this button's name to setResponseMode. Pressing the option already shown only removes the
 * highlight. The group always closes afterwards.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// 此脚本绑定选择类型的小按键，该脚本实现点击小按键修改 ContainerCtrl 父节点的图像
/// </summary>
public class ToggleBtnCtrl : MonoBehaviour, IPointerDownHandler {

  //记录上一次修改的父亲按钮
  public static Image lastImage;

  private GameManager gameManager{
    get { return GameManager.gameManager; }
  }
  /// <summary>
  /// 实现父类IPointerDownHandler中的方法
  /// </summary>
  /// <param name="eventData"></param>
  public void OnPointerDown(PointerEventData eventData)
  {
    Image parentImage = null;
    switch(transform.parent.name)
    {
      case "DrawBtns":
        parentImage = GameObject.Find("Canvas/PopContainer/DrawBtn").GetComponent<Image>();
        break;
      case "SupportBtns":
        parentImage = GameObject.Find("Canvas/PopContainer/SupportBtn").GetComponent<Image>();
        break;
      case "LoadBtns":
        parentImage = GameObject.Find("Canvas/PopContainer/LoadBtn").GetComponent<Image>();
        break;
      case "CalculateBtns":
        parentImage = GameObject.Find("Canvas/PopContainer/CalculateBtn").GetComponent<Image>();
        break;
    }
    /* 首先判断responseMode是否是所有的选择都失效的 */
    /* 然后在判断是否是统一按键的时候做处理 */
    if (gameManager.responseMode == InterfaceClass.ResponseMode.Observe)
    {
      //修改父按键的图像为点开按键的图像
      if (lastImage != null)
      {
        // lastImage is static and shared by every option button, so the previous highlight is
        // cleared whichever group it came from.
        lastImage.color = Color.white;
      }
      lastImage = parentImage;
      lastImage.sprite = GetComponent<Image>().sprite;
      lastImage.color = Color.black;
      //记录上一个模式
      ContainerCtrl.lastResponseMode = gameManager.responseMode;
      //将responseMode设置为Observe
      gameManager.responseMode = InterfaceClass.ResponseMode.Observe;
      //Observe设置为selectVertexMode
      Invoke("setMode", 0.2f);
    }
    else if (lastImage.name == "AIBtn")
    {
      // If the highlighted main button is AIBtn, it is replaced by this group's main button, just
      // as in the final branch.
      lastImage.color = Color.white;
      lastImage = parentImage;
      lastImage.sprite = GetComponent<Image>().sprite;
      lastImage.color = Color.black;
      //记录上一个模式
      ContainerCtrl.lastResponseMode = gameManager.responseMode;
      //将responseMode设置为Observe
      gameManager.responseMode = InterfaceClass.ResponseMode.Observe;
      //Observe设置为selectVertexMode
      Invoke("setMode", 0.2f);
    }
    else if (lastImage == parentImage)
    {
      // Pressing the option already shown on its main button removes the highlight and forgets
      // lastImage. It stays in Observe without scheduling setMode. A different option in the same
      // group just swaps the sprite.
      if (parentImage.sprite == GetComponent<Image>().sprite)
      {
        parentImage.color = Color.white;
        lastImage = null;
        /* 代码，返回一个Observe模式 */
        //记录上一个模式
        ContainerCtrl.lastResponseMode = gameManager.responseMode;
        //将responseMode设置为Observe
        gameManager.responseMode = InterfaceClass.ResponseMode.Observe;
      }
      else
      {
        //修改父按键的图像为点开按键的图像
        lastImage.sprite = GetComponent<Image>().sprite;
        lastImage.color = Color.black;
        //记录上一个模式
        ContainerCtrl.lastResponseMode = gameManager.responseMode;
        //将responseMode设置为Observe
        gameManager.responseMode = InterfaceClass.ResponseMode.Observe;
        //Observe设置为selectVertexMode
        Invoke("setMode", 0.2f);
      }
    }
    else
    {
      lastImage.color = Color.white;
      lastImage = parentImage;
      lastImage.sprite = GetComponent<Image>().sprite;
      lastImage.color = Color.black;
      //记录上一个模式
      ContainerCtrl.lastResponseMode = gameManager.responseMode;
      //将responseMode设置为Observe
      gameManager.responseMode = InterfaceClass.ResponseMode.Observe;
      //Observe设置为selectVertexMode
      Invoke("setMode", 0.2f);
    }
    transform.parent.gameObject.SetActive(false);
  }

  void setMode()
  {
    // The button's GameObject name is the mode key, and setMode runs through Invoke by name.
    // Renaming either the object or the method changes or stops the mode switch.
    gameManager.setResponseMode(gameObject.name);
  }
}
