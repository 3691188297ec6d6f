/*
 * Computes natural frequencies and mode shapes of a free-vibration system by the flexibility
 * method, reusing the displacement solver inherited from PostMethod. The constructor takes joints,
 * elements and the global DOF count from an existing solver and clears joint loads. It then builds
 * a diagonal mass matrix M and a symmetric flexibility matrix, in that order. Each flexibility
 * entry comes from solving the structure under a single unit element load and reading back one
 * displacement. FlexibilitySolve must run before getVibrationType, which reads the sorted
 * frequencies it stores.
 */
using Database;
using System;
using System.Linq;
using UnityEngine;
namespace AlgorithmUsingPostMethod
{
    /// <summary>
    /// 柔度法
    /// </summary>
    public class FlexibilityMethod: PostMethod
    {
        /// <summary>
        /// Each entry is one generalized degree of freedom; its array index is its row and column
        /// in M and Flexibility.
        /// </summary>
        public FreeDegree[] freeDegrees;
        public Matrix Flexibility;
        public Matrix M;
        /// <summary>
        /// Null until FlexibilitySolve runs; after that it is sorted ascending.
        /// </summary>
        public double[] selfVibFreqs;
        public FlexibilityMethod(PostMethod oldMethod, FreeDegree[] freeDegrees)
        {
            joints = oldMethod.joints;
            elements = oldMethod.elements;
            numGlbDOF = oldMethod.numGlbDOF;
            counter = new int[numGlbDOF];
            jointLoads = new JointLoad[0];
            this.freeDegrees = freeDegrees;
            setM();
            setFlexibility();
        }
        /// <summary>
        /// 广义自由度
        /// </summary>
        public int numFreeDegree
        {
            get
            {
                return freeDegrees.Length;
            }
        }
        /// <summary>
        /// 求解自由振动体系的自振频率
        /// </summary>
        /// <returns></returns>
        public double[] FlexibilitySolve()
        {
            // A copy of M is inverted, so M itself stays the mass matrix.
            Matrix invM = new Matrix(M);
            invM.InvertGaussJordan();
            selfVibFreqs = new double[numFreeDegree];
            // Solves the generalized eigenproblem of Flexibility against the inverse mass matrix
            // to a tolerance of 0.001, writing one eigenvalue λ = 1/ω² per degree of freedom into
            // selfVibFreqs.
            Flexibility.computeGeneralEigenValue(invM, selfVibFreqs, 0.001);
            for(int i = 0;i<numFreeDegree;i++)
            {
                if(selfVibFreqs[i]<0)
                {
                    selfVibFreqs[i] = 0;
                }
                // Turns λ into ω = √(1/λ); for example λ = 0.04 gives 1/0.04 = 25 and ω = 5. A λ
                // clamped to 0 gives 1/0 = +Infinity in double arithmetic, so that frequency
                // becomes infinite and sorts last.
                selfVibFreqs[i] = Math.Sqrt(1 / selfVibFreqs[i]);
            }
            // Because of this ascending sort, the number passed to getVibrationType counts from
            // the lowest frequency.
            selfVibFreqs = selfVibFreqs.OrderBy(o => o).ToArray();
            return selfVibFreqs;
        }
        /// <summary>
        /// 求解第no号振型图
        /// </summary>
        /// <param name="no"></param>
        /// <returns></returns>
        public Matrix getVibrationType(int no)
        {
            // The argument is 1-based, and ω is turned back into λ = 1/ω² (ω = 5 gives 0.04)
            // before the mode is resolved against M.
            double val = selfVibFreqs[no - 1];
            val = 1 / (val * val);
            return Flexibility.getModeResolution(M, val);
        }
        /// <summary>
        /// 求刚度矩阵
        /// </summary>
        /// <returns></returns>
        public Matrix getK()
        {
            Matrix A = new Matrix(Flexibility);
            // Inverts a copy, so Flexibility is unchanged; null is returned when the inversion
            // reports failure.
            if (A.InvertSsgj())
            {
                return A;
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// 对角化质量矩阵
        /// </summary>
        public void setM()
        {
            M = new Matrix(numFreeDegree);
            Flexibility = new Matrix(numFreeDegree);
            for(int i = 0;i<numFreeDegree;i++)
            {
                FreeDegree free = freeDegrees[i];
                // Types 1 and 2 put the mass directly on the diagonal. Any other type sets no
                // element for that row.
                switch(free.indx)
                {
                    case 1:
                        M.SetElement(i, i, free.m);
                        break;
                    case 2:
                        M.SetElement(i, i, free.m);
                        break;
                    case 3:
                        if (free.localDirection == 3)
                        {
                            double len = elements[free.elemNo - 1].len;
                            // For a rotational freedom, the rotary inertia is m·L²/12 with L taken
                            // from the 1-based element number; for example m = 2 and L = 3 give
                            // 1.5.
                            M.SetElement(i, i, free.m * len * len / 12);
                        }
                        else
                        {
                            M.SetElement(i, i, free.m);
                        }
                        break;
                }
            }
        }
        /// <summary>
        /// 设置柔度矩阵
        /// </summary>
        public void setFlexibility()
        {
            Flexibility = new Matrix(numFreeDegree);
            //先设置上三角
            for (int i = 0;i<numFreeDegree;i++)
            {
                FreeDegree free1 = freeDegrees[i];
                int no1 = free1.elemNo;
                int display1 = free1.localDirection;
                // The load and read position is the element midpoint unless the freedom is of type
                // 1, which supplies its own fraction in otherParas[0].
                double scale1 = 0.5;
                if (free1.indx == 1)
                {
                    scale1 = free1.otherParas[0];
                }
                for (int j = i; j < numFreeDegree;j++)
                {
                    FreeDegree free2 = freeDegrees[j];
                    double scale2 = 0.5;
                    if (free2.indx == 1)
                    {
                        scale2 = free2.otherParas[0];
                    }
                    // Entry (i, j) is the displacement of freedom i caused by a unit load at
                    // freedom j.
                    double val = getFlexibility(display1, no1, scale1, free2.elemNo, scale2, free2.localDirection);
                    Flexibility[i, j] = val;
                }
            }
            //再设置下三角
            for(int i = 0;i<numFreeDegree;i++)
            {
                for (int j = i; j < numFreeDegree; j++)
                {
                    // Only the upper triangle was computed, so it is mirrored here to make the
                    // matrix symmetric.
                    Flexibility[j, i] = Flexibility[i, j];
                }
            }
        }
        public double getFlexibility(int displacementType, int elemNo1, double scalePos1, 
           int elemNo2, double scalePos2, int forceType)
        {
            eleLoads = new ElemLoad[1];
            double len = elements[elemNo2 - 1].len;
            if (forceType == 1)
            {
                // A force type of 1 is mapped to element load type 4; every other type is passed
                // through unchanged. The position is a fraction of the length, so 0.5 on a 4-long
                // element gives 2.
                eleLoads[0] = new ElemLoad(elemNo2, 4, scalePos2 * len, 1);
            }
            else
            {
                eleLoads[0] = new ElemLoad(elemNo2, forceType, scalePos2 * len, 1);
            }
            // This replaces eleLoads with the single unit load and re-solves the whole structure,
            // so each matrix entry costs one full solve. The displacement is then read by
            // integration with 100 as the last argument.
            refreshPs();
            matrixDisplacementMethod();
            double val = getLocalDisplacementByIntergral(displacementType, elemNo1, scalePos1, 100);
            return val;
        }
    }
}
