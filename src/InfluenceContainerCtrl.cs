/*
 * Drives the influence line panel once at least one member exists. It wires up three tabs, keeps
 * gameManager.infos.influenceInfo in step with their controls and asks GameManager to redraw the
 * line after each change. Tab 1 sets the direction, member, position and list-chosen type of the
 * quantity; tab 2 sets a supported vertex and one of its reactions; tab 3 reads off the current
 * line's value at a chosen member and position. A blue arrow near the top of the screen shows
 * forceDirection. Each input field and its scrollbar mirror each other, and isInputChange stops
 * the echo when typed text moves a bar.
 */
using UnityEngine;
using System.Collections.Generic;
using Vectrosity;
using UnityEngine.UI;
using InterfaceClass;
using Database;
using Transition;
using AlgorithmUsingPostMethod;

public class InfluenceContainerCtrl : MonoBehaviour {

    /// <summary>
    /// Set when the panel opened with no members, so OnDestroy shows the alert instead of tearing
    /// down a line and label that were never created.
    /// </summary>
    bool isNullMember;
    /// <summary>
    /// True from the moment typed text moves a scrollbar until a 0.1 s Invoke clears it, so the bar
    /// handler does not write its rounded value back over the typed text.
    /// </summary>
    bool isInputChange;
    ResponseTab responseTab;

    /// <summary>
    /// Eight-point arrow for the current force direction, created in OnEnable, refilled by
    /// drawShowLine and destroyed in OnDestroy.
    /// </summary>
    VectorLine showLine;
    GameObject showLabel;

    /// <summary>
    /// Screen-space origin of the arrow: horizontally centred, initialUnitPixels below the top
    /// edge.
    /// </summary>
    Vector2 basicPoint;

    InputField[] tab1Inputs;
    Dropdown tab1List;
    Scrollbar tab1Bar;
    Text tab1Lb;

    InputField tab2Input;
    Dropdown[] tab2Lists;

    InputField[] tab3Inputs;
    Text[] tab3Lbs;
    Scrollbar tab3Bar;

    GameManager gameManager { get { return GameManager.gameManager; } }

    SmallWindowCtrl smallWindowCtrl { get { return SmallWindowCtrl.smallWindowCtrl; } }

    private void OnEnable()
    {
        //没有杆件时进入影响线模式
        if (this.gameManager.drawMembers.numMember == 0)
        {
            // Returns before any lookup or listener, so none of the fields below are set in this
            // case.
            ContainerCtrl.lastResponseMode = ResponseMode.Observe;
            this.isNullMember = true;
            GetComponent<ContainerCtrl>().closeThisContainer();
            return;
        }

        // Controls are found by fixed child paths, e.g. Content1/Input1..Input3 become
        // tab1Inputs[0..2]; a renamed child makes GetComponent fail here at enable time.
        this.tab1Inputs = new InputField[3];
        for (int i = 1; i <= 3; i++)
        {
            this.tab1Inputs[i - 1] = transform.Find("Content1/Input" + i).GetComponent<InputField>();
        }
        this.tab1Bar = transform.Find("Content1/Scrollbar").GetComponent<Scrollbar>();
        this.tab1List = transform.Find("Content1/Poplist").GetComponent<Dropdown>();
        this.tab1Lb = transform.Find("Content1/Label1").GetComponent<Text>();

        this.tab2Input = transform.Find("Content2/Input").GetComponent<InputField>();
        this.tab2Lists = new Dropdown[2];
        for (int i = 1; i <= 2; i++)
        {
            this.tab2Lists[i - 1] = transform.Find("Content2/Poplist" + i).GetComponent<Dropdown>();
        }
        tab2Lists[0].value = 0;

        this.tab3Inputs = new InputField[2];
        for (int i = 1; i <= 2; i++)
        {
            this.tab3Inputs[i - 1] = transform.Find("Content3/Input" + i).GetComponent<InputField>();
        }
        this.tab3Bar = transform.Find("Content3/Scrollbar").GetComponent<Scrollbar>();
        this.tab3Lbs = new Text[2];
        for (int i = 1; i <= 2; i++)
        {
            this.tab3Lbs[i - 1] = transform.Find("Content3/Label" + i).GetComponent<Text>();
        }

        // Runs before the listeners are added, so its writes to the fields and list fire no
        // handlers on this first call.
        initialization();
        setSupportOptions();


        // Half the normal line width; drawShowLine fills its eight points.
        showLine = new VectorLine("InfluenceShowLine", new List<Vector2>(8), gameManager.texture_genericLine, SettingParas.lineWidth / 2f);
        showLine.color = Color.blue;

        showLabel = gameManager.addLabel(3);
        Text text = showLabel.GetComponent<Text>();
        text.text = "Fp";

        //由于存储图形参数数据的原因，影响线图形的y坐标要取e = -InterfaceClass.SettingParas.initialUnitPixels，x坐标取e
        basicPoint = new Vector2(Screen.width / 2, Screen.height - SettingParas.initialUnitPixels);
        Vector3 worldPoint = Vector3.zero;
        // Label sits 0.7 units right of the arrow origin; the screen point must become a world
        // point on the canvas as seen by UICamera before it can be assigned to the transform.
        Vector2 labelScreenPoint = basicPoint + new Vector2(SettingParas.initialUnitPixels * 0.7f, 0);
        RectTransformUtility.ScreenPointToWorldPointInRectangle(gameManager.canvasTransform, labelScreenPoint, gameManager.UICamera, out worldPoint);//需要世界坐标
        showLabel.transform.position = worldPoint;

        // Called after basicPoint is set, since the arrow is moved there.
        drawShowLine();

        // Tab 1 and tab 2 handlers rebuild or edit influenceInfo and refresh the line; tab 3
        // handlers only compute the value shown in tab3Lbs[1].
        tab1Inputs[0].onValueChanged.AddListener(this.tab1Inputs1Changed);
        tab1Inputs[1].onValueChanged.AddListener(this.tab1Inputs2Changed);
        tab1Inputs[2].onValueChanged.AddListener(this.tab1Inputs3Changed);
        tab1List.onValueChanged.AddListener(this.tab1ListChanged);
        tab1Bar.onValueChanged.AddListener(this.tab1BarChanged);

        tab2Input.onValueChanged.AddListener(this.tab2InputChanged);
        tab2Lists[0].onValueChanged.AddListener(this.tab2Lists1Changed);
        tab2Lists[1].onValueChanged.AddListener(this.tab2Lists2Changed);

        tab3Inputs[0].onValueChanged.AddListener(this.tab3Inputs1Changed);
        tab3Inputs[1].onValueChanged.AddListener(this.tab3Inputs2Changed);
        tab3Bar.onValueChanged.AddListener(tab3BarChanged);
    }

    /// <summary>
    /// Resets tab 1 to member members[0], normalized position 0.5 and list index 2. The
    /// InfluenceInfo built here uses element number 1, the element of members[0].
    /// </summary>
    private void initialization()
    {
        //第一组选项总是影响线自变量位置参数，故影响线的初始参数可以这样初始化
        //杆件和位于杆件的位置，初始为1号杆件的1位置
        //外力位置左端，即杆件左端，距离杆件左端0.5（归一化）
        tab1Inputs[1].text = string.Empty + gameManager.drawMembers.members[0].no;
        tab1Inputs[2].text = "0.5";
        // List index 2 maps to forceType 3 through tab1ListChanged (value + 1), matching the 3
        // passed to InfluenceInfo below.
        tab1List.value = 2;
        tab1Lb.text = "距离左点" + gameManager.drawMembers.members[0].startVertex.ToString();
        // Built last, so it replaces whatever the field writes above triggered when listeners are
        // already attached, as they are when setResponTab1 calls this.
        gameManager.infos.influenceInfo = new InfluenceInfo(4.7124, 3, 1, 0.5);
        gameManager.freshInfluenceLine();
    }

    /// <summary>
    /// Lists only vertices that have a support; with none the list stays empty.
    /// </summary>
    private void setSupportOptions()
    {
        this.tab2Lists[0].options.Clear();
        foreach (DrawVertex v in gameManager.drawVertices.vertices)
        {
            if (v.supportType != SupportType.NoSupport)
            {
                // Option text is 点, the vertex label, a space and the support name; getJointIndex
                // and the Substring(3) calls in the tab 2 handlers depend on this layout.
                tab2Lists[0].options.Add(new Dropdown.OptionData("点" + v.ToString() + " " + DrawVertex.getSupportStr(v.supportType)));
            }
        }

        tab2Lists[0].value = 0;
        // The caption is copied by hand because the tab 2 code reads captionText rather than the
        // index.
        if (tab2Lists[0].options.Count > 0) tab2Lists[0].captionText.text = tab2Lists[0].options[0].text;
    }

    //子控件设置自己的响应值功能！bool不是sender
    //响应功能中，设置初始值并初始化绘制影响线，然后是加监听响应事件。。
    //当从界面选择下一个窗口时，其他窗口已经初始化完好，用对应输入框数据刷新一次响应Type, 存储响应信息即可。

    //写成Toggle.onValueChanged.AddListener(this.setResponTab1)时，其中参数value为true时表示该Toggle是激活状态
    public void setResponTab1(bool value)
    {
        // Only the toggle switching on acts; switching off does nothing.
        if (value)
        {
            responseTab = ResponseTab.Tab1;
            initialization();
        }
    }
    public void setResponTab2(bool value)
    {
        if (value)
        {
            responseTab = ResponseTab.Tab2;

            // Substring(3) drops 点, a one-character vertex label and the space, leaving the
            // support name, so the reaction list matches the selected support before the line is
            // rebuilt.
            this.setSupportForceOptions(DrawVertex.getSupportType(tab2Lists[0].captionText.text.Substring(3)));
            
            if (!drawSupportLineInitialization())
            {
                smallWindowCtrl.setLabel(SmallWindowState.Alert, "输入数据有误，请修改");
            }
            else
            { 
            }
            // Cleared on entry so the first bar move in this tab is handled normally.
            this.isInputChange = false;
        }
    }

    /// <summary>
    /// Rebuilds influenceInfo for the selected support reaction and returns false, without
    /// refreshing, when the reaction, vertex, its elements or the angle text is invalid. E.g. X方向反力
    /// at a vertex whose joint index is 2 gives forceType 1 and joint number 3. When only the angle
    /// fails to parse, the new info is already stored but the line is not redrawn.
    /// </summary>
    private bool drawSupportLineInitialization()
    {
        int influenceType = getSupportInfluenceForceType(tab2Lists[1].captionText.text);
        DrawVertex currentV;
        int jointIndex = getJointIndex(tab2Lists[0].captionText.text, out currentV);

        if (influenceType == -1 || jointIndex == -1)
        {
            return false;
        }
        // Element numbers attached to this support for this reaction; an empty array leaves
        // nothing to draw.
        int[] nos = gameManager.drawMembers.getEleNosOfSupport(influenceType, currentV);
        if(nos.Length == 0)
        {
            return false;
        }
        gameManager.infos.influenceInfo = new InfluenceInfo(influenceType, jointIndex +1, nos);
        float angle = 0;
        if (float.TryParse(tab2Input.text, out angle))
        {
            // Same angle conversion as tab 1's direction field.
            angle = MathTools.transformAngle(angle);
            gameManager.infos.influenceInfo.forceDirection = angle;
        }
        else
        {
            return false;
        }
       
        gameManager.freshInfluenceLine();
        return true;
    }

    /// <summary>
    /// 由支座的影响力类型转为杆端内力类型
    /// </summary>
    /// <param name="listValue"></param>
    /// <returns></returns>
    private int getSupportInfluenceForceType(string listValue)
    {
        // First character picks the type: X gives 1, Y gives 2, 弯 (moment) gives 3, and anything
        // else, such as 无, gives -1.
        switch(listValue.Substring(0, 1))
        {
            case "X":
                return 1;
            case "Y":
                return 2;
            case "弯":
                return 3;
            default:
                return -1;
        }
    }

    /// <summary>
    /// 获取影响线变量在单元的index
    /// </summary>
    /// <param name="listValue"></param>
    /// <returns></returns>
    private int getJointIndex(string listValue, out DrawVertex currentV)
    {
        // Takes the single character after 点, so the vertex is found only when its label is one
        // character long.
        string no = listValue.Substring(1, 1);

        currentV = gameManager.drawVertices.getVertexWithNo(no);
        if(currentV == null)
        {
            return -1;
        }
        // The caller adds one to this index before storing it in InfluenceInfo.
        return gameManager.infos.getJointIndex(currentV);
    }

    private void setSupportForceOptions(SupportType spType)
    {
        // Offers only the reactions a support carries: hinged X and Y, clamped X, Y and moment, a
        // movable hinge one direction, a sliding support one direction plus moment; NoSupport gets
        // 无, which maps to -1 and makes drawSupportLineInitialization fail.
        this.tab2Lists[1].options.Clear();

        switch (spType)
        {
            case SupportType.HingedSupport:
                tab2Lists[1].options.Add(new Dropdown.OptionData("X方向反力(→)"));
                tab2Lists[1].options.Add(new Dropdown.OptionData("Y方向反力(↑)"));
                break;
            case SupportType.ClampedSupport:
                tab2Lists[1].options.Add(new Dropdown.OptionData("X方向反力(→)"));
                tab2Lists[1].options.Add(new Dropdown.OptionData("Y方向反力(↑)"));
                tab2Lists[1].options.Add(new Dropdown.OptionData("弯矩⌒"));
                break;
            case SupportType.MovableHingedXSupport:
                tab2Lists[1].options.Add(new Dropdown.OptionData("X方向反力(→)"));
                break;
            case SupportType.MovableHingedYSupport:
                tab2Lists[1].options.Add(new Dropdown.OptionData("Y方向反力(↑)"));
                break;
            case SupportType.SlidingXSupport:
                tab2Lists[1].options.Add(new Dropdown.OptionData("X方向反力(→)"));
                tab2Lists[1].options.Add(new Dropdown.OptionData("弯矩⌒"));
                break;
            case SupportType.SlidingYSupport:
                tab2Lists[1].options.Add(new Dropdown.OptionData("Y方向反力(↑)"));
                tab2Lists[1].options.Add(new Dropdown.OptionData("弯矩⌒"));
                break;
            case SupportType.NoSupport:
                tab2Lists[1].options.Add(new Dropdown.OptionData("无"));
                break;
        }
        tab2Lists[1].value = 0;
        // Caption copied because drawSupportLineInitialization reads captionText, not the index.
        tab2Lists[1].captionText.text = tab2Lists[1].options[0].text;
    }

    /// <summary>
    /// 该标签不矫正task值
    /// </summary>
    /// <param name="value"></param>
    public void setResponTab3(bool value)
    {
        if(value)
        {
            responseTab = ResponseTab.Tab3;
            // Writing these fields triggers tab3Inputs1Changed and tab3Inputs2Changed, which
            // compute the value label for the first member at position 0.5.
            tab3Inputs[0].text = string.Empty + gameManager.drawMembers.members[0].no;
            tab3Lbs[0].text = "距离左端" + gameManager.drawMembers.members[0].startVertex.ToString();
            tab3Inputs[1].text = "0.5";
            // Cleared after the writes, since tab3Inputs2Changed sets it when the bar moves to
            // 0.5.
            isInputChange = false;
        }
    }

    private void OnDestroy()
    {
        if (this.isNullMember)
        {
            this.smallWindowCtrl.setLabel(SmallWindowState.Alert, "没有杆件，无法进入影响线模式");
            return;
        }
        else
        {
            // Shrinking to zero points and drawing once blanks the arrow on screen before the line
            // object is destroyed.
            showLine.Resize(0);
            showLine.Draw();
            VectorLine.Destroy(ref showLine);
            Destroy(showLabel);

            //刷新影响线图形的绘制
            gameManager.freshAllLines();
        }
    }

    /// <summary>
    /// Target of Invoke by name from the bar handlers; renaming it breaks those delayed calls.
    /// </summary>
    private void setInputChangeFalse()
    {
        isInputChange = false;
    }

    /// <summary>
    /// Writing the rounded value into the position field re-enters tab1Inputs3Changed, which stores
    /// an info at that rounded position; the info built next uses the unrounded bar value and
    /// replaces it.
    /// </summary>
    private void tab1BarChanged(float value)
    {
        if (!isInputChange)
        {
            tab1Inputs[2].text = MathTools.round((double)value);
            InfluenceInfo temp = gameManager.infos.influenceInfo;
            gameManager.infos.influenceInfo = new InfluenceInfo(temp.forceDirection, temp.forceType, temp.no, value);
            gameManager.freshInfluenceLine();
        }
        else
        {
            // The move came from typed text, so only the flag reset is scheduled.
            Invoke("setInputChangeFalse", 0.1f);
        }
    }

    private void tab1Inputs1Changed(string valueStr)
    {
        float angle = 0;
        if (float.TryParse(valueStr, out angle))
        {
            float rad = MathTools.transformAngle(angle);
            // Edited in place, so member, type and position stay as they were.
            gameManager.infos.influenceInfo.forceDirection = rad;
            //重绘影响线轴线
            drawShowLine();
            //重绘影响线
            gameManager.freshInfluenceLine();
        }
    }

    private void tab1Inputs2Changed(string valueStr)
    {
        float no = 0;
        if (float.TryParse(valueStr, out no))
        {
            // Parsed as float and truncated, so 2.9 selects member 2, and the integer is written
            // back into the field.
            int intNo = (int)no;
            tab1Inputs[1].text = string.Empty + intNo;
            DrawMember member = gameManager.drawMembers.findMember(intNo);
            if (member != null)
            {
                tab1Lb.text = "距离左端" + member.startVertex.ToString();
                
                InfluenceInfo temp = gameManager.infos.influenceInfo;
                // Stores the 1-based element number of the member, not its member number.
                gameManager.infos.influenceInfo = new InfluenceInfo(temp.forceDirection, temp.forceType, gameManager.infos.getElementIndex(member) + 1, temp.scalePos);
                gameManager.freshInfluenceLine();
            }
            else
            {
            }
        }
        else
        {
        }
    }

    private void tab1Inputs3Changed(string valueStr)
    {
        float pos = 0;
        if (float.TryParse(valueStr, out pos))
        {
            if (pos < 0)
            {
                pos = 0;
            }
            else if (pos > 1)
            {
                pos = 1;
            }
            // E.g. typing 1.7 clamps to 1; with the bar at 0.5 the flag goes true, the bar event
            // sees it and leaves the text as typed, and the flag clears 0.1 s later.
            this.isInputChange = tab1Bar.value != pos;
            tab1Bar.value = pos;

            InfluenceInfo temp = gameManager.infos.influenceInfo;
            gameManager.infos.influenceInfo = new InfluenceInfo(temp.forceDirection, temp.forceType, temp.no, pos);
            gameManager.freshInfluenceLine();
        }
    }

    private void tab1ListChanged(int value)
    {
        InfluenceInfo temp = gameManager.infos.influenceInfo;
        // List index 0 becomes forceType 1, so the options are in forceType order.
        gameManager.infos.influenceInfo = new InfluenceInfo(temp.forceDirection, value + 1, temp.no, temp.scalePos);
        gameManager.freshInfluenceLine();
    }

    private void tab2InputChanged(string valueStr)
    {
        // This field sets forceDirection, so success also redraws the arrow; failure is silent
        // here, unlike the list handlers.
        if(!drawSupportLineInitialization())
        {
            return;
        }
        else
        {
            drawShowLine();
        }
    }

    private void tab2Lists1Changed(int value)
    {
        // Choosing another support refreshes its reaction list, which resets to the first
        // reaction, before the line is rebuilt.
        this.setSupportForceOptions(DrawVertex.getSupportType(tab2Lists[0].captionText.text.Substring(3)));
        if (!drawSupportLineInitialization())
        {
            smallWindowCtrl.setLabel(SmallWindowState.Alert, "输入数据有误，请修改");
        }
        else
        {
        }
    }

    private void tab2Lists2Changed(int value)
    {
        if (!drawSupportLineInitialization())
        {
            smallWindowCtrl.setLabel(SmallWindowState.Alert, "输入数据有误，请修改");
        }
        else
        {
        }
    }

    /// <summary>
    /// Computes the current influence line's value at a member and position: a support info passes
    /// its direction, the element and position, while an internal-force info also passes its type,
    /// target element and target position.
    /// </summary>
    private void tab3Inputs1Changed(string valueStr)
    {
        float no = 0;
        if(float.TryParse(valueStr, out no))
        {
            int intNo = (int)no;
            tab3Inputs[0].text = string.Empty + intNo;
            DrawMember member = gameManager.drawMembers.findMember(intNo);
            if (member != null)
            {
                tab3Lbs[0].text = "距离左端" + member.startVertex.ToString();
                int elemNo = gameManager.infos.getElementIndex(member) + 1;
                double sc = 0;
                // Position comes from the second field, clamped to 0..1 for the calculation
                // without changing the field text.
                if (double.TryParse(tab3Inputs[1].text, out sc))//tab3Lbs[1]是影响力
                {
                    if (sc < 0)
                    {
                        sc = 0;
                    }
                    else if (sc > 1)
                    {
                        sc = 1;
                    }
                    InfluenceInfo temp = gameManager.infos.influenceInfo;
                    if(temp.isSupport == true)
                    {
                        float force = (float)gameManager.infos.postMethod.getInfluencialSupportForce(temp.forceDirection, elemNo, sc);
                        tab3Lbs[1].text = string.Empty + MathTools.round(force);
                    }
                    else
                    {
                        float force = (float)gameManager.infos.postMethod.getInfluencialInternalForce(
                           temp.forceDirection, temp.forceType, temp.no, temp.scalePos, elemNo, sc);
                        tab3Lbs[1].text = string.Empty + MathTools.round(force);
                    }
                }
                else
                {
                }
            }
            else
            {
            }
        }
        else
        {
        }
    }

    private void tab3Inputs2Changed(string valueStr)
    {
        float scale = 0;
        if (float.TryParse(valueStr, out scale))
        {
            if (scale < 0)
            {
                scale = 0;
            }
            else if (scale > 1)
            {
                scale = 1;
            }
            // Same flag handling as tab 1: set only when the bar will actually move and raise its
            // event.
            this.isInputChange = this.tab3Bar.value != scale;
            this.tab3Bar.value = scale;

            double temp = scale;
            InfluenceInfo infos = gameManager.infos.influenceInfo;
            int no = 0;
            if (int.TryParse(tab3Inputs[0].text, out no) 
                && gameManager.drawMembers.isContainsMemberNo(no) )    
            {
                // Here the element number is the member's index in drawMembers plus one, taken
                // after isContainsMemberNo confirms the number.
                no = gameManager.drawMembers.getMemberIndex(no) + 1;
                if (infos.isSupport == true)
                {
                    float force = (float)gameManager.infos.postMethod.getInfluencialSupportForce(infos.forceDirection, no, temp);
                    tab3Lbs[1].text = string.Empty + MathTools.round(force);
                }
                else
                {
                    float force = (float)gameManager.infos.postMethod.getInfluencialInternalForce(
                       infos.forceDirection, infos.forceType, infos.no, infos.scalePos, no, temp);
                    tab3Lbs[1].text = string.Empty + MathTools.round(force);
                }
            }
            else
            {
            }
        }
        else
        {
        }
    }

    /// <summary>
    /// 只在进入该输入界面且要改变两处数据时(tab3)，isInputChange为真
    /// </summary>
    /// <param name="barValue"></param>
    private void tab3BarChanged(float barValue)
    {
        // A bar move writes the rounded value into the position field, which re-enters
        // tab3Inputs2Changed, before the value label is computed here from the unrounded bar
        // value.
        if (!isInputChange)
        {
            double force = barValue;
            tab3Inputs[1].text = MathTools.round(force);
            InfluenceInfo infos = gameManager.infos.influenceInfo;
            int no = 0;
            if (int.TryParse(tab3Inputs[0].text, out no) 
                && gameManager.drawMembers.isContainsMemberNo(no))
            {
                no = gameManager.drawMembers.getMemberIndex(no) + 1;
                if (infos.isSupport == true)
                {
                    float inf = (float)gameManager.infos.postMethod.getInfluencialSupportForce(infos.forceDirection, no, force);
                    tab3Lbs[1].text = string.Empty + MathTools.round(inf);
                }
                else
                {
                    float inf = (float)gameManager.infos.postMethod.getInfluencialInternalForce(
                       infos.forceDirection, infos.forceType, infos.no, infos.scalePos, no, force);
                    tab3Lbs[1].text = string.Empty + MathTools.round(inf);
                }
            }
            else {
                // Shown when the member field does not hold an existing member number.
                smallWindowCtrl.setLabel(SmallWindowState.Alert, "输入数据有误，请修改");
            }
        }
        else
        {
            Invoke("setInputChangeFalse", 0.1f);
        }
    }

    /// <summary>
    /// 影响线的显示轴线
    /// </summary>
    private void drawShowLine()
    {
        //initialUnitPixels代表初始化力的单位（MN）在界面显示的长度（像素）
        float halfLength = SettingParas.initialUnitPixels / 2;
        // Drawn as segments 0-1 and 2-3, a shaft from -h to h through the origin, and 4-5 and 6-7,
        // two barbs at the +x tip. With initialUnitPixels 100, h is 50 and the barbs run from
        // (50,0) to (32.5, ±5).
        showLine.points2[0] = Vector2.zero;
        showLine.points2[1] = new Vector2(-halfLength, 0);
        showLine.points2[2] = Vector2.zero;
        showLine.points2[3] = new Vector2(halfLength, 0);

        showLine.points2[4] = new Vector2(halfLength, 0);
        showLine.points2[5] = new Vector2(0.65f * halfLength, 0.1f * halfLength);
        showLine.points2[6] = new Vector2(halfLength, 0);
        showLine.points2[7] = new Vector2(0.65f * halfLength, -0.1f * halfLength);

        //double -> float
        float rad = (float)gameManager.infos.influenceInfo.forceDirection;
        float cos = Mathf.Cos(rad);
        float sin = Mathf.Sin(rad);
        // Rotates points 0 through 7 by forceDirection and moves them to basicPoint before
        // drawing.
        GeoTransform.translateAndRotateLine(showLine, 0, 7, basicPoint, cos, sin);
        showLine.Draw();
    }
}
