/*
 * Runs the edit panel for one selected vertex, split into three tabs: tab 1 holds coordinates,
 * node type and number; tab 2 the support; tab 3 the load. OnEnable binds the first processed
 * vertex and finds every control by child path. It fills tab 1 and then attaches the change
 * listeners. Each loadTab method raises isLoadTab while it fills its controls, so the
 * value-changed events it causes are ignored until a delayed reset. Geometry and support edits are
 * recorded as a memento before and after the change for undo and redo. Renaming a vertex or
 * deleting the selection clears that history instead.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class SingleVertexContainerCtrl : MonoBehaviour
{
  //currentType：当前设置载荷的类型，responseTab:当前收到的tab点击事件的参数
  public InterfaceClass.ResponseTab responseTab = InterfaceClass.ResponseTab.Tab1;
  //currentVertex:当前绘制点
  private Database.DrawVertex currentVertex;
  //所有控件
  private Text title;
  private Button deleteBtn;
  //tab1
  private Vector2 lastVector;/*记录上一次的值*/
  private Text[] tab1Lbs = null;
  private Toggle tab1Toggle = null;
  private Dropdown tab1List = null;
  private InputField[] tab1Inputs = null;
  //tab2
  private Toggle[] tab2Toggles = null;
  private ToggleGroup tab2ToggleGroup = null;
  //tab3
  public Database.VertexLoadType currentType;/*记录当前添加载荷类型*/
  //相当于重新打开的情况
  public bool isAddMode = false;
  private Dropdown tab3List = null;
  private Text[] tab3Lbs = null;
  private InputField[] tab3Inputs = null;
  private Database.VertexLoad currentLoad;
  /// <summary>
  /// It starts true, so every handler stays silent until the first delayed setIsLoadTabFalse call.
  /// </summary>
  private bool isLoadTab = true;/*如果正在加载tab设置，则不响应相应事件*/
  //加载tab3时所用图片
  public Sprite tab3Sp1 = null;
  public Sprite tab3Sp2 = null;
  public Sprite tab3Sp3 = null;
  public Sprite tab3Sp4 = null;
  public Sprite tab3Sp5 = null;
  private Image tab3Image = null;
  //按键
  private Button confirmBtn;
  private Button cancelBtn;
  //记录当前选择的单链杆的编号
  int[,] memberRecord;

  /// <summary>
  /// The property reads the static GameManager.gameManager on each use and caches nothing.
  /// </summary>
  private GameManager gameManager{
    get { return GameManager.gameManager; }
  }

  private SmallWindowCtrl smallWindowCtrl{
    get { return SmallWindowCtrl.smallWindowCtrl; }
  }

  /// <summary>
  /// Indexes processedVertices[0], so the selection must hold at least one vertex. Tab 1 is filled
  /// before any listener is added, so the first fill cannot reach the edit handlers.
  /// </summary>
  void OnEnable()
  {
    //各组件初始化
    currentVertex = gameManager.processedVertices[0];
    title = this.transform.Find("Title").GetComponent<Text>();
    title.text = "点 " + currentVertex.ToString();
    deleteBtn = this.transform.Find("DeleteBtn").GetComponent<Button>();

    /**************************/
    memberRecord = Database.DrawVertex.recordMembersLink(currentVertex);
    tab1Lbs = new Text[2];
    for (int i = 1; i <= 2; i++)
    {
      tab1Lbs[i - 1] = transform.Find("Content1/Label" + i).GetComponent<Text>();
    }
    tab1Toggle = this.transform.Find("Content1/Toggle").GetComponent<Toggle>();
    tab1List = this.transform.Find("Content1/Poplist").GetComponent<Dropdown>();
    tab1Inputs = new InputField[3];
    for (int i = 1; i <= 3; i++)
    {
      tab1Inputs[i - 1] = transform.Find("Content1/Input" + i).GetComponent<InputField>();
    }
    //当打开时载入tab1设置
    //这其中包括重设responseTab
    loadTab1(true);
    //添加事件
    tab1Toggle.onValueChanged.AddListener(tab1ToggleChanged);
    tab1Inputs[0].onValueChanged.AddListener(tab1Inputs1Changed);
    tab1Inputs[1].onValueChanged.AddListener(tab1Inputs2Changed);
    tab1Inputs[2].onValueChanged.AddListener(tab1Inputs3Changed);
    tab1List.onValueChanged.AddListener(tab1PoplistChanged);
    /**************************/

    /*************************/
    tab2Toggles = new Toggle[6];
    for (int i = 1; i <= 6; i++)
    {
      tab2Toggles[i - 1] = transform.Find("Content2/SupportBtn" + i).GetComponent<Toggle>();
    }
    // loadTab2 switches off every support toggle through this group when the vertex has no
    // support.
    tab2ToggleGroup = tab2Toggles[0].GetComponent<Toggle>().group;
    //添加事件
    tab2Toggles[0].onValueChanged.AddListener(tab2Toggles1Changed);
    tab2Toggles[1].onValueChanged.AddListener(tab2Toggles2Changed);
    tab2Toggles[2].onValueChanged.AddListener(tab2Toggles3Changed);
    tab2Toggles[3].onValueChanged.AddListener(tab2Toggles4Changed);
    tab2Toggles[4].onValueChanged.AddListener(tab2Toggles5Changed);
    tab2Toggles[5].onValueChanged.AddListener(tab2Toggles6Changed);
    /*************************/

    /*************************/
    tab3List = transform.Find("Content3/Poplist").GetComponent<Dropdown>();
    tab3Image = transform.Find("Content3/InstructImage").GetComponent<Image>();
    tab3Lbs = new Text[4];
    for (int i = 1; i <= 4; i++)
    {
      tab3Lbs[i - 1] = transform.Find("Content3/Label" + i).GetComponent<Text>();
    }
    tab3Inputs = new InputField[2];
    for (int i = 1; i <= 2; i++)
    {
      tab3Inputs[i - 1] = transform.Find("Content3/Input" + i).GetComponent<InputField>();
    }
    //添加事件
    tab3List.onValueChanged.AddListener(tab3ListChanged);
    tab3Inputs[0].onValueChanged.AddListener(tab3Inputs1Changed);
    tab3Inputs[1].onValueChanged.AddListener(tab3Inputs2Changed);
    /*************************/
    //按键初始化
    deleteBtn.onClick.AddListener(deleteBtnClicked);
  }

  /// <summary>
  /// The panel's end redraws the loads after screenVertexLoads, so loads left unattached do not
  /// stay on screen.
  /// </summary>
  void OnDestroy()
  {
    /* 释放所有捆绑的载荷，避免悬空的载荷影响游戏运行 */
    gameManager.drawVertices.screenVertexLoads();
    gameManager.drawVertices.DrawLoads(gameManager.unitGridPixels);
  }

  /// <summary>
  /// 语句，当tab1被选中时，加载tab中的一些设置
  /// </summary>
  public void loadTab1(bool value)
  {
    if (value)
    {
      responseTab = InterfaceClass.ResponseTab.Tab1;
      isLoadTab = true;
      // setIsLoadTabFalse is invoked by name 0.1 s later, so renaming that method would leave
      // every handler silenced.
      Invoke("setIsLoadTabFalse", 0.1f);
      loadWhenCorSwitch();
      currentVertex.setVertexTypeOptions(tab1List);
      // The number field shows the same text the title uses after "点 ".
      tab1Inputs[2].text = currentVertex.ToString();
    }
  }

  /// <summary>
  /// 当tab2被选中时，加载tab2中的一些内容
  /// </summary>
  public void loadTab2(bool value)
  {
    if (value)
    {
      responseTab = InterfaceClass.ResponseTab.Tab2;
      isLoadTab = true;
      Invoke("setIsLoadTabFalse", 0.1f);
      // The support type's numeric value picks the toggle: value i turns on SupportBtn i. The enum
      // values must therefore follow the handler mapping of buttons 1 to 6, with 0 meaning no
      // support.
      int i = (int)currentVertex.supportType;
      if (i != 0)
      {
        //当单杆有支座时，将相应单选按键设置为选中
        this.transform.Find("Content2/SupportBtn" + i).GetComponent<Toggle>().isOn = true;
      }
      else
      {
        //当不存在支座时，关闭所有Toggle
        tab2ToggleGroup.SetAllTogglesOff();
      }
    }
  }

  /// <summary>
  /// 当tab3被选中时，加载tab3中的一些内容
  /// </summary>
  public void loadTab3(bool value)
  {
    //刷新载荷选项
    if (value)
    {
      // Dropdown options are refreshed first, because both branches below look an option up by its
      // caption text.
      currentVertex.setLoadTypeOptions(tab3List);
      responseTab = InterfaceClass.ResponseTab.Tab3;
      isLoadTab = true;
      // Outside add mode, the tab shows the load the vertex already has; a null lookup is shown as
      // the "no load" option at index 0.
      if (!isAddMode)
      {
        currentLoad = gameManager.drawVertices.findLoad(currentVertex);
        if (currentLoad == null)
        {
          //显示无载荷
          tab3List.value = 0;
          //重设currentType
          currentType = Database.VertexLoadType.NoLoad;
          setLoadInput();
        }
        else
        {
          //显示已经设置的载荷
          currentType = currentLoad.loadType;
          tab3List.value = GameManager.getOptionIndex(tab3List, Database.VertexLoad.getLoadStr(currentType));
          loadListChanged();
        }
        Invoke("setIsLoadTabFalse", 0.1f);
      }
      else
      {
        // In add mode, currentType was set from outside before the call. Selecting its option and
        // running loadListChanged attaches a load of that type if the vertex lacks one.
        tab3List.value = GameManager.getOptionIndex(tab3List, Database.VertexLoad.getLoadStr(currentType));
        loadListChanged();
      }
      // Add mode applies to a single loading of the tab only.
      isAddMode = false;
    }
  }


  /**************************  tab1方法定义  **********************************/

  /********************* 坐标输入框值变化处理   *************************/
  private void tab1ToggleChanged(bool value)
  {
    if (!isLoadTab)
    {
      // Flipping the toggle refills the coordinate inputs and labels for the chosen mode.
      loadWhenCorSwitch();
    }
  }

  private void loadWhenCorSwitch()
  {
    // When the toggle is on, the inputs show absolute coordinates taken from the vertex's x and y.
    if (tab1Toggle.isOn)
    {
      //切换回绝对坐标输入时
      tab1Inputs[0].text = currentVertex.x + string.Empty;
      tab1Inputs[1].text = currentVertex.y + string.Empty;
      tab1Lbs[0].text = "X:";
      tab1Lbs[1].text = "Y:";
    }
    else
    {
      //切换到相对坐标输入时
      lastVector = currentVertex.drawPos;
      tab1Inputs[0].text = "0";
      tab1Inputs[1].text = "0";
      tab1Lbs[0].text = "ΔX:";
      tab1Lbs[1].text = "ΔY:";
    }
  }

  private void tab1Inputs1Changed(string valueStr)
  {
    if (!isLoadTab)
    {
      //修改坐标值的命令，添加时撤销用，必须放在修改顶点前一句
      gameManager.mementoTaker.addMemento(currentVertex, InterfaceClass.MementoType.ModifyVertex, null);
      // The toggle decides what the text means: off means a delta from lastVector, on means an
      // absolute coordinate. Index 1 ties this handler to Input1 (X or ΔX). Both mementos are
      // added whether or not the text is accepted.
      if (!tab1Toggle.isOn)
      {
        //相对坐标方式修改
        if (currentVertex.changeDeltaCor(1, valueStr, lastVector))
        {
          gameManager.freshAllLines();
        }
        else
        {
          //更改失败时无操作
        }
      }
      else
      {
        //绝对坐标方式修改
        if (currentVertex.changeCor(1, valueStr))
        {
          GameManager.gameManager.freshAllLines();
        }
        else
        {
          //更改失败时无操作
        }
      }
      //修改坐标值的命令，撤销时重做用，必须放在修改顶点后一句
      gameManager.mementoTaker.addMemento(currentVertex, InterfaceClass.MementoType.ModifyVertex, null);
    }
  }

  /// <summary>
  /// Works like the Input1 handler but passes index 2, for the Y or ΔY field.
  /// </summary>
  private void tab1Inputs2Changed(string valueStr)
  {
    if (!isLoadTab)
    {
      //修改坐标值的命令，添加时撤销用，必须放在修改顶点前一句
      gameManager.mementoTaker.addMemento(currentVertex, InterfaceClass.MementoType.ModifyVertex, null);
      if (!tab1Toggle.isOn)
      {
        //相对坐标方式修改
        if (currentVertex.changeDeltaCor(2, valueStr, lastVector))
        {
          gameManager.freshAllLines();
        }
        else
        {
          //更改失败时无操作
        }
      }
      else
      {
        //绝对坐标方式修改
        if (currentVertex.changeCor(2, valueStr))
        {
          GameManager.gameManager.freshAllLines();
        }
        else
        {
          //更改失败时无操作
        }
      }
      //修改坐标值的命令，撤销时重做用，必须放在修改顶点后一句
      gameManager.mementoTaker.addMemento(currentVertex, InterfaceClass.MementoType.ModifyVertex, null);
    }
  }



  /***********************下拉选单的两个方法  *************************/

  private void tab1PoplistChanged(int value)
  {
    // Acts only when the caption names a type other than the vertex's current one, so picking the
    // same entry again records nothing.
    if (!isLoadTab)
    {
      //增加撤销指令，撤销时要根据结点类型还原自由度
      if (tab1List.captionText.text != Database.DrawVertex.getVertexTypeStr(currentVertex.vertexType))
      {
        // The before-memento carries a fresh member-link record, so undo can restore the links
        // along with the node type.
        gameManager.mementoTaker.addMemento(currentVertex, InterfaceClass.MementoType.ModifyVertex, Database.DrawVertex.recordMembersLink(currentVertex));
        gameManager.drawVertices.changeType(currentVertex, tab1List.captionText.text, memberRecord);
        gameManager.freshAllLines();
        //增加撤销指令，撤销时要根据结点类型还原自由度
        gameManager.mementoTaker.addMemento(currentVertex, InterfaceClass.MementoType.ModifyVertex, null);
      }
    }
  }

  /******************* 修改结点编号  ************************/
  private void tab1Inputs3Changed(string valueStr)
  {
    // A rejected number leaves the title and the undo history unchanged.
    if (!isLoadTab)
    {
      //此处没有添加撤销指令，因为修改编号后会立刻清空命令集，所以无需添加。
      if (gameManager.drawVertices.changeNo(currentVertex, valueStr))
      {
        title.text = "点 " + currentVertex.ToString();
        //更改编号要求参与计算的结点编号唯一，故清空命令集，避免错误发生
        gameManager.mementoTaker.clear();
      }
      else
      {
        //更改失败时无操作
      }
    }
  }
  /**************************  tab1方法定义  **********************************/

  private void tab2Toggles1Changed(bool value)
  {
    // In order, the six support toggles map to hinged, clamped, sliding X, sliding Y, movable
    // hinged X and movable hinged Y.
    if (!isLoadTab)
    {
      tab2TogglesChangedHelper(Database.SupportType.HingedSupport, value);
    }
  }

  private void tab2Toggles2Changed(bool value)
  {
    if (!isLoadTab)
    {
      tab2TogglesChangedHelper(Database.SupportType.ClampedSupport, value);
    }
  }

  private void tab2Toggles3Changed(bool value)
  {
    if (!isLoadTab)
    {
      tab2TogglesChangedHelper(Database.SupportType.SlidingXSupport, value);
    }
  }

  private void tab2Toggles4Changed(bool value)
  {
    if (!isLoadTab)
    {
      tab2TogglesChangedHelper(Database.SupportType.SlidingYSupport, value);
    }
  }

  private void tab2Toggles5Changed(bool value)
  {
    if (!isLoadTab)
    {
      tab2TogglesChangedHelper(Database.SupportType.MovableHingedXSupport, value);
    }
  }

  private void tab2Toggles6Changed(bool value)
  {
    if (!isLoadTab)
    {
      tab2TogglesChangedHelper(Database.SupportType.MovableHingedYSupport, value);
    }
  }

  private void tab2TogglesChangedHelper(Database.SupportType type, bool value)
  {
    // Turning a toggle on applies its type; turning one off sets NoSupport. Either way the change
    // sits between two mementos and all members are redrawn.
    if (value)
    {
      //增加撤销指令，撤销时要根据结点类型还原自由度
      gameManager.mementoTaker.addMemento(currentVertex, InterfaceClass.MementoType.ModifyVertex, null);
      //设置选中的支座类型
      gameManager.drawVertices.setSupportType(currentVertex, type);
      //增加撤销指令，撤销时要根据结点类型还原自由度
      gameManager.mementoTaker.addMemento(currentVertex, InterfaceClass.MementoType.ModifyVertex, null);
      //各杆刷新显示
      gameManager.freshAllLines();
    }
    else
    {
      //增加撤销指令，撤销时要根据结点类型还原自由度
      gameManager.mementoTaker.addMemento(currentVertex, InterfaceClass.MementoType.ModifyVertex, null);
      //设置为无支座
      gameManager.drawVertices.setSupportType(currentVertex, Database.SupportType.NoSupport);
      //增加撤销指令，撤销时要根据结点类型还原自由度
      gameManager.mementoTaker.addMemento(currentVertex, InterfaceClass.MementoType.ModifyVertex, null);
      //各杆刷新显示
      gameManager.freshAllLines();
    }
  }

  /*********** 添加与删除载荷的函数  *********/

  /*************  tab3的方法  ***************/
  //list选项值改变
  private void tab3ListChanged(int valueInt)
  {
    if (!isLoadTab)
    {
      // The caption text, not the option index, is turned back into a load type. This is the
      // reverse of the getLoadStr lookup that loadTab3 uses.
      currentType = Database.VertexLoad.getLoadType(tab3List.captionText.text);
      loadListChanged();
    }
  }

  /* 值改变 */
  private void tab3Inputs1Changed(string valueStr)
  {
    if (!isLoadTab)
    {
      //增加撤销指令，撤销时要根据载荷类型还原为原载荷的值
      gameManager.mementoTaker.addMemento(currentLoad, InterfaceClass.MementoType.ModifyVertexLoad);
      // Index 0 edits the first load parameter. The before-memento is always recorded, but the
      // after-memento and the redraw happen only when setValue accepts the text.
      if (currentLoad.setValue(0, valueStr))
      {
        gameManager.drawVertices.DrawLoads(gameManager.unitGridPixels);
        //增加撤销指令，撤销时要根据载荷类型还原为原载荷的值
        gameManager.mementoTaker.addMemento(currentLoad, InterfaceClass.MementoType.ModifyVertexLoad);
      }
      else
      {
        //失败无操作
      }
    }
  }

  /* 值改变 */
  private void tab3Inputs2Changed(string valueStr)
  {
    if (!isLoadTab)
    {
      //增加撤销指令，撤销时要根据载荷类型还原为原载荷的值
      gameManager.mementoTaker.addMemento(currentLoad, InterfaceClass.MementoType.ModifyVertexLoad);
      // Same pattern as the first input, for the second parameter.
      if (currentLoad.setValue(1, valueStr))
      {
        gameManager.drawVertices.DrawLoads(gameManager.unitGridPixels);
        //增加撤销指令，撤销时要根据载荷类型还原为原载荷的值
        gameManager.mementoTaker.addMemento(currentLoad, InterfaceClass.MementoType.ModifyVertexLoad);
      }
      else
      {
      }
    }
  }

  /**************** delete按键的方法  *************/
  private void deleteBtnClicked()
  {//加入确定删除窗口
    // The confirm window's Btn1 and Btn2 get new listeners each time Delete is pressed.
    GameObject smallWindow = gameManager.addVertexDeleteWindow();
    //获取事件组件
    confirmBtn = smallWindow.transform.Find("Btn1").GetComponent<Button>();
    confirmBtn.onClick.AddListener(btn1Clicked);
    cancelBtn = smallWindow.transform.Find("Btn2").GetComponent<Button>();
    cancelBtn.onClick.AddListener(btn2Clicked);
  }

  private void btn1Clicked()
  {
    // Every selected vertex and member is deleted, and both selection lists are emptied only after
    // the loops finish. No memento records the deletion, so the undo history is cleared instead.
    foreach(Database.DrawVertex vertex in gameManager.processedVertices)
    {
      gameManager.deleteVertex(vertex);
    }
    foreach(Database.DrawMember member in gameManager.processedMembers)
    {
      gameManager.deleteMember(member);
    }
    gameManager.processedMembers.Clear();
    gameManager.processedVertices.Clear();
    gameManager.freshAllLines();
    //清空撤销集
    gameManager.mementoTaker.clear();
    SideBtnsCtrl.sideCtrl.setSideBtnImageWhenUndo();
    SideBtnsCtrl.sideCtrl.setSideBtnImageWhenSelected();
    smallWindowCtrl.setActiveFalse();
    GetComponent<ContainerCtrl>().closeThisContainer();
  }

  private void btn2Clicked()
  {
    smallWindowCtrl.setActiveFalse();
  }

  /// <summary>
  /// 不再响应修改事件
  /// </summary>
  void setIsLoadTabFalse()
  {
    isLoadTab = false;
  }

  //响应载荷类型选择框改变
  public void loadListChanged()
  {
    // NoLoad removes all loads from the vertex. Any other type reuses the vertex's load of that
    // type or creates one, then redraws. setLoadInput runs in both cases to match the inputs to
    // currentType.
    if (currentType == Database.VertexLoadType.NoLoad)
    {
      //若选择为无载荷
      gameManager.drawVertices.clearVertexLoads(currentVertex);
      //刷新杆件
      gameManager.freshAllLines();
    }
    else
    {
      currentLoad = GameManager.gameManager.drawVertices.findLoad(currentVertex, currentType);
      if (currentLoad == null)
      {
        //增加标签
        GameObject labelContainer = gameManager.addLabel(3);
        // A new load gets a label container and a parameter array sized by getParasCount, so every
        // parameter starts at 0.
        int paraCount = Database.VertexLoad.getParasCount(currentType);
        currentLoad = new Database.VertexLoad(currentVertex, currentType, labelContainer, new float[paraCount]);
        // The AddVertexLoad memento is recorded only when addLoad accepts the load.
        if (gameManager.drawVertices.addLoad(currentLoad))
        {
          //增加撤销指令，撤销时要删除载荷
          gameManager.mementoTaker.addMemento(currentLoad, InterfaceClass.MementoType.AddVertexLoad);
        }
      }
      gameManager.drawVertices.DrawLoads(gameManager.unitGridPixels);
    }
    setLoadInput();
  }

  /// <summary>
  /// Sets up tab 3 for currentType: which inputs show, their labels, the instruction sprite, and
  /// the current values rounded by MathTools.round. Every type except NoLoad reads
  /// currentLoad.paras, so currentLoad must already match the type.
  /// </summary>
  public void setLoadInput()
  {
    switch (currentType)
    {
      case Database.VertexLoadType.ConcForce:
        //载荷输入框激活
        tab3Inputs[0].gameObject.SetActive(true);
        tab3Inputs[1].gameObject.SetActive(true);
        tab3Lbs[0].text = "F";
        tab3Lbs[1].text = "θ";
        tab3Lbs[2].text = string.Empty;
        // The degree hint goes in the fourth label because the angle here is the second parameter.
        // For SupportAngle it is the first parameter and goes in the third label.
        tab3Lbs[3].text = "(角度制)";
        tab3Inputs[0].text = string.Empty + MathTools.round(currentLoad.paras[0]);
        //角度制与标准制转换
        float temp = MathTools.InverseTransformAngle(currentLoad.paras[1]);
        tab3Inputs[1].text = string.Empty + MathTools.round(temp);
        //加载tab3图像
        tab3Image.sprite = tab3Sp2;
        break;
      case Database.VertexLoadType.ConcMoment:
        //载荷输入框激活
        tab3Inputs[0].gameObject.SetActive(true);
        tab3Inputs[1].gameObject.SetActive(false);
        tab3Lbs[0].text = "m";
        tab3Lbs[1].text = string.Empty;
        tab3Lbs[2].text = string.Empty;
        tab3Lbs[3].text = string.Empty;
        tab3Inputs[0].text = string.Empty + MathTools.round(currentLoad.paras[0]);
        //加载tab3图像
        tab3Image.sprite = tab3Sp3;
        break;
      case Database.VertexLoadType.SupportDisp:
        //载荷输入框激活
        tab3Inputs[0].gameObject.SetActive(true);
        tab3Inputs[1].gameObject.SetActive(true);
        tab3Lbs[0].text = "Δx";
        tab3Lbs[1].text = "Δy";
        tab3Lbs[2].text = string.Empty;
        tab3Lbs[3].text = string.Empty;
        tab3Inputs[0].text = string.Empty + MathTools.round(currentLoad.paras[0]);
        tab3Inputs[1].text = string.Empty + MathTools.round(currentLoad.paras[1]);
        //加载tab3图像
        tab3Image.sprite = tab3Sp4;
        break;
      case Database.VertexLoadType.SupportAngle:
        //载荷输入框激活
        tab3Inputs[0].gameObject.SetActive(true);
        tab3Inputs[1].gameObject.SetActive(false);
        tab3Lbs[0].text = "θ";
        tab3Lbs[1].text = string.Empty;
        tab3Lbs[2].text = "(角度制)";
        tab3Lbs[3].text = string.Empty;
        //角度制与标准制转换
        float temp1 = MathTools.InverseTransformAngle(currentLoad.paras[0]);
        tab3Inputs[0].text = string.Empty + MathTools.round(temp1);
        //加载tab3图像
        tab3Image.sprite = tab3Sp5;
        break;
      case Database.VertexLoadType.NoLoad:
        //载荷输入框停用
        tab3Lbs[0].text = string.Empty;
        tab3Lbs[1].text = string.Empty;
        tab3Lbs[2].text = string.Empty;
        tab3Lbs[3].text = string.Empty;
        tab3Inputs[0].gameObject.SetActive(false);
        tab3Inputs[1].gameObject.SetActive(false);
        // currentLoad is cleared and both inputs are hidden, so no parameter edit reaches a load
        // while "no load" is shown.
        currentLoad = null;
        tab3Image.sprite = tab3Sp1;
        break;
    }
  }
}
