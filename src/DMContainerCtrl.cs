/*
 * Solves the drawn structure by the displacement method when this panel is enabled, and shows the
 * result. The result is shown as three things: the equations and solved unknowns as text, a force
 * diagram for the chosen state, and blue markers for the added restraints. OnEnable first checks
 * stability and the load mix and closes the panel if the structure can't be solved. Otherwise it
 * solves, builds one toggle per unknown plus an "Rp" toggle, and starts on the final-result state.
 * Each frame Update compares the public static stateIndex with lastStateIndex to rebuild
 * gameManager.memberForces, then redraws the restraint lines and the current state's arrow.
 * OnDestroy either posts an alert for an unsolvable structure or destroys the lines and label it
 * created.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using AlgorithmUsingPostMethod;
using Vectrosity;
using Transition;
using Database;
using InterfaceClass;


public class DMContainerCtrl : MonoBehaviour
{
    /// <summary>
    /// Point capacity showLine is resized to for a unit-state arrow; points past what the arrow
    /// uses are reset up to index 99.
    /// </summary>
    private const int knownMaxLineCount = 100;
    /// <summary>
    /// Each restraint gets its own block of this many points in restrictLine, so restraint i starts
    /// at point i*300.
    /// </summary>
    private const int restrictLineMaxCount = 300;

    public GameObject prefab;
    /// <summary>
    /// Set when the structure can't be solved, so that OnDestroy shows the alert instead of
    /// destroying lines and a label that were never created.
    /// </summary>
    private bool isNullMember = false;
    private DisplacementMethod dispMethod;
    private VectorLine restrictLine;
    /// <summary>
    /// One row per restraint: [i,0] is the joint index into drawVertices.vertices, [i,1] the
    /// restraint kind (3 is drawn as a rigid arm and a moment arrow, 1 and 2 as movable hinged
    /// supports and straight arrows).
    /// </summary>
    private int[,] restrictRecords;
    private VectorLine showLine;
    private GameObject showLabel;

    private int unitCount;
    /// <summary>
    /// Public static so other code can tell the panel is open; OnDestroy sets it false.
    /// </summary>
    static public bool isActive = false;

    /// <summary>
    /// Diagram to show: 0..unitCount-1 selects unit state Z(i+1), and unitCount selects the final
    /// result Rp.
    /// </summary>
    static public int stateIndex = 0;
    /// <summary>
    /// Last state actually drawn; setState rebuilds the diagram only when stateIndex differs from
    /// this.
    /// </summary>
    private int lastStateIndex = 0;

    /// <summary>
    /// unitCount + 1 state toggles: one per unknown, then the result toggle in the last slot.
    /// </summary>
    private Toggle[] cbxs;
    /// <summary>
    /// Diagram-kind checkboxes; by their listeners, index 0 is axial force, 1 is shear and 2 is
    /// moment.
    /// </summary>
    private Toggle[] toggles;
    private Text label;
    private Transform table;

    private GameManager gameManager { get { return GameManager.gameManager; } }
    private SmallWindowCtrl smallWindowCtrl { get { return SmallWindowCtrl.smallWindowCtrl; } }
    
    private void OnEnable()
    {
        isActive = true;

        // 如果有杆件作用力，删除
        gameManager.destroyMemberForces();

        // 位移法
        gameManager.infos = new TransitionInfo(gameManager.drawVertices, gameManager.drawMembers);
        int numWy;                          // 剩余自由度总数
        int[] wNos;                         // 每一行的剩余自由度情况
        Matrix wArray;
        // Any mode other than Stable, a numWy of zero, or a temperature load mixed with other
        // loads is treated as unsolvable.
        var mode = gameManager.infos.postMethod.geometricVariabilityAnalysis(out numWy, out wArray, out wNos);
        if (mode != PostMethod.GeometricMode.Stable || numWy == 0 || isMixLoad())
        {
            // 该结构不可解
            isNullMember = true;
            // isNullMember is set first so that OnDestroy shows the alert rather than freeing
            // lines that don't exist yet.
            GetComponent<ContainerCtrl>().closeThisContainer();
            return;
        }

        // 切换按钮
        SideBtnsCtrl.sideCtrl.activateSideBtnResultState();

        // 准备结果输出窗口
        gameManager.destroyMemberForces();
        toggles = new Toggle[3];
        for (int i = 1; i <= 3; i++)
        {
            toggles[i - 1] = transform.Find("Content/Checkbox" + i).GetComponent<Toggle>();
        }
        label = transform.Find("Content/Label1").GetComponent<Text>();
        table = transform.Find("Content/Table");
        
        // One DM_Joint per drawn vertex, in vertex order, so joint number i matches drawVertices
        // index i, which restrictRecords relies on.
        DM_Joint[] dmNodes = new DM_Joint[gameManager.drawVertices.numVertex];
        for (int i = 0; i < gameManager.drawVertices.numVertex; i++)
        {
            dmNodes[i] = gameManager.infos.getDMJoint(i);
        }
        dispMethod = new DisplacementMethod(dmNodes, gameManager.infos.postMethod);
        Matrix result = dispMethod.solveDisplacementMethod();
        // A null result means the equation system gave no solution; the panel is destroyed with
        // isNullMember set so the alert appears.
        if (result == null)
        {
            isNullMember = true;
            Destroy(gameObject);
            return;
        }
        // Needs the solve above, because it reads dmCoef and dmConst filled by it.
        outputLb(result);

        // 表示附加约束的线、当前状态的附加约束的线
        restrictLine = new VectorLine("DMRestrictLine", new List<Vector2>(0), gameManager.texture_genericLine, SettingParas.lineWidth);
        restrictLine.color = Color.blue;
        showLine = new VectorLine("DMShowLine", new List<Vector2>(0), gameManager.texture_genericLine, SettingParas.lineWidth);
        showLine.color = Color.blue;
        showLabel = gameManager.addLabel(2);

        // 生成N+1个toggle以供选择
        unitCount = dispMethod.m;
        // Must follow the unitCount assignment, since it sizes restrictRecords by it.
        setRestrictRecords();
        cbxs = new Toggle[unitCount + 1];
        for (int i = 0; i < unitCount; i++)
        {
            GameObject cbx = addNewPrefab();
            cbxs[i] = cbx.GetComponent<Toggle>();
            cbxs[i].name = "Checkbox" + i;
            cbxs[i].GetComponentInChildren<Text>().text = "Z" + (i + 1);
            cbxs[i].group = table.GetComponent<ToggleGroup>();
            cbxs[i].isOn = false;
        }
        GameObject resultCbx = addNewPrefab();
        cbxs[unitCount] = resultCbx.GetComponent<Toggle>();
        cbxs[unitCount].name = "Checkbox" + unitCount;
        cbxs[unitCount].GetComponentInChildren<Text>().text = "Rp";
        cbxs[unitCount].group = table.GetComponent<ToggleGroup>();
        // The result toggle starts on, matching stateIndex = unitCount set below.
        cbxs[unitCount].isOn = true;

        // 添加弯矩图
        gameManager.destroyMemberForces();
        gameManager.memberForces = new MemberForces(dispMethod.dmStruc);
        gameManager.memberForces.momentInitialization();
        // Setting both indices equal keeps setState from rebuilding, on the first Update, the
        // moment diagram just created.
        lastStateIndex = stateIndex = unitCount;            // stateIndex为要显示的图的索引

        gameManager.freshAllLines();
        showLabel.gameObject.SetActive(false);

        // Each handler acts only when its checkbox turns on, and it rebuilds the diagram for the
        // structure currently shown.
        toggles[0].onValueChanged.AddListener(toggles1Changed);
        toggles[1].onValueChanged.AddListener(toggles2Changed);
        toggles[2].onValueChanged.AddListener(toggles3Changed);
    }

    /// <summary>
    /// Instantiates a toggle under table with local layout kept (worldPositionStays false) and
    /// joins table's ToggleGroup so only one state can be on.
    /// </summary>
    private GameObject addNewPrefab()
    {
        GameObject go = GameObject.Instantiate(prefab);

        go.transform.SetParent(table, false);
        go.GetComponent<Toggle>().group = table.GetComponent<ToggleGroup>();
        return go;
    }

    // Update is called once per frame
    private void Update()
    {
        // A panel this one replaced clears the shared flag in its OnDestroy, after this OnEnable.
        isActive = true;
        // Runs before the redraws so the diagram, arrow and label all refer to the same
        // stateIndex.
        setState();

        freshRestictLine();
        freshShowLine();
    }

    private void OnDestroy()
    {
        isActive = false;

        if (isNullMember)
        {
            smallWindowCtrl.setLabel(SmallWindowState.Alert, "无法解答此结构");
        }
        else
        {
            VectorLine.Destroy(ref restrictLine);
            VectorLine.Destroy(ref showLine);
            Destroy(showLabel);
        }
    }

    /// <summary>
    /// Writes row i as the sum of coef[i,j]·Zj plus the constant, equal to 0, then the solved
    /// values. For example, coefficients [2, -3] and constant -5 give "2Z1-3Z2-5=0", since a
    /// negative term carries its own minus sign and a zero or positive constant gets an explicit
    /// "+".
    /// </summary>
    private void outputLb(Matrix result)
    {
        string answer = string.Empty;
        int n = dispMethod.m;
        Matrix coef = dispMethod.dmCoef;
        Matrix constant = dispMethod.dmConst;
        for (int i = 1; i <= n; i++)
        {
            for (int j = 1; j <= n; j++)
            {
                double temp = coef[i - 1, j - 1];
                if (temp > 0)
                {
                    if (j == 1)
                    {
                        answer += MathTools.round(temp) + getZiStr(j);
                    }
                    else
                    {
                        answer += "+" + MathTools.round(temp) + getZiStr(j);
                    }
                }
                else
                {
                    answer += "-" + MathTools.round(-temp) + getZiStr(j);
                }
            }
            double constTemp = constant[i - 1, 0];
            if (MathTools.isEqualDrawZero(constTemp) || constTemp > 0)
            {
                answer += "+" + MathTools.round(constTemp) + "=";
            }
            else
            {
                answer += MathTools.round(constTemp) + "=";
            }
            answer += 0 + "\n";
        }
        answer += "∴ ";
        for (int i = 1; i <= n; i++)
        {
            answer += getZiStr(i) + "=" + MathTools.round(result[i - 1, 0]) + "; ";
        }
        this.label.text = answer;
    }

    /// <summary>
    /// Rich-text size tag renders the index at size 30 right after the Z.
    /// </summary>
    private string getZiStr(int i)
    {
        return "Z<size=30>" + i + "</size>";
    }

    /// <summary>
    /// On a state change, frees the old member forces and builds new ones from dmStruc for the
    /// result or unitStrucs[stateIndex] for a unit state. Moment is used if toggles[2] is on, else
    /// shear if toggles[1] is on, else axial.
    /// </summary>
    private void setState()
    {
        if (stateIndex != lastStateIndex)
        {
            gameManager.destroyMemberForces();
            // Any index at or past unitCount is treated as the result state.
            if (stateIndex >= unitCount)
            {
                showLabel.SetActive(false);
                gameManager.memberForces = new MemberForces(dispMethod.dmStruc);
                if (toggles[2].isOn)
                {
                    gameManager.memberForces.momentInitialization();
                }
                else if (toggles[1].isOn)
                {
                    gameManager.memberForces.shearInitialization();
                }
                else
                {
                    gameManager.memberForces.axialForceInitialization();
                }
            }
            else
            {
                showLabel.SetActive(true);
                showLabel.GetComponent<Text>().text = getZiStr(stateIndex + 1);
                gameManager.memberForces = new MemberForces(dispMethod.unitStrucs[stateIndex]);
                if (toggles[2].isOn)
                {
                    gameManager.memberForces.momentInitialization();
                }
                else if (toggles[1].isOn)
                {
                    gameManager.memberForces.shearInitialization();
                }
                else
                {
                    gameManager.memberForces.axialForceInitialization();
                }
            }
            gameManager.freshAllLines();
            lastStateIndex = stateIndex;
        }
    }

    private void setRestrictRecords()
    {
        // Copies each additional restraint's first joint number and kind so the per-frame drawing
        // needn't query dispMethod.
        restrictRecords = new int[unitCount, 2];
        for (int i = 0; i < unitCount; i++)
        {
            AdditionalRestrict restrict = dispMethod.addRestricts[i];
            restrictRecords[i, 0] = restrict.dmJoNos[0];
            restrictRecords[i, 1] = restrict.indx;
        }
    }

    /// <summary>
    /// Called every frame. In the result state it empties the line; otherwise it draws an arrow at
    /// the joint of the current restraint and moves showLabel beside it. Points n+1..99 are reset
    /// so segments left from an earlier, longer shape don't show.
    /// </summary>
    private void freshShowLine()
    {
        if (stateIndex >= unitCount)
        {
            showLine.Resize(0);
        }
        else
        {
            showLine.Resize(knownMaxLineCount);
            DrawVertex vertex = gameManager.drawVertices.vertices[restrictRecords[stateIndex, 0]];
            int restrict = restrictRecords[stateIndex, 1];
            float width = gameManager.unitGridPixels / 2;
            // Kind 1: unrotated arrow shifted half a grid cell above the joint.
            if (restrict == 1)
            {
                int n = DrawTools.drawArrow(showLine, 0, gameManager.unitGridPixels);
                GeoTransform.translateLine(showLine, 0, n, 
                    vertex.screenPos + new Vector2(0, width));
                DrawTools.resetLines(showLine, n + 1, knownMaxLineCount - 1);

                var lbPos = vertex.screenPos + new Vector2(10, width + 20);
                var labelPos = Vector3.zero;
                // Converts the screen offset point to a world point on the canvas so the label
                // sits next to the arrow.
                RectTransformUtility.ScreenPointToWorldPointInRectangle(gameManager.canvasTransform, 
                    lbPos, gameManager.UICamera, out labelPos);
                showLabel.transform.position = labelPos;
            }
            else if (restrict == 2)
            {
                int n = DrawTools.drawArrow(showLine, 0, gameManager.unitGridPixels);
                GeoTransform.translateAndRotateLine(showLine, 0, n, 
                    vertex.screenPos + new Vector2(width, width), Mathf.PI / 2);
                DrawTools.resetLines(showLine, n + 1, knownMaxLineCount - 1);

                var lbPos = vertex.screenPos + new Vector2(gameManager.unitGridPixels, 0);
                var labelPos = Vector3.zero;
                RectTransformUtility.ScreenPointToWorldPointInRectangle(gameManager.canvasTransform,
                    lbPos, gameManager.UICamera, out labelPos);
                showLabel.transform.position = labelPos;
            }
            else
            {
                // Any other kind: a moment arrow of radius width centred on the joint.
                int n = DrawTools.drawMomentArrow(showLine, 0, width, vertex.screenPos, true);
                DrawTools.resetLines(showLine, n + 1, knownMaxLineCount - 1);

                var lbPos = vertex.screenPos + new Vector2(0, gameManager.unitGridPixels);
                var labelPos = Vector3.zero;
                RectTransformUtility.ScreenPointToWorldPointInRectangle(gameManager.canvasTransform,
                    lbPos, gameManager.UICamera, out labelPos);
                showLabel.transform.position = labelPos;
            }
        }
        showLine.Draw();
    }

    /// <summary>
    /// Redraws a support symbol for every restraint each frame, so the markers follow vertices
    /// whose screenPos changes.
    /// </summary>
    private void freshRestictLine()
    {
        // Block i spans points i*300 to i*300+299; each branch resets what its drawing leaves
        // unused up to the block end.
        restrictLine.Resize(restrictLineMaxCount * unitCount);
        for (int i = 0; i < unitCount; i++)
        {
            int index = i * restrictLineMaxCount;
            var vertex = gameManager.drawVertices.vertices[restrictRecords[i, 0]];
            if (restrictRecords[i, 1] == 3)
            {
                int ind = DrawTools.drawSupportComponent(SupportType.RigidArm, restrictLine, gameManager.unitGridPixels, index);
                GeoTransform.translateLine(restrictLine, index, ind, vertex.screenPos);
                DrawTools.resetLines(restrictLine, ind + 1, index + restrictLineMaxCount - 1);
            }
            else if (restrictRecords[i, 1] == 1)
            {
                // Supports are drawn starting 50 points into the block; ind is the last point
                // used.
                int ind = DrawTools.drawSupportLines(vertex, restrictLine, gameManager.unitGridPixels, index + 50, SupportType.MovableHingedXSupport);
                DrawTools.resetLines(restrictLine, ind + 1, index + restrictLineMaxCount - 1);
            }
            else
            {
                int ind = DrawTools.drawSupportLines(vertex, restrictLine, gameManager.unitGridPixels, index + 50, SupportType.MovableHingedYSupport);
                DrawTools.resetLines(restrictLine, ind + 1, index + restrictLineMaxCount - 1);
            }
        }
        restrictLine.Draw();
    }

    /// <summary>
    /// True only when there is a temperature load together with any joint load or any
    /// non-temperature member load; with no temperature load it is always false.
    /// </summary>
    private bool isMixLoad()
    {
        if (!gameManager.infos.postMethod.isTemperatureLoad)
        {
            return false;
        }
        if (gameManager.drawVertices.loads.Count > 0)
        {
            return true;
        }
        foreach (var load in gameManager.drawMembers.loads)
        {
            if (load.loadType != MemberLoadType.Temperature)
            {
                return true;
            }
        }
        return false;
    }

    private void toggles1Changed(bool value)
    {
        if (value)
        {
            // The current postMethod is read before destroyMemberForces so the same state's
            // structure is rebuilt, only with another diagram kind.
            PostMethod postMethod = gameManager.memberForces.postMethod;
            gameManager.destroyMemberForces();
            gameManager.memberForces = new MemberForces(postMethod);
            gameManager.memberForces.axialForceInitialization();
            gameManager.freshAllLines();
        }
    }

    private void toggles2Changed(bool value)
    {
        if (value)
        {
            PostMethod postMethod = gameManager.memberForces.postMethod;
            gameManager.destroyMemberForces();
            gameManager.memberForces = new MemberForces(postMethod);
            gameManager.memberForces.shearInitialization();
            gameManager.freshAllLines();
        }
    }

    private void toggles3Changed(bool value)
    {
        if (value)
        {
            PostMethod postMethod = gameManager.memberForces.postMethod;
            gameManager.destroyMemberForces();
            gameManager.memberForces = new MemberForces(postMethod);
            gameManager.memberForces.momentInitialization();
            gameManager.freshAllLines();
        }
    }
}
