/*
 * Animates the free motion modes found by the geometric variability analysis of the drawn
 * structure. OnEnable runs the analysis once and shows the result. For a mobile result it builds a
 * dashed blue line and turns the chosen mode's displacement vectors into per-element draw data.
 * Update then redraws every member each frame, shifted by that data times a sine of time. The mode
 * toggles rebuild the draw data for their mode or hide the line. OnDestroy restores the time scale
 * and either alerts or releases the line.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;
using Vectrosity;
using AlgorithmUsingPostMethod;
using InterfaceClass;
using Transition;

public class GeometricContainer1Ctrl : MonoBehaviour {
	#region 成员变量
	private GameManager gameManager {
		get {
			return GameManager.gameManager;
		}
	}

	private Text[] lbs;
	private Toggle[] toggles;

	private bool isNullMember;
	private bool isToggleOff;

	private VectorLine line;

	/// <summary>
	/// One float[4] per element: x and y displacement of joint i, then of joint j, for the selected
	/// mode. It stays null unless a mobile mode is found, and Update draws nothing while it is
	/// null.
	/// </summary>
	private List<float[]> drawDatas;
	private Matrix outputMatrix;

	/// <summary>
	/// leftDelta and rightDelta hold 1-based degree-of-freedom numbers, so they match GDOF values,
	/// where 0 marks a fixed direction.
	/// </summary>
	private int[] leftDelta;
	private int[] rightDelta;
	/// <summary>
	/// Largest absolute displacement in the current draw data; freshLine divides by it so the
	/// biggest motion reaches drawForcePixels.
	/// </summary>
	private float maxValue;
	#endregion

	private void OnEnable() {
		if (gameManager.drawMembers.numMember == 0) {
			// OnDestroy reads this flag and shows an alert instead of releasing the line, which
			// was never created.
			isNullMember = true;
			this.GetComponent<ContainerCtrl>().closeThisContainer();
			return;
		}

		//1. 抓取gameobjects
		lbs = new Text[3];
		for (int i = 1; i <= 3; i++) {
			lbs[i - 1] = transform.Find("Content/Label" + i).GetComponent<Text>();
		}
		toggles = new Toggle[6];
		for (int i = 1; i <= 6; i++) {
			toggles[i - 1] = transform.Find("Content/Toggle" + i).GetComponent<Toggle>();
		}

		//2. 进行几何组成分析
		int outputNum;
		int[] seqNums;
		var mode = gameManager.infos.postMethod.geometricVariabilityAnalysis(out outputNum, out outputMatrix, out seqNums);

		//3. 初步显示几何组成分析的结构及步骤提示
		lbs[0].text = TransitionInfo.getGeometricResultStr(mode);
		if (mode == PostMethod.GeometricMode.Stable) {
			lbs[1].text = "多余约束数";
			lbs[2].text = string.Empty + outputNum;
		}
		else if (mode == PostMethod.GeometricMode.ConstantVariable) {
			lbs[1].text = "自由度数";
			lbs[2].text = string.Empty + outputNum;
			// Time.time advances five times faster, so the sine in freshLine swings faster;
			// OnDestroy sets the scale back to 1.
			Time.timeScale = 5;
			line = new VectorLine("GeometricLine", new List<Vector2>(0), gameManager.texture_dashedLine, SettingParas.lineWidth);
			line.textureScale = 3;
			line.color = Color.blue;

			// Shows one toggle per independent mode, at most six because only six toggles exist.
			for (int i = 0; i < outputNum; i++) {
				if (i > 5) {//[恒变不会!输出多于6,不需要处理]
					break;
				}
                toggles[i].gameObject.SetActive(true);
			}

			//选择最简单的动画
			toggles[0].isOn = true;
			getHelpDeltas(outputNum, seqNums);
			drawDatas = getDrawDatasOfGeometric(0, outputMatrix, gameManager.infos.postMethod);
		}
		else if (mode == PostMethod.GeometricMode.Transient) {
			//3.1 分析模式是瞬变
			lbs[1].text = "自由度数";
			lbs[2].text = string.Empty + outputNum;
			Time.timeScale = 5;
			line = new VectorLine("GeometricLine", new List<Vector2>(0), gameManager.texture_dashedLine, SettingParas.lineWidth);
			line.textureScale = 3;
			line.color = Color.blue;

            toggles[0].gameObject.SetActive(true);
			toggles[0].isOn = true;
			getHelpDeltas(outputNum, seqNums);
			drawDatas = getDrawDatasOfGeometric(0, outputMatrix, gameManager.infos.postMethod);
		}

		//0003. 设置开关
		toggles[0].onValueChanged.AddListener(toggles1Changed);
		toggles[1].onValueChanged.AddListener(toggles2Changed);
		toggles[2].onValueChanged.AddListener(toggles3Changed);
		toggles[3].onValueChanged.AddListener(toggles4Changed);
		toggles[4].onValueChanged.AddListener(toggles5Changed);
		toggles[5].onValueChanged.AddListener(toggles6Changed);
	}

	#region 处理位移数据
	/// <summary>
	/// Splits seqNums into its first length-output entries and its last output entries, adding 1 to
	/// each. Example: seqNums {3,0,4,1,2} with output 2 gives leftDelta {4,1,5} and rightDelta
	/// {2,3}.
	/// </summary>
	private void getHelpDeltas(int output, int[] seqNums) {
		var length = seqNums.Length - output;
		leftDelta = new int[length];
		rightDelta = new int[output];

		for (int i = 0; i < length; i++) {
			leftDelta[i] = seqNums[i] + 1;
		}
		for (int i = 0; i < output; i++) {
			rightDelta[i] = seqNums[length + i] + 1;
		}
	}

	/// <summary>
	/// 处理求出的分量数据，得到画图数据
	/// </summary>
	public List<float[]> getDrawDatasOfGeometric(int outputIndex, Matrix outputMatrix, PostMethod postmethod) {
		// Reset so that the scale reflects only the mode being built.
		maxValue = 0;
		var datas = new List<float[]>();

		for (int i = 0; i < postmethod.numElement; i++) {
			var element = postmethod.elements[i];
			var data = new float[4];

			var GDOF = postmethod.joints[element.i].GDOF[0];
			data[0] = getDrawDataOfEle(outputIndex, outputMatrix, GDOF);
			var tempV = Mathf.Abs(data[0]);
			maxValue = tempV > maxValue ? tempV : maxValue;

			GDOF = postmethod.joints[element.i].GDOF[1];
			data[1] = getDrawDataOfEle(outputIndex, outputMatrix, GDOF);
			tempV = Mathf.Abs(data[1]);
			maxValue = tempV > maxValue ? tempV : maxValue;

			GDOF = postmethod.joints[element.j].GDOF[0];
			data[2] = getDrawDataOfEle(outputIndex, outputMatrix, GDOF);
			tempV = Mathf.Abs(data[2]);
			maxValue = tempV > maxValue ? tempV : maxValue;

			GDOF = postmethod.joints[element.j].GDOF[1];
			data[3] = getDrawDataOfEle(outputIndex, outputMatrix, GDOF);
			tempV = Mathf.Abs(data[3]);
			maxValue = tempV > maxValue ? tempV : maxValue;

			datas.Add(data);
		}

		return datas;
	}
	/// <summary>
	/// A fixed direction (GDOF 0) gives 0. A dependent direction found at position k in leftDelta
	/// reads row k of the selected output column. The direction that is the mode's own free one
	/// (rightDelta[outputIndex]) gives 1, and any other free direction gives 0. Example: with
	/// leftDelta {4,1,5} and rightDelta {2,3}, mode 1 maps GDOF 3 to 1, GDOF 5 to outputMatrix[2,1]
	/// and GDOF 2 to 0.
	/// </summary>
	private float getDrawDataOfEle(int outputIndex, Matrix outputMatrix, int GDOF) {
		float value = 0.0f;
		if (GDOF == 0) //没有自由度，节点固定
		{
			value = 0.0f;
		}
		else {
			var index = getContainsIndex(GDOF, leftDelta);
			if (index != -1) {
				value = (float)outputMatrix[index, outputIndex];
			}
			else if (rightDelta[outputIndex] == GDOF) {
				value = 1;
			}
			else {
				value = 0;
			}
		}

		return value;
	}
	private static int getContainsIndex(int value, int[] array) {
		for (int i = 0; i < array.Length; i++) {
			if (value == array[i]) {
				return i;
			}
		}

		return -1;
	}
	#endregion

	private void Update() {
		if (drawDatas != null) {
			freshLine();
		}
	}
	private void freshLine() {
		if (isToggleOff) {
			line.Resize(0);
		}
		else {
			// The scale swings between plus and minus drawForcePixels/maxValue. For example, with
			// maxValue 0.5 and drawForcePixels 40, a displacement of 0.5 moves 40 pixels at the
			// sine peak.
			var deltaScale = Mathf.Sin(Time.time) * SettingParas.drawForcePixels / maxValue;
			var numMember = gameManager.drawMembers.numMember;
			line.Resize(numMember * 2);

			// Member i is paired with drawDatas[i] by position; each member adds a start point and
			// an end point.
			for (int i = 0; i < numMember; i++) {
				var index = i * 2;
				var drawMember = gameManager.drawMembers.members[i];
				var drawData = drawDatas[i];
				line.points2[index] = drawMember.startVertex.screenPos + new Vector2(drawData[0], drawData[1]) * deltaScale;
				line.points2[index + 1] = drawMember.endVertex.screenPos + new Vector2(drawData[2], drawData[3]) * deltaScale;
			}
		}

		line.Draw();
	}

	#region 内容清除
	private void OnDestroy() {
		// Runs before the early return so the time scale is restored on every path.
		Time.timeScale = 1;
		if (isNullMember) {
			SmallWindowCtrl.smallWindowCtrl.setLabel(SmallWindowState.Alert, "没有杆件，无法进入几何构造模式");
			return;
		}
		//清空线条
		if (line != null) {
			line.Resize(0);
			line.Draw();
			VectorLine.Destroy(ref line);
		}
	}
	#endregion

	#region toggles事件
	/// <summary>
	/// Each handler builds the data for its own mode when its toggle turns on while visible.
	/// Turning a toggle off only hides the line, keeping the old data.
	/// </summary>
	private void toggles1Changed(bool value) {
		if (toggles[0].IsActive() && value) {
			isToggleOff = false;
			drawDatas = getDrawDatasOfGeometric(0, outputMatrix, gameManager.infos.postMethod);
		}
		else if (!value) {
			isToggleOff = true;
		}
	}
	private void toggles2Changed(bool value) {
		if (toggles[1].IsActive() && value) {
			isToggleOff = false;
			drawDatas = getDrawDatasOfGeometric(1, outputMatrix, gameManager.infos.postMethod);
		}
		else if (!value) {
			isToggleOff = true;
		}
	}
	private void toggles3Changed(bool value) {
		if (toggles[2].IsActive() && value) {
			isToggleOff = false;
			drawDatas = getDrawDatasOfGeometric(2, outputMatrix, gameManager.infos.postMethod);
		}
		else if (!value) {
			isToggleOff = true;
		}
	}
	private void toggles4Changed(bool value) {
		if (toggles[3].IsActive() && value) {
			isToggleOff = false;
			drawDatas = getDrawDatasOfGeometric(3, outputMatrix, gameManager.infos.postMethod);
		}
		else if (!value) {
			isToggleOff = true;
		}
	}
	private void toggles5Changed(bool value) {
		if (toggles[4].IsActive() && value) {
			isToggleOff = false;
			drawDatas = getDrawDatasOfGeometric(4, outputMatrix, gameManager.infos.postMethod);
		}
		else if (!value) {
			isToggleOff = true;
		}
	}
	private void toggles6Changed(bool value) {
		if (toggles[5].IsActive() && value) {
			isToggleOff = false;
			drawDatas = getDrawDatasOfGeometric(5, outputMatrix, gameManager.infos.postMethod);
		}
		else if (!value) {
			isToggleOff = true;
		}
	}
	#endregion
}
