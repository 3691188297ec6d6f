/*
 * Runs a step-by-step rigid-body decomposition of the drawn structure and shows it as a browsable
 * tree. OnEnable clears member forces and runs the variability analysis, placing its result label
 * at the top of the screen. It then converts the drawn vertices, members and supports into
 * geometry objects for a GraphMethod solver. The top layer of the solver's result fills up to
 * three slots, each with a title, a description and a drill-down button. A stack records the
 * objects drilled into, so the return button can go back one layer. Every frame, Update draws the
 * elements of each shown rigid body in that slot's colour.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;

using Transition;
using GraphMethods;
using AlgorithmUsingPostMethod;
using InterfaceClass;
using Vectrosity;

public class GeometricContainer2Ctrl : MonoBehaviour {
	#region 成员变量
	private GameManager gameManager {
		get {
			return GameManager.gameManager;
		}
	}
	private SmallWindowCtrl smallWindowCtrl {
		get {
			return SmallWindowCtrl.smallWindowCtrl;
		}
	}
	private Text[] tab1Lbs;
	private Button[] tab1Btns;
	private Button returnBtn;

	private Text tab2Lb;

	private VectorLine line;
	/// <summary>
	/// Semi-transparent red, blue and green, indexed by slot, so each shown rigid body keeps the
	/// colour of its slot.
	/// </summary>
	private Color[] lineColors;

	private GameObject showLabel;

	/// <summary>
	/// Result kind from the solver; BasicObject skips the slot display entirely.
	/// </summary>
	private GraphMethod.JudgeOfSolution sol;
	private bool isNullMember;


	private GraphMethod geoMethod;
	/// <summary>
	/// Rigid bodies currently filling the slots, in slot order. It is null until a layer is loaded,
	/// which keeps the line empty.
	/// </summary>
	private Geo_RigidObject[] currentObjs;
	/// <summary>
	/// Path of objects drilled into; its top is the object whose children are displayed. It is only
	/// created when the result is not BasicObject.
	/// </summary>
	private Stack<Geo_RigidObject> recordObjs;
	#endregion

	private void OnEnable() {
		//全部力清洗
		gameManager.destroyMemberForces();

		// At least two members are needed; otherwise the container closes and OnDestroy shows the
		// alert.
		if (gameManager.drawMembers.numMember < 2) {
			isNullMember = true;
			this.GetComponent<ContainerCtrl>().closeThisContainer();
			return;
		}

		//1 分析几何组成
		showLabel = gameManager.addLabel(6);
		Text lb = showLabel.GetComponent<Text>();
		gameManager.infos = new TransitionInfo(gameManager.drawVertices, gameManager.drawMembers);

		Matrix outputMatrix;
		int[] seqNums;
		var res = gameManager.infos.postMethod.geometricVariabilityAnalysis(out int outputNum, out outputMatrix, out seqNums);

		//2 显示几何组成分析结果
		lb.text = TransitionInfo.getGeometricResultStr(res);

		//2.1放置结果于上方(除了恒变体系)
		Vector2 showLabelScreenPos = new Vector2(Screen.width / 2, Screen.height - SettingParas.initialUnitPixels);
		Vector3 showLabelWorldPos = Vector3.zero;
		RectTransformUtility.ScreenPointToWorldPointInRectangle(gameManager.canvasTransform, showLabelScreenPos, gameManager.UICamera, out showLabelWorldPos);
		showLabel.transform.position = showLabelWorldPos;

		//3 显示切分步骤
		//3.1 抓取界面
		tab1Lbs = new Text[8];
		for (int i = 1; i <= 8; i++) {
			tab1Lbs[i - 1] = transform.Find("Content1/Label" + i).GetComponent<Text>();
		}
		tab1Btns = new Button[3];
		for (int i = 1; i <= 3; i++) {
			tab1Btns[i - 1] = transform.Find("Content1/Btn" + i).GetComponent<Button>();
		}
		returnBtn = transform.Find("Content1/ReturnBtn").GetComponent<Button>();

		tab1Btns[0].onClick.AddListener(tab1Btns1Clicked);
		tab1Btns[1].onClick.AddListener(tab1Btns2Clicked);
		tab1Btns[2].onClick.AddListener(tab1Btns3Clicked);

		returnBtn.onClick.AddListener(returnBtnClicked);

		//3.2 抓取界面
		tab2Lb = transform.Find("Content2/Label1").GetComponent<Text>();

		//4 涉及可视化
		line = new VectorLine("GeometricLine", new List<Vector2>(0), gameManager.texture_genericLine, SettingParas.lineWidth * 2);

		lineColors = new Color[3] { new Color(1, 0, 0, 0.5f), new Color(0, 0, 1, 0.5f), new Color(0, 1, 0, 0.5f) };

		//4.3 转换为几何组成分析专门的数据
		//4.2.1 先生成链接结构
		gameManager.screenMemberLink();

		//4.2.2 生成几何节点
		var geoJoints = new Geo_Joint[gameManager.drawVertices.numVertex];
		for (int i = 0; i < gameManager.drawVertices.numVertex; i++) {
			var drawVertex = gameManager.drawVertices.vertices[i];
			geoJoints[i] = new Geo_Joint(drawVertex.no, drawVertex.x, drawVertex.y);
		}
		//4.2.3 生成几何杆件
		var geoElements = new Geo_Element[gameManager.drawMembers.numMember];
		for (int i = 0; i < gameManager.drawMembers.numMember; i++) {
			var drawMember = gameManager.drawMembers.members[i];
			var mode = TransitionInfo.getModeOfLink(drawMember);
			// Joints are found by vertex number rather than by array position.
			int indexOfStartGeoVertex = TransitionInfo.getGeoVetexIndex(drawMember.startVertex.no, geoJoints);
			int indexOfEndGeoVertex = TransitionInfo.getGeoVetexIndex(drawMember.endVertex.no, geoJoints);
			geoElements[i] = new Geo_Element(drawMember.no, geoJoints[indexOfStartGeoVertex], geoJoints[indexOfEndGeoVertex], mode);
		}
		//4.2.4 捕捉节点支承信息
		List<Geo_Support> geoSupports = new List<Geo_Support>();
		for (int i = 0; i < gameManager.drawVertices.numVertex; i++) {
			var drawVertex = gameManager.drawVertices.vertices[i];
			// A null result means the vertex has no support, so no Geo_Support is made for it.
			var elements = TransitionInfo.getSupportEles(drawVertex, geoElements);
			if (elements == null) {
				continue;
			}

			var freeD = TransitionInfo.getSupportFreeD(drawVertex.supportType);
			int indexOfGeoJoint = TransitionInfo.getGeoVetexIndex(drawVertex.no, geoJoints);
			Geo_Support geoSupport = new Geo_Support(geoJoints[indexOfGeoJoint], freeD, elements);
			geoSupports.Add(geoSupport);
		}

		//4.2.5 生存分析类
		geoMethod = new GraphMethod(geoJoints, geoElements, geoSupports.ToArray());
		//先给定当前系统自由度，方便查看支持解答的刚片
		tab2Lb.text = geoMethod.calculateDegreeOfFreedom();

		//4.6 分析刚片运算
		geoMethod.solveGeometricComposition(out sol);
		// The buttons are hidden in this branch, so the uninitialised recordObjs is never reached
		// from them.
		if (sol == GraphMethod.JudgeOfSolution.BasicObject) {
			//4.6.0 反定义为基本体系，不运算
			tab1Lbs[0].text = geoMethod.ToString();
			for (int i = 1; i < 8; i++) {
				tab1Lbs[i].gameObject.SetActive(false);
			}
			for (int i = 0; i < 3; i++) {
				tab1Btns[i].gameObject.SetActive(false);
			}
			returnBtn.gameObject.SetActive(false);
		}
		else {
			//4.6.1 下定义输出初始后条件
			if (geoMethod.earthObject != null && geoMethod.earthObject.no == 0) {
				tab1Lbs[7].text = "初始条件:去除基本支座";
			}
			else {
				tab1Lbs[7].text = "初始条件:";
			}
			if (geoMethod.binaryElements != null) {
				tab1Lbs[7].text += "\n去除二元体:";
				foreach (var obj in geoMethod.binaryElements) {
					tab1Lbs[7].text += obj.ToString();
				}
			}
			// Nothing was appended, so the text states that there are no initial conditions.
			if (tab1Lbs[7].text == "初始条件:") {
				tab1Lbs[7].text += " 无";
			}
			//4.6.2 输出每一步结果
			tab1Lbs[0].text = TransitionInfo.getPrincipleStr(sol);
			loadTheFirstLayer();

			//4.6.3 准备缓存容器以彩蛋式查看子结构分析情况
			recordObjs = new Stack<Geo_RigidObject>();

		}
	}
	/// <summary>
	/// With no operation objects, everything is cleared. With one object, the heading states either
	/// an exact result or which members must be removed, for example "去掉杆(3)(5)后,结构可分析". Otherwise
	/// the heading is the principle text. Each top-level object then fills the next slot, and the
	/// unused slots are cleared.
	/// </summary>
	public void loadTheFirstLayer() {
		//1 基本体系
		if (geoMethod.operationObjs.Count == 0) {
			tab1Lbs[0].text = string.Empty;
			clearTab1Components(0);
			return;
		}
		//2 无法解答
		if (geoMethod.operationObjs.Count == 1) {
			if (geoMethod.operationEles.Count == 0) {
				tab1Lbs[0].text = "找到精确的分析结果";
			}
			else {
				string tempS = "去掉杆";
				foreach (var elementInfo in geoMethod.operationEles) {
					tempS += "(" + elementInfo.no + ")";
				}
				tab1Lbs[0].text = tempS + "后,结构可分析";
			}
		}
		else {
			tab1Lbs[0].text = TransitionInfo.getPrincipleStr(sol);
		}

		//2 否则，输出刚片信息
		int index = 0;
		currentObjs = new Geo_RigidObject[geoMethod.operationObjs.Count];
		foreach (var obj in geoMethod.operationObjs) {
			currentObjs[index] = obj;
			var opObj = obj as GraphMethod.OperationObject;
			tab1Lbs[index + 1].text = "刚片 " + (index + 1);
			tab1Lbs[index + 4].text = opObj.ToString();

			tab1Btns[index].gameObject.SetActive(true);

			index++;
		}
		clearTab1Components(index);
	}
	/// <summary>
	/// Clears slots startIndex through 2. For example, startIndex 2 empties labels 3 and 6 and
	/// hides button 2, while 3 clears nothing.
	/// </summary>
	private void clearTab1Components(int startIndex) {
		for (int i = startIndex; i <= 2; i++) {
			tab1Lbs[i + 1].text = string.Empty;
			tab1Lbs[i + 4].text = string.Empty;
			tab1Btns[i].gameObject.SetActive(false);
		}
	}

	private void Update() {
		//1 开始画线
		if ( line != null) {
			freshGeometricLines();
		}
	}
	/// <summary>
	/// The whole line is rebuilt each frame, object by object. resetIndex marks the first free
	/// point, and every element takes two points in its object's colour range.
	/// </summary>
	private void freshGeometricLines() {
		if (currentObjs == null) {
			line.Resize(0);
		}
		else {
			int resetIndex = 0;
			for (int i = 0; i < currentObjs.Length; i++) {
				// Objects whose text starts with this character also get the support symbols drawn
				// in their colour first, ahead of their elements.
				if (currentObjs[i].ToString()[0] == '大') {
					resetIndex = drawEarthRigidObject(resetIndex, lineColors[i]) + 1;
				}

				int count = currentObjs[i].containedEles.Count;
				// Example: resetIndex 4 and an object with 3 elements use points 4 to 9, and the
				// next object starts at 10.
				int nextStartIndex = resetIndex + count * 2;
				line.Resize(nextStartIndex);
				line.MySetColor(lineColors[i], resetIndex, nextStartIndex - 1);

				for (int j = 0; j < count; j++) {
					var drawMemberIndex = gameManager.drawMembers.getMemberIndex(currentObjs[i].containedEles[j].no);
					if (drawMemberIndex == -1) {//不是drawMembers的元素，是需要先加的待会连接的竖向虚杆
						// An element missing from drawMembers is drawn as a short segment at the
						// vertex the added-element info names.
						var addEleInfo = geoMethod.findAddElementInfo(currentObjs[i].containedEles[j].no);
						if (addEleInfo != null)//是需要竖向加杆连接的元素
						{
							var drawVertex = gameManager.drawVertices.findVertex(addEleInfo.vertexNo);
							float rot = 0;
							int unit = gameManager.unitGridPixels / 2;
							var ptCenter = drawVertex.screenPos;

							// Local segment from 0.167 to 0.933 of the unit below the vertex,
							// where the unit is half a grid cell. It is rotated by rot, which is
							// about ±π/2 or π, and placed at ptCenter.
							var ptUp = new Vector2(0, -0.167f * unit);
							var ptDown = new Vector2(0, -0.933f * unit);
							//这里只考虑连接点为实铰和虚铰的情况
							if (addEleInfo.indx == 1) //add的杆件在X轴水平方向,还要旋转90度
							{
								if (drawVertex.linesNumberArray[0] > drawVertex.linesNumberArray[1]) {
									rot = 1.571f;
									if (drawVertex.vertexType == Database.VertexType.SemiRigid) {
										ptCenter += new Vector2(SettingParas.hingeR, 0);
									}
								}
								else {
									rot = -1.571f;
									if (drawVertex.vertexType == Database.VertexType.SemiRigid) {
										ptCenter -= new Vector2(SettingParas.hingeR, 0);
									}
								}
							}
							else {
								if (drawVertex.linesNumberArray[2] >= drawVertex.linesNumberArray[3]) {
									rot = 0;
									if (drawVertex.vertexType == Database.VertexType.SemiRigid) {
										ptCenter -= new Vector2(0, SettingParas.hingeR);
									}
								}
								else {
									rot = 3.142f;
									if (drawVertex.vertexType == Database.VertexType.SemiRigid) {
										ptCenter += new Vector2(0, SettingParas.hingeR);
									}
								}
							}

							line.points2[resetIndex + j * 2] = GeoTransform.translateAndRotatePoint(ptUp, ptCenter, rot);
							line.points2[resetIndex + j * 2 + 1] = GeoTransform.translateAndRotatePoint(ptDown, ptCenter, rot);
						}
                        else//该元素可能已经不存在，例如差刚片减去共同元素可能是恒变系，但是还没有调用运算就同样进入这个条件
                        {
							// Both points at the origin form a zero-length segment, which keeps
							// the point count in step with the element count.
							line.points2[resetIndex + j * 2] = Vector2.zero;
							line.points2[resetIndex + j * 2 + 1] = Vector2.zero;
						}
					}
					else {
						//drawMember
						var drawMember = gameManager.drawMembers.members[drawMemberIndex];
						line.points2[resetIndex + j * 2] = drawMember.startVertex.screenPos;
						line.points2[resetIndex + j * 2 + 1] = drawMember.endVertex.screenPos;
					}
				}

				resetIndex += count * 2;
			}
		}

		line.Draw();
	}
	/// <summary>
	/// Collects two base points for each supported vertex, from its support type, orientation and
	/// semi-rigid offset, into the range that starts at startIndex. It colours and sizes the line
	/// to fit and returns the last index used. Example: startIndex 0 with two supports gives points
	/// 0 to 3 and returns 3.
	/// </summary>
	private int drawEarthRigidObject(int startIndex, Color color) {
		int index = startIndex;
		int unit = gameManager.unitGridPixels / 2;

		var cache = new List<Vector2>();
		foreach (var vertex in gameManager.drawVertices.vertices) {
			if (vertex.supportType != Database.SupportType.NoSupport) {
				float rot = 0;
				Vector2 center = vertex.screenPos;
				Vector2 p1 = Vector2.zero;
				Vector2 p2 = Vector2.zero;
				switch (vertex.supportType) {
					case Database.SupportType.HingedSupport:
					rot = vertex.averageAngle;
					if (vertex.vertexType == Database.VertexType.SemiRigid) {
						var offset = new Vector2(Mathf.Cos(rot), Mathf.Sin(rot)) * SettingParas.hingeR;
						center -= offset;
					}
					rot -= 1.571f;
					p1 = new Vector2(-1, -1.1f) * unit;
					p2 = new Vector2(1, -1.1f) * unit;
					break;
					case Database.SupportType.ClampedSupport:
					rot = vertex.averageAngle;
					rot -= 1.571f;
					p1 = new Vector2(-0.767f, 0) * unit;
					p2 = new Vector2(0.767f, 0) * unit;
					break;
					case Database.SupportType.SlidingXSupport:
					if (vertex.linesNumberArray[0] > vertex.linesNumberArray[1]) {
						rot = 1.571f;
					}
					else {
						rot = -1.571f;
					}
					p1 = new Vector2(-0.8f, -1.1f) * unit;
					p2 = new Vector2(0.8f, -1.1f) * unit;
					break;
					case Database.SupportType.SlidingYSupport:
					if (vertex.linesNumberArray[2] > vertex.linesNumberArray[3]) {
						rot = 0;
					}
					else {
						rot = 3.142f;
					}
					p1 = new Vector2(-0.8f, -1.1f) * unit;
					p2 = new Vector2(0.8f, -1.1f) * unit;
					break;
					case Database.SupportType.MovableHingedXSupport:
					if (vertex.linesNumberArray[0] > vertex.linesNumberArray[1]) {
						rot = 1.571f;
						if (vertex.vertexType == Database.VertexType.SemiRigid) {
							var offset = new Vector2(SettingParas.hingeR, 0);
							center += offset;
						}
					}
					else {
						rot = -1.571f;
						if (vertex.vertexType == Database.VertexType.SemiRigid) {
							var offset = new Vector2(SettingParas.hingeR, 0);
							center -= offset;
						}
					}
					p1 = new Vector2(-0.867f, -1.1f) * unit;
					p2 = new Vector2(0.867f, -1.1f) * unit;
					break;
					case Database.SupportType.MovableHingedYSupport:
					if (vertex.linesNumberArray[2] >= vertex.linesNumberArray[3]) {
						rot = 0;
						if (vertex.vertexType == Database.VertexType.SemiRigid) {
							var offset = new Vector2(0, SettingParas.hingeR);
							center -= offset;
						}
					}
					else {
						rot = 3.142f;
						if (vertex.vertexType == Database.VertexType.SemiRigid) {
							var offset = new Vector2(0, SettingParas.hingeR);
							center += offset;
						}
					}
					p1 = new Vector2(-0.867f, -1.1f) * unit;
					p2 = new Vector2(0.867f, -1.1f) * unit;
					break;
				}

				cache.Add(GeoTransform.translateAndRotatePoint(p1, center, rot));
				cache.Add(GeoTransform.translateAndRotatePoint(p2, center, rot));
			}
		}
		// With no supports, the cache is empty and index becomes startIndex - 1, so the caller's
		// +1 leaves resetIndex unchanged.
		index = startIndex + cache.Count - 1;
		line.MySetColor(color, startIndex, index);
		line.Resize(index + 1);
		for (int i = 0; i < cache.Count; i++) {
			line.points2[i + startIndex] = cache[i];
		}

		return index;
	}

	#region 内容清除
	private void OnDestroy() {
		if (isNullMember) {
			smallWindowCtrl.setLabel(SmallWindowState.Alert, "无法解答此结构");
			return;
		}

		//1 移除标注
		line.Resize(0);
		line.Draw();
		VectorLine.Destroy(ref line);

		//2 移除文字
		Destroy(showLabel); ;
	}
	#endregion

	#region fucntion
	/// <summary>
	/// The object is pushed before the drill-down and popped again if that fails, so the stack
	/// matches the displayed layer. The other two buttons do the same for their slots.
	/// </summary>
	private void tab1Btns1Clicked() {
		recordObjs.Push(currentObjs[0]);
		if (!loadTheNextLayer(currentObjs[0])) {
			smallWindowCtrl.setLabel(SmallWindowState.Alert, "无法再分解了!");
			recordObjs.Pop();
		}
		else {

		}
	}
	private void tab1Btns2Clicked() {
		recordObjs.Push(currentObjs[1]);
		if (!loadTheNextLayer(currentObjs[1])) {
			smallWindowCtrl.setLabel(SmallWindowState.Alert, "无法再分解了!");
			recordObjs.Pop();
		}
		else {

		}
	}
	private void tab1Btns3Clicked() {
		recordObjs.Push(currentObjs[2]);
		if (!loadTheNextLayer(currentObjs[2])) {
			smallWindowCtrl.setLabel(SmallWindowState.Alert, "无法再分解了!");
			recordObjs.Pop();
		}
		else {

		}
	}
	/// <summary>
	/// Popping the last drilled object and showing its parent's children returns one layer. A
	/// top-level object has no parent, so the first layer reloads.
	/// </summary>
	private void returnBtnClicked() {
		if (recordObjs.Count == 0) {
			loadTheFirstLayer();
		}
		else {
			var last = recordObjs.Pop();
			var lastParent = findObjParent(last);
			if (lastParent == null) {
				loadTheFirstLayer();
			}
			else {
				loadTheNextLayer(lastParent);
			}
		}
	}

	/// <summary>
	/// Only operation objects that have children can be opened. Their children fill the slots, and
	/// the heading gives the principle of the object's mode.
	/// </summary>
	private bool loadTheNextLayer(Geo_RigidObject obj) {
		if (!(obj is GraphMethod.OperationObject)) {
			return false;
		}
		var opObj = obj as GraphMethod.OperationObject;
		if (opObj.containedRgos.Count == 0) {
			return false;
		}

		int index = 0;
		currentObjs = new Geo_RigidObject[opObj.containedRgos.Count];
		tab1Lbs[0].text = TransitionInfo.getPrincipleStr(opObj.mode);
		foreach (var obj2 in opObj.containedRgos) {
			currentObjs[index] = obj2;
			tab1Lbs[index + 1].text = "刚片 " + (index + 1);
			tab1Lbs[index + 4].text = obj2.ToString();

			tab1Btns[index].gameObject.SetActive(true);

			index++;
		}
		clearTab1Components(index);

		return true;
	}
	/// <summary>
	/// Depth-first search through the top-level objects. It returns the direct parent of child, or
	/// null when child is top-level or not found.
	/// </summary>
	private Geo_RigidObject findObjParent(Geo_RigidObject child) {
		Geo_RigidObject result = null;
		foreach (var obj in geoMethod.operationObjs) {
			if (findObjParentHelper(obj, child, ref result)) {
				return result;
			}
		}
		return result;
	}
	/// <summary>
	/// Returns true once child is found under target, setting value to child's direct container.
	/// </summary>
	private bool findObjParentHelper(Geo_RigidObject target, Geo_RigidObject child, ref Geo_RigidObject value) {
		if (!(target is GraphMethod.OperationObject)) {
			return false;
		}

		var opObj = target as GraphMethod.OperationObject;
		if (opObj.containedRgos.Count == 0) {
			return false;
		}

		foreach (var obj in opObj.containedRgos) {
			if (obj == child) {
				value = target;
				return true;
			}
			// When the child is found deeper, the parent set there is kept and the search ends.
			if (findObjParentHelper(obj, child, ref value)) {
				return true;
			}
		}

		return false;
	}
	#endregion
}
