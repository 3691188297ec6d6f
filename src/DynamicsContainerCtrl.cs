/*
 * Runs a dynamics panel with three tabs. On the first tab the user places mass balls on structure
 * members, and they are drawn as circles. On the second tab a DynamicMethod is built from the
 * joints, elements, balls and rod masses, and one mode shape is animated. The third tab only
 * clears the drawing. OnEnable caches the rod masses, looks up the UI controls by child path and
 * wires their listeners. A single VectorLine is shared by all tabs: each setResponseTab call
 * rebuilds it, and Update redraws it every frame. Game time runs five times faster while the panel
 * exists.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Vectrosity;
using Database;
using DynamicMethods;

public class DynamicsContainerCtrl : MonoBehaviour {

    // current responsing tab (as we may change to other tab)
    InterfaceClass.ResponseTab responseTab;
    // lines about force and amplitude
    VectorLine line;

    /// <summary>
    /// Set when there are no members at enable time, so OnDestroy shows an alert instead of tearing
    /// down a line that was never made.
    /// </summary>
    bool isNullMember;
    // tab choose material property
    bool isInputChange;
    /// <summary>
    /// Whether the member and position inputs match an existing ball; decides whether button 1
    /// edits or adds and whether button 2 can delete.
    /// </summary>
    bool isContainsBall;
    /// <summary>
    /// The last ball matched or added; the tab1 buttons edit or remove this one.
    /// </summary>
    DynamicMassBall currentBall;
    // tab dynamic calculation
    List<DynamicMassBall> massBalls;
    /// <summary>
    /// Rebuilt on every tab2Initialization call, so it always reflects the balls, n and rod masses
    /// of that moment.
    /// </summary>
    DynamicMethod method;
    double[] rodMs;
    // tab analysis amplitude
    int n = 2;
    /// <summary>
    /// One-based mode order; tab2Initialization resets it to 1 whenever it falls outside
    /// 1..selfVibf.Length.
    /// </summary>
    int order = 1;
    /// <summary>
    /// Largest absolute x or y amplitude over all member draw data; freshLineWhenTab2 divides by it
    /// so the peak is drawn at a fixed pixel size.
    /// </summary>
    float maxValue;
    
    // eleData values of float[,]
    // dimen zero: index of original structure member
    // dimen one: row 
    // dimen two: float[3]{ percent, x, y }
    List<float[,]> drawEleDatas;
    // ballData values of float[]
    // dimen zero: index of mass ball
    // dimen one: float[4]{ global x, y, global u, v }
    List<float[]> drawBallDatas;

    // tab choose material property
    InputField[] tab1Inputs;
    Scrollbar tab1Bar;
    Button[] tab1Btns;
    Text tab1Lb;
    Text tab1BtnLb;
    Image tab1Image;
    /// <summary>
    /// tab2Lbs[0] shows n, tab2Lbs[1] the order, and tab2Lbs[2] the rounded frequency of that
    /// order.
    /// </summary>
    Toggle[] tab2Toggles;
    Text[] tab2Lbs;
    Button[] tab2Btns;

    // ui
    GameManager gameManager
    {
        get { return GameManager.gameManager; }
    }

    SmallWindowCtrl smallWindowCtrl
    {
        get { return SmallWindowCtrl.smallWindowCtrl; }
    }

    void OnEnable () 
    {
        // set time scale
        Time.timeScale = 5f;

        // With no members there is nothing to analyse, so the container closes at once; returning
        // here leaves all lists and controls unset.
        if (gameManager.drawMembers.numMember == 0) {
            isNullMember = true;
            GetComponent<ContainerCtrl>().closeThisContainer();
            return;
        }
        // add data
        massBalls = new List<DynamicMassBall>();
        // Each rod's mass (line density times length) is copied once when the panel opens, in
        // member order. Later edits to members are not seen until the panel is enabled again.
        rodMs = new double[gameManager.drawMembers.numMember];
        for (int i = 0; i < rodMs.Length; i++) {
            rodMs[i] = gameManager.drawMembers.members[i].m * gameManager.drawMembers.members[i].length;
        }
        drawEleDatas = new List<float[,]>();
        drawBallDatas = new List<float[]>();
        // add control
        tab1Inputs = new InputField[3];
        // The hierarchy must contain these exact child names (Content1/Input1..3 and so on); if
        // one is missing, Find returns null and the GetComponent call throws.
        for (int i = 1; i <= 3; i++) {
            tab1Inputs[i - 1] = transform.Find("Content1/Input" + i).GetComponent<InputField>();
        }
        tab1Bar = transform.Find("Content1/Scrollbar").GetComponent<Scrollbar>();
        tab1Btns = new Button[2];
        for (int i = 1; i <= 2; i++) {
            tab1Btns[i - 1] = transform.Find("Content1/Btn" + i).GetComponent<Button>();
        }
        tab1Lb = transform.Find("Content1/Label1").GetComponent<Text>();
        tab1BtnLb = transform.Find("Content1/Btn1/Label").GetComponent<Text>();
        tab1Image = transform.Find("Content1/Btn2").GetComponent<Image>();
        // tab1
        tab1Inputs[0].text = gameManager.drawMembers.members[0].no + string.Empty;
        tab1Inputs[1].text = 0.5 + string.Empty;
        tab1Inputs[2].text = 1 + string.Empty;
        // isContainsBall is still false here, so the button starts in its add state.
        setTab1BtnState();
        // Tab1 is the starting tab, so a line is created before the first Update draws.
        setResponseTab1(true);
        // add listener
        tab1Inputs[0].onValueChanged.AddListener(tab1Inputs1Changed);
        tab1Inputs[1].onValueChanged.AddListener(tab1Inputs2Changed);
        tab1Inputs[2].onValueChanged.AddListener(tab1Inputs3Changed);
        tab1Bar.onValueChanged.AddListener(tab1BarChanged);
        tab1Btns[0].onClick.AddListener(tab1Btns1Clicked);
        tab1Btns[1].onClick.AddListener(tab1Btns2Clicked);

        // add control
        tab2Toggles = new Toggle[2];
        for (int i = 1; i <= 2; i++) {
            tab2Toggles[i - 1] = transform.Find("Content2/Toggle" + i).GetComponent<Toggle>();
        }
        tab2Lbs = new Text[3];
        for (int i = 1; i <= 3; i++) {
            tab2Lbs[i - 1] = transform.Find("Content2/Label" + i).GetComponent<Text>();
        }
        tab2Btns = new Button[4];
        for (int i = 1; i <= 4; i++) {
            tab2Btns[i - 1] = transform.Find("Content2/Btn" + i).GetComponent<Button>();
        }
        // add listener
        tab2Toggles[0].onValueChanged.AddListener(tab2Toggles1Changed);
        tab2Toggles[1].onValueChanged.AddListener(tab2Toggles2Changed);
        tab2Btns[0].onClick.AddListener(tab2Btns1Clicked);
        tab2Btns[1].onClick.AddListener(tab2Btns2Clicked);
        tab2Btns[2].onClick.AddListener(tab2Btns3Clicked);
        tab2Btns[3].onClick.AddListener(tab2Btns4Clicked);
    }

    public void setResponseTab1(bool value) {
        if (value) {
            VectorLine.Destroy(ref line);
            line = new VectorLine("DynamicsLine", 
                new List<Vector2>(), gameManager.texture_genericLine, InterfaceClass.SettingParas.lineWidth * 1.5f);
            line.color = Color.blue;
            responseTab = InterfaceClass.ResponseTab.Tab1; 
        }
    }

    /// <summary>
    /// Uses a dashed line, with textureScale 3 to repeat the dash. The draw data is computed before
    /// responseTab changes, so freshLineWhenTab2 never runs before drawEleDatas and maxValue are
    /// filled.
    /// </summary>
    public void setResponseTab2(bool value) {
        if (value) {
            VectorLine.Destroy(ref line);
            line = new VectorLine("DynamicsLine", 
                new List<Vector2>(), gameManager .texture_dashedLine, InterfaceClass.SettingParas.lineWidth);
            line.textureScale = 3f;
            line.color = Color.blue;
            tab2Initialization(tab2Toggles[0].isOn);
            responseTab = InterfaceClass.ResponseTab.Tab2;
        }
    }
    
    public void setResponseTab3(bool value) {
        if (value) {
            VectorLine.Destroy(ref line);
            responseTab = InterfaceClass.ResponseTab.Tab3;
        }
    }

    /// <summary>
    /// Called on the tab switch, on a toggle change and on every change of n or order. Each call
    /// computes the frequencies, checks the order, selects a mode and rebuilds the draw data.
    /// massBalls.ToArray() hands the method a snapshot of the current ball list.
    /// </summary>
    void tab2Initialization(bool isXMain) {
        // calculate information
        method = new DynamicMethod(
            gameManager.infos.joints, gameManager.infos.elements, 
            massBalls.ToArray(), Transition.MemberInfo.deltaCount - 1, rodMs, n);
        method.getSelfVibf();
        // Example: pressing the down button at order 1 gives order 0, so an alert is shown, order
        // goes back to 1 and its label is updated before the frequency is read.
        if (order <= 0 || order > method.selfVibf.Length) {
            smallWindowCtrl.setLabel(SmallWindowState.Alert, "阶数超限\n自动修正为1阶");
            order = 1;
            tab2Lbs[1].text = order + string.Empty;
        }
        // get basic information and set UI
        tab2Lbs[2].text = MathTools.round(method.selfVibf[order - 1]);

        // The type is orgNumDOF for the first toggle and orgNumDOF + 1 for the second; it is
        // passed with the zero-based order.
        int type = 0;
        if (isXMain) { type = method.orgNumDOF; }
        else { type = method.orgNumDOF + 1; }        
        method.setVibrationType(order - 1, type);
        // get draw data
        maxValue = 0f;
        drawEleDatas.Clear();
        // Members are requested by number 1..numMember, so list position i - 1 lines up with
        // drawMembers.members[i - 1] in freshLineWhenTab2.
        for (int i = 1; i <= gameManager.drawMembers.numMember; i++) {
            float[,] memberAmplitude = method.getDrawDataOfOrgstEle(i);
            for (int k = 0; k < memberAmplitude.GetLength(0); k++) {
                if (Mathf.Abs(memberAmplitude[k, 1]) > maxValue) {
                    maxValue = Mathf.Abs(memberAmplitude[k, 1]);
                }
                if (Mathf.Abs(memberAmplitude[k, 2]) > maxValue) {
                    maxValue = Mathf.Abs(memberAmplitude[k, 2]);
                }
            }
            drawEleDatas.Add(memberAmplitude);
        }

        drawBallDatas.Clear();
        // special joints amplitude
        // globalx, globaly, globalu, globalv
        if (method.specialJoints != null) {
            for (int i = 0; i < method.specialJoints.Count; i++) {
                int jointIndex = method.specialJoints[i][0];
                float[] jointAmplitude = new float[] {
                    (float)method.joints[jointIndex].x, (float)method.joints[jointIndex].y,
                    (float)method.getGlobalAmplitudeOfJoint(jointIndex + 1, 1), 
                    (float)method.getGlobalAmplitudeOfJoint(jointIndex + 1, 2),
                };
                drawBallDatas.Add(jointAmplitude);
            }
        }
        if (method.specialEles != null) {
            for (int i = 0; i < method.specialEles.Count; i++) {
                // k starts at 1, so entry 0 of each array is not read as a joint; every later
                // entry adds one circle.
                for (int k = 1; k < method.specialEles[i].Length; k++) {
                    int jointIndex = method.specialEles[i][k];
                    float[] jointAmplitude = new float[] {
                        (float)method.joints[jointIndex].x, (float)method.joints[jointIndex].y,
                        (float)method.getGlobalAmplitudeOfJoint(jointIndex + 1, 1), 
                        (float)method.getGlobalAmplitudeOfJoint(jointIndex + 1, 2),
                    };
                    drawBallDatas.Add(jointAmplitude);
                }
            }
        }
    }
    
    /// <summary>
    /// Redraws every frame because the points come from current screen positions and, on Tab2, from
    /// Time.time.
    /// </summary>
    void Update () 
    {
        if (responseTab == InterfaceClass.ResponseTab.Tab1) {
            freshLineWhenTab1();
        } else if (responseTab == InterfaceClass.ResponseTab.Tab2) {
            freshLineWhenTab2();
        }
	}

    /// <summary>
    /// Restores normal game time. The line is resized to zero and drawn once, so no points stay on
    /// screen before it is destroyed.
    /// </summary>
    void OnDestroy() 
    {
        // set time scale
        Time.timeScale = 1f;

        if (isNullMember) {
            smallWindowCtrl.setLabel(SmallWindowState.Alert, "没有杆件，无法进入动力学模式");
        } else if (line != null) {
            line.Resize(0);
            line.Draw();
            VectorLine.Destroy(ref line);
        }
    }

    void tab1Inputs1Changed(string valueStr) {
        // Rechecks the match with the current position text. A known member also updates the label
        // with its start vertex, while an unknown number leaves the label as it was.
        isContainsBall= isContainsMassBall(valueStr, tab1Inputs[1].text);
        setTab1BtnState();
        int memberIndex; 
        if (int.TryParse(valueStr, out memberIndex)) {
            DrawMember member = gameManager.drawMembers.findMember(memberIndex);
            if (member != null) {
                tab1Lb.text = "距离左端" + member.startVertex;
            }
        }
    }

    /// <summary>
    /// Matches a ball by member number (the input, turned into the member's list index, which a
    /// ball's elemNo stores) and by relative position. If a match is found, it becomes currentBall.
    /// </summary>
    bool isContainsMassBall(string noStr, string scalePosStr) {
        int elemNo;
        if (!int.TryParse(noStr, out elemNo)) {
            return false;
        }
        elemNo = gameManager.drawMembers.getMemberIndex(elemNo);
        float scalePos;
        if (!float.TryParse(scalePosStr, out scalePos)) {
            return false;
        }

        // The first ball with the same element and an equal position wins; MathTools.isEqual is
        // used instead of == for the float. With no match, currentBall keeps its old value.
        foreach(DynamicMassBall ball in massBalls) {
            if (ball.elemNo == elemNo
                && MathTools.isEqual(scalePos, ball.scalePos)) {
                currentBall = ball;
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// The greyed button image in the add state signals that button 2 has nothing to delete.
    /// </summary>
    void setTab1BtnState() {
        if (isContainsBall) {
            tab1BtnLb.text = "修改";
            tab1Image.color = Color.white;
        } else {
            tab1BtnLb.text = "添加";
            tab1Image.color = new Color(.8f, .8f, .8f);
        }
    }

    void tab1Inputs2Changed(string valueStr) {
        float value = 0f;
        // The position is clamped to [0, 1], for example 1.7 becomes 1, but the input text itself
        // is not rewritten.
        if (float.TryParse(valueStr, out value)) {
            if (value < 0f) {
                value = 0f;
            } else if (value > 1) {
                value = 1f;
            }
            // The flag is raised only when the bar will actually move, so its change event takes
            // the else branch of tab1BarChanged.
            isInputChange = tab1Bar.value != value;
            tab1Bar.value = value;

            isContainsBall= isContainsMassBall(tab1Inputs[0].text, tab1Inputs[1].text);
            setTab1BtnState();
        }
    }

    void tab1Inputs3Changed(string valueStr) {

    }
    // set input[1] only
    void tab1BarChanged(float value) {
        // if handle changed by dragging
        // change inputfield's value
        if (!isInputChange) {
            // On a drag, the rounded bar value is written into the input. That fires
            // tab1Inputs2Changed, which sets the bar to the same value.
            tab1Inputs[1].text = MathTools.round(tab1Bar.value) + string.Empty;
            isContainsBall= isContainsMassBall(tab1Inputs[0].text, tab1Inputs[1].text);
            setTab1BtnState();
        } else {
            // The flag is cleared 0.1 s later through Invoke by method name, so renaming
            // setInputChangeFalse breaks it. Invoke uses scaled time, so at timeScale 5 this is
            // about 0.02 s in real time.
            Invoke("setInputChangeFalse", 0.1f);
        }
    }

    void setInputChangeFalse() {
        isInputChange = false;
    }

    void tab1Btns1Clicked() {
        // Edit path: position and mass must both parse and the mass must be positive, or nothing
        // changes and an alert shows. The position is clamped to [0, 1].
        if (isContainsBall) {
            float value;
            double valueM;
            if (float.TryParse(tab1Inputs[1].text, out value) && double.TryParse(tab1Inputs[2].text, out valueM) && valueM > 0) {
                if (value < 0f) {
                    value = 0f;
                } else if (value > 1) {
                    value = 1f;
                }
                currentBall.scalePos = value;
                currentBall.m = valueM;
            } else {
                smallWindowCtrl.setLabel(SmallWindowState.Alert, "修改失败");
            }
        } else {
            // Add path: the member number must parse and name an existing member, the position is
            // clamped, and a mass of zero or less is refused.
            int memberIndex;
            if (int.TryParse(tab1Inputs[0].text, out memberIndex)) {
                DrawMember member = gameManager.drawMembers.findMember(memberIndex);
                if (member != null) {
                    float value;
                    if (float.TryParse(tab1Inputs[1].text, out value)) {
                        if (value < 0f) {
                            value = 0f;
                        } else if (value > 1) {
                            value = 1f;
                        }
                        double valueM;
                        if (double.TryParse(tab1Inputs[2].text, out valueM)) {
                            if (valueM <= 0) {
                                smallWindowCtrl.setLabel(SmallWindowState.Alert, "添加失败\n质量球质量太小");
                                return;
                            }
                            // The ball takes the element number, the member's list index plus 1.
                            DynamicMassBall ball = new DynamicMassBall(gameManager.drawMembers.getMemberIndex(memberIndex) + 1, value, valueM);
                            massBalls.Add(ball);
                            // The new ball becomes current, so the next click on button 1 edits it
                            // instead of adding a duplicate.
                            isContainsBall = true;
                            currentBall = ball;
                            setTab1BtnState();
                        } else {
                            smallWindowCtrl.setLabel(SmallWindowState.Alert, "添加失败");
                        }
                    } else {
                        smallWindowCtrl.setLabel(SmallWindowState.Alert, "添加失败\n位置数据出错");
                    }
                } else {
                    smallWindowCtrl.setLabel(SmallWindowState.Alert, "添加失败\n找不到该号码的杆件");
                }
            } else {
                smallWindowCtrl.setLabel(SmallWindowState.Alert, "添加失败\n找不到该号码的杆件");
            }
        }
    }

    void tab1Btns2Clicked() {
        if (isContainsBall) {
            // The state resets only if currentBall was still in the list.
            if (massBalls.Remove(currentBall)) {
                isContainsBall = false;
                setTab1BtnState();
            }
        } else {
            smallWindowCtrl.setLabel(SmallWindowState.Alert, "没有可删除的数据");
        }
    }

    /// <summary>
    /// Only the toggle turning on recomputes; the other toggle is turned off afterwards.
    /// </summary>
    void tab2Toggles1Changed(bool value) {
        if (value) {
            tab2Initialization(true);
            tab2Toggles[1].isOn = false;
        }
    }
    void tab2Toggles2Changed(bool value) {
        if (value) {
            tab2Initialization(false);
            tab2Toggles[0].isOn = false;
        }
    }

    void tab2Btns1Clicked() {
        // Lowers n down to a minimum of 2, then recomputes.
        if (n <= 2) {
            smallWindowCtrl.setLabel(SmallWindowState.Alert, "精度必须大于等于2");
        } else {
            n--;
            tab2Lbs[0].text = string.Empty + n;
            tab2Initialization(tab2Toggles[0].isOn);
        }
    }
    void tab2Btns2Clicked() {
        // Raises n up to a maximum of 10, then recomputes.
        if (n >= 10) {
            smallWindowCtrl.setLabel(SmallWindowState.Alert, "运算内存限制，精度不得超过10");
        } else {
            n++;
            tab2Lbs[0].text = string.Empty + n;
            tab2Initialization(tab2Toggles[0].isOn);
        }
    }
    void tab2Btns3Clicked() {
        // The order has no bound here; tab2Initialization corrects out-of-range values.
        order--;
        tab2Lbs[1].text = order + string.Empty;
        tab2Initialization(tab2Toggles[0].isOn);
    }
    void tab2Btns4Clicked() {
        order++;
        tab2Lbs[1].text = order + string.Empty;
        tab2Initialization(tab2Toggles[0].isOn);
    }

    void freshLineWhenTab1() {
        // force
        int count = massBalls.Count;
        // Each ball owns a block of 50 points starting at i * 50, which the 25-segment circle
        // fills.
        line.Resize(50 * count);
        for (int i = 0; i < count; i++) {
            int lineStartIndex = i * 50;
            // get position of ball
            DrawMember member = gameManager.drawMembers.members[massBalls[i].elemNo];
            // The centre is interpolated along the member on screen; for example, scalePos 0.5
            // puts it at the midpoint.
            Vector2 spherePos = member.startVertex.screenPos
                + (float)massBalls[i].scalePos * (member.endVertex.screenPos - member.startVertex.screenPos);
            
            // The radius is a tenth of the on-screen length, so a member 80 px long gets an 8 px
            // ball. Members longer than 2 use the fixed massBallR instead.
            float balllR = member.screenLength / 10f;
            if (member.length > 2f) {
                balllR = InterfaceClass.SettingParas.massBallR;
            }
            line.MakeCircle((Vector3)spherePos, balllR, 25, 0f, lineStartIndex);
        }
        line.Draw();
    }

    void freshLineWhenTab2() {
        // sin(Time.time) swings the scale between -1 and 1 times drawForcePixels / maxValue, so
        // the largest component reaches drawForcePixels at the peak. At timeScale 5 one cycle
        // takes about 1.26 s of real time.
        float scale = Mathf.Sin(Time.time) 
            * InterfaceClass.SettingParas.drawForcePixels / maxValue;
        // amplitude
        int membersCount = gameManager.drawMembers.numMember;
        int specialJointsCount = drawBallDatas.Count;
        // Members get 100 points each for 50-segment splines, and joint circles take 50 points
        // each after all members.
        line.Resize(100 * membersCount + 50 * specialJointsCount);
        for (int i = 0; i < membersCount; i++) {
            DrawMember member = gameManager.drawMembers.members[i];
            float[,] amplitude = drawEleDatas[i];
            int lineStartIndex = i * 100;
            int length = amplitude.GetLength(0);
            Vector2[] drawPoints = new Vector2[length];
            for (int j = 0; j < length; j++) {
                // dimen zero: rowgrid index
                // dimen one: float[3] in terms of  { percent, x, y }
                Vector2 basicPoint = member.startVertex.screenPos 
                    + (member.endVertex.screenPos - member.startVertex.screenPos) * amplitude[j, 0];
                // The base point lies at the given fraction along the member on screen, and the
                // amplitude is added in pixels after scaling.
                drawPoints[j] = basicPoint 
                    + new Vector2(amplitude[j, 1], amplitude[j, 2]) * scale ;
            }
            // The false argument draws an open spline through the deformed points rather than a
            // closed loop.
            line.MakeSpline(drawPoints, 50, lineStartIndex, false);
        }
        for (int i = 0; i < specialJointsCount; i++) {
            int lineStartIndex = membersCount * 100 + i * 50;
            Vector2 ballPos = new Vector2 (drawBallDatas[i][0], drawBallDatas[i][1]);
            // Joint coordinates are in drawing units, so they are converted to screen pixels
            // before the scaled amplitude is added.
            ballPos = GeoTransform.DrawToScreenPoint(ballPos, gameManager.unitGridPixels, gameManager.startX, gameManager.startY);
            ballPos += new Vector2(drawBallDatas[i][2], drawBallDatas[i][3]) * scale ;
            line.MakeCircle((Vector3)ballPos, InterfaceClass.SettingParas.massBallR, 25, 0f, lineStartIndex);
        }
        line.Draw();
    }
}
