/*
 * Models a plane frame. Joint holds coordinates and three global DOF numbers (x, y, rotation).
 * Element links two joints by zero-based index, copies their DOF numbers into glbDOF, computes
 * length and direction cosines into the rotation matrix T, and builds the local stiffness K from
 * EA and EI. Constructors that take joints run setglbDOF, setLengthAndAngle, then setLocalK; T
 * must be allocated before setLengthAndAngle writes into it, and setLocalK reads the len it sets.
 * For subdivision, new joints draw fresh DOF numbers from a running counter, and sub-elements copy
 * the original's properties.
 */
using System;
using System.Collections.Generic;
using Database;

// 数据类型为Double
namespace AlgorithmUsingPostMethod
{
	// coordinates and global DOF   节点编号和整体坐标系方向节点自由度编号
	[Serializable]
	public class Joint
	{
		public double x;
		public double y;
		public int[]  GDOF;//首先x,y,z方向顺着一个方向为一个，然后y,z，第三个z（代表转动)记录着该节点在结构总体坐标系中自由度
		public Joint (double x, double y, int GDOF1, int GDOF2, int GDOF3)
		{
			this.x = x;
			this.y = y;
			GDOF   = new int[3];
			GDOF[0] = GDOF1;
			GDOF[1] = GDOF2;
			GDOF[2] = GDOF3;
		}
		public Joint (double x, double y, int []GDOFs)
		{
			this.x = x;
			this.y = y;
			GDOF   = new int[3];
			GDOF[0] = GDOFs[0];
			GDOF[1] = GDOFs[1];
			GDOF[2] = GDOFs[2];
		}

		public Joint (double x, double y, int []GDOFs, int GDOF3)
		{
			this.x = x;
			this.y = y;
			GDOF   = new int[3];
			GDOF[0] = GDOFs[0];
			GDOF[1] = GDOFs[1];
			GDOF[2] = GDOF3;
		}

		public Joint () {}

		//适用于给单元划分时生成中间节点
		public Joint (Joint i,Joint j,Double scalePos, ref int GlbDOF)
		{
			// scalePos is the fraction from i towards j; i at (0,0), j at (4,0) and 0.25 give
			// (1,0).
			x = i.x + (j.x - i.x) * scalePos;
			y = i.y + (j.y - i.y) * scalePos;
			// Takes the next three numbers after the counter and advances it; GlbDOF=9 gives 10,
			// 11, 12 and leaves the counter at 12.
			GDOF = new int[]{ GlbDOF+1, GlbDOF+2,GlbDOF+3 };
			GlbDOF += 3;
		}
	}

	// element and its global DOF 单元
	[Serializable]
	public class Element
	{
		
		public int       i;//单元（在结构整体坐标系中边界范围）两端节点编号
		public int       j;
		public int[]     glbDOF; //单元两端节点在整体坐标中的自由度编号 ,0-5
		public double    len;//单元长度
		public double    cosA;//单元切线与结构整体坐标系的x轴夹角cos
		public double    sinA;//sin
		public double    EA;
		public double    EI;
		public double    GA;
		public double    k;
		public Matrix    T; //变换矩阵
		public Matrix    K;//局部坐标刚度矩阵
		public Matrix 	 P;

		public Element(int i, int j, Joint[] joints, double EA, double EI)
		{
			// Incoming joint numbers are one-based; stored zero-based to index the joints array.
			this.i=i-1;
			this.j=j-1;
			T = new Matrix(6, 6);
			this.EA = EA;
			this.EI = EI;
			setglbDOF(joints);
			setLengthAndAngle(joints);
			this.P = new Matrix(6,1);
			setLocalK();
		}

		/// <summary>
		/// GA and k are stored, but setLocalK uses only EA and EI.
		/// </summary>
		public Element(int i, int j, Joint[] joints, double EA, double EI,double GA,double k)
		{
			this.i=i-1;
			this.j=j-1;
			T = new Matrix(6, 6);
			this.EA = EA;
			this.EI = EI;
			this.GA  = GA;
			this.k = k;
			setglbDOF(joints);
			setLengthAndAngle(joints);
			this.P = new Matrix(6, 1);
			setLocalK();
		}

		/// <summary>
		/// This form allocates no T, K, P or glbDOF, so they stay null.
		/// </summary>
		public Element(int i, int j, Joint[] joints, double EA)
		{
			this.i=i-1;
			this.j=j-1;
			this.EA = EA;
			double dx = joints[j - 1].x - joints[i - 1].x;
			double dy = joints[j - 1].y - joints[i - 1].y;
			this.len = Math.Sqrt(dx * dx + dy * dy);
			this.cosA = dx / len;
			this.sinA = dy / len;
		}

		public Element(int i,int j,Joint Jo,bool isLeft,Element orgEle,double scalePos,int GDOF)//生成两个子单元
		{
			// i and j are stored as given, without the one-based shift.
			this.i=i;
			this.j=j;
			glbDOF = new int[6];
			// A left part runs from the end holding DOFs GDOF-2..GDOF to Jo, and a right part runs
			// from Jo to that end; GDOF=6 gives 4, 5, 6.
			if (isLeft) {
					glbDOF[0] = GDOF - 2;
					glbDOF[1] = GDOF - 1;
					glbDOF[2] = GDOF;
					glbDOF[3] = Jo.GDOF[0];
					glbDOF[4] = Jo.GDOF[1];
					glbDOF[5] = Jo.GDOF[2];
			} else {
					glbDOF[0] = Jo.GDOF[0];
					glbDOF[1] = Jo.GDOF[1];
					glbDOF[2] = Jo.GDOF[2];
					glbDOF[3] = GDOF - 2;
					glbDOF[4] = GDOF - 1;
					glbDOF[5] = GDOF;
			}

			// Length is the original's scaled by scalePos; K and P are not built here.
			len = scalePos * orgEle.len;
			EA = orgEle.EA;
			EI = orgEle.EI;
			cosA = orgEle.cosA;
			sinA = orgEle.sinA;
			T = orgEle.T;
		}

		public Element (Transition.MemberInfo memberInfo,Joint[] joints)
		{
			DrawMember member = memberInfo.member;
			// Records this element back into memberInfo at the end.
			this.i = memberInfo.i - 1;
			this.j = memberInfo.j - 1;
			T = new Matrix (6, 6);
			this.EA = member.EA;
			this.EI = member.EI;
			this.GA = member.GA;
			this.k = member.k;
			setglbDOF (joints);
			setLengthAndAngle (joints);
			setLengthAndAngle (joints);
			P = new Matrix (6, 1);
			setLocalK();
			memberInfo.element = this;
		}

		public Element(int Iindex,int jIndex,List<Joint> joints,Element orgEle) {
			i = Iindex;
			j = jIndex;
			T = new Matrix (6, 6);
			this.EA = orgEle.EA;
			this.EI = orgEle.EI;
			this.GA = orgEle.GA;
			this.k = orgEle.k;
			// glbDOF is left all zeros here.
			glbDOF = new int[6];
			setLengthAndAngle (joints.ToArray ());
			P = new Matrix (6, 1);
			setLocalK();
		}

		public void setGAandk(Double GA, Double k) {
			this.GA = GA;
			this.k = k;
		}

		public void setLengthAndAngle(Joint[] joints)
		{
			double dx = joints[j].x - joints[i].x;
			double dy = joints[j].y - joints[i].y;
			// Coincident joints give len 0, and the cosines then become NaN or infinite.
			this.len = Math.Sqrt(dx * dx + dy * dy);	
			this.cosA = dx / len;
			this.sinA = dy / len;

			// Each end gets a 2x2 rotation block for x/y, and the rotation DOF maps to itself; an
			// element along +y has cosA=0, sinA=1.
			T.SetElement(0, 0, cosA);
			T.SetElement(0, 1, sinA);
			T.SetElement(1, 0, -sinA);
			T.SetElement(1, 1, cosA);
			T.SetElement(2, 2, 1);
			T.SetElement(3, 3, cosA);
			T.SetElement(3, 4, sinA);
			T.SetElement(4, 3, -sinA);
			T.SetElement(4, 4, cosA);
			T.SetElement(5, 5, 1);
		}


//计算杆件两节点的整体坐标系的自由度编号
		public void setglbDOF(Joint[] joints)
		{
			glbDOF = new int[6];
			// The first three come from joint i and the last three from joint j, matching the row
			// order of K and T.
			glbDOF[0] = joints[i].GDOF[0];
			glbDOF[1] = joints[i].GDOF[1];
			glbDOF[2] = joints[i].GDOF[2];
			glbDOF[3] = joints[j].GDOF[0];
			glbDOF[4] = joints[j].GDOF[1];
			glbDOF[5] = joints[j].GDOF[2];
		}

		//计算杆件的刚度矩阵，算说的是算局部坐标系下的刚度矩阵
		public void setLocalK()
		{
			K = new Matrix(6, 6);
			double len=this.len;//根据平面杆系的材料力学公式形成
			double EA=this.EA;
			double EI = this.EI;

			// Local DOFs are (u, v, θ) at i, then at j; axial EA/len couples rows 0 and 3, and
			// bending fills rows 1, 2, 4, 5. For len=2, EI=8: 12EI/L³=12, 6EI/L²=12, 4EI/L=16,
			// 2EI/L=8.
			K.SetElement(0, 0, EA / len);
			K.SetElement(0, 3, -EA / len);
			K.SetElement(1, 1, 12 * EI / (len * len * len));
			K.SetElement(1, 2, 6 * EI / (len * len));
			K.SetElement(1, 4, -12 * EI / (len * len * len));
			K.SetElement(1, 5, 6 * EI / (len * len));
			K.SetElement(2, 1, 6 * EI / (len * len));
			K.SetElement(2, 2, 4 * EI / (len ));
			K.SetElement(2, 4, -6 * EI / (len * len));
			K.SetElement(2, 5, 2 * EI / (len));
			K.SetElement(3, 0, -EA / len);
			K.SetElement(3, 3, EA / len);
			K.SetElement(4, 1, -12 * EI / (len * len * len));
			K.SetElement(4, 2, -6 * EI / (len * len));
			K.SetElement(4, 4, 12 * EI / (len * len * len));
			K.SetElement(4, 5, -6 * EI / (len * len));
			K.SetElement(5, 1, 6 * EI / (len * len));
			K.SetElement(5, 2, 2 * EI / (len));
			K.SetElement(5, 4, -6 * EI / (len * len));
			K.SetElement(5, 5, 4 * EI / (len));
		}
	}
}
