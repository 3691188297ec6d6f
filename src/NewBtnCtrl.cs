/*
 * Opens a confirmation window for starting a new structure and handles its two buttons. Confirming
 * switches to draw mode, clears the model and undo history, and highlights the draw button. The
 * window closes 0.2 seconds later. confirmBtnClicked2 does the same reset but hides the products
 * container and its cover instead.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class NewBtnCtrl : MonoBehaviour, IPointerDownHandler
{
    /// <summary>
    /// Set in Awake, so other scripts can reach the most recently awakened instance.
    /// </summary>
    public static NewBtnCtrl newBtnCtrl;
    public Sprite drawLinesSp;
    private GameManager gameManager { get { return GameManager.gameManager; } }
    private SmallWindowCtrl smallWindowCtrl { get { return SmallWindowCtrl.smallWindowCtrl; } }

    Button confirmBtn, cancelBtn;
    GameObject newWindow;

    private void Awake()
    {
        newBtnCtrl = this;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // Each press creates a window and wires its Btn1 to confirm. Btn2 has its existing
        // listeners removed before cancel is added.
        GameObject window = gameManager.addNewWindow();
        confirmBtn = window.transform.Find("Btn1").GetComponent<Button>();
        confirmBtn.onClick.AddListener(confirmBtnClicked);
        cancelBtn = window.transform.Find("Btn2").GetComponent<Button>();
        cancelBtn.onClick.RemoveAllListeners();
        cancelBtn.onClick.AddListener(cancelBtnClicked);
    }

    private void confirmBtnClicked()
    {
        gameManager.responseMode = InterfaceClass.ResponseMode.DrawStructure;
        gameManager.clearAll();
        if (ToggleBtnCtrl.lastImage != null) ToggleBtnCtrl.lastImage.color = Color.white;
        // The draw button becomes the selected image: it gets the draw-lines sprite and is tinted
        // black, and the previous selection is reset to white.
        ToggleBtnCtrl.lastImage = GameObject.Find("Canvas/PopContainer/DrawBtn").GetComponent<Image>();
        ToggleBtnCtrl.lastImage.sprite = drawLinesSp;
        ToggleBtnCtrl.lastImage.color = Color.black;
        gameManager.mementoTaker.clear();
        SideBtnsCtrl.sideCtrl.activateSideBtnUndoState();
        // Invoke calls by method name, so this string must match setActiveFalse exactly.
        Invoke("setActiveFalse", 0.2f);
    }

    public void confirmBtnClicked2()
    {
        gameManager.responseMode = InterfaceClass.ResponseMode.DrawStructure;
        gameManager.clearAll();
        if (ToggleBtnCtrl.lastImage != null) ToggleBtnCtrl.lastImage.color = Color.white;
        ToggleBtnCtrl.lastImage = GameObject.Find("Canvas/PopContainer/DrawBtn").GetComponent<Image>();
        ToggleBtnCtrl.lastImage.sprite = drawLinesSp;
        ToggleBtnCtrl.lastImage.color = Color.black;
        gameManager.mementoTaker.clear();
        SideBtnsCtrl.sideCtrl.activateSideBtnUndoState();
        // The product panel and its cover are hidden right away, with no window to close.
        GameObject.Find("Canvas").transform.Find("ProductsContainer").gameObject.SetActive(false);
        GameObject.Find("Canvas").transform.Find("Cover2").gameObject.SetActive(false);
    }

    private void cancelBtnClicked()
    {
        Invoke("setActiveFalse", 0.2f);
    }

    private void setActiveFalse()
    {
        smallWindowCtrl.setActiveFalse();
    }

}
