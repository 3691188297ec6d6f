/*
 * Lets the user edit many selected vertices and members at once from one panel. Content1 controls
 * act on every vertex in GameManager's processedVertices, and Content2 controls act on every
 * member in processedMembers. The vertices and members properties read those shared lists live
 * rather than copying them. OnEnable takes a snapshot of vertex positions and wires each control
 * to its handler. Each handler applies the control's value to the whole selection and usually
 * redraws. OnDestroy redraws the loads and empties both shared selection lists.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Database;

public class MultiContainerCtrl : MonoBehaviour
{

    private GameManager gameManager { get { return GameManager.gameManager; } }
    private List<DrawVertex> vertices { get { return gameManager.processedVertices; } }
    private SmallWindowCtrl smallWindowCtrl { get { return SmallWindowCtrl.smallWindowCtrl; } }
    private List<DrawMember> members { get { return gameManager.processedMembers; } }

    /// <summary>
    /// Each vertex's drawPos as it was when the panel was enabled, indexed the same way as
    /// vertices; it is passed as the base position to changeDeltaCor.
    /// </summary>
    Vector2[] lastVectors;
    /// <summary>
    /// The load type last chosen in the third Content1 dropdown; the load-value inputs use it to
    /// find which load to edit.
    /// </summary>
    private VertexLoadType currentType;
    private bool isVertexLoadActive;

    /* --------------- 用于改变节点的Container ------------- */
    InputField[] tab1Inputs;
    Dropdown[] tab1Lists;
    Text[] tab1Lbs;

    /* --------------- 用于改变杆件的Container ------------- */
    InputField[] tab2Inputs;
    Toggle[] tab2Toggles;

    private void OnEnable()
    {
        // The array is sized from the selection at enable time, so the selection must not change
        // while the panel is open or the indices will no longer match.
        lastVectors = new Vector2[vertices.Count];
        for (int i = 0; i < vertices.Count; i++)
        {
            lastVectors[i] = vertices[i].drawPos;
        }

        // Children are looked up by the fixed names Input1..4, Poplist1..3 and Label1..2 under
        // Content1; a missing child makes GetComponent throw here.
        tab1Inputs = new InputField[4];
        for (int i = 1; i <= 4; i++)
        {
            tab1Inputs[i - 1] = transform.Find("Content1/Input" + i).GetComponent<InputField>();
        }

        tab1Lists = new Dropdown[3];
        for (int i = 1; i <= 3; i++)
        {
            tab1Lists[i - 1] = transform.Find("Content1/Poplist" + i).GetComponent<Dropdown>();
        }

        tab1Lbs = new Text[2];
        for (int i = 1; i <= 2; i++)
        {
            tab1Lbs[i - 1] = transform.Find("Content1/Label" + i).GetComponent<Text>();
        }

        tab1Inputs[0].onValueChanged.AddListener(tab1Inputs1Changed);
        tab1Inputs[1].onValueChanged.AddListener(tab1Inputs2Changed);
        tab1Lists[0].onValueChanged.AddListener(tab1Lists1Changed);
        tab1Lists[1].onValueChanged.AddListener(tab1Lists2Changed);
        tab1Lists[2].onValueChanged.AddListener(tab1Lists3Changed);
        tab1Inputs[2].onValueChanged.AddListener(tab1Inputs3Changed);
        tab1Inputs[3].onValueChanged.AddListener(tab1Inputs4Changed);

        // Content2 uses Input1..5 for EA, EI, GA, k and m, and Toggle1..4 for the rigid EA, rigid
        // EI, rigid shear and minimal-m shortcuts.
        tab2Inputs = new InputField[5];
        for (int i = 1; i <= 5; i++)
        {
            tab2Inputs[i - 1] = transform.Find("Content2/Input" + i).GetComponent<InputField>();
        }

        tab2Toggles = new Toggle[4];
        for (int i = 1; i <= 4; i++)
        {
            tab2Toggles[i - 1] = transform.Find("Content2/Toggle" + i).GetComponent<Toggle>();
        }

        tab2Inputs[0].onValueChanged.AddListener(tab2Inputs1Changed);
        tab2Inputs[1].onValueChanged.AddListener(tab2Inputs2Changed);
        tab2Inputs[2].onValueChanged.AddListener(tab2Inputs3Changed);
        tab2Inputs[3].onValueChanged.AddListener(tab2Inputs4Changed);
        tab2Inputs[4].onValueChanged.AddListener(tab2Inputs5Changed);

        tab2Toggles[0].onValueChanged.AddListener(tab2Toggles1Changed);
        tab2Toggles[1].onValueChanged.AddListener(tab2Toggles2Changed);
        tab2Toggles[2].onValueChanged.AddListener(tab2Toggles3Changed);
        tab2Toggles[3].onValueChanged.AddListener(tab2Toggles4Changed);
    }

    private void OnDestroy()
    {
        // Loads are redrawn before the selection lists are cleared, while processedVertices still
        // holds the edited vertices.
        gameManager.drawVertices.screenVertexLoads();
        gameManager.drawVertices.DrawLoads(gameManager.unitGridPixels);
        // These are GameManager's own lists, so clearing them ends the shared selection for every
        // other user of it.
        gameManager.processedVertices.Clear();
        gameManager.processedMembers.Clear();
        gameManager.freshAllLines();
    }

    private void tab1Inputs1Changed(string valueStr)
    {
        // Failures are only counted; the vertex strings themselves are never shown to the user.
        List<string> errorMsgs = new List<string>();
        for (int i = 0; i < vertices.Count; i++)
        {
            // Axis 1 is used here and axis 2 in the next handler; each vertex gets the typed
            // offset applied from its snapshot position.
            if (!vertices[i].changeDeltaCor(1, valueStr, lastVectors[i]))
            {
                errorMsgs.Add(vertices[i].ToString());
            }
        }
        if (errorMsgs.Count == 0) gameManager.freshAllLines();
        else
        {
            // A single alert covers any number of failed vertices, and lines are refreshed in
            // either case so the successful moves still show.
            smallWindowCtrl.setLabel(SmallWindowState.Alert, "修改失败\n注意画布大小为-50到+50");
            gameManager.freshAllLines();
        }
    }

    private void tab1Inputs2Changed(string valueStr)
    {
        List<string> errorMsgs = new List<string>();
        for (int i = 0; i < vertices.Count; i++)
        {
            if (!vertices[i].changeDeltaCor(2, valueStr, lastVectors[i]))
            {
                errorMsgs.Add(vertices[i].ToString());
            }
        }
        if (errorMsgs.Count == 0) gameManager.freshAllLines();
        else
        {
            smallWindowCtrl.setLabel(SmallWindowState.Alert, "修改失败\n注意画布大小为-50到+50");
            gameManager.freshAllLines();
        }
    }

    private void tab1Lists1Changed(int value)
    {
        string setValue = tab1Lists[0].captionText.text;
        // The "不处理" caption is the untouched state and changes nothing.
        if (setValue != "不处理")
        {
            foreach (var vertex in vertices)
            {
                gameManager.drawVertices.changeType(vertex, setValue, null);
            }
            gameManager.freshAllLines();
            // The option list is rebuilt without the "不处理" entry, so once a type is applied the
            // dropdown can't go back to the untouched state; setValueInDropdown then reselects the
            // applied caption.
            tab1Lists[0].options.Clear();
            tab1Lists[0].options.Add(new Dropdown.OptionData("刚接点"));
            tab1Lists[0].options.Add(new Dropdown.OptionData("铰接点"));
            GameManager.setValueInDropdown(tab1Lists[0], setValue);
        }
    }

    private void tab1Lists2Changed(int value)
    {
        string setValue = tab1Lists[1].captionText.text;
        if (setValue != "不处理")
        {
            // The caption is converted once and the same support type is applied to every selected
            // vertex.
            SupportType supportType = DrawVertex.getSupportType(setValue);
            foreach (var vertex in vertices)
            {
                gameManager.drawVertices.setSupportType(vertex, supportType);
            }
            gameManager.freshAllLines();
            tab1Lists[1].options.Clear();
            tab1Lists[1].options.Add(new Dropdown.OptionData("无支座"));
            tab1Lists[1].options.Add(new Dropdown.OptionData("固定铰支座"));
            tab1Lists[1].options.Add(new Dropdown.OptionData("固定端"));
            tab1Lists[1].options.Add(new Dropdown.OptionData("X方向滑动支座"));
            tab1Lists[1].options.Add(new Dropdown.OptionData("Y方向滑动支座"));
            tab1Lists[1].options.Add(new Dropdown.OptionData("X方向链杆"));
            tab1Lists[1].options.Add(new Dropdown.OptionData("Y方向链杆"));
            GameManager.setValueInDropdown(tab1Lists[1], setValue);
        }
    }

    private void tab1Lists3Changed(int value)
    {
        string setCaptionText = tab1Lists[2].captionText.text;
        // Choosing "不处理" only resets the load-input rows; currentType keeps its previous value.
        if (setCaptionText == "不处理")
        {
            setVertexLoadInput(VertexLoadType.NoLoad);
            return;
        }
        currentType = VertexLoad.getLoadType(setCaptionText);
        if (currentType == VertexLoadType.NoLoad)
        {
            // 表明需要清除选中节点处的MyLoad对象
            foreach (var item in gameManager.processedVertices)
            {
                // Choosing no-load removes all loads from each selected vertex.
                gameManager.drawVertices.clearVertexLoads(item);
            }
        }
        else
        {
            // 表明需要对选中节点添加或者赋值
            List<string> errorMsgs = new List<string>();
            foreach (var vertex in vertices)
            {
                // A vertex that already has a load of this type keeps its existing values; only
                // vertices without one get a new load.
                VertexLoad load = gameManager.drawVertices.findLoad(vertex, currentType);
                if (load == null)
                {
                    // 表明该类型的vertexload在选中的vertex上不存在，需要添加
                    GameObject loadObj = gameManager.addLabel(3);
                    int paraCount = VertexLoad.getParasCount(currentType);
                    // A new load starts with a zero-filled parameter array sized by getParasCount
                    // for its type.
                    load = new VertexLoad(vertex, currentType, loadObj, new float[paraCount]);
                    if (!gameManager.drawVertices.addLoad(load))
                    {
                        // If addLoad refuses the load, the label object just created for it is
                        // destroyed so no orphan label remains.
                        Destroy(loadObj);
                        errorMsgs.Add(vertex.ToString());
                    }
                }
            }
            if (errorMsgs.Count > 0)
            {
                // The option list is rebuilt without "不处理" only if at least one vertex succeeded.
                // If all of them failed, the dropdown keeps its original options.
                if (errorMsgs.Count < vertices.Count)
                {
                    smallWindowCtrl.setLabel(SmallWindowState.Alert, "部分修改失败");
                    tab1Lists[2].options.Clear();
                    tab1Lists[2].options.Add(new Dropdown.OptionData("无节点荷载"));
                    tab1Lists[2].options.Add(new Dropdown.OptionData("集中力"));
                    tab1Lists[2].options.Add(new Dropdown.OptionData("集中弯矩"));
                    GameManager.setValueInDropdown(tab1Lists[2], setCaptionText);
                }
                else
                {
                    smallWindowCtrl.setLabel(SmallWindowState.Alert, "所有选中点都修改失败");
                }
            }
            else
            {
                tab1Lists[2].options.Clear();
                tab1Lists[2].options.Add(new Dropdown.OptionData("无节点荷载"));
                tab1Lists[2].options.Add(new Dropdown.OptionData("集中力"));
                tab1Lists[2].options.Add(new Dropdown.OptionData("集中弯矩"));
                GameManager.setValueInDropdown(tab1Lists[2], setCaptionText);
            }
        }
        // This runs after currentType is set. The inputs it resets to "0" raise their change
        // handlers, which find loads by currentType and write 0 into them.
        setVertexLoadInput(currentType);
        gameManager.freshAllLines();
    }

    private void setVertexLoadInput(VertexLoadType loadType)
    {
        // In every branch the rows are activated before their text is set. The input handlers skip
        // inactive fields, so the reset to "0" reaches the loads only because the row is already
        // visible.
        switch (loadType)
        {
            case VertexLoadType.ConcForce:
                tab1Lbs[0].gameObject.SetActive(true);
                tab1Lbs[1].gameObject.SetActive(true);
                tab1Inputs[2].gameObject.SetActive(true);
                tab1Inputs[3].gameObject.SetActive(true);
                // A concentrated force uses two parameters, magnitude F and angle θ, shown in the
                // two rows.
                tab1Lbs[0].text = "F:";
                tab1Lbs[1].text = "θ:";
                tab1Inputs[2].text = "0";
                tab1Inputs[3].text = "0";
                break;
            // A concentrated moment uses one parameter, so the second row is hidden and only the
            // first input is reset.
            case VertexLoadType.ConcMoment:
                tab1Lbs[0].gameObject.SetActive(true);
                tab1Lbs[1].gameObject.SetActive(false);
                tab1Inputs[2].gameObject.SetActive(true);
                tab1Inputs[3].gameObject.SetActive(false);
                tab1Lbs[0].text = "m:";
                tab1Lbs[1].text = string.Empty;
                tab1Inputs[2].text = "0";
                break;
            case VertexLoadType.NoLoad:
                // The rows are hidden only when isVertexLoadActive is true; the label texts are
                // cleared either way.
                if (isVertexLoadActive)
                {
                    tab1Lbs[0].gameObject.SetActive(false);
                    tab1Lbs[1].gameObject.SetActive(false);
                    tab1Inputs[2].gameObject.SetActive(false);
                    tab1Inputs[3].gameObject.SetActive(false);
                }
                tab1Lbs[0].text = string.Empty;
                tab1Lbs[1].text = string.Empty;
                break;
            default:
                break;
        }
    }

    private void tab1Inputs3Changed(string valueStr)
    {
        // The check on the field being visible keeps text changes made while the row is hidden
        // from reaching any load.
        if (tab1Inputs[2].gameObject.activeSelf)
        {
            foreach (var vertex in gameManager.processedVertices)
            {
                VertexLoad load = gameManager.drawVertices.findLoad(vertex, currentType);
                if (load != null)
                {
                    // Parameter index 0 is written. On the first value that fails, the method
                    // returns without redrawing, so vertices earlier in the list keep the new
                    // value.
                    if (!load.setValue(0, valueStr))
                    {
                        return;
                    }
                }
            }
            gameManager.drawVertices.DrawLoads(gameManager.unitGridPixels);
        }
    }

    private void tab1Inputs4Changed(string valueStr)
    {
        if (tab1Inputs[3].gameObject.activeSelf)
        {
            foreach (var vertex in gameManager.processedVertices)
            {
                // Same flow as the handler above, but it writes parameter index 1, which is the
                // angle θ for a concentrated force.
                VertexLoad load = gameManager.drawVertices.findLoad(vertex, currentType);
                if (load != null)
                {
                    if (!load.setValue(1, valueStr))
                    {
                        return;
                    }
                }
            }
            gameManager.drawVertices.DrawLoads(gameManager.unitGridPixels);
        }
    }

    private void tab2Inputs1Changed(string valueStr)
    {
        float EA = 0;
        // EA must parse and be strictly positive: "abc", "-5" and "0" are ignored, and "200" is
        // applied to every selected member.
        if (float.TryParse(valueStr, out EA))
        {
            if (EA < 0 || MathTools.isEqualZero(EA))
            {
                return;
            }
        }
        else return;
        // Setting isOn raises tab2Toggles1Changed, which writes the infinite value again. Turning
        // the toggle off uses SetIsOnWithoutNotify, so that handler does not overwrite the typed
        // EA with defaultEA.
        if (MathTools.isinfinite(EA)) tab2Toggles[0].isOn = true;
        else tab2Toggles[0].SetIsOnWithoutNotify(false);
        foreach (var member in members)
        {
            member.EA = EA;
        }
        gameManager.freshAllLines();
    }

    private void tab2Inputs2Changed(string valueStr)
    {
        float EI = 0;
        // Same rules as EA: the value must parse and be strictly positive, and an infinite value
        // switches the rigid-EI toggle on.
        if (float.TryParse(valueStr, out EI))
        {
            if (EI < 0 || MathTools.isEqualZero(EI))
            {
                return;
            }
        }
        else return;
        if (MathTools.isinfinite(EI)) tab2Toggles[1].isOn = true;
        else tab2Toggles[1].SetIsOnWithoutNotify(false);
        foreach (var member in members)
        {
            member.EI = EI;
        }
        gameManager.freshAllLines();
    }

    private void tab2Inputs3Changed(string valueStr)
    {
        float GA = 0;
        if (float.TryParse(valueStr, out GA))
        {
            // Unlike EA, EI and k, zero is accepted for GA; only negative values are rejected.
            // Lines are not refreshed.
            if (GA < 0)
            {
                return;
            }
        }
        else return;
        foreach (var member in members)
        {
            member.GA = GA;
        }
    }

    private void tab2Inputs4Changed(string valueStr)
    {
        float k = 0;
        if (float.TryParse(valueStr, out k))
        {
            // k must be strictly positive, so the "0" written by the rigid-shear toggle is
            // rejected here and does not change k.
            if (k < 0 || MathTools.isEqualZero(k))
            {
                return;
            }
        }
        else return;
        foreach (var member in members)
        {
            member.k = k;
        }
    }

    private void tab2Inputs5Changed(string valueStr)
    {
        float m = 0;
        if (float.TryParse(valueStr, out m))
        {
            foreach (var member in members)
            {
                // The raw string is passed to changem. On the first member that refuses it, the
                // method returns, leaving earlier members changed and the toggle untouched.
                if (!member.changem(valueStr))
                {
                    return;
                }
            }
            // Values below 0.00109 switch the minimal-m toggle on, which runs its handler and
            // snaps every m to 0.001. If the toggle turns off from on, its handler resets m to
            // defaultMemberm.
            if (m < 0.00109f) tab2Toggles[3].isOn = true;
            else tab2Toggles[3].isOn = false;
        }
        else return;
    }

    private void tab2Toggles1Changed(bool value)
    {
        // The toggle state is read from the control rather than from value. With no selected
        // members, neither the members nor the field text change.
        if (tab2Toggles[0].isOn)
        {
            foreach (var member in members)
            {
                member.EA = MathTools.infinite;
                // Setting the text raises tab2Inputs1Changed again. An infinite value there sets
                // isOn to true, which is already on, so the handler is not raised a second time.
                tab2Inputs[0].text = MathTools.infinite + string.Empty;
            }
        }
        else
        {
            foreach (var member in members)
            {
                member.EA = InterfaceClass.SettingParas.defaultEA;
                tab2Inputs[0].text = InterfaceClass.SettingParas.defaultEA + string.Empty;
            }
        }
        gameManager.freshAllLines();
    }

    private void tab2Toggles2Changed(bool value)
    {
        // Same pattern as the EA toggle: the EI field and members switch between the infinite
        // value and defaultEI.
        if (tab2Toggles[1].isOn)
        {
            foreach (var member in members)
            {
                member.EI = MathTools.infinite;
                tab2Inputs[1].text = MathTools.infinite + string.Empty;
            }
        }
        else
        {
            foreach (var member in members)
            {
                member.EI = InterfaceClass.SettingParas.defaultEI;
                tab2Inputs[1].text = InterfaceClass.SettingParas.defaultEI + string.Empty;
            }
        }
        gameManager.freshAllLines();
    }

    private void tab2Toggles3Changed(bool value)
    {
        if (tab2Toggles[2].isOn)
        {
            foreach (var member in members)
            {
                // A rigid shear setting pairs infinite GA with k = 0. Turning it off restores GA =
                // 1 and k = 1.2.
                member.GA = MathTools.infinite;
                tab2Inputs[2].text = string.Empty + MathTools.infinite;
                member.k = 0;
                tab2Inputs[3].text = "0";
            }
        }
        else
        {
            foreach (var member in members)
            {
                member.GA = 1;
                member.k = 1.2f;
                tab2Inputs[2].text = "1";
                tab2Inputs[3].text = "1.2";
            }
        }
    }

    private void tab2Toggles4Changed(bool value)
    {
        if (tab2Toggles[3].isOn)
        {
            foreach (var member in members)
            {
                // The minimal mass is fixed at 0.001, below the 0.00109 threshold that
                // tab2Inputs5Changed uses to turn this toggle on.
                member.m = 0.001f;
                tab2Inputs[4].text = "0.001";
            }
        }
        else
        {
            foreach(var member in members)
            {
                member.m = InterfaceClass.SettingParas.defaultMemberm;
                tab2Inputs[4].text = InterfaceClass.SettingParas.defaultMemberm + string.Empty;
            }
        }
    }
}
