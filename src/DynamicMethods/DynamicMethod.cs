/*
 * Sets up and solves the free vibration of a plane frame. The constructor first lets preTreat
 * split any element that carries a mass ball inside its span. It then cuts every element into n
 * equal pieces and records, for each element, the joint indices along it in joNosOfOrgEle.
 * getSelfVibf assembles the stiffness matrix A and the mass matrix B from the pieces, adds the
 * ball masses at their joints, and returns the square roots of the generalized eigenvalues in
 * ascending order. setVibrationType must run after it to solve one mode shape, which the amplitude
 * and drawing methods then read through vibrationType and defaultIndex.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using GraphMethods;
using AlgorithmUsingPostMethod;

namespace DynamicMethods
{
	public class DynamicMethod
	{
		public DynamicJoint[] joints;
		public DynamicElement[] elements;
		public DynamicMassBall[] massBalls;
		/// <summary>
		/// One entry per element with balls strictly inside its span: the element index, then the
		/// indices of those balls in massBalls, in input order. Stays null when there are no balls.
		/// </summary>
		public List<int[]> interBallsList;
		/// <summary>
		/// Parallel to interBallsList: the element index, then the index of the joint inserted at
		/// each interior ball.
		/// </summary>
		public List<int[]> specialEles;
		/// <summary>
		/// Parallel to interBallsList: the element index twice, then each added piece, so entries 1
		/// onward list the pieces of the element from start to end.
		/// </summary>
		public List<int[]> specialEles2;
		/// <summary>
		/// Pairs of joint index and ball index for balls sitting exactly on an element end
		/// (scalePos 0 or 1).
		/// </summary>
		public List<int[]> specialJoints;
		/// <summary>
		/// One row per element after preTreat, with n + 1 columns of 0-based joint indices from the
		/// element's start to its end.
		/// </summary>
		public int[,] joNosOfOrgEle;
		public int numGlbDOF;
		public Matrix A;
		public Matrix B;
		public double[] selfVibf;
		public int n;
		/// <summary>
		/// DOF count as passed in, before preTreat adds joints; setVibrationType uses it as the
		/// default reference DOF.
		/// </summary>
		public int orgNumDOF;
		/// <summary>
		/// 0-based global DOF held at amplitude 1 when vibrationType was solved; vibrationType has
		/// no row for it.
		/// </summary>
		public int defaultIndex;
		public Matrix vibrationType;

		public DynamicMethod(AlgorithmUsingPostMethod.Joint[] orgJos, AlgorithmUsingPostMethod.Element[] orgEles, DynamicMassBall[] balls, int numGDOF, double[] rodMs, int n)
		{
			orgNumDOF = numGDOF;
			massBalls = balls;
			if (massBalls.Length != 0)
			{
				// preTreat replaces all three arrays and raises numGDOF, so every count below
				// includes the split pieces.
				preTreat(ref orgJos, ref orgEles, ref rodMs, balls, ref numGDOF);
			}
			this.n = n;
			int orgEleNum = orgEles.Length;
			int orgJoNum = orgJos.Length;
			int JoNum = orgJos.Length + (n - 1) * orgEles.Length;
			int EleNum = n * orgEles.Length;
			joints = new DynamicJoint[JoNum];
			elements = new DynamicElement[EleNum];
			// Each element gains n - 1 inner joints of 3 DOFs each; e.g. 10 DOFs, 4 elements, n =
			// 3 gives 10 + 2 * 3 * 4 = 34.
			numGlbDOF = numGDOF + (n - 1) * 3 * orgEleNum;
			joNosOfOrgEle = new int[orgEleNum, n + 1];
			for (int i = 0; i < orgJoNum; i++)//加载原始节点
			{
				joints[i] = new DynamicJoint(orgJos[i]);
			}
			// From here JoNum is the next free joint slot and EleNum the next element slot.
			JoNum = orgJos.Length;
			EleNum = 0;
			for (int i = 0; i < orgEleNum; i++)//将分割的节点逐个创建
			{
				Element oEle = orgEles[i];
				// Trace with n = 3, six joints, element from joint 2 to 5: j = 0 makes joint 6 and
				// piece (3, 7), j = 1 makes joint 7 and piece (7, 8), and j = 2 makes piece (8,
				// 6). The row becomes 2, 6, 7, 5. Pieces take 1-based joint numbers while the row
				// holds 0-based indices.
				for (int j = 0; j < n; j++)
				{
					if (j == 0)
					{
						joints[JoNum++] = new DynamicJoint(j, n, oEle, orgJos, ref numGDOF);
						elements[EleNum++] = new DynamicElement(n, oEle.i + 1, JoNum, rodMs[i], joints, oEle);
						joNosOfOrgEle[i, j] = oEle.i;
						joNosOfOrgEle[i, j + 1] = JoNum - 1;
					}
					else if (j != n - 1)
					{
						joints[JoNum++] = new DynamicJoint(j, n, oEle, orgJos, ref numGDOF);
						elements[EleNum++] = new DynamicElement(n, JoNum - 1, JoNum, rodMs[i], joints, oEle);
						joNosOfOrgEle[i, j + 1] = JoNum - 1;
					}
					else
					{
						elements[EleNum++] = new DynamicElement(n, JoNum, oEle.j + 1, rodMs[i], joints, oEle);
						joNosOfOrgEle[i, j + 1] = oEle.j;
					}
				}
			}
		}



		public int numJoint { get { return joints.Length; } }
		public int numElement { get { return elements.Length; } }

		/// <summary>
		/// Returns a new array one longer, with e at the end.
		/// </summary>
		public int[] addElementInArray(int[] a, int e)
		{
			int length = a.Length;
			int[] b = (int[])a.Clone();
			a = new int[length + 1];
			for (int i = 0; i < length; i++)
			{
				a[i] = b[i];
			}
			a[length] = e;
			return a;
		}

		/// <summary>
		/// Replaces in place, so the indices of the other items do not move.
		/// </summary>
		public void replaceInList(List<Element> eles, int index, Element newEle)
		{
			eles.RemoveAt(index);
			eles.Insert(index, newEle);
		}

		public void replaceInList(List<Joint> eles, int index, Joint newEle)
		{
			eles.RemoveAt(index);
			eles.Insert(index, newEle);
		}

		public void replaceInM(List<double> m, int orgIndex, double newM)
		{
			m.RemoveAt(orgIndex);
			m.Insert(orgIndex, newM);
		}

		/// <summary>
		/// Splits each element at its interior mass balls. The first piece keeps the element's
		/// index, and later pieces and new joints are appended to the lists, so existing joint and
		/// element indices stay valid. Element masses are shared out in proportion to piece length.
		/// </summary>
		public void preTreat(ref Joint[] orgJos, ref Element[] orgEles, ref double[] orgMs, DynamicMassBall[] massBalls, ref int GDOF)
		{
			List<double> ms = orgMs.ToList();
			List<Joint> joints = orgJos.ToList();
			List<Element> eles = orgEles.ToList();
			#region
			interBallsList = new List<int[]>();
			specialJoints = new List<int[]>();
			for (int i = 0; i < massBalls.Length; i++)
			{
				DynamicMassBall a = massBalls[i];
				double scpos = a.scalePos;
				// An end ball needs no new joint; its mass later goes on the existing end joint.
				if (scpos == 0)//重点关照左
				{
					int[] b = new int[2];
					b[0] = orgEles[a.elemNo].i;
					b[1] = i;
					specialJoints.Add(b);

				}
				else if (scpos == 1)//重点关照右
				{
					int[] c = new int[2];
					c[0] = orgEles[a.elemNo].j;
					c[1] = i;
					specialJoints.Add(c);
				}
				else
				{
					bool isNew = true;
					for (int j = 0; j < interBallsList.Count(); j++)
					{
						if (interBallsList[j][0] == a.elemNo)
						{
							interBallsList[j] = addElementInArray(interBallsList[j], i);
							isNew = false;
						}
					}
					if (isNew)
					{
						int[] d = new int[2];
						d[0] = a.elemNo;
						d[1] = i;
						interBallsList.Add(d);
					}
				}
			}
			// New joints are numbered after all the original ones, in the order they are appended.
			int addJoNo = orgJos.Length;
			specialEles = new List<int[]>();
			specialEles2 = new List<int[]>();
			foreach (int[] intbl in interBallsList)
			{
				#region

				int[] arr = new int[intbl.Length];
				int[] arr2 = new int[intbl.Length+1];
				int a = intbl[0];
				arr[0] = a;
				arr2[0] = a;
				arr2[1] = a;
				Element ele = orgEles[intbl[0]];
				Joint startlo = orgJos[ele.i];
				Joint endjo = orgJos[ele.j];
				double rbefore = 0;
				double mbefore = 0;
				// Each split cuts the remaining tail, so the balls of one element must be listed
				// by increasing scalePos.
				for (int i = 1; i < intbl.Length; i++)
				{
					if (i == 1)
					{
						double r = massBalls[intbl[1]].scalePos;

						rbefore = r;
						Joint jo = new Joint(startlo, endjo, r,ref GDOF);
						Element eled = new Element(ele.i, addJoNo, startlo, false, ele, r, GDOF);
						// The first piece takes the original element's slot and the fraction r of
						// its mass; the tail is appended.
						replaceInList(eles, a, eled);
						mbefore = ms[a];
						replaceInM(ms, a, mbefore * r);
						eled = new Element(addJoNo, ele.j, endjo, true, ele, (1 - r),GDOF);
						arr2[2] = eles.Count();
						eles.Add(eled);
						mbefore = mbefore * (1 - r);
						ms.Add(mbefore);
						ele = eled;
						joints.Add(jo);
						startlo = jo;
						arr[1] = addJoNo;
						addJoNo++;
					}
					else
					{
						// Turns the absolute position into a fraction of the tail, which starts at
						// rbefore. Balls at 0.25 and 0.5 give r = 0.25, then (0.5 - 0.25) / 0.75 =
						// 1/3 of the tail, landing at 0.5.
						double r = (massBalls[intbl[i]].scalePos - rbefore) / (1 - rbefore);
						rbefore = massBalls[intbl[i]].scalePos;
						Joint jo = new Joint(startlo, endjo, r, ref GDOF);
						Element eled = new Element(ele.i, addJoNo, startlo, false, ele, r, GDOF);
						// The tail appended in the previous step is last in eles; its first part
						// replaces it and a new tail is appended at a + 1.
						a = eles.Count() - 1;
						replaceInList(eles, a, eled);
						replaceInM(ms, a, mbefore * r);
						eled = new Element(addJoNo, ele.j, endjo, true, ele, (1 - r), GDOF);
						eles.Add(eled);
						mbefore = mbefore * (1 - r);
						ms.Add(mbefore);
						ele = eled;
						joints.Add(jo);
						startlo = jo;
						arr[i] = addJoNo;
						arr2[i + 1] = a + 1;
						addJoNo++;
					}
				}
				specialEles.Add(arr);
				specialEles2.Add(arr2);

				#endregion
			}
			#endregion
			orgJos = joints.ToArray();
			orgEles = eles.ToArray();
			orgMs = ms.ToArray();
		}

		public double[] getSelfVibf()
		{
			selfVibf = new double[numGlbDOF];
			A = new Matrix(numGlbDOF);
			B = new Matrix(numGlbDOF);
			Matrix k = new Matrix(6);
			for (int i = 0; i < numElement; i++)
			{
				DynamicElement ele = elements[i];
				// All n pieces of one element share length and direction and are stored
				// consecutively, so the 6x6 matrix is computed once per block of n and reused.
				if (i % n == 0)
				{
					k = ele.getGlobalK();
				}
				for (int y = 0; y < 6; y++)
				{
					// glbDOF numbers are 1-based; 0 marks a restrained DOF and is skipped.
					int m = ele.glbDOF[y];
					if (m != 0)
					{
						for (int z = 0; z < 6; z++)
						{
							int j = ele.glbDOF[z];
							if (j != 0)
							{
								A.PlusElement(m - 1, j - 1, k[y, z]);
							}
						}
					}
				}
			}
			Matrix m1 = new Matrix(6);
			for (int i = 0; i < numElement; i++)
			{
				DynamicElement ele = elements[i];
				if (i % n == 0)
				{
					m1 = ele.getGlobalM();
				}
				for (int y = 0; y < 6; y++)
				{
					int m = ele.glbDOF[y];
					if (m != 0)
					{
						for (int z = 0; z < 6; z++)
						{
							int j = ele.glbDOF[z];
							if (j != 0)
							{
								B.PlusElement(m - 1, j - 1, m1[y, z]);
							}
						}
					}
				}
			}
			if (massBalls.Length != 0)
			{
				for (int i = 0; i < specialJoints.Count(); i++)
				{
					int[] a = specialJoints[i];
					int jono = a[0];
					int mno = a[1];
					// Ball mass is added to the diagonal of the joint's first two DOFs, unless
					// they are restrained.
					joints[jono].isMassBall = true;
					int g = joints[jono].GDOF[0];
					if (g != 0)
					{
						B.PlusElement(g - 1, g - 1, massBalls[mno].m);
					}
					g = joints[jono].GDOF[1];
					if (g != 0)
					{
						B.PlusElement(g - 1, g - 1, massBalls[mno].m);
					}
				}
				for (int i = 0; i < specialEles.Count; i++)
				{
					int[] arr = specialEles[i];
					for (int j = 1; j < arr.Length; j++)
					{
						int n1 = arr[j];
						joints[n1].isMassBall = true;
						int g = joints[n1].GDOF[0];

						// Entry j of a specialEles row pairs with entry j of the matching
						// interBallsList row.
						int mno = interBallsList[i][j];
						B.PlusElement(g - 1, g - 1, massBalls[mno].m);
						g = joints[n1].GDOF[1];
						B.PlusElement(g - 1, g - 1, massBalls[mno].m);
					}
				}
			}
			// If the first solve returns false, A and B are swapped, which gives reciprocal
			// eigenvalues; hence Math.Sqrt(1 / value).
			if (A.computeGeneralEigenValue(B, selfVibf, 0.001) == false)
			{
				B.computeGeneralEigenValue(A, selfVibf, 0.0001);
				for (int i = 0; i < numGlbDOF; i++)
				{
					selfVibf[i] = Math.Sqrt(1 / selfVibf[i]);
				}
				// Ascending order, so index 0 is the lowest frequency.
				selfVibf = selfVibf.OrderBy(x => x).ToArray();
				return selfVibf;
			}
			else
			{
				for (int i = 0; i < numGlbDOF; i++)
				{
					selfVibf[i] = Math.Sqrt(selfVibf[i]);
				}
				selfVibf = selfVibf.OrderBy(x => x).ToArray();
				return selfVibf;
			}
		}

		/// <summary>
		/// orgElemNo and forceDirection are 1-based. Returns one amplitude per joint along the
		/// element, taken from the mode stored by setVibrationType.
		/// </summary>
		public double[] getGlobalAmplitudeOfOrgElem(int orgElemNo, int forceDirection)
		{
			forceDirection--;
			double[] lastResult = new double[n + 1];
			for (int i = 0; i <= n; i++)
			{
				int currentJono = joNosOfOrgEle[orgElemNo - 1, i];
				int glbDOFno = joints[currentJono].GDOF[forceDirection] - 1;
				if (glbDOFno == -1)
				{
					lastResult[i] = 0;
				}
				else if (glbDOFno < defaultIndex)
				{
					lastResult[i] = vibrationType[glbDOFno, 0];
				}
				else if (glbDOFno == defaultIndex)
				{
					lastResult[i] = 1;
				}
				else
				{
					lastResult[i] = vibrationType[glbDOFno - 1, 0];
				}
			}
			return lastResult;
		}

		/// <summary>
		/// joNo is 1-based; the DOF-to-row mapping matches getGlobalAmplitudeOfOrgElem.
		/// </summary>
		public double getGlobalAmplitudeOfJoint(int joNo, int forceDirection)
		{
			forceDirection--;
			double lastResult = 0;
			int glbDOFno = joints[joNo - 1].GDOF[forceDirection] - 1;
			if (glbDOFno == -1)
			{
				lastResult = 0;
			}
			else if (glbDOFno < defaultIndex)
			{
				lastResult = vibrationType[glbDOFno, 0];
			}
			else if (glbDOFno == defaultIndex)
			{
				lastResult = 1;
			}
			else
			{
				lastResult = vibrationType[glbDOFno - 1, 0];
			}
			return lastResult;
		}

		public Matrix getVibrationType(int no)
		{
			// no is 1-based. The value passed on is ω².
			double a = selfVibf[no - 1];
			a = a * a;
			Matrix b = A.getModeResolution(B, a);
			return b;
		}

		/// <summary>
		/// selfVibfIndex is 0-based, unlike getVibrationType. getSelfVibf must run first. Both
		/// branches solve (A - ω²B) for the mode, treating defaultIndex as fixed; the default is
		/// orgNumDOF. The amplitude getters read the result as every DOF except defaultIndex, which
		/// they take as 1.
		/// </summary>
		public void setVibrationType(int selfVibfIndex, int index = -1)
		{
			if (index < 0)
			{
				defaultIndex = orgNumDOF;
				double a = selfVibf[selfVibfIndex] * selfVibf[selfVibfIndex];
				Matrix b = A - B.Multiply(a);
				Matrix func;
				Matrix c = Matrix.removeIndex(b, defaultIndex, out func);
				LEquations le = new LEquations(c, func);
				Matrix result = new Matrix(func.GetNumRows(), 1);
				le.GetRootsetGaussJordan(result);
				vibrationType = result;
			}
			else
			{
				defaultIndex = index;
				double a = selfVibf[selfVibfIndex] * selfVibf[selfVibfIndex];
				Matrix b = A - B.Multiply(a);
				Matrix func;
				Matrix c = Matrix.removeIndex(b, defaultIndex, out func);
				LEquations le = new LEquations(c, func);
				Matrix result = new Matrix(func.GetNumRows(), 1);
				le.GetRootsetGaussJordan(result);
				vibrationType = result;
			}
		}

		/// <summary>
		/// orgstElemNo is 1-based. Rows hold the position as a fraction of element length, then the
		/// amplitudes in directions 1 and 2. Joint indices get + 1 because
		/// getGlobalAmplitudeOfJoint takes 1-based numbers.
		/// </summary>
		public float[,] getDrawDataOfOrgstEle(int orgstElemNo)
		{
			if (specialEles2 != null)
			{
				for (int i = 0; i < specialEles2.Count; i++)
				{
					if (specialEles2[i][0] == orgstElemNo - 1)
					{
						// specialEles[i].Length equals the piece count (balls + 1), so the element
						// gets pieces * n segments and one more row.
						int length = specialEles[i].Length * n;
						float[,] lastResult = new float[length + 1, 3];
						float currentPos = 0;
						float lastPos = 0;
						for (int j = 1; j <= specialEles2[i].Length - 1; j++)
						{
							float deltaX = 0;
							// One ball at 0.4 with n = 2 gives x = 0 and 0.2 on the first piece,
							// 0.4 and 0.7 on the second, then 1.
							if (j < interBallsList[i].Length)
							{
								currentPos = (float)massBalls[interBallsList[i][j]].scalePos;
							}
							else
							{
								currentPos = 1;
							}
							deltaX = (currentPos - lastPos) / n;
							int index = (j - 1) * n;
							for (int q = 0; q < n; q++)
							{
								lastResult[index + q, 0] = lastPos + deltaX * q;
								lastResult[index + q, 1] = (float)getGlobalAmplitudeOfJoint(joNosOfOrgEle[specialEles2[i][j], q] + 1, 1);
								lastResult[index + q, 2] = (float)getGlobalAmplitudeOfJoint(joNosOfOrgEle[specialEles2[i][j], q] + 1, 2);
							}
							
							lastPos = currentPos;
						}
						lastResult[length, 0] = 1;
						// The closing row uses the end joint (column n) of the last piece.
						int counter = specialEles2[i].Length-1;
						
						lastResult[length, 1] = (float)getGlobalAmplitudeOfJoint(joNosOfOrgEle[specialEles2[i][counter], n] + 1, 1);
						lastResult[length, 2] = (float)getGlobalAmplitudeOfJoint(joNosOfOrgEle[specialEles2[i][counter], n] + 1, 2);
						return lastResult;
					}
				}
			}

			// For an unsplit element, n + 1 evenly spaced rows; n = 4 gives 0, 0.25, 0.5, 0.75, 1.
			float[,] lastResult1 = new float[n + 1, 3];
			for (int j = 0; j <= n; j++)
			{
				lastResult1[j, 0] = (float)1 / n * j;
				lastResult1[j, 1] = (float)getGlobalAmplitudeOfJoint(joNosOfOrgEle[orgstElemNo - 1, j] + 1, 1);
				lastResult1[j, 2] = (float)getGlobalAmplitudeOfJoint(joNosOfOrgEle[orgstElemNo - 1, j] + 1, 2);
			}
			return lastResult1;
		}

		/// <summary>
		/// Linear search matching the stored end numbers in either order; returns -1 if no element
		/// matches.
		/// </summary>
		public int getElemIndex(int joIndex1, int joIndex2)
		{
			for (int i = 0; i < numElement; i++)
			{
				if (elements[i].i == joIndex1 && elements[i].j == joIndex2)
				{
					return i;
				}
				else if (elements[i].j == joIndex1 && elements[i].i == joIndex2)
				{
					return i;
				}
			}
			return -1;
		}
	}
}
