/*
 * Builds method-of-sections equations for a plane bar structure. The constructor copies the loads
 * and calls pretreatSupportInScection. That call either solves the support reactions, appending
 * them to jointForces and supportForces, or adds bars at the supports and lists them in
 * supportEles. searchSingleRod searches a serialized clone depth-first for sets of up to five bars
 * that start with one given bar. It keeps the sets that isSingleRod and isFreeBody accept, as int
 * arrays led by an equation kind, and prunes them. makeSolveEquations takes one such array,
 * gathers the known terms into SectionMethodResult objects and solves for the unknown bar force.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Linq;
using System.Xml.Linq;

namespace GraphMethods

{
    /// <summary>
    /// Marked serializable because Clone copies the whole object through BinaryFormatter. Every
    /// object reachable from its fields must be serializable as well, or Serialize throws.
    /// </summary>
    [Serializable]
    public class SectionMethod : GraphMethod
    {
        
        /// <summary>
        /// External joint loads. The reaction methods append the solved support reactions here, so
        /// after construction this list can hold more entries than were passed in.
        /// </summary>
        public List<Geo_JointForce> jointForces;
        /// <summary>
        /// Loads placed on bars, read through lodVal, cosA, sinA, scalepos, x and y. This class
        /// never changes the list after the constructor.
        /// </summary>
        public List<Geo_ElemLoad> elemLoads;
        /// <summary>
        /// Numbers of the bars that pretreatSupportInScection added at the supports. It is null
        /// when the reactions were solved directly, or when a three-support pattern was left alone.
        /// reprocessRecordList drops every cut that uses one of these bars.
        /// </summary>
        public List<int> supportEles;

        /// <summary>
        /// Set only by hingeAndBarReaction and threeBarReaction, each filling three entries; null
        /// otherwise. isChangeFreeBody picks its test by whether this is null.
        /// </summary>
        public SuppportForce[] supportForces;

        /// <summary>
        /// Null load arrays become empty lists, so isNoForce and the loops below can count and
        /// enumerate the loads without null checks.
        /// </summary>
        public SectionMethod(Geo_Joint[] vertices, Geo_Element[] elements, Geo_Support[] supports, Geo_JointForce[] jointForces, Geo_ElemLoad[] elemLoads) : base(vertices, elements, supports, true)
        {
            
            if (jointForces != null)
            {
                this.jointForces = jointForces.ToList();
            }
            else
            {
                this.jointForces = new List<Geo_JointForce>();
            }

            if (elemLoads != null){
                this.elemLoads = elemLoads.ToList();
            }
            else {
                this.elemLoads = new List<Geo_ElemLoad>();
            }

            // Reset before pretreatSupportInScection runs, because that call may fill
            // supportForces through the reaction methods. The reverse order would discard the
            // solved reactions.
            supportForces = null;
            // Runs inside the constructor, so a new instance may already hold extra joints, bars
            // or joint forces beyond the ones passed in.
            supportEles = pretreatSupportInScection();
        }

        /// <summary>
        /// True only when both load lists are empty. Solved reactions are stored in jointForces, so
        /// once any have been appended this is false, even when no loads were given.
        /// </summary>
        public bool isNoForce {
            get {
                if (jointForces.Count() == 0 && elemLoads.Count() == 0) {
                    return true;
                }
                return false;
            }
        }
        /**
 * 搜索出单根杆件部分的杆号顺序
 * @param int elemNo : 问号处的杆号
 * @returns 一个问号处杆件对应的并且合理的杆件集合
 */
        /// <summary>
        ///  搜索出单根杆件部分的杆号顺序
        /// </summary>
        /// <param name="elemNo">单根杆件的杆号</param>
        /// <returns>一个问号处杆件对应的杆件集合</returns>
        public List<int[]> searchSingleRod(int elemNo)
        {
            // i is the recursion depth, shared by reference with findSingleRod. It starts at 0, so
            // the first call runs at depth 1, where the studied bar is only listed and not
            // classified.
            int i = 0;
            List<int[]> recordList = new List<int[]>();
            List<Geo_Element> deleteList = new List<Geo_Element>();
            // The search works on a deep copy, so the deleteElement and recoverElement calls made
            // while trying combinations go to the copy rather than to this instance.
            SectionMethod newMethod = Clone();
            // The studied bar is taken from the clone. It is always the first entry of deleteList,
            // which isSingleRod and isFreeBody treat as the bar to solve.
            Geo_Element ele = newMethod.findElementWithEleNo(elemNo);
            deleteList.Add(ele);

            // The studied bar is passed to the clone's deleteElement before the search starts and
            // recovered after it. Every isFreeBody check therefore runs with it already removed.
            newMethod.deleteElement(ele);
            List<Geo_Element> eles = new List<Geo_Element>();
            // Every other bar, including any added at the supports, becomes a candidate. Their
            // order fixes the order of the records, since findSingleRod only combines a bar with
            // bars listed after it.
            foreach (Geo_Element element in elements) {
                if (element.no != elemNo) {
                    eles.Add(element);
                }
            }

            findSingleRod(ref i ,ele, eles, recordList, deleteList, ref newMethod);
            newMethod.recoverElement(ele);

            // First drops records that use bars added at the supports, then drops records whose
            // bars include all the bars of a shorter record.
            recordList = reprocessRecordList(recordList, supportEles);
            return recordList;
        }


        /// <summary>
        /// 对一部分杆件构造平衡矩阵，并求解杆件的轴力
        /// </summary>
        /// <param name="sectionEles">分割之后的杆件类型、杆件标号</param>
        /// <param name="result">存储未知数</param>
        /// <returns>平衡矩阵</returns>
        public List<SectionMethodResult> makeSolveEquations(int[] sectionEles, out SectionMethodResult[] result, double scalePos = 0)
        {
            // The kind in sectionEles[0] goes into a static field shared by every
            // SectionMethodResult. Their ToString therefore uses the format of the most recent
            // call to this method.
            SectionMethodResult.setIndx(sectionEles);

            //记录矩阵各个位置的数值
            List<SectionMethodResult> arrayIn = new List<SectionMethodResult>();
            // With no loads at all there is nothing to balance, so result is null and the returned
            // list is empty.
            if (isNoForce)
            {
                result = null;
                return arrayIn;
            }
            // Turns false as soon as any known force or load term is gathered. The unknowns are
            // solved only in that case.
            bool isNoSupportForce = true;
            bool isLeft = true;

            //已知条件
            Geo_Element ele = findElementWithEleNo(sectionEles[1]);
            
            //元素类型 + 元素序号
            if (sectionEles[0] == 1)
            {
                //定义结果：记录未知数
                result = new SectionMethodResult[2];


                // 交点当成脱离体的节点
                Geo_Joint firstOne = findCrossPoint(ele, findElementWithEleNo(sectionEles[2]));
                // Kind 1 cuts out one joint with two bars, sectionEles[1] and sectionEles[2],
                // using the joint findCrossPoint returns. isLeft says whether that joint is the
                // solved bar's left end (the lower end when the bar is vertical). isLeft decides
                // both the load filter and the direction of the unknowns.
                if (firstOne.no != findLeftJoint(ele).no)
                {
                    isLeft = false;
                }

                // 记录力的数量
                List<Geo_JointForce> forces = findJointForceWithNo(firstOne);
                
                // xy方向力矩的初值
                double xForceSunValue = 0.0;
                double yForceSunValue = 0.0;


                // 判断交点处是否有力
                if (forces.Count() != 0)
                {
                    // All joint forces at the cut joint are summed per axis into one term. lodDOF
                    // 1 adds to x, 2 adds to y, and any other value is ignored.
                    isNoSupportForce = false;
                    SectionMethodResult temp = new SectionMethodResult(firstOne.no);
                    foreach (Geo_JointForce force in forces) {
                        
                        //对于已知力定义为绝对力
                        if(force.lodDOF == 1)
                        {

                            temp.xForceValue += force.lodVal;
                        }
                        if(force.lodDOF == 2)
                        {
                            temp.yForceValue += force.lodVal;
                        }
                    }
                    arrayIn.Add(temp);
                    xForceSunValue += temp.xForceValue;
                    yForceSunValue += temp.yForceValue;
                }

                //当前两根杆杆号
                int[] currentEleNo = getArrayWithoutFirstElement(sectionEles);
                // Only loads on the solved bar sectionEles[1] pass both tests. A load on the
                // second bar matches the Contains test but fails the inner one.
                foreach (Geo_ElemLoad load in elemLoads) {
                    if (currentEleNo.Contains(load.element.no)) {
                        if (load.element.no == ele.no) {//左右条件
                            // Loads are split by comparing their scalepos with scalePos. A left
                            // free body keeps loads with scalepos up to scalePos, a right one
                            // keeps those from scalePos on, and a load exactly at scalePos is kept
                            // on either side. With scalePos 0 on the left side, only loads at
                            // scalepos 0 or less remain.
                            if (isLeft)
                            {
                                if (load.scalepos > scalePos)
                                {
                                    continue;
                                }
                            }
                            else {
                                if (load.scalepos < scalePos)
                                {
                                    continue;
                                }
                            }
                            isNoSupportForce = false;

                            //对于荷载类，定义为相对力
                            SectionMethodResult temp = new SectionMethodResult(ele.no, true);
                            // cosA and sinA give the load's direction, so its components are
                            // lodVal times each. value keeps the magnitude for the printed
                            // equation.
                            temp.xDelta = load.cosA;
                            temp.yDelta = load.sinA;
                            temp.value = load.lodVal;
                            temp.xForceValue = load.lodVal * load.cosA;
                            temp.yForceValue = load.lodVal * load.sinA;
                            xForceSunValue += temp.xForceValue;
                            yForceSunValue += temp.yForceValue;
                            arrayIn.Add(temp); 
                        }
                    }
                }

                // Placeholder for the no-load case. If no term was gathered, result[0] stays this
                // entry numbered 0 and result[1] stays null.
                result[0] = new SectionMethodResult(0, true);
                

                // 如果有力添加两个杆件的分离体平衡方程
                if (!isNoSupportForce)
                {
                    // Each of the two bars gets an unknown axial force N along a unit vector.
                    // Together with the summed known forces, the two vectors form a 2x2 system
                    // that is solved once the second vector is known.
                    for (int i = 0; i < 2; ++i)
                    {
                        Geo_Element eleOne = findElementWithEleNo(currentEleNo[i]);
                        result[i] = new SectionMethodResult(eleOne.no);
                        Geo_Joint joOne = findLeftJoint(eleOne);
                        Geo_Joint joTwo = joOne == eleOne.startJ ? eleOne.endJ : eleOne.startJ;
                        
                        // 求cos ：x/l，本来l是负的，因为求的是 -N 的cos 所以是负般正

                        //如果方程的未知数N的方向是第1个杆件的左上到右下方向(cosA,sinA)

                        if (isLeft)
                        {
                            // Unit vector along the solved bar into the cut joint: a bar in
                            // tension pulls the joint the other way, so N times it sums to the
                            // loads. Here the joint is the bar's left end, below its right end.
                            double distance = getDistance(joOne, joTwo);
                            result[i].xDelta = (joOne.x - joTwo.x) / distance;
                            result[i].yDelta = (joOne.y - joTwo.y) / distance;
                        }
                        else
                        {
                            double distance = getDistance(joOne, joTwo);
                            // Right free body: the vector is reversed, so it points from the bar's
                            // left joint toward its right joint.
                            result[i].xDelta = -(joOne.x - joTwo.x) / distance;

                            result[i].yDelta = -(joOne.y - joTwo.y) / distance;
                        }

                        
                        
                        // The system is solved only once, after the second bar's direction is set
                        // in this iteration.
                        if (i == 1) {
                            // 解二元一次方程组
                            double det2 = result[0].xDelta * result[1].yDelta - result[0].yDelta * result[1].xDelta;
                            // Cramer's rule for N0*d0 + N1*d1 = (Fx, Fy). For example, d0 = (1,
                            // 0), d1 = (0, 1), Fx = 3 and Fy = 4 give det2 = 1 and N0 = (3*1 -
                            // 4*0)/1 = 3. The two bars must not be parallel, since det2 is then
                            // zero.
                            result[0].value = (xForceSunValue * result[1].yDelta - yForceSunValue * result[1].xDelta) / det2;
                            result[0].xForceValue = result[0].value * result[0].xDelta;
                            result[0].yForceValue = result[0].value * result[0].yDelta;
                            // N1 is then back-substituted from the x equation. When the second bar
                            // is vertical its xDelta is about zero, so the y equation is used
                            // instead. In the example d1 has xDelta 0, so N1 = (4 - 3*0)/1 = 4.
                            if (!isEqual(result[1].xDelta, 0))
                            {
                                result[1].value = (xForceSunValue - result[0].value * result[0].xDelta) / result[1].xDelta;
                                result[1].xForceValue = result[1].value * result[1].xDelta;
                                result[1].yForceValue = result[1].value * result[1].yDelta;
                            }
                            else { // 竖直杆用y方向方程
                                result[1].value = (yForceSunValue - result[0].value * result[0].yDelta) / result[1].yDelta;
                                result[1].xForceValue = result[1].value * result[1].xDelta;
                                result[1].yForceValue = result[1].value * result[1].yDelta;
                            }
                        }
                    }
                }
                return arrayIn;  
            }else if (sectionEles[0] == 2) {//弯矩方程
                // Kind 2 takes moments about the point where two other cut bars meet. Only the
                // solved bar sectionEles[1] then has an unknown moment, so result holds a single
                // unknown.
                result = new SectionMethodResult[1];
                double sunMomentValue = 0.0;

                // 寻找分离体
                List<Geo_Joint> freeVertices = new List<Geo_Joint>();
                // The free body is the part on one side of the cut. judgeFreeBodyLeft then says
                // whether that part holds the solved bar's left joint.
                List<Geo_Element> freeEles = searchFreeBodyWithSection(sectionEles, ref freeVertices);
                isLeft = judgeFreeBodyLeft(freeVertices, ele);
                

                // 找交点 ： 在第2，3个元素中确定
                int indexForJoint = 3;
                // The moment centre comes from pairing sectionEles[2] with sectionEles[3]. While
                // virtualHinge returns a joint numbered -8, the next bar in the array is paired
                // with sectionEles[2] instead. The array must contain a pairing that yields
                // another number.
                Geo_Joint joCrossPoint = GraphMethod.virtualHinge(findElementWithEleNo(sectionEles[2]), findElementWithEleNo(sectionEles[indexForJoint]));
                while (joCrossPoint.no == -8) {
                    joCrossPoint = GraphMethod.virtualHinge(findElementWithEleNo(sectionEles[2]), findElementWithEleNo(sectionEles[++indexForJoint]));
                }

                // 求弯矩和
                foreach (Geo_Joint jo in freeVertices) {
                    // Each free-body joint with forces gives one term. Zero-valued forces are
                    // skipped, and a joint whose forces are all zero adds nothing.
                    List<Geo_JointForce> forces = findJointForceWithNo(jo);
                    if (forces.Count() != 0)
                    {
                        isNoSupportForce = false;
                        bool isNone = true;

                        // 构造一个节点的平衡矩阵
                        SectionMethodResult temp = new SectionMethodResult(forces[0].vertex.no);
                        

                        foreach (Geo_JointForce force in forces)
                        {
                            if (isEqual(force.lodVal, 0))
                            {
                                continue;
                            }

                            isNone = false;

                            //对于绝对力，先转换成弯矩值，再求和
                            if (force.lodDOF == 1)
                            {
                                //x方向力

                                temp.xForceValue += force.lodVal;
                                // An x force turns about the centre with a y lever arm, and a y
                                // force with an x arm. Each component therefore stores the other
                                // axis's signed offset, taken from getDelta.
                                temp.yDelta = getDelta(joCrossPoint, force.vertex, 2);
                                
                            }
                            else {

                                temp.yForceValue += force.lodVal;
                                temp.xDelta = getDelta(joCrossPoint, force.vertex, 1);

                            }
                        }
                        if (!isNone) { 
                            // getJoinMomentValue gives Fx*(y - cy) + Fy*(cx - x), the negative of
                            // the usual counterclockwise cross product, so clockwise moments count
                            // as positive. A y force of 10 at x = 2 about a centre at x = 0 gives
                            // 10*(0 - 2) = -20.
                            sunMomentValue += temp.getJoinMomentValue();
                            arrayIn.Add(temp);
                        }
                    }
                }

                // 左右条件引入
                //当前两根杆除去首杆杆号
                int[] currentEleNo = getArrayWithoutFirstElement(sectionEles);
                foreach (Geo_ElemLoad load in elemLoads)
                {
                    // Unlike kind 1, loads on any free-body bar or any cut bar count. The scalepos
                    // side filter applies only to loads on the solved bar.
                    if (freeEles.Contains(load.element) || currentEleNo.Contains(load.element.no))
                    {
                        if (load.element.no == sectionEles[1])
                        {
                            
                            if (isLeft)
                            {
                                if (load.scalepos > scalePos)
                                {
                                    continue;
                                }
                            }
                            else
                            {
                                if (load.scalepos < scalePos)
                                {
                                    continue;
                                }
                            }
                        }
                        isNoSupportForce = false;
                        SectionMethodResult temp = new SectionMethodResult(load.element.no, true);
                        temp.xForceValue = load.lodVal * load.cosA;
                        temp.yForceValue = load.lodVal * load.sinA;
                        // The lever arms are measured to the load's own point (load.x, load.y),
                        // using the same clockwise-positive sign rule as the joint forces.
                        temp.xDelta = getDelta(joCrossPoint, load.x, load.y, 1);
                        temp.yDelta = getDelta(joCrossPoint, load.x, load.y, 2);
                        temp.value = temp.xForceValue * temp.yDelta + temp.yForceValue * temp.xDelta;
                        sunMomentValue += temp.value;
                        arrayIn.Add(temp);
                    }
                }
                // Placeholder kept when nothing was gathered. Otherwise it is renumbered to the
                // solved bar and filled in below.
                result[0] = new SectionMethodResult(0, true);

                if (!isNoSupportForce)
                {
                    result[0].no = ele.no;
                    double cos,sin;
                    // yForceValue holds a sign of +1 or -1, not a force. It comes from
                    // isEleClockWise: whether a unit force from the bar's left joint to its right
                    // joint, applied at its start joint, turns clockwise about the centre. The
                    // sign is flipped below for a right free body.
                    result[0].yForceValue = isEleClockWise(ele, joCrossPoint, out cos, out sin);
                    if (isLeft)
                    {
                        result[0].xDelta = cos;
                        result[0].yDelta = sin;
                    }
                    else {
                        result[0].xDelta = -cos;
                        result[0].yDelta = -sin;
                        // -yxForce 
                        result[0].yForceValue *= -1;
                    }
                    // xForceValue holds the perpendicular distance from the centre to the bar's
                    // line, which is the lever arm of the unknown.
                    result[0].xForceValue = getDistance(joCrossPoint, ele);
                    // Moment balance N*sign*d + sum = 0 gives N = -sum/d*sign; because sign is ±1,
                    // multiplying by it equals dividing. For example, sum 10, d 2 and sign 1 give
                    // -5. The centre must not lie on the bar's line, where d is zero.
                    result[0].value = -sunMomentValue / result[0].xForceValue * result[0].yForceValue;
                }
                return arrayIn;
            }else if (sectionEles[0] == 3) {//剪力方程
                // Kind 3 balances the force components perpendicular to bar sectionEles[2]. Only
                // the solved bar's force contributes an unknown in that direction, so there is one
                // unknown.
                result = new SectionMethodResult[1];

                // 寻找分离体
                List<Geo_Joint> freeVertices = new List<Geo_Joint>();
                List<Geo_Element> freeEles = searchFreeBodyWithSection(sectionEles, ref freeVertices);
                isLeft = judgeFreeBodyLeft(freeVertices, ele);

                double verticalForce = 0;
                // angels is the unit vector (c, s) of bar sectionEles[2], pointing from its left
                // joint. Components are taken along it and along (-s, c), its 90-degree
                // counterclockwise turn.
                double[] angels = getAngelOfEle(findElementWithEleNo(sectionEles[2]));

                //竖向力求和
                foreach (Geo_Joint jo in freeVertices)
                {
                    List<Geo_JointForce> forces = findJointForceWithNo(jo);
                    if (forces.Count() != 0)
                    {
                        isNoSupportForce = false;
                        bool isNone = true;
                        // 构造一个节点的平衡矩阵
                        SectionMethodResult temp = new SectionMethodResult(forces[0].vertex.no);
                        

                        foreach (Geo_JointForce force in forces)
                        {
                            if (isEqual(force.lodVal, 0))
                            {
                                // As in kind 2, zero forces are skipped; a joint with only zero
                                // forces adds no term.
                                continue;
                            }
                            isNone = false;

                            //对于绝对力，分解成朝向杆件的相对力
                            if (force.lodDOF == 1)
                            {
                                //x方向力
                                temp.xForceValue += force.lodVal * angels[0];
                                // An x force Fx has component Fx*c along the bar and -Fx*s across
                                // it. A y force Fy has Fy*s along and Fy*c across. With a
                                // horizontal reference bar (c = 1, s = 0), the across part is just
                                // the y force.
                                temp.yForceValue += -force.lodVal * angels[1];
                            }
                            else
                            {
                                //y方向力
                                temp.xForceValue += force.lodVal * angels[1];
                                temp.yForceValue += force.lodVal * angels[0];//沿顺时针方向
                            }
                        }
                        if (!isNone) {
                            temp.xDelta = angels[0];
                            temp.yDelta = angels[1];
                            // value is the term's magnitude, used for display only. Only the
                            // across component, yForceValue, enters verticalForce.
                            temp.value = sqrtQuadraticSum(temp.xForceValue, temp.yForceValue);
                            verticalForce += temp.yForceValue;


                            arrayIn.Add(temp);
                        }
                    }
                }

                // 左右条件引入
                //当前两根杆除去首杆杆号
                int[] currentEleNo = getArrayWithoutFirstElement(sectionEles);
                foreach (Geo_ElemLoad load in elemLoads)
                {
                    if (freeEles.Contains(load.element) || currentEleNo.Contains(load.element.no))
                    {
                        
                        if (load.element.no == sectionEles[1]) {

                            if (isLeft)
                            {
                                if (load.scalepos > scalePos)
                                {
                                    continue;
                                }
                            }
                            else
                            {
                                if (load.scalepos < scalePos)
                                {
                                    continue;
                                }
                            }
                        }
                        isNoSupportForce = false;
                        SectionMethodResult temp = new SectionMethodResult(load.element.no, true);
                        // The load direction (cosA, sinA) is projected the same way: xDelta along
                        // the reference bar and yDelta across it. Each is then scaled by lodVal.
                        temp.xDelta = load.cosA * angels[0] + load.sinA * angels[1];
                        temp.yDelta = -load.cosA * angels[1] + load.sinA * angels[0];
                        temp.xForceValue = load.lodVal * temp.xDelta;
                        temp.yForceValue = load.lodVal * temp.yDelta;
                        temp.value = load.lodVal;
                        verticalForce += temp.yForceValue;
                        arrayIn.Add(temp);
                    }
                }

                result[0] = new SectionMethodResult(0, true);
                if (!isNoSupportForce)
                {
                    Geo_Element currentEle = findElementWithEleNo(sectionEles[1]);
                    result[0] = new SectionMethodResult(currentEle.no);
                    Geo_Joint joOne = findLeftJoint(currentEle);
                    Geo_Joint joTwo = joOne == currentEle.startJ ? currentEle.endJ : currentEle.startJ;

                    // The unknown's direction is the solved bar's unit vector pointing into its
                    // left joint for a left free body, and the reverse for a right one, as in kind
                    // 1.
                    double cos = 0, sin = 0;
                    
                    // 求cos ：x/l，本来l是负的，因为求的是 -N 的cos 所以是负般正（单根的）
                    if (isLeft)
                    {
                        double distance = getDistance(joOne, joTwo);
                        cos = (joOne.x - joTwo.x) / distance;
                        sin = (joOne.y - joTwo.y) / distance;
                    }
                    else
                    {
                        double distance = getDistance(joOne, joTwo);
                        cos = -(joOne.x - joTwo.x) / distance;

                        sin = -(joOne.y - joTwo.y) / distance;
                    }

                    // 求坐标轴参考方向与xy反向时的角度

                    result[0].xDelta = cos * angels[0] + sin * angels[1];
                    // yDelta is the across component of that direction, and the unknown is
                    // verticalForce divided by it. Example: horizontal reference bar, solved bar
                    // vertical from (0,0) up to (0,3), left side. Then sin = -1 and yDelta = -1,
                    // so a verticalForce of 6 gives -6. A solved bar parallel to the reference bar
                    // makes yDelta zero.
                    result[0].yDelta = -cos * angels[1] + sin * angels[0];
                    result[0].yForceValue = verticalForce;
                    result[0].value = verticalForce / result[0].yDelta;
                }

                return arrayIn;
            }
            // Any other kind gives a null result together with the empty list.
            result = null;
            return arrayIn;
        }
        /// <summary>
        /// 搜索以所选杆件为分割的分离体，并引入荷载，判断是否需要切割新的分割杆件。
        /// </summary>
        /// <param name="oldSectionEles">选中的分割杆件端点</param>
        /// <param name="freeBodyVertices">分离体节点</param>
        /// <returns>分离体中的作用所有分割杆件，不含中间的组成分割杆件</returns>
        public List<Geo_Element> searchFreeBodyWithSection(int[] oldSectionEles, ref List<Geo_Joint> freeBodyVertices)
        {
            // 清空杆件节点标记
            clearAllElmentsTag();
            // These calls come first because the search below uses each element's tag and each
            // joint's mark as visited flags.
            clearAllJointsTag();

            // 去掉分割杆件的序数
            int[] currentEleNo = getArrayWithoutFirstElement(oldSectionEles);
            List<Geo_Element> result = new List<Geo_Element>();

            // 固定起始节点
            Geo_Joint firstFreeJo = findElementWithEleNo(currentEleNo[1]).startJ;// 随便选的杆2的startJ
            // The search starts from the start joint of sectionEles[2]. Which side of the cut that
            // joint lies on decides which part becomes the free body, unless the swap below
            // applies.
            freeBodyVertices.Add(firstFreeJo);

            // 广度优先搜索连通界
            Queue<Geo_Joint> queue = new Queue<Geo_Joint>();
            queue.Enqueue(firstFreeJo);
            while (queue.Count() != 0)
            {
                Geo_Joint jo = queue.Dequeue();
                // Breadth-first walk over the adjacency lists. Each node gives a neighbouring
                // joint number (value) and the bar that joins them (eleNo). Cut bars are never
                // crossed, so the walk stays on one side of the cut. A bar's tag keeps it from
                // being added to the result twice.
                for (GNode gNode = jo.gRelativeJs.first; gNode != null; gNode = gNode.next)
                {
                    Geo_Element eleTemp = findElementWithEleNo(gNode.eleNo);
                    if (!eleTemp.tag && !currentEleNo.Contains(gNode.eleNo))
                    {
                        result.Add(eleTemp);
                        eleTemp.tag = true;
                        Geo_Joint joTemp = findJointWithNo(gNode.value);
                        if (!joTemp.mark)
                        {
                            queue.Enqueue(joTemp);
                            joTemp.mark = true;
                            freeBodyVertices.Add(joTemp);
                        }
                    }
                }
            }


            // 只要分割杆件为地杆 判断是否需要重新定义分离体
            if (isChangeFreeBody(freeBodyVertices))
            {
                // When isChangeFreeBody asks for it, the free body is replaced by its complement.
                getAnotherFreeBody(currentEleNo, ref result, ref freeBodyVertices);
            }
            return result;
        }

        /// <summary>
        /// 判断是否应该重新确定分离体的已知条件
        /// </summary>
        /// <param name="freeVertices">分离体节点集</param>
        /// <returns>返回分离体是否要重新修改</returns>
        public bool isChangeFreeBody(List<Geo_Joint> freeVertices)
        {
            // 如果有一个固定支座其中有一个节点属于分离体节点集则判定要重新确定分离体已定条件
            // 或者分离体元素个数大于节点总数
            if (supportForces == null)
            {
                // Without solved reactions, a free body that contains any support vertex asks for
                // the other side.
                foreach (Geo_Joint tempOne in freeVertices)
                {
                    foreach (Geo_Support support in supports)
                    {
                        if (support.vertex == tempOne)
                        {
                            return true;
                        }
                    }
                }
            }
            else if (freeVertices.Count() > vertices.Count() / 2)
            {
                // Once reactions are known, the side is swapped only when it has more than half of
                // the joints, using integer division. With 9 joints, 5 or more free joints cause a
                // swap.
                return true;
            }
            return false;
        }

        /// <summary>
        /// 找另一个分离端
        /// </summary>
        /// <param name="sectionEles">分割杆件</param>
        /// <param name="eles">分离体元素集</param>
        /// <param name="jos">分离体节点集</param>
        public void getAnotherFreeBody(int[] sectionEles, ref List<Geo_Element> eles, ref List<Geo_Joint> jos)
        {
            // Builds the complement: every bar that is neither in the free body nor cut, and every
            // joint not in it. Both ref lists are replaced rather than modified, so the caller's
            // variables receive the new lists.
            List<Geo_Element> anotherFreeEles = new List<Geo_Element>();
            List<Geo_Joint> anotherFreeJoints = new List<Geo_Joint>();
            foreach (Geo_Element tempOn in elements)
            {
                if (!eles.Contains(tempOn) && !sectionEles.Contains(tempOn.no))
                {
                    anotherFreeEles.Add(tempOn);
                }
            }
            foreach (Geo_Joint joint in vertices)
            {
                if (!jos.Contains(joint))
                {
                    anotherFreeJoints.Add(joint);
                }
            }
            eles = anotherFreeEles;
            jos = anotherFreeJoints;
            
        }

        /// <summary>
        /// 判断杆件的顺时针或逆时针
        /// </summary>
        /// <param name="element">选中杆件</param>
        /// <param name="joint">交点</param>
        /// <param name="cosA">x分量</param>
        /// <param name="sinA">y分量</param>
        /// <returns></returns>
        public int isEleClockWise(Geo_Element element, Geo_Joint joint, out double cosA, out double sinA)
        {
            // The left and right ends follow the same rule as findLeftJoint: the smaller x, or the
            // smaller y on a vertical bar.
            Geo_Joint left = null;
            Geo_Joint right = null;
            if (isEqual(element.startJ.x, element.endJ.x))
            {
                if (element.startJ.y < element.endJ.y)
                {
                    left = element.startJ;
                    right = element.endJ;
                }
                else
                {
                    left = element.endJ;
                    right = element.startJ;
                }
            }
            else if (element.startJ.x < element.endJ.x)
            {
                left = element.startJ;
                right = element.endJ;
            }
            else
            {
                left = element.endJ;
                right = element.startJ;
            }


            double length = getDistance(left, right);
            cosA = (right.x - left.x) / length;
            sinA = (right.y - left.y) / length;

            // This is the clockwise-positive moment about joint of the unit vector from the left
            // end to the right end, applied at the start joint: cosA*(start.y - joint.y) +
            // sinA*(joint.x - start.x). A result of exactly zero counts as counterclockwise.
            if (cosA * getDelta(joint, element.startJ, 2) + sinA * getDelta(joint, element.startJ, 1) > 0)
            {
                return 1;    // 顺时针
            }
            else
            {
                return -1;  // 逆时针
            }
        }

        /// <summary>
        /// 找出和所选节点有关的绝对外力
        /// </summary>
        /// <param name="vertices">所选节点</param>
        /// <returns>外力数组</returns>
        public List<Geo_JointForce> findJointForceWithNo(params Geo_Joint[] vertices)
        {
            // Collects every force whose vertex is one of the given joints, in jointForces order,
            // so appended reactions are included. Several forces at one joint are all returned.
            List<Geo_JointForce> resultArray = new List<Geo_JointForce>();

            // 遍历整个绝对外力集
            foreach (Geo_JointForce force in jointForces)
            {
                // 是否属于交点
                if (vertices.Contains(force.vertex))
                {
                    resultArray.Add(force);
                }
            }
            return resultArray;
        }

        /// <summary>
        /// 找单个杆件两根杆的交点
        /// </summary>
        /// <param name="ele1">杆件1</param>
        /// <param name="ele2">杆件2</param>
        /// <returns>交点</returns>
        public Geo_Joint findCrossPoint(Geo_Element ele1, Geo_Element ele2)
        {
            // Returns ele1's start joint when ele2 shares it. Otherwise it returns ele1's end
            // joint without checking that ele2 shares that one, so callers must pass two bars that
            // meet.
            if (ele1.startJ == ele2.startJ || ele1.startJ == ele2.endJ) {
                return ele1.startJ;
            }
            return ele1.endJ;
        }
        /// <summary>
        /// 求节点之间的距离
        /// </summary>
        /// <param name="jo1">节点1</param>
        /// <param name="jo2">节点2</param>
        /// <returns>距离</returns>
        public static double getDistance(Geo_Joint jo1, Geo_Joint jo2)
        {
            // 两点之间的距离
            double distance = Math.Sqrt((jo1.x - jo2.x) * (jo1.x - jo2.x) + (jo1.y - jo2.y) * (jo1.y - jo2.y));
            return distance;
        }

        /// <summary>
        /// Unsigned x offset. getYDistance does the same for y and does not read its lodDOF
        /// argument.
        /// </summary>
        public static double getXDistance(Geo_Joint jo1, Geo_Joint jo2)
        {
            double xDistance = Math.Abs(jo1.x - jo2.x);
            return xDistance;
        }

        /// <summary>
        /// 这个方向力矩本来是距离，由于单根杆会出现0，所以全部改成长度
        /// </summary>
        /// <param name="jo1"></param>
        /// <param name="jo2"></param>
        /// <param name="lodDOF"></param>
        /// <returns></returns>
        public static double getYDistance(Geo_Joint jo1, Geo_Joint jo2, int lodDOF)
        {
            double yDistance = Math.Abs(jo1.y - jo2.y);
            return yDistance;
        }

        /// <summary>
        /// 求点到杆件所在直线的距离
        /// </summary>
        /// <param name="jo">节点</param>
        /// <param name="ele">杆件</param>
        /// <returns>点到直线的距离</returns>
        public static double getDistance(Geo_Joint jo, Geo_Element ele)
        {
            // Distance from jo to the infinite line through the bar's two joints.
            double x1 = ele.startJ.x;
            double x2 = ele.endJ.x;
            double y1 = ele.startJ.y;
            double y2 = ele.endJ.y;
            if (!isEqual(x1, x2))
            {
                // The line is written as k*x + y + b = 0, where k is the negated slope and b makes
                // the start joint satisfy the equation. For a bar from (0,0) to (2,2), k = -1 and
                // b = 0, so the point (0,2) lies |0 + 2|/sqrt(2) ≈ 1.414 away.
                double k = (y2 - y1) / (x1 - x2);
                double b = -1 * k * x1 - y1;
                double distance = Math.Abs(k * jo.x + jo.y + b);
                distance /= Math.Sqrt(k * k + 1);
                return distance;
            }
            // A bar that is vertical by the isEqual test uses the horizontal offset alone.
            return Math.Abs(jo.x - x1);
        }

        /// <summary>
        /// 返回到点的距离：已知方向力方向
        /// </summary>
        /// <param name="jo"></param>
        /// <param name="ele"></param>
        /// <param name="lodDOF"></param>
        /// <returns></returns>
        public static double getDistance(Geo_Joint jo1, Geo_Joint jo2, int lodDOF)
        {
            // 返回方向力距离
            if (lodDOF == 1)
            {
                // Unsigned offset along the axis given by lodDOF: 1 means x, and any other value
                // means y.
                return Math.Abs(jo1.x - jo2.x);
            }
            else
            {
                return Math.Abs(jo1.y - jo2.y);
            }
        }
        /// <summary>
        /// 求出方向力辐向距离，也就是力矩方向的带方向的距离2，3
        /// </summary>
        /// <param name="jo1"></param>
        /// <param name="jo2"></param>
        /// <param name="lodDOF"></param>
        /// <returns></returns>
        public static double getDelta(Geo_Joint jo1, Geo_Joint jo2, int direction)
        {
            // 返回方向力距离
            if (direction == 1)
            {
                // The two axes subtract in opposite orders: x is jo1 minus jo2, but y is jo2 minus
                // jo1. With jo1 as the moment centre, Fx*getDelta(..., 2) + Fy*getDelta(..., 1) is
                // the clockwise-positive moment used throughout this class.
                return jo1.x - jo2.x;
            }
            else
            {
                return jo2.y - jo1.y;
            }
        }
        /// <summary>
        /// 用于返回分布力数据，x、y不能为节点等已知的变量
        /// </summary>
        /// <param name="jo1"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        public static double getDelta(Geo_Joint jo1, double x, double y, int direction)
        {
            // Same signs as the joint version, for a point given by coordinates, such as a bar
            // load's position.
            if (direction == 1)
            {
                return jo1.x - x;
            }
            else
            {
                return y - jo1.y;
            }
        }

        /// <summary>
        /// Same signs again, with the point taken from the load's x and y.
        /// </summary>
        public static double getDelta(Geo_Joint jo, Geo_ElemLoad load, int direction)
        {
            if (direction == 1)
            {
                return jo.x - load.x;
            }
            else {
                return load.y - jo.y;
            }
        }


        /// <summary>
        /// 求点到杆件上某点的距离
        /// </summary>
        /// <param name="jo">节点</param>
        /// <param name="ele">杆件</param>
        /// <param name="scalePos">杆件计算为起点的长度</param>
        /// <returns>点到杆件上某点的距离</returns>
        public static double getDistance(Geo_Joint jo, Geo_Element ele, double scalePos, int lodDOF)
        {
            // Measures along one axis to the point at fraction scalePos from the start joint. For
            // a bar from (0,0) to (4,2) with scalePos 0.5 the point is (2,1), so lodDOF 1 compares
            // against x = 2.
            Geo_Joint joOne = ele.startJ;
            Geo_Joint joTwo = ele.endJ;
            if (lodDOF == 1)
            {
                double xTemp = joOne.x + scalePos * (joTwo.x - joOne.x);
                return Math.Abs(jo.x - xTemp);
            }
            else
            {
                double yTemp = joOne.y + scalePos * (joTwo.y - joOne.y);
                return Math.Abs(jo.y - yTemp);
            }
        }

        /// <summary>
        ///  计算绝对外力的力矩
        /// </summary>
        /// <param name="vertex">交点</param>
        /// <param name="force">绝对外力</param>
        /// <returns>力矩</returns>
        public static double getForceMoment(Geo_Joint vertex, Geo_JointForce force)
        {
            // An x force uses the y offset as its arm and a y force uses the x offset, giving the
            // clockwise-positive moment. Any lodDOF other than 1 counts as y.
            double result = 0;
            if (force.lodDOF == 1)
            {
                result = getDelta(vertex, force.vertex, 2);
            }
            else
            {
                result = getDelta(vertex, force.vertex, 1);
            }
            return result * force.lodVal;
        }

        /// <summary>
        /// 计算相对荷载的力矩
        /// </summary>
        /// <param name="vertex">交点</param>
        /// <param name="force">相对荷载</param>
        /// <returns>力矩</returns>
        public static double getForceMoment(Geo_Joint vertex, Geo_ElemLoad force) {
            // The load's components are lodVal times cosA and lodVal times sinA. Each is
            // multiplied by the other axis's offset to the load point.
            double result = 0;
            double xForce = force.lodVal * force.cosA;
            double yforece = force.lodVal * force.sinA;
            result = xForce * getDelta(vertex, force, 2) + yforece * getDelta(vertex, force, 1);
            return result;
        }

        /// <summary>
        /// 获取杆件朝向单位方向的cos和sin
        /// </summary>
        /// <param name="ele">指定杆件</param>
        /// <returns>sin和cos数组</returns>
        public static double[] getAngelOfEle(Geo_Element ele)
        {
            // Unit vector from the bar's left joint to its other joint. For a bar between (0,0)
            // and (3,4) it is (0.6, 0.8).
            double[] angel = new double[2];
            Geo_Joint joOne = findLeftJoint(ele);
            Geo_Joint joTwo = joOne == ele.startJ ? ele.endJ : ele.startJ;
            double distance = getDistance(joOne, joTwo);
            angel[0] = (joTwo.x - joOne.x) / distance;
            angel[1] = (joTwo.y - joOne.y) / distance;
            return angel;
        }
        
        /// <summary>
        /// 重新整理杆件序列为以左边为首的序列。
        /// </summary>
        /// <param name="recordList">杆件序列之和</param>
        /// <returns>重新整理的杆件序列</returns>
        public static List<int[]> reprocessRecordList(List<int[]> recordList, List<int> supporList)
        {
            // Works on a copy, so removals do not shift the indices of recordList while it is
            // being read.
            List<int[]> fixRecordList = new List<int[]>(recordList.ToArray()) ;

            if (supporList != null)
            {
                // k counts the removals made so far as a negative number, so index i in recordList
                // sits at i + k in the copy. Removing entries 1 and then 3 of recordList removes
                // copy positions 1 and then 2.
                int k = 0;
                for (int i = 0; i < recordList.Count(); i++)
                {
                    int[] eles = recordList[i];
                    for (int j = 1; j < eles.Length; j++)
                    {
                        // A record is dropped when any of its bar numbers, from index 1 on, is a
                        // bar added at the supports. The kind at index 0 is not tested.
                        if (supporList.Contains(eles[j]))
                        {
                            fixRecordList.RemoveAt(i + k);
                            --k;
                            break;
                        }
                    }
                }
            }
            
            if (fixRecordList.Count() == 0)
            {
                return fixRecordList;
            }

            // recordMinList keeps the records already used as a reference. Each round picks the
            // shortest unused record and deletes every other record whose bars include all of its
            // bars. For records [1,4,5] and [2,4,5,7], only the first remains, since 4 and 5 both
            // occur in the second. The loop stops when findMinLengthArray returns -1.
            List<int[]> recordMinList = new List<int[]>();
            int index = findMinLengthArray(fixRecordList, ref recordMinList);
            while (index != -1) {
                fixRecordList = deleteRedundantSection(index, fixRecordList);
                index = findMinLengthArray(fixRecordList, ref recordMinList);
            }

            return fixRecordList;
        }

        /// <summary>
        /// 删除冗余项 ：单杆件首杆元素杆号选择元素不同但不影响求解的杆件序列
        /// </summary>
        /// <param name="index">redundant的索引</param>
        /// <param name="recordList">杆件队列</param>
        /// <returns>修整冗余项后的杆件队列</returns>
        public static List<int[]> deleteRedundantSection(int index, List<int[]> recordList)
        {
            // Bar numbers are compared without the kind entry and as sets: order does not matter,
            // and the other record may hold extra bars.
            List<int> reduIndex = new List<int>();
            List<int[]> restIntArray = new List<int[]>();
            int[] redundantIntArray = getArrayWithoutFirstElement(recordList[index]);
            for (int i = 0; i < recordList.Count(); i++)
            {
                if (i != index)
                {
                    restIntArray.Add(getArrayWithoutFirstElement(recordList[i]));
                }
            }
            for (int i = 0; i < restIntArray.Count(); i++)
            {
                bool isEqual = true;
                foreach (int j in redundantIntArray)
                {
                    if (!restIntArray[i].Contains(j))
                    {
                        isEqual = false;
                        break;
                    }
                }
                if (isEqual)
                {
                    // restIntArray skips the reference record, so positions at or after index map
                    // back by adding one. With index 2, rest position 2 is record 3.
                    reduIndex.Add(i < index ? i : i + 1);
                }
            }
            List<int[]> result = new List<int[]>();
            for (int i = 0; i < recordList.Count(); i++)
            {
                if (!reduIndex.Contains(i))
                {
                    result.Add(recordList[i]);
                }
            }
            return result;
        }

        /// <summary>
        /// 除去第一个元素的数组
        /// </summary>
        /// <param name="oldArray">旧数组</param>
        /// <returns>新数组</returns>
        public static int[] getArrayWithoutFirstElement(int[] oldArray)
        {
            // Callers pass arrays whose first entry is the kind, and the copy holds the rest, so
            // [2, 5, 7] gives [5, 7].
            int oldLength = oldArray.Length;
            int newLength = oldLength - 1;
            int[] newArray = new int[newLength];

            for (int i = 1; i < oldLength; ++i)
            {
                newArray[i - 1] = oldArray[i];
            }

            return newArray;
        }

        /// <summary>
        /// 找数列的最短数列
        /// </summary>
        /// <param name="recordList">数列集</param>
        /// <param name="recordMinList">已处理数列</param>
        /// <returns>所找的序列</returns>
        public static int findMinLengthArray(List<int[]> recordList, ref List<int[]> recordMinList)
        {
            // Returns -1 when there are fewer than two records or every record has already been
            // picked. This ends the loop in reprocessRecordList.
            if (recordList.Count() < 2 || recordMinList.Count() == recordList.Count())
            {
                return -1;
            }
            int indexMin = 0;
            List<int> ignoreIndex = new List<int>();
            for (int i = 0; i < recordList.Count(); i++)
            {
                // Records already in recordMinList, compared by content, are skipped. The starting
                // index moves past a skipped record found at its current position.
                if (isContainsEqual(recordList[i], recordMinList))
                {
                    ignoreIndex.Add(i);
                    if (i == indexMin)
                    {
                        ++indexMin;
                    }
                }
            }
            // Among the remaining records the first shortest one wins, since only a strictly
            // shorter length replaces it. The winner is added to recordMinList so later calls skip
            // it.
            int min = recordList[indexMin].Length;
            for (int i = indexMin; i < recordList.Count(); i++)
            {
                if (ignoreIndex.Contains(i))
                {
                    continue;
                }
                if (min > recordList[i].Length)
                {
                    indexMin = i;
                    min = recordList[i].Length;
                }
            }
            recordMinList.Add(recordList[indexMin]);
            return indexMin;
        }

        /// <summary>
        /// 检测有相同元素的两个数列
        /// </summary>
        /// <param name="a">数列1</param>
        /// <param name="b">数列2</param>
        /// <returns>返回是否有相同元素，true为相同</returns>
        public static bool isEqual(int[] a, int[] b)
        {
            // Two arrays are equal only with the same length and the same values in the same
            // order. This int[] overload sits beside the isEqual calls on doubles elsewhere in the
            // class.
            if (a.Length == b.Length)
            {
                for (int i = 0; i < a.Length; i++)
                {
                    if (a[i] != b[i])
                    {
                        return false;
                    }
                }
            }
            else
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 检测数列法元素是否在数列中
        /// </summary>
        /// <param name="a">数列1</param>
        /// <param name="list">数列集\</param>
        /// <returns>元素是否在数列中，true在数列中</returns>
        public static bool isContainsEqual(int[] a, List<int[]> list)
        {
            foreach (int[] b in list)
            {
                if (isEqual(a, b))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 获取杆件最左侧的节点
        /// </summary>
        /// <param name="element">所需节点的杆件</param>
        /// <returns>杆件最左侧的节点</returns>
        public static Geo_Joint findLeftJoint(Geo_Element element)
        {
            // The left joint has the smaller x. When the x values are equal by isEqual, the joint
            // with the smaller y is taken, so on a vertical bar the lower joint counts as left.
            if (isEqual(element.startJ.x, element.endJ.x))
            {
                if (element.startJ.y < element.endJ.y)
                {
                    return element.startJ;
                }
                else
                {
                    return element.endJ;
                }
            }
            else if (element.startJ.x < element.endJ.x)
            {
                return element.startJ;
            }
            return element.endJ;
        }

        /// <summary>
        /// 判断分离体是否为保留的左分离体
        /// </summary>
        /// <param name="freeVertices">分离体</param>
        /// <param name="element">被分离的杆件</param>
        /// <returns></returns>
        public static bool judgeFreeBodyLeft(List<Geo_Joint> freeVertices, Geo_Element element)
        {
            // The free body counts as the left one exactly when it contains the solved bar's left
            // joint.
            Geo_Joint left = findLeftJoint(element);
            if (freeVertices.Contains(left))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 交点处的力矩
        /// </summary>
        /// <param name="vertex">节点</param>
        /// <returns>节点处的力矩</returns>
        public double takeJoinMoment(Geo_Joint vertex)
        {
            // Sums the clockwise-positive moment about vertex of every joint force and every bar
            // load, including any reactions already appended to jointForces.
            double moment = 0;
            foreach (Geo_JointForce force in jointForces)
            {
                moment += getForceMoment(vertex, force);
            }
            foreach (Geo_ElemLoad load in elemLoads)
            {
                moment += getForceMoment(vertex, load);
            }
            return moment;
        }
        
        /// <summary>
        /// Sums all x components (direction 1) or all y components (any other direction) of joint
        /// forces and bar loads. A joint force counts only when its lodDOF equals direction
        /// exactly, while bar loads split on direction 1 versus anything else.
        /// </summary>
        public double takeJoinForce(int direction)
        {
            double take = 0;
            foreach (Geo_JointForce force in jointForces) {
                if (force.lodDOF == direction) {
                    take += force.lodVal;
                }
            }
            if (direction == 1)
            {
                foreach (Geo_ElemLoad load in elemLoads)
                {
                    take += load.lodVal * load.cosA;
                }
            }
            else {
                foreach (Geo_ElemLoad load in elemLoads)
                {
                    take += load.lodVal * load.sinA;
                }
            }
            return take;
        }

        /// <summary>
        /// 改变支座
        /// </summary>
        /// <returns></returns>
        public List<int> pretreatSupportInScection()
        {
            // 可移支座为固定+单杆支座
            if (supports.Count() == 2)
            {
                // Two supports, one with freeD 1 and the other with 11 or 101: hingeAndBarReaction
                // solves the reactions directly, and null is returned because no bars are added.
                if (supports[0].freeD == 1)
                {
                    if (supports[1].freeD == 11 || supports[1].freeD == 101) {
                        hingeAndBarReaction(supports[0], supports[1]);
                        return null;
                    }
                }
                
                else if (supports[1].freeD == 1)
                {
                    if (supports[0].freeD == 11 || supports[0].freeD == 101)
                    {
                        hingeAndBarReaction(supports[1],supports[0]);
                        return null;
                    }
                }              
            }
            // 坡道支座为三根平行杆
            else if (supports.Count() == 3)
            {
                // Three supports, either two with freeD 101 and one with 11 in the orders listed,
                // or a 101 followed by two 11s, go to threeBarReaction. The first argument is the
                // support whose freeD decides the directions, and the last is the one that takes
                // the first reaction.
                if (supports[0].freeD == 101)
                {
                    if (supports[1].freeD == 101)   // 101 101 11
                    {
                        if (supports[2].freeD == 11)
                        {
                            threeBarReaction(supports[0], supports[1], supports[2]);
                            return null;
                        }
                    } 
                    else if (supports[1].freeD == 11)
                    {
                        if (supports[2].freeD == 101)   // 101 11 101
                        {
                            threeBarReaction(supports[0],supports[2], supports[1]);
                            return null;
                        }
                        if (supports[2].freeD == 11)  //101 11 11
                        {
                            threeBarReaction(supports[1], supports[2],supports[0]);
                            return null;
                        }
                    }
                    
                }
                else if (supports[0].freeD == 11)
                {
                    // These three-support patterns starting with freeD 11 return null without
                    // solving anything, leaving supportForces null and adding no bars. Patterns
                    // not matched above fall through to the loop that adds bars.
                    if (supports[1].freeD == 101)
                    {
                        if (supports[2].freeD == 11)  //11 101 11
                        {
                            // 除非坡支座方向角与杆方向角相同为无解
                            // 也有可能为不可变体系
                            return null;
                        }
                        if (supports[2].freeD == 101)  //11 101 101
                        {
                            // 除非坡支座方向角与杆方向角相同为无解
                            // 也有可能为不可变体系
                            return null;
                        }
                    }
                    else if (supports[1].freeD == 11)
                    {
                        if (supports[2].freeD == 101) //11 11 101
                        {
                            // 已经知道两个方向力分量，判断力矩是否为0或力矩支座
                            // 10101,为可变体系
                            return null;
                        }
                    }
                }
            }

            // 经过分割处理的杆号记录
            List<int> wholeEles = new List<int>();

            // 记录前一个坡支座的顶点
            Geo_Joint preBarTopVertex = null;
            // Supports are handled in array order. preBarTopVertex remembers the joint reached at
            // the previous handled support, and each later one is linked to it by a new bar, so
            // the supports end up chained. Supports with any other freeD are skipped.
            foreach (Geo_Support support in supports)
            {
                if (support.freeD == 1)
                {
                    if (preBarTopVertex != null) {
                        // New bar numbers are one above the current largest. The maximum is read
                        // again each time, because addElement has just added to the list.
                        wholeEles.Add(addElement(preBarTopVertex, support.vertex, elements.Max(e => e.no) + 1));
                    }
                    preBarTopVertex = support.vertex;
                }else if (support.freeD == 101)
                {
                    // New joint and element numbers are taken as the largest number + 1, so they
                    // never clash with a drawn one.
                    int verIntMax = vertices.Max(v => v.no) + 1;
                    int eleIntMmax = elements.Max(e => e.no) + 1;
                    // freeD 101 adds a joint 0.1 below the support and a bar of kind 1001 from
                    // that joint to the support. freeD 11 below does the same with a joint 0.1 to
                    // the left.
                    Geo_Joint joOne = new Geo_Joint(verIntMax, support.vertex.x, support.vertex.y - 0.1);
                    if (preBarTopVertex != null)
                    {
                        // When a link bar is needed it takes eleIntMmax, and the support bar takes
                        // the next number. With a largest bar number of 7, the link is 8 and the
                        // support bar is 9.
                        wholeEles.Add(addElement(preBarTopVertex, joOne, eleIntMmax++));
                    }
                    preBarTopVertex = joOne;
                    vertices.Add(joOne);
                    Geo_Element eleOne = new Geo_Element(eleIntMmax, joOne, support.vertex, 1001);
                    elements.Add(eleOne);
                    wholeEles.Add(eleIntMmax);
                    // The new bar is entered in both joints' adjacency lists, so the gRelativeJs
                    // walks in searchFreeBodyWithSection and isFreeBody can cross it.
                    joOne.gRelativeJs.insertNode(support.vertex.no, eleIntMmax, 1, 1);
                    support.vertex.gRelativeJs.insertNode(verIntMax, eleIntMmax, 1, 1);

                }else if (support.freeD == 11)
                {
                    int verIntMax = vertices.Max(v => v.no) + 1;
                    int eleIntMmax = elements.Max(e => e.no) + 1;
                    Geo_Joint joOne = new Geo_Joint(verIntMax, support.vertex.x - 0.1, support.vertex.y);
                    if (preBarTopVertex != null)
                    {
                        wholeEles.Add(addElement(preBarTopVertex, joOne, eleIntMmax++));
                    }
                    preBarTopVertex = joOne;
                    vertices.Add(joOne);
                    Geo_Element eleOne = new Geo_Element(eleIntMmax, joOne, support.vertex, 1001);
                    elements.Add(eleOne);
                    wholeEles.Add(eleIntMmax);
                    joOne.gRelativeJs.insertNode(support.vertex.no, eleIntMmax, 1, 1);
                    support.vertex.gRelativeJs.insertNode(verIntMax, eleIntMmax, 1, 1);
                }
            }

            return wholeEles;

        }

        /// <summary>
        /// Solves three reactions from one moment balance and two force balances. A bar support
        /// with freeD 101 reacts in y with an x lever arm; any other reacts in x with a y arm.
        /// </summary>
        public void hingeAndBarReaction(Geo_Support hinge, Geo_Support bar){
            
            //找出未知反力
            int direction = 0;
            int freeDirection = 0;
            if (bar.freeD == 101)
            {
                direction = 1;
                freeDirection = 2;
            }
            else
            {
                direction = 2;
                freeDirection = 1;
            }

            double moment = takeJoinMoment(hinge.vertex);
            supportForces = new SuppportForce[3];
            double take = 0;
            // Moment balance about the hinge: the bar reaction R at its vertex adds
            // R*getDelta(hinge, bar, direction), so R = -M/arm. Example: a y load of -10 at x = 2,
            // hinge at x = 0, bar at x = 4 with freeD 101. Then M = 20, arm = 0 - 4 = -4 and R =
            // 5.
            take = -moment / getDelta(hinge.vertex, bar.vertex, direction);
            supportForces[0] = new SuppportForce(bar.vertex.no, freeDirection, take);
            // The bar reaction is appended to jointForces before the force sums below, so
            // takeJoinForce includes it. Reordering these steps would change the hinge reactions.
            // In the example, the hinge y reaction is -(-10 + 5) = 5.
            jointForces.Add(new Geo_JointForce(bar.vertex, freeDirection, take));
            take = -takeJoinForce(1);
            supportForces[1] = new SuppportForce(hinge.vertex.no, 1, take);
            jointForces.Add(new Geo_JointForce(hinge.vertex, 1, take));
            take = -takeJoinForce(2);
            supportForces[2] = new SuppportForce(hinge.vertex.no, 2, take);
            jointForces.Add(new Geo_JointForce(hinge.vertex, 2, take));
        }

        /// <summary>
        /// support3 takes the whole force sum along direction, support2 balances moments about
        /// support1 in freeDirection, and support1 balances what remains in freeDirection. A freeD
        /// of 101 on support1 makes direction x; any other value makes it y.
        /// </summary>
        public void threeBarReaction(Geo_Support support1, Geo_Support support2, Geo_Support support3){
            int direction =0;
            int freeDirection = 0;
            if (support1.freeD == 101) {
                direction = 1;
                freeDirection = 2;
            }
            else {
                direction = 2; freeDirection = 1;
            }

            supportForces = new SuppportForce[3];
            double take = -takeJoinForce(direction);
            supportForces[0] = new SuppportForce(support3.vertex.no, direction, take);
            jointForces.Add(new Geo_JointForce(support3.vertex, direction, take));

            // The arm is the offset across the two reactions' direction. Every added force so
            // far goes into the moment sum, including the reaction just appended.
            take = -takeJoinMoment(support1.vertex)/ getDelta(support1.vertex,support2.vertex,direction);
            supportForces[1] = new SuppportForce(support2.vertex.no, freeDirection, take);
            jointForces.Add(new Geo_JointForce(support2.vertex, freeDirection, take));

            // This sum includes support2's reaction appended just above, so support1 takes only
            // the remainder.
            take = -takeJoinForce(freeDirection);
            supportForces[2] = new SuppportForce(support1.vertex.no, freeDirection, take);
            jointForces.Add(new Geo_JointForce(support1.vertex, freeDirection, take));
        }

        /// <summary>
        /// Adds a bar of kind 1001 and links both joints in the adjacency lists. index must be a
        /// number no other bar has.
        /// </summary>
        public int addElement(Geo_Joint vertex1, Geo_Joint vertex2, int index) 
        {
            // The returned number is index itself, which pretreatSupportInScection stores in
            // supportEles.
            Geo_Element addEle = new Geo_Element(index, vertex1, vertex2, 1001);
            elements.Add(addEle);
            vertex1.gRelativeJs.insertNode(vertex2.no, index,1,1);
            vertex2.gRelativeJs.insertNode(vertex1.no, index, 1, 1);
            return index;
        }

        /// <summary>
        /// 判断是否为单杆条件，判断杆件的左右节点两端的剩余杆件
        /// </summary>
        /// <param name="deleteList">一个备选的杆件序列</param>
        /// <returns>返回所处的单杆类型</returns>
        public SingleRod isSingleRod(List<Geo_Element> deleteList)
        {
            // deleteList's first entry is the bar to solve. Two bars give NodeForceEquation, three
            // are passed to is3ElesOnePoint, and fewer than two give False.
            if (deleteList.Count() == 2)
            {
                // 单节点两杆件构成的刚体有两个力方向
                return SingleRod.NodeForceEquation;
            }
            else if (deleteList.Count() == 3)
            {
                return is3ElesOnePoint(deleteList[0], deleteList[1], deleteList[2]);
            }
            else if (deleteList.Count() > 3)
            {
                // With four or more bars, the second and third give a point through virtualHinge.
                // Every later bar must pass isCrossJointAndEle with that point, which may update
                // jo through ref, or the set is Never. If a point not numbered -8 also passes that
                // test with the solved bar, the set is Never too. Otherwise the point's mark
                // chooses OneDirectionForceEquation over MomentEquation.
                Geo_Joint jo = GraphMethod.virtualHinge(deleteList[1], deleteList[2]);
                // 判断是否为多杆件构成的刚体
                for (int i = 3; i < deleteList.Count(); ++i)
                {
                    if (!isCrossJointAndEle(deleteList[i], ref jo))
                    {
                        return SingleRod.Never;
                    }
                }
                // 多杆件构成的刚体判断是否属于单杆体系
                // 判断虚交点是否交于第一个杆
                if (jo.no != -8 && isCrossJointAndEle(deleteList[0], ref jo))
                {
                    return SingleRod.Never;
                }
                if(jo.mark)
                {
                    return SingleRod.OneDirectionForceEquation;
                }
                return SingleRod.MomentEquation;
            }
            return SingleRod.False;
        }

        public bool isFreeBody(Geo_Element solveEle)
        {
            // Joint marks serve as the visited flags of the breadth-first search below.
            this.clearAllJointsTag();
            Geo_Joint firstJoint = findJointWithNo(solveEle.startJ.no);
            Geo_Joint endJoint = findJointWithNo(solveEle.endJ.no);
            Queue<Geo_Joint> joints = new Queue<Geo_Joint>();
            joints.Enqueue(firstJoint);
            firstJoint.mark = true;
            while (joints.Count() != 0)
            {
                Geo_Joint node = joints.Dequeue();
                for (GNode gNode = node.gRelativeJs.first; gNode != null; gNode = gNode.next)
                {
                    // Returns false as soon as any reached joint lists the end joint as a
                    // neighbour. Returns true only if the whole reachable part is walked without
                    // meeting it. findSingleRod calls this on the clone after passing the
                    // candidate bars to deleteElement.
                    if (gNode.value == endJoint.no)
                    {
                        return false;
                    }
                    Geo_Joint jos = findJointWithNo(gNode.value);
                    if (!jos.mark)
                    {
                        jos.mark = true;
                        joints.Enqueue(jos);
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Depth-first enumeration of bar sets. At depth two or more, each call adds ele to
        /// deleteList and to the clone's deleted bars, then classifies the set. It then stops on
        /// Never, records the set when the solved bar is cut free, or goes deeper with the bars
        /// listed after ele. Every exit takes ele out of deleteList, calls recoverElement and
        /// lowers i.
        /// </summary>
        public void findSingleRod(ref int i, Geo_Element ele, List<Geo_Element> eleList, List<int[]> recordList, List<Geo_Element> deleteList, ref SectionMethod newMethod)
        {
            // Depth 6 is the cut-off. Depth 1 holds only the solved bar and depths 2 to 5 add one
            // bar each, so a set has at most five bars and a record at most six entries.
            ++i;                    // 单杆出现重合，迭代层数无限增加，默认退出的标准层数为6
            if (i == 6) {
                deleteList.Remove(ele);
                --i;
                return;
            }
            if (i > 1)
            {
                deleteList.Add(ele);            // 布尔杆件与荷载不在这判断
                newMethod.deleteElement(ele);   // 同上
                // A False result, or a case where isFreeBody fails, goes on to the deeper search
                // below with ele still in the set.
                SingleRod flag = isSingleRod(deleteList);
                if (flag == SingleRod.Never)
                {
                    deleteList.Remove(ele);
                    newMethod.recoverElement(ele);
                    --i;
                    return;
                }
                else if(flag ==SingleRod.NodeForceEquation)
                {
                    if (newMethod.isFreeBody(deleteList[0]))
                    {
                        // A record is the kind followed by the bar numbers in deleteList order,
                        // solved bar first. The kind is 1 here, 2 for MomentEquation and 3 for
                        // OneDirectionForceEquation, matching the kinds makeSolveEquations reads.
                        // Recording ends that branch, so no larger set containing it is tried.
                        int[] record = new int[deleteList.Count() + 1];
                        record[0] = 1;
                        for (int j = 1; j < deleteList.Count() + 1; ++j)
                        {
                            record[j] = deleteList[j - 1].no;
                        }
                        recordList.Add(record);
                        deleteList.Remove(ele);
                        newMethod.recoverElement(ele);
                        --i;
                        return;
                    }
                }
                else if(flag == SingleRod.MomentEquation)
                {
                    if (newMethod.isFreeBody(deleteList[0]))
                    {
                        int[] record = new int[deleteList.Count() + 1];
                        record[0] = 2;

                        for (int j = 1; j < deleteList.Count() + 1; ++j)
                        {
                            record[j] = deleteList[j - 1].no;
                        }
                        recordList.Add(record);
                        deleteList.Remove(ele);
                        newMethod.recoverElement(ele);
                        --i;
                        return;
                    }
                }else if (flag == SingleRod.OneDirectionForceEquation)
                {
                    if (newMethod.isFreeBody(deleteList[0]))
                    {
                        int[] record = new int[deleteList.Count() + 1];
                        record[0] = 3;
                        for (int j = 1; j < deleteList.Count() + 1; ++j)
                        {
                            record[j] = deleteList[j - 1].no;
                        }
                        recordList.Add(record);
                        deleteList.Remove(ele);
                        newMethod.recoverElement(ele);
                        --i;
                        return;
                    }
                }
            }
            // At depth 1 every candidate is tried. Deeper, removeElesBefore keeps only the bars
            // after ele, so each set is built in one order only. With candidates [A, B, C], the
            // branch at B tries only C.
            List<Geo_Element> tempList = new List<Geo_Element>(eleList.ToArray());
            if (i != 1)
            {
                tempList = removeElesBefore(ele, eleList);
            }
            foreach (Geo_Element tempEle in tempList)
            {
                // i is passed by reference, so each nested call raises it on entry and lowers it
                // on exit.
                findSingleRod(ref i, tempEle, tempList, recordList, deleteList, ref newMethod);
            }
            deleteList.Remove(ele);
            newMethod.recoverElement(ele);
            --i;
        }
        /// <summary>
        /// 用来去除当前迭代杆ele之前遍历的杆件集
        /// </summary>
        /// <param name="ele">已经遍历的杆件</param>
        /// <param name="eles">杆件集</param>
        /// <returns>剩余杆件集</returns>
        public static List<Geo_Element> removeElesBefore(Geo_Element ele, List<Geo_Element> eles)
        {
            // Returns the bars after the first one whose number matches ele's, compared by number
            // rather than by reference, or null when none matches. For [A, B, C, D] and B it
            // returns [C, D].
            List<Geo_Element> tempArr = new List<Geo_Element>(eles.ToArray());

            foreach (Geo_Element temp in eles)
            {
                if (ele.no == temp.no)
                {
                    // 如果与当前一样，判定已经为后面的杆件，返回tempArr和eles的配方列表
                    tempArr.Remove(temp);
                    return tempArr;
                }
                else
                {
                    // 如果是之前的一个元素，则在tempArr中删除当前遍历元素
                    tempArr.Remove(temp);
                }
            }

            return null;
        }

        /// <summary>
        /// Classifies a three-bar set, solved bar first. It uses the point where the second and
        /// third bars meet, as given by virtualHinge, and the mark flags of the joints it returns.
        /// </summary>
        public static SingleRod is3ElesOnePoint(Geo_Element ele1, Geo_Element ele2, Geo_Element ele3)
        {
            Geo_Joint virtualVertex = GraphMethod.virtualHinge(ele2, ele3);
            if (virtualVertex.no == -8)
            {
                // When that point is numbered -8, it is compared by coordinates with the point
                // from the first and second bars. If they are equal, a -8 number gives False and
                // any other OneDirectionForceEquation. If they differ, a mark on the first point
                // gives OneDirectionForceEquation, a mark on the second gives False, and neither
                // gives MomentEquation.
                Geo_Joint joTemp = GraphMethod.virtualHinge(ele1, ele2);
                if (isEqual(joTemp.x, virtualVertex.x) && isEqual(joTemp.y, virtualVertex.y))
                {
                    if (joTemp.no == -8)
                    {
                        return SingleRod.False;
                    }
                    
                    else { 
                        return SingleRod.OneDirectionForceEquation;
                    }

                }
                else if (virtualVertex.mark)   //如果平行线虚拟节点被隔开则判断为力方向求和单杆方程
                {
                    return SingleRod.OneDirectionForceEquation;
                }
                else if (joTemp.mark)
                {
                    return SingleRod.False;
                }
                return SingleRod.MomentEquation;
            }
            else
            {
                // Otherwise the set is Never when isCrossJointAndEle holds for the solved bar and
                // the point. If it does not, an unmarked point gives MomentEquation and a marked
                // one gives OneDirectionForceEquation.
                if (!virtualVertex.mark)
                {
                    if (isCrossJointAndEle(ele1, ref virtualVertex))
                    {
                        return SingleRod.Never;
                    }
                    return SingleRod.MomentEquation;
                }
                else
                {
                    if (isCrossJointAndEle(ele1, ref virtualVertex))
                    {
                        return SingleRod.Never;

                    }
                    return SingleRod.OneDirectionForceEquation;
                }
            }
        }
        /// <summary>
        /// 判断两个数的平方和开方（带着正负）
        /// </summary>
        /// <param name="a">参数1</param>
        /// <param name="b">参数2</param>
        /// <returns>返回a*a+b*b的开方</returns>
        public static double sqrtQuadraticSum(double a, double b)
        {
            // Math.Sqrt returns a non-negative value, so the result keeps no sign from a or b.
            return Math.Sqrt(a * a + b * b);
        }

        /// <summary>
        /// 二进制序列化深拷贝
        /// </summary>
        /// <returns>变量复制</returns>
        public SectionMethod Clone()
        {
            // Deep copy by a BinaryFormatter round trip. The object graph is written to a memory
            // stream, rewound to position 0 so Deserialize reads from the start, and read back as
            // a new SectionMethod. A joint referenced by several bars stays one shared object in
            // the copy.
            System.IO.MemoryStream RealStream = new System.IO.MemoryStream();
            System.Runtime.Serialization.Formatters.Binary.BinaryFormatter RealFormatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            RealFormatter.Serialize(RealStream, this);
            RealStream.Position = 0;
            return RealFormatter.Deserialize(RealStream) as SectionMethod;
        } 


        /// <summary>
        /// 记录方程式
        /// </summary>
        public class SectionMethodResult
        {
            /// <summary>
            /// 记录打印杆件的序数，杆件类型
            /// </summary>
            public static int indx;

            /// <summary>
            /// 标识输出第一个方程式
            /// </summary>
            public static bool isFirst; 
            
            /// <summary>
            /// 杆件编号
            /// </summary>
            public int no;

            /// <summary>
            /// 判断 是否为荷载元素（相对力）
            /// </summary>
            public bool isEleLoad;
            /// <summary>
            /// X方向力的值
            /// </summary>
            public double xForceValue;

            /// <summary>
            /// x方向力的辐向坐标
            /// </summary>
            public double xDelta;

            /// <summary>
            /// y方向力的值
            /// </summary>
            public double yForceValue;

            /// <summary>
            /// y方向力的辐向坐标
            /// </summary>
            public double yDelta;

            /// <summary>
            /// 方程右侧的值
            /// </summary>
            public double value;

            /// <summary>
            /// no is a joint number for joint forces, and a bar number for loads and unknowns.
            /// isEleLoad selects which label the output methods print.
            /// </summary>
            public SectionMethodResult(int no, bool isEleLoad = false)
            {
                this.no = no;
                this.isEleLoad = isEleLoad;
            }

            /// <summary>
            /// Sets the kind that ToString reads, for every instance at once.
            /// </summary>
            public static void setIndx(int[] sectionArray)
            {
                indx = sectionArray[0];
            }

            /// <summary>
            /// 求方程右侧值
            /// </summary>
            /// <returns>方程右侧值</returns>
            public double getJoinMomentValue()
            {
                // 绝对外力：力值*力矩值
                value = xForceValue * yDelta + yForceValue * xDelta;
                // The value is the same clockwise-positive moment as in the outer class, with the
                // stored deltas as lever arms.
                return value;
            }

            /// <summary>
            /// 将数值取绝对值的保留后N位
            /// </summary>
            /// <param name="m">要转换的数值</param>
            /// <returns>返回绝对值保留排位数的数</returns>
            public static double RoundAbs(double m)
            {
                // Rounds the absolute value to MathTools.n decimal places. The output methods
                // print the signs separately from these magnitudes.
                return Math.Round(Math.Abs(m), MathTools.n);
            }

            /// <summary>
            /// “力矩方程”的方程式
            /// </summary>
            /// <returns>旋转力矩方程</returns>
            public string outputOfForceEquation(int direction)
            {
                // Writes one signed term of an x or y force sum. The static isFirst is shared by
                // all instances: while it is true, a positive term gets no leading plus, and
                // writing any term sets it false. Nothing in this class sets it back to true. A
                // negative term always gets a minus sign.
                string temp = string.Empty;
                // 判断是否为接触力
                if (!isEleLoad)
                {
                    // 判断力的方向
                    if (direction == 1)
                    {
                        // 如果力值不为0
                        if (!isEqual(xForceValue, 0))
                        {
                            // 如果x方向力矩值为正
                            if (xForceValue > 0)
                            {
                                if (isFirst)
                                {
                                    isFirst = false;
                                    temp += RoundAbs(xForceValue);
                                }
                                else {
                                    temp = temp + "+" + RoundAbs(xForceValue);
                                }
                            }
                            else
                            {
                                temp = temp + "-" + RoundAbs(xForceValue);
                                isFirst = false;
                            }
                        }
                        else
                        {
                            if (isFirst)
                            {
                                isFirst = false;
                                temp += "0";
                            }else
                            {
                                temp += "+0";
                            }
                        }
                    }
                    else
                    {
                        if (!isEqual(yForceValue, 0))
                        {
                            if (yForceValue > 0)
                            {
                                if (isFirst)
                                {
                                    isFirst = false;
                                    temp += RoundAbs(yForceValue);
                                }else {
                                    temp = temp + "+" + RoundAbs(yForceValue);
                                }
                            }
                            else
                            {
                                temp = temp + "-" + RoundAbs(yForceValue);
                                isFirst = false;
                            }
                        }
                        else
                        {
                            if (isFirst)
                            {
                                isFirst = false;
                                temp += "0";
                            }
                            else
                            {
                                temp += "+0";
                            }
                        }
                    }
                    temp = temp + "(" + transformNoToVertexNo(no) + "点)";
                }
                else
                {

                    if (direction == 1)
                    {
                        // 相对力矩构成的扭矩
                        if (xForceValue >= 0){
                            // Load terms print value times the rounded delta, and the sign comes
                            // from the force component. A zero component counts as positive here.
                            if (isFirst)
                            {
                                isFirst = false;
                                temp += RoundAbs(value) + "*" + RoundAbs(xDelta);
                            }
                            else
                            {
                                temp = temp + "+" + RoundAbs(value) + "*" + RoundAbs(xDelta);
                            }
                        }else{
                            temp = temp + "-" + RoundAbs(value) + "*" + RoundAbs(xDelta);
                            isFirst = false;
                        }
                    }
                    else
                    {
                        if (yForceValue >= 0)
                        {
                            if (isFirst)
                            {
                                isFirst = false;
                                temp += RoundAbs(value) + "*" + RoundAbs(yDelta);
                            }
                            else
                            {
                                temp = temp + "+" + RoundAbs(value) + "*" + RoundAbs(yDelta);
                            }
                        }
                        else
                        {
                            temp = temp + "-" + RoundAbs(value) + "*" + RoundAbs(yDelta);
                            isFirst = false;
                        }
                    }
                    temp = temp + "(杆" + no + ")";
                }
                return temp;
            }

            /// <summary>
            /// “节点平衡”的方程式
            /// </summary>
            /// <returns>节点的力矩方程</returns>
            public string outputOfMomentEquation()
            {
                // Writes one moment term per non-zero component, as force times arm. A joint force
                // with xForceValue -3 and yDelta -2 has a product of 6, so its term is written as
                // 3*2, with a plus unless it comes first. A joint with both components zero prints
                // only its label.
                string temp = string.Empty;
                // 判断是否为接触力
                if (!isEleLoad)
                {
                    // 判断绝对x方向力是否为0，不为0则按++++输出
                    if (!isEqual(xForceValue, 0))
                    {
                        // 如果x力矩值为正
                        if (xForceValue * yDelta > 0)
                        {
                            // The term's sign is the sign of the moment, not of the force.
                            if (isFirst)
                            {
                                isFirst = false;
                                temp += RoundAbs(xForceValue) + "*" + RoundAbs(yDelta);
                            }
                            else
                            {
                                temp = temp + "+" + RoundAbs(xForceValue) + "*" + RoundAbs(yDelta);
                            }
                        }else{
                            temp = temp + "-" + RoundAbs(xForceValue) + "*" + RoundAbs(yDelta);
                            isFirst = false;
                        }
                    }
                    // 判断绝对y方向力是否为0，不为0则按输出
                    if (!isEqual(yForceValue, 0))
                    {
                        // 如果力矩值为正
                        if (yForceValue * xDelta > 0)
                        {
                            if (isFirst)
                            {
                                isFirst = false;
                                temp += RoundAbs(yForceValue) + "*" + RoundAbs(xDelta);
                            }
                            else
                            {
                                temp = temp + "+" + RoundAbs(yForceValue) + "*" + RoundAbs(xDelta);
                            }
                        }
                        else
                        {
                            temp = temp + "-" + RoundAbs(yForceValue) + "*" + RoundAbs(xDelta);
                            isFirst = false;
                        }
                    }
                    temp = temp + "(" + transformNoToVertexNo(no) + "点)";
                }
                else
                {

                    if (!isEqual(xForceValue, 0))
                    {
                        // 如果x力矩值为正
                        if (xForceValue * yDelta > 0)
                        {
                            if (isFirst)
                            {
                                isFirst = false;
                                temp += RoundAbs(xForceValue) + "*" + RoundAbs(yDelta);
                            }
                            else
                            {
                                temp = temp + "+" + RoundAbs(xForceValue) + "*" + RoundAbs(yDelta);
                            }
                        }
                        else
                        {
                            temp = temp + "-" + RoundAbs(xForceValue) + "*" + RoundAbs(yDelta);
                            isFirst = false;
                        }
                    }
                    if (!isEqual(yForceValue, 0))
                    {
                        if (yForceValue * xDelta > 0)
                        {
                            if (isFirst)
                            {
                                isFirst = false;
                                temp += RoundAbs(yForceValue) + "*" + RoundAbs(xDelta) ;
                            }
                            else
                            {
                                temp = temp + "+" + RoundAbs(yForceValue) + "*" + RoundAbs(xDelta);
                            }
                        }
                        else
                        {
                            temp = temp + "-" + RoundAbs(yForceValue) + "*" + RoundAbs(xDelta);
                            isFirst = false;
                        }
                    }
                    temp = temp + "(杆" + no + ")";
                }

                return temp;
            }
            /// <summary>
            ///  “单杆”的方程式，固定向量力方向的单杆方程
            /// </summary>
            /// <returns>单杆的轴力方程</returns>
            public string outputOfOneDirectionEquation()
            {
                // Writes one term of the across-force sum from yForceValue alone, labelled with
                // the joint or the bar. A zero component prints 0 with no label.
                string temp = string.Empty;
                
                if (!isEqual(yForceValue, 0))
                {
                    
                    if (yForceValue > 0)
                    {
                        if (isFirst)
                        {
                            isFirst = false;
                            temp += RoundAbs(yForceValue);
                        }
                        else
                        {
                            temp = temp + "+" + RoundAbs(yForceValue);
                        }

                        // 是否为绝对力
                        if (!isEleLoad)
                        {
                            temp = temp + "(点" + transformNoToVertexNo(no) + ")";
                        }
                        else
                        {
                            temp = temp + "(杆" + no + ")";
                        }
                    }
                    else
                    {
                        temp = temp + "-" + RoundAbs(yForceValue);
                        isFirst = false;
                        // 是否为绝对力
                        if (!isEleLoad)
                        {
                            temp = temp + "(点" + transformNoToVertexNo(no) + ")";
                        }
                        else
                        {
                            temp = temp + "(杆" + no + ")";
                        }
                    }
                }
                else
                {

                    if (isFirst)
                    {
                        isFirst = false;
                        temp += "0";
                    }
                    else
                    {
                        temp += "+0";
                    }
                }

                return temp;
            }

            /// <summary>
            /// 选择性的调用三个方程
            /// </summary>
            /// <returns></returns>
            public override string ToString()
            {
                // Kind 1 prints the x equation only, kind 2 the moment term, and every other kind,
                // including 3, the across-force term.
                string result = string.Empty;
                if (indx == 1)
                {
                    result = "X方向:" + outputOfForceEquation(1);
                }else if (indx == 2)
                {
                    result = outputOfMomentEquation();
                }
                else
                {
                    result = outputOfOneDirectionEquation();
                }
                return result;
            }

            /// <summary>
            /// 格式转换
            /// </summary>
            /// <param name="no"></param>
            /// <returns></returns>
            public static string transformNoToVertexNo(int no)
            {
                return MathTools.ConvertAscii(64 + no);
            }
        }

        // 支反力方程
        [Serializable]
        public class SuppportForce
        {
            /// <summary>
            /// Joint number, axis (1 for x, 2 for y) and value of one solved support reaction, kept
            /// for display.
            /// </summary>
            private int joNo;
            private int lodDOF;
            private double value;

            public SuppportForce(int joNo, int lodDOF, double value)
            {
                this.joNo = joNo;
                this.lodDOF = lodDOF;
                this.value = value;
            }

            public override string ToString()
            {
                // Any lodDOF other than 1 or 2 prints no axis label. The value is rounded by
                // MathTools.round and followed by a newline.
                string result = "点" + SectionMethodResult.transformNoToVertexNo(joNo) + " ";
                switch (lodDOF)
                {
                    case 1:
                        result += "X方向力: ";
                        break;
                    case 2: result += "Y方向力: ";
                        break;
                }
                result += MathTools.round(value) + "\n";

                return result;
            }
        }

        /// <summary>
        /// findSingleRod turns NodeForceEquation, MomentEquation and OneDirectionForceEquation into
        /// record kinds 1, 2 and 3. It stops a branch on Never and keeps searching deeper on False.
        /// </summary>
        public enum SingleRod
        {
            MomentEquation = 0,
            NodeForceEquation,
            OneDirectionForceEquation,
            False,
            Never
        }
    }
}
