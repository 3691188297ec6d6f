/*
 * Drives the two side buttons of the editor, whose meaning depends on the current mode in
 * sideState: undo and redo, edit and delete of the selection, or enlarging and shrinking the drawn
 * force scale. Each button holds three child images, one per mode; the activate methods switch
 * mode and show only the matching pair, while the setSideBtnImage methods recolor that pair to
 * show whether the action can run. Clicks read the shared selection lists and memento history on
 * GameManager, then refresh open containers, lines and button colors so the display matches the
 * new state.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using InterfaceClass;

/// <summary>
/// 侧面按钮控制类
/// </summary>
public class SideBtnsCtrl : MonoBehaviour
{
    /// <summary>
    /// Set in Awake so other scripts can reach the single instance; a later Awake on another
    /// instance would replace it.
    /// </summary>
    public static SideBtnsCtrl sideCtrl;

    public GameObject multiSelectWindow;
    /// <summary>
    /// The first button: undo, edit or enlarge, depending on sideState.
    /// </summary>
    public Button btn1;
    /// <summary>
    /// The second button: redo, delete or shrink, depending on sideState.
    /// </summary>
    public Button btn2;
    /// <summary>
    /// Public, but normally set through the activate methods so that the shown images stay in step
    /// with it.
    /// </summary>
    public SideBtnState sideState;

    /// <summary>
    /// btn1上拿到的图片
    /// </summary>
    private Image image1_1;
    /// <summary>
    /// Child images are found by name in Awake: ImageN_1 is the undo/redo icon, ImageN_2 the
    /// edit/delete icon, ImageN_3 the scale icon.
    /// </summary>
    private Image image1_2;
    private Image image1_3;
    /// <summary>
    /// btn2上拿到的图片
    /// </summary>
    private Image image2_1;
    private Image image2_2;
    private Image image2_3;

    /// <summary>
    /// 批量删除窗口上的按钮
    /// </summary>
    private Button confirmBtn;
    private Button cancelBtn;

    /// <summary>
    /// Read from the static field on every access, so it reflects whatever GameManager instance is
    /// current.
    /// </summary>
    private GameManager gameManager
    {
        get { return GameManager.gameManager; }
    }
    private SmallWindowCtrl smallWindowCtrl
    {
        get { return SmallWindowCtrl.smallWindowCtrl; }
    }

    private void Awake()
    {
        sideCtrl = this;
        // Find returns null if a child named Image1 to Image3 is missing, which makes GetComponent
        // throw here.
        image1_1 = btn1.transform.Find("Image1").GetComponent<Image>();
        image1_2 = btn1.transform.Find("Image2").GetComponent<Image>();
        image1_3 = btn1.transform.Find("Image3").GetComponent<Image>();
        image2_1 = btn2.transform.Find("Image1").GetComponent<Image>();
        image2_2 = btn2.transform.Find("Image2").GetComponent<Image>();
        image2_3 = btn2.transform.Find("Image3").GetComponent<Image>();
        btn1.onClick.AddListener(btn1Clicked);
        btn2.onClick.AddListener(btn2Clicked);
    }

    private void Start()
    {
        // Runs in Start rather than Awake because it reads gameManager.mementoTaker, which must
        // exist by then.
        activateSideBtnUndoState();
    }

    private void btn1Clicked()
    {
        if (sideState == SideBtnState.UndoAndRedo)               //撤销还原
        {
            // Accounts that are not senior get a purchase prompt instead of undo and leave before
            // the history is touched or the icons are recolored.
            if (!SettingParas.isSeniorAccount) {
                AlertWindow work1 = new AlertWindow(true);
                work1.setElement("撤消还原为高级功能\n请花点小钱支持一下我们吧~\n一次购买即可永久解锁所有功能", "购买");
                work1.setLabelBigSize();
                work1.addListener1(delegate {
                    GameObject.Find("GameManager").GetComponent<PurchaseManager>().OnPurchaseClicked();
                });
                return;
            }
            // When undo fails nothing is shown; only the icon colors are refreshed below.
            if (gameManager.mementoTaker.undo()) {                     //撤消成功
                // Any open single-vertex panel is found by its instantiated name under
                // ContainersParent and reloads its current tab with the restored data.
                GameObject oo = GameObject.Find("Canvas/ContainersParent/SingleVertexContainer(Clone)");
                if (oo != null) {
                    SingleVertexContainerCtrl singleVertexContainerCtrl = oo.GetComponent<SingleVertexContainerCtrl>();
                    switch (singleVertexContainerCtrl.responseTab) {
                        case ResponseTab.Tab1:
                            singleVertexContainerCtrl.loadTab1(true);
                            break;
                        case ResponseTab.Tab2:
                            singleVertexContainerCtrl.loadTab2(true);
                            break;
                        case ResponseTab.Tab3:
                            singleVertexContainerCtrl.loadTab3(true);
                            break;
                    }
                }
                oo = GameObject.Find("Canvas/ContainersParent/SingleMemberContainer(Clone)");
                if (oo != null) {
                    SingleMemberContainerCtrl singleMemberContainerCtrl = oo.GetComponent<SingleMemberContainerCtrl>();
                    switch (singleMemberContainerCtrl.responseTab) {
                        case ResponseTab.Tab1:
                            singleMemberContainerCtrl.loadTab1(true);
                            break;
                        case ResponseTab.Tab2:
                            singleMemberContainerCtrl.loadTab2(true);
                            break;
                        case ResponseTab.Tab3:
                            singleMemberContainerCtrl.loadTab3(true);
                            break;
                    }
                    // After the tab switch, Tab1 of the member panel is loaded again whatever tab
                    // was active.
                    singleMemberContainerCtrl.loadTab1(true);
                }
            }
            setSideBtnImageWhenUndo();
        }
        else if (sideState == SideBtnState.EditAndDelete)        //编辑删除
        {
            // Worked cases: 1 vertex and 0 members opens the single-vertex panel; 0 vertices and 1
            // member opens the single-member panel; 1 and 1, or 2 of either, opens the multi
            // panel; 0 and 0 shows an alert.
            if (gameManager.processedVertices.Count > 1 || gameManager.processedMembers.Count > 1) {  //多选
                gameManager.addMultiContainer();
            }
            else if (gameManager.processedVertices.Count == 1) {                                      //选择了一个点
                if (gameManager.processedMembers.Count > 0) {
                    gameManager.addMultiContainer();
                } else {
                    gameManager.addSingleVertexContainer();
                }
            }
            else if (gameManager.processedMembers.Count == 1) {                                       //选择了一个杆
                if (gameManager.processedVertices.Count > 0) {
                    gameManager.addMultiContainer();
                } else {
                    gameManager.addSingleMemberContainer();
                }
            }
            else {                                                                                    //什么也没有选择
                smallWindowCtrl.setLabel(SmallWindowState.Alert, "编辑失败\n没有可选的点或杆件");
            }
        }
        else if (sideState == SideBtnState.BiggerAndSmaller)     //内力放大缩小
        {
            // setForceScale decides whether the new value is accepted; on false the scale is left
            // alone and an alert is shown. For example, a scale of 3 asks for 4.
            if (SettingParas.setForceScale(SettingParas.drawForceScale + 1)) {
                setSideBtnImageWhenResult();
                gameManager.freshAllLines();
            } else {
                smallWindowCtrl.setLabel(SmallWindowState.Alert, "无法再放大了");
            }
        }
    }

    private void btn2Clicked()
    {
        if (sideState == SideBtnState.UndoAndRedo) {              //撤销还原
            // The same senior-account gate as undo, so redo also stops before touching the
            // history.
            if (!SettingParas.isSeniorAccount) {
                AlertWindow work1 = new AlertWindow(true);
                work1.setElement("撤消还原为高级功能\n请花点小钱支持一下我们吧~\n一次购买即可永久解锁所有功能", "购买");
                work1.setLabelBigSize();
                work1.addListener1(delegate {
                    GameObject.Find("GameManager").GetComponent<PurchaseManager>().OnPurchaseClicked();
                });
                return;
            }
            if (gameManager.mementoTaker.redo()) {             //重做成功
                GameObject oo = GameObject.Find("Canvas/ContainersParent/SingleVertexContainer(Clone)");
                if (oo != null) {
                    SingleVertexContainerCtrl singleVertexContainerCtrl = oo.GetComponent<SingleVertexContainerCtrl>();
                    switch (singleVertexContainerCtrl.responseTab) {
                        case ResponseTab.Tab1:
                            singleVertexContainerCtrl.loadTab1(true);
                            break;
                        case ResponseTab.Tab2:
                            singleVertexContainerCtrl.loadTab2(true);
                            break;
                        case ResponseTab.Tab3:
                            singleVertexContainerCtrl.loadTab3(true);
                            break;
                    }
                }
                oo = GameObject.Find("Canvas/ContainersParent/SingleMemberContainer(Clone)");
                if (oo != null) {
                    SingleMemberContainerCtrl singleMemberContainerCtrl = oo.GetComponent<SingleMemberContainerCtrl>();
                    switch (singleMemberContainerCtrl.responseTab) {
                        case ResponseTab.Tab1:
                            singleMemberContainerCtrl.loadTab1(true);
                            break;
                        case ResponseTab.Tab2:
                            singleMemberContainerCtrl.loadTab2(true);
                            break;
                        case ResponseTab.Tab3:
                            singleMemberContainerCtrl.loadTab3(true);
                            break;
                    }
                }
            }
            else {
                smallWindowCtrl.setLabel(SmallWindowState.Alert ,"重做失败\n无可重做步数");
            }
            setSideBtnImageWhenUndo();
        }
        else if (sideState == SideBtnState.EditAndDelete)         //编辑删除
        {
            // A window opens if at least one vertex or member is selected; both kinds are deleted
            // together on confirm.
            if (gameManager.processedVertices.Count > 0 || gameManager.processedMembers.Count > 0) {
                GameObject deleteWindow = gameManager.addDeleteWindow();
                // Listeners are attached to the buttons of each newly created window, and the
                // fields are overwritten each time a window opens.
                confirmBtn = deleteWindow.transform.Find("Btn1").GetComponent<Button>();
                confirmBtn.onClick.AddListener(confirmBtnClickedWhenDeleted);
                cancelBtn = deleteWindow.transform.Find("Btn2").GetComponent<Button>();
                cancelBtn.onClick.AddListener(cancelBtnClickedWhenDeleted);
            }
            else {
                smallWindowCtrl.setLabel(SmallWindowState.Alert, "删除失败\n没有选择杆件或节点");
            }
        }
        else if (sideState == SideBtnState.BiggerAndSmaller)      //内力放大缩小
        {
            // Mirror of enlarge: a scale of 3 asks for 2, and a rejected value shows an alert.
            if (SettingParas.setForceScale(SettingParas.drawForceScale - 1)) {
                setSideBtnImageWhenResult();
                gameManager.freshAllLines();
            } else {
                smallWindowCtrl.setLabel(SmallWindowState.Alert,"无法再缩小了");
            }
        }
    }

    /// <summary>
    /// 当点击批量删除窗口确认键时执行
    /// </summary>
    private void confirmBtnClickedWhenDeleted()
    {
        // Vertices are deleted before members, and the selection lists are cleared only after both
        // loops.
        foreach (Database.DrawVertex v in gameManager.processedVertices) {     //删除节点
            gameManager.deleteVertex(v);
        }
        foreach (Database.DrawMember m in gameManager.processedMembers) {      //删除杆件
            gameManager.deleteMember(m);
        }
        gameManager.processedMembers.Clear();                                  //清除选中记录
        gameManager.processedVertices.Clear();
        gameManager.freshAllLines();                                           //刷新画面
        // The undo history is emptied after a delete, so the deletion cannot be undone and the
        // undo icons turn gray.
        gameManager.mementoTaker.clear();                                      //清空撤消记录
        setSideBtnImageWhenUndo();
        // The selection is now empty, so this call grays both edit/delete icons.
        setSideBtnImageWhenSelected();
        // Closes the small window; cancel does the same without deleting.
        smallWindowCtrl.setActiveFalse();
    }
    /// <summary>
    /// 当点击批量删除窗口取消键时执行
    /// </summary>
    private void cancelBtnClickedWhenDeleted()
    {
        smallWindowCtrl.setActiveFalse();
    }

    /// <summary>
    /// 设定侧面按钮为撤销、还原状态
    /// </summary>
    public void activateSideBtnUndoState()
    {
        // Shows only the undo/redo icons and colors them from the current history.
        sideState = SideBtnState.UndoAndRedo;
        image1_1.gameObject.SetActive(true);
        image1_2.gameObject.SetActive(false);
        image1_3.gameObject.SetActive(false);
        image2_1.gameObject.SetActive(true);
        image2_2.gameObject.SetActive(false);
        image2_3.gameObject.SetActive(false);
        setSideBtnImageWhenUndo();
    }

    /// <summary>
    /// 设定侧面按钮撤销、还原状态的图片颜色
    /// </summary>
    public void setSideBtnImageWhenUndo()
    {
        // White means the action is available; the lighter gray 0.8 marks undo or redo as
        // unavailable.
        if (gameManager.mementoTaker.isPreviousActive) {
            image1_1.color = Color.white;
        } else {
            image1_1.color = new Color(0.8f, 0.8f, 0.8f);
        }

        if (gameManager.mementoTaker.isNextActive) {
            image2_1.color = Color.white;
        } else {
            image2_1.color = new Color(0.8f, 0.8f, 0.8f);
        }
    }

    /// <summary>
    /// 设置侧面按钮为选择状态
    /// </summary>
    public void activateSideBtnSelectState()
    {
        sideState = SideBtnState.EditAndDelete;
        // Entering edit mode discards all undo history, so undo cannot reach back across edits
        // made here.
        gameManager.mementoTaker.clear();                  //清空撤消记录
        image1_2.gameObject.SetActive(true);
        image1_1.gameObject.SetActive(false);
        image1_3.gameObject.SetActive(false);
        image2_2.gameObject.SetActive(true);
        image2_1.gameObject.SetActive(false);
        image2_3.gameObject.SetActive(false);
        // The colors depend on the selection, so they must be set again whenever the selection
        // changes.
        setSideBtnImageWhenSelected();
    }

    /// <summary>
    /// 设定侧面按钮选择状态的图片颜色
    /// </summary>
    public void setSideBtnImageWhenSelected()
    {
        // With nothing selected both icons turn gray; otherwise edit turns white and delete turns
        // red.
        if (gameManager.processedVertices.Count == 0 && gameManager.processedMembers.Count == 0) {
            image1_2.color = Color.gray;
            image2_2.color = Color.gray;
        } else {
            image1_2.color = Color.white;
            image2_2.color = Color.red;
        }
    }

    /// <summary>
    /// 设定侧面按钮为内力放大缩小状态
    /// </summary>
    public void activateSideBtnResultState()
    {
        // Shows only the scale icons and colors them from the current drawForceScale.
        sideState = SideBtnState.BiggerAndSmaller;
        image1_3.gameObject.SetActive(true);
        image1_1.gameObject.SetActive(false);
        image1_2.gameObject.SetActive(false);
        image2_3.gameObject.SetActive(true);
        image2_1.gameObject.SetActive(false);
        image2_2.gameObject.SetActive(false);
        setSideBtnImageWhenResult();
    }

    /// <summary>
    /// 设定侧面按钮内力放大缩小状态的图片颜色
    /// </summary>
    public void setSideBtnImageWhenResult()
    {
        // The shrink icon is grayed at scale 0, and the enlarge icon is grayed at 10 below, so 0
        // and 10 are treated as the ends of the scale.
        if (SettingParas.drawForceScale == 0) {
            image2_3.color = new Color(0.8f, 0.8f, 0.8f);
        } else {
            image2_3.color = Color.white;
        }

        if (SettingParas.drawForceScale == 10) {
            image1_3.color = new Color(0.8f, 0.8f, 0.8f);
        } else {
            image1_3.color = Color.white;
        }
    }
}
