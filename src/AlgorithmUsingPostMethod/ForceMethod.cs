/*
 * Solves a statically indeterminate structure by the force method using PostMethod analyses. Each
 * row of solveInfos names one redundant, and its first value picks how the redundant is released
 * and how its displacement is measured. The constructor checks the geometry, solves the loaded
 * structure, and builds one clone per redundant carrying only a unit load or load pair.
 * solveForceMethod solves each clone to fill the symmetric flexibility matrix, takes the free
 * terms from the loaded structure, adds any prescribed support movement, and solves for X1, X2 and
 * so on.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace AlgorithmUsingPostMethod
{
    /// <summary>
    /// 用力法计算超静定结构
    /// </summary>
    public class ForceMethod
    {
        /// <summary>
        /// 结构可解？
        /// </summary>
        public bool isSolvable;
        /// <summary>
        /// 包含活动支座情况
        /// </summary>
        public bool isMobileRestriciton;
        /// <summary>
        /// 结构
        /// </summary>
        public PostMethod fmStruc;
        /// <summary>
        /// 基本未知量数量
        /// </summary>
        public int m => solveInfos.Count();

        /// <summary>
        /// One unit structure per row of solveInfos, in the same order; these are only created when
        /// isSolvable is true.
        /// </summary>
        public PostMethod[] unitStrucs;
        /// <summary>
        /// Row layout as read here: [0] is the kind (0 to 4). Kinds 0 and 4 use [1] joint and [2]
        /// direction, and kind 4 also [3] a movement in thousandths. Kinds 1 and 2 use joints [2]
        /// and [4] and direction [5], and kind 2 also element [1]. Kind 3 uses joints [1] and [2].
        /// All numbers are one-based.
        /// </summary>
        public List<int[]> solveInfos;
        /// <summary>
        /// 系数矩阵
        /// </summary>
        public Matrix fmCoef;
        /// <summary>
        /// 常数项矩阵
        /// </summary>
        public Matrix fmConst;
        /// <summary>
        /// 特殊单元列表
        /// </summary>
        public List<Element> specialEles;
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="newMethod">输入结构</param>
        public ForceMethod(PostMethod newMethod, List<int[]> Info, List<Element> specialEle)
        {
            //初始化输入结构
            fmStruc = newMethod;
            solveInfos = Info;
            specialEles = specialEle;
            isMobileRestriciton = false;
            // The matrices are sized from the row count before the geometry check, so they exist
            // even when the structure is found unsolvable.
            fmCoef = new Matrix(m);
            fmConst = new Matrix(m, 1);
            //几何构造分析；可解，计算得到基本体系
            int numRedundantReactions;
            Matrix reactionEquations;
            int[] restrictedReactions;
            PostMethod.GeometricMode result = fmStruc.geometricVariabilityAnalysis(out numRedundantReactions, out reactionEquations, out restrictedReactions);
            // For ConstantVariable the constructor returns with unitStrucs null, so
            // solveForceMethod must only be called when isSolvable is true.
            if (result == PostMethod.GeometricMode.ConstantVariable)
            {
                isSolvable = false;
                return;
            }
            isSolvable = true;
            //求得原结构位移
            fmStruc.matrixDisplacementMethod();
            unitStrucs = new PostMethod[m];
            for (int i = 0; i < m; i++)
            {
                unitStrucs[i] = fmStruc.Clone();
                int[] thisInfo = solveInfos[i];
                //不删链杆，开额外支座
                if (thisInfo[0] == 0)
                {
                    // Kind 0 is one unit load at joint [1] in direction [2], with element loads
                    // cleared so the clone carries nothing else.
                    unitStrucs[i].eleLoads = new ElemLoad[0];
                    unitStrucs[i].jointLoads = new JointLoad[1];
                    unitStrucs[i].jointLoads[0] = new JointLoad(thisInfo[1], thisInfo[2], 1);
                }
                //删链杆
                else if (thisInfo[0] == 1)
                {
                    unitStrucs[i].eleLoads = new ElemLoad[0];
                    unitStrucs[i].jointLoads = new JointLoad[2];
                    int jointIndex1 = thisInfo[2];
                    int jointIndex2 = thisInfo[4];
                    // Opposite unit loads on the two joints; for y the signs are swapped, so the y
                    // coefficient later uses joint [4] minus joint [2] to keep the same sense.
                    if (thisInfo[5] == 2)
                    {
                        unitStrucs[i].jointLoads[0] = new JointLoad(jointIndex1, 2, -1);
                        unitStrucs[i].jointLoads[1] = new JointLoad(jointIndex2, 2, 1);
                    }
                    else
                    {
                        unitStrucs[i].jointLoads[0] = new JointLoad(jointIndex1, thisInfo[5], 1);
                        unitStrucs[i].jointLoads[1] = new JointLoad(jointIndex2, thisInfo[5], -1);
                    }
                }
                //刚性连接
                else if (thisInfo[0] == 2)
                {
                    unitStrucs[i].eleLoads = new ElemLoad[0];
                    int jointIndex1 = thisInfo[2];
                    int jointIndex2 = thisInfo[4];
                    int restrictType = thisInfo[5];
                    if (restrictType == 3)
                    {
                        unitStrucs[i].jointLoads = new JointLoad[2];
                        unitStrucs[i].jointLoads[0] = new JointLoad(jointIndex1, 3, 1);
                        unitStrucs[i].jointLoads[1] = new JointLoad(jointIndex2, 3, -1);
                    }
                    else if (restrictType == 1)
                    {
                        unitStrucs[i].jointLoads = new JointLoad[2];
                        unitStrucs[i].jointLoads[0] = new JointLoad(jointIndex1, 1, 1);
                        unitStrucs[i].jointLoads[1] = new JointLoad(jointIndex2, 1, -1);
                    }
                    else if (restrictType == 2)
                    {
                        unitStrucs[i].jointLoads = new JointLoad[2];
                        unitStrucs[i].jointLoads[0] = new JointLoad(jointIndex1, 2, -1);
                        unitStrucs[i].jointLoads[1] = new JointLoad(jointIndex2, 2, 1);
                    }
                }
                //下撑杆求伸长量
                else if (thisInfo[0] == 3)
                {
                    unitStrucs[i].eleLoads = new ElemLoad[0];
                    unitStrucs[i].jointLoads = new JointLoad[4];
                    // Equal and opposite loads along the strut axis, taken from specialEles[i],
                    // form a unit axial pair; specialEles is read by the row index, so it must
                    // line up with solveInfos.
                    int jointIndex1 = thisInfo[1];
                    int jointIndex2 = thisInfo[2];
                    unitStrucs[i].jointLoads[0] = new JointLoad(jointIndex1, 1, specialEles[i].cosA);
                    unitStrucs[i].jointLoads[1] = new JointLoad(jointIndex1, 2, specialEles[i].sinA);
                    unitStrucs[i].jointLoads[2] = new JointLoad(jointIndex2, 1, -specialEles[i].cosA);
                    unitStrucs[i].jointLoads[3] = new JointLoad(jointIndex2, 2, -specialEles[i].sinA);
                }
                //活动支座
                else if (thisInfo[0] == 4)
                {
                    unitStrucs[i].eleLoads = new ElemLoad[0];
                    unitStrucs[i].jointLoads = new JointLoad[1];
                    unitStrucs[i].jointLoads[0] = new JointLoad(thisInfo[1], thisInfo[2], 1);
                    // Any kind-4 row switches on the prescribed-movement terms used in
                    // solveForceMethod and getRestrictDelta.
                    isMobileRestriciton = true;
                }
            }
        }

        /// <summary>
        /// 打印
        /// </summary>
        /// <returns>内含信息的字符串</returns>
        public override string ToString()
        {
            // Lists joints with their coordinates, zero-based index and three DOF numbers, then
            // elements numbered from one with their end joints, then each solveInfos row.
            string result = string.Empty;
            int index = 0;
            foreach (Joint item in fmStruc.joints)
            {
                result += "(" + item.x + "," + item.y + "): ";
                result += index + "点:" + item.GDOF[0] + "," + item.GDOF[1] + "," + item.GDOF[2] + "\n ";
                index++;
            }
            index = 0;
            result += "\n";
            foreach (Element item in fmStruc.elements)
            {
                result += "(" + (index + 1) + ")杆:" + item.i + "," + item.j + " ";
                index++;
            }
            result += "\n" + "Infos:\n";
            foreach (int[] item in solveInfos)
            {
                foreach (int item2 in item)
                {
                    result += item2 + ",";
                }
                result += "\n";
            }

            return result;

        }
        /// <summary>
        /// 解出力法方程
        /// </summary>
        /// <returns>存储X1、X2...的矩阵</returns>
        public Matrix solveForceMethod()
        {
            Matrix result = new Matrix(m, 1);
            for (int i = 0; i < m; i++)
            {
                // Each unit structure is refreshed and solved once before coefficients j >= i are
                // read from it.
                unitStrucs[i].refreshPs();
                unitStrucs[i].matrixDisplacementMethod();
                for (int j = i; j < m; j++)
                {
                    int[] thisInfo = solveInfos[j];
                    //0直接取节点
                    //4活动支座直接取节点
                    if (thisInfo[0] == 0 || thisInfo[0] == 4)
                    {
                        // The displacement of the loaded joint in the loaded direction;
                        // getEndDisplacement takes the direction first.
                        fmCoef[i, j] = unitStrucs[i].getEndDisplacement(thisInfo[2], thisInfo[1]);
                    }
                    //1删链杆取差值
                    else if (thisInfo[0] == 1)
                    {
                        switch (thisInfo[5])
                        {
                            case 1:
                                // For x the loads were +1 at [2] and −1 at [4], so the coefficient
                                // is u[2] − u[4] in the same sense.
                                fmCoef[i, j] = unitStrucs[i].getEndDisplacement(1, thisInfo[2]) - unitStrucs[i].getEndDisplacement(1, thisInfo[4]);
                                break;
                            case 2:
                                fmCoef[i, j] = unitStrucs[i].getEndDisplacement(2, thisInfo[4]) - unitStrucs[i].getEndDisplacement(2, thisInfo[2]);
                                break;
                            case 3:
                                fmCoef[i, j] = unitStrucs[i].getEndDisplacement(3, thisInfo[2]) - unitStrucs[i].getEndDisplacement(3, thisInfo[4]);
                                break;
                        }
                    }
                    //2刚性连接
                    else if (thisInfo[0] == 2)
                    {
                        if (thisInfo[5] == 3)
                        {
                            fmCoef[i, j] = unitStrucs[i].getEndDisplacement(3, thisInfo[2]) - unitStrucs[i].getEndDisplacement(3, thisInfo[4]);
                        }
                        else
                        {
                            // For a rigid-connection translation, the relative displacement is
                            // projected onto element [1]: along the axis for direction 1 and
                            // across it for direction 2.
                            double cosA = unitStrucs[i].elements[thisInfo[1] - 1].cosA;
                            double sinA = unitStrucs[i].elements[thisInfo[1] - 1].sinA;
                            if (thisInfo[5] == 1)
                            {
                                double p1 = unitStrucs[i].getEndDisplacement(1, thisInfo[2]) - unitStrucs[i].getEndDisplacement(1, thisInfo[4]);
                                double p2 = unitStrucs[i].getEndDisplacement(2, thisInfo[2]) - unitStrucs[i].getEndDisplacement(2, thisInfo[4]);
                                fmCoef[i, j] = p1 * cosA + p2 * sinA;
                            }
                            else
                            {
                                double p1 = unitStrucs[i].getEndDisplacement(1, thisInfo[4]) - unitStrucs[i].getEndDisplacement(1, thisInfo[2]);
                                double p2 = unitStrucs[i].getEndDisplacement(2, thisInfo[4]) - unitStrucs[i].getEndDisplacement(2, thisInfo[2]);
                                fmCoef[i, j] = -p1 * sinA + p2 * cosA;
                            }
                        }
                    }
                    else if (thisInfo[0] == 3)
                    {
                        double p1 = unitStrucs[i].getEndDisplacement(1, thisInfo[1]) - unitStrucs[i].getEndDisplacement(1, thisInfo[2]);
                        double p2 = unitStrucs[i].getEndDisplacement(2, thisInfo[1]) - unitStrucs[i].getEndDisplacement(2, thisInfo[2]);
                        // The strut direction comes from the joint coordinates: joints at (0,0)
                        // and (3,4) give a length of 5, cosA 0.6 and sinA 0.8.
                        double[] p1After = { unitStrucs[i].joints[thisInfo[1] - 1].x, unitStrucs[i].joints[thisInfo[1] - 1].y };
                        double[] p2After = { unitStrucs[i].joints[thisInfo[2] - 1].x, unitStrucs[i].joints[thisInfo[2] - 1].y };
                        double lenAfter = Math.Sqrt((p1After[0] - p2After[0]) * (p1After[0] - p2After[0]) + (p1After[1] - p2After[1]) * (p1After[1] - p2After[1]));
                        double cosA = (p2After[0] - p1After[0]) / lenAfter;
                        double sinA = (p2After[1] - p1After[1]) / lenAfter;
                        if (j == i)
                        {
                            // The diagonal term adds len / EA, the strut's own stretch under its
                            // unit axial force.
                            fmCoef[i, j] = p1 * cosA + p2 * sinA + specialEles[i].len / specialEles[i].EA;
                        }
                        else
                        {
                            // Off-diagonal terms are the same elongation without the strut's
                            // own flexibility.
                            fmCoef[i, j] = p1 * cosA + p2 * sinA;
                        }
                    }
                }
            }
            for (int i = 0; i < m; i++)
            {
                for (int j = i; j < m; j++)
                {
                    // Only the upper triangle was filled, and it is mirrored into the lower one.
                    fmCoef[j, i] = fmCoef[i, j];
                }
            }
            for (int i = 0; i < m; i++)
            {
                int[] thisInfo = solveInfos[i];
                if (thisInfo[0] == 0 || thisInfo[0] == 4)
                {
                    // Free terms are the same measures taken from the loaded structure solved in
                    // the constructor.
                    fmConst[i, 0] = fmStruc.getEndDisplacement(thisInfo[2], thisInfo[1]);
                }
                //1删链杆取差值
                else if (thisInfo[0] == 1)
                {
                    switch (thisInfo[5])
                    {
                        case 1:
                            fmConst[i, 0] = fmStruc.getEndDisplacement(1, thisInfo[2]) - fmStruc.getEndDisplacement(1, thisInfo[4]);
                            break;
                        case 2:
                            fmConst[i, 0] = fmStruc.getEndDisplacement(2, thisInfo[4]) - fmStruc.getEndDisplacement(2, thisInfo[2]);
                            break;
                        case 3:
                            fmConst[i, 0] = fmStruc.getEndDisplacement(3, thisInfo[2]) - fmStruc.getEndDisplacement(3, thisInfo[4]);
                            break;
                    }
                }
                //2刚性连接
                else if (thisInfo[0] == 2)
                {
                    switch (thisInfo[5])
                    {
                        case 1:
                            double p1 = fmStruc.getEndDisplacement(1, thisInfo[2]) - fmStruc.getEndDisplacement(1, thisInfo[4]);
                            double p2 = fmStruc.getEndDisplacement(2, thisInfo[2]) - fmStruc.getEndDisplacement(2, thisInfo[4]);
                            double cosA = fmStruc.elements[thisInfo[1] - 1].cosA;
                            double sinA = fmStruc.elements[thisInfo[1] - 1].sinA;
                            fmConst[i, 0] = p1 * cosA + p2 * sinA;
                            break;
                        case 2:
                            p1 = fmStruc.getEndDisplacement(1, thisInfo[4]) - fmStruc.getEndDisplacement(1, thisInfo[2]);
                            p2 = fmStruc.getEndDisplacement(2, thisInfo[4]) - fmStruc.getEndDisplacement(2, thisInfo[2]);
                            cosA = fmStruc.elements[thisInfo[1] - 1].cosA;
                            sinA = fmStruc.elements[thisInfo[1] - 1].sinA;
                            fmConst[i, 0] = -p1 * sinA + p2 * cosA;
                            break;
                        case 3:
                            fmConst[i, 0] = fmStruc.getEndDisplacement(3, thisInfo[2]) - fmStruc.getEndDisplacement(3, thisInfo[4]);
                            break;
                    }
                }
                //删下撑杆求长度变化量
                else if (thisInfo[0] == 3)
                {
                    double p1 = fmStruc.getEndDisplacement(1, thisInfo[1]) - fmStruc.getEndDisplacement(1, thisInfo[2]);
                    double p2 = fmStruc.getEndDisplacement(2, thisInfo[1]) - fmStruc.getEndDisplacement(2, thisInfo[2]);
                    // Unlike the coefficients, the free term uses the stored strut angles rather
                    // than coordinates.
                    double cosA = specialEles[i].cosA;
                    double sinA = specialEles[i].sinA;
                    fmConst[i, 0] = p1 * cosA + p2 * sinA;
                }
            }
            // Copies fmConst and negates it, so the system reads coef · X = −const.
            Matrix minusConstMatrix = new Matrix(fmConst);
            for (int i = 0; i < m; i++)
            {
                minusConstMatrix[i, 0] = -1 * fmConst[i, 0];
            }

            //解方程
            if (isMobileRestriciton)
            {
                //刷新
                for (int i = 0; i < m; i++)
                {
                    //包含活动支座的特殊系数修正
                    if (solveInfos[i][0] == 4)
                    {
                        // A prescribed movement is stored in thousandths: [3] = 5 adds 0.005 to
                        // the right-hand side.
                        minusConstMatrix[i, 0] += (solveInfos[i][3] / 1000f);
                    }
                }
            }
            // Returns X in solveInfos order, or null when the solver reports failure.
            LEquations forceEquations = new LEquations(fmCoef, minusConstMatrix);
            if (forceEquations.GetRootsetDjn(result))
            {
                return result;
            }
            return null;
        }
        /// <summary>
        /// 计算位移受限约束处的位移
        /// </summary>
        /// <returns>位移数组</returns>
        public Matrix getRestrictDelta()
        {
            // Returns zeros unless a kind-4 row exists; those rows get [3] / 1000, the same value
            // added in solveForceMethod.
            Matrix result = new Matrix(m, 1);
            if (!isMobileRestriciton)
            {
                return result;
            }
            for (int i = 0; i < m; i++)
            {
                if (solveInfos[i][0] == 4)
                {
                    result[i, 0] = solveInfos[i][3] / 1000f;
                }
            }
            return result;
        }
    }
}
