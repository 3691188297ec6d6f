/*
 * Runs a dynamics dialog for the current frame. It first checks that the structure is
 * geometrically stable. It then lets the user add degrees of freedom, each either a lumped mass at
 * a fraction along a member or a member made rigid, and draws each one on screen. Tab 1 controls
 * feed m, currentMember and the scrollbar position into tab1BtnClicked, which builds a FreeDegree
 * and keeps it only if addShowInfo accepts it. freshShowLine redraws every accepted entry of
 * showInfos each frame into one VectorLine. Tab 2's loadTab2 stiffens rigid members in the shared
 * PostMethod, builds flxMethod and prints its forces, and the checkbox handlers then read M,
 * flexibility, stiffness and mode shapes from that flxMethod.
 */
using UnityEngine;
using UnityEngine.UI;
using Database;
using System.Collections.Generic;
using Vectrosity;
using AlgorithmUsingPostMethod;

public class MotionEqContainerCtrl : MonoBehaviour {

    private bool isNullMember;  //模型中没有合条件杆件
    /// <summary>
    /// Set by tab1Inputs3Changed when typed text moves the scrollbar, so that tab1BarChanged does
    /// not overwrite what the user is typing; setInputChangeFalse clears it 0.1 s later.
    /// </summary>
    private bool inputChange;   //inputText的改动有两种来源
    private List<FreeDegree> freeDegrees;   //自由度的容器
    /// <summary>
    /// indx is 1 for a lumped mass, drawn as a circle at scalePos along the member, and 3 for a
    /// rigid member, drawn as two parallel lines; elemNo is 1-based and read as members[elemNo -
    /// 1].
    /// </summary>
    protected class ShowLineInfo {      //增加自由度时记录图形的相关信息
        public ShowLineInfo(int indx,int no,float scalePos) {
            this.indx = indx;
            this.elemNo = no;
            this.scalePos = scalePos;
        }
        /// <summary>
        /// Used for rigid members, where scalePos keeps its default of 0.
        /// </summary>
        public ShowLineInfo(int indx, int no) {
            this.indx = indx;
            this.elemNo = no;
        }
        public int indx;
        public int elemNo;
        public float scalePos;
    }
    /// <summary>
    /// Can hold fewer entries than freeDegrees, because a degree at an already drawn mass position
    /// adds no entry; the list order fixes each entry's 50-point slot in showLine.
    /// </summary>
    private List<ShowLineInfo> showInfos;
    private DrawMember currentMember;   //记录添加自由度中输入的杆件号所对应的杆件
    /// <summary>
    /// Becomes 0 when Input1 does not parse, since float.TryParse sets its out value to 0 on
    /// failure.
    /// </summary>
    private float m;    //记录添加自由度中输入的集中质量
    private VectorLine showLine;    //若添加自由度时数据不冲突，要在界面上显示的线
    private FlexibilityMethod flxMethod;    //柔度法

    #region 与tab1相关
    //tab1中的控件
    private Text[] tab1Lbs;
    private Dropdown[] tab1Lists;
    private InputField[] tab1Inputs;
    private Button tab1Btn;
    private Scrollbar tab1Bar;
    #endregion
    #region 与tab2相关
    //tab2中的控件
    private Toggle[] tab2Cbxs;
    private Text[] tab2Lbs;
    #endregion

    private GameManager gameManager {
        get { return GameManager.gameManager; }
    }
    private SmallWindowCtrl smallWindowCtrl {
        get { return SmallWindowCtrl.smallWindowCtrl; }
    }
    void OnEnable() {
        //清楚上一次作用的结果
        gameManager.destroyMemberForces();
        // Rebuilt from the drawn vertices and members on every opening; its postMethod is the
        // object that setRigidMember later edits and FlexibilityMethod solves.
        gameManager.infos = new Transition.TransitionInfo(gameManager.drawVertices, gameManager.drawMembers);
        int vCount;
        int[] restrains;
        Matrix RT;
        // Only a structure the analysis marks as Stable is handled; any other mode closes the
        // window at once, and isNullMember makes OnDestroy show the alert instead of destroying a
        // line that was never made.
        if (gameManager.infos.postMethod.geometricVariabilityAnalysis(out vCount, out RT, out restrains) != PostMethod.GeometricMode.Stable) {
            isNullMember = true;
            GetComponent<ContainerCtrl>().closeThisContainer();
            return;
        }
        #region tab1初始化
        tab1Lbs = new Text[3];
        for (int i = 1; i <= 3; i++) {
            tab1Lbs[i - 1] = transform.Find("Content1/Label" + i).GetComponent<Text>();
        }
        tab1Lists = new Dropdown[2];
        for (int i = 1; i <= 2; i++) {
            tab1Lists[i - 1] = transform.Find("Content1/Poplist" + i).GetComponent<Dropdown>();
        }
        tab1Inputs = new InputField[3];
        for (int i = 1; i <= 3; i++) {
            tab1Inputs[i - 1] = transform.Find("Content1/Input" + i).GetComponent<InputField>();
        }
        tab1Btn = transform.Find("Content1/Btn").GetComponent<Button>();
        tab1Bar = transform.Find("Content1/Scrollbar").GetComponent<Scrollbar>();
        setTab1ComponentsActive(true);
        // Defaults are the setting's mass, the first member, and the scrollbar's current value as
        // the fraction along that member.
        tab1Inputs[0].text = "" + InterfaceClass.SettingParas.defaultMemberm;
        m = InterfaceClass.SettingParas.defaultMemberm;
        tab1Inputs[1].text = gameManager.drawMembers.members[0].no + "";
        currentMember = gameManager.drawMembers.members[0];
        tab1Lbs[1].text = "距离左端" + currentMember.startVertex;
        tab1Inputs[2].text = "" + tab1Bar.value;
        #endregion
        #region tab2初始化
        tab2Cbxs = new Toggle[4];
        for (int i = 1; i <= 4; i++) {
            tab2Cbxs[i - 1] = transform.Find("Content2/Checkbox" + i).GetComponent<Toggle>();
        }
        tab2Lbs = new Text[2];
        for (int i = 1; i <= 2; i++) {
            tab2Lbs[i - 1] = transform.Find("Content2/Label" + i).GetComponent<Text>();
        }
        #endregion
        freeDegrees = new List<FreeDegree>();
        showInfos = new List<ShowLineInfo>();
        // Starts with no points; freshShowLine resizes it every frame to fit showInfos.
        showLine = new VectorLine("MotionEqShowLine", new List<Vector2>(0), gameManager.texture_genericLine, InterfaceClass.SettingParas.lineWidth);
        showLine.color = Color.blue;
        //重连接界面杆件与输入范围中杆件对应
        gameManager.screenMemberLink();
        // Listeners are added after the defaults above are written, so that setting those texts
        // does not yet run any handler.
        tab1Inputs[0].onValueChanged.AddListener(tab1Inputs1Changed);
        tab1Inputs[1].onValueChanged.AddListener(tab1Inputs2Changed);
        tab1Inputs[2].onValueChanged.AddListener(tab1Inputs3Changed);
        tab1Lists[0].onValueChanged.AddListener(tab1Lists1Changed);
        tab1Bar.onValueChanged.AddListener(tab1BarChanged);
        tab1Btn.onClick.AddListener(tab1BtnClicked);
        tab2Cbxs[0].onValueChanged.AddListener(tab2Cbxs1Changed);
        tab2Cbxs[1].onValueChanged.AddListener(tab2Cbxs2Changed);
        tab2Cbxs[2].onValueChanged.AddListener(tab2Cbxs3Changed);
        tab2Cbxs[3].onValueChanged.AddListener(tab2Cbxs4Changed);
    }

    /// <summary>
    /// Mass mode (true) shows the position label, bar and input and offers x and y; rigid mode
    /// hides them and also offers m, which tab1BtnClicked turns into direction 3.
    /// </summary>
    private void setTab1ComponentsActive(bool isAcitve) {
        tab1Lbs[1].gameObject.SetActive(isAcitve);
        tab1Lbs[2].gameObject.SetActive(isAcitve);
        tab1Bar.gameObject.SetActive(isAcitve);
        tab1Inputs[2].gameObject.SetActive(isAcitve);
        tab1Lists[1].options.Clear();
        if (isAcitve) {
            tab1Lists[1].options.Add(new Dropdown.OptionData("x(局部)"));
            tab1Lists[1].options.Add(new Dropdown.OptionData("y(局部)"));
        }
        else {
            tab1Lists[1].options.Add(new Dropdown.OptionData("x(局部)"));
            tab1Lists[1].options.Add(new Dropdown.OptionData("y(局部)"));
            tab1Lists[1].options.Add(new Dropdown.OptionData("m"));
        }
        // The caption is set by hand so that it matches the first option of the rebuilt list.
        tab1Lists[1].captionText.text = "x(局部)";
    }

    void Update() {
        freshShowLine();
    }

    private void freshShowLine() {
        int count = showInfos.Count;
        // Each entry owns 50 points, so with three entries the line has 150 points and the second
        // entry writes points 50 to 99.
        showLine.Resize(count * 50);
        for (int i = 0; i < count; i++) {
            int startIndx = i * 50;
            ShowLineInfo info = showInfos[i];
            DrawMember member = gameManager.drawMembers.members[info.elemNo - 1];
            if (info.indx==1) {  //添加弹簧
                // Screen position at scalePos along the member; for example, 0.25 lies a quarter
                // of the way from the start vertex to the end vertex.
                Vector2 point = member.startVertex.screenPos + info.scalePos * (member.endVertex.screenPos - member.startVertex.screenPos);
                //（半径看起来不能太大，太大了影响观看杆件）
                float r = member.screenLength / 10.0f;
                // A tenth of the screen length is used only for members of length 2 or less;
                // longer members use the fixed massBallR.
                if (member.length > 2) {
                    r = InterfaceClass.SettingParas.massBallR;
                }
                showLine.MakeCircle(point, r, 25, 0, startIndx);
            }
            else {  //添加刚杆
                float cosA = Mathf.Cos(member.angle);
                float sinA = Mathf.Sin(member.angle);
                int lineIndex = startIndx;
                // Reads the member's first two points in membersLine, which is indexed here with a
                // stride of 102 points per member.
                int sourceL = (info.elemNo - 1) * 102;
                // (-sinA, cosA) is the unit normal of the member, so the two segments lie 2 units
                // on either side of it.
                showLine.points2[lineIndex++] = gameManager.drawMembers.membersLine.points2[sourceL] + 2 * new Vector2(-sinA, cosA);
                showLine.points2[lineIndex++] = gameManager.drawMembers.membersLine.points2[sourceL + 1] + 2 * new Vector2(-sinA, cosA);
                showLine.points2[lineIndex++] = gameManager.drawMembers.membersLine.points2[sourceL] - 2 * new Vector2(-sinA, cosA);
                showLine.points2[lineIndex++] = gameManager.drawMembers.membersLine.points2[sourceL + 1] - 2*new Vector2(-sinA, cosA);
                // The points from lineIndex to the end of this entry's 50-point slot go to
                // DrawTools.resetLines.
                DrawTools.resetLines(showLine, lineIndex, startIndx + 49);
            } 
        }
        showLine.Draw();
    }

    void OnDestroy() {
        // When the structure was rejected, showLine was never created, so only the alert is shown.
        if (isNullMember) {
            smallWindowCtrl.setLabel(SmallWindowState.Alert, "无法解答此结构");
        }
        else {
            VectorLine.Destroy(ref showLine);
        }
    }

    //inputchange == false 方法
    void setInputChangeFalse() {
        inputChange = false;
    }

    #region tab2方法
    //tab2中toggle改变方法
    public void loadTab2(bool value) {  
        if (value) {
            // With no degrees, both labels are emptied and flxMethod is left as it was.
            if (freeDegrees.Count < 1) {
                tab2Lbs[0].text = "";
                tab2Lbs[1].text = "";
                return;
            }
            // Rigid members are stiffened before FlexibilityMethod is built, so that the solve
            // uses them.
            setRigidMember(gameManager.infos.postMethod);
            flxMethod = new FlexibilityMethod(gameManager.infos.postMethod, freeDegrees.ToArray());
            double[] restrainForces = flxMethod.FlexibilitySolve();
            tab2Lbs[0].text = "";
            for (int i = 0; i < restrainForces.Length; i++) {
                tab2Lbs[0].text += MathTools.round(restrainForces[i]) + "  ";
            }
            // The 0.1 s delay runs loadTab2Helper, which turns on the first checkbox and shows M.
            Invoke("loadTab2Helper", 0.1f);
        }
    }

    //loadtab2()的辅助方法
    void loadTab2Helper() {
        tab2Cbxs[0].isOn = true;
        // Set directly as well, because assigning isOn = true to a toggle that is already on
        // raises no onValueChanged.
        tab2Lbs[1].text = flxMethod.M.ToString();
    }
    #endregion

    /// <summary>
    /// 尝试添加一组自由度信息，若不成功返回false，否则为true.
    /// </summary>
    /// <param name="currentDegree"></param>
    /// <returns></returns>
    bool addShowInfo(FreeDegree currentDegree) {
        // A member can hold several lumped masses at different positions but only one rigid-bar
        // entry; any degree is only allowed if isContainsCurrentDegree finds no clash, and a new
        // position also adds a drawing entry.
        foreach (ShowLineInfo info in showInfos) {
            // The first showInfos entry on the same member decides the outcome. For example, if a
            // mass at 0.5 exists on member 2, a new mass at 0.3 adds a second circle, while one at
            // 0.5 adds none but passes if its direction differs.
            if (info.elemNo == currentDegree.elemNo) {
                if (currentDegree.indx == 1) {
                    float currentPos = (float)currentDegree.otherParas[0];
                    if (!MathTools.isEqual(currentPos, info.scalePos)) {
                        if (!isContainsCurrentDegree(currentDegree)) {
                            return false;
                        }
                        ShowLineInfo currentInfo = new ShowLineInfo(1, currentDegree.elemNo, currentPos);
                        showInfos.Add(currentInfo);
                        return true;
                    }
                    else {
                        return isContainsCurrentDegree(currentDegree);//集中力弹簧，检查位置，已用过不能继续
                    }
                }
                else {
                    return isContainsCurrentDegree(currentDegree);//刚杆，已用过不能继续
                }
            }
        }
        // No entry exists yet for this member, so the degree is accepted and drawn without a clash
        // check.
        if (currentDegree.indx == 1) {
            ShowLineInfo currentInfo = new ShowLineInfo(1, currentDegree.elemNo, (float)currentDegree.otherParas[0]);
            showInfos.Add(currentInfo);
        }
        else {
            ShowLineInfo currentInfo = new ShowLineInfo(3, currentDegree.elemNo);
            showInfos.Add(currentInfo);
        }
        return true;
    }

    /// <summary>
    /// Returns false on a clash and true otherwise. An existing mass clashes with a rigid degree,
    /// or with a mass at an equal position and the same direction. An existing rigid degree clashes
    /// with any degree in the same direction. Example: a mass at 0.5 in direction 1 blocks another
    /// at 0.5 in direction 1 but not one in direction 2.
    /// </summary>
    bool isContainsCurrentDegree(FreeDegree currentDegree) {
        foreach (FreeDegree d in freeDegrees) {
            if (d.elemNo == currentDegree.elemNo) {
                if (d.indx == 1) {
                    if (currentDegree.indx == 1) {
                        if (MathTools.isEqual(d.otherParas[0], currentDegree.otherParas[0])&&currentDegree.localDirection==d.localDirection) {
                            return false;
                        }
                    }
                    else
                        return false;
                }
                else {
                    if (currentDegree.localDirection == d.localDirection)
                        return false;
                }
            }
        }
        return true;
    }
    void setRigidMember(PostMethod postMethod) {
        foreach (ShowLineInfo info in showInfos) {
            if (info.indx != 1) {
                // Every non-mass entry gets EA and EI set to MathTools.infinite on the shared
                // postMethod element, which makes that member rigid in the solve.
                postMethod.elements[info.elemNo - 1].EA = MathTools.infinite;
                postMethod.elements[info.elemNo - 1].EI = MathTools.infinite;
            }
        }
    }

    #region tab1 控件监听事件
    //输入集中质量
    void tab1Inputs1Changed(string valueStr) {
        // A bad value raises the alert but leaves m at 0, which would then be used by the next
        // added degree.
        if (!float.TryParse(valueStr,out m)) {
            smallWindowCtrl.setLabel(SmallWindowState.Alert, "输入数据有误，请修改");
        }
    }
    //输入杆件号，找到对应杆件
    void tab1Inputs2Changed(string valueStr) {
        int memberNo;
        if (int.TryParse(valueStr, out memberNo)) {
            // A null result makes tab1BtnClicked report that the member does not exist.
            currentMember = gameManager.drawMembers.findMember(memberNo);
            if (currentMember!=null) {
                tab1Lbs[1].text = "距离左端" + currentMember.startVertex;
            }
            else {
                smallWindowCtrl.setLabel(SmallWindowState.Alert, "无该杆件\n或该杆件不合条件");
            }
        }
        else {
            smallWindowCtrl.setLabel(SmallWindowState.Alert, "输入数据有误，请修改");
        }
    }
    //输入杆件位置
    void tab1Inputs3Changed(string valueStr) {
        float indx = 0;
        if (float.TryParse(valueStr, out indx)) {
            // The value is clamped to [0, 1], so typing 1.7 moves the bar to 1.
            if (indx < 0) indx = 0;
            else if (indx > 1) indx = 1;
            // Changing the scrollbar value fires tab1BarChanged, which reads this flag to decide
            // whether to rewrite the text.
            inputChange = tab1Bar.value != indx;
            tab1Bar.value = indx;
        }
    }

    void tab1Lists1Changed(int value) {
        // Option 0 is the lumped mass (type 1); any other option is a rigid member (type 3).
        if (tab1Lists[0].value == 0) {
            setTab1ComponentsActive(true);
        }
        else {
            setTab1ComponentsActive(false);
        } 
    }

    //滚动条改变位置
    void tab1BarChanged(float value) {
        if (!inputChange) {
            // Runs only when the bar itself was dragged; a change coming from typed text instead
            // schedules the flag reset.
            tab1Inputs[2].text = MathTools.round(tab1Bar.value);
        }
        else {
            Invoke("setInputChangeFalse", 0.1f);
        } 
    }

    //添加自由度按钮单击方法
    void tab1BtnClicked() {
        if (currentMember != null) {
            // getMemberIndex is 0-based, so the +1 gives the elemNo convention used by
            // ShowLineInfo and the solver.
            int elemNo = gameManager.drawMembers.getMemberIndex(currentMember) + 1;
            double segScale = tab1Bar.value;
            // Dropdown index plus one: x is 1, y is 2, and m, which exists only in rigid mode, is
            // 3.
            int direction = tab1Lists[1].value + 1;
            int freeType = 3;
            if (tab1Lists[0].value == 0) {
                freeType = 1;
            }
            // The position is always passed in otherParas[0], even for a rigid member, where
            // addShowInfo ignores it.
            FreeDegree freeDegree = new FreeDegree(freeType, elemNo, direction, m, new double[] { segScale });
            //自由度添加成功
            if (addShowInfo(freeDegree)) {
                // Only accepted degrees are kept, so freeDegrees and the count label never hold a
                // rejected one.
                freeDegrees.Add(freeDegree);
                tab1Lbs[0].text = freeDegrees.Count + "";
            }
            else {       //不成功
                smallWindowCtrl.setLabel(SmallWindowState.Alert, "添加自由度失败");
            }
        }
        else {
            smallWindowCtrl.setLabel(SmallWindowState.Alert, "添加自由度失败\n无该杆件");
        }
    }
    #endregion

    #region tab2控件监听事件
    /// <summary>
    /// Each tab2 checkbox shows one result from the flxMethod built by the last loadTab2 call, so
    /// degrees added after that call are not reflected until loadTab2 runs again.
    /// </summary>
    void tab2Cbxs1Changed(bool value) {
        if (value) {
            if (freeDegrees.Count < 1) {
                tab2Lbs[1].text = "";
            }
            else {
                tab2Lbs[1].text = flxMethod.M.ToString();
            }
        }
    }
    void tab2Cbxs2Changed(bool value) {
        if (value) {
            if (freeDegrees.Count < 1) {
                tab2Lbs[1].text = "";
            }
            else {
                tab2Lbs[1].text = flxMethod.Flexibility.ToString();
            }
        }
    }
    void tab2Cbxs3Changed(bool value) {
        if (value) {
            if (freeDegrees.Count < 1) {
                tab2Lbs[1].text = "";
            }
            else {
                tab2Lbs[1].text = flxMethod.getK().ToString();
            }
        }
    }
    void tab2Cbxs4Changed(bool value) {
        if (value) {
            tab2Lbs[1].text = "";
            if (freeDegrees.Count >= 1) {
                // Shows one mode shape per natural frequency; row j of each printed column is the
                // amplitude of degree j + 1.
                if (flxMethod.numFreeDegree > 1) {
                    double[] omegas = flxMethod.selfVibFreqs;
                    for (int i = 0; i < flxMethod.numFreeDegree; i++) {
                        // The mode shape X solves (K - omega^2 M) X = 0.
                        double lamda = omegas[i] * omegas[i];
                        Matrix modeRes = flxMethod.getK().getModeResolution(flxMethod.M, lamda);
                        tab2Lbs[1].text += "自由度" + (i+1) + ": ";
                        for (int j = 0; j < modeRes.GetNumRows(); j++) {
                            tab2Lbs[1].text += MathTools.round(modeRes[j, 0]) + "  ";
                        }
                        tab2Lbs[1].text += "\n";
                    }
                }
                else {
                    // With a single degree the mode shape has one entry, so it is shown as 1
                    // without being computed.
                    tab2Lbs[1].text = "自由度1: 1";
                }
            }
        }
    }
    #endregion
}
