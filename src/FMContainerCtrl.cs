/*
 * Runs a two-tab panel that walks the user through the force method on the structure currently
 * drawn. OnEnable rebuilds the transition data and runs a geometric analysis. The panel closes
 * unless the structure is stable and has at least one redundant restraint; `output` holds that
 * redundant count. On tab 1 the user picks a vertex or a member and a force component, and each
 * button press removes one restraint. The nested FMShow records each removal as an int[] in
 * solveInfosHelper, plus a per-vertex or per-member record, and draws it as arrows and X labels.
 * On tab 2, loadTab2 runs once: it turns those records into a new PostMethod and a ForceMethod,
 * solves it, prints the equations and adds one toggle per unit state plus Xp. Update then redraws
 * the N, V or M diagram for the state selected through the public static stateIndex.
 */
using System;
using System.Collections.Generic;
using AlgorithmUsingPostMethod;
using Database;
using DG.Tweening;
using InterfaceClass;
using UnityEngine;
using UnityEngine.UI;
using Vectrosity;

public class FMContainerCtrl : MonoBehaviour
{
    /// <summary>
    /// Set only by OnEnable when it rejects the structure. OnDestroy reads it to choose between
    /// showing an alert and cleaning up fmShow, which is never created on that path.
    /// </summary>
    private bool isNullMember; //是不是在不符合条件的结构上生成了容器
    /// <summary>
    /// Breaks the feedback loop between the position input and the scrollbar. tab1Inputs2Changed
    /// sets it to true when it really moves the bar, so tab1BarChanged does not write the text
    /// back. setInputChangeFalse clears it after a short delay.
    /// </summary>
    private bool inputChange;
    /// <summary>
    /// Redundant restraint count written by geometricVariabilityAnalysis. tab1BtnClicked lowers it
    /// by one after each recorded removal, and setTab1Components shows it in tab1Lb.
    /// </summary>
    private int output;
    
    /// <summary>
    /// True while at least one redundant restraint remains to be removed. For example, output 2
    /// gives true; after two removals output is 0, so the button is greyed and further clicks only
    /// raise an alert.
    /// </summary>
    private bool isContainsRestrict
    {
        get
        {
            if (output > 0)
                return true;
            else
                return false;
        }
    }
    
    /// <summary>
    /// Chooses what Update redraws each frame. It changes only through setResponseTab1 or
    /// setResponseTab2 when their toggle turns on.
    /// </summary>
    private ResponseTab responseTab;
    private DrawVertex currentVertex;
    private DrawMember currentMember;
    private FMShow fmShow;

    //tab2
    private ForceMethod forceMethod;
    /// <summary>
    /// Number of unit structures in forceMethod. State indices 0 to unitCount-1 are the unit states
    /// X1 to Xn, and index unitCount is the Xp state built on fmStruc.
    /// </summary>
    private int unitCount;
    /// <summary>
    /// Index of the state whose diagram is shown on tab 2. It is public and static, and in this
    /// class it is assigned only in loadTab2. setTab2State rebuilds the diagram whenever it differs
    /// from lastStateIndex.
    /// </summary>
    public static int stateIndex;
    /// <summary>
    /// Last stateIndex for which memberForces was built. Keeping the two equal stops Update from
    /// rebuilding the diagram every frame.
    /// </summary>
    private int lastStateIndex;
    /// <summary>
    /// Force kind that memberForces was initialised for. It is passed to FMShow.freshForceLine so
    /// the special-member diagrams match the main diagram.
    /// </summary>
    private CalculationType calculateType;
    /// <summary>
    /// Element-number map filled as an out value by recompilePostMethod. Every MemberForces
    /// initialise, draw and destroy call receives it, so it must stay unchanged while memberForces
    /// exists.
    /// </summary>
    private int[] elemNoOfMember;
    /// <summary>
    /// Diagram currently on screen. It is null before tab 2 loads successfully and right after
    /// destroyMemberForces; Update and the tab 2 checkbox handlers skip their work while it is
    /// null.
    /// </summary>
    private MemberForces memberForces;
    
    //gui
    private Text tab1Lb;
    /// <summary>
    /// Two mutually exclusive mode toggles: the first handler works with the vertex input, the
    /// second with the member input.
    /// </summary>
    private Toggle[] tab1Toggles;
    /// <summary>
    /// Index 0 is the member number, index 1 is the position along the member (clamped to 0..1),
    /// and index 2 is the vertex letter.
    /// </summary>
    private InputField[] tab1Inputs;
    private Text memberLb;
    private Scrollbar tab1Bar;
    /// <summary>
    /// Index 0 lists the member components that can still be removed, index 1 the vertex
    /// components. tab1BtnClicked passes the caption text of each to getLodDOF, so each caption
    /// must match one of the option strings.
    /// </summary>
    private Dropdown[] tab1Lists;
    private Button tab1Btn;
    private Transform tab2Table;
    public GameObject tab2Prefab;
    /// <summary>
    /// Created in loadTab2, one per unit state plus a last one for Xp; all share the table's
    /// ToggleGroup.
    /// </summary>
    private Toggle[] tab2StateCbxs;
    /// <summary>
    /// Force-kind checkboxes. Index 2 (moment) wins over index 1 (shear); axial is used when
    /// neither is on. The handlers below rebuild the diagram when one turns on.
    /// </summary>
    private Toggle[] tab2Cbxs;
    private Text tab2Lb;

    private GameManager gameManager
    {
        get { return GameManager.gameManager; }
    }

    private SmallWindowCtrl smallWindowCtrl
    {
        get { return SmallWindowCtrl.smallWindowCtrl; }
    }

    // Use this for initialization
    private void OnEnable()
    {
        //去除约束的时候不能叉力
        gameManager.destroyMemberForces();

        // Rebuilt on every enable so the analysis and the later recompilePostMethod call work on
        // the current vertices and members.
        gameManager.infos = new Transition.TransitionInfo(gameManager.drawVertices, gameManager.drawMembers);

        //0.判断能不能进行去除约束的操作,并且返回多余约束数，返回备查
        int[] m;//当前内部铰数目
        Matrix w;//权矩阵
        // Returns the stability mode and writes the redundant restraint count into output. The
        // other two out values are not used further here.
        PostMethod.GeometricMode geoResult = gameManager.infos.postMethod.geometricVariabilityAnalysis(out output, out w, out m);
       
        // A stable but statically determinate structure gives output 0 and is rejected as well,
        // since there would be nothing to remove.
        if (geoResult != PostMethod.GeometricMode.Stable || !isContainsRestrict)
        {
            isNullMember = true;
            // The early return skips all UI lookups and the fmShow creation. OnDestroy therefore
            // relies on isNullMember so it does not touch these null fields.
            this.GetComponent<ContainerCtrl>().closeThisContainer();
            return;
        }

        gameManager.destroyMemberForces();

        //0.加载组件
        tab1Lb = transform.Find("Content1/Label1").GetComponent<Text>();
        // Toggle1 is the vertex mode and Toggle2 the member mode, as their handlers below show.
        tab1Toggles = new Toggle[2];//约束选择Toggle的数目
        for (int i = 1; i <= 2; i++)
        {
            tab1Toggles[i - 1] = transform.Find("Content1/Toggle" + i)
                .GetComponent<Toggle>();
        }

        tab1Btn = transform.Find("Content1/Button")
            .GetComponent<Button>();

        // Member number and position sit under the Member node, and the vertex letter under the
        // Vertex node; the order defines the indices the handlers use.
        tab1Inputs = new InputField[3];
        tab1Inputs[0] = transform.Find("Content1/Member/Input1")
            .GetComponent<InputField>();
        tab1Inputs[1] = transform.Find("Content1/Member/Input2")
            .GetComponent<InputField>();
        tab1Inputs[2] = transform.Find("Content1/Vertex/Input1")
            .GetComponent<InputField>();

        tab1Bar = transform.Find("Content1/Member/Scrollbar")
            .GetComponent<Scrollbar>();

        memberLb = transform.Find("Content1/Member/Label1")
            .GetComponent<Text>();

        // Base text for the position label. tab1Inputs1Changed appends the member's start vertex
        // once a member is chosen.
        memberLb.text = "距离左端";


        tab1Lists = new Dropdown[2];
        tab1Lists[0] = transform.Find("Content1/Member/Poplist")
            .GetComponent<Dropdown>();
        
        tab1Lists[1] = transform.Find("Content1/Vertex/Poplist")
            .GetComponent<Dropdown>();

        // Default selections assume at least one member and one vertex exist. These texts are
        // assigned before any listener is attached, so no handler runs for them.
        tab1Inputs[0].text = gameManager.drawMembers.members[0].no + string.Empty;
        tab1Inputs[2].text = gameManager.drawVertices.vertices[0].ToString();
        // Shows the initial redundant count that each removal will count down.
        tab1Lb.text = output + string.Empty;
        // Default position at the member's midpoint. It is later read through the scrollbar value,
        // which starts independently of this text.
        tab1Inputs[1].text = "0.5";

        tab2Cbxs = new Toggle[3];
        for (int i = 1; i <= 3; i++)
        {
            tab2Cbxs[i - 1] = transform.Find("Content2/Checkbox" + i)
                .GetComponent<Toggle>();
        }

        tab2Lb = transform.Find("Content2/Label1")
            .GetComponent<Text>();

        tab2Table = transform.Find("Content2/Table");

        // Created only on the accepted path. From here on it holds every removal record and the
        // blue show line.
        fmShow = new FMShow();

        // Needed because the vertex text above was set while no listener was attached. This
        // evaluates the default vertex and fills the vertex option list; the member list stays
        // empty until the member input is edited.
        tab1Inputs3Changed(tab1Inputs[2].text);
        
        //1.加载事件
        tab1Toggles[0].onValueChanged.AddListener(tab1Toggles1Changed);
        tab1Toggles[1].onValueChanged.AddListener(tab1Toggles2Changed);
        tab1Btn.onClick.AddListener(tab1BtnClicked);
        tab1Inputs[0].onValueChanged.AddListener(tab1Inputs1Changed);
        tab1Inputs[1].onValueChanged.AddListener(tab1Inputs2Changed);
        tab1Inputs[2].onValueChanged.AddListener(tab1Inputs3Changed);
        tab1Bar.onValueChanged.AddListener(tab1BarChanged);

        tab2Cbxs[0].onValueChanged.AddListener(tab2Cbx1Changed);
        tab2Cbxs[1].onValueChanged.AddListener(tab2Cbx2Changed);
        tab2Cbxs[2].onValueChanged.AddListener(tab2Cbx3Changed);
    }

    // Update is called once per frame
    void Update()
    {
        //判断切换显示选项卡
        if (responseTab == ResponseTab.Tab1)
        {
            //1.重新绘画正在delta显示线
            fmShow.freshShowLine();
        }
        else if (responseTab == ResponseTab.Tab2)
        {
            // Tab 2 draws only after loadTab2 has built a MemberForces. A failed or skipped load
            // leaves it null and nothing is drawn.
            if (memberForces != null)
            {
                // Runs before drawing so that a changed stateIndex first swaps in the matching
                // structure's forces.
                setTab2State();
                freshForceLines();
            }
        }
    }
    
    /// <summary>
    /// Draws the member force diagram through memberForces. It then shows only the current state's
    /// removal arrows, and finally the diagrams of members split by a removal, on forceLine.
    /// </summary>
    private void freshForceLines()
    {
        //更新连续杆的distanceMultiplier
        memberForces.DrawForForceMethod(gameManager.unitGridPixels, elemNoOfMember);

        fmShow.freshShowLine(stateIndex);
        fmShow.freshForceLine(calculateType, memberForces.postMethod, stateIndex);
    }

    /// <summary>
    /// When stateIndex changes, it destroys the old diagram and builds a new MemberForces. It uses
    /// fmStruc for the Xp state (index unitCount or higher) or unitStrucs[stateIndex] otherwise,
    /// with the checked force kind. For example, with unitCount 2, index 2 gives fmStruc and index
    /// 1 gives unitStrucs[1], labelled X2.
    /// </summary>
    public void setTab2State()
    {
        if (stateIndex != lastStateIndex)
        {
            destroyMemberForces();
            // Index unitCount is the Xp toggle created last in loadTab2, so any index at or above
            // it falls back to the full structure.
            if (stateIndex >= unitCount)
            {
                memberForces = new MemberForces(forceMethod.fmStruc);

                if (tab2Cbxs[2].isOn)
                {
                    memberForces.momentInitialization(elemNoOfMember);
                    calculateType = CalculationType.M;
                }
                else if (tab2Cbxs[1].isOn)
                {
                    memberForces.shearInitialization(elemNoOfMember);
                    calculateType = CalculationType.V;
                }
                else
                {
                    memberForces.axialForceInitialization(elemNoOfMember);
                    calculateType = CalculationType.N;
                }
            }
            else
            {
                memberForces = new MemberForces(forceMethod.unitStrucs[stateIndex]);
                if (tab2Cbxs[2].isOn)
                {
                    memberForces.momentInitialization(elemNoOfMember);
                    calculateType = CalculationType.M;
                }
                else if (tab2Cbxs[1].isOn)
                {
                    memberForces.shearInitialization(elemNoOfMember);
                    calculateType = CalculationType.V;
                }
                else
                {
                    memberForces.axialForceInitialization(elemNoOfMember);
                    calculateType = CalculationType.N;
                }
            }

            // Recorded only after the rebuild, so the next frame sees no change and keeps the
            // diagram.
            lastStateIndex = stateIndex;
            // Turns the chosen removal's drawing blue and its labels on; every other removal
            // becomes transparent.
            fmShow.setShowLineState(stateIndex);
        }
    }


    public void setResponseTab1(bool value)
    {
        // Acts only on the turn-on event; the matching turn-off of the other tab is ignored.
        if (value)
            responseTab = ResponseTab.Tab1;
    }

    public void setResponseTab2(bool value)
    {
        if (value)
        {
            // Loads before switching. If loadTab2 stops early, the tab still switches, but
            // memberForces stays null and Update draws nothing.
            loadTab2();
            responseTab = ResponseTab.Tab2;
        }
    }

    /// <summary>
    /// One-time setup of tab 2. A non-null forceMethod ends it at once, including after an
    /// unsolvable result, so the message written then stays on screen.
    /// </summary>
    private void loadTab2()
    {
        if (forceMethod != null) return;
        // count is the number of recorded removals; with none there is no unknown to solve for.
        if (fmShow.count < 1)
        {
            tab2Lb.text = "请去除约束";
            return;
        }

        List<int[]> nodePairList;
        List<Element> postStruc;
        // Turns the recorded removals into a new PostMethod and returns the node pairs, the
        // element list and elemNoOfMember used by every diagram call.
        PostMethod fmStruc = gameManager.infos.recompilePostMethod(fmShow, out nodePairList, out postStruc,out elemNoOfMember);

        forceMethod = new ForceMethod(fmStruc, nodePairList, postStruc);
        if (!forceMethod.isSolvable)
        {
            tab2Lb.text = "去除约束后的结构几何可变\n请关闭窗口重新去除约束";
            return; //fmStruc也能求出来，但是无法求解
        }

        unitCount = forceMethod.unitStrucs.Length;

        // One extra slot holds the Xp toggle after the unit-state toggles.
        tab2StateCbxs = new Toggle[unitCount + 1];
        for (int i = 0; i < unitCount; i++)
        {
            GameObject gObj = addTab2Prefab();
            gObj.name = "Checkbox" + i;
            tab2StateCbxs[i] = gObj.GetComponent<Toggle>();
            // Unit toggles are labelled from one: slot 0 shows X1, slot 1 shows X2, and so on.
            tab2StateCbxs[i].GetComponentInChildren<Text>().text = "X" + (i + 1);
        }
        GameObject button = addTab2Prefab();
        button.name = "Checkbox" + unitCount;
        tab2StateCbxs[unitCount] = button.GetComponent<Toggle>();
        tab2StateCbxs[unitCount].GetComponentInChildren<Text>().text = "Xp";
        // Xp is selected by default, matching the stateIndex set next and the memberForces built
        // below on fmStruc.
        tab2StateCbxs[unitCount].isOn = true;

        // Both are set equal so setTab2State does not rebuild the diagram built at the end of this
        // method.
        stateIndex = lastStateIndex = unitCount;

        Matrix result = forceMethod.solveForceMethod();
        // Prints the equation system together with the solved unknowns.
        outputTab2Lb(result);

        // New element numbers continue after the existing member count. For example, with 5
        // members and records for member indices 1 and 3, the pairs are (2, 6) and (4, 7).
        // specialMembers ends up in the same order as memberRecords, which freshForceLine relies
        // on when it indexes both with the same i.
        int oriNumMember = gameManager.drawMembers.numMember;

        //为弯矩向量等增加杆件，弯矩图集加杆件起点终点
        foreach (Transition.MemberRecord memberRecord in fmShow.memberRecords)
        {
            fmShow.addSpecialMemberForce(memberRecord, memberRecord.memberIndex + 1, ++oriNumMember);
        }

        memberForces = new MemberForces(forceMethod.fmStruc);
        if (tab2Cbxs[2].isOn)
        {
            memberForces.momentInitialization(elemNoOfMember);
            calculateType = CalculationType.M;
        }
        else if (tab2Cbxs[1].isOn)
        {
            memberForces.shearInitialization(elemNoOfMember);
            calculateType = CalculationType.V;
        }
        else
        {
            memberForces.axialForceInitialization(elemNoOfMember);
            calculateType = CalculationType.N;
        }

        // Every removal whose position differs from unitCount + 1 is made transparent and its
        // labels hidden.
        fmShow.setShowLineState(unitCount + 1);
    }

    /// <summary>
    /// Creates one state toggle under the table. SetParent with false keeps the layout's local
    /// placement, and the shared ToggleGroup makes the states a single choice.
    /// </summary>
    private GameObject addTab2Prefab()
    {
        GameObject go = GameObject.Instantiate(tab2Prefab);
        go.transform.SetParent(tab2Table, false);
        go.GetComponent<Toggle>().@group = tab2Table.GetComponent<ToggleGroup>();
        return go;
    }

    /// <summary>
    /// Builds one text line per unknown from forceMethod.fmCoef, fmConst and getRestrictDelta, then
    /// a final line giving each solved X. For example, with two unknowns and coefficients
    /// [[2,-1],[-1,3]], the first row prints "2X1-1X2", then its constant and "=" plus its
    /// restraint delta.
    /// </summary>
    public void outputTab2Lb(Matrix result)
    {
        string str = string.Empty;
        int num = forceMethod.m;
        Matrix coef = forceMethod.fmCoef;
        Matrix _const = forceMethod.fmConst;
        Matrix restrictD = forceMethod.getRestrictDelta();

        for (int i = 1; i <= num; i++)
        {
            for (int j = 1; j <= num; j++)
            {
                double d = coef[i - 1, j - 1];

                // A positive coefficient gets a leading "+" except in the first column. A
                // coefficient of zero or less takes the "-" branch with its negated value, so zero
                // prints after a minus sign.
                if (d > 0)
                {
                    if (j == 1)
                        str += MathTools.round(d) + getXiStr(j);
                    else
                        str += "+" + MathTools.round(d) + getXiStr(j);
                }
                else
                {
                    str += "-" + MathTools.round(-d) + getXiStr(j);
                }
            }

            var cc = _const[i - 1, 0];
            // A constant that is zero by isEqualDrawZero, or positive, gets an explicit "+". A
            // negative one relies on the minus sign that round produces.
            if (MathTools.isEqualDrawZero(cc) || cc > 0)
            {
                str += "+" + MathTools.round(cc) + "=";
            }
            else
            {
                str += MathTools.round(cc) + "=";
            }

            // The right-hand side is the prescribed restraint displacement for this unknown, not
            // zero by default.
            str += MathTools.round(restrictD[i - 1, 0]) + "\n";
        }

        str += "∴ ";

        for (int i = 1; i <= num; i++)
        {
            // Lists every solution as "Xi=value; " after the "∴" marker, in unknown order.
            str = str + getXiStr(i) + "=" + MathTools.round(result[i - 1, 0]) + "; ";
        }

        tab2Lb.text = str;
    }

    private string getXiStr(int i)
    {
        // Wraps the index in a Unity rich-text size tag so X and its number render at different
        // sizes in a Text component.
        return "X<size=30>" + i + "</size>";
    }

    /// <summary>
    /// On the rejected path it only alerts the user. Otherwise it restores the vertex line colour
    /// and removes every FMShow line, label and diagram.
    /// </summary>
    private void OnDestroy()
    {
        if (isNullMember)
        {
            smallWindowCtrl.setLabel(SmallWindowState.Alert, "无法解答此结构");
        }
        else
        {
            gameManager.drawVertices.verticesLine.color = Color.black;
            fmShow.destroyAll();
            destroyMemberForces();
        }
    }

    /// <summary>
    /// Can be called repeatedly; with no diagram present it only sets the field to null again.
    /// </summary>
    public void destroyMemberForces()
    {
        if (memberForces != null)
            memberForces.destroyForces(elemNoOfMember);
        memberForces = null;
    }

    /// <summary>
    /// Makes the two mode toggles exclusive: turning one on turns the other off, and turning one
    /// off turns the other back on. The nested event does not loop, because setting a toggle to the
    /// value it already has raises no event.
    /// </summary>
    private void tab1Toggles1Changed(bool value)
    {
        if (value)
        {
            tab1Toggles[1].isOn = false;

            // tab1BtnClicked tests currentVertex before currentMember, so the other mode's
            // selection is cleared to keep the button from acting on it.
            currentMember = null;
            tab1Inputs3Changed(tab1Inputs[2].text);
        }
        else
        {
            //必须两个中选择一个
            tab1Toggles[1].isOn = true;
        }
    }

    //获得输入顶点
    private DrawVertex getCurrentVertex(string valueStr)
    {
        // Only a single character is accepted. An empty string or a two-letter text such as "AB"
        // gives null.
        if (valueStr.Length == 1)
        {
            //可以转为英文字母
            char[] charStr = valueStr.ToCharArray();
            int c = Convert.ToInt32(charStr[0]);
            // Letters map to one-based numbers regardless of case. For example, 'C' (67) and 'c'
            // (99) both become 3, which is passed to findVertex.
            if (c >= 65 && c <= 90)
            {
                c = c - 64;
                return gameManager.drawVertices.findVertex(c);
            }
            else if (c >= 97 && c <= 122)
            {
                c = c - 96;
                return gameManager.drawVertices.findVertex(c);
            }
            else
            {
                return null;
            }
        }

        return null;
    }

    private void tab1Toggles2Changed(bool value)
    {
        if (value)
        {
            tab1Toggles[0].isOn = false;

            // Clearing the vertex lets tab1BtnClicked fall through to the member branch.
            currentVertex = null;
            //更新组件
            int outResult;
            // The member selection is re-evaluated only if the input holds an integer; otherwise
            // an alert asks the user to correct it.
            if (int.TryParse(tab1Inputs[0].text, out outResult))
            {
                tab1Inputs1Changed(tab1Inputs[0].text);
            }
            else
            {
                smallWindowCtrl.setLabel(SmallWindowState.Alert, "输入数据有误，请修改");
            }
        }
        else
        {
            //必须两个中选择一个
            tab1Toggles[0].isOn = true;
        }
    }

    private void tab1Inputs1Changed(string valueStr)
    {
        int inputNo;
        // Non-numeric text leaves the previous currentMember and option list as they are.
        if (int.TryParse(valueStr, out inputNo))
        {
            currentMember = gameManager.drawMembers.findMember(inputNo);
            // A member that carries a load is deselected, so no restraint can be removed from it.
            if (gameManager.drawMembers.findLoad(currentMember) != null)
            {
                currentMember = null;
            }

            // Runs even with no member selected, so the list is cleared. It may also set
            // currentMember to null when nothing is left to remove.
            setMemberPoplist();
            if (currentMember != null)
            {
                memberLb.text = "距离左端" + currentMember.startVertex;
            }
            else
            {
                //找不到杆件或者检查到荷载
            }
        }
        else
        {
            //input错误
        }
    }

    /// <summary>
    /// Fills the member option list with the internal force components that can still be released.
    /// Without a record it derives them from the end links; otherwise it uses the record of earlier
    /// removals. When nothing is available, the member is deselected.
    /// </summary>
    private void setMemberPoplist()
    {
        // Options are rebuilt from scratch each time, so earlier choices never linger.
        tab1Lists[0].options.Clear();
        if (currentMember == null)
        {
            tab1Lists[0].captionText.text = string.Empty;
            return;
        }

        int i = gameManager.drawMembers.getMemberIndex(currentMember);
        // Null means no removal has been recorded on this member yet.
        Transition.MemberLinkRecord linkRecord = fmShow.findCurrentMLink(i);

        if (linkRecord == Transition.MemberLinkRecord.Null)
        {
            //该杆件没有被操作过，查询顶点的情况来判断杆件的联系状态
            MemberLink st = currentMember.startVertex.findCurrentLinkInMember(currentMember);
            MemberLink et = currentMember.endVertex.findCurrentLinkInMember(currentMember);

            //首尾都是铰接，是轴力杆
            if (st == MemberLink.Hinged && et == MemberLink.Hinged)
            {
                tab1Lists[0].options.Add(new Dropdown.OptionData("轴力"));
            }
            //首尾都是刚接，是刚架杆
            else if (st == MemberLink.Rigid && et == MemberLink.Rigid)
            {
                // Axial and shear are offered only for horizontal members; moment is offered for
                // any rigid-ended member.
                if (currentMember.isMemberHorziontal())
                {
                    tab1Lists[0].options.Add(new Dropdown.OptionData("轴力"));
                    tab1Lists[0].options.Add(new Dropdown.OptionData("剪力"));
                }

                tab1Lists[0].options.Add(new Dropdown.OptionData("弯矩"));
            }
            else
            {
                // Mixed end links (one hinged, one rigid) offer nothing and deselect the member.
                tab1Lists[0].captionText.text = string.Empty;
                currentMember = null;
                return;
            }
        }
        else//说明当前有操作记录
        {
            // Each case lists the components not yet freed. Several cases drop non-horizontal
            // members by setting currentMember to null. An enum value not listed adds nothing, and
            // the empty-list check below then clears only the caption.
            switch (linkRecord)
            {
                //不是轴力杆，就是梁，梁可以横竖放
                case Transition.MemberLinkRecord.NFree:
                    if (currentMember.isMemberHorziontal())
                    {
                        tab1Lists[0].options.Add(new Dropdown.OptionData("剪力"));
                    }

                    tab1Lists[0].options.Add(new Dropdown.OptionData("弯矩"));
                    break;
                    
                //可能是柱子，也可能是梁
                case Transition.MemberLinkRecord.VFree:
                    if (currentMember.isMemberHorziontal())
                        tab1Lists[0].options.Add(new Dropdown.OptionData("轴力"));

                    tab1Lists[0].options.Add(new Dropdown.OptionData("弯矩"));
                    break;
                    
                case Transition.MemberLinkRecord.MFree:
                    if (currentMember.isMemberHorziontal())
                    {
                        tab1Lists[0].options.Add(new Dropdown.OptionData("轴力"));
                        tab1Lists[0].options.Add(new Dropdown.OptionData("剪力"));
                    }
                    else
                    {
                        currentMember = null;
                    }

                    break;
                    
                case Transition.MemberLinkRecord.NAndMFree:
                    if (currentMember.isMemberHorziontal())
                        tab1Lists[0].options.Add(new Dropdown.OptionData("剪力"));
                    else
                        currentMember = null;
                    break;

                    
                //只有梁可能
                case Transition.MemberLinkRecord.NAndVFree:
                    tab1Lists[0].options.Add(new Dropdown.OptionData("弯矩"));
                    break;

                //只有横杆可能
                case Transition.MemberLinkRecord.VAndMFree:
                    if (currentMember.isMemberHorziontal())
                        tab1Lists[0].options.Add(new Dropdown.OptionData("轴力"));
                    else
                        currentMember = null;
                    break;

                //该杆件已经没有原始约束可去除
                case Transition.MemberLinkRecord.Free:
                    tab1Lists[0].captionText.text = string.Empty;
                    currentMember = null;
                    return;
            }
        }

        // Reached when a case added nothing. The caption is cleared so getLodDOF later receives an
        // empty string.
        if (tab1Lists[0].options.Count == 0)
        {
            tab1Lists[0].captionText.text = string.Empty;
            return;
        }

        //不重置滑动条，这样输入框对滑动块的控制才会生效
        tab1Lists[0].value = 0;
        // The caption is written directly because the option list was rebuilt in place, and the
        // value may already have been 0 before.
        tab1Lists[0].captionText.text = tab1Lists[0].options[0].text;
    }

    /// <summary>
    /// Clamps the typed position to 0..1: "1.7" becomes 1 and "-0.2" becomes 0; non-numeric text is
    /// ignored. For example, typing "0.3" with the bar at 0.5 sets inputChange to true and moves
    /// the bar, so tab1BarChanged does not rewrite the text the user is typing.
    /// </summary>
    private void tab1Inputs2Changed(string valueStr)
    {
        float data = 0f;
        if (float.TryParse(valueStr, out data))
        {
            if (data < 0f)
            {
                data = 0f;
            }
            else if (data > 1f)
            {
                data = 1f;
            }

            // Setting the same value raises no scrollbar event, so the flag is true only when a
            // bar event will follow.
            inputChange = tab1Bar.value != data;
            tab1Bar.value = data;
        }
    }

    /// <summary>
    /// Checks the vertex typed as a letter. A vertex without support is rejected if it has exactly
    /// one member (a free end) or more than two members; a count of two, or zero, passes. A
    /// supported vertex passes whatever its member count.
    /// </summary>
    private void tab1Inputs3Changed(string valueStr)
    {
        currentVertex = getCurrentVertex(valueStr);
        if (currentVertex != null)
        {
            //检查是否有单杆
            if (currentVertex.supportType == SupportType.NoSupport)
            {
                if (currentVertex.members.Count == 1)
                {
                    smallWindowCtrl.setLabel(SmallWindowState.Alert, "该顶点无约束");

                    currentVertex = null;
                }
                else if (currentVertex.members.Count > 2)
                {
                    smallWindowCtrl.setLabel(SmallWindowState.Alert, "本版本只能处理两根杆件相连的结点");
                    currentVertex = null;
                }
                else
                {
                }
            }
        }
        else
        {
            smallWindowCtrl.setLabel(SmallWindowState.Alert, "无该顶点");
        }

        // Runs even for null, so the vertex option list is cleared.
        setVertexPoplist(currentVertex);
    }

    /// <summary>
    /// Fills the vertex option list. A supported vertex uses its current support type, taken from
    /// supportRecords after earlier removals; a joint without support uses setVertexPoplistHelper.
    /// </summary>
    private void setVertexPoplist(DrawVertex currentVertex)
    {
        tab1Lists[1].options.Clear();

        if (currentVertex == null)
        {
            tab1Lists[1].transform.Find("Label").GetComponent<Text>().text = string.Empty;
            return;
        }

        SupportType spCurrent = currentVertex.supportType;
        int vertexIndex = gameManager.drawVertices.getVertexIndex(currentVertex);
        //SupportRecord 是从 vertexNo 寻找当前的 supportType 如果有的话，就是支座类型已经因为添加 δ 而改变，如果没有则默认
        foreach (Transition.SupportRecord supportRecord in fmShow.supportRecords)
        {
            // addSupportRecord keeps one record per vertex index, so at most one match replaces
            // the original support type.
            if (supportRecord.vertexIndex == vertexIndex)
            {
                spCurrent = supportRecord.spType;
            }
        }

        //注意：已经添加过的上面是不管的
        switch (spCurrent)
        {
            case SupportType.NoSupport:
                setVertexPoplistHelper(vertexIndex, currentVertex);
                return;
                
            //支座：铰接支座，可能向力
            case SupportType.HingedSupport:
                tab1Lists[1].options.Add(new Dropdown.OptionData("X方向力"));
                tab1Lists[1].options.Add(new Dropdown.OptionData("Y方向力"));

                // A moment is offered at a hinged support only where two members meet at a
                // semi-rigid vertex.
                if (currentVertex.numMember == 2 && currentVertex.vertexType == VertexType.SemiRigid)
                {
                    tab1Lists[1].options.Add(new Dropdown.OptionData("弯矩"));
                }
                break;

            //支座：固定支座
            case SupportType.ClampedSupport:
                tab1Lists[1].options.Add(new Dropdown.OptionData("X方向力"));
                tab1Lists[1].options.Add(new Dropdown.OptionData("Y方向力"));
                //弯矩：仅当当前结点刚性连接，只有一根单杆，则可能有弯矩
                if (currentVertex.numMember == 1)
                {
                    tab1Lists[1].options.Add(new Dropdown.OptionData("弯矩"));
                }

                break;

            //支座：向下滑动支座
            case SupportType.SlidingXSupport:
                tab1Lists[1].options.Add(new Dropdown.OptionData("X方向力"));
                if (currentVertex.numMember == 1)
                {
                    tab1Lists[1].options.Add(new Dropdown.OptionData("弯矩"));
                }

                break;

            //支座：水平向右滑动
            case SupportType.SlidingYSupport:
                tab1Lists[1].options.Add(new Dropdown.OptionData("Y方向力"));
                if (currentVertex.numMember == 1)
                {
                    tab1Lists[1].options.Add(new Dropdown.OptionData("弯矩"));
                }

                break;

            //支座：做上下滑动支座的铰结结点
            case SupportType.MovableHingedXSupport:
                tab1Lists[1].options.Add(new Dropdown.OptionData("X方向力"));
                if (currentVertex.numMember == 2 && currentVertex.vertexType == VertexType.SemiRigid)
                {
                    tab1Lists[1].options.Add(new Dropdown.OptionData("弯矩"));
                }

                break;

            //支座：做左右滑动支座的铰结结点
            case SupportType.MovableHingedYSupport:
                tab1Lists[1].options.Add(new Dropdown.OptionData("Y方向力"));
                if (currentVertex.numMember == 2 && currentVertex.vertexType == VertexType.SemiRigid)
                {
                    tab1Lists[1].options.Add(new Dropdown.OptionData("弯矩"));
                }

                break;
        }

        // The caption is written directly for the same reason as in setMemberPoplist, since the
        // list was rebuilt in place.
        tab1Lists[1].value = 0;
        tab1Lists[1].captionText.text = tab1Lists[1].options[0].text;
    }

    /// <summary>
    /// Handles vertices without support. A vertex with one member offers nothing. Without a record,
    /// a rigid joint offers X, Y and moment, a hinge offers X and Y, and any other vertex type
    /// offers nothing. With a record, it offers the components that are not yet free.
    /// </summary>
    private void setVertexPoplistHelper(int vertexIndex, DrawVertex currentVertex)
    {
        if (currentVertex.numMember == 1)
        {
            tab1Lists[1].captionText.text = string.Empty;
            return;
        }

        Transition.VertexLinkRecord vlRecord = Transition.VertexLinkRecord.Null;

        foreach (Transition.VertexRecord vertexRecord in fmShow.vertexRecords)
        {
            if (vertexRecord.vertexIndex == vertexIndex)
            {
                // vertexRecords holds one entry per vertex, so the first match is the only one.
                vlRecord = vertexRecord.vLink;
                break;
            }
        }

        //vertexRecord里面没有该点，即即该顶点没有预加新的力
        if (vlRecord == Transition.VertexLinkRecord.Null)
        {
            if (currentVertex.vertexType == VertexType.Rigid)
            {
                tab1Lists[1].options.Add(new Dropdown.OptionData("X方向力"));
                tab1Lists[1].options.Add(new Dropdown.OptionData("Y方向力"));
                tab1Lists[1].options.Add(new Dropdown.OptionData("弯矩"));
            }
            else if (currentVertex.vertexType == VertexType.Hinge)
            {
                tab1Lists[1].options.Add(new Dropdown.OptionData("X方向力"));
                tab1Lists[1].options.Add(new Dropdown.OptionData("Y方向力"));
            }
            else
            {
                tab1Lists[1].captionText.text = string.Empty;
                return;
            }
        }
        else
        {
            switch (vlRecord)
            {
                // Every component is already released at this joint, so only the caption is
                // cleared.
                case Transition.VertexLinkRecord.Free:
                    tab1Lists[1].captionText.text = string.Empty;
                    return;
                case Transition.VertexLinkRecord.XFree: 
                    tab1Lists[1].options.Add(new Dropdown.OptionData("Y方向力"));
                    tab1Lists[1].options.Add(new Dropdown.OptionData("弯矩"));
                    break;
                case Transition.VertexLinkRecord.YFree:
                    tab1Lists[1].options.Add(new Dropdown.OptionData("X方向力"));
                    tab1Lists[1].options.Add(new Dropdown.OptionData("弯矩"));
                    break;
                case Transition.VertexLinkRecord.MFree:
                    tab1Lists[1].options.Add(new Dropdown.OptionData("X方向力"));
                    tab1Lists[1].options.Add(new Dropdown.OptionData("Y方向力"));
                    break;
                case Transition.VertexLinkRecord.XAndMFree:
                    tab1Lists[1].options.Add(new Dropdown.OptionData("Y方向力"));
                    break;
                case Transition.VertexLinkRecord.YAndMFree:
                    tab1Lists[1].options.Add(new Dropdown.OptionData("X方向力"));
                    break;
                case Transition.VertexLinkRecord.XAndYFree:
                    tab1Lists[1].options.Add(new Dropdown.OptionData("弯矩"));
                    break;
            }
        }

        tab1Lists[1].value = 0;
        tab1Lists[1].captionText.text = tab1Lists[1].options[0].text;
    }

    /// <summary>
    /// When the user drags the bar, inputChange is false and the rounded value is written into the
    /// position input. That raises tab1Inputs2Changed, which may nudge the bar to the rounded value
    /// and set the flag. In that case a 0.1 s delayed reset runs instead of writing back again.
    /// </summary>
    private void tab1BarChanged(float value)
    {
        if (!inputChange)
            tab1Inputs[1].text = MathTools.round((double) value);
        else
        {
            //避免陷入死循环
            Invoke("setInputChangeFalse", 0.1f);
        }
    }

    private void setInputChangeFalse()
    {
        inputChange = false;
    }

    /// <summary>
    /// Turns the current selection plus the chosen caption into an int[] and passes it to FMShow.
    /// The first entry gives the kind: 0 support, 1 internal joint, 2 member, 3 chain bar, 4
    /// support with a displacement. It then removes the used option and lowers output.
    /// </summary>
    private void tab1BtnClicked()
    {
        // Guards on the remaining redundant count, since the greyed button can still be clicked.
        if (!isContainsRestrict)
        {
            smallWindowCtrl.setLabel(SmallWindowState.Alert, "多余约束数已经为0");
            return;
        }

        //判断当前选中顶点还是杆件
        if (currentVertex != null)
        {
            //如果当前顶点没有约束（增加两个δ）
            if (currentVertex.supportType == SupportType.NoSupport)
            {
                // Internal joint layout: kind 1, vertex index, the two member indices, and the
                // component code at index 4. tab1Inputs3Changed has already required two members
                // for vertices without support.
                int[] vertexInfo = new int[5]; //1 内部顶点序号 2 -> 1||2 3,4 -> 杆件序号 
                vertexInfo[0] = 1; //结点
                vertexInfo[1] = gameManager.drawVertices.getVertexIndex(currentVertex);
                vertexInfo[2] = gameManager.drawMembers.getMemberIndex(currentVertex.members[0]);
                vertexInfo[3] = gameManager.drawMembers.getMemberIndex(currentVertex.members[1]);
                vertexInfo[4] = getLodDOF(tab1Lists[1].captionText.text);

                fmShow.addVLinkInfo(vertexInfo, currentVertex);
                // Applied with the vertex index just recorded, so the changed vertex is marked on
                // the vertex line.
                gameManager.drawVertices.setVertexLineAlpha(vertexInfo[1]);
            }
            else
            {
                //如果是两杆铰接，将变为一个支座位移
                //铰接支座上添加弯矩？
                //铰接支座的判断不能跟两杆刚接的判断重合在一起
                if (currentVertex.isSupportHingedJoint() && getLodDOF(tab1Lists[1].captionText.text) == 3)
                {
                    int[] v_vertexInfo1 = new int[5]
                    {
                        1, gameManager.drawVertices.getVertexIndex(currentVertex),
                        gameManager.drawMembers.getMemberIndex(currentVertex.members[0]),
                        gameManager.drawMembers.getMemberIndex(currentVertex.members[1]),
                        3
                    };
                    fmShow.addVLinkInfo(v_vertexInfo1, currentVertex);
                    freshVertexList();
                    output--;
                    setTab1Components();
                    return;
                }

                float tmp = 0f;
                int[] v_spInfo;
                // When the support has a prescribed displacement in this direction, tmp receives
                // its amount. It is stored as an integer in thousandths, truncated: 0.0125 gives
                // 12.
                if (gameManager.drawVertices.isContainsSupportDelta(getLodDOF(tab1Lists[1].captionText.text),
                    currentVertex, out tmp))
                {
                    //支座位移
                    v_spInfo = new int[4]
                    {
                        4,
                        gameManager.drawVertices.getVertexIndex(currentVertex),
                        getLodDOF(tab1Lists[1].captionText.text),
                        (int) (tmp * 1000)
                    };
                }
                else
                {
                    //支座
                    v_spInfo = new int[3]
                    {
                        0,
                        gameManager.drawVertices.getVertexIndex(currentVertex),
                        getLodDOF(tab1Lists[1].captionText.text)
                    };
                }

                // Passes the vertex's original support type; addSpInfo weighs it against
                // supportRecords to get the type after this removal.
                fmShow.addSpInfo(v_spInfo, currentVertex.supportType);
                gameManager.drawVertices.setVertexLineAlpha(v_spInfo[1]);
            }

            // Removes the chosen option so the same component cannot be picked again right away.
            // It then lowers output and refreshes the count label and button colour.
            freshVertexList();
            output--;
            setTab1Components();
        }
        else if (currentMember != null)
        {
            // Member layout: kind (3 chain bar or 2 member), member index, component code, and
            // position in percent.
            int[] memberInfo = new int[4];

            if (isChainBar(currentMember))
            {
                memberInfo[0] = 3; //链杆
            }
            else
            {
                memberInfo[0] = 2; //杆件
            }

            memberInfo[1] = gameManager.drawMembers.getMemberIndex(currentMember);
            memberInfo[2] = getLodDOF(tab1Lists[0].captionText.text); //杆件自由度
            // The position is truncated to a whole percent: a bar at 0.37 gives 37 and 0.999 gives
            // 99. FMShow divides by 100 to get the fraction back.
            int pos = (int) (tab1Bar.value * 100f);
            memberInfo[3] = pos;

            fmShow.addMLinkInfo(memberInfo, currentMember);

            //减少一个约束数判断（包括chain的情况）
            freshMemberList();
            output--;
            setTab1Components();
        }
        else
        {
            // Reached when neither a vertex nor a member is selected, for example after an invalid
            // input or a fully released element.
            smallWindowCtrl.setLabel(SmallWindowState.Alert, "去除失败");
        }
    }

    /// <summary>
    /// Maps caption text to a component code: X and axial give 1, Y and shear give 2, moment gives
    /// 3. An unrecognised caption, including an empty one, gives -1.
    /// </summary>
    private int getLodDOF(string str)
    {
        //顶点自由度
        switch (str)
        {
            case "X方向力":
                return 1;
            case "Y方向力":
                return 2;
            case "弯矩":
                return 3;
            case "轴力":
                return 1;
            case "剪力":
                return 2;
            default:
                return -1;
        }
    }

    /// <summary>
    /// Rebuilds the vertex options without every option whose text equals the caption, which is the
    /// one just removed. If none remain, the vertex is deselected so the next click takes the
    /// member branch or raises an alert.
    /// </summary>
    public void freshVertexList()
    {
        List<Dropdown.OptionData> datas = new List<Dropdown.OptionData>();
        foreach (Dropdown.OptionData data in tab1Lists[1].options)
        {
            string str = data.text;
            string s = (string) str.Clone();
            if (str != tab1Lists[1].captionText.text)
            {
                datas.Add(new Dropdown.OptionData(s));
            }
        }

        tab1Lists[1].options.Clear();
        tab1Lists[1].options.AddRange(datas);
        if (tab1Lists[1].options.Count > 0)
        {
            tab1Lists[1].value = 0;
            tab1Lists[1].captionText.text = tab1Lists[1].options[0].text;
        }
        else
        {
            tab1Lists[1].captionText.text = String.Empty;
            currentVertex = null;
        }
    }

    /// <summary>
    /// Member counterpart of freshVertexList: it drops the used component and deselects the member
    /// when nothing is left.
    /// </summary>
    public void freshMemberList()
    {
        List<Dropdown.OptionData> datas = new List<Dropdown.OptionData>();
        foreach (Dropdown.OptionData data in tab1Lists[0].options)
        {
            string str = data.text;
            string s = (string) str.Clone();
            if (str != tab1Lists[0].captionText.text)
            {
                datas.Add(new Dropdown.OptionData(s));
            }
        }

        tab1Lists[0].options.Clear();
        tab1Lists[0].options.AddRange(datas);
        if (tab1Lists[0].options.Count > 0)
        {
            tab1Lists[0].value = 0;
            tab1Lists[0].captionText.text = tab1Lists[0].options[0].text;
        }
        else
        {
            tab1Lists[0].captionText.text = string.Empty;
            currentMember = null;
        }
    }

    /// <summary>
    /// A member counts as a chain bar when its current link at both end vertices is hinged. Any
    /// other combination, including one hinged end, returns false.
    /// </summary>
    public static bool isChainBar(DrawMember member)
    {
        MemberLink startVertexLink = member.startVertex.findCurrentLinkInMember(member);
        MemberLink endVertexLink = member.endVertex.findCurrentLinkInMember(member);

        //首尾都是铰接，是轴力杆
        if (startVertexLink == MemberLink.Hinged && endVertexLink == MemberLink.Hinged)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Refreshes the remaining-count label. The button is only tinted, white while restraints
    /// remain and light grey at zero; it stays clickable, so tab1BtnClicked repeats the check.
    /// </summary>
    private void setTab1Components()
    {
        tab1Lb.text = string.Empty + output;

        //如果output=0则不能打开btn按钮
        //btn的用处是确定当前选择的vertex或member
        if (isContainsRestrict)
        {
            tab1Btn.image.color = Color.white;
        }
        else
        {
            tab1Btn.image.color = new Color(0.8f, 0.8f, 0.8f);
        }
    }

    /// <summary>
    /// Switches the diagram to axial force while keeping the same structure, whether a unit state
    /// or Xp, by reusing memberForces.postMethod. Before tab 2 has loaded, nothing happens;
    /// loadTab2 and setTab2State read the checkboxes themselves.
    /// </summary>
    private void tab2Cbx1Changed(bool value)
    {
        if (value)
        {
            if (memberForces != null)
            {
                PostMethod fms = memberForces.postMethod;
                destroyMemberForces();
                memberForces = new MemberForces(fms);
                memberForces.axialForceInitialization(elemNoOfMember);
                calculateType = CalculationType.N;
            }
        }
    }

    /// <summary>
    /// Same rebuild as the axial handler, but for shear.
    /// </summary>
    private void tab2Cbx2Changed(bool value)
    {
        if (value)
        {
            if (memberForces != null)
            {
                PostMethod fms = memberForces.postMethod;
                destroyMemberForces();
                memberForces = new MemberForces(fms);
                memberForces.shearInitialization(elemNoOfMember);
                calculateType = CalculationType.V;
            }
        }
    }

    /// <summary>
    /// Same rebuild as the axial handler, but for bending moment.
    /// </summary>
    private void tab2Cbx3Changed(bool value)
    {
        if (value)
        {
            if (memberForces != null)
            {
                PostMethod fms = memberForces.postMethod;
                destroyMemberForces();
                memberForces = new MemberForces(fms);
                memberForces.momentInitialization(elemNoOfMember);
                calculateType = CalculationType.M;
            }
        }
    }

    //1.显示选定状态的虚位移图
    public class FMShow
    {
        /// <summary>
        /// Holds 300 points per removal: removal i owns indices i*300 to i*300+299. For example,
        /// the third removal draws into 600 to 899.
        /// </summary>
        public VectorLine showLine;
        /// <summary>
        /// Labels in removal order: one for a support removal (kind 0 or 4) and two for a joint or
        /// member removal. freshShowLine and setShowLineState walk them with a running index that
        /// must advance by these same counts.
        /// </summary>
        public List<GameObject> showLbs;
        /// <summary>
        /// Holds 100 points per member record, one block per entry of memberRecords.
        /// </summary>
        public VectorLine forceLine;
        //特殊杆件（求力状态矩阵的控制杆件）
        public List<SpecialMemberForce> specialMembers;

        //每组变量代表一个支座/杆件的荷载状态
        public List<int[]> solveInfosHelper;

        /// <summary>
        /// One record per vertex index holding its support type after removals; later removals
        /// overwrite it in place.
        /// </summary>
        public List<Transition.SupportRecord> supportRecords;

        /// <summary>
        /// One record per vertex index holding which components have been released at an internal
        /// joint.
        /// </summary>
        public List<Transition.VertexRecord> vertexRecords;

        /// <summary>
        /// One record per member index holding the released components and the latest position
        /// fraction.
        /// </summary>
        public List<Transition.MemberRecord> memberRecords;

        GameManager gameManager
        {
            get { return GameManager.gameManager; }
        }

        public int count
        {
            // Number of removals recorded, which sets the showLine size and the X numbering.
            get { return solveInfosHelper.Count; }
        }

        /// <summary>
        /// Starts with empty lines and lists. The show line is blue at full width; the force line
        /// is translucent at half width.
        /// </summary>
        public FMShow()
        {
            showLine = new VectorLine("FMShowLine", new List<Vector2>(0), gameManager.texture_genericLine,
                SettingParas.lineWidth);
            showLine.color = Color.blue;
            forceLine = new VectorLine("FMForceLine", new List<Vector2>(0), gameManager.texture_genericLine,
                SettingParas.lineWidth / 2f);
            forceLine.color = new Color(0f, 0.55f, 0.79f, 0.3f);

            showLbs = new List<GameObject>();
            solveInfosHelper = new List<int[]>();
            supportRecords = new List<Transition.SupportRecord>();
            vertexRecords = new List<Transition.VertexRecord>();
            memberRecords = new List<Transition.MemberRecord>();
            specialMembers = new List<SpecialMemberForce>();
        }

        /// <summary>
        /// Removes both lines and every label game object; the record lists are left as they are.
        /// </summary>
        public void destroyAll()
        {
            //删除线和TmpLabel
            VectorLine.Destroy(ref showLine);
            VectorLine.Destroy(ref forceLine);
            for (int i = 0; i < showLbs.Count; i++)
            {
                GameObject.Destroy(showLbs[i]);
            }
        }

        /// <summary>
        /// Redraws every removal on tab 1 each frame. Each 300-point block gets a support symbol or
        /// nothing, then the arrows for the released component, then labels placed in world space.
        /// The unused tail of each block is cleared.
        /// </summary>
        public void freshShowLine()
        {
            //(线)Resize
            showLine.Resize(count * 300);

            float halfGrid = gameManager.unitGridPixels / 2;
            int labelIndex = 0;
            const int memberOffset = 20;

            for (int i = 0; i < count; i++)
            {
                int offset = i * 300;
                int[] solveInfo = solveInfosHelper[i];
                // Support removals first draw the symbol for the support type after removal;
                // drawSupportLines returns the last index used, and the arrows start after it.
                if (solveInfo[0] == 0 || solveInfo[0] == 4)
                {
                    //vertex
                    DrawVertex v = gameManager.drawVertices.vertices[solveInfo[1]];
                    SupportType spType = findCurrentSpType(solveInfo[1]);

                    //lineIndex 有先后规则
                    int lineIndex = DrawTools.drawSupportLines(v, showLine, gameManager.unitGridPixels,
                        offset, spType);
                    int dof = solveInfo[2];

                    // Code 1 draws one arrow with the pair (1,0) and puts the label up and to the
                    // left. Code 2 uses (0,1) with the label down and to the right. Any other code
                    // draws a moment arrow of radius unitGridPixels/3.
                    if (dof == 1)
                    {
                        //1 画箭头
                        int startIndex = lineIndex + 1;
                        lineIndex = DrawTools.drawArrow(showLine,
                            startIndex, gameManager.unitGridPixels);

                        //2 平移和旋转箭头线段
                        GeoTransform.translateAndRotateLine(showLine,
                            startIndex, lineIndex, v.screenPos,
                            1.0f, 0f);
                        showLine.MySetColor(Color.blue,
                            startIndex, lineIndex);

                        //3 TMPLabel
                        Vector2 labelPos = v.screenPos + new Vector2(-halfGrid, halfGrid);
                        //增加TmpLabels

                        //改为世界坐标
                        Vector3 resultWorldPos = Vector3.zero;
                        // Labels are UI objects, so the screen position is converted through the
                        // canvas rectangle and UI camera before placing them.
                        RectTransformUtility.ScreenPointToWorldPointInRectangle(gameManager.canvasTransform, labelPos,
                            gameManager.UICamera, out resultWorldPos);
                        showLbs[labelIndex++].transform.position = resultWorldPos;
                    }
                    else if (dof == 2)
                    {
                        //1 画箭头
                        int startIndex = lineIndex + 1;
                        lineIndex = DrawTools.drawArrow(showLine,
                            startIndex, gameManager.unitGridPixels);

                        //2 平移和旋转箭头线段
                        GeoTransform.translateAndRotateLine(showLine,
                            startIndex, lineIndex, v.screenPos,
                            0f, 1.0f);
                        showLine.MySetColor(Color.blue,
                            startIndex, lineIndex);

                        //3 TMPLabel
                        Vector2 labelPos = v.screenPos + new Vector2(halfGrid, -halfGrid);

                        //改为世界坐标
                        Vector3 resultWorldPos = Vector3.zero;
                        RectTransformUtility.ScreenPointToWorldPointInRectangle(gameManager.canvasTransform, labelPos,
                            gameManager.UICamera, out resultWorldPos);
                        showLbs[labelIndex++].transform.position = resultWorldPos;
                    }
                    else
                    {
                        //1 画箭头
                        int startIndex = lineIndex + 1;
                        lineIndex = DrawTools.drawMomentArrow(showLine,
                            startIndex, gameManager.unitGridPixels / 3, v.screenPos,
                            false);

                        showLine.MySetColor(Color.blue,
                            startIndex, lineIndex);

                        //3 TMPLabel
                        Vector2 labelPos = v.screenPos + new Vector2(-halfGrid, 0);
                        //改为世界坐标
                        Vector3 resultWorldPos = Vector3.zero;
                        RectTransformUtility.ScreenPointToWorldPointInRectangle(gameManager.canvasTransform, labelPos,
                            gameManager.UICamera, out resultWorldPos);
                        showLbs[labelIndex++].transform.position = resultWorldPos;
                    }

                    //重置线段
                    DrawTools.resetLines(showLine, lineIndex + 1, offset + 299);
                }
                else if (solveInfo[0] == 1)
                {
                    //内部结点，一对箭头
                    DrawVertex v = gameManager.drawVertices.vertices[solveInfo[1]];
                    int dof = solveInfo[4];
                    int lineIndex = offset;

                    if (dof == 1)
                    {
                        int startIndex = lineIndex;
                        lineIndex = DrawTools.drawArrow(showLine, startIndex, gameManager.unitGridPixels);
                        GeoTransform.translateAndRotateLine(showLine, startIndex, lineIndex, v.screenPos, 1.0f, 0f);
                        showLine.MySetColor(Color.blue, startIndex, lineIndex);

                        startIndex = lineIndex + 1;
                        lineIndex = DrawTools.drawArrow(showLine, startIndex, gameManager.unitGridPixels);
                        GeoTransform.translateAndRotateLine(showLine, startIndex, lineIndex, v.screenPos, -1.0f, 0f);
                        showLine.MySetColor(Color.blue, startIndex, lineIndex);

                        Vector2 labelPos1 = v.screenPos + new Vector2(-halfGrid, memberOffset);
                        Vector2 labelPos2 = v.screenPos + new Vector2(halfGrid, memberOffset);

                        //改为世界坐标
                        Vector3 resultWorldPos = Vector3.zero;
                        RectTransformUtility.ScreenPointToWorldPointInRectangle(gameManager.canvasTransform, labelPos1,
                            gameManager.UICamera, out resultWorldPos);
                        showLbs[labelIndex++].transform.position = resultWorldPos;
                        RectTransformUtility.ScreenPointToWorldPointInRectangle(gameManager.canvasTransform, labelPos2,
                            gameManager.UICamera, out resultWorldPos);
                        showLbs[labelIndex++].transform.position = resultWorldPos;
                    }
                    else if (dof == 2)
                    {
                        int startIndex = lineIndex;
                        lineIndex = DrawTools.drawArrow(showLine, startIndex, gameManager.unitGridPixels);
                        GeoTransform.translateAndRotateLine(showLine, startIndex, lineIndex,
                            v.screenPos + new Vector2(-memberOffset, -memberOffset / 2), 0f, -1.0f);
                        showLine.MySetColor(Color.blue, startIndex, lineIndex);

                        startIndex = lineIndex + 1;
                        lineIndex = DrawTools.drawArrow(showLine, startIndex, gameManager.unitGridPixels);
                        GeoTransform.translateAndRotateLine(showLine, startIndex, lineIndex,
                            v.screenPos + new Vector2(memberOffset, -memberOffset / 2), 0f, 1.0f);
                        showLine.MySetColor(Color.blue, startIndex, lineIndex);

                        Vector2 labelPos1 = v.screenPos + new Vector2(-halfGrid, -memberOffset / 2);
                        Vector2 labelPos2 = v.screenPos + new Vector2(halfGrid, -memberOffset / 2);

                        //改为世界坐标
                        Vector3 resultWorldPos = Vector3.zero;
                        RectTransformUtility.ScreenPointToWorldPointInRectangle(gameManager.canvasTransform, labelPos1,
                            gameManager.UICamera, out resultWorldPos);
                        showLbs[labelIndex++].transform.position = resultWorldPos;
                        RectTransformUtility.ScreenPointToWorldPointInRectangle(gameManager.canvasTransform, labelPos2,
                            gameManager.UICamera, out resultWorldPos);
                        showLbs[labelIndex++].transform.position = resultWorldPos;
                    }
                    else
                    {
                        int startIndex = lineIndex;
                        lineIndex = DrawTools.drawMomentArrow(showLine, startIndex, gameManager.unitGridPixels / 3,
                            v.screenPos + new Vector2(-memberOffset * 3 / 2, -memberOffset), false);
                        showLine.MySetColor(Color.blue, startIndex, lineIndex);

                        startIndex = lineIndex + 1;
                        lineIndex = DrawTools.drawMomentArrow(showLine, startIndex, gameManager.unitGridPixels / 3,
                            v.screenPos + new Vector2(memberOffset * 3 / 2, -memberOffset), true);
                        showLine.MySetColor(Color.blue, startIndex, lineIndex);

                        Vector2 labelPos1 = v.screenPos + new Vector2(-halfGrid, -halfGrid);
                        Vector2 labelPos2 = v.screenPos + new Vector2(halfGrid, -halfGrid);

                        //改为世界坐标
                        Vector3 resultWorldPos = Vector3.zero;
                        RectTransformUtility.ScreenPointToWorldPointInRectangle(gameManager.canvasTransform, labelPos1,
                            gameManager.UICamera, out resultWorldPos);
                        showLbs[labelIndex++].transform.position = resultWorldPos;
                        RectTransformUtility.ScreenPointToWorldPointInRectangle(gameManager.canvasTransform, labelPos2,
                            gameManager.UICamera, out resultWorldPos);
                        showLbs[labelIndex++].transform.position = resultWorldPos;
                    }

                    //重置线段
                    DrawTools.resetLines(showLine, lineIndex + 1, offset + 299);
                }
                else
                {
                    //member
                    DrawMember m = gameManager.drawMembers.members[solveInfo[1]];
                    int dof = solveInfo[2];
                    float angle = m.angle;
                    //参数1 / 100f
                    float pos = solveInfo[3] / 100f;
                    Vector2 startPos = m.startVertex.screenPos + (m.endVertex.screenPos - m.startVertex.screenPos) * pos;

                    //2 画箭头
                    int lineIndex = offset;

                    // Axial arrows point along the member angle and its opposite (angle + π).
                    // Shear arrows use angle ± π/2 with sideways offsets. Moment uses a mirrored
                    // pair of moment arrows.
                    if (dof == 1)
                    {
                        int startIndex = lineIndex;
                        lineIndex = DrawTools.drawArrow(showLine, startIndex, gameManager.unitGridPixels);
                        GeoTransform.translateAndRotateLine(showLine, startIndex, lineIndex, startPos, angle);
                        showLine.MySetColor(Color.blue, startIndex, lineIndex);

                        startIndex = lineIndex + 1;
                        lineIndex = DrawTools.drawArrow(showLine, startIndex, gameManager.unitGridPixels);
                        GeoTransform.translateAndRotateLine(showLine, startIndex, lineIndex, startPos, angle + Mathf.PI);
                        showLine.MySetColor(Color.blue, startIndex, lineIndex);

                        //添加Label
                        Vector2 v2 = MathTools.getUnitVector(angle);
                        Vector2 labelPos1 = startPos - v2 * halfGrid;
                        Vector2 labelPos2 = startPos + v2 * halfGrid;

                        // Converted to degrees only after getUnitVector has used the radian value;
                        // the two axial labels are then turned to follow the member.
                        angle *= Mathf.Rad2Deg;
                        Vector3 resultWorldPos = Vector3.zero;
                        RectTransformUtility.ScreenPointToWorldPointInRectangle(gameManager.canvasTransform, labelPos1,
                            gameManager.UICamera, out resultWorldPos);
                        showLbs[labelIndex++].transform.position = resultWorldPos;
                        showLbs[labelIndex - 1].transform.rotation = Quaternion.Euler(new Vector3(0, 0, angle));

                        RectTransformUtility.ScreenPointToWorldPointInRectangle(gameManager.canvasTransform, labelPos2,
                            gameManager.UICamera, out resultWorldPos);
                        showLbs[labelIndex++].transform.position = resultWorldPos;
                        showLbs[labelIndex - 1].transform.rotation = Quaternion.Euler(new Vector3(0, 0, angle));
                    }
                    else if (dof == 2)
                    {
                        int startIndex = lineIndex;
                        lineIndex = DrawTools.drawArrow(showLine, startIndex, gameManager.unitGridPixels);
                        GeoTransform.translateAndRotateLine(showLine, startIndex, lineIndex,
                            startPos + new Vector2(-memberOffset, -memberOffset / 2), angle + Mathf.PI / 2);
                        showLine.MySetColor(Color.blue, startIndex, lineIndex);

                        startIndex = lineIndex + 1;
                        lineIndex = DrawTools.drawArrow(showLine, startIndex, gameManager.unitGridPixels);
                        GeoTransform.translateAndRotateLine(showLine, startIndex, lineIndex,
                            startPos + new Vector2(memberOffset, -memberOffset / 2), angle - Mathf.PI / 2);
                        showLine.MySetColor(Color.blue, startIndex, lineIndex);

                        Vector2 labelPos1 = startPos + new Vector2(-halfGrid, -memberOffset / 2);
                        Vector2 labelPos2 = startPos + new Vector2(halfGrid, -memberOffset / 2);

                        //增加TmpLabels

                        Vector3 resultWorldPos = Vector3.zero;
                        RectTransformUtility.ScreenPointToWorldPointInRectangle(gameManager.canvasTransform, labelPos1,
                            gameManager.UICamera, out resultWorldPos);
                        showLbs[labelIndex++].transform.position = resultWorldPos;

                        //改为世界坐标
                        RectTransformUtility.ScreenPointToWorldPointInRectangle(gameManager.canvasTransform, labelPos2,
                            gameManager.UICamera, out resultWorldPos);
                        showLbs[labelIndex++].transform.position = resultWorldPos;
                    }
                    else
                    {
                        int startIndex = lineIndex;
                        lineIndex = DrawTools.drawMomentArrow(showLine, startIndex, gameManager.unitGridPixels / 3,
                            startPos + new Vector2(-memberOffset * 3 / 2, -memberOffset), false);
                        showLine.MySetColor(Color.blue, startIndex, lineIndex);

                        startIndex = lineIndex + 1;
                        lineIndex = DrawTools.drawMomentArrow(showLine, startIndex, gameManager.unitGridPixels / 3,
                            startPos + new Vector2(memberOffset * 3 / 2, -memberOffset), true);
                        showLine.MySetColor(Color.blue, startIndex, lineIndex);

                        Vector2 labelPos1 = startPos + new Vector2(-halfGrid, -halfGrid);
                        Vector2 labelPos2 = startPos + new Vector2(halfGrid, -halfGrid);

                        Vector3 resultWorldPos = Vector3.zero;
                        RectTransformUtility.ScreenPointToWorldPointInRectangle(gameManager.canvasTransform, labelPos1,
                            gameManager.UICamera, out resultWorldPos);
                        showLbs[labelIndex++].transform.position = resultWorldPos;

                        //改为世界坐标
                        RectTransformUtility.ScreenPointToWorldPointInRectangle(gameManager.canvasTransform, labelPos2,
                            gameManager.UICamera, out resultWorldPos);
                        showLbs[labelIndex++].transform.position = resultWorldPos;
                    }

                    //重置线段
                    DrawTools.resetLines(showLine, lineIndex + 1, offset + 299);
                }
            }

            // Pushes all updated points to the screen once per call.
            showLine.Draw();
        }

        /// <summary>
        /// Tab 2 version: only the removal at stateIndex is redrawn. Skipped removals still advance
        /// labelIndex by one (support) or two (joint, member), so later labels keep their own
        /// positions.
        /// </summary>
        public void freshShowLine(int stateIndex)
        {
            //(线)Resize
            showLine.Resize(count * 300);

            float halfGrid = gameManager.unitGridPixels / 2;
            int labelIndex = 0;
            const int memberOffset = 20;

            for (int i = 0; i < count; i++)
            {
                int offset = i * 300;
                int[] solveInfo = solveInfosHelper[i];
                if (solveInfo[0] == 0 || solveInfo[0] == 4)
                {
                    if (i != stateIndex)
                    {
                        //每个画归0Label
                        labelIndex += 1;
                        continue;
                    }
                    
                    //vertex
                    DrawVertex v = gameManager.drawVertices.vertices[solveInfo[1]];
                    SupportType spType = findCurrentSpType(solveInfo[1]);

                    //lineIndex 有先后规则
                    int lineIndex = DrawTools.drawSupportLines(v, showLine, gameManager.unitGridPixels,
                        offset, spType);
                    int dof = solveInfo[2];

                    if (dof == 1)
                    {
                        //1 画箭头
                        int startIndex = lineIndex + 1;
                        lineIndex = DrawTools.drawArrow(showLine,
                            startIndex, gameManager.unitGridPixels);

                        //2 平移和旋转箭头线段
                        GeoTransform.translateAndRotateLine(showLine,
                            startIndex, lineIndex, v.screenPos,
                            1.0f, 0f);
                        showLine.MySetColor(Color.blue,
                            startIndex, lineIndex);

                        //3 TMPLabel
                        Vector2 labelPos = v.screenPos + new Vector2(-halfGrid, halfGrid);

                        //改为世界坐标
                        Vector3 resultWorldPos = Vector3.zero;
                        RectTransformUtility.ScreenPointToWorldPointInRectangle(gameManager.canvasTransform, labelPos,
                            gameManager.UICamera, out resultWorldPos);
                        showLbs[labelIndex++].transform.position = resultWorldPos;
                    }
                    else if (dof == 2)
                    {
                        //1 画箭头
                        int startIndex = lineIndex + 1;
                        lineIndex = DrawTools.drawArrow(showLine,
                            startIndex, gameManager.unitGridPixels);

                        //2 平移和旋转箭头线段
                        GeoTransform.translateAndRotateLine(showLine,
                            startIndex, lineIndex, v.screenPos,
                            0f, 1.0f);
                        showLine.MySetColor(Color.blue,
                            startIndex, lineIndex);

                        //3 TMPLabel
                        Vector2 labelPos = v.screenPos + new Vector2(halfGrid, -halfGrid);

                        //改为世界坐标
                        Vector3 resultWorldPos = Vector3.zero;
                        RectTransformUtility.ScreenPointToWorldPointInRectangle(gameManager.canvasTransform, labelPos,
                            gameManager.UICamera, out resultWorldPos);
                        showLbs[labelIndex++].transform.position = resultWorldPos;
                    }
                    else
                    {
                        //1 画箭头
                        int startIndex = lineIndex + 1;
                        lineIndex = DrawTools.drawMomentArrow(showLine,
                            startIndex, gameManager.unitGridPixels / 3, v.screenPos,
                            false);

                        showLine.MySetColor(Color.blue,
                            startIndex, lineIndex);

                        //3 TMPLabel
                        Vector2 labelPos = v.screenPos + new Vector2(-halfGrid, 0);
                        //改为世界坐标
                        Vector3 resultWorldPos = Vector3.zero;
                        RectTransformUtility.ScreenPointToWorldPointInRectangle(gameManager.canvasTransform, labelPos,
                            gameManager.UICamera, out resultWorldPos);
                        showLbs[labelIndex++].transform.position = resultWorldPos;
                    }

                    //重置线段
                    DrawTools.resetLines(showLine, lineIndex + 1, offset + 299);
                    // Empties forceLine. In freshForceLines the call that follows, freshForceLine,
                    // resizes it again to memberRecords.Count*100.
                    forceLine.Resize(0);
                }
                else if (solveInfo[0] == 1)
                {
                    if (i != stateIndex)
                    {
                        //每个画归0Label
                        labelIndex += 2;
                        continue;
                    }

                    //内部结点，一对箭头
                    DrawVertex v = gameManager.drawVertices.vertices[solveInfo[1]];
                    int dof = solveInfo[4];
                    int lineIndex = offset;

                    if (dof == 1)
                    {
                        int startIndex = lineIndex;
                        lineIndex = DrawTools.drawArrow(showLine, startIndex, gameManager.unitGridPixels);
                        GeoTransform.translateAndRotateLine(showLine, startIndex, lineIndex, v.screenPos, 1.0f, 0f);
                        showLine.MySetColor(Color.blue, startIndex, lineIndex);

                        startIndex = lineIndex + 1;
                        lineIndex = DrawTools.drawArrow(showLine, startIndex, gameManager.unitGridPixels);
                        GeoTransform.translateAndRotateLine(showLine, startIndex, lineIndex, v.screenPos, -1.0f, 0f);
                        showLine.MySetColor(Color.blue, startIndex, lineIndex);

                        Vector2 labelPos1 = v.screenPos + new Vector2(-halfGrid, memberOffset);
                        Vector2 labelPos2 = v.screenPos + new Vector2(halfGrid, memberOffset);

                        //改为世界坐标
                        Vector3 resultWorldPos = Vector3.zero;
                        RectTransformUtility.ScreenPointToWorldPointInRectangle(gameManager.canvasTransform, labelPos1,
                            gameManager.UICamera, out resultWorldPos);
                        showLbs[labelIndex++].transform.position = resultWorldPos;
                        RectTransformUtility.ScreenPointToWorldPointInRectangle(gameManager.canvasTransform, labelPos2,
                            gameManager.UICamera, out resultWorldPos);
                        showLbs[labelIndex++].transform.position = resultWorldPos;
                    }
                    else if (dof == 2)
                    {
                        int startIndex = lineIndex;
                        lineIndex = DrawTools.drawArrow(showLine, startIndex, gameManager.unitGridPixels);
                        GeoTransform.translateAndRotateLine(showLine, startIndex, lineIndex,
                            v.screenPos + new Vector2(-memberOffset, -memberOffset / 2), 0f, -1.0f);
                        showLine.MySetColor(Color.blue, startIndex, lineIndex);

                        startIndex = lineIndex + 1;
                        lineIndex = DrawTools.drawArrow(showLine, startIndex, gameManager.unitGridPixels);
                        GeoTransform.translateAndRotateLine(showLine, startIndex, lineIndex,
                            v.screenPos + new Vector2(memberOffset, -memberOffset / 2), 0f, 1.0f);
                        showLine.MySetColor(Color.blue, startIndex, lineIndex);

                        Vector2 labelPos1 = v.screenPos + new Vector2(-halfGrid, -memberOffset / 2);
                        Vector2 labelPos2 = v.screenPos + new Vector2(halfGrid, -memberOffset / 2);

                        //改为世界坐标
                        Vector3 resultWorldPos = Vector3.zero;
                        RectTransformUtility.ScreenPointToWorldPointInRectangle(gameManager.canvasTransform, labelPos1,
                            gameManager.UICamera, out resultWorldPos);
                        showLbs[labelIndex++].transform.position = resultWorldPos;
                        RectTransformUtility.ScreenPointToWorldPointInRectangle(gameManager.canvasTransform, labelPos2,
                            gameManager.UICamera, out resultWorldPos);
                        showLbs[labelIndex++].transform.position = resultWorldPos;
                    }
                    else
                    {
                        int startIndex = lineIndex;
                        lineIndex = DrawTools.drawMomentArrow(showLine, startIndex, gameManager.unitGridPixels / 3,
                            v.screenPos + new Vector2(-memberOffset * 3 / 2, -memberOffset), false);
                        showLine.MySetColor(Color.blue, startIndex, lineIndex);

                        startIndex = lineIndex + 1;
                        lineIndex = DrawTools.drawMomentArrow(showLine, startIndex, gameManager.unitGridPixels / 3,
                            v.screenPos + new Vector2(memberOffset * 3 / 2, -memberOffset), true);
                        showLine.MySetColor(Color.blue, startIndex, lineIndex);

                        Vector2 labelPos1 = v.screenPos + new Vector2(-halfGrid, -halfGrid);
                        Vector2 labelPos2 = v.screenPos + new Vector2(halfGrid, -halfGrid);

                        //改为世界坐标
                        Vector3 resultWorldPos = Vector3.zero;
                        RectTransformUtility.ScreenPointToWorldPointInRectangle(gameManager.canvasTransform, labelPos1,
                            gameManager.UICamera, out resultWorldPos);
                        showLbs[labelIndex++].transform.position = resultWorldPos;
                        RectTransformUtility.ScreenPointToWorldPointInRectangle(gameManager.canvasTransform, labelPos2,
                            gameManager.UICamera, out resultWorldPos);
                        showLbs[labelIndex++].transform.position = resultWorldPos;
                    }

                    //重置线段
                    DrawTools.resetLines(showLine, lineIndex + 1, offset + 299);
                    forceLine.Resize(0);
                }
                else
                {
                    if (i != stateIndex)
                    {
                        //每个画归0Label
                        labelIndex += 2;
                        continue;
                    }
                    
                    //member
                    DrawMember m = gameManager.drawMembers.members[solveInfo[1]];
                    int dof = solveInfo[2];
                    float angle = m.angle;
                    //参数1 / 100f
                    float pos = solveInfo[3] / 100f;
                    Vector2 startPos = m.startVertex.screenPos + (m.endVertex.screenPos - m.startVertex.screenPos) * pos;

                    //2 画箭头
                    int lineIndex = offset;

                    if (dof == 1)
                    {
                        int startIndex = lineIndex;
                        lineIndex = DrawTools.drawArrow(showLine, startIndex, gameManager.unitGridPixels);
                        GeoTransform.translateAndRotateLine(showLine, startIndex, lineIndex, startPos, angle);
                        showLine.MySetColor(Color.blue, startIndex, lineIndex);

                        startIndex = lineIndex + 1;
                        lineIndex = DrawTools.drawArrow(showLine, startIndex, gameManager.unitGridPixels);
                        GeoTransform.translateAndRotateLine(showLine, startIndex, lineIndex, startPos, angle + Mathf.PI);
                        showLine.MySetColor(Color.blue, startIndex, lineIndex);

                        //添加Label
                        Vector2 v2 = MathTools.getUnitVector(angle);
                        Vector2 labelPos1 = startPos - v2 * halfGrid;
                        Vector2 labelPos2 = startPos + v2 * halfGrid;

                        angle *= Mathf.Rad2Deg;
                        Vector3 resultWorldPos = Vector3.zero;
                        RectTransformUtility.ScreenPointToWorldPointInRectangle(gameManager.canvasTransform, labelPos1,
                            gameManager.UICamera, out resultWorldPos);
                        showLbs[labelIndex++].transform.position = resultWorldPos;
                        showLbs[labelIndex - 1].transform.rotation = Quaternion.Euler(new Vector3(0, 0, angle));

                        RectTransformUtility.ScreenPointToWorldPointInRectangle(gameManager.canvasTransform, labelPos2,
                            gameManager.UICamera, out resultWorldPos);
                        showLbs[labelIndex++].transform.position = resultWorldPos;
                        showLbs[labelIndex - 1].transform.rotation = Quaternion.Euler(new Vector3(0, 0, angle));
                    }
                    else if (dof == 2)
                    {
                        int startIndex = lineIndex;
                        lineIndex = DrawTools.drawArrow(showLine, startIndex, gameManager.unitGridPixels);
                        GeoTransform.translateAndRotateLine(showLine, startIndex, lineIndex,
                            startPos + new Vector2(-memberOffset, -memberOffset / 2), angle + Mathf.PI / 2);
                        showLine.MySetColor(Color.blue, startIndex, lineIndex);

                        startIndex = lineIndex + 1;
                        lineIndex = DrawTools.drawArrow(showLine, startIndex, gameManager.unitGridPixels);
                        GeoTransform.translateAndRotateLine(showLine, startIndex, lineIndex,
                            startPos + new Vector2(memberOffset, -memberOffset / 2), angle - Mathf.PI / 2);
                        showLine.MySetColor(Color.blue, startIndex, lineIndex);

                        Vector2 labelPos1 = startPos + new Vector2(-halfGrid, -memberOffset / 2);
                        Vector2 labelPos2 = startPos + new Vector2(halfGrid, -memberOffset / 2);

                        //增加TmpLabels

                        Vector3 resultWorldPos = Vector3.zero;
                        RectTransformUtility.ScreenPointToWorldPointInRectangle(gameManager.canvasTransform, labelPos1,
                            gameManager.UICamera, out resultWorldPos);
                        showLbs[labelIndex++].transform.position = resultWorldPos;

                        //改为世界坐标
                        RectTransformUtility.ScreenPointToWorldPointInRectangle(gameManager.canvasTransform, labelPos2,
                            gameManager.UICamera, out resultWorldPos);
                        showLbs[labelIndex++].transform.position = resultWorldPos;
                    }
                    else
                    {
                        int startIndex = lineIndex;
                        lineIndex = DrawTools.drawMomentArrow(showLine, startIndex, gameManager.unitGridPixels / 3,
                            startPos + new Vector2(-memberOffset * 3 / 2, -memberOffset), false);
                        showLine.MySetColor(Color.blue, startIndex, lineIndex);

                        startIndex = lineIndex + 1;
                        lineIndex = DrawTools.drawMomentArrow(showLine, startIndex, gameManager.unitGridPixels / 3,
                            startPos + new Vector2(memberOffset * 3 / 2, -memberOffset), true);
                        showLine.MySetColor(Color.blue, startIndex, lineIndex);

                        Vector2 labelPos1 = startPos + new Vector2(-halfGrid, -halfGrid);
                        Vector2 labelPos2 = startPos + new Vector2(halfGrid, -halfGrid);

                        //增加TmpLabels
                        Vector3 resultWorldPos = Vector3.zero;
                        RectTransformUtility.ScreenPointToWorldPointInRectangle(gameManager.canvasTransform, labelPos1,
                            gameManager.UICamera, out resultWorldPos);
                        showLbs[labelIndex++].transform.position = resultWorldPos;

                        //改为世界坐标
                        RectTransformUtility.ScreenPointToWorldPointInRectangle(gameManager.canvasTransform, labelPos2,
                            gameManager.UICamera, out resultWorldPos);
                        showLbs[labelIndex++].transform.position = resultWorldPos;
                    }

                    //重置线段
                    DrawTools.resetLines(showLine, lineIndex + 1, offset + 299);
                }
            }

            showLine.Draw();
        }
        
        /// <summary>
        /// Draws diagrams for members split by a removal. With element numbers, it draws the chosen
        /// force kind for the two elements on each side of scalePos, chaining the point indices.
        /// Without element numbers (a chain bar), it draws a fixed axial block only when the
        /// current state's removal is a chain bar; otherwise it clears that record's block.
        /// </summary>
        public void freshForceLine(CalculationType type, PostMethod currentMethod, int stateIndex)
        {   
            forceLine.Resize(memberRecords.Count * 100);

            //存在杆件去除两个铰的情况(这时候将不会显示任何状态线)
            for (int i = 0; i < memberRecords.Count; i++)
            {
                int offset = i * 100;
                SpecialMemberForce specialMemberForce = specialMembers[i];
                DrawMember targetMember = gameManager.drawMembers.members[memberRecords[i].memberIndex];
                //(一般带铰杆)两个力
                if (specialMemberForce.elemNos != null)
                {
                    // Split point on screen, at the same fraction of the member as the recorded
                    // removal.
                    Vector2 mlPos = targetMember.startVertex.screenPos +
                                    (targetMember.endVertex.screenPos - targetMember.startVertex.screenPos) *
                                    specialMemberForce.scalePos;

                    if (type == CalculationType.N)
                    {
                        // Scales values so MemberForces.maxValue maps to
                        // SettingParas.drawForcePixels.
                        float distanceMultiplier = SettingParas.drawForcePixels / MemberForces.maxValue;
                        double[,] axialForce =
                            currentMethod.getInternalAxialForceForStep(specialMemberForce.elemNos[0]);
                        int lineIndex2 = DrawTools.drawAxialForce(forceLine, axialForce, offset,
                            targetMember.startVertex.screenPos, mlPos,
                            targetMember.angle, distanceMultiplier);
                        axialForce =
                            currentMethod.getInternalAxialForceForStep(specialMemberForce.elemNos[1]);
                        // Starting at lineIndex2 + 1 places the second half right after the first
                        // inside the same 100-point block.
                        int lineIndex3 = DrawTools.drawAxialForce(forceLine, axialForce, lineIndex2 + 1,
                            mlPos, targetMember.endVertex.screenPos,
                            targetMember.angle, distanceMultiplier);

                        DrawTools.resetLines(forceLine, lineIndex3 + 1, offset + 99);
                    }
                    else if (type == CalculationType.V)
                    {
                        float distanceMultiplier = SettingParas.drawForcePixels / MemberForces.maxValue;
                        double[,] shear = currentMethod.getInternalShearForStep(specialMemberForce.elemNos[0]);
                        // getInternalShearForStep is called both without and with an extra
                        // argument of 10, and both results go to drawShear.
                        double[] shearAndGradient =
                            currentMethod.getInternalShearForStep(specialMemberForce.elemNos[0], 10);
                        int lineIndex = DrawTools.drawShear(forceLine, shear, offset,
                            targetMember.startVertex.screenPos, mlPos,
                            targetMember.angle, distanceMultiplier, shearAndGradient);
                        shear = currentMethod.getInternalShearForStep(specialMemberForce.elemNos[1]);
                        shearAndGradient = currentMethod.getInternalShearForStep(specialMemberForce.elemNos[1], 10);
                        int lineIndex2 = DrawTools.drawShear(forceLine, shear, lineIndex + 1,
                            mlPos, targetMember.endVertex.screenPos,
                            targetMember.angle, distanceMultiplier, shearAndGradient);

                        DrawTools.resetLines(forceLine, lineIndex2 + 1, offset + 99);
                    }
                    else
                    {
                        float distanceMultiplier = SettingParas.drawForcePixels / MemberForces.maxValue;
                        double[] momentAndGradient =
                            currentMethod.getInternalMomentForStep(specialMemberForce.elemNos[0], 10);
                        int lineIndex = DrawTools.drawMoment(forceLine, momentAndGradient, offset,
                            targetMember.startVertex.screenPos, mlPos,
                            targetMember.angle, distanceMultiplier);
                        momentAndGradient = currentMethod.getInternalMomentForStep(specialMemberForce.elemNos[1], 10);
                        int lineIndex2 = DrawTools.drawMoment(forceLine, momentAndGradient, lineIndex + 1,
                            mlPos, targetMember.endVertex.screenPos,
                            targetMember.angle, distanceMultiplier);

                        DrawTools.resetLines(forceLine, lineIndex2 + 1, offset + 99);
                    }
                }
                else if (stateIndex < count && solveInfosHelper[stateIndex][0] == 3) //含铰链杆
                {
                    if (type == CalculationType.N)
                    {
                        float distanceMultiplier = SettingParas.drawForcePixels / MemberForces.maxValue;
                        // A fixed four-row table of zeros and ones handed to drawAxialForce over
                        // the whole member length.
                        double[,] axialForce = new double[4, 2];
                        axialForce[0, 0] = 0;
                        axialForce[0, 1] = 0;
                        axialForce[1, 0] = 0;
                        axialForce[1, 1] = 1;
                        axialForce[2, 0] = 1;
                        axialForce[2, 1] = 1;
                        axialForce[3, 0] = 1;
                        axialForce[3, 1] = 0;
                        int lineIndex = DrawTools.drawAxialForce(forceLine, axialForce, offset,
                            targetMember.startVertex.screenPos, targetMember.endVertex.screenPos,
                            targetMember.angle, distanceMultiplier);

                        DrawTools.resetLines(forceLine, lineIndex + 1, offset + 99);
                    }
                    else
                    {
                        DrawTools.resetLines(forceLine, offset, offset + 99);
                    }
                }
                else
                {
                    DrawTools.resetLines(forceLine, offset, offset + 99);
                }
            }

            forceLine.Draw();
        }
        
        /// <summary>
        /// Makes removal stateIndex blue and every other block transparent, and shows only its
        /// labels. For example, with removals [support, member, joint] and stateIndex 1, label 0 is
        /// hidden, labels 1 and 2 are shown, and labels 3 and 4 are hidden.
        /// </summary>
        public void setShowLineState(int stateIndex)
        {
            int labelIndex = 0;

            for (int i = 0; i < count; i++)
            {
                bool visible = false;
                int offset = i * 300;
                if (i != stateIndex)
                {
                    showLine.MySetColor(new Color(0, 0, 0, 0), offset, offset + 299);
                }
                else
                {
                    visible = true;
                    showLine.MySetColor(Color.blue, offset, offset + 299);
                }

                int[] solveInfo = solveInfosHelper[i];
                // The label step here must match the number of labels that addSpInfo, addVLinkInfo
                // and addMLinkInfo create.
                if (solveInfo[0] == 0 || solveInfo[0] == 4)
                {
                    showLbs[labelIndex++].gameObject.SetActive(visible);
                }
                else
                {
                    showLbs[labelIndex++].gameObject.SetActive(visible);
                    showLbs[labelIndex++].gameObject.SetActive(visible);
                }
            }
        }

        //不仅要保存newInfo，还要保存线的类型，Label的情况不同
        public void addSpInfo(int[] newInfo, SupportType orgSpType)
        {
            //保存参数，不要在这里面渲染
            solveInfosHelper.Add(newInfo);

            //显示Label(每种方向分别显示一个)，复制预制体
            GameObject label = gameManager.addLabel(2);
            // count already includes this removal, so the first removal is labelled X1 and the
            // second X2.
            label.GetComponent<Text>().text = "X<size=30>" + count + "</size>";
            showLbs.Add(label);

            //通过(1)位移推出变约束后的情况
            orgSpType = Transition.TransitionInfo.degradeSpType(newInfo[1], newInfo[2], orgSpType,
                supportRecords); //限制为1或2

            //可能会有覆盖的操作，即原顶点的reocrd将改变
            addSupportRecord(newInfo[1], orgSpType);
        }

        //决定了更新的纪录
        public void addSupportRecord(int vertexIndex, SupportType spType)
        {
            //添加之前去除(某个方向)的移动支座记录的记录
            for (int i = 0; i < supportRecords.Count; i++)
            {
                // Overwrites the existing record so each vertex keeps a single current support
                // type.
                if (supportRecords[i].vertexIndex == vertexIndex)
                {
                    supportRecords[i].spType = spType;
                    return;
                }
            }

            Transition.SupportRecord sRecord = new Transition.SupportRecord(vertexIndex, spType);
            supportRecords.Add(sRecord);
        }

        //通过顶点查询支座类型(没有的话是定点刚接点)
        public SupportType findCurrentSpType(int vertexIndex)
        {
            // A vertex with no record reports NoSupport.
            foreach (Transition.SupportRecord sr in supportRecords)
            {
                if (sr.vertexIndex == vertexIndex)
                {
                    return sr.spType;
                }
            }

            return SupportType.NoSupport;
        }

        /// <summary>
        /// Records an internal-joint release with two labels carrying the same X number, one per
        /// side of the joint. The starting link comes from the vertex type (Rigid stays Rigid,
        /// Hinge starts MFree, any other type Free). degradeVertexLink then applies component
        /// newInfo[4] against earlier records.
        /// </summary>
        public void addVLinkInfo(int[] newInfo, DrawVertex currentVertex)
        {
            //保存参数，不要在这里面渲染
            solveInfosHelper.Add(newInfo);

            //显示Label，复制预制体
            //两个Label，加入置顶显示
            GameObject label = gameManager.addLabel(2);
            label.GetComponent<Text>().text = "X<size=30>" + count + "</size>";
            showLbs.Add(label);

            GameObject label2 = gameManager.addLabel(2);
            label2.GetComponent<Text>().text = "X<size=30>" + count + "</size>";
            showLbs.Add(label2);

            //通过(1)位移推出顶点刚接情况
            Transition.VertexLinkRecord orgVertexLink;
            if (currentVertex.vertexType == VertexType.Rigid)
            {
                orgVertexLink = Transition.VertexLinkRecord.Rigid;
            }
            else if (currentVertex.vertexType == VertexType.Hinge)
            {
                orgVertexLink = Transition.VertexLinkRecord.MFree;
            }
            else
            {
                orgVertexLink = Transition.VertexLinkRecord.Free;
            }

            orgVertexLink = Transition.TransitionInfo.degradeVertexLink(newInfo[1], newInfo[4], orgVertexLink,
                vertexRecords);

            //加入参数中
            addVertexRecord(newInfo[1], orgVertexLink);
        }

        //决定了更新的纪录

        //检测该体系的顶点是否已经改变了rigid
        public void addVertexRecord(int vertexIndex, Transition.VertexLinkRecord vLink)
        {
            //添加之前去除(某个方向)的移动支座记录的记录
            for (int i = 0; i < vertexRecords.Count; i++)
            {
                // Overwrites in place so each vertex keeps one current link state.
                if (vertexRecords[i].vertexIndex == vertexIndex)
                {
                    vertexRecords[i].vLink = vLink;
                    return;
                }
            }

            Transition.VertexRecord vRecord = new Transition.VertexRecord(vertexIndex, vLink);
            vertexRecords.Add(vRecord);
        }

        public Transition.VertexLinkRecord findCurrentVLink(int vertexIndex)
        {
            // A vertex with no record reports VertexLinkRecord.Null, the value
            // setVertexPoplistHelper treats as untouched.
            foreach (Transition.VertexRecord vr in vertexRecords)
            {
                if (vr.vertexIndex == vertexIndex)
                {
                    return vr.vLink;
                }
            }

            return Transition.VertexLinkRecord.Null;
        }

        //基本类似于支座添加的相应
        public void addMLinkInfo(int[] newInfo, DrawMember currentMember)
        {
            //保存参数，不要在这里面渲染
            solveInfosHelper.Add(newInfo);

            //显示Label(设为->方向)，复制预制体
            GameObject label = gameManager.addLabel(2);
            label.GetComponent<Text>().text = "X<size=30>" + count + "</size>";
            showLbs.Add(label);
            GameObject label2 = gameManager.addLabel(2);
            label2.GetComponent<Text>().text = "X<size=30>" + count + "</size>";
            showLbs.Add(label2);

            //通过(1)位移推出杆件的约束情况
            Transition.MemberLinkRecord orgMemberLinkRecord = Transition.MemberLinkRecord.Rigid;
            if (newInfo[0] == 3)
            {
                orgMemberLinkRecord = Transition.MemberLinkRecord.VAndMFree;
            }

            orgMemberLinkRecord =
                Transition.TransitionInfo.degradeMemberLink(newInfo[1], newInfo[2], orgMemberLinkRecord, memberRecords);

            //加入参数中
            addMemberRecord(newInfo[1], orgMemberLinkRecord, newInfo[3] / 100f);
        }

        //决定了更新的纪录
        public void addMemberRecord(int memberIndex, Transition.MemberLinkRecord mLink, float scalePos)
        {
            //添加之前去除(某个方向)的杆件约束记录的记录
            for (int i = 0; i < memberRecords.Count; i++)
            {
                // A second removal on the same member replaces both the link state and the
                // position fraction.
                if (memberRecords[i].memberIndex == memberIndex)
                {
                    memberRecords[i].mLink = mLink;
                    memberRecords[i].scalePos = scalePos;
                    return;
                }
            }

            Transition.MemberRecord mRecord = new Transition.MemberRecord(memberIndex, mLink, scalePos);
            memberRecords.Add(mRecord);
        }

        public Transition.MemberLinkRecord findCurrentMLink(int memberIndex)
        {
            // A member with no record reports MemberLinkRecord.Null, which setMemberPoplist reads
            // as untouched.
            foreach (Transition.MemberRecord vr in memberRecords)
            {
                if (vr.memberIndex == memberIndex)
                {
                    return vr.mLink;
                }
            }

            return Transition.MemberLinkRecord.Null;
        }

        /// <summary>
        /// A member targeted by any chain-bar removal (kind 3 with matching index) gets a special
        /// entry without element numbers. Any other member gets the pair of element numbers from
        /// loadTab2. freshForceLine decides how to draw by checking whether elemNos is null.
        /// </summary>
        public void addSpecialMemberForce(Transition.MemberRecord memberRecord, int elemNo1, int elemNo2)
        {
            bool chain = false;
            foreach (int[] a in solveInfosHelper)
            {
                if (a[1] == memberRecord.memberIndex && a[0] == 3)
                {
                    chain = true;
                    break;
                }
            }

            if (chain)
            {
                //null or everything 0
                SpecialMemberForce specialMemberForce = new SpecialMemberForce(memberRecord);
                specialMembers.Add(specialMemberForce);
            }
            else
            {
                SpecialMemberForce specialMemberForce = new SpecialMemberForce(memberRecord, elemNo1, elemNo2);
                specialMembers.Add(specialMemberForce);
            }
        }
    }

    //边写边建立，补充1个，不是现有的n个，有铰杆就加入
    public class SpecialMemberForce
    {
        /// <summary>
        /// Looked up from the record's member index at construction.
        /// </summary>
        public DrawMember currentMember;
        /// <summary>
        /// Copied at construction from the record; later changes to the record do not reach it.
        /// </summary>
        public float scalePos;
        //2个
        public int[] elemNos;

        /// <summary>
        /// Used for split members; elemNo1 and elemNo2 are the numbers assigned in loadTab2.
        /// </summary>
        public SpecialMemberForce(Transition.MemberRecord memberRecord, int elemNo1, int elemNo2)
        {
            scalePos = memberRecord.scalePos;
            currentMember = GameManager.gameManager.drawMembers.members[memberRecord.memberIndex];
            elemNos = new int[2];
            elemNos[0] = elemNo1;
            elemNos[1] = elemNo2;
        }

        /// <summary>
        /// Chain-bar form: it leaves elemNos null, which is the marker freshForceLine checks.
        /// </summary>
        public SpecialMemberForce(Transition.MemberRecord memberRecord)
        {
            scalePos = memberRecord.scalePos;
            currentMember = GameManager.gameManager.drawMembers.members[memberRecord.memberIndex];
        }
    }
}
