/*
 * Models beam elements and point masses for a dynamic analysis. A DynamicElement is one of n equal
 * pieces of an original element: its length and mass are divided by n, while its direction, EI, EA
 * and transformation matrix are taken unchanged. It maps its six local DOFs to its end joints'
 * global numbers. It builds 6x6 local stiffness and mass matrices and rotates them into global
 * axes with T. DynamicMassBall holds a mass, its element index and a relative position.
 */
using UnityEngine;

namespace DynamicMethods
{
    //필요한 것 : i, j(요소 시작, 끝 점), glbDOF[6], len, m, cosA, sinA, EI, EA, T
    public class DynamicElement
    {
        public int i, j;
        public int[] glbDOF;
        public double len, m, cosA, sinA, EI, EA;
        public AlgorithmUsingPostMethod.Matrix T;

        public DynamicElement(int n, int i, int j, double m, DynamicJoint[] jos, AlgorithmUsingPostMethod.Element orgEle)
        {
            // The indices arrive 1-based and are stored 0-based, and they must be set before
            // setglbDOF indexes the joint array with them.
            this.i = i - 1;
            this.j = j - 1;
            setglbDOF(jos);
            // For example, orgEle.len=6 and n=3 give pieces of length 2, and the passed mass is
            // split the same way.
            len = orgEle.len / n;
            this.m = m / n;
            cosA = orgEle.cosA;
            sinA = orgEle.sinA;
            EI = orgEle.EI;
            EA = orgEle.EA;
            T = orgEle.T;
        }

        /// <summary>
        /// Slots 0-2 take joint i's numbers and slots 3-5 take joint j's, matching the row and
        /// column order of K and M.
        /// </summary>
        public void setglbDOF(DynamicJoint[] joints)
        {
            glbDOF = new int[6];
            glbDOF[0] = joints[i].GDOF[0];
            glbDOF[1] = joints[i].GDOF[1];
            glbDOF[2] = joints[i].GDOF[2];
            glbDOF[3] = joints[j].GDOF[0];
            glbDOF[4] = joints[j].GDOF[1];
            glbDOF[5] = joints[j].GDOF[2];
        }
        
        public AlgorithmUsingPostMethod.Matrix getGlobalK()
        {
            AlgorithmUsingPostMethod.Matrix K = new AlgorithmUsingPostMethod.Matrix(6,6);
            // Rows and columns 0 and 3 couple only through EA; for example, EA=200 and len=2 put
            // 100 here and -100 at (0,3).
            K.SetElement(0, 0, EA / len);
            K.SetElement(0, 3, -1 * EA / len);
            K.SetElement(1, 1, 12 * EI / (len * len * len));
            K.SetElement(1, 2, 6 * EI / (len * len));
            K.SetElement(1, 4, -1 * 12 * EI / (len * len * len));
            K.SetElement(1, 5, 6 * EI / (len * len));
            K.SetElement(2, 1, 6 * EI / (len * len));
            K.SetElement(2, 2, 4 * EI / len);
            K.SetElement(2, 4, -1 * 6 * EI / (len * len));
            K.SetElement(2, 5, 2 * EI / len);
            K.SetElement(3, 0, -1 * EA / len);
            K.SetElement(3, 3, EA / len);
            K.SetElement(4, 1, -1 * 12 * EI / (len * len * len));
            K.SetElement(4, 2, -1 * 6 * EI / (len * len));
            K.SetElement(4, 4, 12 * EI / (len * len * len));
            K.SetElement(4, 5, -1 * 6 * EI / (len * len));
            K.SetElement(5, 1, 6 * EI / (len * len));
            K.SetElement(5, 2, 2 * EI / len);
            K.SetElement(5, 4, -1 * 6 * EI / (len * len));
            K.SetElement(5, 5, 4 * EI / len);

            // This is T transposed times K times T, so T must be 6x6 for the product to stay 6x6.
            K = T.Transpose() * K * T;
            return K;
        }

        public AlgorithmUsingPostMethod.Matrix getGlobalM()
        {
            AlgorithmUsingPostMethod.Matrix M = new AlgorithmUsingPostMethod.Matrix(6, 6);
            // All entries share the factor m/420; muL and mL2 scale the rotation-coupled terms by
            // length and length squared.
            double mM = m / 420;
            double muL = mM * len;
            double mL2 = mM * len * len;

            M.SetElement(0, 0,mM * 140);
            M.SetElement(0, 3, mM * 70);
            M.SetElement(1, 1, mM * 156);
            M.SetElement(1, 2, 22 * muL);
            M.SetElement(1, 4, mM * 54);
            M.SetElement(1, 5, -13 * muL);
            M.SetElement(2, 1, 22 * muL);
            M.SetElement(2, 2, 4 * mL2);
            M.SetElement(2, 4, 13 * muL );
            M.SetElement(2, 5, -3 * mL2);
            M.SetElement(3, 0, mM * 70);
            M.SetElement(3, 3 , mM * 140);
            M.SetElement(4, 1, mM * 54);
            M.SetElement(4, 2, 13 * muL);
            M.SetElement(4, 4, 156 * mM);
            M.SetElement(4, 5 , -22 * muL);
            M.SetElement(5, 1, -13 * muL);
            M.SetElement(5, 2, -3 * mL2);
            M.SetElement(5, 4, -22 * muL);
            M.SetElement(5, 5, 4 * mL2);

            M = T.Transpose() * M * T;

            return M;
        }
    }


    //다이나믹메소드에 있는 마스볼
    public class DynamicMassBall
    {
        public int elemNo;
        public double scalePos, m;
        
        public DynamicMassBall(int elemNo, double scalePos, double m)
        {
            // Converted to 0-based, like the element end indices.
            this.elemNo = elemNo - 1;
            this.scalePos = scalePos;
            this.m = m;
        }
    }
}
