/*
 * Shows, for the first processed member, its axial force, shear and moment (tab 1) and three local
 * and three global displacement components (tab 2) at a normalized position along the member. Each
 * tab pairs a scrollbar with an input field clamped to 0..1, and both tabs start by showing
 * position 0.5. All values come from the PostMethod held by gameManager.infos, addressed by the
 * member's 1-based element number. One shared inputChange flag stops a typed value from being
 * overwritten when it moves a bar; a 0.1 s Invoke clears it.
 */
using UnityEngine;
using UnityEngine.UI;
using Database;
using InterfaceClass;
using AlgorithmUsingPostMethod;

public class InternalForceContainerCtrl : MonoBehaviour {

    DrawMember currentMember;
    bool inputChange;
    int elemNo;//在单元集合数组（后处理数据）中的位置
    PostMethod postMethod;

    Text title;

    Text[] tab1Lbs;
    Scrollbar tab1Bar;
    InputField tab1Input;

    Text[] tab2Lbs;
    Scrollbar tab2Bar;
    InputField tab2Input;

    GameManager gameManager { get { return GameManager.gameManager; } }

	void OnEnable () {
        postMethod = gameManager.infos.postMethod;
        // Always the first processed member; every PostMethod call below uses its element number.
        currentMember = gameManager.processedMembers[0];
        elemNo = gameManager.infos.getElementIndex(currentMember) + 1;

        title = this.transform.Find("Title").GetComponent<Text>();
        title.text = "杆" + currentMember.ToString();

        tab1Lbs = new Text[4];
        for(int i = 1; i <= 4; i++)
        {
            tab1Lbs[i - 1] = transform.Find("Content1/Label" + i).GetComponent<Text>();
        }
        tab1Lbs[0].text = "距离左端" + currentMember.startVertex.ToString();
        tab1Bar = transform.Find("Content1/Scrollbar").GetComponent<Scrollbar>();
        tab1Input = transform.Find("Content1/Input").GetComponent<InputField>();
        tab1Bar.onValueChanged.AddListener(this.tab1BarChanged);
        tab1Input.onValueChanged.AddListener(this.tab1InputChanged);

        tab2Lbs = new Text[7];
        for (int i = 1; i <= 7; i++)
        {
            tab2Lbs[i - 1] = transform.Find("Content2/Label" + i).GetComponent<Text>();
        }
        tab2Lbs[0].text = "距离左端" + currentMember.startVertex.ToString();
        tab2Bar = transform.Find("Content2/Scrollbar").GetComponent<Scrollbar>();
        tab2Input = transform.Find("Content2/Input").GetComponent<InputField>();
        tab2Bar.onValueChanged.AddListener(this.tab2BarChanged);
        tab2Input.onValueChanged.AddListener(this.tab2InputChanged);

        // Fills both tabs at mid-member before the user moves anything; the bars themselves are
        // not set to 0.5.
        this.showInternalForces(0.5);
        this.showDisps(0.5);
    }

    /// <summary>
    /// A bar move writes the rounded value into the field, re-entering tab1InputChanged, then shows
    /// forces at the unrounded value.
    /// </summary>
    private void tab1BarChanged(float value)
    {
        if (!inputChange)
        {
            tab1Input.text = MathTools.round(value);
            showInternalForces(value);
        }
        else
        {
            // The move came from typed text, so only the flag reset is scheduled.
            Invoke("setInputChangeFalse", 0.1f);
        }
    }

    private void tab1InputChanged(string valueStr)
    {
        float value = 0;
        if (float.TryParse(valueStr, out value))
        {
            if (value < 0)
            {
                value = 0;
            }
            else if (value > 1)
            {
                value = 1;
            }
            // The bar raises no event when its value stays the same; the flag is set only when
            // an event will come and schedule its reset.
            this.inputChange = this.tab1Bar.value != value;
            this.tab1Bar.value = value;
            this.showInternalForces(value);
        }
    }

    private void tab2BarChanged(float value)
    {
        if (!inputChange)
        {
            tab2Input.text = MathTools.round(value);
            showDisps(value);
        }
        else
        {
            Invoke("setInputChangeFalse", 0.1f);
        }
    }

    private void tab2InputChanged(string valueStr)
    {
        float value = 0;
        if (float.TryParse(valueStr, out value))
        {
            if (value < 0)
            {
                value = 0;
            }
            else if (value > 1)
            {
                value = 1;
            }
            // Same flag rule as tab 1; both tabs share one flag.
            this.inputChange = this.tab2Bar.value != value;
            this.tab2Bar.value = value;
            this.showDisps(value);
        }
    }

    private void setInputChangeFalse()
    {
        inputChange = false;
    }

    /// <summary>
    /// Labels 1 to 3 get axial force, shear and moment; label 0 keeps the caption set in OnEnable.
    /// </summary>
    private void showInternalForces(double value)
    {
        float force = (float)postMethod.getInternalAxialForceWithEle(elemNo, value);
        tab1Lbs[1].text = MathTools.round(force);
        force = (float)postMethod.getInternalShearWithEle(elemNo, value);
        tab1Lbs[2].text = MathTools.round(force);
        force = (float)postMethod.getInternalMomentWithEle(elemNo, value);
        tab1Lbs[3].text = MathTools.round(force);
    }

    private void showDisps(double value)
    {
        // Components 1 to 3 fill labels 1 to 3 in local axes and labels 4 to 6 in global axes,
        // each integrated over SettingParas.calculateSteps steps.
        float disp = (float)postMethod.getLocalDisplacementByIntergral(1, elemNo, value, SettingParas.calculateSteps);
        tab2Lbs[1].text = MathTools.round(disp);
        disp = (float)postMethod.getLocalDisplacementByIntergral(2, elemNo, value, SettingParas.calculateSteps);
        tab2Lbs[2].text = MathTools.round(disp);
        disp = (float)postMethod.getLocalDisplacementByIntergral(3, elemNo, value, SettingParas.calculateSteps);
        tab2Lbs[3].text = MathTools.round(disp);
        disp = (float)postMethod.getGlobalDisplacementByIntergral(1, elemNo, value, SettingParas.calculateSteps);
        tab2Lbs[4].text = MathTools.round(disp);
        disp = (float)postMethod.getGlobalDisplacementByIntergral(2, elemNo, value, SettingParas.calculateSteps);
        tab2Lbs[5].text = MathTools.round(disp);
        disp = (float)postMethod.getGlobalDisplacementByIntergral(3, elemNo, value, SettingParas.calculateSteps);
        tab2Lbs[6].text = MathTools.round(disp);
    }
}
