/*
 * Runs the two-tab displacement tool. On enable it closes at once unless the drawn structure is
 * geometrically stable; otherwise it finds the tab controls, sets defaults and creates a marker
 * line and label. On tab 1 it redraws each frame a couple or force arrow at the chosen point on
 * the chosen member. Switching to tab 2 solves the displacement from the member, position and
 * direction fields, prints the formula and terms, and shows the diagrams picked by six toggles.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using Vectrosity;
using Database;
using Transition;
using AlgorithmUsingPostMethod;

/// <summary>
/// 变形解算功能容器类。
/// </summary>
public class DispContainerCtrl : MonoBehaviour
{
	private GameManager gameManager{
		get { return GameManager.gameManager; }
	}
	private SmallWindowCtrl smallWindowCtrl{
		get {return SmallWindowCtrl.smallWindowCtrl;}
	}
	
	/// <summary>
	/// Set when the stability check fails, so OnDestroy shows the alert and skips the line and
	/// label cleanup.
	/// </summary>
	private bool isNullMember;
	//内部使用变量
	private bool inputChange;
	InterfaceClass.ResponseTab responseTab;
	VectorLine line;
	GameObject showLabel;
	//变形解算的参数
	int elemNo;
	/// <summary>
	/// Fraction of the member length from its start vertex, kept in 0..1 by tab1Inputs2Changed or
	/// taken from the scrollbar.
	/// </summary>
	float scalePos;
	/// <summary>
	/// Value from MathTools.transformAngle; freshShowLine feeds it to Cos and Sin, and loadTab2
	/// passes it to the solver.
	/// </summary>
	float forceDirection;
	//PostMethod的实例
	PostMethod unitStructure;
	//第一页控件
	Text[] tab1Lbs;
	InputField[] tab1Inputs;
	Toggle[] tab1Cbx;
	Toggle tab1Toggle;
	Scrollbar tab1Bar;
	//第二页控件
	Toggle[] tab2Toggles;
	Text[] tab2Lbs;
	
	void OnEnable() {
		//销毁先前的内力图，因为效果的执行流程会影响到这一步
		gameManager.destroyMemberForces();
		//求解后置法结构的解算数据
		gameManager.infos = new TransitionInfo(gameManager.drawVertices, gameManager.drawMembers);
		int portion;
		int[] portions;
		Matrix bt;
		// A fresh TransitionInfo is built so the check sees the current drawing; only the returned
		// mode is used here.
		var PostMethodResult = gameManager.infos.postMethod.geometricVariabilityAnalysis(out portion, out bt, out portions);
		// Displacement is computed only for a structure classified as Stable. For any other
		// result, the container closes at once and OnDestroy reports the failure.
		if (PostMethodResult != PostMethod.GeometricMode.Stable) {
			isNullMember = true;
			GetComponent<ContainerCtrl>().closeThisContainer();
			return;
		}
		//获取第一页控件
		tab1Lbs = new Text[3];
		tab1Lbs[0] = transform.Find("Content1/Label1").GetComponent<Text>();
		tab1Lbs[1] = transform.Find("Content1/Label2").GetComponent<Text>();
		tab1Lbs[2] = transform.Find("Content1/Label3").GetComponent<Text>();		
		tab1Inputs = new InputField[3];
		for (int i = 1; i <= 3; i++) {
			tab1Inputs[i-1] = transform.Find("Content1/Input" + i).GetComponent<InputField>();
		}
		tab1Bar = transform.Find("Content1/Scrollbar").GetComponent<Scrollbar>();
		tab1Toggle = transform.Find("Content1/Toggle").GetComponent<Toggle>();
		tab1Cbx = new Toggle[3];
		for (int i = 1; i <= 3; i++) {
			tab1Cbx[i-1] = transform.Find("Content1/Checkbox" + i).GetComponent<Toggle>();
		}
		//获取第二页控件
		tab2Toggles = new Toggle[6];
		for (int i = 1; i <= 6; i++) {
			tab2Toggles[i-1] = transform.Find("Content2/Toggle" + i).GetComponent<Toggle>();
		}
		tab2Lbs = new Text[2];
		tab2Lbs[0] = transform.Find("Content2/Label1").GetComponent<Text>();
		tab2Lbs[1] = transform.Find("Content2/Label2").GetComponent<Text>();
		//给控件赋初值
		tab1Inputs[0].text = string.Empty + gameManager.drawMembers.members[0].no;
		elemNo = gameManager.drawMembers.members[0].no;
		tab1Lbs[0].text = "距离左端" + gameManager.drawMembers.members[0].startVertex.ToString();
		tab1Inputs[1].text = "0.5";
		scalePos = 0.5f;
		tab1Inputs[2].text = "0";
		forceDirection = 0;
		//默认设定显示选定杆件的线，这样设定的目的是为了方面外部的代码强制转换tab页面时，程序不会出错
		line = new VectorLine("DispLine", new System.Collections.Generic.List<Vector2>(), gameManager.texture_genericLine, InterfaceClass.SettingParas.lineWidth);
        line.color = Color.blue;
		showLabel = gameManager.addLabel(3);
		showLabel.GetComponent<Text>().text = "1";
		//绑定action
		tab1Inputs[0].onValueChanged.AddListener(tab1Inputs1Changed);
		tab1Inputs[1].onValueChanged.AddListener(tab1Inputs2Changed);
		tab1Inputs[2].onValueChanged.AddListener(tab1Inputs3Changed);
		tab1Bar.onValueChanged.AddListener(tab1BarChanged);
		tab1Toggle.onValueChanged.AddListener(tab1ToggleChanged);
		tab2Toggles[0].onValueChanged.AddListener(tab2Toggles1Changed);
		tab2Toggles[1].onValueChanged.AddListener(tab2Toggles2Changed);
		tab2Toggles[2].onValueChanged.AddListener(tab2Toggles3Changed);
		tab2Toggles[3].onValueChanged.AddListener(tab2Toggles4Changed);
		tab2Toggles[4].onValueChanged.AddListener(tab2Toggles5Changed);
		tab2Toggles[5].onValueChanged.AddListener(tab2Toggles6Changed);
	}
	
	void Update() {
		//只是不让null矢量引发的几次的错误
		if (line == null) return;
		//不同的tab页，会显示出不同的图像。tab1显示出杆单元逆时针旋转，tab2显示内力图
		if (responseTab == InterfaceClass.ResponseTab.Tab1) { 
			freshShowLine();
		}
		else {
			freshForceLine();
		}
	}
	
	/// <summary>
	/// 刷新tab1的图像，显示出杆单元旋转。
	/// </summary>
	private void freshShowLine() {
		int index = 0;
		//因为本方法是轮询方式，所以每帧均提取相应的内力图更新
		DrawMember member = gameManager.drawMembers.findMember(elemNo);
		//计算出来click点的世界坐标，本函数内所有的涉及坐标单位均为屏幕坐标
		Vector2 click = member.startVertex.screenPos + (member.endVertex.screenPos - member.startVertex.screenPos)*scalePos;
		Vector3 worldPos = Vector3.zero;
		// The label sits 30 pixels left of and above that point, converted to a world position
		// through the UI camera.
		RectTransformUtility.ScreenPointToWorldPointInRectangle(gameManager.canvasTransform, click + new Vector2(-30,30), gameManager.UICamera, out worldPos);
		showLabel.transform.position = worldPos;
	    if (tab1Toggle.isOn) {
			// 54 points: indices 0–49 take the spline and indices 50–53 hold two arrowhead
			// segments.
			line.Resize(54);
			Vector2[] pointPairs = new Vector2[5];
			// Five control points on a half circle with a radius of one third of a grid cell,
			// running from 180° to 0° in 45° steps.
			float unit = gameManager.unitGridPixels/3;
			pointPairs[0] = new Vector2(-unit, 0);
			pointPairs[1] = new Vector2(-0.707f*unit, 0.707f*unit);
			pointPairs[2] = new Vector2(0, unit);
			pointPairs[3] = new Vector2(0.707f*unit, 0.707f*unit);
			pointPairs[4] = new Vector2(unit, 0);
			// The control points are moved to the load point before the spline is made, while the
			// arrowhead is built at the origin and moved afterwards.
			GeoTransform.translatePoints(pointPairs, click);
			line.MakeSpline(pointPairs, 25);
			index += 50;
			line.points2[index++] = new Vector2(-unit, 0);
			line.points2[index++] = new Vector2(-0.6f*unit, 0.45f*unit);
			line.points2[index++] = new Vector2(-unit, 0);
			line.points2[index++] = new Vector2(-1.1f*unit, 0.48f*unit);
			GeoTransform.translateLine(line, 50, index-1, click);
		}
		else {
			// Three segments sharing the origin: a shaft 1.5 grid cells long and two short
			// strokes, built at the origin, then rotated and moved.
			line.Resize(6);
			float unit = 1.5f * gameManager.unitGridPixels;
			line.points2[index++] = Vector2.zero;
			line.points2[index++] = new Vector2(-unit, 0);
			line.points2[index++] = Vector2.zero;
			line.points2[index++] = new Vector2(-0.35f*unit, 0.1f*unit);
			line.points2[index++] = Vector2.zero;
			line.points2[index++] = new Vector2(-0.35f*unit, -0.1f*unit);					
			index--;			
			//此数轴方向向左是0，向上是90
			float dir = forceDirection;
			//改变一下数轴方向，使向上是0，向右是90度
			if (forceDirection < 0) dir += Mathf.PI;
			member = gameManager.drawMembers.findMember(elemNo);
			float rotateX = Mathf.Cos(dir);
			float rotateY = Mathf.Sin(dir);
			GeoTransform.translateAndRotateLine(line, 0, index, click, rotateX, rotateY);
		}		
		line.Draw();
	}
	
	/// <summary>
	/// 刷新tab2的图像，显示出内力图。
	/// </summary>
	private void freshForceLine() {
		//因为本方法是轮询方式，所以每帧均提取相应的内力图更新
		if ( gameManager.memberForces != null ) gameManager.memberForces.Draw(gameManager.unitGridPixels, null);
	}
	
	/// <summary>
	/// 切换使用Tab1的时候，需要对tab2的图像进行清除，提取tab1的图像。
	/// </summary>
	/// <param name="value">Toggle的当前bool值。</param>
	public void setResponseTab1(bool value) {
		// Each tab handler acts only on its on event, so the off event of the tab being left does
		// nothing.
		if (value) {
			DMContainerCtrl.isActive = false;
			showLabel.gameObject.SetActive(true);
			gameManager.destroyMemberForces();
			responseTab = InterfaceClass.ResponseTab.Tab1;
		}
	}
	
	/// <summary>
	/// 切换使用Tab2的时候，需要对tab1的图像进行清除，提取tab2的图像。
	/// </summary>
	/// <param name="value">Toggle的当前bool值。</param>
	public void setResponseTab2(bool value) {
		if (value) {
			DMContainerCtrl.isActive = true;
			//提取tab2的图像，并显示位移结果
			loadTab2();
			responseTab = InterfaceClass.ResponseTab.Tab2;
		}
	}
	
	/// <summary>
	/// 技术原理请参见AlgorithmIsingPostMethod.PostMethod和AlgorithmUsingPostMethod.MatrixUsingPostMethod两个类的实现。
	/// </summary>
	private void loadTab2() {
		showLabel.gameObject.SetActive(false);
		// Empties and draws the marker line once, because Update stops calling freshShowLine after
		// responseTab becomes Tab2.
		line.Resize(0);
		line.Draw();
		//求解后置法结构的解算数据
		gameManager.infos = new TransitionInfo(gameManager.drawVertices, gameManager.drawMembers);
		gameManager.infos.postMethod.matrixDisplacementMethod();
		double result;
		double forceDir = forceDirection;
		// A couple is passed as direction 100, the value InfluenceInfo lists for a couple load, in
		// place of the typed direction.
		if (tab1Toggle.isOn) forceDir = 100;
		//tab2的计算方式只设置一个解算内部转角的地方，其他均为求解杆件内力
		var DisplacementResult = gameManager.infos.postMethod.calculateDisplacementByIntergrals(tab1Cbx[0].isOn, tab1Cbx[1].isOn, tab1Cbx[2].isOn, forceDir, gameManager.drawMembers.getMemberIndex(elemNo) + 1, scalePos,out result, out unitStructure);
		//显示完位移结果后，强制启用tab2的第六个toggle
		tab2Toggles[5].isOn = true;
		//再提取弯矩图
		gameManager.destroyMemberForces();
		gameManager.memberForces = new MemberForces(gameManager.infos.postMethod);
		gameManager.memberForces.momentInitialization();
		ConsoleDisplacementResults(DisplacementResult, result);
	}
	
	/// <summary>
	/// 将tab2的位移计算结果显示在各自的Text：tab2Lbs[0]和tab2Lbs[1]上面。
	/// </summary>
	/// <param name="results">CalculateDisplacement函数算数后的返回结果。</param>
	/// <param name="numElement">该值会被杆件总数覆盖。</param>
	public void ConsoleDisplacementResults(PostMethod.DisplacementResult[] results, double result, int numElement = -1) {
		//tab2Lbs[0]显示出位移算式
		numElement = gameManager.drawMembers.numMember;
		string _formula = "∑";
		// toAdd stays true until the first term is written, so only later terms get a leading
		// plus, as in ∑∫MMp/EI+∫NNp/EA.
		bool toAdd = true;
		if (PostMethod.DisplacementResult.isOtherLoad) {
			if (PostMethod.DisplacementResult.isMoment) {
				_formula += "∫MMp/EI";
				toAdd = false;
			}
			if (PostMethod.DisplacementResult.isAxialForce) {
				if (toAdd) {
					_formula += "∫NNp/EA";
					toAdd = false;
				}
				else {
					_formula += "+∫NNp/EA";
				}
			}
			if (PostMethod.DisplacementResult.isShearForce) {
				if (toAdd) {
					_formula += "∫kVVp/GA";
					toAdd = false;
				}
				else {
					_formula += "+∫kVVp/GA";
				}
			}
		}
		if (PostMethod.DisplacementResult.isTemperatureLoad) {
			if (PostMethod.DisplacementResult.isMoment) {
				if (toAdd) {
					_formula += "∫MαΔt/h";
					toAdd = false;
				}
				else {
					_formula += "+∫MαΔt/h";
				}
			}
			if (PostMethod.DisplacementResult.isAxialForce) {
				if (toAdd) {
					_formula += "∫Nαt";
					toAdd = false;
				}
				else {
					_formula += "+∫Nαt";
				}
			}
		}
		if (PostMethod.DisplacementResult.isSupportDisp) {
			_formula += "-∑Fc";
		}
		tab2Lbs[0].text = _formula;
		//tab2Lbs[1]显示出相乘结果
		_formula = "=";
		// Each value is written as a sign plus MathTools.roundAbs, and values not above zero take
		// the minus branch; only the first member's first value gets no plus sign.
		if (results[0].data.Length > 0) {
			if (results[0].data[0] > 0) _formula += MathTools.roundAbs(results[0].data[0]);
			else _formula = _formula + "-" + MathTools.roundAbs( results[0].data[0] );
			for (int j = 1; j < results[0].data.Length; j++) {
				if (results[0].data[j] > 0) _formula = _formula + "+" + MathTools.roundAbs( results[0].data[j] );
				else _formula = _formula + "-" + MathTools.roundAbs( results[0].data[j] );
			}
		}
		_formula = _formula + "(杆" + gameManager.drawMembers.members[0].no + ")\n";
		// Every later member starts with a sign and ends with its number and a newline, even when
		// its data is empty.
		for (int i = 1; i < numElement; i++) {
			for (int j = 0; j < results[i].data.Length; j++) {
				if (results[i].data[j] > 0) _formula = _formula + "+" + MathTools.roundAbs( results[i].data[j] );
				else _formula = _formula + "-" + MathTools.roundAbs( results[i].data[j] );
			}
			_formula = _formula + "(杆" + gameManager.drawMembers.members[i].no + ")\n";
		}
		if (PostMethod.DisplacementResult.isSupportDisp) {
			for (int j = numElement; j < results.Length; j++) {
				if (results[j].data[0] > 0) _formula = _formula + "+" + MathTools.roundAbs( results[j].data[0] );
				else _formula = _formula + "-" + MathTools.roundAbs( results[j].data[0] );
			}
			_formula = _formula + "(-∑Fc)\n";
		}
		if (result > 0) _formula = _formula + "=" + MathTools.roundAbs( result );
		else _formula = _formula + "=-" + MathTools.roundAbs( result );
		tab2Lbs[1].text = _formula;
	}
	
	void OnDestroy() {
		DMContainerCtrl.isActive = false;
		//只有构架分析出结果才能显示出绘制情况
		if (isNullMember) {
			smallWindowCtrl.setLabel(SmallWindowState.Alert, "无法解答此结构！");
		}
		else {
			// Emptying and drawing once clears the marker from the screen before the line is
			// destroyed.
			line.Resize(0);
			line.Draw();
			VectorLine.Destroy(ref line);
			Object.Destroy(showLabel);
		}
	}
	
	#region 第1页的控制事件
	private void tab1Inputs1Changed(string valueStr) {
		int val;
		if (int.TryParse(valueStr, out val)) {
			DrawMember member = gameManager.drawMembers.findMember(val);
			// A number that matches no member is ignored, keeping the previous elemNo and label.
			if (member != null) {
				elemNo = val;
				tab1Lbs[0].text = "距离左端" + member.startVertex.ToString();
			}
		}
	}
	
	private void tab1Inputs2Changed(string valueStr) {
		float val = 0;
		if (float.TryParse(valueStr, out val)) {
			// Example: 1.4 is clamped to 1 and -0.2 to 0; text that does not parse leaves the
			// position unchanged.
			if (val < 0) {
				val = 0;
			}
			else if (val > 1) {
				val = 1;
			}
			// Typing 0.7 while the bar shows 0.3 moves the bar with inputChange true, so the bar
			// handler leaves the text alone.
			inputChange = tab1Bar.value != val;
			tab1Bar.value = val;
			scalePos = val;
		}
	}
	
	private void tab1Inputs3Changed(string valueStr) {
		float val = 0;
		if (float.TryParse(valueStr, out val)) {
			forceDirection = MathTools.transformAngle(val);
		}
	}

	private void tab1BarChanged(float value) {
		// A drag writes the rounded bar value into the input, which runs tab1Inputs2Changed and
		// may snap the bar to that rounded value.
		if (!inputChange) {
			//该bar控件代表的份额
			tab1Inputs[1].text = MathTools.round(tab1Bar.value);
			scalePos = tab1Bar.value;
		}
		else {
			//设定0.1秒后恢复
			Invoke("setInputChangeFalse", 0.1f);
		}
	}
	
	private void tab1ToggleChanged(bool value) {
		//如果是单位力偶，那么其数值矩形框需要移除
		if (tab1Toggle.isOn) {
			tab1Inputs[2].gameObject.SetActive(false);
			//此时需更改标签的显示，因为其不会启用Input的输入方式
			tab1Lbs[1].gameObject.SetActive(false);
			tab1Lbs[2].gameObject.SetActive(false);
		}
		else {
			tab1Inputs[2].gameObject.SetActive(true);
			tab1Lbs[1].gameObject.SetActive(true);
			tab1Lbs[2].gameObject.SetActive(true);
		}
	}
	#endregion
	
	private void setInputChangeFalse() {
		inputChange = false;
	}
	
	#region 第2页的控制事件
	/// <summary>
	/// Toggles 1–3 draw axial force, shear and moment for unitStructure, and toggles 4–6 draw the
	/// same for the analysed structure; each clears the current diagram first, so only one is kept.
	/// </summary>
	private void tab2Toggles1Changed(bool value) {
		if (value) {
			gameManager.destroyMemberForces();
			gameManager.memberForces = new MemberForces(unitStructure);
			gameManager.memberForces.axialForceInitialization();
		}
		else {
			gameManager.destroyMemberForces();
		}
	}
	
	private void tab2Toggles2Changed(bool value) {
		if (value) {
			gameManager.destroyMemberForces();
			gameManager.memberForces = new MemberForces(unitStructure);
			gameManager.memberForces.shearInitialization();
		}
		else {
			gameManager.destroyMemberForces();
		}
	}
	
	private void tab2Toggles3Changed(bool value) {
		if (value) {
			gameManager.destroyMemberForces();
			gameManager.memberForces = new MemberForces(unitStructure);
			gameManager.memberForces.momentInitialization();
		}
		else {
			gameManager.destroyMemberForces();
		}
	}
	
	private void tab2Toggles4Changed(bool value) {
		if (value) {
			gameManager.destroyMemberForces();
			gameManager.memberForces = new MemberForces(gameManager.infos.postMethod);
			gameManager.memberForces.axialForceInitialization();
		}
		else {
			gameManager.destroyMemberForces();
		}
	}
	
	private void tab2Toggles5Changed(bool value) {
		if (value) {
			gameManager.destroyMemberForces();
			gameManager.memberForces = new MemberForces(gameManager.infos.postMethod);
			gameManager.memberForces.shearInitialization();
		}
		else {
			gameManager.destroyMemberForces();
		}
	}
	
	private void tab2Toggles6Changed(bool value) {
		if (value) {
			gameManager.destroyMemberForces();
			gameManager.memberForces = new MemberForces(gameManager.infos.postMethod);
			gameManager.memberForces.momentInitialization();
		}
		else {
			gameManager.destroyMemberForces();
		}
	}
	#endregion
}
