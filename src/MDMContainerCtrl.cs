/*
 * Runs a step-by-step moment distribution display for the structure held by the game manager. On
 * enable it rejects structures that are not geometrically stable or have fewer than two members.
 * Otherwise it builds MDM elements and joints from the transition info, gives each member two
 * result labels (one per end) holding its final end moments, and lists the joint sequence in the
 * input field. Button 1 rebuilds the solver from a typed joint order, button 2 appends one solver
 * step to the labels, and button 3 collapses them to the final totals. Single-touch drags in
 * Update pan every label, and OnDestroy removes them.
 */
using Database;
using InterfaceClass;
using MomentDistrubutionMethod;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MDMContainerCtrl : MonoBehaviour
{
    private GameManager gameManager
    {
        get { return GameManager.gameManager; }
    }
    private SmallWindowCtrl smallWindowCtrl
    {
        get { return SmallWindowCtrl.smallWindowCtrl; }
    }
    public GameObject resultLbPrefab;
    /// <summary>
    /// Set when OnEnable rejects the structure, before any labels exist; OnDestroy then shows an
    /// alert instead of touching the label arrays.
    /// </summary>
    private bool isNullMember = false;

    /// <summary>
    /// Joint order used by the solver; OnEnable and btn1Clicked list it in the input field through
    /// vertices[seqJo - 1].
    /// </summary>
    private int[] seqJos;
    /// <summary>
    /// 1-based step counter; each joint in seqJos takes two steps, so step s works on joint
    /// seqJos[(s - 1) / 2], e.g. steps 3 and 4 both use entry 1.
    /// </summary>
    private int currentStep = 1;
    private MDM MDmethod;
    /// <summary>
    /// resultLabels and resultLbs share indexing: entry 2k is the start-end label of member k and
    /// entry 2k + 1 is its end-start label.
    /// </summary>
    private GameObject[] resultLabels;
    private Text[] resultLbs;
    /// <summary>
    /// Coefficient labels for the current step only; kept as an empty array rather than null so the
    /// loops in destroyShowLbs, setShowLabelActive and offsetForIOS always run safely.
    /// </summary>
    private GameObject[] showLabels;
    /// <summary>
    /// Previous touch position, used to turn each drag frame into a screen delta.
    /// </summary>
    private Vector2 lastInput;
    private int numMemberBy2;

    private InputField input;
    private Button btn1;
    private Button btn2;
    private Button btn3;
    private Toggle toggle;

    // Use this for initialization
    private void OnEnable()
    {
        // Clears drawn member forces and rebuilds the transition info from the current vertices
        // and members, so the stability check below runs on the current drawing.
        gameManager.destroyMemberForces();
        gameManager.infos = new Transition.TransitionInfo(gameManager.drawVertices, gameManager.drawMembers);
        int moveableFreedom;
        int[] vertexSeq;
        AlgorithmUsingPostMethod.Matrix _extraEquation;
        AlgorithmUsingPostMethod.PostMethod.GeometricMode geometricMode = gameManager.infos.postMethod.geometricVariabilityAnalysis(out moveableFreedom, out _extraEquation, out vertexSeq);
        // Closes the container and returns before any controls or labels are set up, which is why
        // OnDestroy checks isNullMember first.
        if (geometricMode != AlgorithmUsingPostMethod.PostMethod.GeometricMode.Stable || gameManager.drawMembers.numMember < 2)
        {
            isNullMember = true;
            GetComponent<ContainerCtrl>().closeThisContainer();
            return;
        }
        SideBtnsCtrl.sideCtrl.activateSideBtnResultState();

        input = transform.Find("Content/Input").GetComponent<InputField>();
        btn1 = transform.Find("Content/Btn1").GetComponent<Button>();
        btn2 = transform.Find("Content/Btn2").GetComponent<Button>();
        btn3 = transform.Find("Content/Btn3").GetComponent<Button>();
        toggle = transform.Find("Content/Toggle").GetComponent<Toggle>();

        gameManager.screenMemberLink();//用这些信息初始化MDM

        MDM_Element[] elements = new MDM_Element[gameManager.drawMembers.numMember];
        for (int i = 0; i < gameManager.drawMembers.numMember; i++)
        {
            elements[i] = gameManager.infos.getMDMElement(i);
        }

        numMemberBy2 = gameManager.drawMembers.numMember * 2;
        resultLabels = new GameObject[numMemberBy2];
        resultLbs = new Text[numMemberBy2];
        // Two labels per member, placed at one third and two thirds of the way along it; each
        // screen point is mapped to a world point on the canvas plane so the label sits over the
        // member.
        for (int i = 0; i < numMemberBy2; i += 2)
        {
            resultLabels[i] = addResultLb();
            resultLabels[i + 1] = addResultLb();
            resultLbs[i] = resultLabels[i].GetComponent<Text>();
            resultLbs[i + 1] = resultLabels[i + 1].GetComponent<Text>();
            DrawMember drawMember = gameManager.drawMembers.members[i / 2];
            Vector2 p = drawMember.getScalePosPoint(0.333f);
            Vector3 pp = Vector3.zero;
            RectTransformUtility.ScreenPointToWorldPointInRectangle(gameManager.canvasTransform, p, gameManager.UICamera, out pp);
            resultLabels[i].transform.position = pp;
            p = drawMember.getScalePosPoint(0.666f);
            RectTransformUtility.ScreenPointToWorldPointInRectangle(gameManager.canvasTransform, p, gameManager.UICamera, out pp);
            resultLabels[i + 1].transform.position = pp;
            // The first line is a bold heading of vertex names in start-end order for the
            // near-start label and end-start order for the other; later lines are appended per
            // step.
            resultLbs[i].text = "<b>" + drawMember.startVertex.ToString() + drawMember.endVertex.ToString() + "</b>\n";
            resultLbs[i + 1].text = "<b>" + drawMember.endVertex.ToString() + drawMember.startVertex.ToString() + "</b>\n";
        }

        // Joints are built after the elements because getMDMJoint takes the element array.
        MDM_Joint[] joints = new MDM_Joint[gameManager.drawVertices.numVertex];
        for (int i = 0; i < gameManager.drawVertices.numVertex; i++)
        {
            joints[i] = gameManager.infos.getMDMJoint(i, elements);
        }
        seqJos = gameManager.infos.getSeqJos();

        MDmethod = new MDM(joints, elements, seqJos, gameManager.infos.eleLoads, gameManager.infos.joLoads);

        // Column 0 of sumMoments holds the start-end moment and column 1 the end-start moment of
        // member i / 2.
        for (int i = 0; i < numMemberBy2; i += 2)//添加总的数字，Copy到labels中
        {
            resultLbs[i].text += MathTools.round(MDmethod.sumMoments[i / 2, 0]) + "\n";
            resultLbs[i + 1].text += MathTools.round(MDmethod.sumMoments[i / 2, 1]) + "\n";
        }

        // Stays empty until the first step, so destroyShowLbs and the pan code have nothing to act
        // on.
        showLabels = new GameObject[0];

        // Appends the vertex names in solver order onto the field's existing text, so the user
        // sees and can edit the default sequence.
        foreach (int seqJo in seqJos)
        {
            input.text += gameManager.drawVertices.vertices[seqJo - 1].ToString();
        }

        toggle.onValueChanged.AddListener(toggleChanged);
        btn1.onClick.AddListener(btn1Clicked);
        btn2.onClick.AddListener(btn2Clicked);
        btn3.onClick.AddListener(btn3Clicked);
    }

    // Update is called once per frame
    private void Update()
    {
        offsetForIOS();
    }

    private void OnDestroy()
    {
        if (isNullMember)
        {
            smallWindowCtrl.setLabel(SmallWindowState.Alert, "无法解答此结构");
            return;
        }
        foreach (GameObject obj in resultLabels)
        {
            Destroy(obj);
        }
        destroyShowLbs();
    }

    /// <summary>
    /// While the pointer is over UI it only records the touch position, so a drag that moves off
    /// the UI does not jump. On a Moved touch the screen delta, scaled by translateSensitivity, is
    /// added to each label's screen position and mapped back to the canvas; e.g. a 10 px move with
    /// sensitivity 1.5 shifts every label 15 px.
    /// </summary>
    private void offsetForIOS()
    {
        if (gameManager.IsHoverUI)
        {
            if (Input.touchCount == 1)
            {
                lastInput = Input.GetTouch(0).position;
            }
            return;
        }
        if (Input.touchCount == 1)
        {
            Touch touch = Input.GetTouch(0);
            if (touch.phase == TouchPhase.Began)
            {
                lastInput = touch.position;
            }
            else if (touch.phase == TouchPhase.Moved)
            {
                Vector2 currentInput = touch.position;
                Vector2 deltaPos = (currentInput - lastInput) * SettingParas.translateSensitivity;

                foreach (GameObject obj in resultLabels)
                {
                    Vector2 pos = RectTransformUtility.WorldToScreenPoint(gameManager.UICamera, obj.transform.position) + deltaPos;
                    Vector3 pp = Vector3.zero;
                    RectTransformUtility.ScreenPointToWorldPointInRectangle(gameManager.canvasTransform, pos, gameManager.UICamera, out pp);
                    obj.transform.position = pp;
                }
                foreach (GameObject obj in showLabels)
                {
                    Vector2 pos = RectTransformUtility.WorldToScreenPoint(gameManager.UICamera, obj.transform.position) + deltaPos;
                    Vector3 pp = Vector3.zero;
                    RectTransformUtility.ScreenPointToWorldPointInRectangle(gameManager.canvasTransform, pos, gameManager.UICamera, out pp);
                    obj.transform.position = pp;
                }
                lastInput = currentInput;
            }
        }
    }

    private void nextStep()
    {
        // The results are read with the same index as drawVertex.members, so results[i] is taken
        // to belong to the vertex's i-th member.
        MDM_Result[] results = MDmethod.MDMsolve(currentStep);

        destroyShowLbs();
        List<int> refreshedLabels = new List<int>();

        // Steps 1 and 2 use seqJos[0], steps 3 and 4 use seqJos[1], and so on.
        DrawVertex drawVertex = gameManager.drawVertices.vertices[MDmethod.seqJos[(currentStep - 1) / 2]];
        if ((currentStep & 1) == 1)//奇数步，标注杆端抗扭线刚度系数
        {
            showLabels = new GameObject[drawVertex.numMember];
            // Each member's share is its rotateStiff over the vertex total; e.g. stiffnesses 2 and
            // 6 give 0.25 and 0.75.
            double sumRotateStiff = 0;
            for (int i = 0; i < drawVertex.numMember; i++)
            {
                int index = gameManager.drawMembers.getMemberIndex(drawVertex.members[i]);
                sumRotateStiff += MDmethod.elements[index].rotateStiff;
            }
            for (int i = 0; i < drawVertex.numMember; i++)
            {
                showLabels[i] = gameManager.addLabel(6);
                DrawMember drawMember = drawVertex.members[i];
                int index = gameManager.drawMembers.getMemberIndex(drawMember);
                showLabels[i].GetComponent<Text>().text = MathTools.round(MDmethod.elements[index].rotateStiff / sumRotateStiff);

                Vector2 pos = Vector2.zero;
                // The step value goes to the label for this vertex's end of the member: index * 2
                // when the vertex is the start, index * 2 + 1 otherwise; the coefficient label
                // sits near that end, offset 5 px.
                if (drawVertex == drawMember.startVertex)
                {
                    resultLbs[index * 2].text += MathTools.round(results[i].value) + "\n";
                    refreshedLabels.Add(index * 2);
                    pos = drawMember.getScalePosPoint(0.1f) + new Vector2(5, 5);
                }
                else
                {
                    resultLbs[index * 2 + 1].text += MathTools.round(results[i].value) + "\n";
                    refreshedLabels.Add(index * 2 + 1);
                    pos = drawMember.getScalePosPoint(0.8f) + new Vector2(5, 5);
                }

                Vector3 pp = Vector3.zero;
                RectTransformUtility.ScreenPointToWorldPointInRectangle(gameManager.canvasTransform, pos, gameManager.UICamera, out pp);
                showLabels[i].transform.position = pp;
            }
        }
        else//偶数步，标注传递系数
        {
            // Two labels per member: an arrow at the midpoint turned along the member, and the
            // transfer coefficient 10 px left and 20 px up from it.
            showLabels = new GameObject[drawVertex.numMember * 2];
            for (int i = 0; i < drawVertex.numMember * 2; i += 2)
            {
                showLabels[i] = gameManager.addLabel(6);
                showLabels[i + 1] = gameManager.addLabel(6);
                DrawMember drawMember = drawVertex.members[i / 2];
                int index = gameManager.drawMembers.getMemberIndex(drawMember);
                Vector2 pos = drawMember.screenMidPoint + new Vector2(5, 5);
                Vector3 pp = Vector3.zero;

                RectTransformUtility.ScreenPointToWorldPointInRectangle(gameManager.canvasTransform, pos, gameManager.UICamera, out pp);
                showLabels[i].GetComponent<Text>().text = "→";
                showLabels[i].transform.position = pp;

                showLabels[i + 1].GetComponent<Text>().text = MathTools.round(MDmethod.elements[index].trsfCoef);
                pp = Vector3.zero;
                RectTransformUtility.ScreenPointToWorldPointInRectangle(gameManager.canvasTransform, pos + new Vector2(-10, 20), gameManager.UICamera, out pp);
                showLabels[i + 1].transform.position = pp;

                // The arrow uses the member angle converted from radians to degrees, plus 180 when
                // this vertex is the end, so it points away from the joint; the carried value goes
                // to the label at the far end.
                if (drawVertex == drawMember.startVertex)
                {
                    showLabels[i].transform.rotation = Quaternion.Euler(new Vector3(0, 0, drawMember.angle * 180 / Mathf.PI));
                    resultLbs[index * 2 + 1].text += MathTools.round(results[i / 2].value) + "\n";
                    refreshedLabels.Add(index * 2 + 1);
                }
                else
                {
                    showLabels[i].transform.rotation = Quaternion.Euler(new Vector3(0, 0, drawMember.angle * 180 / Mathf.PI + 180));
                    resultLbs[index * 2].text += MathTools.round(results[i / 2].value) + "\n";
                    refreshedLabels.Add(index * 2);
                }
            }
        }

        // New coefficient labels follow the toggle's current visibility.
        setShowLabelActive(toggle.isOn);

        // Padding keeps the lines of every label in step, so row n in any label always belongs to
        // step n.
        for (int i = 0; i < numMemberBy2; i++)//没有显示的，在其后面补个'\n'
        {
            if (!refreshedLabels.Contains(i)) resultLbs[i].text += "\n";
        }
        currentStep++;
        // After the last carry-over the counter wraps; with 3 joints, step 7 becomes 7 % 6 = 1.
        if (currentStep > seqJos.Length * 2)//一轮后，重置
        {
            currentStep = currentStep % (seqJos.Length * 2);
        }
    }

    private void destroyShowLbs()
    {
        foreach (GameObject obj in showLabels)
        {
            Destroy(obj);
        }
        showLabels = new GameObject[0];
    }

    private void setShowLabelActive(bool isActive)
    {
        foreach (GameObject obj in showLabels)
        {
            obj.SetActive(isActive);
        }
    }

    /// <summary>
    /// Labels are parented under the shared labelParent without keeping world position, so callers
    /// place them afterwards.
    /// </summary>
    private GameObject addResultLb()
    {
        GameObject newLabel = Instantiate(resultLbPrefab);
        newLabel.transform.SetParent(gameManager.labelParent, false);
        return newLabel;
    }

    private void toggleChanged(bool value)
    {
        setShowLabelActive(value);
    }

    /// <summary>
    /// Reads the typed joint order, keeping only characters ConvertChar maps to a number other than
    /// -1, then resets the labels and rebuilds elements, joints and the solver from scratch so no
    /// state from the previous run remains.
    /// </summary>
    private void btn1Clicked()
    {
        List<int> input_jointSeq = new List<int>();
        string content = input.text;
        for (int i = 0; i < content.Length; i++)
        {
            char c = content[i];
            int num = MathTools.ConvertChar(c);
            if (num != -1)
            {
                input_jointSeq.Add(num);
            }
        }
        for (int i = 0; i < numMemberBy2; i += 2)
        {
            DrawMember drawMember = gameManager.drawMembers.members[i / 2];
            resultLbs[i].text = "<b>" + drawMember.startVertex.ToString() + drawMember.endVertex.ToString() + "</b>\n";
            resultLbs[i + 1].text = "<b>" + drawMember.endVertex.ToString() + drawMember.startVertex.ToString() + "</b>\n";
        }

        MDM_Element[] elements = new MDM_Element[gameManager.drawMembers.numMember];

        for (int i = 0; i < gameManager.drawMembers.numMember; i++)
        {
            elements[i] = gameManager.infos.getMDMElement(i);
        }

        MDM_Joint[] joints = new MDM_Joint[gameManager.drawVertices.numVertex];
        for (int i = 0; i < gameManager.drawVertices.numVertex; i++)
        {
            joints[i] = gameManager.infos.getMDMJoint(i, elements);
        }
        // The previous sequence and the typed list are both passed in, and the result replaces
        // seqJos.
        seqJos = gameManager.infos.getSeqJos(seqJos, input_jointSeq);

        MDmethod = new MDM(joints, elements, seqJos, gameManager.infos.eleLoads, gameManager.infos.joLoads);

        for (int i = 0; i < numMemberBy2; i += 2)//添加总的数字，Copy到labels中
        {
            resultLbs[i].text += MathTools.round(MDmethod.sumMoments[i / 2, 0]) + "\n";
            resultLbs[i + 1].text += MathTools.round(MDmethod.sumMoments[i / 2, 1]) + "\n";
        }

        destroyShowLbs();
        showLabels = new GameObject[0];
        // Cleared first because the loop below appends, leaving the field showing the sequence the
        // solver will actually use.
        input.text = string.Empty;
        foreach (int seqJo in seqJos)
        {
            input.text += gameManager.drawVertices.vertices[seqJo - 1].ToString();
        }
        // Restarts stepping and shows the step button again, which btn3Clicked hides.
        currentStep = 1;
        btn2.gameObject.SetActive(true);
    }

    private void btn2Clicked()
    {
        nextStep();
    }

    /// <summary>
    /// Hides the step button and rewrites each label as its heading plus the bold final moment,
    /// dropping the per-step lines; stepping is only possible again after btn1Clicked.
    /// </summary>
    private void btn3Clicked()
    {
        btn2.gameObject.SetActive(false);
        destroyShowLbs();
        for (int i = 0; i < numMemberBy2; i += 2)
        {
            DrawMember drawMember = gameManager.drawMembers.members[i / 2];
            resultLbs[i].text = "<b>" + drawMember.startVertex.ToString() + drawMember.endVertex.ToString() + "</b>\n<b>" + MathTools.round(MDmethod.sumMoments[i / 2, 0]) + "</b>";
            resultLbs[i + 1].text = "<b>" + drawMember.endVertex.ToString() + drawMember.startVertex.ToString() + "</b>\n<b>" + MathTools.round(MDmethod.sumMoments[i / 2, 1]) + "</b>";
        }
    }
}
