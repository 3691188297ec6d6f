/*
 * Drives a three-tab settings panel. On each enable it finds the tab controls by fixed child paths
 * under this object, copies the current values from the static SettingParas (and MathTools.n) into
 * them, and then attaches handlers. The handlers write user changes straight back into
 * SettingParas, so the panel keeps no settings of its own and the static values are the only
 * shared state. The stepper buttons ask SettingParas' change methods to accept a new value. On
 * success most of them redraw the scene through GameManager and refresh their label; on failure
 * they send an alert to the small window.
 */
using UnityEngine;
using UnityEngine.UI;
using SettingParas = InterfaceClass.SettingParas;

/// <summary>
/// Expects children Content1, Content2 and Content3 with the exact sub-paths used in OnEnable.
/// transform.Find returns null for a missing path, and the GetComponent call chained onto it then
/// throws.
/// </summary>
public class SettingsContainerCtrl : MonoBehaviour
{
    /// <summary>
    /// Indexes 0 and 1 form an exclusive pair for the initial link mode: 0 on means not rigid, 1 on
    /// means rigid. Indexes 2 to 4 switch axial, bending and mass on.
    /// </summary>
    Toggle[] tab1Toggles;
    /// <summary>
    /// Text fields for the default EA, EI and member mass, in that order.
    /// </summary>
    InputField[] tab1Inputs;
    /// <summary>
    /// Each image is a child of the input at the same index and is active only while the matching
    /// effect (toggle index + 2) is switched off.
    /// </summary>
    Image[] tab1Images;
    Toggle[] tab2Toggles;
    /// <summary>
    /// Indexes 0 and 1 step the member size down and up; indexes 2 and 3 step the guide line size
    /// down and up.
    /// </summary>
    Button[] tab2Btns;
    /// <summary>
    /// Index 0 shows the member size and index 1 shows the guide line size.
    /// </summary>
    Text[] tab2Lbs;
    /// <summary>
    /// Option indexes 0 to 3 stand for Center, Upper, UpperLeft and UpperRight, matching
    /// getGuideAnchorStr and tab2PoplistChanged.
    /// </summary>
    Dropdown tab2List;
    /// <summary>
    /// Buttons come in down/up pairs: even indexes lower and odd indexes raise the value shown in
    /// tab3Lbs at index / 2. For example, buttons 4 and 5 drive label 2, the touch precision.
    /// </summary>
    Button[] tab3Btns;
    Text[] tab3Lbs;

    /// <summary>
    /// Both properties read the static singleton on every access instead of caching a reference.
    /// </summary>
    GameManager gameManager { get { return GameManager.gameManager; } }
    SmallWindowCtrl smallWindowCtrl { get { return SmallWindowCtrl.smallWindowCtrl; } }


    /// <summary>
    /// All lookups, initial values and listener hookups are redone every time the object is
    /// enabled.
    /// </summary>
    void OnEnable()
    {
        tab1Toggles = new Toggle[5];
        for (int i = 1; i <= 5; i++)
            tab1Toggles[i - 1] = transform.Find("Content1/Toggle" + i).GetComponent<Toggle>();

        tab1Inputs = new InputField[3];
        for (int i = 1; i <= 3; i++)
            tab1Inputs[i - 1] = transform.Find("Content1/Input" + i).GetComponent<InputField>();

        tab1Images = new Image[3];
        for (int i = 1; i <= 3; i++)
            tab1Images[i - 1] = transform.Find("Content1/Input" + i + "/Image").GetComponent<Image>();

        // The rigid flag is shown through the exclusive pair, so exactly one of the two toggles is
        // on.
        if (SettingParas.isInitialLinkRigid)
        {
            tab1Toggles[0].isOn = false;
            tab1Toggles[1].isOn = true;
        }
        else
        {
            tab1Toggles[0].isOn = true;
            tab1Toggles[1].isOn = false;
        }
        // Each considered effect hides the image over its input; an ignored effect shows it.
        if (SettingParas.isConsiderAxial)
        {
            tab1Toggles[2].isOn = true;
            tab1Images[0].gameObject.SetActive(false);
        }
        else
        {
            tab1Toggles[2].isOn = false;
            tab1Images[0].gameObject.SetActive(true);
        }
        if (SettingParas.isConsiderBend)
        {
            tab1Toggles[3].isOn = true;
            tab1Images[1].gameObject.SetActive(false);
        }
        else
        {
            tab1Toggles[3].isOn = false;
            tab1Images[1].gameObject.SetActive(true);
        }
        if (SettingParas.isConsiderm)
        {
            tab1Toggles[4].isOn = true;
            tab1Images[2].gameObject.SetActive(false);
        }
        else
        {
            tab1Toggles[4].isOn = false;
            tab1Images[2].gameObject.SetActive(true);
        }
        // Concatenating with an empty string produces the number's default string form.
        tab1Inputs[0].text = SettingParas.defaultEA + "";
        tab1Inputs[1].text = SettingParas.defaultEI + "";
        tab1Inputs[2].text = SettingParas.defaultMemberm + "";
        // The initial values above are written before these listeners are attached, so loading
        // them does not call the handlers added here.
        tab1Toggles[0].onValueChanged.AddListener(tab1Toggles1Changed);
        tab1Toggles[1].onValueChanged.AddListener(tab1Toggles2Changed);
        tab1Inputs[0].onValueChanged.AddListener(tab1Inputs1Changed);
        tab1Toggles[2].onValueChanged.AddListener(tab1Toggles3Changed);
        tab1Inputs[1].onValueChanged.AddListener(tab1Inputs2Changed);
        tab1Toggles[3].onValueChanged.AddListener(tab1Toggles4Changed);
        tab1Inputs[2].onValueChanged.AddListener(tab1Inputs3Changed);
        tab1Toggles[4].onValueChanged.AddListener(tab1Toggles5Changed);

        tab2Toggles = new Toggle[3];
        for (int i = 1; i <= 3; i++)
            tab2Toggles[i - 1] = transform.Find("Content2/Toggle" + i).GetComponent<Toggle>();

        tab2Btns = new Button[4];
        for (int i = 1; i <= 4; i++)
            tab2Btns[i - 1] = transform.Find("Content2/Button" + i).GetComponent<Button>();

        tab2Lbs = new Text[2];
        for (int i = 1; i <= 2; i++)
            tab2Lbs[i - 1] = transform.Find("Content2/Label" + i).GetComponent<Text>();
        // The dropdown is loaded from the stored anchor below through getGuideAnchorStr.
        tab2List = transform.Find("Content2/Poplist").GetComponent<Dropdown>();
        tab2Toggles[0].isOn = SettingParas.isShowVertexNo;
        tab2Toggles[1].isOn = SettingParas.isFilling;
        tab2Toggles[2].isOn = SettingParas.isForceValueParallel;
        tab2Lbs[0].text = "" + SettingParas.memberSize;
        tab2Lbs[1].text = "" + SettingParas.guideLineSize;
        tab2List.value = getGuideAnchorStr(SettingParas.guideAnchorPivot);


        tab2Toggles[0].onValueChanged.AddListener(tab2Toggles1Changed);
        tab2Toggles[1].onValueChanged.AddListener(tab2Toggles2Changed);
        tab2Toggles[2].onValueChanged.AddListener(tab2Toggles3Changed);
        tab2Btns[0].onClick.AddListener(tab2Btns1Clicked);
        tab2Btns[1].onClick.AddListener(tab2Btns2Clicked);
        tab2Btns[2].onClick.AddListener(tab2Btns3Clicked);
        tab2Btns[3].onClick.AddListener(tab2Btns4Clicked);
        tab2List.onValueChanged.AddListener(tab2PoplistChanged);

        // Content3 has five rows, each holding a down button, an up button and a value label.
        tab3Btns = new Button[10];
        tab3Lbs = new Text[5];
        tab3Btns[0] = transform.Find("Content3/1/Button1").GetComponent<Button>();
        tab3Btns[1] = transform.Find("Content3/1/Button2").GetComponent<Button>();
        tab3Lbs[0] = transform.Find("Content3/1/Label1").GetComponent<Text>();
        tab3Btns[2] = transform.Find("Content3/2/Button1").GetComponent<Button>();
        tab3Btns[3] = transform.Find("Content3/2/Button2").GetComponent<Button>();
        tab3Lbs[1] = transform.Find("Content3/2/Label1").GetComponent<Text>();
        tab3Btns[4] = transform.Find("Content3/3/Button1").GetComponent<Button>();
        tab3Btns[5] = transform.Find("Content3/3/Button2").GetComponent<Button>();
        tab3Lbs[2] = transform.Find("Content3/3/Label1").GetComponent<Text>();
        tab3Btns[6] = transform.Find("Content3/4/Button1").GetComponent<Button>();
        tab3Btns[7] = transform.Find("Content3/4/Button2").GetComponent<Button>();
        tab3Lbs[3] = transform.Find("Content3/4/Label1").GetComponent<Text>();
        tab3Btns[8] = transform.Find("Content3/5/Button1").GetComponent<Button>();
        tab3Btns[9] = transform.Find("Content3/5/Button2").GetComponent<Button>();
        tab3Lbs[4] = transform.Find("Content3/5/Label1").GetComponent<Text>();
        tab3Lbs[0].text = "" + SettingParas.calculatePrecision;
        tab3Lbs[1].text = "" + SettingParas.drawPrecision;
        tab3Lbs[2].text = "" + SettingParas.touchPrecision;
        tab3Lbs[3].text = "" + SettingParas.sensitivity;
        // This setting is read from MathTools.n, not from SettingParas, but is changed through
        // SettingParas.changen.
        tab3Lbs[4].text = "" + MathTools.n;
        tab3Btns[0].onClick.AddListener(tab3Btns1Clicked);
        tab3Btns[1].onClick.AddListener(tab3Btns2Clicked);
        tab3Btns[2].onClick.AddListener(tab3Btns3Clicked);
        tab3Btns[3].onClick.AddListener(tab3Btns4Clicked);
        tab3Btns[4].onClick.AddListener(tab3Btns5Clicked);
        tab3Btns[5].onClick.AddListener(tab3Btns6Clicked);
        tab3Btns[6].onClick.AddListener(tab3Btns7Clicked);
        tab3Btns[7].onClick.AddListener(tab3Btns8Clicked);
        tab3Btns[8].onClick.AddListener(tab3Btns9Clicked);
        tab3Btns[9].onClick.AddListener(tab3Btns10Clicked);
    }



    /// <summary>
    /// Returns the dropdown index for an anchor pivot, not a string. Any value outside the four
    /// listed falls back to 0, the Center option.
    /// </summary>
    static private int getGuideAnchorStr(InterfaceClass.GuideAnchorPivot a)
    {
        switch (a)
        {
            case InterfaceClass.GuideAnchorPivot.Center:
                return 0;
            case InterfaceClass.GuideAnchorPivot.Upper:
                return 1;
            case InterfaceClass.GuideAnchorPivot.UpperLeft:
                return 2;
            case InterfaceClass.GuideAnchorPivot.UpperRight:
                return 3;
            default:
                return 0;
        }
    }

    /// <summary>
    /// Writing the partner toggle fires its handler, which writes back the value this toggle
    /// already has. The pair therefore settles in opposite states with one consistent rigid flag,
    /// and toggle 0 on means not rigid.
    /// </summary>
    private void tab1Toggles1Changed(bool value)
    {
        if (value)
        {
            tab1Toggles[1].isOn = false;
            SettingParas.isInitialLinkRigid = false;
        }
        else
        {
            tab1Toggles[1].isOn = true;
            SettingParas.isInitialLinkRigid = true;
        }
    }
    /// <summary>
    /// Mirror of tab1Toggles1Changed: toggle 1 on means rigid.
    /// </summary>
    private void tab1Toggles2Changed(bool value)
    {
        if (value)
        {
            tab1Toggles[0].isOn = false;
            SettingParas.isInitialLinkRigid = true;
        }
        else
        {
            tab1Toggles[0].isOn = true;
            SettingParas.isInitialLinkRigid = false;
        }
    }
    /// <summary>
    /// Reads the field text rather than the argument; the two hold the same string. Text that does
    /// not parse, such as "abc", is ignored silently. "0" parses but fails the &gt; 0 check, so an
    /// alert is shown and defaultEA keeps its old value.
    /// </summary>
    private void tab1Inputs1Changed(string valueStr)
    {
        float tempValue;
        if (float.TryParse(tab1Inputs[0].text, out tempValue))
        {
            if (tempValue > 0)
            {
                SettingParas.defaultEA = tempValue;
                // Switching the axial toggle off runs tab1Toggles3Changed, which clears
                // isConsiderAxial and shows the image over this input.
                if (MathTools.isinfinite(tempValue))
                    tab1Toggles[2].isOn = false;
            }
            else
            {
                smallWindowCtrl.setLabel(SmallWindowState.Alert, "修改失败\nEA必须大于0");
            }
        }
    }
    private void tab1Toggles3Changed(bool value)
    {
        // The assignment stores the new flag and the branch then tests that stored value, so the
        // image is hidden exactly when axial force is considered.
        if (SettingParas.isConsiderAxial = value)
            tab1Images[0].gameObject.SetActive(false);
        else
            tab1Images[0].gameObject.SetActive(true);
    }
    /// <summary>
    /// Same parse and &gt; 0 rules as the EA field, applied to the default EI.
    /// </summary>
    private void tab1Inputs2Changed(string valueStr)
    {
        float tempValue;
        if (float.TryParse(tab1Inputs[1].text, out tempValue))
        {
            if (tempValue > 0)
            {
                SettingParas.defaultEI = tempValue;
                // Switching the bending toggle off runs tab1Toggles4Changed, which clears
                // isConsiderBend.
                if (MathTools.isinfinite(tempValue))
                    tab1Toggles[3].isOn = false;
            }
            else
            {
                smallWindowCtrl.setLabel(SmallWindowState.Alert, "修改失败\nEI必须大于0");
            }
        }
    }
    private void tab1Toggles4Changed(bool value)
    {
        // Same assign-then-test pattern as the axial toggle, for bending.
        if (SettingParas.isConsiderBend = value)
            tab1Images[1].gameObject.SetActive(false);
        else
            tab1Images[1].gameObject.SetActive(true);
    }
    /// <summary>
    /// Same parse and &gt; 0 rules, applied to the default member mass.
    /// </summary>
    private void tab1Inputs3Changed(string valueStr)
    {
        float tempValue;
        if (float.TryParse(tab1Inputs[2].text, out tempValue))
        {
            if (tempValue > 0)
            {
                SettingParas.defaultMemberm = tempValue;
                // A positive mass below this threshold is still stored, but it switches the mass
                // toggle off, which clears isConsiderm through tab1Toggles5Changed.
                if (tempValue < 0.00109)
                    tab1Toggles[4].isOn = false;
            }
            else
            {
                smallWindowCtrl.setLabel(SmallWindowState.Alert, "修改失败\n质量必须大于0");
            }
        }
    }
    private void tab1Toggles5Changed(bool value)
    {
        // Same assign-then-test pattern, for mass.
        if(SettingParas.isConsiderm = value)
            tab1Images[2].gameObject.SetActive(false);
        else
            tab1Images[2].gameObject.SetActive(true);
    }

    /// <summary>
    /// The three display toggles store their flag and redraw every line so the change appears at
    /// once.
    /// </summary>
    void tab2Toggles1Changed(bool value)
    {
        SettingParas.isShowVertexNo = value;
        gameManager.freshAllLines();
    }
    void tab2Toggles2Changed(bool value)
    {
        SettingParas.isFilling = value;
        gameManager.freshAllLines();
    }
    void tab2Toggles3Changed(bool value)
    {
        SettingParas.isForceValueParallel = value;
        gameManager.freshAllLines();
    }
    /// <summary>
    /// changeMemberSize decides whether the value is accepted. The redraw and the label update
    /// happen only when it returns true; otherwise the label keeps the old size and an alert is
    /// shown.
    /// </summary>
    void tab2Btns1Clicked()
    {
        if (SettingParas.changeMemberSize(SettingParas.memberSize - 1))
        {
            gameManager.freshAllLines();
            tab2Lbs[0].text = "" + SettingParas.memberSize;
        }
        else
        {
            smallWindowCtrl.setLabel(SmallWindowState.Alert, "修改失败\n线宽在1-10之间");
        }
    }
    /// <summary>
    /// Up step for the member size; it follows the same accept-then-redraw rule as the down step.
    /// </summary>
    void tab2Btns2Clicked()
    {
        if (SettingParas.changeMemberSize(SettingParas.memberSize + 1))
        {
            gameManager.freshAllLines();
            tab2Lbs[0].text = "" + SettingParas.memberSize;
        }
        else
        {
            smallWindowCtrl.setLabel(SmallWindowState.Alert, "修改失败\n线宽在1-10之间");
        }


    }
    /// <summary>
    /// The guide line size steppers update only the label and do not call freshAllLines.
    /// </summary>
    void tab2Btns3Clicked()
    {
        if (SettingParas.changeGuideLineSize(SettingParas.guideLineSize - 1))
            tab2Lbs[1].text = "" + SettingParas.guideLineSize;
        else
            smallWindowCtrl.setLabel(SmallWindowState.Alert, "修改失败\n线宽在1-10之间");
    }
    void tab2Btns4Clicked()
    {
        if (SettingParas.changeGuideLineSize(SettingParas.guideLineSize + 1))
            tab2Lbs[1].text = "" + SettingParas.guideLineSize;
        else
            smallWindowCtrl.setLabel(SmallWindowState.Alert, "修改失败\n线宽在1-10之间");
    }


    /// <summary>
    /// Reads tab2List.value instead of the argument; both carry the new index. An index outside 0
    /// to 3 leaves the stored anchor unchanged, and no redraw is requested here.
    /// </summary>
    void tab2PoplistChanged(int value)
    {
        switch (tab2List.value)
        {
            case 0:
                SettingParas.guideAnchorPivot = InterfaceClass.GuideAnchorPivot.Center;
                break;
            case 1:
                SettingParas.guideAnchorPivot = InterfaceClass.GuideAnchorPivot.Upper;
                break;
            case 2:
                SettingParas.guideAnchorPivot = InterfaceClass.GuideAnchorPivot.UpperLeft;
                break;
            case 3:
                SettingParas.guideAnchorPivot = InterfaceClass.GuideAnchorPivot.UpperRight;
                break;
            default:
                break;
        }
    }










    /// <summary>
    /// The tab 3 steppers share one pattern. The current value ± 1 goes to the matching change
    /// method, and only an accepted value triggers a redraw and a label refresh.
    /// </summary>
    void tab3Btns1Clicked()
    {
        if (SettingParas.changeCalculatePrecision(SettingParas.calculatePrecision - 1))
        {
            gameManager.freshAllLines();
            tab3Lbs[0].text = "" + SettingParas.calculatePrecision;
        }
        else
        {
            smallWindowCtrl.setLabel(SmallWindowState.Alert, "修改失败\n该值在1-10之间");
        }
    }
    void tab3Btns2Clicked()
    {
        if(SettingParas.changeCalculatePrecision(SettingParas.calculatePrecision + 1))
        {
            gameManager.freshAllLines();
            tab3Lbs[0].text = "" + SettingParas.calculatePrecision;
        }
        else
        {
            smallWindowCtrl.setLabel(SmallWindowState.Alert, "修改失败\n该值在1-10之间");
        }
    }
    /// <summary>
    /// Down step for the draw precision, shown in label 1.
    /// </summary>
    void tab3Btns3Clicked()
    {
        if (SettingParas.changeDrawPrecision(SettingParas.drawPrecision - 1))
        {
            gameManager.freshAllLines();
            tab3Lbs[1].text = "" + SettingParas.drawPrecision;
        }
        else
        {
            smallWindowCtrl.setLabel(SmallWindowState.Alert, "修改失败\n该值在1-10之间");
        }


    }
    void tab3Btns4Clicked()
    {
        if (SettingParas.changeDrawPrecision(SettingParas.drawPrecision + 1))
        {
            gameManager.freshAllLines();
            tab3Lbs[1].text = "" + SettingParas.drawPrecision;
        }
        else
        {
            smallWindowCtrl.setLabel(SmallWindowState.Alert, "修改失败\n该值在1-10之间");
        }
    }
    /// <summary>
    /// The touch precision change also receives the grid's pixel size from GameManager, which the
    /// change method takes as a second argument.
    /// </summary>
    void tab3Btns5Clicked()
    {
        if (SettingParas.changeTouchPrecision(SettingParas.touchPrecision - 1, gameManager.unitGridPixels))
        {
            gameManager.freshAllLines();
            tab3Lbs[2].text = "" + SettingParas.touchPrecision;
        }
        else
        {
            smallWindowCtrl.setLabel(SmallWindowState.Alert, "修改失败\n该值在1-10之间");
        }
    }
    void tab3Btns6Clicked()
    {
        if (SettingParas.changeTouchPrecision(SettingParas.touchPrecision + 1, gameManager.unitGridPixels))
        {
            gameManager.freshAllLines();
            tab3Lbs[2].text = "" + SettingParas.touchPrecision;
        }
        else
        {
            smallWindowCtrl.setLabel(SmallWindowState.Alert, "修改失败\n该值在1-10之间");
        }
    }
    /// <summary>
    /// Down step for the sensitivity, shown in label 3.
    /// </summary>
    void tab3Btns7Clicked()
    {
        if (SettingParas.changeSensitivity(SettingParas.sensitivity - 1))
        {
            gameManager.freshAllLines();
            tab3Lbs[3].text = "" + SettingParas.sensitivity;
        }
        else
        {
            smallWindowCtrl.setLabel(SmallWindowState.Alert, "修改失败\n该值在1-10之间");
        }

    }
    void tab3Btns8Clicked()
    {
        if (SettingParas.changeSensitivity(SettingParas.sensitivity + 1))
        {
            gameManager.freshAllLines();
            tab3Lbs[3].text = "" + SettingParas.sensitivity;
        }
        else
        {
            smallWindowCtrl.setLabel(SmallWindowState.Alert, "修改失败\n该值在1-10之间");
        }
    }
    /// <summary>
    /// Steps MathTools.n through SettingParas.changen. The label is then read back from
    /// MathTools.n, so it shows whatever value changen left there.
    /// </summary>
    void tab3Btns9Clicked()
    {
        if (SettingParas.changen(MathTools.n - 1))
        {
            gameManager.freshAllLines();
            tab3Lbs[4].text = "" + MathTools.n;
        }
        else
        {
            smallWindowCtrl.setLabel(SmallWindowState.Alert, "修改失败\n该值在1-10之间");
        }

    }
    void tab3Btns10Clicked()
    {
        if (SettingParas.changen(MathTools.n + 1))
        {
            gameManager.freshAllLines();
            tab3Lbs[4].text = "" + MathTools.n;
        }
        else
        {
            smallWindowCtrl.setLabel(SmallWindowState.Alert, "修改失败\n该值在1-10之间");
        }
    }















}
