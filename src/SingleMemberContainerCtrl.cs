/*
 * Runs a three-tab edit panel for the first member in gameManager.processedMembers: tab 1 edits
 * its end links and number, tab 2 its stiffness and mass values, tab 3 the loads on it. OnEnable
 * finds child controls by fixed paths and wires their listeners, and loadTab1, loadTab2 and
 * loadTab3 fill a tab from the member. While code writes into the controls, isLoadTab is raised
 * and cleared 0.1 s later by Invoke, so the change listeners ignore those writes. Most edits are
 * wrapped in a before and after memento pair, and the first memento is removed when the edit is
 * rejected. Deleting goes through a confirm window, and OnDestroy redraws loads and lines.
 */
using Database;
using InterfaceClass;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Needs child objects named Title, DeleteBtn, Content1, Content2 and Content3 with the listed
/// children; a missing one makes transform.Find return null and the following GetComponent call
/// throw in OnEnable.
/// </summary>
public class SingleMemberContainerCtrl : MonoBehaviour {

    /// <summary>
    /// Reads the static instance on every access rather than caching it, so the panel always talks
    /// to whichever GameManager is current.
    /// </summary>
    private GameManager gameManager {
        get {
            return GameManager.gameManager;
        }
    }

    private SmallWindowCtrl smallWindowCtrl {
        get {
            return SmallWindowCtrl.smallWindowCtrl;
        }
    }

    /// <summary>
    /// Each loadTab method sets this to the tab it filled; loadTab1 does so only when its argument
    /// is true.
    /// </summary>
    public ResponseTab responseTab;       //当前选项卡键
    /// <summary>
    /// Read by OnEnable, which skips filling tab 1 in add mode, and by loadTab3, which then selects
    /// currentType and stores its defaults; loadTab3 resets it to false, so later calls reload
    /// stored loads instead.
    /// </summary>
    public bool isAddMode;                //设置是否为添加模式，模拟按钮点击
    /// <summary>
    /// In add mode this is the input that chooses the list entry; otherwise loadTab3 and
    /// tab3ListChanged overwrite it from the list caption.
    /// </summary>
    public MemberLoadType currentType;   //设置当前选项卡类型

    /// <summary>
    /// setLoadComponents shows Sp1 for NoLoad, Sp2 for ConcForce, Sp3 for ConcMoment, Sp4 for
    /// UniformLoad and Sp5 for Temperature.
    /// </summary>
    public Sprite tab3Sp1;      //以下5个图片存储选项卡3的5个细节图示
    public Sprite tab3Sp2;
    public Sprite tab3Sp3;
    public Sprite tab3Sp4;
    public Sprite tab3Sp5;

    private Text title;
    private Button deleteBtn;

    /// <summary>
    /// Fixed once in OnEnable to processedMembers[0], so only that member is edited even when more
    /// are selected; the collection must hold at least one member when the panel is enabled.
    /// </summary>
    private DrawMember currentMember;   //当前绘图杆件
    /// <summary>
    /// Set by loadListChange to either a stored load or a newly built one; changeForceValue writes
    /// the tab 3 inputs into it.
    /// </summary>
    private MemberLoad currentLoad;     //当前绘图杆间荷载

    /// <summary>
    /// While true every change listener returns at once, so values written by code are not treated
    /// as user edits; each place that raises it schedules setIsLoadTabFalse 0.1 s later.
    /// </summary>
    private bool isLoadTab;         //是否为加载选项卡阶段

    private Text[] tab1Lbs;
    private Dropdown[] tab1List;
    private InputField tab1Input;
    private InputField[] tab2Inputs;
    private Toggle[] tab2Toggles;
    private Dropdown tab3List;
    private Image tab3Image;
    private InputField[] tab3Inputs;
    private Text[] tab3Lbs;

    private Button btn1;
    private Button btn2;

    void OnEnable() {   //启用时加载组件
        currentMember = gameManager.processedMembers[0];

        title = transform.Find("Title").GetComponent<Text>();
        title.text = ("杆" + currentMember.ToString());
        deleteBtn = transform.Find("DeleteBtn").GetComponent<Button>();

        // Child names are numbered from 1 while the arrays start at 0, hence the i - 1 index in
        // these loops.
        tab1Lbs = new Text[2];
        for (int i = 1; i <= 2; i++) {
            tab1Lbs[i - 1] = transform.Find("Content1/Label" + i).GetComponent<Text>();
        }
        tab1List = new Dropdown[2];
        for (int i = 1; i <= 2; i++) {
            tab1List[i - 1] = transform.Find("Content1/Poplist" + i).GetComponent<Dropdown>();
        }
        tab1Input = transform.Find("Content1/Input").GetComponent<InputField>();

        tab2Inputs = new InputField[5];
        for (int i = 1; i <= 5; i++) {
            tab2Inputs[i - 1] = transform.Find("Content2/Input" + i).GetComponent<InputField>();
        }
        tab2Toggles = new Toggle[4];
        for (int i = 1; i <= 4; i++) {
            tab2Toggles[i - 1] = transform.Find("Content2/Toggle" + i).GetComponent<Toggle>();
        }

        tab3List = transform.Find("Content3/Poplist").GetComponent<Dropdown>();
        tab3Image = transform.Find("Content3/InstructImage").GetComponent<Image>();
        tab3Inputs = new InputField[4];
        for (int i = 1; i <= 4; i++) {
            tab3Inputs[i - 1] = transform.Find("Content3/Input" + i).GetComponent<InputField>();
        }
        tab3Lbs = new Text[7];
        for (int i = 1; i <= 7; i++) {
            tab3Lbs[i - 1] = transform.Find("Content3/Label" + i).GetComponent<Text>();
        }

        // The tab 1 listeners are wired before loadTab1 runs, so the writes it makes do reach
        // them; the isLoadTab flag raised inside loadTab1 is what makes them return.
        tab1List[0].onValueChanged.AddListener(tab1Lists1Changed);
        tab1List[1].onValueChanged.AddListener(tab1Lists2Changed);
        tab1Input.onValueChanged.AddListener(tab1InputChanged);
        // In add mode tab 1 is not filled here.
        loadTab1(!isAddMode);

        tab2Inputs[0].onValueChanged.AddListener(tab2Inputs1Changed);
        tab2Inputs[1].onValueChanged.AddListener(tab2Inputs2Changed);
        tab2Inputs[2].onValueChanged.AddListener(tab2Inputs3Changed);
        tab2Inputs[3].onValueChanged.AddListener(tab2Inputs4Changed);
        tab2Inputs[4].onValueChanged.AddListener(tab2Inputs5Changed);
        tab2Toggles[0].onValueChanged.AddListener(tab2Toggles1Changed);
        tab2Toggles[1].onValueChanged.AddListener(tab2Toggles2Changed);
        tab2Toggles[2].onValueChanged.AddListener(tab2Toggles3Changed);
        tab2Toggles[3].onValueChanged.AddListener(tab2Toggles4Changed);

        tab3List.onValueChanged.AddListener(tab3ListChanged);
        tab3Inputs[0].onValueChanged.AddListener(tab3Inputs1Changed);
        tab3Inputs[1].onValueChanged.AddListener(tab3Inputs2Changed);
        tab3Inputs[2].onValueChanged.AddListener(tab3Inputs3Changed);
        tab3Inputs[3].onValueChanged.AddListener(tab3Inputs4Changed);

        deleteBtn.onClick.AddListener(deleteBtnClicked);
    }

    /// <summary>
    /// Loads are screened first, then drawn at the current grid pixel size, then all lines
    /// refreshed, so the canvas matches the edits made in this panel.
    /// </summary>
    void OnDestroy() {    //释放时刷新画布
        gameManager.drawMembers.screenMemberLoads();   //防止放置超出
        gameManager.drawMembers.DrawLoads(gameManager.unitGridPixels);
        gameManager.freshAllLines();
    }

    #region ---大函数---
    /// <summary>
    /// Does nothing when value is false, not even setting responseTab. The labels show the vertex
    /// numbers of both ends, the two dropdowns are filled by setMemberLinkOptions with true for the
    /// start end and false for the end end, and the input shows the member number.
    /// </summary>
    public void loadTab1(bool value) {
        if (value) {
            responseTab = ResponseTab.Tab1;
            isLoadTab = true;
            // The timer starts before the writes below; they all run in this call, well inside the
            // 0.1 s window.
            Invoke("setIsLoadTabFalse", 0.1f);
            tab1Lbs[0].text = "左端连接\n(点 " + currentMember.startVertex + ")";
            tab1Lbs[1].text = "右端连接\n(点 " + currentMember.endVertex + ")";
            currentMember.setMemberLinkOptions(tab1List[0], true);
            currentMember.setMemberLinkOptions(tab1List[1], false);
            tab1Input.text = currentMember.no + "";
        }
    }

    /// <summary>
    /// Unlike loadTab1 and loadTab3 this ignores value and refills on every call. Each toggle
    /// mirrors the number beside it, and setting it fires its listener, which isLoadTab makes
    /// return.
    /// </summary>
    public void loadTab2(bool value) {
        responseTab = ResponseTab.Tab2;
        isLoadTab = true;
        Invoke("setIsLoadTabFalse", 0.1f);

        if (MathTools.isinfinite(currentMember.EA)) {
            tab2Toggles[0].isOn = true;
        } else {
            tab2Toggles[0].isOn = false;
        }
        tab2Inputs[0].text = currentMember.EA + "";

        if (MathTools.isinfinite(currentMember.EI)) {
            tab2Toggles[1].isOn = true;
        } else {
            tab2Toggles[1].isOn = false;
        }
        tab2Inputs[1].text = currentMember.EI + "";

        // The third toggle is shared by GA and k: it is on when GA is infinite or k is zero, e.g.
        // GA = 1, k = 0 shows it on.
        if (MathTools.isinfinite(currentMember.GA) || MathTools.isEqualZero(currentMember.k)) {
            tab2Toggles[2].isOn = true;
        } else {
            tab2Toggles[2].isOn = false;
        }
        tab2Inputs[2].text = currentMember.GA + "";
        tab2Inputs[3].text = currentMember.k + "";

        // The mass toggle writes m = 0.001, which is below 0.0011 and so reads back as on; m =
        // 0.0011 or more shows it off.
        if (currentMember.m < 0.0011) {
            tab2Toggles[3].isOn = true;
        } else {
            tab2Toggles[3].isOn = false;
        }
        tab2Inputs[4].text = currentMember.m + "";
    }

    /// <summary>
    /// Only a true value loads the tab. Without add mode the stored loads decide what is shown; in
    /// add mode the list is moved to currentType and a load of that type is built or found.
    /// </summary>
    public void loadTab3(bool value) {
        if (value) {  //此时为点击杆件按钮，根据里面存储的数据进行加载或者新放置
            responseTab = ResponseTab.Tab3;
            isLoadTab = true;
            gameManager.drawMembers.setMemberLoadOptions(tab3List, currentMember, isAddMode);  //加载列表选项
            if (!isAddMode) {     //因为不是从点击放置按钮过来的，可能会添加了预设好的杆件荷载
                // The type comes from whatever caption setMemberLoadOptions left selected;
                // loadListChange then shows a stored load or builds a new one.
                currentType = MemberLoad.getLoadType2(tab3List.captionText.text);
                loadListChange();
            } else {     //如果是添加模式，则点击添加，默认更改当前类型荷载数据
                // Setting value fires tab3ListChanged, but isLoadTab is already true so it
                // returns; loadListChange is therefore called directly on the next line.
                tab3List.value = MemberLoad.getLoadInt(currentType);   //选到对应的表
                loadListChange();
                // In add mode, every parameter of the chosen type is pushed through
                // changeForceValue. This stores the defaults just written into the inputs. Each
                // call adds its own undo pair. A load that addLoad refused is not in the list and
                // records none.
                for (int i = MemberLoad.getParasCount(currentType), j = 0; j < i && gameManager.drawMembers.loads.Contains(currentLoad); j++) {
                    changeForceValue(j);
                }
            }
            // Cleared before the flag timer so the next loadTab3 call takes the stored-load path.
            isAddMode = false;
            Invoke("setIsLoadTabFalse", 0.1f);
        }
    }

    private void setIsLoadTabFalse() {
        isLoadTab = false;
    }
    

    /// <summary>
    /// Picks the action from currentType and the caption's last character. A caption ending in 2
    /// gives '2' - '0' = 2, so the stored load number 2 of that type is shown; an ending of 0 gives
    /// 0 and is not treated as stored, so only numbers 1 to 9 are recognised.
    /// </summary>
    private void loadListChange() {   //只有更改了列表的时候才会改变
        if (currentType == MemberLoadType.NoLoad) {
            // All loads on the member are removed and the list is rebuilt with
            // setPureMemberLoadOptions. currentLoad still points at the previous load, but the
            // inputs are hidden by setLoadComponents, so the tab 3 input handlers skip and nothing
            // is written into it.
            gameManager.drawMembers.clearMemberLoads(currentMember);
            setLoadComponents(currentType, true);
            gameManager.drawMembers.DrawLoads(gameManager.unitGridPixels);   //立马刷新下载的荷载
            gameManager.drawMembers.setPureMemberLoadOptions(tab3List, currentMember);  //加载列表选项
        } else {  //无荷载就不需要存储荷载数据了
            // Reads the caption's final character; an empty caption would make the index -1 and
            // throw.
            char lastChar = tab3List.captionText.text[tab3List.captionText.text.Length - 1];
            int currentNo = lastChar - '0';
            if (currentNo > 0 && currentNo < 10) {  //点击了预设选项
                currentLoad = gameManager.drawMembers.findLoad(currentMember, currentType, currentNo);
                setLoadComponents(currentType, false);
            } else if (currentType == MemberLoadType.Temperature) {  //温度荷载每根杆件只有一个
                currentLoad = gameManager.drawMembers.findLoad(currentMember, currentType, 1);
                if (currentLoad == null) {  //还没有添加温度荷载，此时需要生成新的温度荷载
                    GameObject gameObject = gameManager.addLabel(4);
                    int parasCount = MemberLoad.getParasCount(currentType);
                    // The parameter array is zero-filled and sized by getParasCount for the type.
                    currentLoad = new MemberLoad(currentType, currentMember, gameObject, new float[parasCount]);
                    // On refusal only the alert is shown: currentLoad keeps the load that was not
                    // added and the panel still shows it as new, with no undo entry.
                    if (gameManager.drawMembers.addLoad(currentLoad)) {
                        // The memento is taken after the load is in the list, so undo can remove
                        // it; freshAllLines then draws it.
                        gameManager.mementoTaker.addMemento(currentLoad, MementoType.AddMemberLoad);
                        gameManager.freshAllLines(); //会立马刷新荷载
                    } else {
                        smallWindowCtrl.setLabel(SmallWindowState.Alert, "添加失败\n最多添加30个杆间荷载");
                    }
                    // When reached from tab3ListChanged, isLoadTab is false, so the default texts
                    // written into active inputs can reach the tab 3 input handlers and be stored
                    // in currentLoad.
                    setLoadComponents(currentType, true);
                } else {
                    setLoadComponents(currentType, false);
                }
            } else {  //如果此时是非温度荷载，需要直接生成新的非温度处的杆件荷载
                // Any other type always builds a fresh load here, so choosing a type again adds
                // another load of it rather than editing one.
                GameObject gameObject = gameManager.addLabel(4);
                int parasCount = MemberLoad.getParasCount(currentType);
                currentLoad = new MemberLoad(currentType, currentMember, gameObject, new float[parasCount]);
                if (gameManager.drawMembers.addLoad(currentLoad)) {
                    gameManager.mementoTaker.addMemento(currentLoad, MementoType.AddMemberLoad);
                    gameManager.freshAllLines(); //会立马刷新荷载
                } else {
                    smallWindowCtrl.setLabel(SmallWindowState.Alert, "添加失败\n最多30个杆间荷载");
                }
                setLoadComponents(currentType, true);
            }
        }
    }

    /// <summary>
    /// The parameter currentType shadows the field of the same name. The counts of visible inputs
    /// are 0 for NoLoad, 3 for ConcForce, 2 for ConcMoment, 3 for UniformLoad and 4 for
    /// Temperature. isNewLoad writes fixed defaults; otherwise the stored parameters are shown
    /// through MathTools.round. A type with no case leaves the panel unchanged.
    /// </summary>
    private void setLoadComponents(MemberLoadType currentType, bool isNewLoad = true) {   //设置面板上的组件，不包括Option列表
        switch (currentType) {
            case MemberLoadType.NoLoad:
                for (int i = 0; i <= 6; i++) {
                    tab3Lbs[i].text = string.Empty;
                }
                for (int i = 0; i < 4; i++) {
                    tab3Inputs[i].gameObject.SetActive(false);
                }
                tab3Image.sprite = tab3Sp1;
                break;
            case MemberLoadType.ConcForce:
                //设置label的值
                tab3Lbs[0].text = "F";
                tab3Lbs[1].text = string.Empty;
                tab3Lbs[2].text = "a";
                tab3Lbs[3].text = "杆件处";
                tab3Lbs[4].text = "θ";
                tab3Lbs[5].text = "(角度制)";
                tab3Lbs[6].text = string.Empty;
                //设置面板可见化
                for (int i = 0; i < 3; i++) {
                    tab3Inputs[i].gameObject.SetActive(true);
                }
                tab3Inputs[3].gameObject.SetActive(false);
                //赋值
                if (isNewLoad) {
                    tab3Inputs[0].text = "0";
                    tab3Inputs[1].text = "0.5";
                    tab3Inputs[2].text = "270";
                } else {
                    tab3Inputs[0].text = MathTools.round(currentLoad.paras[0]);
                    tab3Inputs[1].text = MathTools.round(currentLoad.paras[1]);
                    // Only the angle passes through MathTools.InverseTransformAngle before
                    // display; the other fields are shown as stored.
                    float showValue = MathTools.InverseTransformAngle(currentLoad.paras[2]);
                    tab3Inputs[2].text = MathTools.round(showValue);
                }
                tab3Image.sprite = tab3Sp2;
                break;
            case MemberLoadType.ConcMoment:
                tab3Lbs[0].text = "m";
                tab3Lbs[1].text = string.Empty;
                tab3Lbs[2].text = "a";
                tab3Lbs[3].text = "杆件处";
                tab3Lbs[4].text = string.Empty;
                tab3Lbs[5].text = string.Empty;
                tab3Lbs[6].text = string.Empty;
                for (int i = 0; i < 2; i++) {
                    tab3Inputs[i].gameObject.SetActive(true);
                }
                tab3Inputs[2].gameObject.SetActive(false);
                tab3Inputs[3].gameObject.SetActive(false);
                if (isNewLoad) {
                    tab3Inputs[0].text = "0";
                    tab3Inputs[1].text = "0.5";
                } else {
                    tab3Inputs[0].text = MathTools.round(currentLoad.paras[0]);
                    tab3Inputs[1].text = MathTools.round(currentLoad.paras[1]);
                }
                tab3Image.sprite = tab3Sp3;
                break;
            case MemberLoadType.UniformLoad:
                tab3Lbs[0].text = "q";
                tab3Lbs[1].text = string.Empty;
                tab3Lbs[2].text = "a";
                tab3Lbs[3].text = "杆件处";
                tab3Lbs[4].text = "b";
                tab3Lbs[5].text = "杆件处";
                tab3Lbs[6].text = string.Empty;
                //设置面板可见化
                for (int i = 0; i < 3; i++) {
                    tab3Inputs[i].gameObject.SetActive(true);
                }
                tab3Inputs[3].gameObject.SetActive(false);
                // New uniform load defaults: q = 0 from a = 0 to b = 1.
                if (isNewLoad) {
                    tab3Inputs[0].text = "0";
                    tab3Inputs[1].text = "0";
                    tab3Inputs[2].text = "1";
                } else {
                    tab3Inputs[0].text = MathTools.round(currentLoad.paras[0]);
                    tab3Inputs[1].text = MathTools.round(currentLoad.paras[1]);
                    tab3Inputs[2].text = MathTools.round(currentLoad.paras[2]);
                }
                tab3Image.sprite = tab3Sp4;
                break;
            case MemberLoadType.Temperature:
                //设置label的值
                tab3Lbs[0].text = "t1";
                tab3Lbs[1].text = "(摄氏度)";
                tab3Lbs[2].text = "t2:";
                tab3Lbs[3].text = "(摄氏度)";
                tab3Lbs[4].text = "α";
                tab3Lbs[5].text = string.Empty;
                tab3Lbs[6].text = "h";
                //设置面板可见化
                for (int i = 0; i < 4; i++) {
                    tab3Inputs[i].gameObject.SetActive(true);
                }
                // New temperature defaults: t1 = 0, t2 = 0, α = 1 and h = 0.1.
                if (isNewLoad) {
                    tab3Inputs[0].text = "0";
                    tab3Inputs[1].text = "0";
                    tab3Inputs[2].text = "1";
                    tab3Inputs[3].text = "0.1";
                } else {
                    tab3Inputs[0].text = MathTools.round(currentLoad.paras[0]);
                    tab3Inputs[1].text = MathTools.round(currentLoad.paras[1]);
                    tab3Inputs[2].text = MathTools.round(currentLoad.paras[2]);
                    tab3Inputs[3].text = MathTools.round(currentLoad.paras[3]);
                }
                tab3Image.sprite = tab3Sp5;
                break;
        }
    }
    #endregion

    #region ---更改物理量数值---
    /// <summary>
    /// Takes a before memento, then asks currentLoad.setValue to parse the text of input n into
    /// parameter n. On success the lines are redrawn and an after memento completes the undo pair;
    /// on failure the before memento is removed, so text that does not parse leaves no undo entry.
    /// currentLoad must be set, and n must be within its parameter count.
    /// </summary>
    public void changeForceValue(int n) {
        gameManager.mementoTaker.addMemento(currentLoad, MementoType.ModifyMemberLoad);
        string textValue = tab3Inputs[n].text;
        if (currentLoad.setValue(n, textValue)) {
            gameManager.freshAllLines();
            gameManager.mementoTaker.addMemento(currentLoad, MementoType.ModifyMemberLoad);
        } else {
            gameManager.mementoTaker.removeLastMemento();
        }
    }

    /// <summary>
    /// The dropdown index is cast straight to MemberLink, so option i stands for the enum value i.
    /// </summary>
    private void tab1Lists1Changed(int value) {
        if (!isLoadTab) {
            MemberLink  valueLink = (MemberLink)value;
            if (valueLink != currentMember.startLink) {       //只有与原来不同时才添加备忘录记录
                gameManager.mementoTaker.addMemento(currentMember, MementoType.ModifyMember);
                // changeMemberLink is given true for the start end here and false in
                // tab1Lists2Changed.
                gameManager.drawVertices.changeMemberLink(currentMember, valueLink, true);
                gameManager.freshAllLines();
                gameManager.mementoTaker.addMemento(currentMember, MementoType.ModifyMember);
            } else {
                smallWindowCtrl.setLabel(SmallWindowState.Alert, "修改失败\n所赋值相同");
            }
        }
    }

    private void tab1Lists2Changed(int value) {
        if (!isLoadTab) {
            MemberLink valueLink = (MemberLink)value;
            if (valueLink != currentMember.endLink) {       //只有与原来不同时才添加备忘录记录
                gameManager.mementoTaker.addMemento(currentMember, MementoType.ModifyMember);
                gameManager.drawVertices.changeMemberLink(currentMember, valueLink, false);
                gameManager.freshAllLines();
                gameManager.mementoTaker.addMemento(currentMember, MementoType.ModifyMember);
            } else {
                smallWindowCtrl.setLabel(SmallWindowState.Alert, "修改失败\n所赋值相同");
            }
        }
    }

    /// <summary>
    /// A successful renumber updates the title and empties the whole undo history, so it cannot be
    /// undone and older steps are lost; a rejected one only shows an alert.
    /// </summary>
    private void tab1InputChanged(string valueStr) {
        if (!isLoadTab) {
            if (gameManager.drawMembers.changeNo(currentMember, valueStr)) {
                title.text = "杆" + currentMember.ToString();
                gameManager.mementoTaker.clear();
            } else {
                smallWindowCtrl.setLabel(SmallWindowState.Alert, "修改失败\n杆件号不能超过50");
            }
        }
    }

    private void tab2Inputs1Changed(string valueStr) {
        if (isLoadTab) {
            return;
        }
        // Raising the flag here also makes every other change listener return for the next 0.1 s,
        // not only the toggle.
        isLoadTab = true; //避免调用下面的toggle函数    
        Invoke("setIsLoadTabFalse", 0.1f);
        gameManager.mementoTaker.addMemento(currentMember, MementoType.ModifyMember);
        if (currentMember.changeEA(valueStr)) {
            if (MathTools.isinfinite(currentMember.EA)) {
                tab2Toggles[0].isOn = true;
            } else {
                tab2Toggles[0].isOn = false;
            }
            gameManager.freshAllLines();
            gameManager.mementoTaker.addMemento(currentMember, MementoType.ModifyMember);
        } else {
            gameManager.mementoTaker.removeLastMemento();
        }
    }

    /// <summary>
    /// Turning the toggle on sets EA to MathTools.infinite; turning it off resets EA to
    /// SettingParas.defaultEA, not to its previous value. The text written to the input fires
    /// tab2Inputs1Changed, which the raised flag turns back.
    /// </summary>
    private void tab2Toggles1Changed(bool value) {
        if (!isLoadTab) {
            isLoadTab = true; //避免调用下面的toggle函数
            Invoke("setIsLoadTabFalse", 0.1f);
            gameManager.mementoTaker.addMemento(currentMember, MementoType.ModifyMember);
            if (tab2Toggles[0].isOn) {
                currentMember.EA = MathTools.infinite;
                tab2Inputs[0].text = MathTools.infinite + "";
            } else {
                currentMember.EA = SettingParas.defaultEA;
                tab2Inputs[0].text = SettingParas.defaultEA + "";
            }
            gameManager.mementoTaker.addMemento(currentMember, MementoType.ModifyMember);
            gameManager.freshAllLines();
        }
    }

    /// <summary>
    /// Same flow as the EA input, for EI and toggle 2.
    /// </summary>
    private void tab2Inputs2Changed(string valueStr) {
        if (isLoadTab) {
            return;
        }
        isLoadTab = true; //避免调用下面的toggle函数
        Invoke("setIsLoadTabFalse", 0.1f);
        gameManager.mementoTaker.addMemento(currentMember, MementoType.ModifyMember);
        if (currentMember.changeEI(valueStr)) {
            if (MathTools.isinfinite(currentMember.EI)) {
                tab2Toggles[1].isOn = true;
            } else {
                tab2Toggles[1].isOn = false;
            }
            gameManager.freshAllLines();
            gameManager.mementoTaker.addMemento(currentMember, MementoType.ModifyMember);
        } else {
            gameManager.mementoTaker.removeLastMemento();
        }
    }

    /// <summary>
    /// Same flow as the EA toggle, for EI, resetting to SettingParas.defaultEI.
    /// </summary>
    private void tab2Toggles2Changed(bool value) {
        if (!isLoadTab) {
            isLoadTab = true; //避免调用下面的toggle函数
            Invoke("setIsLoadTabFalse", 0.1f);
            gameManager.mementoTaker.addMemento(currentMember, MementoType.ModifyMember);
            if (tab2Toggles[1].isOn) {
                currentMember.EI = MathTools.infinite;
                tab2Inputs[1].text = MathTools.infinite + "";
            } else {
                currentMember.EI = SettingParas.defaultEI;
                tab2Inputs[1].text = SettingParas.defaultEI + "";
            }
            gameManager.mementoTaker.addMemento(currentMember, MementoType.ModifyMember);
            gameManager.freshAllLines();
        }
    }

    /// <summary>
    /// GA input: only an infinite GA turns toggle 3 on. Unlike EA and EI, this and the k and m
    /// handlers do not call freshAllLines.
    /// </summary>
    private void tab2Inputs3Changed(string valueStr) {
        if (!isLoadTab) {
            isLoadTab = true; //避免调用下面的toggle函数
            Invoke("setIsLoadTabFalse", 0.1f);
            gameManager.mementoTaker.addMemento(currentMember, MementoType.ModifyMember);
            if (currentMember.changeGA(valueStr)) {
                if (MathTools.isinfinite(currentMember.GA)) {
                    tab2Toggles[2].isOn = true;
                } else {
                    tab2Toggles[2].isOn = false;
                }
                gameManager.mementoTaker.addMemento(currentMember, MementoType.ModifyMember);
            } else {
                gameManager.mementoTaker.removeLastMemento();
            }
        }
    }

    /// <summary>
    /// k shares toggle 3 with GA: k = 0 turns it on, and any other k turns it off even if GA is
    /// infinite, e.g. GA infinite with k = 1.2 shows it off.
    /// </summary>
    private void tab2Inputs4Changed(string valueStr) {
        if (!isLoadTab) {
            isLoadTab = true; //避免调用下面的toggle函数
            Invoke("setIsLoadTabFalse", 0.1f);
            gameManager.mementoTaker.addMemento(currentMember, MementoType.ModifyMember);
            if (currentMember.changek(valueStr)) {
                if (MathTools.isEqualZero(currentMember.k)) {
                    tab2Toggles[2].isOn = true;
                } else {
                    tab2Toggles[2].isOn = false;
                }
                gameManager.mementoTaker.addMemento(currentMember, MementoType.ModifyMember);
            } else {
                gameManager.mementoTaker.removeLastMemento();
            }
        }
    }

    /// <summary>
    /// On sets GA to infinite and k to 0; off sets fixed values GA = 1 and k = 1.2 in both the
    /// member and the inputs.
    /// </summary>
    private void tab2Toggles3Changed(bool value) {
        if (!isLoadTab) {
            isLoadTab = true; //避免调用下面的toggle函数
            Invoke("setIsLoadTabFalse", 0.1f);
            gameManager.mementoTaker.addMemento(currentMember, MementoType.ModifyMember);
            if (tab2Toggles[2].isOn) {
                currentMember.GA = MathTools.infinite;
                tab2Inputs[2].text = "" + MathTools.infinite;
                currentMember.k = 0;
                tab2Inputs[3].text = "0";
            } else {
                currentMember.GA = 1;
                currentMember.k = 1.2f;
                tab2Inputs[2].text = "1";
                tab2Inputs[3].text = "1.2";
            }
            gameManager.mementoTaker.addMemento(currentMember, MementoType.ModifyMember);
        }
    }

    private void tab2Inputs5Changed(string valueStr) {
        if (!isLoadTab) {
            isLoadTab = true; //避免调用下面的toggle函数
            Invoke("setIsLoadTabFalse", 0.1f);
            gameManager.mementoTaker.addMemento(currentMember, MementoType.ModifyMember);
            if (currentMember.changem(valueStr)) {
                // The threshold sits just above 0.001, so the value the mass toggle writes counts
                // as on, while 0.002 turns it off.
                if (currentMember.m < 0.00109f) {  //要写小于等于，不然输入0.001会无效
                    tab2Toggles[3].isOn = true;
                } else {
                    tab2Toggles[3].isOn = false;
                }
                gameManager.mementoTaker.addMemento(currentMember, MementoType.ModifyMember);
            } else {
                gameManager.mementoTaker.removeLastMemento();
            }
        }
    }

    /// <summary>
    /// On writes m = 0.001, which the threshold in tab2Inputs5Changed reads as on; off restores
    /// SettingParas.defaultMemberm.
    /// </summary>
    private void tab2Toggles4Changed(bool value) {
        if (!isLoadTab) {
            isLoadTab = true; //避免调用下面的toggle函数
            Invoke("setIsLoadTabFalse", 0.1f);
            gameManager.mementoTaker.addMemento(currentMember, MementoType.ModifyMember);
            if (tab2Toggles[3].isOn) {
                currentMember.m = 0.001f;
                tab2Inputs[4].text = "0.001";
            } else {
                currentMember.m = SettingParas.defaultMemberm;
                tab2Inputs[4].text = MathTools.round(SettingParas.defaultMemberm);
            }
            gameManager.mementoTaker.addMemento(currentMember, MementoType.ModifyMember);
        }
    }

    /// <summary>
    /// The type is read from the caption text rather than from the index value.
    /// </summary>
    private void tab3ListChanged(int value) {
        if (!isLoadTab) {
            currentType = MemberLoad.getLoadType2(tab3List.captionText.text);
            loadListChange();
        }
    }

    private void tab3Inputs1Changed(string valueStr) {
        // Hidden inputs are skipped, so only the parameters of the current type are ever written;
        // the same check guards the three handlers below.
        if (!isLoadTab && tab3Inputs[0].gameObject.activeSelf) {
            changeForceValue(0);
        }
    }

    private void tab3Inputs2Changed(string valueStr) {
        if (!isLoadTab && tab3Inputs[1].gameObject.activeSelf) {
            changeForceValue(1);
        }
    }

    private void tab3Inputs3Changed(string valueStr) {
        if (!isLoadTab && tab3Inputs[2].gameObject.activeSelf) {
            changeForceValue(2);
        }
    }

    private void tab3Inputs4Changed(string valueStr) {
        if (!isLoadTab && tab3Inputs[3].gameObject.activeSelf) {
            changeForceValue(3);
        }
    }
    #endregion

    /// <summary>
    /// Builds a confirm window each click and wires its Btn1 to the delete and its Btn2 to the
    /// cancel.
    /// </summary>
    private void deleteBtnClicked() {
        GameObject winObj = gameManager.addMemberDeleteWindow();
        btn1 = winObj.transform.Find("Btn1").GetComponent<Button>();
        btn1.onClick.AddListener(btn1Clicked);
        btn2 = winObj.transform.Find("Btn2").GetComponent<Button>();
        btn2.onClick.AddListener(btn2Clicked);
    }

    /// <summary>
    /// Deletes every selected vertex and then every selected member, not just the member shown in
    /// the title, then redraws, empties the undo history, updates the side buttons and closes both
    /// the confirm window and this panel.
    /// </summary>
    private void btn1Clicked() {
        foreach(DrawVertex drawVertex in gameManager.processedVertices) {
            gameManager.deleteVertex(drawVertex);
        }
        foreach (DrawMember drawMember in gameManager.processedMembers) {
            gameManager.deleteMember(drawMember);
        }
        // The selections are cleared only after both loops finish, since changing a List during
        // its foreach would throw.
        gameManager.processedMembers.Clear();
        gameManager.processedVertices.Clear(); 
        gameManager.freshAllLines();
        gameManager.mementoTaker.clear();
        SideBtnsCtrl.sideCtrl.setSideBtnImageWhenUndo();
        SideBtnsCtrl.sideCtrl.setSideBtnImageWhenSelected();
        smallWindowCtrl.setActiveFalse();
        GetComponent<ContainerCtrl>().closeThisContainer();
    }

    /// <summary>
    /// Cancel only hides the confirm window; the selection and this panel stay as they were.
    /// </summary>
    private void btn2Clicked() {
        smallWindowCtrl.setActiveFalse();
    }
}
