/*
 * Describes one frame member for moment distribution: end joints stored 0-based, EI, length,
 * direction cosines, and the rotateStiff and trsfCoef that MDM uses in release and transfer. The
 * constructors derive those two values from the end-condition code indx. getEndMoment builds a
 * four-entry local load vector from element loads and joint forces, ordered as force and moment at
 * the i end, then force and moment at the j end. For indx 1 it returns the two moment entries
 * directly. Otherwise it frees the DOFs chosen by setLocalDof, solves the reduced system built
 * from setLocalK, and returns the end moments that remain.
 */
using System;
using AlgorithmUsingPostMethod;

namespace MomentDistrubutionMethod
{
    public class MDM_Element
    {
        /// <summary>
        /// 单元编号
        /// </summary>
        public int indx;
        /// <summary>
        /// 起始节点编号
        /// </summary>
        public int iJo;
        /// <summary>
        /// 终止节点编号
        /// </summary>
        public int jJo;
        /// <summary>
        /// 抗弯刚度
        /// </summary>
        public double EI;
        /// <summary>
        /// 长度
        /// </summary>
        public double len;
        /// <summary>
        /// 余弦
        /// </summary>
        public double cosA;
        /// <summary>
        /// 正弦
        /// </summary>
        public double sinA;
        /// <summary>
        /// 转动刚度
        /// </summary>
        public double rotateStiff;
        /// <summary>
        /// 传递系数
        /// </summary>
        public double trsfCoef;
        /// <summary>
        /// 标记当前单元是否被计算过
        /// </summary>
        public bool mark;

        /// <summary>
        /// Takes stiffness and carry-over factor as given; indx stays 0 and both joint numbers
        /// become 0-based.
        /// </summary>
        public MDM_Element(int iJo, int jJo, double rotateStiff, double trsfCoef)
        {
            this.iJo = iJo - 1;
            this.jJo = jJo - 1;
            this.rotateStiff = rotateStiff;
            this.trsfCoef = trsfCoef;
            mark = false;
        }

        public MDM_Element(int indx, int iJo, int jJo, double EI, double len, double angle)
        {
            mark = false;
            this.indx = indx;
            this.iJo = iJo - 1;
            this.jJo = jJo - 1;
            this.EI = EI;
            this.len = len;
            this.cosA = Math.Cos(angle);
            this.sinA = Math.Sin(angle);
            double temp = EI / len;
            // The stiffness is EI / len scaled by indx. Example: EI 2 and len 4 give 0.5, so indx
            // 1 yields rotateStiff 2 and trsfCoef 0.5, while indx 3 yields 1.5 and 0. An indx not
            // listed leaves both at 0.
            switch (indx)
            {
                case 1: rotateStiff = 4.0 * temp; trsfCoef = 0.5; break;//默认刚接
                case 2: rotateStiff = temp; trsfCoef = -1.0; break;//i刚接，j铰接
                case 3: rotateStiff = 3.0 * temp; trsfCoef = 0.0; break;//i铰接，j刚接
                case 4: rotateStiff = 0.0; trsfCoef = 0.0; break;//i铰接，j铰接
                case 5: rotateStiff = temp; trsfCoef = -1.0; break;//杆件单元i刚接，j铰接
            }
        }

        /// <summary>
        /// 传入参数indx默认使用的都是从1开始的值
        /// </summary>
        /// <param name="indx"></param>
        /// <param name="iJo"></param>
        /// <param name="jJo"></param>
        /// <param name="EI"></param>
        /// <param name="len"></param>
        /// <param name="cosA"></param>
        /// <param name="sinA"></param>
        public MDM_Element(int indx, int iJo, int jJo, double EI, double len, double cosA, double sinA)
        {
            mark = false;
            this.indx = indx;
            this.iJo = iJo - 1;
            this.jJo = jJo - 1;
            this.EI = EI;
            this.len = len;
            double temp = EI / len;
            // The same table as the angle constructor, plus indx 6, which takes the same values as
            // 2 and 5.
            switch (indx)
            {
                case 1: rotateStiff = 4.0 * temp; trsfCoef = 0.5; break;//默认刚接
                case 2: rotateStiff = temp; trsfCoef = -1.0; break;//i刚接，j铰接
                case 3: rotateStiff = 3.0 * temp; trsfCoef = 0.0; break;//i铰接，j刚接
                case 4: rotateStiff = 0.0; trsfCoef = 0.0; break;//i铰接，j铰接
                case 5: rotateStiff = temp; trsfCoef = -1.0; break;//杆件单元i刚接，j铰接
                case 6: rotateStiff = temp; trsfCoef = -1.0; break;//杆件单元j刚接，i铰接
            }
            this.cosA = cosA;
            this.sinA = sinA;
        }

        /// <summary>
        /// joNo is the 0-based joint that decides which DOFs are freed, and joLoads are matched by
        /// 1-based joint number. Entries 0 and 2 of Fes are transverse forces and entries 1 and 3
        /// are moments, each summed over all loads.
        /// </summary>
        public double[] getEndMoment(int joNo, JointLoad[] joLoads, params ElemLoad[] eleLoads)
        {
            double[] Mes = new double[2];
            Matrix Fes = new Matrix(4, 1);
            //得到所有单元固端作用引起的固端力
            foreach (var item in eleLoads)
            {
                double P = item.lodVal;
                double a = item.pos;
                // item.indx picks the load type; P is lodVal and a is pos, measured from the i
                // end.
                switch (item.indx)
                {
                    // Case 1 is a uniform load P over the first a of the span. With a = len the
                    // four entries reduce to P·len/2, P·len²/12, P·len/2 and -P·len²/12.
                    case 1: Fes.PlusElement(0, 0, P * a / 2.0 * (2 - 2 * a * a / (len * len) + a * a * a / (len * len * len)));
                        Fes.PlusElement(1, 0, P * a * a / 12 * (6 - 8 * a / len + 3 * a * a / (len * len)));
                        Fes.PlusElement(2, 0, P * a * a * a / (2 * len * len) * (2 - a / len));
                        Fes.PlusElement(3, 0, -P * a * a * a / (12 * len) * (4 - 3 * a / len));
                        break;
                    // Case 2 is a point load P at a, with b = len - a. For a = len/2 the i-end
                    // moment is P·len/8 and the j-end moment -P·len/8.
                    case 2: double temp = len - a;
                        Fes.PlusElement(0, 0, P * temp * temp / (len * len) * (1 + 2 * a / len));
                        Fes.PlusElement(1, 0, P * a * temp * temp / (len * len));
                        Fes.PlusElement(2, 0, P * a * a / (len * len) * (1 + 2 * temp / len));
                        Fes.PlusElement(3, 0, -P * a * a * temp / (len * len));
                        break;
                    // In case 3 the two force entries are equal and opposite, ±6·P·a·(len -
                    // a)/len³.
                    case 3: temp = len - a;
                        Fes.PlusElement(0, 0, -6 * P * a * temp / (len * len * len));
                        Fes.PlusElement(1, 0, -P * temp / len * (2 - 3 * temp / len));
                        Fes.PlusElement(2, 0, 6 * P * a * temp / (len * len * len));
                        Fes.PlusElement(3, 0, -P * a / len * (2 - 3 * a / len));
                        break;
                    // Cases 8 and 9 add -P and +P times column 0 of setLocalK, the column for
                    // translation at the i end.
                    case 8: Fes.PlusElement(0, 0, -12 * EI * P / (len * len * len));
                        Fes.PlusElement(1, 0, -6 * EI * P / (len * len));
                        Fes.PlusElement(2, 0, 12 * EI * P / (len * len * len));
                        Fes.PlusElement(3, 0, -6 * EI * P / (len * len));
                        break;//l方向集中力偶
                    case 9: Fes.PlusElement(0, 0, 12 * EI * P / (len * len * len));
                        Fes.PlusElement(1, 0, 6 * EI * P / (len * len));
                        Fes.PlusElement(2, 0, -12 * EI * P / (len * len * len));
                        Fes.PlusElement(3, 0, 6 * EI * P / (len * len));
                        break;//t方向集中力偶
                    // Case 10 adds -P times column 1 of setLocalK and case 11 adds -P times column
                    // 3, the columns for rotation at the i end and the j end.
                    case 10: Fes.PlusElement(0, 0, -6 * P * EI / (len * len));
                        Fes.PlusElement(1, 0, -4 * P * EI / len);
                        Fes.PlusElement(2, 0, 6 * P * EI / (len * len));
                        Fes.PlusElement(3, 0, -2 * P * EI / len);
                        break;//l方向集中力
                    case 11: Fes.PlusElement(0, 0, -6 * P * EI / (len * len));
                        Fes.PlusElement(1, 0, -2 * P * EI / len);
                        Fes.PlusElement(2, 0, 6 * P * EI / (len * len));
                        Fes.PlusElement(3, 0, -4 * P * EI / len);
                        break;//t方向集中力
                    // Case 12 is case 1 taken at specialVal[1] minus case 1 taken at
                    // specialVal[0], so the load covers only the stretch between those two
                    // positions.
                    case 12: double a2 = item.specialVal[0];
                        double b2 = item.specialVal[1];
                        Fes.PlusElement(0, 0, -P * a2 / 2.0 * (2 - 2 * a2 * a2 / (len * len) + a2 * a2 * a2 / (len * len * len)) + P * b2 / 2.0 * (2 - 2 * b2 * b2 / (len * len) + b2 * b2 * b2 / (len * len * len)));
                        Fes.PlusElement(1, 0, -P * a2 * a2 / 12 * (6 - 8 * a2 / len + 3 * a2 * a2 / (len * len)) + P * b2 * b2 / 12 * (6 - 8 * b2 / len + 3 * b2 * b2 / (len * len)));
                        Fes.PlusElement(2, 0, -P * a2 * a2 * a2 / (2 * len * len) * (2 - a2 / len) + P * b2 * b2 * b2 / (2 * len * len) * (2 - b2 / len));
                        Fes.PlusElement(3, 0, P * a2 * a2 * a2 / (12 * len) * (4 - 3 * a2 / len) - P * b2 * b2 * b2 / (12 * len) * (4 - 3 * b2 / len));
                        break;//任意两点间分布集中力
                }
            }
            //添加关节作用力
            foreach (var item in joLoads)
            {
                // lodDOF 2 loads add lodVal·cosA, and lodDOF 1 loads add -lodVal·sinA, to the
                // force entry of whichever end the loaded joint is.
                if (item.lodDOF == 2)
                {
                    if (item.jointNo == iJo + 1)
                    {
                        Fes.PlusElement(0, 0, item.lodVal * cosA);
                    }
                    if (item.jointNo == jJo + 1)
                    {
                        Fes.PlusElement(2, 0, item.lodVal * cosA);
                    }
                }
                else if (item.lodDOF == 1)
                {
                    if (item.jointNo == iJo + 1)
                    {
                        Fes.PlusElement(0, 0, -item.lodVal * sinA);
                    }
                    if (item.jointNo == jJo + 1)
                    {
                        Fes.PlusElement(2, 0, -item.lodVal * sinA);
                    }
                }
            }
            // With both ends fixed no DOF is freed, so the summed fixed-end moments are the
            // result.
            if (indx == 1)
            {
                Mes[0] = Fes[1, 0];
                Mes[1] = Fes[3, 0];
                return Mes;
            }
            //计算当前单元在指定关节上的弯矩
            int[] localDof = setLocalDof(joNo);
            // localDof holds 0 for each held DOF and, for each freed DOF, its 1-based position in
            // the reduced system; notZero is that system's size.
            int notZero = countNotZero(localDof);
            Matrix Fp = new Matrix(notZero, 1);
            Matrix Dp = new Matrix(notZero, 1);
            Matrix Kes = new Matrix(notZero);
            Matrix k = setLocalK();
            // Copies the loads and stiffness terms of the freed DOFs. Example: indx 3 with joNo at
            // iJo gives localDof [0,0,0,1], so Kes is the single entry 4·EI/len and Fp is Fes[3].
            for (int row = 0; row < 4; row++)
            {
                if (localDof[row] != 0)
                {
                    int notZeroRow = localDof[row] - 1;
                    Fp.SetElement(notZeroRow, 0, Fes[row, 0]);
                    for (int col = 0; col < 4; col++)
                    {
                        if (localDof[col] != 0)
                        {
                            int notZeroCol = localDof[col] - 1;
                            Kes.SetElement(notZeroRow, notZeroCol, k[row, col]);
                        }
                    }
                }
            }
            // Dp is filled from the reduced stiffness Kes and loads Fp, then read back as the
            // displacements of the freed DOFs.
            LEquations le = new LEquations(Kes, Fp);
            le.GetRootsetCholesky(Dp);
            // Spreads them into a full four-entry vector; held DOFs stay 0.
            Matrix Dpp = new Matrix(4, 1);
            for (int i = 0; i < 4; i++)
            {
                if (localDof[i] != 0)
                {
                    int index = localDof[i] - 1;
                    Dpp.SetElement(i, 0, Dp[index, 0]);
                }
            }
            // The end forces left once the freed DOFs have moved are k·Dpp - Fes; the moments are
            // entries 1 and 3, negated to match the sign used in Fes.
            Matrix resFep = k * Dpp - Fes;
            Mes[0] = -resFep[1, 0];
            Mes[1] = -resFep[3, 0];
            return Mes;
        }

        /// <summary>
        /// Standard bending stiffness of a prismatic beam, ordered as i translation, i rotation, j
        /// translation, j rotation; the matrix is symmetric.
        /// </summary>
        public Matrix setLocalK()
        {
            Matrix result = new Matrix(4, 4);
            result.SetElement(0, 0, 12 * EI / (len * len * len)); result.SetElement(0, 1, 6 * EI / (len * len)); result.SetElement(0, 2, -12 * EI / (len * len * len)); result.SetElement(0, 3, 6 * EI / (len * len));
            result.SetElement(1, 0, 6 * EI / (len * len)); result.SetElement(1, 1, 4 * EI / len); result.SetElement(1, 2, -6 * EI / (len * len)); result.SetElement(1, 3, 2 * EI / len);
            result.SetElement(2, 0, -12 * EI / (len * len * len)); result.SetElement(2, 1, -6 * EI / (len * len)); result.SetElement(2, 2, 12 * EI / (len * len * len)); result.SetElement(2, 3, -6 * EI / (len * len));
            result.SetElement(3, 0, 6 * EI / (len * len)); result.SetElement(3, 1, 2 * EI / len); result.SetElement(3, 2, -6 * EI / (len * len)); result.SetElement(3, 3, 4 * EI / len);
            return result;
        }

        /// <summary>
        /// Chooses the freed DOFs, always at the end away from joNo: indx 2, 5 and 6 free the
        /// translation there, indx 3 the rotation, and indx 4 both, numbered 1 and 2. indx 1 or any
        /// other value frees none.
        /// </summary>
        public int[] setLocalDof(int joNo)
        {
            int[] localDof = new int[4];
            switch (indx)
            {
                case 1:
                    break;
                case 2: if (joNo == iJo) localDof[2] = 1;
                    else localDof[0] = 1;
                    break;
                case 3: if (joNo == iJo) localDof[3] = 1;
                    else localDof[1] = 1;
                    break;
                case 4: if (joNo == iJo)
                    {
                        localDof[2] = 1;
                        localDof[3] = 2;
                    }
                    else
                    {
                        localDof[0] = 1;
                        localDof[1] = 2;
                    }
                    break;
                case 5: if (joNo == iJo)
                        localDof[2] = 1;
                    else
                        localDof[0] = 1;
                    break;
                case 6: if (joNo == iJo)
                        localDof[2] = 1;
                    else
                        localDof[0] = 1;
                    break;
            }
            return localDof;
        }

        /// <summary>
        /// The count of freed DOFs sets the size of the reduced system.
        /// </summary>
        public int countNotZero(int[] array)
        {
            int count = 0;
            for (int i = 0; i < array.Length; i++)
            {
                if (array[i] != 0)
                {
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// Joint numbers print 0-based.
        /// </summary>
        public override string ToString()
        {
            string str = "indx:" + indx + ", iJo:" + iJo + ", jJo:" + jJo + ", cos:" + cosA + ", sin:" + sinA + "\n";
            return str;
        }
    }
}
