/*
 * Builds and solves the displacement-method equations for a frame held in a PostMethod structure.
 * DM_Joint objects, each with a linked list of DMNode neighbours, map the structure's joints and
 * mark which members meet rigidly. On construction, preTreat locks the rotation of rigid joints,
 * then loads every joint in x and then in y and groups linked joints with equal non-zero
 * displacement into translational restraints. freshStruc renumbers the degrees of freedom after
 * each locking step. Each restraint then gets a cloned unit structure, and solveDisplacementMethod
 * turns the reactions of these and of the loaded structure into a linear system.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace AlgorithmUsingPostMethod
{
    /// <summary>
    /// 使用 算法 类进行位移法运算
    /// </summary>
    [Serializable]
    public class DM_Joint
    {
        /// <summary>
        /// 节点序号
        /// </summary>
        public int no;
        /// <summary>
        /// 保留的结构节点号（数组索引）
        /// </summary>
        public int[] postJoNos;
        /// <summary>
        /// 相连的节点
        /// </summary>
        public DMList gRelativeJs;
        /// <summary>
        /// 是否有支座（此方法中
        /// </summary>
        public bool isSupport;
        /// <summary>
        /// 若是有支座，其类型，与POST法相统一
        /// </summary>
        public int supportIndx;

        /// <summary>
        /// Search flags for searchEqualDispJos: tag means the joint is already in a group, or has
        /// zero displacement, for the current direction; mark means it was compared and rejected
        /// during the current start. clearAllJosMark and clearAllJosTag reset them.
        /// </summary>
        public bool mark;
        public bool tag;

        /// <summary>
        /// All incoming numbers are one-based and are stored minus one, so no, postJoNos, neighbour
        /// joints and element numbers become array indices; row k of linkInfos gives link1 and
        /// link2 for neighbour k. For example no = 3 is stored as 2 and prints as "C".
        /// </summary>
        public DM_Joint(int no, int[] postJoNos, int[] adjacentJos, int[] eleNos, int[,] linkInfos, int spIndex)
        {
            this.no = no - 1;
            this.supportIndx = spIndex;
            gRelativeJs = new DMList();
            int l = postJoNos.Length;
            this.postJoNos = new int[l];
            for (int i = 0; i < l; i++)
            {
                this.postJoNos[i] = postJoNos[i] - 1;
            }
            // temp starts at the empty list's null head; the first neighbour replaces gRelativeJs
            // with a list headed by it and later ones are appended at the tail, so list order
            // follows adjacentJos; with no neighbours the list stays empty.
            DMNode temp = gRelativeJs.first;
            for (int i = 0; i < adjacentJos.Length; i++)
            {
                DMNode newNode = new DMNode(adjacentJos[i] - 1, eleNos[i] - 1, linkInfos[i, 0], linkInfos[i, 1]);
                if (i == 0)
                {
                    gRelativeJs = new DMList(newNode);
                    temp = newNode;
                }
                else
                {
                    temp.next = newNode;
                    temp = newNode;
                }
            }
            mark = false;
        }
        /// <summary>
        /// Unlike the other constructor, no is stored as given without subtracting one, and
        /// postJoNos stays null.
        /// </summary>
        public DM_Joint(int no)
        {
            this.no = no;
            gRelativeJs = new DMList();
            mark = false;
        }
        /// <summary>
        /// Walks the neighbour list to its end; preTreat and searchEqualDispJos treat a count of 1
        /// as a single-member end joint and skip it.
        /// </summary>
        public int getChildCount()
        {
            int result = 0;
            DMNode current = gRelativeJs.first;
            while(current != null)
            {
                result++;
                current = current.next;
            }
            return result;
        }

        public override string ToString()
        {
            // Turns the zero-based number into a letter: 0 gives "A", 2 gives "C".
            return ((char)('A' + no)).ToString();
        }
    }
    [Serializable]
    public class DMNode
    {
        /// <summary>
        /// value is the zero-based index of the neighbouring DM_Joint and eleNo the zero-based
        /// element joining the two; preTreat and getRigidPostJoIndex test link1 == 0 to find rigid
        /// members.
        /// </summary>
        public int value;
        //其对应的杆件
        public int eleNo;
        //与其类型
        public int link1;//0刚性
        public int link2;
        public DMNode next;
        public DMNode(int value, int eleNo, int link1, int link2)
        {
            this.value = value;
            this.eleNo = eleNo;
            this.link1 = link1;
            this.link2 = link2;
            this.next = null;
        }
    }
    /// <summary>
    /// 链表结构
    /// </summary>
    [Serializable]
    public class DMList
    {
        /// <summary>
        /// Head of the singly linked neighbour list; null means no neighbours, for which
        /// getChildCount returns 0.
        /// </summary>
        public DMNode first;
        public DMList(DMNode first)
        {
            this.first = first;
        }
        public DMList()
        {
            this.first = null;
        }
    }

    /// <summary>
    /// 额外增加的约束信息
    /// </summary>
    public class AdditionalRestrict
    {
        /// <summary>
        /// 位移类型，约束类型与POST相统一
        /// </summary>
        public int indx;
        /// <summary>
        /// 这些节点是连在一起的
        /// </summary>
        public List<int> dmJoNos;
        /// <summary>
        /// 包含的杆件序号
        /// </summary>
        public List<int> containedEles;
        /// <summary>
        /// indx uses the codes seen in freshStruc and outputAdditionalRestricts: 1 horizontal, 2
        /// vertical translation, 3 rotation. Rotation restraints come from the two-argument
        /// constructor with exactly one joint; translational ones start empty and are filled by
        /// searchEqualDispJos.
        /// </summary>
        public AdditionalRestrict(int indx)
        {
            this.indx = indx;
            this.dmJoNos = new List<int>();
            this.containedEles = new List<int>();
        }
        public AdditionalRestrict(int indx, int joNo)
        {
            this.indx = indx;
            this.dmJoNos = new List<int>();
            this.dmJoNos.Add(joNo);
            this.containedEles = new List<int>();
        }
    }
    /// <summary>
    /// 位移法求结构内力。
    /// 采用此法实际上就确定了型约束的铰接杆件和链杆支座的位置，即只有函数的输入参数为可移动节点时才可使用。
    /// 即：给可移动节点编号、输入其节点的链接信息，即可使用位移法求解。该问题避免了POST法中繁琐的几何构造分析。
    /// </summary>
    public class DisplacementMethod
    {
        public bool isMobileJoint;

        /// <summary>
        /// 按编号进行排序，索引对应节点号
        /// </summary>
        public DM_Joint[] joints;
        /// <summary>
        /// 额外添加的约束序列
        /// </summary>
        public List<AdditionalRestrict> addRestricts;
        /// <summary>
        /// 输入结构
        /// </summary>
        public PostMethod dmStruc;
        /// <summary>
        /// 内置算法结构
        /// </summary>
        public PostMethod[] unitStrucs;
        /// <summary>
        /// 节点数量
        /// </summary>
        public int numJoint { get { return joints.Length; } }
        /// <summary>
        /// P1、P2...未知量数量
        /// </summary>
        public int m { get { return addRestricts.Count(); } }
        /// <summary>
        /// 系数矩阵
        /// </summary>
        public Matrix dmCoef;
        /// <summary>
        /// 常数项矩阵
        /// </summary>
        public Matrix dmConst;
        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="joints">可移动节点</param>
        /// <param name="struc">结构</param>
        public DisplacementMethod(DM_Joint[] joints, PostMethod struc)
        {
            // preTreat runs at once, so after construction dmStruc has locked and renumbered
            // degrees of freedom and addRestricts and unitStrucs are filled;
            // solveDisplacementMethod can be called next.
            this.joints = joints;
            dmStruc = struc;
            addRestricts = new List<AdditionalRestrict>();
            preTreat();
        }

        /// <summary>
        /// Tolerance for isEqual when comparing joint displacements.
        /// </summary>
        public static double Eps
        {
            get
            {
                return 0.0001;
            }
        }

        /// <summary>
        /// 计算内部中间类
        /// </summary>
        public void preTreat()
        {
            //修改荷载
            ElemLoad[] temp = dmStruc.eleLoads;
            // The original loads are kept here and put back at the end of preTreat, since the
            // steps between replace them with probing and unit loads.
            JointLoad[] temp1 = dmStruc.jointLoads;
            for (int i = 0; i < numJoint; i++)
            {
                //铰接节点不管它，只处理刚节点
                DM_Joint currentJo = joints[i];
                //单连接节点恒为铰接节点，非铰接节点单独作为一个节点编号时会取1，至少存在两根相连的杆件
                if (currentJo.getChildCount() == 1)
                {
                    // A joint with one member gets no rotation restraint.
                    continue;
                }
                //存在两端支座，两端支座在结构位移法解法中节点位移必为零
                if (currentJo.supportIndx > 1 && currentJo.supportIndx < 5)
                {
                    continue;
                }
                // Only members joined rigidly (link1 == 0) are collected; a joint with fewer than
                // two of them is dropped without changing the structure.
                AdditionalRestrict current = new AdditionalRestrict(3, currentJo.no);
                for (DMNode node = currentJo.gRelativeJs.first; node != null; node = node.next)
                {
                    //总输入了刚性节点的控制编号
                    if (node.link1 == 0)
                    {
                        //输入该节点关联的杆件（该刚节点）
                        current.containedEles.Add(node.eleNo);
                    }
                }
                //刚节点存在两个及两个以上的相连杆件
                if (current.containedEles.Count > 1)
                {
                    //选取结构编号更大的节点
                    int index = getRigidPostJoIndex(currentJo);
                    //不对elements属性进行赋值，对joints指针进行赋值，相当于该语句与DM_Joint创造方式无关。
                    //创建独立的结构存放修改后的结构信息
                    //增加一个约束
                    dmStruc.joints[index].GDOF[2] = 0;
                    //添加一个对应的基本解法
                    addRestricts.Add(current);
                }
            }
            //保存并清除内力荷载
            dmStruc.eleLoads = new ElemLoad[0];
            //如果不是温度变化荷载，实际上指的是移动集中力
            if (!dmStruc.isTemperatureLoad)
            {
                //根据上方语句节点约束更新继数字构造
                freshStruc();
                //计算各种外力竖向作用在各个节点上的响应（确定截面位置）
                dmStruc.jointLoads = new JointLoad[numJoint];
                // freshStruc has just numbered the DOFs with the rotation locks in place. Joint i
                // gets a horizontal load of size i + 1 at its first post joint, 1 for joint 0 and
                // 2 for joint 1, so that the solved x displacements show which joints move
                // together.
                for (int i = 0; i < numJoint; i++)
                {
                    dmStruc.jointLoads[i] = new JointLoad(joints[i].postJoNos[0] + 1, 1, i + 1);
                }
                // Solves the probing case; setRodStruc then reads the x displacements it leaves in
                // dmStruc.
                dmStruc.matrixDisplacementMethod();
                //将2方向的约束转化为1方向的约束
                setRodStruc(1);
                //把该方向的约束时的节点位移量给算出来
                //（实际上就是内力图的叠加）
                freshStruc();
                // The horizontal groups just found are already locked by freshStruc, so this
                // vertical pass, again with size i + 1 at joint i, runs with those x movements
                // held before setRodStruc(2) groups by y.
                for (int i = 0; i < numJoint; i++)
                {
                    dmStruc.jointLoads[i] = new JointLoad(joints[i].postJoNos[0] + 1, 2, i + 1);
                }
                dmStruc.matrixDisplacementMethod();
                setRodStruc(2);
                //对于下部节点正荷载，上部节点负荷载作为约束的情况，计算另一方向的响应没有实际意义
                //由于1方向上的约束是负1方向相等，2方向的本质是1方向的变形量，因此不会自动重叠
            }
            //计算各个构件转动不会引起的节点位移
            freshStruc();
            // The last freshStruc has applied every restraint, including the vertical ones. Joint
            // loads are emptied before cloning; with a temperature load the two probing passes are
            // skipped and only rotation restraints exist.
            dmStruc.jointLoads = new JointLoad[0];
            //每一个约束下的结构
            unitStrucs = new PostMethod[m];
            for (int i = 0; i < m; i++)
            {
                // Each clone takes the locked numbering; isTemperatureLoad is cleared so it
                // carries only the unit-displacement element loads set next, one clone per
                // restraint in addRestricts order.
                unitStrucs[i] = dmStruc.Clone();
                unitStrucs[i].isTemperatureLoad = false;
                setUnitStructureDisp(unitStrucs[i], addRestricts[i]);
            }
            //恢复结构荷载
            dmStruc.jointLoads = temp1;
            // dmStruc ends with its original loads but the locked DOFs, the state
            // solveDisplacementMethod solves for the free terms.
            dmStruc.eleLoads = temp;
        }
        /// <summary>
        /// 解出位移法方程
        /// </summary>
        /// <returns>存储P1、P2...的矩阵</returns>
        public Matrix solveDisplacementMethod()
        {
            dmCoef = new Matrix(m);
            dmConst = new Matrix(m, 1);
            for (int i = 0; i < m; i++)
            {
                // Unit structure i is solved once, before the reactions of restraints j >= i are
                // read from it.
                unitStrucs[i].matrixDisplacementMethod();
                for (int j = i; j < m; j++)
                {
                    int type = addRestricts[j].indx;
                    // Entry (i, j) is the reaction in restraint j (passed one-based) when
                    // restraint i is given its unit displacement; rotation reactions are
                    // sign-flipped.
                    dmCoef[i, j] = getRestrictReaction(unitStrucs[i], type, j + 1);
                    //方向相反
                    if (type == 3)
                    {
                        dmCoef[i, j] *= -1;
                    }
                }
            }
            // Only the upper triangle was computed; it is copied below the diagonal, relying on
            // the reciprocal theorem for the symmetric stiffness coefficients.
            for (int i = 0; i < m; i++)
            {
                for (int j = i; j < m; j++)
                {
                    dmCoef[j, i] = dmCoef[i, j];
                }
            }
            // The loaded, restrained structure gives the free terms, the restraint reactions under
            // the real loads.
            dmStruc.matrixDisplacementMethod();
            for (int i = 0; i < m; i++)
            {
                int type = addRestricts[i].indx;
                dmConst[i, 0] = getRestrictReaction(dmStruc, type, i + 1);
                //方向相反
                if (type == 3)
                {
                    dmConst[i, 0] *= -1;
                }
            }
            Matrix minusConst = new Matrix(m, 1);
            for (int i = 0; i < m; i++)
            {
                minusConst[i, 0] = -dmConst[i, 0];
            }
            // Solves coef · Z = −const; with one unknown, coef 2 and const −4 give Z = 2. The
            // result follows addRestricts order, and null is returned when the solver reports
            // failure.
            LEquations forceEquations = new LEquations(dmCoef, minusConst);
            Matrix result = new Matrix(m, 1);
            if (forceEquations.GetRootsetDjn(result))
            {
                return result;
            }

            return null;

        }
        /// <summary>
        /// 获取某约束在某结构中的约束力（广义约束力，包括约束力矩）
        /// </summary>
        /// <param name="struc"></param>
        /// <param name="displacementType"></param>
        /// <param name="restrictNo"></param>
        /// <returns></returns>
        public double getRestrictReaction(PostMethod struc, int displacementType, int restrictNo)
        {
            // restrictNo is one-based; callers pass the restraint's own indx as displacementType.
            AdditionalRestrict restrict = addRestricts[restrictNo - 1];
            //校对约束类型
            if (displacementType == 3)
            {
                // A rotation restraint reads the moment reaction at the rigid post joint,
                // converted back to a one-based number.
                int index = getRigidPostJoIndex(joints[restrict.dmJoNos[0]]);
                return struc.getEndReaction(3, index + 1);
            }
            else
            {
                List<int> eles = restrict.containedEles;
                //单杆约束实际上是合力(n为杆件数量)
                //单连接属性几乎不会出现0
                if (eles.Count() == 0)
                {
                    // A group without contained elements holds one joint, so the support reaction
                    // at its first post joint is used directly.
                    return struc.getEndReaction(displacementType, joints[restrict.dmJoNos[0]].postJoNos[0] + 1);
                }
                //多杆约束需要力的传递，注意：虽然hashset的contains函数可以将时间复杂度降到O(1)，但是本身hashset还需要花O(n)的时间重造，因此还是用list的*节省时间和主存
                double ForceSum = 0;
                // For a larger group the reaction is the sum of end forces of members that leave
                // the group, those not in containedEles; members inside it cancel.
                List<int> jos = restrict.dmJoNos;
                foreach (var jo in jos)
                {
                    DM_Joint currentJo = joints[jo];
                    for (DMNode node = currentJo.gRelativeJs.first; node != null; node = node.next)
                    {
                        if (!eles.Contains(node.eleNo))
                        {
                            //需要得到杆端作用力，查找节点信息得到杆端编号，从而得到与杆件关联的节点（不遗漏相关的节点）
                            Element thisEle = struc.elements[node.eleNo];
                            Matrix eleEndForces = struc.getEleEndGlobalForce(node.eleNo + 1);
                            // If the far joint holds the member's i end, the group sits at its j
                            // end and row displacementType + 2 is taken, else the i-end row
                            // displacementType − 1; for x that is row 3 or row 0, for y row 4 or
                            // row 1.
                            if (joints[node.value].postJoNos.Contains(thisEle.i))
                            {
                                //类型刚好是相反的
                                ForceSum += eleEndForces[displacementType + 2, 0];
                            }
                            else
                            {
                                ForceSum += eleEndForces[displacementType - 1, 0];
                            }
                        }
                    }
                }

                //加上其距离最近节点的作用力
                List<int> containJoints = setContainedPostJoNo(jos);
                // Joint loads in the same direction on any post joint of the group are subtracted;
                // jointNo is one-based, hence the − 1.
                foreach (var joint in struc.jointLoads)
                {
                    if (joint.lodDOF == displacementType)
                    {
                        if (containJoints.Contains(joint.jointNo - 1))
                        {
                            ForceSum -= joint.lodVal;
                        }
                    }
                }

                return ForceSum;
            }
        }
        /// <summary>
        /// 根据给定位移和中间类设定内力单位结构
        /// </summary>
        /// <param name="unitStruc">相关联的内力单位结构</param>
        public void setUnitStructureDisp(PostMethod unitStruc, AdditionalRestrict currentRestrict)
        {
            //清空节点荷载
            unitStruc.jointLoads = new JointLoad[0];
            //预计位移类型
            int thisIndx = currentRestrict.indx;
            // Loads are gathered here and replace all element loads of the unit structure at the
            // end, after its joint loads were cleared.
            List<ElemLoad> loadTable = new List<ElemLoad>();
            switch (thisIndx)
            {
                //关联刚性节点
                case 3:
                    int dmJoIndex = currentRestrict.dmJoNos[0];
                    int rigidPostJoIndex = getRigidPostJoIndex(joints[dmJoIndex]);
                    foreach (var EleNo in currentRestrict.containedEles)
                    {
                        // Each rigid member gets load code 10 when its i end is the rigid post
                        // joint and code 11 otherwise, both with value −1.
                        if (dmStruc.elements[EleNo].i == rigidPostJoIndex)
                        {
                            ElemLoad load = new ElemLoad(EleNo + 1, 10, 0, -1);
                            loadTable.Add(load);
                        }
                        else
                        {
                            ElemLoad load = new ElemLoad(EleNo + 1, 11, 0, -1);
                            loadTable.Add(load);
                        }
                    }
                    break;
                //水平方向位移，位于单自由度刚架或有约束的更复杂刚架，如冗余横梁
                case 1:
                    //重新生成新的结构号
                    List<int> postJoNos = setContainedPostJoNo(currentRestrict.dmJoNos);
                    // The copy lets boundary members be added below without growing the
                    // restraint's own containedEles.
                    List<int> joTable = new List<int>();
                    //拷贝后不错误修改原先的变量
                    foreach (var item in currentRestrict.containedEles)
                    {
                        joTable.Add(item);
                    }
                    //内部杆件的平移荷载
                    foreach (var item in joTable)
                    {
                        // A member inside the group gets both the i-end pair (codes 6 and 8) and
                        // the j-end pair (7 and 9), as the boundary branch below shows. Values are
                        // the unit x shift in local axes, cosA along and −sinA across, so a
                        // horizontal member gets 1 and 0.
                        Element current = unitStruc.elements[item];
                        double cosA = current.cosA;
                        double sinA = current.sinA;
                        ElemLoad load = new ElemLoad(item + 1, 6, 1, cosA);
                        loadTable.Add(load);
                        load = new ElemLoad(item + 1, 7, 1, cosA);
                        loadTable.Add(load);
                        load = new ElemLoad(item + 1, 8, 1, -sinA);
                        loadTable.Add(load);
                        load = new ElemLoad(item + 1, 9, 1, -sinA);
                        loadTable.Add(load);
                    }
                    //添加与其相连但不穿过约束的杆件，链杆多半也会穿过该约束（因为两个节点是连在一起的），但是注意结构不是我们自己生产的，因此不一定是这两个节点
                    for (int i = 0; i < currentRestrict.dmJoNos.Count(); i++)
                    {
                        DM_Joint thisJo = joints[currentRestrict.dmJoNos[i]];
                        for (DMNode node = thisJo.gRelativeJs.first; node != null; node = node.next)
                        {
                            int indx = node.eleNo;
                            // A member leaving the group is loaded only at the end inside it;
                            // adding it to joTable keeps it from being loaded again when reached
                            // from another joint of the group.
                            if (!joTable.Contains(indx))
                            {
                                Element current = unitStruc.elements[indx];
                                double cosA = current.cosA;
                                double sinA = current.sinA;
                                if (postJoNos.Contains(current.i))
                                {
                                    ElemLoad load = new ElemLoad(indx + 1, 6, 1, cosA);
                                    loadTable.Add(load);
                                    load = new ElemLoad(indx + 1, 8, 1, -sinA);
                                    loadTable.Add(load);
                                    joTable.Add(indx);
                                }
                                else
                                {
                                    ElemLoad load = new ElemLoad(indx + 1, 7, 1, cosA);
                                    loadTable.Add(load);
                                    load = new ElemLoad(indx + 1, 9, 1, -sinA);
                                    loadTable.Add(load);
                                    joTable.Add(indx);
                                }
                            }
                        }
                    }
                    break;
                //垂直方向位移
                case 2:
                    //重新生成新的结构号
                    List<int> postJoNos2 = setContainedPostJoNo(currentRestrict.dmJoNos);
                    List<int> joTable2 = new List<int>();
                    //拷贝后不错误修改原先的变量
                    foreach (var item in currentRestrict.containedEles)
                    {
                        joTable2.Add(item);
                    }
                    //内部杆件的平移荷载
                    foreach (var item in joTable2)
                    {
                        // For a unit y shift the local parts are sinA along and cosA across, so a
                        // vertical member (cosA 0, sinA 1) gets 1 and 0.
                        Element current = unitStruc.elements[item];
                        double cosA = current.cosA;
                        double sinA = current.sinA;
                        ElemLoad load = new ElemLoad(item + 1, 6, 1, sinA);
                        loadTable.Add(load);
                        load = new ElemLoad(item + 1, 7, 1, sinA);
                        loadTable.Add(load);
                        load = new ElemLoad(item + 1, 8, 1, cosA);
                        loadTable.Add(load);
                        load = new ElemLoad(item + 1, 9, 1, cosA);
                        loadTable.Add(load);
                    }
                    //添加与其相连但不穿过约束的杆件，链杆多半也会穿过该约束（因为两个节点是连在一起的），但是注意结构不是我们自己生产的，因此不一定是这两个节点
                    for (int i = 0; i < currentRestrict.dmJoNos.Count(); i++)
                    {
                        DM_Joint thisJo = joints[currentRestrict.dmJoNos[i]];
                        for (DMNode node = thisJo.gRelativeJs.first; node != null; node = node.next)
                        {
                            int indx = node.eleNo;
                            // Same boundary handling as the horizontal case, with the vertical
                            // values.
                            if (!joTable2.Contains(indx))
                            {
                                Element current = unitStruc.elements[indx];
                                double cosA = current.cosA;
                                double sinA = current.sinA;
                                if (postJoNos2.Contains(current.i))
                                {
                                    ElemLoad load = new ElemLoad(indx + 1, 6, 1, sinA);
                                    loadTable.Add(load);
                                    load = new ElemLoad(indx + 1, 8, 1, cosA);
                                    loadTable.Add(load);
                                    joTable2.Add(indx);
                                }
                                else
                                {
                                    ElemLoad load = new ElemLoad(indx + 1, 7, 1, sinA);
                                    loadTable.Add(load);
                                    load = new ElemLoad(indx + 1, 9, 1, cosA);
                                    loadTable.Add(load);
                                    joTable2.Add(indx);
                                }
                            }
                        }
                    }
                    break;
            }
            //添加单元荷载
            unitStruc.eleLoads = loadTable.ToArray();
        }
        /// <summary>
        /// 设置代替结构号
        /// </summary>
        /// <param name="dmJoNos">位移法结构节点的集合</param>
        /// <returns>代替post节点的索引（相当于结构号-1）</returns>
        public List<int> setContainedPostJoNo(List<int> dmJoNos)
        {
            // Concatenates the zero-based post joint indices of the given joints in dmJoNos order,
            // keeping duplicates.
            List<int> result = new List<int>();
            foreach (var item in dmJoNos)
            {
                int[] temp = joints[item].postJoNos;
                result.AddRange(temp);
            }
            return result;
        }
        /// <summary>
        /// 替换为续约束杆端相关结构
        /// </summary>
        /// <param name="direction"></param>
        public void setRodStruc(int direction)
        {
            // Reads each joint's displacement in this direction at its first post joint, using the
            // structure solved just before the call.
            double[] indxs = new double[numJoint];
            for (int i = 0; i < numJoint; i++)
            {
                //减1数组索引为0
                indxs[i] = dmStruc.getEndDisplacement(direction, joints[i].postJoNos[0] + 1);
            }
            //深度优先搜索节点构成的图，查找连通（相等）的节点
            for (int i = 0; i < numJoint; i++)
            {
                // Each start can yield one group. If joints A and B are linked, both move 0.5, and
                // A has more than one neighbour, the start at A gives {A, B} with their member, B
                // is tagged, and the later start at B yields an empty group that is dropped.
                AdditionalRestrict newRestrict = new AdditionalRestrict(direction);
                searchEqualDispJos(i, direction, indxs, ref newRestrict);
                //防止简化出来的杆件或者链杆
                if (newRestrict.dmJoNos.Count() != 0)
                {
                    addRestricts.Add(newRestrict);
                }
                // Marks are cleared after every start, but tags stay until the end, so a joint
                // lands in at most one group per direction.
                clearAllJosMark();
            }
            clearAllJosTag();
        }
        /// <summary>
        /// 深度优先搜索节点集合
        /// </summary>
        /// <param name="i">节点序号</param>
        /// <param name="dps">存储节点水平竖直位移的数组</param>
        /// <param name="newRestrict">添加的约束中间类</param>
        public void searchEqualDispJos(int i, int direction, double[] dps, ref AdditionalRestrict newRestrict)
        {
            // Depth-first search from joint i; the recursion goes as deep as the chain of
            // equal-displacement joints.
            DM_Joint prevJoint = joints[i];
            //单连接节点，铰接节点（非铰接节点被拆分为不同的节点编号）的第一个节点肯定为铰接，第二个节点会添加的单连接节点上，所以不会继续访问下去
            if(prevJoint.getChildCount() == 1)
            {
                return;
            }
            // Equality uses isEqual, so 0.5 and 0.50005 count as equal; a zero-displacement joint
            // is tagged so no group for this direction can take it.
            if (!isEqual(dps[i],0))
            {
                //第一个添加进来的肯定满足以下if('.'*)
                //接下来的若还没被添加则一定满足
                if (!prevJoint.tag)
                {
                    newRestrict.dmJoNos.Add(i);
                    prevJoint.tag = true;
                }
                for (DMNode node = prevJoint.gRelativeJs.first; node != null; node = node.next)
                {
                    //节点对应编号
                    int currentIndx = node.value;
                    DM_Joint current = joints[currentIndx];
                    //已添加
                    if (current.tag)
                    {
                        // Already grouped, so it is not compared again.
                        continue;
                    }
                    //未搜索
                    //因为相连所以存在的节点位移一定已知
                    if (!current.mark)
                    {
                        // Each neighbour is compared with the current joint i, not the group's
                        // first joint; an equal one joins with its member and is searched further,
                        // an unequal one is marked so this start does not test it again.
                        if (isEqual(dps[i], dps[currentIndx]))
                        {
                            //这句话放在 dm_joint类 上方更合理。但是将其保存到新约束中间类中含义也是一致的
                            newRestrict.dmJoNos.Add(currentIndx);
                            newRestrict.containedEles.Add(node.eleNo);

                            //添加后就进行标记
                            //对后面的语句是必要的，因为最外层不满足if(.'*)语句所以会自动tag一次
                            current.tag = true;
                            //深度优先
                            searchEqualDispJos(currentIndx, direction, dps, ref newRestrict);
                            //防止只添加了特殊节点，必要的
                            prevJoint.mark = true;
                        }
                        else
                        {
                            current.mark = true;
                        }
                    }
                }
            }
            else
            {
                //整个子节点都会被标记（其直接与位移为0的节点自己独立成一个约束，在刚度相同的情况下便是其两侧两个小产生的效果）
                prevJoint.tag = true;
                return;
            }
        }
        public void clearAllJosMark()
        {
            foreach (var jo in joints)
            {
                jo.mark = false;
            }
        }
        public void clearAllJosTag()
        {
            foreach (var jo in joints)
            {
                jo.tag = false;
            }
        }
        /// <summary>
        /// 刷新后续结构
        /// </summary>
        public void freshStruc()
        {
            //受限制的的自由度置0
            foreach (var restrict in addRestricts)
            {
                // Translational restraints zero GDOF[indx − 1] at every post joint of every joint
                // in the group; rotation ones are skipped because preTreat already zeroed them.
                int indx = restrict.indx;
                if (indx == 3)
                {
                    continue;
                }
                foreach (var joIndx in restrict.dmJoNos)
                {
                    foreach (var postJoNo in joints[joIndx].postJoNos)
                    {
                        dmStruc.joints[postJoNo].GDOF[indx - 1] = 0;
                    }
                }
            }
            //重新计数
            int count = 1;
            // Translations come first: for each joint, x then y, a free DOF on the first post
            // joint gets one number shared by all its post joints. Two unlocked joints with one
            // post joint each give x, y = 1, 2 and 3, 4, then rotations 5 and 6, so numGlbDOF is
            // 6.
            for (int i = 0; i < numJoint; i++)
            {
                DM_Joint currentJo = joints[i];
                for (int j = 0; j < 2; j++)
                {
                    int[] nos = currentJo.postJoNos;
                    //如果没被零化
                    //两个刚性连接节点实际上不会被分开继续计数
                    if (dmStruc.joints[nos[0]].GDOF[j] != 0)
                    {
                        foreach (var index in currentJo.postJoNos)
                        {
                            dmStruc.joints[index].GDOF[j] = count;
                        }
                        count++;
                    }
                }
            }
            //刷新角编号
            for (int i = 0; i < dmStruc.numJoint; i++)
            {
                Joint thisJo = dmStruc.joints[i];
                // Every post joint with a free rotation gets its own number after all
                // translations.
                if(thisJo.GDOF[2] != 0)
                {
                    thisJo.GDOF[2] = count++;
                }
            }
            //重设刚度矩阵
            dmStruc.numGlbDOF = count - 1;
            //修改后的节点会自动影响到结构号，及其DOF
            for (int i = 0; i < dmStruc.numElement; i++)
            {
                // Elements reread their global DOF numbers from the joints, and refreshPs runs
                // last on the new numbering.
                Element currentE = dmStruc.elements[i];
                currentE.setglbDOF(dmStruc.joints);
            }
            dmStruc.refreshPs();

        }
        public static bool isEqual(double a, double b)
        {
            // Strict comparison against Eps.
            if (Math.Abs(a - b) < Eps)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// 打印信息
        /// </summary>
        /// <returns>包含添加约束信息的结果</returns>
        public string outputAdditionalRestricts()
        {
            // Adds one line per restraint, naming joints by letter; an indx other than 1, 2 or 3
            // adds nothing.
            string result = "添加支座为：\n";
            if (addRestricts.Count() == 0)
            {
                result += "无添加自作\n";
            }
            else
            {
                foreach (var restrict in addRestricts)
                {
                    switch (restrict.indx)
                    {
                        case 3:
                            result += "刚臂： " + "点" + joints[restrict.dmJoNos[0]].ToString() + "\n";
                            break;
                        case 1:
                            result += "水平支座： ";
                            foreach (var item in restrict.dmJoNos)
                            {
                                result += "点" + joints[item].ToString() + " ";
                            }
                            result += "\n";
                            break;
                        case 2:
                            result += "竖向支座： ";
                            foreach (var item in restrict.dmJoNos)
                            {
                                result += "点" + joints[item].ToString() + " ";
                            }
                            result += "\n";
                            break;
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Returns the zero-based structure joint at the end of the first rigid member that lies in
        /// this joint's postJoNos; later rigid members are not checked, and 0 is returned when no
        /// member is rigid.
        /// </summary>
        public int getRigidPostJoIndex(DM_Joint dmJoint)
        {
            int[] postJoNo = dmJoint.postJoNos;
            for (DMNode node = dmJoint.gRelativeJs.first; node != null; node = node.next)
            {
                if (node.link1 == 0)
                {
                    Element current = dmStruc.elements[node.eleNo];
                    if (postJoNo.Contains(current.i))
                    {
                        return current.i;
                    }
                    else
                    {
                        return current.j;
                    }
                }
            }
            return 0;
        }
    }
    /// <summary>
    /// 自由度链杆
    /// </summary>
    public class FreeDegree
    {
        /// <summary>
        /// 所给类型
        /// </summary>
        public int indx;
        /// <summary>
        /// 相关杆件
        /// </summary>
        public int elemNo;
        /// <summary>
        /// 加载杆件上的局部坐标系，0或1
        /// </summary>
        public int localDirection;
        /// <summary>
        /// 移动类型所需质量
        /// </summary>
        public double m;
        public double[] otherParas;
        /// <summary>
        /// Stores the given array reference, not a copy.
        /// </summary>
        public FreeDegree(int indx, int elemNo, int localDirection, double m, double[] paras)
        {
            this.indx = indx;
            this.elemNo = elemNo;
            this.localDirection = localDirection;
            this.m = m;
            this.otherParas = paras;
        }
    }
}
