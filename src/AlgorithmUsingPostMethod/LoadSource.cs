/*
 * Holds the loads for a plane frame. JointLoad stores a value acting on one degree-of-freedom
 * index at a joint. ElemLoad stores a load on an element, tagged by indx, and keeps extra
 * parameters in specialVal for the temperature and partial-span forms.
 */
using Database;
using System;



namespace AlgorithmUsingPostMethod
{
	[Serializable]
	public class JointLoad
	{
		public int jointNo;
		public int lodDOF;		
		public double lodVal;


		public JointLoad(int jointNo, int lodDOF, double lodVal)
		{
			this.jointNo = jointNo;
			this.lodDOF = lodDOF;
			this.lodVal = lodVal;
		}
	}

	[Serializable]
	public class ElemLoad
	{
		public int elemNo;
		public int indx;
		public double pos;//作用点距离起点的比例
		public double lodVal;	
		public double[] specialVal;

		public ElemLoad(int elemNo, int indx, double pos, double lodVal)
		{
			this.elemNo = elemNo;
			this.indx = indx;
			this.pos = pos;
			this.lodVal = lodVal;
		}


		//程序里面创建T1恒定温度变化和T2线性温度梯度变化
		public ElemLoad(int elemNo, int indx, double t1, double t2, double alpha, double h)
		{
			this.elemNo = elemNo;
			this.indx = indx;
			specialVal = new double[4];
			specialVal[0] = t1;
			specialVal[1] = t2;
			specialVal[2] = alpha;
			specialVal[3] = h;
			// In this form pos is not a position ratio: it is the mean of t1 and t2, and lodVal is
			// their difference; e.g. t1=10, t2=30 gives pos=20, lodVal=20.
			this.pos = (specialVal[0] + specialVal[1])/2;
			this.lodVal = specialVal[1] - specialVal[0];
		}

		//用于体温
		public ElemLoad(int elemNo, float[] paras)
		{
			this.elemNo = elemNo;
			// indx is fixed at 5; paras needs at least four entries, read as t1, t2, alpha, h in
			// the same order as the constructor above.
			this.indx = 5;
			specialVal = new double[4];
			specialVal[0] = paras[0];
			specialVal[1] = paras[1];
			specialVal[2] = paras[2];
			specialVal[3] = paras[3];
			this.pos = (specialVal[0] + specialVal[1])/2;
			this.lodVal = specialVal[1] - specialVal[0];
		}

        public ElemLoad(int elemNo, int indx, double lodVal,double a,double aPlusb)
        {
            this.elemNo = elemNo;
            this.indx = indx;
            this.lodVal = lodVal;
            // Only two entries here, a and aPlusb; pos stays 0.
            specialVal = new double[2];
            specialVal[0] = a;
            specialVal[1] = aPlusb;
        }
    }
}
