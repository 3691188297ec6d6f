/*
 * Analyses a plane structure by the matrix displacement method. Joints and elements carry numbered
 * global degrees of freedom; they are assembled into a stiffness matrix, element and joint loads
 * become an equivalent load vector, and a Cholesky solve fills delta. Results are then read back
 * from delta and each element's P: end forces, support reactions, internal force diagrams,
 * deflection curves, and displacements by unit-load integrals against a solved clone carrying a
 * unit load. A separate check builds rigid-body compatibility rows to classify geometric
 * variability, and an influence-line mode reuses the solver after clearing all loads. Solving must
 * come before any result query, and element P vectors must be reset with refreshPs before solving
 * again, because both load builders add into them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Linq;

namespace AlgorithmUsingPostMethod
{

    /// <summary>
    /// The attribute is needed because Clone round-trips the object through BinaryFormatter. Joint,
    /// Element, JointLoad, ElemLoad and Matrix are reached from the fields, so they must be
    /// serializable as well, or Serialize throws.
    /// </summary>
    [System.Serializable]
    public class PostMethod
    {

        /// <summary>
        /// Count of free global DOFs; it sizes K, delta, globalP and counter. DOF numbers stored on
        /// joints and elements are 1-based, and 0 marks a restrained direction, which is why every
        /// lookup checks for a nonzero value and then subtracts 1.
        /// </summary>
        public int numGlbDOF;
        /// <summary>
        /// Indexed from 0. Elements store 0-based joint indices in i and j, while the public result
        /// methods take joint numbers from 1 and use joNo − 1.
        /// </summary>
        public Joint[] joints;
        /// <summary>
        /// Methods taking elemNo read elements[elemNo − 1]. Each element carries its own local
        /// stiffness K, rotation T, accumulated local load vector P, and a six-entry glbDOF map
        /// ordered i-end x, y, rotation, then j-end x, y, rotation.
        /// </summary>
        public Element[] elements;
        /// <summary>
        /// Each load names jointNo (1-based) and lodDOF 1..3. A load on a restrained DOF is kept
        /// out of globalP but is picked up by getEndReaction.
        /// </summary>
        public JointLoad[] jointLoads;
        /// <summary>
        /// The kind of each load is chosen by indx. Kinds 1–4 and 12 act along the span, kind 5 is
        /// read by the isTemperatureLoad branches, and kinds 6–11 are prescribed end displacements,
        /// as getEndDisplacement and getLocalDeltaWithEleNo treat them.
        /// </summary>
        public ElemLoad[] eleLoads;
        /// <summary>
        /// counter[d] holds how many element ends use global DOF d + 1; setCounter fills it and
        /// judgeTruss reads it.
        /// </summary>
        public int[] counter;
        public static int countOfGeoAnalysis = 0;
        /// <summary>
        /// Number of Simpson intervals used by calculateDisplacementByIntergrals; the Simpson sums
        /// need it to be even. Because it is static, a change affects every structure, and Clone
        /// does not carry it.
        /// </summary>
        public static int steps = 100;
        /// <summary>
        /// Result of geometricVariabilityAnalysis. Stable means the rigid-body system has only the
        /// zero solution. ConstantVariable means a motion persists. Transient means a single motion
        /// disappears after the geometry is nudged along it.
        /// </summary>
        public enum GeometricMode { Stable, ConstantVariable, Transient }
        /// <summary>
        /// matrixDisplacementMethod switches to Truss when judgeTruss passes, and nothing here
        /// switches it back. Truss mode drops the moment and shear terms from the unit-load
        /// integrals.
        /// </summary>
        public enum StructureMode { Truss, RigidRrame }
        /// <summary>
        /// Solved global displacements, numGlbDOF × 1. It stays null until
        /// matrixDisplacementMethod, influenceLine or influneceSupportLine runs, and every result
        /// getter reads it.
        /// </summary>
        public Matrix delta;
        /// <summary>
        /// Rebuilt from zero by setEquivalentLoad. setInfluencialP adds into whatever it already
        /// holds, so influenceLine zeroes it first.
        /// </summary>
        public Matrix globalP;
        public StructureMode structureMode;
        /// <summary>
        /// Both flags are read by the unit-load and integral methods, to add the kind-5 and
        /// kind-6..11 contributions. The copy constructor does not carry either flag, so a copy
        /// starts with both false.
        /// </summary>
        public bool isTemperatureLoad = false;
        public bool isSupportDisp = false;

        /// <summary>
        /// Leaves every array and counter null. The caller must assign them before any other member
        /// is used.
        /// </summary>
        public PostMethod()
        {
        }

        /// <summary>
        /// Creates null slots to be filled through setJoint and setElement. jointLoads and eleLoads
        /// stay null here, so they must be assigned before judgeTruss, matrixDisplacementMethod or
        /// any load loop iterates them.
        /// </summary>
        public PostMethod(int numJoint, int numElement, int numGlbDOF)
        {
            this.numGlbDOF = numGlbDOF;
            this.joints = new Joint[numJoint];
            this.elements = new Element[numElement];
            structureMode = StructureMode.RigidRrame;
            this.counter = new int[numGlbDOF];
        }

        /// <summary>
        /// The arrays are taken by reference, so edits made through this object show in the
        /// caller's arrays. Null load arrays are replaced by empty ones, so the load loops need no
        /// null check.
        /// </summary>
        public PostMethod(int numGlbDOF, Joint[] joints, Element[] eles, JointLoad[] joloads, ElemLoad[] eleloads)
        {
            this.numGlbDOF = numGlbDOF;
            this.joints = joints;
            this.elements = eles;
            structureMode = StructureMode.RigidRrame;
            // counter is created only here, in the sizing constructor and in the copy constructor.
            // Structures built with the empty constructor keep it null, so judgeTruss would fail on them.
            this.counter = new int[numGlbDOF];
            if (joloads != null)
            {
                this.jointLoads = joloads;
            }
            else
            {
                this.jointLoads = new JointLoad[0];
            }
            if (eleloads != null)
            {
                this.eleLoads = eleloads;
            }
            else
            {
                this.eleLoads = new ElemLoad[0];
            }
        }

        /// <summary>
        /// Takes its data from a deep copy, so later edits to joints or element P vectors do not
        /// reach oldStruc. The arrays and structureMode are carried over, counter starts anew, and
        /// delta and globalP stay null.
        /// </summary>
        public PostMethod(PostMethod oldStruc)
        {
            PostMethod post = oldStruc.Clone();
            this.numGlbDOF = post.numGlbDOF;
            this.joints = post.joints;
            this.elements = post.elements;
            this.jointLoads = post.jointLoads;
            this.eleLoads = post.eleLoads;
            structureMode = post.structureMode;
            // isTemperatureLoad and isSupportDisp are not copied either and start false.
            this.counter = new int[numGlbDOF];
        }

        /// <summary>
        /// Throws while joints is still null, as it is after the empty constructor.
        /// </summary>
        public int numJoint { get { return this.joints.Length; }
        }

        public int numElement { get { return this.elements.Length; }
        }

        /// <summary>
        /// True when every direction is restrained. matrixDisplacementMethod then skips the solve,
        /// and delta stays the zero vector it was allocated as.
        /// </summary>
        public bool isGDOFZero {
            get {
                if(numGlbDOF == 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        //clone
        public PostMethod Clone()
        {
            // Deep copy: the whole object graph is written to memory and read back, so the copy
            // shares no joints, elements, loads or Matrix objects with this one. Static fields
            // such as steps are not part of the stream.
            MemoryStream memoryStream = new MemoryStream();
            BinaryFormatter binaryFormatter = new BinaryFormatter();
            binaryFormatter.Serialize(memoryStream, this);
            memoryStream.Position = 0;
            return binaryFormatter.Deserialize(memoryStream) as PostMethod;
        }

        //enable to set Joint and Element while struc is initiated by this.joints = new Joint[n] --> struc.setJoint(no, new Joint(x, y));
        public void setJoint(int i, Joint joint)
        {
            // i is a 0-based slot here, unlike the joint numbers taken by the result methods.
            this.joints[i] = joint;
        }

        public void setElement(int i, Element element)
        {
            // i is a 0-based slot, while getEleEndForce and the other getters take elemNo from 1.
            this.elements[i] = element;
        }

        /// <summary>
        /// For each element end DOF that is free, adds one to the counter slot of its global DOF.
        /// Counts are added to what counter already holds and nothing here clears it, so every call
        /// raises them again. Example: two elements whose ends both map rotation to global DOF 5
        /// leave counter[4] at 2 after one call.
        /// </summary>
        public void setCounter()
        {
            int[] glbDOF = new int[6];
            for (int i = 0; i < numElement; i++)
            {
                glbDOF = elements[i].glbDOF;
                for (int j = 0; j < 6; j++)
                {
                    // Restrained entries (0) are skipped, so counter only sees free DOFs.
                    if (glbDOF[j] > 0)
                        counter[glbDOF[j] - 1]++;
                }
            }

        }

        #region geometricStability
        /// <summary>
        /// Decides whether the model may be treated as a truss. Any element load with indx outside
        /// 4..9 rules this out at once. It then calls setCounter and requires every joint to have a
        /// free rotation DOF (GDOF[2] nonzero) that is used by at most one element end. A
        /// restrained rotation, or one shared by two ends, returns false. Needs eleLoads and
        /// counter to be non-null.
        /// </summary>
        public bool judgeTruss()
        {
            foreach(ElemLoad e in eleLoads)
            {//判断单元上是否有非杆系荷载
                if (e.indx < 4 || e.indx > 9)
                {
                    return false;
                }
            }
            setCounter();
            for (int i = 0; i < numJoint; i++)
            {
                // k is the joint's rotation DOF number, so counter is read at k − 1.
                int k = joints[i].GDOF[2];
                if (k == 0 || counter[k - 1] > 1)
                {
                    return false;
                }
            }
            return true;

        }

        /// <summary>
        /// Writes three rows per element, giving small-displacement rigid-body conditions over the
        /// free DOFs, and solves A·x = 0. A zero-only solution gives Stable, with output = rows −
        /// columns. Otherwise output is the number of free parameters. With exactly one, a clone is
        /// shifted by 0.0001 along that motion and rechecked: if the motion survives the result is
        /// ConstantVariable, otherwise Transient. More than one free parameter gives
        /// ConstantVariable directly.
        /// </summary>
        public GeometricMode geometricVariabilityAnalysis(out int output, out Matrix resultMatrix, out int[] sequenceNumber)
        {
            double[][] arrH = new double[3][];
            double[,] A = new double[numElement * 3, numGlbDOF];
            // Row 2 is θi − θj = 0: both ends must rotate by the same angle.
            arrH[2] = new double[6] { 0, 0, 1, 0, 0, -1 };
            for (int i = 0; i < numElement; i++)
            {
                Element e = elements[i];
                int[] glbDOF = e.glbDOF;
                // Row 0 is ui − uj + θi·(yi − yj) = 0, that is uj = ui − θ·(yj − yi). For a
                // horizontal element from (0,0) to (4,0) it reduces to ui − uj = 0.
                arrH[0] = new double[6]{ 1, 0, joints[e.i].y - joints[e.j].y, -1, 0, 0 };
                // Row 1 is vi − vj + θj·(xj − xi) = 0, that is vj = vi + θ·(xj − xi). Together
                // with rows 0 and 2 it holds only when the element moves as a rigid body. For the
                // element from (0,0) to (4,0) it reads vi − vj + 4θj = 0.
                arrH[1] = new double[6]{0, 1, 0, 0, -1, joints[e.j].x - joints[e.i].x };
                for (int j = 0; j < 3; j++)//行
                {
                    // Element index i owns rows 3i to 3i + 2; for example, element index 2 fills
                    // rows 6, 7 and 8.
                    int r = i * 3 + j;
                    for (int k = 0; k < 6; k++)//列，读每行需要读的glbDOF, 将arrH对应arrA相应位置
                    {
                        // Restrained end DOFs have no column, so their coefficients are dropped,
                        // which amounts to fixing those displacements at zero. Entries are
                        // assigned, not added, because each row belongs to a single element.
                        if (glbDOF[k] > 0)
                        {
                            A[r, (glbDOF[k] - 1)] = arrH[j][k];
                        }
                    }

                }
            }
            Matrix AX = new Matrix(A);
            int row = AX.GetNumRows();
            int column = AX.GetNumColumns();
            // The right-hand side is zero, so any nonzero solution is a motion that no element
            // resists.
            double[] z = new double[row];
            for (int i = 0; i < row; i++)
            {
                z[i] = 0;
            }
            Matrix Z = new Matrix(row, 1, z);
            LEquations epuation = new LEquations(AX, Z);
            int output1;
            // The code reads output1 as the number of free parameters of the solution, so k1 below
            // stands for the rank of A.
            resultMatrix = epuation.GetInfiniteRoots(out output1, out sequenceNumber);
            GeometricMode geo = GeometricMode.Stable;
            int k1 = column - output1;
            // output1 = 0 leaves only the trivial solution. output is then rows minus columns; for
            // example, 3 elements and 6 free DOFs give 9 − 6 = 3.
            if (k1 == column)
            {
                geo = GeometricMode.Stable;
                output = row - k1;
            }
            else
            {
                // output = column − k1 equals output1, the number of independent motions.
                output = column - k1;
                if (output == 1)
                {
                    // The clone is moved, not this structure. The last sequenceNumber entry is
                    // shifted by 0.0001 as the free parameter, and the other entries take their
                    // resultMatrix values scaled by the same factor. Entries naming rotation DOFs
                    // match no joint and move nothing, because findJointWithGDOFAndSetCoordinate
                    // returns false for them.
                    PostMethod postNew = Clone();
                    Matrix tempResult = resultMatrix.Multiply(0.0001);
                    int length = sequenceNumber.Length;
                    postNew.findJointWithGDOFAndSetCoordinate(sequenceNumber[length - 1], 0.0001);
                    for (int j = 0; j < sequenceNumber.Length - 1; j++)
                    {
                        double shiftCoef = tempResult.GetElement(j, 0);
                        postNew.findJointWithGDOFAndSetCoordinate(sequenceNumber[j], shiftCoef);
                    }
                    // Runs the rank-only overload on the shifted geometry. A result of 1 means the
                    // single motion still exists after the move.
                    int temp = postNew.geometricVariabilityAnalysis();
                    if (temp == 1)
                    {
                        geo = GeometricMode.ConstantVariable;
                    }
                    else
                    {
                        geo = GeometricMode.Transient;
                    }
                }
                else
                {
                    geo = GeometricMode.ConstantVariable;
                }


            }



            return geo;
        }

        /// <summary>
        /// Builds the same A as the overload above and reduces it in place with GaussRowStep. It
        /// returns columns minus nonzero rows, the number of independent rigid-body motions, so 0
        /// means no mechanism. The assembly is repeated from the overload above, so a change to one
        /// must be made in both.
        /// </summary>
        public int geometricVariabilityAnalysis()
        {
            double[][] arrH = new double[3][];
            double[,] A = new double[numElement * 3, numGlbDOF];
            arrH[2] = new double[6] { 0, 0, 1, 0, 0, -1 };
            for (int i = 0; i < numElement; i++)
            {
                Element e = elements[i];
                int[] glbDOF = e.glbDOF;
                arrH[0] = new double[6]{ 1, 0, joints[e.i].y - joints[e.j].y, -1, 0, 0 };
                arrH[1] = new double[6]{0, 1, 0, 0, -1, joints[e.j].x - joints[e.i].x };
                for (int j = 0; j < 3; j++)//行
                {
                    int r = i * 3 + j;
                    for (int k = 0; k < 6; k++)//列，读每行需要读的glbDOF, 将arrH对应arrA相应位置
                    {
                        if (glbDOF[k] > 0)
                        {
                            A[r, (glbDOF[k] - 1)] = arrH[j][k];
                        }
                    }

                }
            }
            Matrix AX = new Matrix(A);
            AX.GaussRowStep();
            int output = AX.GetNumColumns() - AX.ComputeNoneZeroRows();
            return output;
        }
        #endregion
        #region matrixDisplacementMethod
        /// <summary>
        /// Solves in the order the getters rely on: truss check, zeroed delta, stiffness assembly,
        /// equivalent loads (which also add into each element's P), then a Cholesky solve of
        /// K·delta = globalP. Because P accumulates, refreshPs must run between repeated solves.
        /// Cholesky needs K to be symmetric positive definite, which a model without enough
        /// supports does not give.
        /// </summary>
        public void matrixDisplacementMethod()
        {
            if (judgeTruss())
            {
                this.structureMode = StructureMode.Truss;
            }
            // delta is allocated before the solve, so it is still a valid zero vector when there
            // are no free DOFs.
            this.delta = new Matrix(numGlbDOF, 1);
            Matrix K = setGlobalStiffnessMatrix();
            this.setEquivalentLoad();
            if (!isGDOFZero)
            {
                LEquations equation = new LEquations(K, globalP);
                equation.GetRootsetCholesky(delta);
            }
        }

        /// <summary>
        /// Local end forces of element eleNo (1-based). Its six global displacements are gathered
        /// through glbDOF, with restrained ones left at 0, and the result is F = K·T·δ − P, where P
        /// holds the element's accumulated local load vector. Needs delta and P from a prior solve.
        /// </summary>
        public Matrix getEleEndForce(int eleNo)
        {
            Matrix result = new Matrix(6, 1);
            Matrix deltaEnd = new Matrix(6, 1);
            Element ele = elements[eleNo - 1];
            // Reads the element's own glbDOF map, so an end that has its own rotation DOF reads
            // that value.
            for (int i = 0; i < 6; i++)
            {
                int GDOF = ele.glbDOF[i];
                if (GDOF != 0)
                {
                    deltaEnd.SetElement(i, 0, delta.GetElement(GDOF - 1, 0));
                }
            }
            // T turns the global end displacements into local ones, K gives the elastic end
            // forces, and subtracting P gives the local end forces.
            result = ele.K * ele.T * deltaEnd - ele.P;
            return result;
        }

        /// <summary>
        /// Rotates the local end forces into global axes with Tᵀ; getEndReaction sums these.
        /// </summary>
        public Matrix getEleEndGlobalForce(int eleNo)
        {
            Matrix F = getEleEndForce(eleNo);
            Element e = elements[eleNo - 1];

            return e.T.Transpose() * F;
        }

        /// <summary>
        /// Starts from the solved displacement of the joint's DOF, or 0 when that DOF is
        /// restrained, then adds prescribed end displacements from element loads with indx above 5.
        /// Local axial (6/7) and transverse (8/9) values are turned into global X and Y with cosA
        /// and sinA. End rotations (10/11) count only for type 3 and stop the scan. Example: a
        /// kind-6 load of 0.01 at the i end, with cosA 0.6 and sinA 0.8, adds 0.006 to X and 0.008
        /// to Y.
        /// </summary>
        public double getEndDisplacement(int displacementType, int joNo)//1为X,2为Y,3为XY(角位移)
        {
            int glbDOF = joints[joNo - 1].GDOF[displacementType - 1];
            double result = 0;
            if (glbDOF != 0)
            {
                result = delta[glbDOF - 1, 0];
            }
            // tempEleNo records the element that gave the first translational contribution. The
            // scan stops at the first later load on another element, so only that element's loads,
            // up to the next load on a different element, are summed.
            int tempEleNo = -1;
            foreach (ElemLoad e in eleLoads)
            {
                if (tempEleNo != -1 && tempEleNo != e.elemNo)
                {
                    break;
                }
                int fType = e.indx;
                if (fType > 5)//支座发生位移时
                {
                    Element ele = elements[e.elemNo - 1];
                    int I = ele.i;
                    int J = ele.j;
                    double cosA = ele.cosA;
                    double sinA = ele.sinA;


                    if (I == joNo - 1)
                    {
                        // An i-end rotation counts only for type 3 and kind 10. Translations take
                        // the axial (6) or transverse (8) value rotated by the element angle.
                        if (displacementType == 3 && fType == 10)
                        {
                            result += e.lodVal;
                            break;
                        }
                        else if (displacementType == 1)
                        {
                            if (fType == 6)
                            {
                                result += e.lodVal * cosA;
                                tempEleNo = e.elemNo;
                            }
                            else if (fType == 8)
                            {
                                result -= e.lodVal * sinA;
                                tempEleNo = e.elemNo;
                            }
                        }
                        else if (displacementType == 2)
                        {
                            if (fType == 6)
                            {
                                result += e.lodVal * sinA;
                                tempEleNo = e.elemNo;
                            }
                            else if (fType == 8)
                            {
                                result += e.lodVal * cosA;
                                tempEleNo = e.elemNo;
                            }
                        }
                    }
                    else if (J == joNo - 1)
                    {
                        // The j end mirrors the i end with kinds 11, 7 and 9.
                        if (displacementType == 3 && fType == 11)
                        {
                            result += e.lodVal;
                            break;

                        }
                        else if (displacementType == 1)
                        {
                            if (fType == 7)
                            {
                                result += e.lodVal * cosA;
                                tempEleNo = e.elemNo;
                            }
                            else if (fType == 9)
                            {
                                result -= e.lodVal * sinA;
                                tempEleNo = e.elemNo;
                            }
                        }
                        else if (displacementType == 2)
                        {
                            if (fType == 7)
                            {
                                result += e.lodVal * sinA;
                                tempEleNo = e.elemNo;
                            }
                            else if (fType == 9)
                            {
                                result += e.lodVal * cosA;
                                tempEleNo = e.elemNo;
                            }
                        }
                    }
                }

            }

            return result;

        }

        /// <summary>
        /// Support reaction at joint joNo in direction 1, 2 or 3. It collects every joint at the
        /// same coordinates whose DOF of that type is restrained, then sums the global end forces
        /// of the elements attached there. For type 2, an i end contributes entry 1 and a j end
        /// contributes entry 4. Each element's forces are recomputed per call, so delta and P must
        /// already be solved.
        /// </summary>
        public double getEndReaction(int displacementType, int joNo)//1为X,2为Y,3为XY(角位移)
        {
            List<int> jos = new List<int>();
            Joint cur = joints[joNo - 1];
            for (int i = 0; i < numJoint; i++)
            {
                Joint t = joints[i];
                // Joints are matched by coordinates within isEqual, so separately numbered joints
                // at one point pool their reactions.
                if (isEqual(t.x, cur.x) && isEqual(cur.y, t.y) && t.GDOF[displacementType - 1] == 0)
                {
                    jos.Add(i);
                }
            }
            double result = 0;
            for (int i = 0; i < numElement; i++)
            {
                Element ele = elements[i];
                // The else-if means an element with both ends in the set contributes only its i
                // end.
                if (jos.Contains(ele.i))
                {
                    result += getEleEndGlobalForce(i + 1)[displacementType - 1, 0];
                }
                else if (jos.Contains(ele.j))
                {
                    result += getEleEndGlobalForce(i + 1)[displacementType + 2, 0];
                }

            }
            // A joint load on a restrained DOF never entered globalP, so it is subtracted here to
            // balance the reaction.
            if (joints[joNo - 1].GDOF[displacementType - 1] == 0)//此处为支座位移时
            {
                foreach (JointLoad j in jointLoads)
                {
                    if (j.jointNo == joNo && j.lodDOF == displacementType)
                    {
                        result += -j.lodVal;
                    }
                }
            }

            return result;
        }


        //计算总体刚度矩阵
        public Matrix setGlobalStiffnessMatrix()
        {
            // Transforms each element stiffness to global axes with Tᵀ·K·T. Each entry (i, j) is
            // added at (GDOF_i − 1, GDOF_j − 1) for free DOFs only, so restrained rows and columns
            // are dropped, and DOFs shared by several ends receive the sum. The result does not
            // depend on loads, which lets influenceLine reuse it.
            Matrix K = new Matrix(numGlbDOF, numGlbDOF);
            foreach (Element e in elements)//每个单元的整体坐标下刚度矩阵
            {
                Matrix Ke = e.T.Transpose() * e.K * e.T;
                for (int i = 0; i < 6; i++)//i,j对应矩阵位置：0，1，2，3，4，5
                {
                    int GDOF_i = e.glbDOF[i];
                    if (GDOF_i != 0)
                    {
                        for (int j = 0; j < 6; j++)
                        {
                            int GDOF_j = e.glbDOF[j];
                            if (GDOF_j != 0)
                            {
                                K.PlusElement(GDOF_i - 1, GDOF_j - 1, Ke.GetElement(i, j));
                            }

                        }
                    }

                }

            }
            return K;
        }


        //计算总体等效结点荷载
        public void setEquivalentLoad()
        {
            // globalP is rebuilt from zero, but each element's P is added to, not reset, so
            // refreshPs must run first when the loads change. For each element load, a six-entry
            // local vector res is built by indx, added to P, rotated by Tᵀ and scattered to free
            // global DOFs. Joint loads then go straight onto their joint's DOF. Kinds not listed
            // in the switch leave res at zero.
            this.globalP = new Matrix(numGlbDOF, 1);
            foreach (ElemLoad e in eleLoads)//e.elemNO是单元号不是单元index
            {
                Element ele = elements[e.elemNo - 1];
                double len = ele.len;
                double val = e.lodVal;
                double pos = e.pos;
                double[] res = new double[6];
                switch (e.indx)
                {
                    // Terms for a uniform intensity val over [0, pos] measured from the i end; the
                    // shear methods add val·min(x, pos) for this kind. With pos = len they reduce
                    // to val·len/2 and ±val·len²/12. Example: len 6, val 2 and pos 6 give 6, 6, 6
                    // and −6.
                    case 1:
                        res[0] = 0;
                        res[1] = val * pos / 2 * (2 - 2 * pos * pos / (len * len) + pos * pos * pos / (len * len * len));
                        res[2] = val * pos * pos / 12 * (6 - 8 * pos / len + 3 * (pos * pos) / (len * len));
                        res[3] = 0;
                        res[4] = val * pos * pos * pos / (2 * len * len) * (2 - pos / len);
                        res[5] = -val * pos * pos * pos / (12 * len) * (4 - 3 * pos / len);
                        break;
                    // Point transverse value val at pos, with a = len − pos the distance to the j
                    // end. Example: len 4, pos 2 and val 10 give 5, 5, 5 and −5.
                    case 2:
                        double a = len - pos;
                        res[0] = 0;
                        res[1] = val * a * a / (len * len) * (1 + 2 * pos / len);
                        res[2] = val * pos * a * a / (len * len);
                        res[3] = 0;
                        res[4] = val * pos * pos / (len * len) * (1 + 2 * a / len);
                        res[5] = -val * pos * pos * a / (len * len);
                        break;
                    // The transverse entries are equal and opposite, so this kind adds a couple,
                    // not a net force; the moment methods show a jump of val at pos. Example: pos
                    // = len/2 gives ∓1.5·val/len on the transverse entries and −val/4 on both
                    // moment entries.
                    case 3:
                        double b = len - pos;
                        res[0] = 0;
                        res[1] = -6 * val * pos * b / (len * len * len);
                        res[2] = -val * b / len * (2 - 3 * b / len);
                        res[3] = 0;
                        res[4] = 6 * val * pos * b / (len * len * len);
                        res[5] = -val * pos / len * (2 - 3 * pos / len);
                        break;
                    // Axial value val at pos, split between the ends by the lever rule. Example:
                    // len 5, pos 2 and val 10 give 6 at the i end and 4 at the j end.
                    case 4:
                        double c = len - pos;
                        res[0] = val * c / len;
                        res[1] = 0;
                        res[2] = 0;
                        res[3] = val * pos / len;
                        res[4] = 0;
                        res[5] = 0;
                        break;
                    // e.pos, specialVal[2] and specialVal[3] are read into the factors named
                    // heightT, alphaT and t. They form an axial pair ∓EA·heightT·alphaT and an
                    // end-moment pair ±EI·alphaT·deltaT/t. Negating val changes only the local
                    // copy, not e.lodVal.
                    case 5:
                        //val is a temporary paras
                        val *= -1;
                        double EA = ele.EA;
                        double EI = ele.EI;
                        double alphaT = e.specialVal[2];
                        double heightT = pos;
                        double deltaT = val;
                        double t = e.specialVal[3];
                        res[0] = -EA * heightT * alphaT;
                        res[1] = 0;
                        res[2] = EI * alphaT * deltaT / t;
                        res[3] = EA * heightT * alphaT;
                        res[4] = 0;
                        res[5] = -EI * alphaT * deltaT / t;
                        break;
                    // Prescribed axial displacement val at the i end (6) or the j end (7), times
                    // EA/len. It is applied as the equal and opposite end loads that impose that
                    // displacement.
                    case 6:
                        double N1 = ele.EA;
                        res[0] = -N1 * val / len;
                        res[1] = 0;
                        res[2] = 0;
                        res[3] = N1 * val / len;
                        res[4] = 0;
                        res[5] = 0;
                        break;
                    case 7:
                        double N2 = ele.EA;
                        res[0] = N2 * val / len;
                        res[1] = 0;
                        res[2] = 0;
                        res[3] = -N2 * val / len;
                        res[4] = 0;
                        res[5] = 0;
                        break;
                    // Prescribed transverse displacement val at the i end (8) or the j end (9),
                    // times the 12EI/len³ and 6EI/len² column of the beam stiffness.
                    case 8:
                        double vl = ele.EI;
                        res[0] = 0;
                        res[1] = -12 * vl * val / (len * len * len);
                        res[2] = -6 * vl * val / (len * len);
                        res[3] = 0;
                        res[4] = 12 * vl * val / (len * len * len);
                        res[5] = -6 * vl * val / (len * len);
                        break;
                    case 9:
                        double EIY = ele.EI;
                        res[0] = 0;
                        res[1] = 12 * EIY * val / (len * len * len);
                        res[2] = 6 * EIY * val / (len * len);
                        res[3] = 0;
                        res[4] = -12 * EIY * val / (len * len * len);
                        res[5] = 6 * EIY * val / (len * len);
                        break;
                    // Prescribed rotation val at the i end (10) or the j end (11), times the
                    // 4EI/len and 2EI/len rotation terms together with the 6EI/len² shears.
                    case 10:
                        double EI10 = ele.EI;
                        res[0] = 0;
                        res[1] = -6 * val * EI10 / (len * len);
                        res[2] = -4 * val * EI10 / (len);
                        res[3] = 0;
                        res[4] = 6 * val * EI10 / (len * len);
                        res[5] = -2 * val * EI10 / (len);
                        break;
                    case 11:
                        double EI11 = ele.EI;
                        res[0] = 0;
                        res[1] = -6 * val * EI11 / (len * len);
                        res[2] = -2 * val * EI11 / len;
                        res[3] = 0;
                        res[4] = 6 * val * EI11 / (len * len);
                        res[5] = -4 * val * EI11 / len;
                        break;
                    // Uniform val between specialVal[0] and specialVal[1], formed as the kind-1
                    // vector for the far edge minus the kind-1 vector for the near edge; pos is
                    // overwritten with the near edge. specialVal = {0, len} reduces to kind 1 with
                    // pos = len.
                    case 12:
                        pos = e.specialVal[0];
                        double dPos = e.specialVal[1];
                        res[0] = 0;

                        res[1] = -val * pos / 2 * (2 - 2 * pos * pos / (len * len) + pos * pos * pos / (len * len * len))
                            + val * dPos / 2 * (2 - 2 * dPos * dPos / (len * len) + dPos * dPos * dPos / (len * len * len));
                        res[2] = -val * pos * pos / 12 * (6 - 8 * pos / len + 3 * (pos * pos) / (len * len))
                            + val * dPos * dPos / 12 * (6 - 8 * dPos / len + 3 * (dPos * dPos) / (len * len));
                        res[3] = 0;
                        res[4] = -val * pos * pos * pos / (2 * len * len) * (2 - pos / len)
                            + val * dPos * dPos * dPos / (2 * len * len) * (2 - dPos / len);
                        res[5] = val * pos * pos * pos / (12 * len) * (4 - 3 * pos / len)
                            - val * dPos * dPos * dPos / (12 * len) * (4 - 3 * dPos / len);
                        break;
                }
                // P accumulates in local axes, before rotation; getEleEndForce subtracts it.
                for (int i = 0; i < 6; i++)
                {
                    ele.P.PlusElement(i, 0, res[i]);
                }
                // Tᵀ turns the local vector into global axes. Entries on restrained DOFs are
                // dropped below.
                Matrix temp = ele.T.Transpose() * new Matrix(6, 1, res);
                for (int nDof = 0; nDof < 6; nDof++)
                {
                    int GDOF = ele.glbDOF[nDof];
                    if (GDOF != 0)
                    {
                        double temp1 = temp.GetElement(nDof, 0);
                        this.globalP.PlusElement(GDOF - 1, 0, temp1);
                    }
                }
            }
            // Joint loads are already given per global DOF and need no rotation. Loads on
            // restrained DOFs are skipped here.
            foreach (JointLoad j in jointLoads)
            {
                Joint joint = joints[j.jointNo - 1];
                int GDOF = joint.GDOF[j.lodDOF - 1];
                if (GDOF != 0)
                {
                    this.globalP.PlusElement(GDOF - 1, 0, j.lodVal);
                }
            }
        }
        #endregion
        #region InternalForce

        public Matrix getTrueEleEndForce(int elemNo)
        {
            // Flips entries 0, 2 and 4 so that each pair reads in one internal-force convention:
            // axial in 0 and 3, shear in 1 and 4, moment in 2 and 5. The diagram methods start
            // from entry 0, 1 or 2 and end at 3, 4 or 5.
            Matrix result = getEleEndForce(elemNo);//对于ij的单元端力，未来得及转换部分进行转换。
            result.MultiplyElement(2, 0, -1);
            result.MultiplyElement(4, 0, -1);
            result.MultiplyElement(0, 0, -1);
            return result;
        }

        /// <summary>
        /// Local end displacements of an element. It takes the global displacements of its two
        /// joints (through the joints' GDOF, not the element's glbDOF), rotates them by T, and adds
        /// any prescribed end displacement from kinds 6–11 on this element. The mapping 6→0, 7→3,
        /// 8→1, 9→4, 10→2, 11→5 mirrors setEquivalentLoad.
        /// </summary>
        public Matrix getLocalDeltaWithEleNo(int elemNo)
        {
            Matrix Delta0 = new Matrix(6, 1);
            Element elem = elements[elemNo - 1];
            for (int i = 0; i < 3; i++)
            {
                int GDOF = joints[elem.i].GDOF[i];
                if (GDOF != 0)
                {
                    Delta0[i, 0] = delta[GDOF - 1, 0];
                }
            }
            for (int i = 0; i < 3; i++)
            {
                int GDOF = joints[elem.j].GDOF[i];
                if (GDOF != 0)
                {
                    Delta0[i + 3, 0] = delta[GDOF - 1, 0];
                }
            }
            Matrix Delta = elem.T * Delta0;
            foreach (ElemLoad e in eleLoads)
            {
                if (e.elemNo == elemNo && e.indx > 5)
                {
                    if (e.indx == 6)
                    {
                        Delta[0, 0] += e.lodVal;
                    }
                    else if (e.indx == 7)
                    {
                        Delta[3, 0] += e.lodVal;
                    }
                    else if (e.indx == 8)
                    {
                        Delta[1, 0] += e.lodVal;
                    }
                    else if (e.indx == 9)
                    {
                        Delta[4, 0] += e.lodVal;
                    }
                    else if (e.indx == 10)
                    {
                        Delta[2, 0] += e.lodVal;
                    }
                    else if (e.indx == 11)
                    {
                        Delta[5, 0] += e.lodVal;
                    }
                }
            }

            return Delta;
        }

        /// <summary>
        /// Fits the cubic v(x) = a·x³ + b·x² + θ1·x + U1 through the local transverse end values
        /// and returns [a, b, θ1, U1]. The cubic has no term for loads acting between the ends.
        /// </summary>
        public Matrix getLocalDispacementCurveCoef(int elemNo)//电造成的位移
        {
            Element elem = elements[elemNo - 1];
            Matrix Delta = getLocalDeltaWithEleNo(elemNo);
            Matrix result = new Matrix(4, 1);
            double a, b, elemLen, theta1, theta2, U1, U2;
            elemLen = elem.len;
            U1 = Delta[1, 0];
            theta1 = Delta[2, 0];
            U2 = Delta[4, 0];
            theta2 = Delta[5, 0];
            double deltaTheta = theta2 - theta1;
            // With k = (U2 − U1 − θ1·L)/L, these a and b give v(L) = U2 and v′(L) = θ2. Example: L
            // 2, U1 = θ1 = U2 = 0 and θ2 = 0.01 give a = 0.0025 and b = −0.005, so v(2) = 0.02 −
            // 0.02 = 0.
            double k = (U2 - U1 - theta1 * elemLen) / elemLen;
            a = (deltaTheta - 2 * k) / (elemLen * elemLen);
            b = (k - a * elemLen * elemLen) / elemLen;
            result[0, 0] = a;
            result[1, 0] = b;
            result[2, 0] = theta1;
            result[3, 0] = U1;
            return result;

        }

        /// <summary>
        /// Evaluates that cubic at pos = len·scalePos, where scalePos runs from 0 at the i end to 1
        /// at the j end.
        /// </summary>
        public double getLocalDisplacementByCurve(int elemNo, double scalePos)
        {
            Matrix Coef = getLocalDispacementCurveCoef(elemNo);
            double pos = elements[elemNo - 1].len * scalePos;
            double temp1 = pos * pos;
            double displacement = Coef[0, 0] * temp1 * pos + Coef[1, 0] * temp1 + Coef[2, 0] * pos + Coef[3, 0];
            return displacement;
        }

        /// <summary>
        /// Produces steps + 1 samples spaced len/steps, so index 0 is the i end and index steps is
        /// the j end; steps must be positive.
        /// </summary>
        public double[] getLocalDisplacementsByCurve(int elemNo, int steps)
        {
            double[] result = new double[steps + 1];
            double pos = elements[elemNo - 1].len / steps;
            Matrix Coef = getLocalDispacementCurveCoef(elemNo);
           
            for (int i = 0; i < steps + 1; i++)
            {
                double x= i * pos;
                double a = x * x;
                result[i] = Coef[0, 0] * a * x + Coef[1, 0] * a + Coef[2, 0] * x + Coef[3, 0];
            }
            return result;
        }

        /// <summary>
        /// Axial force at scalePos: the start value F[0] minus every kind-4 value on this element
        /// whose pos lies strictly before the point. Example: F[0] = 10 and a kind-4 load of 3 at
        /// pos 2 give 10 at pos 2 and 7 at pos 2.5.
        /// </summary>
        public double getInternalAxialForceWithEle(int elemNo, double scalePos)
        {
            Matrix F = getTrueEleEndForce(elemNo);
            Element ele = elements[elemNo - 1];
            double pos = scalePos * ele.len;
            double result = F[0, 0];
            foreach (ElemLoad e in eleLoads)
            {
                if (e.elemNo != elemNo)
                {
                    continue;
                }
                if (e.indx == 4)
                {
                    if (pos > e.pos)
                    {
                        result += -e.lodVal;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Moment at scalePos: the straight line between the end moments F[2] and F[5], plus one
        /// term per span load on this element, each zero at both ends. Kinds 4 to 11 add nothing.
        /// </summary>
        public double getInternalMomentWithEle(int elemNo, double scalePos)
        {
            Matrix F = getTrueEleEndForce(elemNo);
            Element ele = elements[elemNo - 1];
            double len = ele.len;
            double result = scalePos * (F[5, 0] - F[2, 0]) + F[2, 0];
            double pos = scalePos * len;
            foreach (ElemLoad e in eleLoads)
            {
                if (e.elemNo != elemNo)
                {
                    continue;
                }
                else
                {
                    switch (e.indx)
                    {
                        // Uniform q over [0, c1]; the two branches agree at pos = c1. Example: a
                        // full span (c1 = len) at midspan gives −q·len²/8.
                        case 1:
                            double q1 = e.lodVal;
                            double c1 = e.pos;
                            if (pos > c1)
                            {
                                result += q1 * c1 * c1 * (-0.5 + scalePos / 2);
                            }
                            else
                            {
                                result += -q1 * pos / 2 * (2 * c1 - pos - c1 * c1 / len);
                            }
                            break;
                        // q2 = lodVal·c2·(len − c2)/len is the peak at the load, tapered linearly
                        // to zero at both ends. Example: len 4, c2 2 and lodVal 10 give q2 = 10,
                        // so −10 at midspan.
                        case 2:
                            double c2 = e.pos;
                            double q2 = e.lodVal * c2 / len * (len - c2);
                            if (pos > c2)
                            {
                                result += -(len - pos) * q2 / (len - c2);
                            }
                            else
                            {
                                result += -pos / c2 * q2;
                            }
                            break;
                        // Linear term lodVal·pos/len that drops by lodVal once past c3, giving
                        // zero at both ends and a jump of lodVal at c3.
                        case 3:
                            double c3 = e.pos;
                            double q3 = e.lodVal * pos / len;
                            if (pos > c3)
                            {
                                result += q3 - e.lodVal;
                            }
                            else
                            {
                                result += q3;
                            }
                            break;
                        // b is the start of the loaded stretch and c its length. The three
                        // branches (before, inside and after the stretch) meet at pos = b and pos
                        // = b + c and vanish at pos = len.
                        case 12:
                            double b = e.specialVal[0];
                            double c = e.specialVal[1] - e.specialVal[0];
                            double q12 = e.lodVal;
                            //l = len
                            if (pos < b)
                            {
                                result += q12 * pos / 2 * ((c * c + 2 * b * c) / len - 2 * c);
                            }
                            else if (pos < b + c)
                            {
                                result += q12 * pos / 2 * (pos - 2 * (b + c) + (c * c + 2 * b * c) / len) + q12 * b * b / 2;
                            }
                            else
                            {
                                result += (c * c + 2 * b * c) * q12 * (pos - len) / (2 * len);
                            }
                            break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Shear at scalePos: the start value F[1], plus q times the loaded length already passed
        /// for kinds 1 and 12, plus the full point value once past pos for kind 2; other kinds
        /// leave it unchanged. For kind 12, cLen is specialVal[1], an end position, not a length.
        /// </summary>
        public double getInternalShearWithEle(int elemNo, double scalePos)
        {
            Matrix F = getTrueEleEndForce(elemNo);
            Element ele = elements[elemNo - 1];
            double len = ele.len;
            double result = F[1, 0];
            double posi = scalePos * len;
            foreach (ElemLoad e in eleLoads)
            {
                if (e.elemNo != elemNo)
                {
                    continue;
                }
                else
                {
                    switch (e.indx)
                    {
                        case 1:
                            double q1 = e.lodVal;
                            double c1 = e.pos;
                            if (posi > c1)
                            {
                                result += q1 * c1;
                            }
                            else
                            {
                                result += q1 * posi;
                            }
                            break;
                        case 2:
                            double c2 = e.pos;
                            if (posi > c2)
                            {
                                result += e.lodVal;
                            }
                            else
                            {
                                result = result;
                            }
                            break;
                        case 12:
                            double q12 = e.lodVal;
                            double b = e.specialVal[0];
                            double cLen = e.specialVal[1];
                            if (posi < b)
                            {
                                result = result;
                            }
                            else if (posi < cLen)
                            {
                                result += q12 * (posi - b);
                            }
                            else
                            {
                                result += q12 * (cLen - b);
                            }
                            break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Step table of [scalePos, force] rows in pairs, each pair being the start and end of a
        /// stretch with constant force; each kind-4 load adds two rows at its sorted position.
        /// Example: len 5, F[0] = 10 and one load of 3 at pos 2 give (0,10), (0.4,10), (0.4,7),
        /// (1,F[3]). Consumers read it two rows at a time.
        /// </summary>
        public double[,] getInternalAxialForceForStep(int elemNo)
        {
            Matrix F = getTrueEleEndForce(elemNo);
            Element ele = elements[elemNo - 1];
            double axialForce = F[0, 0];
            int count = 2;
            List<ElemLoad> loads = new List<ElemLoad>();
            foreach (ElemLoad e in eleLoads)
            {
                if (e.elemNo != elemNo)
                {
                    continue;
                }
                else if (e.indx == 4)
                {
                    count += 2;
                    loads.Add(e);
                }
            }
            double[,] result = new double[count, 2];
            result[0, 0] = 0;
            result[0, 1] = axialForce;
            result[count - 1, 0] = 1;
            result[count - 1, 1] = F[3, 0];
            if (count > 2)
            {
                int index = 1;
                double lastForce = axialForce;
                // Sorting is needed because the running force below assumes increasing position,
                // whatever order eleLoads uses.
                loads = loads.OrderBy(e => e.pos).ToList();
                foreach (ElemLoad e in loads)
                {
                    double scalePos = e.pos / ele.len;
                    result[index, 0] = scalePos;
                    result[index, 1] = lastForce;
                    lastForce += -e.lodVal;
                    result[index + 1, 0] = scalePos;
                    result[index + 1, 1] = lastForce;
                    index += 2;
                }
            }
            return result;
        }


        /// <summary>
        /// steps + 1 samples at i/steps, using the same moment rules as getInternalMomentWithEle.
        /// The Simpson sums in getDisplacementIntergral rely on this even spacing.
        /// </summary>
        public double[] getInternalMomentForStep(int elemNo, int steps)
        {
            double[] result = new double[steps + 1];
            Matrix F = getTrueEleEndForce(elemNo);
            Element ele = elements[elemNo - 1];
            double len = ele.len;
            double forStep = 1.0 / steps;
            for (int i = 0; i <= steps; i++)
            {
                double scalePos = i * forStep;
                double moment = scalePos * (F[5, 0] - F[2, 0]) + F[2, 0];
                double pos = scalePos * len;
                foreach (ElemLoad e in eleLoads)
                {
                    if (e.elemNo != elemNo)
                    {
                        continue;
                    }
                    else
                    {
                        switch (e.indx)
                        {
                            case 1:
                                double q1 = e.lodVal;
                                double c1 = e.pos;
                                if (pos > c1)
                                {
                                    moment += q1 * c1 * c1 * (-0.5 + scalePos / 2);
                                }
                                else
                                {
                                    moment += -q1 * pos / 2 * (2 * c1 - pos - c1 * c1 / len);
                                }
                                break;
                            case 2:
                                double c2 = e.pos;
                                double q2 = e.lodVal * c2 / len * (len - c2);
                                if (pos > c2)
                                {
                                    moment += -(len - pos) * q2 / (len - c2);
                                }
                                else
                                {
                                    moment += -pos / c2 * q2;
                                }
                                break;
                            case 3:
                                double c3 = e.pos;
                                double q3 = e.lodVal * pos / len;
                                if (pos > c3)
                                {
                                    moment += q3 - e.lodVal;
                                }
                                else
                                {
                                    moment += q3;
                                }
                                break;
                            case 12:
                                double b = e.specialVal[0];
                                double c = e.specialVal[1] - e.specialVal[0];
                                double q12 = e.lodVal;
                                //l = len
                                if (pos < b)
                                {
                                    moment += q12 * pos / 2 * ((c * c + 2 * b * c) / len - 2 * c);
                                }
                                else if (pos < b + c)
                                {
                                    moment += q12 * pos / 2 * (pos - 2 * (b + c) + (c * c + 2 * b * c) / len) + q12 * b * b / 2;
                                }
                                else
                                {
                                    moment += (c * c + 2 * b * c) * q12 * (pos - len) / (2 * len);
                                }
                                break;
                        }
                    }
                }
                result[i] = moment;
            }
            return result;
        }

        /// <summary>
        /// Uses the same rules but samples only [0, scalePos], with spacing scalePos/steps.
        /// getLocalDisplacementByIntergral integrates these samples to reach a point inside the
        /// element.
        /// </summary>
        public double[] getInternalMomentForStep(int elemNo, double scalePos, int steps)
        {
            double[] result = new double[steps + 1];
            Matrix F = getTrueEleEndForce(elemNo);
            Element ele = elements[elemNo - 1];
            double len = ele.len;
            double forStep = scalePos / steps;
            for (int i = 0; i <= steps; i++)
            {
                double scalePosInternal = i * forStep;
                double moment = scalePosInternal * (F[5, 0] - F[2, 0]) + F[2, 0];
                double pos = scalePosInternal * len;
                foreach (ElemLoad e in eleLoads)
                {
                    if (e.elemNo != elemNo)
                    {
                        continue;
                    }
                    else
                    {
                        switch (e.indx)
                        {
                            case 1:
                                double q1 = e.lodVal;
                                double c1 = e.pos;
                                if (pos > c1)
                                {
                                    moment += q1 * c1 * c1 * (-0.5 + scalePosInternal / 2);
                                }
                                else
                                {
                                    moment += -q1 * pos / 2 * (2 * c1 - pos - c1 * c1 / len);
                                }
                                break;
                            case 2:
                                double c2 = e.pos;
                                double q2 = e.lodVal * c2 / len * (len - c2);
                                if (pos > c2)
                                {
                                    moment += -(len - pos) * q2 / (len - c2);
                                }
                                else
                                {
                                    moment += -pos / c2 * q2;
                                }
                                break;
                            case 3:
                                double c3 = e.pos;
                                double q3 = e.lodVal * pos / len;
                                if (pos > c3)
                                {
                                    moment += q3 - e.lodVal;
                                }
                                else
                                {
                                    moment += q3;
                                }
                                break;
                            case 12:
                                double b = e.specialVal[0];
                                double c = e.specialVal[1] - e.specialVal[0];
                                double q12 = e.lodVal;
                                //l = len
                                if (pos < b)
                                {
                                    moment += q12 * pos / 2 * ((c * c + 2 * b * c) / len - 2 * c);
                                }
                                else if (pos < b + c)
                                {
                                    moment += q12 * pos / 2 * (pos - 2 * (b + c) + (c * c + 2 * b * c) / len) + q12 * b * b / 2;
                                }
                                else
                                {
                                    moment += (c * c + 2 * b * c) * q12 * (pos - len) / (2 * len);
                                }
                                break;
                        }
                    }
                }
                result[i] = moment;
            }
            return result;
        }

        /// <summary>
        /// Shear table for display. End rows come from F[1] and F[4], with breakpoint rows between
        /// them: one for kind 1, two for kind 2, and two for kind 12 (its start and end). Kind 2
        /// gets a second row 0.001 further on in scalePos units so that the jump shows. Example:
        /// kind 2 at pos 2 on len 4 gives abscissae 0, 0.5, 0.501 and 1.
        /// </summary>
        public double[,] getInternalShearForStep(int elemNo)
        {
            Matrix F = getTrueEleEndForce(elemNo);
            Element ele = elements[elemNo - 1];
            double shear = F[1, 0];
            double len = ele.len;
            int count = 2;
            List<ElemLoad> loadInList = new List<ElemLoad>();
            List<double> loadInList2 = new List<double>();
            foreach (ElemLoad e in eleLoads)
            {
                if (e.elemNo != elemNo)
                {
                    continue;
                }
                else
                {
                    // Every load on this element is kept; the helper ignores the kinds it does not
                    // handle.
                    loadInList.Add(e);
                    if (e.indx == 1)
                    {
                        loadInList2.Add(e.pos / ele.len);
                        count++;
                    }
                    else if (e.indx == 2)
                    {
                        loadInList2.Add(e.pos / ele.len);
                        loadInList2.Add(e.pos / ele.len + 0.001);
                        count += 2;
                    }
                    else if (e.indx == 12)
                    {
                        loadInList2.Add(e.specialVal[0] / ele.len);
                        loadInList2.Add(e.specialVal[1] / ele.len);
                        count += 2;
                    }
                }
            }
            double[,] result = new double[count, 2];
            result[0, 0] = 0;
            result[0, 1] = shear;
            result[count - 1, 0] = 1;
            result[count - 1, 1] = F[4, 0];

            if (count > 2)
            {
                int index = 1;
                // Breakpoints are sorted so the rows run in increasing scalePos. Each row's shear
                // is evaluated from scratch by the helper.
                loadInList2 = loadInList2.OrderBy(o => o).ToList();
                foreach (double e in loadInList2)
                {
                    result[index, 0] = e;
                    result[index, 1] = getInternalShearForStepHelper(len, shear, e, loadInList);
                    index++;
                }
            }
            return result;
        }

        /// <summary>
        /// Shear at scalePos by the rules of getInternalShearWithEle, starting from the given shear
        /// and reading only the passed list.
        /// </summary>
        public double getInternalShearForStepHelper(double l, double shear, double scalePos, List<ElemLoad> loadInList)
        {
            double pos = scalePos * l;
            foreach (ElemLoad e in loadInList)
            {

                switch (e.indx)
                {
                    case 1:
                        double q1 = e.lodVal;
                        double c1 = e.pos;
                        if (pos > c1)
                        {
                            shear += q1 * c1;
                        }
                        else
                        {
                            shear += q1 * pos;
                        }
                        break;
                    case 2:
                        double c2 = e.pos;
                        if (pos > c2)
                        {
                            shear += e.lodVal;
                        }
                        else
                        {
                            shear = shear;
                        }
                        break;
                    case 12:
                        double q12 = e.lodVal;
                        double b = e.specialVal[0];
                        double cLen = e.specialVal[1];
                        if (pos < b)
                        {
                            shear = shear;
                        }
                        else if (pos < cLen)
                        {
                            shear += q12 * (pos - b);
                        }
                        else
                        {
                            shear += q12 * (cLen - b);
                        }
                        break;
                }
            }
            return shear;
        }

        /// <summary>
        /// seq is a 0-based DOF index, turned into the stored 1-based number. The first joint whose
        /// X or Y DOF matches is moved by value along that axis and true is returned. Rotation DOFs
        /// and unknown numbers match nothing and give false. Only one joint moves, even if several
        /// share that DOF.
        /// </summary>
        public bool findJointWithGDOFAndSetCoordinate(int seq, double value)//单位长度
        {
            seq++;
            foreach (Joint j in joints)
            {
                if (j.GDOF[0] == seq)
                {
                    j.x += value;
                    return true;
                }
                else if (j.GDOF[1] == seq)
                {
                    j.y += value;
                    return true;
                }
            }
            return false;
        }

        #endregion
        #region DisplacementIntegral
        /// <summary>
        /// Displacement at a point by the unit-load method. It builds a solved unit structure for
        /// the requested point and direction, then sums, per element, the integrals of real times
        /// unit internal forces and the kind-5 terms. For each support-displacement load it adds
        /// −(unit reaction)·(prescribed value). resultValue is the total, and the array holds each
        /// contribution: one entry per element, followed by one per support-displacement load. This
        /// structure must be solved first.
        /// </summary>
        public DisplacementResult[] calculateDisplacementByIntergrals(bool isMomentForce, bool isAxialForce, bool isShearForce, double displacementDirection, int elemNo, double scalePos, out double resultValue, out PostMethod unitStructure)
        {

            // Truss mode keeps only the axial term.
            if (structureMode == StructureMode.Truss)
            {
                isMomentForce = false;
                isShearForce = false;
            }

            // Sets the layout statics shared by every DisplacementResult. They must be set before
            // the entries below are created, because the constructors size data from them.
            DisplacementResult.setStaticParas(isMomentForce, isAxialForce, isShearForce, isTemperatureLoad, isOtherLoad(), isSupportDisp);
            int sizeOfOtherSETL = 0;
            // Extra entries are reserved only when support displacements are on. countSupportDisp
            // counts the same six kinds that the switch below handles.
            if (DisplacementResult.isSupportDisp)
            {
                sizeOfOtherSETL = countSupportDisp();
            }
            DisplacementResult[] resultArray = new DisplacementResult[numElement + sizeOfOtherSETL];
            for (int i = 0; i < numElement; i++)
            {
                // Every element starts with a non-temperature entry of length size.
                resultArray[i] = new DisplacementResult(false);
            }
            // unitStructure is also handed back to the caller, already solved.
            unitStructure = getUnitStructure(displacementDirection, elemNo, scalePos);
            resultValue = 0.0;
            // size is the number of other-load slots; kind-5 terms go after them, at size and size
            // + 1.
            int size = DisplacementResult.size;//if size is not zero which mean data contains other load
            foreach (ElemLoad e in eleLoads)
            {
                // An element with a kind-5 load gets a temperature-sized entry instead. Slots from
                // size upward exist only when isTemperatureLoad was set, because Tsize counts them
                // only then.
                if (e.indx == 5)
                {
                    resultArray[e.elemNo - 1] = new DisplacementResult(true);
                    if (isMomentForce)
                    {
                        // The moment term of the kind-5 load goes first, at slot size.
                        double temp = getDisplacementIntergral(5, e.elemNo, steps, unitStructure);
                        resultArray[e.elemNo - 1].data[size] = temp;
                        resultValue += temp;
                    }
                    if (isAxialForce)
                    {
                        // The axial term follows the moment term, or takes slot size when moment
                        // terms are off.
                        double temp = getDisplacementIntergral(4, e.elemNo, steps, unitStructure);
                        resultArray[e.elemNo - 1].data[isMomentForce ? size + 1 : size] = temp;
                        resultValue += temp;
                    }
                }
            }
            // Slots are filled in the fixed order moment, axial, shear, skipping disabled terms,
            // which matches setArraySize. Temperature entries keep their first size slots for
            // these terms.
            if (DisplacementResult.isOtherLoad)
            {
                int index = 0;
                if (isMomentForce)
                {
                    double[] resultM = getDisplacementIntergrals(3, steps, unitStructure);
                    for (int i = 0; i < numElement; i++)
                    {
                        resultArray[i].data[index] = resultM[i];
                        resultValue += resultM[i];
                    }
                    index++;
                }
                if (isAxialForce)
                {
                    double[] resultN = getDisplacementIntergrals(1, steps, unitStructure);
                    for (int i = 0; i < numElement; i++)
                    {
                        resultArray[i].data[index] = resultN[i];
                        resultValue += resultN[i];
                    }
                    index++;
                }
                if (isShearForce)
                {
                    double[] resultS = getDisplacementIntergrals(2, steps, unitStructure);
                    for (int i = 0; i < numElement; i++)
                    {
                        resultArray[i].data[index] = resultS[i];
                        resultValue += resultS[i];
                    }
                }
                int count = numElement;
                // This block sits inside the other-load branch; any kind 6–11 load already makes
                // isOtherLoad true, so it is reached whenever such loads exist.
                if (isSupportDisp)
                {
                    foreach (ElemLoad e in eleLoads)
                    {
                        switch (e.indx)
                        {
                            // For kind 6 the contribution is −(unit reaction at the element's i
                            // joint, projected on the element axis)·lodVal. Kinds 8 and 9 project
                            // on the normal (−sinA, cosA), and kinds 10 and 11 use the moment
                            // reaction. Adding 1 turns 0-based joint indices into joint numbers.
                            case 6:
                                double[] tempa = new double[1];
                                Element elemi = elements[e.elemNo - 1];
                                double iR = unitStructure.getEndReaction(1, elemi.i + 1);
                                double j_R = unitStructure.getEndReaction(2, elemi.i + 1);
                                tempa[0] = -(iR * elemi.cosA + j_R * elemi.sinA) * e.lodVal;
                                // count advances so these entries follow the element entries, in
                                // load order.
                                resultArray[count++] = new DisplacementResult(tempa);
                                resultValue += tempa[0];
                                break;
                            case 7:
                                double[] tempb = new double[1];
                                Element elemj = elements[e.elemNo - 1];
                                double jR = unitStructure.getEndReaction(1, elemj.j + 1);
                                double j_j = unitStructure.getEndReaction(2, elemj.j + 1);
                                tempb[0] = -(jR * elemj.cosA + j_j * elemj.sinA) * e.lodVal;
                                resultArray[count++] = new DisplacementResult(tempb);
                                resultValue +=tempb[0];
                                break;
                            case 8:
                                double[] tempc = new double[1];
                                Element elemi2 = elements[e.elemNo - 1];
                                double iR3 = unitStructure.getEndReaction(1, elemi2.i + 1);
                                double j_R3 = unitStructure.getEndReaction(2, elemi2.i + 1);
                                tempc[0] = -(-iR3 * elemi2.sinA + j_R3 * elemi2.cosA) * e.lodVal;
                                resultArray[count++] = new DisplacementResult(tempc);
                                resultValue += tempc[0];
                                break;
                            case 9:
                                double[] tempd = new double[1];
                                Element elemj2 = elements[e.elemNo - 1];
                                double jR2 = unitStructure.getEndReaction(1, elemj2.j + 1);
                                double j_j2 = unitStructure.getEndReaction(2, elemj2.j + 1);
                                tempd[0] = -(-jR2 * elemj2.sinA + j_j2 * elemj2.cosA) * e.lodVal;
                                resultArray[count++] = new DisplacementResult(tempd);
                                resultValue += tempd[0];
                                break;
                            case 10:
                                double[] tempe = new double[1];
                                Element elemi3 = elements[e.elemNo - 1];
                                double iR2 = unitStructure.getEndReaction(3, elemi3.i + 1);
                                tempe[0] = -(iR2) * e.lodVal;
                                resultArray[count++] = new DisplacementResult(tempe);
                                resultValue +=tempe[0];
                                break;
                            case 11:
                                double[] tempf = new double[1];
                                Element elemj3 = elements[e.elemNo - 1];
                                double jR3 = unitStructure.getEndReaction(3, elemj3.j + 1);
                                tempf[0] = -(jR3) * e.lodVal;
                                resultArray[count++] = new DisplacementResult(tempf);
                                resultValue += tempf[0];
                                break;
                        }

                    }
                }
            }
            return resultArray;
        }

        /// <summary>
        /// True when there is any joint load or any element load of a kind other than 5; with only
        /// kind-5 loads it is false.
        /// </summary>
        public bool isOtherLoad()
        {
            if (jointLoads.Length > 0)
            {
                return true;
            }
            else
            {
                foreach (ElemLoad e in eleLoads)
                {
                    if (e.indx != 5)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Counts loads of kinds 6 to 11, each of which adds one entry in
        /// calculateDisplacementByIntergrals.
        /// </summary>
        public int countSupportDisp()
        {
            int count = 0;
            foreach (ElemLoad e in eleLoads)
            {
                if (e.indx > 5 && e.indx < 12)
                {
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// Computes one integral per element number 1..numElement; unitPostMethod must already be
        /// solved.
        /// </summary>
        public double[] getDisplacementIntergrals(int forceType, int steps, PostMethod unitPostMethod)
        {
            double[] result = new double[numElement];
            for (int i = 0; i < numElement; i++)
            {
                result[i] = getDisplacementIntergral(forceType, i + 1, steps, unitPostMethod);

            }
            return result;
        }

        /// <summary>
        /// Returns a clone with P reset and all loads removed, carrying a single unit load at
        /// (elemNo, scalePos) in direction displacementDirection (radians), then solved. At
        /// scalePos 0 or 1 the load becomes joint loads on the i or j joint; inside the element it
        /// becomes element loads. A direction of magnitude 100 selects a unit moment with sign
        /// displacementDirection/100. This structure is not changed.
        /// </summary>
        public PostMethod getUnitStructure(double displacementDirection, int elemNo, double scalePos)
        {
            PostMethod unitStruct = Clone();
            unitStruct.refreshPs();
            unitStruct.eleLoads = new ElemLoad[0];
            unitStruct.jointLoads = new JointLoad[0];
            double cosD = Math.Cos(displacementDirection);
            double sinD = Math.Sin(displacementDirection);
            // At an end, a direction along an axis gives a single joint load; any other direction
            // gives X and Y components cosD and sinD.
            if (isEqual(0, scalePos))
            {
                if (isEqual(sinD, 0))
                {
                    unitStruct.jointLoads = new JointLoad[1];
                    unitStruct.jointLoads[0] = new JointLoad(elements[elemNo - 1].i + 1, 1, cosD);
                }
                else if (isEqual(cosD, 0))
                {
                    unitStruct.jointLoads = new JointLoad[1];
                    unitStruct.jointLoads[0] = new JointLoad(elements[elemNo - 1].i + 1, 2, sinD);
                }
                else if (isEqual(Math.Abs(displacementDirection), 100))
                {
                    unitStruct.jointLoads = new JointLoad[1];
                    unitStruct.jointLoads[0] = new JointLoad(elements[elemNo - 1].i + 1, 3, displacementDirection / 100);
                }
                else
                {
                    unitStruct.jointLoads = new JointLoad[2];
                    unitStruct.jointLoads[0] = new JointLoad(elements[elemNo - 1].i + 1, 1, cosD);
                    unitStruct.jointLoads[1] = new JointLoad(elements[elemNo - 1].i + 1, 2, sinD);
                }

            }
            else if (isEqual(1, scalePos))
            {
                if (isEqual(cosD, 0))
                {
                    unitStruct.jointLoads = new JointLoad[1];
                    unitStruct.jointLoads[0] = new JointLoad(elements[elemNo - 1].j + 1, 2, sinD);
                }
                else if (isEqual(sinD, 0))
                {
                    unitStruct.jointLoads = new JointLoad[1];
                    unitStruct.jointLoads[0] = new JointLoad(elements[elemNo - 1].j + 1, 1, cosD);
                }
                else if (isEqual(Math.Abs(displacementDirection), 100))//1为X,2为Y,3为XY(角位移)
                {
                    unitStruct.jointLoads = new JointLoad[1];
                    unitStruct.jointLoads[0] = new JointLoad(elements[elemNo - 1].j + 1, 3, displacementDirection / 100);
                }
                else
                {
                    unitStruct.jointLoads = new JointLoad[2];
                    unitStruct.jointLoads[0] = new JointLoad(elements[elemNo - 1].j + 1, 1, cosD);
                    unitStruct.jointLoads[1] = new JointLoad(elements[elemNo - 1].j + 1, 2, sinD);
                }

            }
            else
            {
                if (isEqual(Math.Abs(displacementDirection), 100))
                {
                    unitStruct.eleLoads = new ElemLoad[1];
                    ElemLoad eleUnit = new ElemLoad(elemNo, 3, elements[elemNo - 1].len * scalePos, (displacementDirection / 100));
                    unitStruct.eleLoads[0] = eleUnit;
                }
                else
                {
                    Element elem = elements[elemNo - 1];
                    unitStruct.eleLoads = new ElemLoad[2];
                    // The unit load is split into an axial part, cosD·cosA + sinD·sinA = cos(D −
                    // A), as a kind-4 load, and a transverse part, sin(D − A), as a kind-2 load.
                    // Example: D = π/2 on a horizontal element (cosA 1, sinA 0) gives axial 0 and
                    // transverse 1.
                    unitStruct.eleLoads[0] = new ElemLoad(elemNo, 4, elem.len * scalePos, cosD * elem.cosA + sinD * elem.sinA);
                    unitStruct.eleLoads[1] = new ElemLoad(elemNo, 2, elem.len * scalePos, -cosD * elem.sinA + sinD * elem.cosA);
                }
            }

            // The solve leaves delta and every element's P ready for the diagram methods called on
            // the clone.
            unitStruct.matrixDisplacementMethod();
            return unitStruct;
        }

        /// <summary>
        /// Integral of one term over element elemNo, real structure (this) against unit structure.
        /// Type 1 is axial N·N̄/EA from step tables, type 2 shear V·V̄·k/GA by Simpson, and type 3
        /// moment M·M̄/EI by Simpson. Types 4 and 5 are the kind-5 terms on N̄ and M̄ alone. Any
        /// other type returns 0.
        /// </summary>
        public double getDisplacementIntergral(int foeceType, int elemNo, int steps, PostMethod unitPostMoethod)
        {
            double result = 0;
            double E = 0;
            Element elem = elements[elemNo - 1];
            switch (foeceType)
            {
                case 1:
                    E = elem.EA;
                    double[,] Ma1 = getInternalAxialForceForStep(elemNo);
                    double[,] Ma2 = unitPostMoethod.getInternalAxialForceForStep(elemNo);
                    
                    #region 修正单元前端力
                    // A unit table longer than two rows means the unit load sits on this element,
                    // so N̄ changes at Ma2[1,0]. That position is inserted into the real table as
                    // an extra stretch boundary, so that each stretch meets a single N̄ value.
                    if (!(Ma2.GetLength(0) <= 2))
                    {
                        int newLen = Ma1.GetLength(0) + 2;
                        int k;
                        double[,] tempMa = new double[newLen, 2];
                        bool needChange = true;
                        // Example: real rows (0,N), (1,N) with a break at 0.4 become (0,N),
                        // (0.4,N), (0.4,N), (1,N), so the sum below is N·0.4·N̄₁ + N·0.6·N̄₂.
                        for (k = 0; k < Ma1.GetLength(0); k++)
                        {
                            if ((needChange) && (Ma2[1, 0]) > (Ma1[k, 0]))
                            {
                                tempMa[k, 0] = Ma1[k, 0];
                                tempMa[k, 1] = Ma1[k, 1];
                            }
                            else if (needChange)
                            {
                                needChange = false;
                                tempMa[k, 0] = Ma2[1, 0];
                                tempMa[k, 1] = Ma1[k, 1];
                                tempMa[k + 1, 0] = Ma2[1, 0];
                                tempMa[k + 1, 1] = Ma1[k, 1];
                                tempMa[k + 2, 0] = Ma1[k, 0];
                                tempMa[k + 2, 1] = Ma1[k, 1];
                            }
                            else
                            {
                                tempMa[k + 2, 0] = Ma1[k, 0];
                                tempMa[k + 2, 1] = Ma1[k, 1];
                            }

                        }
                        Ma1 = tempMa;
                        double positionTemp = 0;
                        // Stepping by two visits each stretch start. Positions are fractions of
                        // the length, hence the final ×len/E.
                        for (k = 0; k < Ma1.GetLength(0); k += 2)
                        {
                            positionTemp = Ma1[k + 1, 0] - Ma1[k, 0];
                            if (Ma2[1, 0] > Ma1[k, 0])
                            {
                                result += Ma1[k, 1] * positionTemp * Ma2[1, 1];
                            }
                            else
                            {
                                result += Ma1[k, 1] * positionTemp * Ma2[2, 1];
                            }
                        }
                    }
                    else
                    {
                        double positionTemp = 0;
                        for (int k1 = 0; k1 < Ma1.GetLength(0); k1 += 2)
                        {
                            positionTemp = Ma1[k1 + 1, 0] - Ma1[k1, 0];
                            // With no break, N̄ is the single value Ma2[1,1] along the whole
                            // element.
                            result += Ma1[k1, 1] * positionTemp * Ma2[1, 1];
                        }
                    }

                    result = result * elem.len / E;

                    #endregion
                    return result;
                case 2:
                    double[] M1s = unitPostMoethod.getInternalShearForStep(elemNo, steps);
                    double[] Ms2 = getInternalShearForStep(elemNo, steps);
                    // Dividing by GA/k gives the k/GA factor of the shear term.
                    E = elem.GA / elem.k;
                    for (int i = 0; i < steps + 1; i++)
                    {
                        Ms2[i] = Ms2[i] * M1s[i];
                    }
                    // Composite Simpson: odd samples weigh 4, inner even samples 2, the two ends
                    // 1, all times h/3 with h = len/steps. steps must be even; with 100 the even
                    // loop runs from 2 to 98.
                    for (int i = 1; i < steps; i += 2)
                    {
                        result += Ms2[i];
                    }
                    result = result * 4;
                    double postRes = 0;
                    for (int i = 2; i < steps - 1; i += 2)
                    {
                        postRes += Ms2[i];
                    }
                    postRes = postRes * 2;
                    result = (result + postRes + Ms2[0] + Ms2[steps]) * elem.len / (steps * E * 3);
                    return result;
                case 3:
                    double[] M1 = unitPostMoethod.getInternalMomentForStep(elemNo, steps);
                    double[] M2 = getInternalMomentForStep(elemNo, steps);
                    E = elem.EI;
                    for (int i = 0; i < steps + 1; i++)
                    {
                        M2[i] = M2[i] * M1[i];
                    }
                    for (int i = 1; i < steps; i += 2)
                    {
                        result += M2[i];
                    }
                    result = result * 4;
                    double tempRes = 0;
                    for (int i = 2; i < steps - 1; i += 2)
                    {
                        tempRes += M2[i];
                    }
                    tempRes = tempRes * 2;
                    // (4·odd + 2·even + ends)·len/(3·steps·EI), the same rule as the shear term.
                    result = (result + tempRes + M2[0] + M2[steps]) * elem.len / (steps * E * 3);
                    return result;
                case 4:
                    foreach (ElemLoad e in eleLoads)
                    {
                        if (e.elemNo == elemNo)
                        {
                            if (e.indx == 5)
                            {
                                double[,] M11 = unitPostMoethod.getInternalAxialForceForStep(elemNo);
                                // ∫N̄ over the element from the unit step table, then multiplied
                                // by specialVal[2], e.pos and len. Only the first kind-5 load on
                                // the element is used.
                                for (int i = 0; i < M11.GetLength(0); i += 2)
                                {
                                    result += M11[i, 1] * (M11[i + 1, 0] - M11[i, 0]);
                                }
                                result = result * e.specialVal[2] * e.pos * elem.len;
                                return result;
                            }
                        }
                    }
                    return result;
                case 5:
                    foreach (ElemLoad e in eleLoads)
                    {
                        if (e.elemNo == elemNo)
                        {
                            if (e.indx == 5)
                            {
                                double[] M11 = unitPostMoethod.getInternalMomentForStep(elemNo, steps);
                                for (int i = 1; i < steps; i += 2)
                                {
                                    result += M11[i];
                                }
                                result = result * 4;
                                double tempRes5 = 0;
                                for (int i = 2; i < steps - 1; i += 2)
                                {
                                    tempRes5 += M11[i];
                                }
                                tempRes5 = tempRes5 * 2;
                                // Simpson ∫M̄ over the element, multiplied by
                                // lodVal·specialVal[2]/specialVal[3]; as in type 4, only the first
                                // kind-5 load counts.
                                result = (result + tempRes5 + M11[0] + M11[steps]) * e.lodVal * e.specialVal[2] * elem.len / (steps * e.specialVal[3] * 3);
                                return result;
                            }
                        }
                    }
                    return result;
                default:
                    return result;
            }
        }

        #endregion

        #region localDisplacementIntergral
        /// <summary>
        /// steps + 1 shear samples at i/steps, using the rules of getInternalShearWithEle; the
        /// shear integral multiplies them pointwise with the unit structure's samples.
        /// </summary>
        public double[] getInternalShearForStep(int elemNo, int steps)
        {
            double[] result = new double[steps + 1];
            Matrix F = getTrueEleEndForce(elemNo);
            Element ele = elements[elemNo - 1];
            double len = ele.len;
            double forStep = 1.0 / steps;
            for (int i = 0; i <= steps; i++)
            {
                double scalePos = i * forStep;
                double shear = F[1, 0];
                double pos = scalePos * len;
                foreach (ElemLoad e in eleLoads)
                {
                    if (e.elemNo != elemNo)
                    {
                        continue;
                    }
                    else
                    {
                        switch (e.indx)
                        {
                            case 1:
                                double q1 = e.lodVal;
                                double c1 = e.pos;
                                if (pos > c1)
                                {
                                    shear += q1 * c1;
                                }
                                else
                                {
                                    shear += q1 * pos;
                                }
                                break;
                            case 2:
                                double c2 = e.pos;
                                if (pos > c2)
                                {
                                    shear += e.lodVal;
                                }
                                else
                                {
                                    shear = shear;
                                }
                                break;
                            case 12:
                                double q12 = e.lodVal;
                                double b = e.specialVal[0];
                                double cLen = e.specialVal[1];
                                if (pos < b)
                                {
                                    shear = shear;
                                }
                                else if (pos < cLen)
                                {
                                    shear += q12 * (pos - b);
                                }
                                else
                                {
                                    shear += q12 * (cLen - b);
                                }
                                break;
                        }
                    }
                }
                result[i] = shear;
            }
            return result;
        }

        /// <summary>
        /// Local displacement of type 1 (axial), 2 (transverse) or 3 (rotation) at scalePos.
        /// Exactly 0 or exactly 1 returns the end value from getLocalDeltaWithEleNo. Anywhere else
        /// the result is the i-end value plus integrals of the real internal forces over [0, x],
        /// with x = len·scalePos; kind-5 terms are added when isTemperatureLoad is set. Needs a
        /// solved structure and an even steps.
        /// </summary>
        public double getLocalDisplacementByIntergral(int type, int elemNo, double scalePos, int steps)
        {
            Matrix Delta = getLocalDeltaWithEleNo(elemNo);
            if (scalePos == 0)
            {
                // scalePos is compared exactly, so a value only near 0 or 1 takes the integral
                // path.
                return Delta[type - 1, 0];
            }
            else if (scalePos == 1)
            {
                return Delta[type + 2, 0];
            }
            else
            {
                Element ele = elements[elemNo - 1];
                double result = 0;
                if (type == 3)
                {
                    double sum = 0;
                    // θ(x) = θ1 + ∫M/EI, by Simpson over steps intervals of width x/steps.
                    double[] M = getInternalMomentForStep(elemNo, scalePos, steps);
                    for (int i = 1; i < steps; i += 2)
                    {
                        sum += (M[i]);
                    }
                    sum *= 4;
                    double postRes = 0;
                    for (int i = 2; i < steps; i += 2)
                    {
                        postRes += (M[i]);
                    }
                    sum += postRes * 2 + M[0] + M[steps];
                    double thata = Delta[2, 0];
                    result = thata + sum / (ele.EI) * ele.len * scalePos / (steps * 3);
                    if (isTemperatureLoad)
                    {
                        
                        foreach (ElemLoad e in this.eleLoads)
                        {
                            if (e.elemNo == elemNo && e.indx == 5)
                            {
                                // Adds lodVal·specialVal[2]·x/specialVal[3] for each kind-5 load
                                // on this element.
                                result += e.lodVal * e.specialVal[2] * ele.len * scalePos / (e.specialVal[3]);
                            }
                        }

                    }
                }
                else if (type == 2)
                {
                    double[] M = getInternalMomentForStep(elemNo, scalePos, steps);
                    // First pass: a running trapezoid integral of M, so M[i] becomes ∫M from 0 to
                    // the i-th sample; lastPos keeps the original value overwritten at i − 1.
                    // Second pass: Simpson on the running values, giving the double integral.
                    double ds = ele.len * scalePos / (2 * steps);
                    double lastPos = M[0];
                    M[0] = 0;
                    for (int i = 1; i < steps + 1; i++)
                    {
                        double temp = M[i - 1] + (lastPos + M[i]) * ds;
                        lastPos = M[i];
                        M[i] = temp;
                    }
                    double sum = 0;
                    for (int i = 1; i < steps; i += 2)
                    {
                        sum += M[i];
                    }
                    sum *= 4;
                    double postRes = 0;
                    for (int i = 2; i < steps; i += 2)
                    {
                        postRes += M[i];
                    }
                    sum += postRes * 2 + M[0] + M[steps];
                    double theta1 = Delta[2, 0];
                    double u = Delta[1, 0];
                    // v(x) = u + θ1·x + ∫∫M/EI.
                    result = theta1 * ele.len * scalePos + u + sum / (ele.EI) * ele.len * scalePos / (steps * 3);
                    if (isTemperatureLoad)
                    {
                        foreach (ElemLoad e in this.eleLoads)
                        {
                            if (e.elemNo == elemNo && e.indx == 5)
                            {
                                // Adds lodVal·specialVal[2]·x²/(2·specialVal[3]) for each kind-5
                                // load on this element.
                                result += e.lodVal * e.specialVal[2] * ele.len * scalePos * ele.len * scalePos / (e.specialVal[3] * 2);
                            }
                        }
                    }
                }
                else
                {
                    // Walks the step table: odd rows end a stretch and add force × stretch length,
                    // even rows start the next stretch at the same position and add nothing.
                    // Example: rows (0,10), (0.4,10), (0.4,7), (1,7), len 5 and scalePos 0.6 give
                    // 20 + 0 + 7·0.2·5 = 27, which is then divided by EA and added to the i-end u.
                    double[,] N = getInternalAxialForceForStep(elemNo);
                    double preLength = 0;
                    for (int i = 1; i < N.GetLength(0); i++)
                    {
                        if (scalePos < N[i, 0])
                        {
                            result += N[i, 1] * (scalePos - preLength) * ele.len;
                            break;
                        }
                        result += N[i, 1] * (N[i, 0] - preLength) * ele.len;
                        preLength = N[i, 0];
                    }
                    result = result / ele.EA + Delta[0, 0];
                    if (isTemperatureLoad)
                    {
                        foreach (ElemLoad e in this.eleLoads)
                        {
                            if (e.elemNo == elemNo && e.indx == 5)
                            {
                                // Adds e.pos·specialVal[2]·x, the same factors that the kind-5
                                // axial equivalent load uses.
                                result += e.pos * e.specialVal[2] * ele.len * scalePos;
                            }
                        }
                    }
                }
                return result;
            }

        }

        /// <summary>
        /// Rotation is the same in local and global axes. Translations rotate local (u along the
        /// axis, v across it) to global: X = u·cosA − v·sinA and Y = u·sinA + v·cosA. Each call
        /// computes both local components.
        /// </summary>
        public double getGlobalDisplacementByIntergral(int type, int elemNo, double scalePos, int steps)
        {
            if (type == 3)
            {
                return getLocalDisplacementByIntergral(3, elemNo, scalePos, steps);
            }
            else
            {
                double cosA = elements[elemNo - 1].cosA;
                double sinA = elements[elemNo - 1].sinA;
                double resX = getLocalDisplacementByIntergral(1, elemNo, scalePos, steps);
                double resY = getLocalDisplacementByIntergral(2, elemNo, scalePos, steps);
                if (type == 1)
                {
                    return resX * cosA - resY * sinA;
                }
                else
                {
                    return resX * sinA + resY * cosA;
                }
            }

        }



        /// <summary>
        /// For rotation, returns the difference of the two rotations. For translation, both global
        /// displacements are projected on the unit vector from point 1 to point 2 (type 1) or on
        /// its normal (type 2), taking point 1 minus point 2. Type 1 is positive when the points
        /// move toward each other. The points must differ, because a zero distance makes the
        /// direction components non-finite.
        /// </summary>
        public double getRelativeDisplacementByIntergral(int type, int elemNo1, double scalePos1,
                                                        int elemNo2, double scalePos2, int steps)
        {
            if (type == 3)
            {
                return getLocalDisplacementByIntergral(3, elemNo1, scalePos1, steps)
                    - getLocalDisplacementByIntergral(3, elemNo2, scalePos2, steps);
            }
            else
            {
                double[] point1 = getCoordinateOfElePoint(elemNo1, scalePos1);
                double[] point2 = getCoordinateOfElePoint(elemNo2, scalePos2);
                double dis = Math.Sqrt((point1[0] - point2[0]) * (point1[0] - point2[0]) + (point1[1] - point2[1]) * (point1[1] - point2[1]));
                double directionX = (point2[0] - point1[0]) / dis;
                double directionY = (point2[1] - point1[1]) / dis;
                double dx1 = getGlobalDisplacementByIntergral(1, elemNo1, scalePos1, steps);
                double dy1 = getGlobalDisplacementByIntergral(2, elemNo1, scalePos1, steps);
                double dx2 = getGlobalDisplacementByIntergral(1, elemNo2, scalePos2, steps);
                double dy2 = getGlobalDisplacementByIntergral(2, elemNo2, scalePos2, steps);
                double dis2 = 0;
                if (type == 1)
                {
                    dis2 = dx1 * directionX + dy1 * directionY - dx2 * directionX - dy2 * directionY;
                }
                else
                {
                    dis2 = -dx1 * directionY + dy1 * directionX + dx2 * directionY - dy2 * directionX;
                }
                return dis2;
            }
        }

        /// <summary>
        /// Linear interpolation between the element's two joints.
        /// </summary>
        public double[] getCoordinateOfElePoint(int elemNo, double scalePos)
        {
            double[] result = new double[2];
            Element ele = elements[elemNo - 1];
            Joint joI = joints[ele.i];
            Joint joJ = joints[ele.j];
            result[0] = joI.x + (joJ.x - joI.x) * scalePos;
            result[1] = joI.y + (joJ.y - joI.y) * scalePos;
            return result;
        }
        #endregion
        #region influenceLine
        /// <summary>
        /// Works on this structure in place. It clears element P, all loads and globalP, adds the
        /// end-force vector from setInfluencialP for the section at (elemNo, scalePos), and solves.
        /// The original loads are gone afterwards. delta then holds the shape read by
        /// getInfluencialInternalForce and getInfluencialDisplacementsForStep. Unlike
        /// matrixDisplacementMethod, it does not run judgeTruss.
        /// </summary>
        public void influenceLine(int forceType, int elemNo, double scalePos)
        {
            this.refreshPs();
            jointLoads = new JointLoad[0];
            eleLoads = new ElemLoad[0];
            globalP = new Matrix(numGlbDOF, 1);
            Matrix K = setGlobalStiffnessMatrix();
            setInfluencialP(forceType, elemNo, scalePos);
            LEquations equation = new LEquations(K, globalP);
            delta = new Matrix(numGlbDOF, 1);
            if (numGlbDOF != 0)
            {
                equation.GetRootsetCholesky(delta);
            }

        }

        //forceType:1 ~ isN; 2 ~ isV;
        public void influneceSupportLine(int forceType, int jointNo, params int[] eleNos)
        {
            // jointNo becomes 0-based to compare with ele.i. At the end of each listed element
            // that lies on this joint, it prescribes a unit global X (1), a unit global Y (2) or a
            // unit rotation (any other value) as support-displacement loads. Elements whose i is
            // not jointNo get the j-end kinds.
            jointNo = jointNo - 1;
            refreshPs();
            jointLoads = new JointLoad[0];
            eleLoads = new ElemLoad[0];
            globalP = new Matrix(numGlbDOF, 1);
            Matrix K = setGlobalStiffnessMatrix();

            List<ElemLoad> loadList = new List<ElemLoad>();
            foreach (int e in eleNos)
            {
                Element ele = elements[e - 1];
                if (forceType == 1)
                {
                    if (ele.i == jointNo)
                    {
                        // A unit global X has local axial part cosA and transverse part −sinA.
                        loadList.Add(new ElemLoad(e, 6, 0, ele.cosA));
                        loadList.Add(new ElemLoad(e, 8, 0, -ele.sinA));
                    }
                    else
                    {
                        loadList.Add(new ElemLoad(e, 7, 0, ele.cosA));
                        loadList.Add(new ElemLoad(e, 9, 0, -ele.sinA));
                    }
                }
                else if (forceType == 2)
                {
                    if (ele.i == jointNo)
                    {
                        // A unit global Y has local axial part sinA and transverse part cosA.
                        loadList.Add(new ElemLoad(e, 6, 0, ele.sinA));
                        loadList.Add(new ElemLoad(e, 8, 0, (ele.cosA)));
                    }
                    else
                    {
                        loadList.Add(new ElemLoad(e, 7, 0, ele.sinA));
                        loadList.Add(new ElemLoad(e, 9, 0, (ele.cosA)));
                    }
                }
                else
                {
                    if (ele.i == jointNo)
                    {
                        loadList.Add(new ElemLoad(e, 10, 0, (1)));
                    }
                    else
                    {
                        loadList.Add(new ElemLoad(e, 11, 0, (1)));
                    }
                }

            }
            // These loads stay in eleLoads, so getLocalDeltaWithEleNo later adds them to the
            // element's end values.
            eleLoads = loadList.ToArray();
            setEquivalentLoad();


            LEquations equation = new LEquations(K, globalP);
            delta = new Matrix(numGlbDOF, 1);
            if (numGlbDOF != 0)
            {
                equation.GetRootsetCholesky(delta);
            }
        }

        /// <summary>
        /// Builds a local end-force vector for the section response, then adds it to the element's
        /// P and, rotated, to globalP. A forceType other than 1, 2 or 3 adds nothing.
        /// </summary>
        public void setInfluencialP(int forceType, int elemNo, double scalePos)
        {
            Matrix Pe = new Matrix(6, 1);
            Element ele = elements[elemNo - 1];

            switch (forceType)
            {
                case 1:
                    double len1 = ele.len;
                    // Type 1: EA/len applied as equal and opposite axial end forces.
                    Pe[0, 0] = ele.EA / len1;
                    Pe[3, 0] = -ele.EA / len1;
                    break;
                case 2:
                    double len = ele.len;
                    double len2 = len * len;
                    double len3 = len * len2;
                    // Type 2: the 12EI/len³ and 6EI/len² pattern, with the transverse entries
                    // equal and opposite.
                    Pe[1, 0] = -ele.EI * 12 / len3;
                    Pe[2, 0] = -ele.EI * 6 / len2;
                    Pe[4, 0] = ele.EI * 12 / len3;
                    Pe[5, 0] = -ele.EI * 6 / len2;
                    break;
                case 3:
                    double lenT = ele.len;
                    double lenT2 = lenT * lenT;
                    double lenT3 = lenT * lenT2;
                    double posT = scalePos * lenT;
                    // Type 3: transverse and moment terms that depend on where the section lies,
                    // through posT = scalePos·len.
                    Pe[1, 0] = -ele.EI * 6 * (2 * posT - lenT) / lenT3;
                    Pe[2, 0] = -ele.EI * 2 * (3 * posT - 2 * lenT) / lenT2;
                    Pe[4, 0] = (+ele.EI * 6 * (2 * posT - lenT) / lenT3);
                    Pe[5, 0] = -ele.EI * 2 * (3 * posT - lenT) / lenT2;
                    break;

            }
            // Added to P so that later end-force reads of this element include it; then rotated
            // into globalP at free DOFs.
            ele.P += Pe;
            Matrix PG = ele.T.Transpose() * Pe;
            for (int nDof = 0; nDof < 6; nDof++)
            {
                int GDOF = ele.glbDOF[nDof];
                if (GDOF != 0)
                {
                    globalP.PlusElement(GDOF - 1, 0, PG[nDof, 0]);
                }
            }
        }

        /// <summary>
        /// Influence ordinate at load point (elemNo2, scalePos2) for the section on elemNo. Local
        /// displacements from the end-value cubic are turned to global, projected on
        /// forceDirection, and the negated projection is returned. On the section's own element,
        /// the local shape of the cut is added first.
        /// </summary>
        public double getInfluencialInternalForce(double forceDirection, int forceType, int elemNo, double scalePos, int elemNo2, double scalePos2)
        {
            double[] dis = getInfluencialDisplacement(elemNo2, scalePos2);
            Element ele2 = elements[elemNo2 - 1];
            if (elemNo != elemNo2)
            {
                // On a different element no cut shape is added: only the local-to-global rotation
                // and the projection.
                double xx = dis[0] * ele2.cosA - dis[1] * ele2.sinA;
                double yy = dis[0] * ele2.sinA + dis[1] * ele2.cosA;
                double zz = xx * Math.Cos(forceDirection) + yy * Math.Sin(forceDirection);
                return (-zz);
            }
            else
            {
                switch (forceType)
                {
                    // Type 1 adds scalePos2 before the section and scalePos2 − 1 after it, a jump
                    // of exactly 1 in axial displacement at scalePos.
                    case 1:
                        if (scalePos2 < scalePos)
                        {
                            dis[0] += scalePos2;
                        }
                        else
                        {
                            dis[0] += -1 + scalePos2;
                        }
                        break;
                    // Type 2 adds (−3 + 2s)s² before the section and 1 − (3 − 2s)s² after it,
                    // which differ by exactly 1 at the section.
                    case 2:
                        if (scalePos2 < scalePos)
                        {
                            dis[1] += (-3 + 2 * scalePos2) * scalePos2 * scalePos2;
                            
                        }
                        else
                        {
                            dis[1] += 1 - (3 - 2 * scalePos2) * scalePos2 * scalePos2;
                        }
                        break;
                    // Both type 3 branches give 2·s²·(1 − s)²·len at s = scalePos, so the added
                    // transverse shape is continuous at the section.
                    case 3:
                        double temp = (1 - 2 * scalePos) * scalePos2;
                        if (scalePos2 < scalePos)
                        {
                            dis[1] += (2 - 3 * scalePos - temp) * scalePos2 * scalePos2 * ele2.len;
                        }
                        else
                        {
                            dis[1] += (scalePos - temp) * (1 - scalePos2) * (1 - scalePos2) * ele2.len;
                        }
                        break;
                }
                double x = dis[0] * ele2.cosA - dis[1] * ele2.sinA;
                double y = dis[0] * ele2.sinA + dis[1] * ele2.cosA;
                double z = x * Math.Cos(forceDirection) + y * Math.Sin(forceDirection);
                return (-z);
            }
        }

        /// <summary>
        /// The same projection for a support influence line: axial displacement by linear
        /// interpolation of the end values, transverse by the end-value cubic, with no cut shape
        /// added.
        /// </summary>
        public double getInfluencialSupportForce(double forceDirection, int elemNo2, double scalePos2)
        {
            double[] dis = new double[2];
            Matrix newD = getLocalDeltaWithEleNo(elemNo2);
            dis[0] = newD[0, 0] + scalePos2 * (newD[3, 0] - newD[0, 0]);
            dis[1] = getLocalDisplacementByCurve(elemNo2, scalePos2);
            Element ele2 = elements[elemNo2 - 1];
            double x = dis[0] * ele2.cosA - dis[1] * ele2.sinA;
            double y = dis[0] * ele2.sinA + dis[1] * ele2.cosA;
            double z = x * Math.Cos(forceDirection) + y * Math.Sin(forceDirection);
            return (-z);

        }

        /// <summary>
        /// Sampled version at i/steps; the array returned by getLocalDisplacementsByCurve is reused
        /// to hold the results.
        /// </summary>
        public double[] getInfluencialSupportForceForStep(double forceDirection, int elemNo2, int steps)
        {
            Element ele2 = elements[elemNo2 - 1];
            double[] dis = getLocalDisplacementsByCurve(elemNo2, steps);
            double cosD = Math.Cos(forceDirection);
            double sinD = Math.Sin(forceDirection);
            Matrix newD = getLocalDeltaWithEleNo(elemNo2);
            for (int i = 0; i <= steps; i++)
            {
                double scalePosX = (double)i / (double)steps;
                double dis0 = newD[0, 0] + scalePosX * (newD[3, 0] - newD[0, 0]);
                double x = dis0 * ele2.cosA - dis[i] * ele2.sinA;
                double y = dis0 * ele2.sinA + dis[i] * ele2.cosA;
                dis[i] = -(x * cosD + y * sinD);
            }
            return dis;
        }

        /// <summary>
        /// Local [axial, transverse] displacement at scalePos2: axial linear between the end
        /// values, transverse by the same cubic as getLocalDispacementCurveCoef, computed inline.
        /// </summary>
        public double[] getInfluencialDisplacement(int elemNo2, double scalePos2)
        {
            Element ele = elements[elemNo2 - 1];
            Matrix Delta = getLocalDeltaWithEleNo(elemNo2);
            double a, b, elemLen, theta1, theta2, U1, U2;
            elemLen = ele.len;
            U1 = Delta[1, 0];
            theta1 = Delta[2, 0];
            U2 = Delta[4, 0];
            theta2 = Delta[5, 0];
            double deltaTheta = theta2 - theta1;
            double k = (U2 - U1 - theta1 * elemLen) / elemLen;
            a = (deltaTheta - 2 * k) / (elemLen * elemLen);
            b = (k - a * elemLen * elemLen) / elemLen;
            double[] dis = new double[2];
            dis[0] = Delta[0, 0] + scalePos2 * (Delta[3, 0] - Delta[0, 0]);
            double pos = elements[elemNo2 - 1].len * scalePos2;
            double temp1 = pos * pos;
            dis[1] = a * temp1 * pos + b * temp1 + theta1 * pos + U1;

            return dis;
        }


        /// <summary>
        /// steps + 1 ordinates along elemNo2 for the section (elemNo, scalePos). The cut shape is
        /// added only on the section's own element, and never when forceType is 4, which takes the
        /// plain projection everywhere.
        /// </summary>
        public double[] getInfluencialDisplacementsForStep(double forceDirection, int forceType, int elemNo,
            double scalePos, int elemNo2, int steps)
        {
            double[] result = new double[steps + 1];
            Element ele2 = elements[elemNo2 - 1];
            Matrix Delta = getLocalDeltaWithEleNo(elemNo2);
            double a, b, elemLen, theta1, theta2, U1, U2;
            elemLen = ele2.len;
            U1 = Delta[1, 0];
            theta1 = Delta[2, 0];
            U2 = Delta[4, 0];
            theta2 = Delta[5, 0];
            double deltaTheta = theta2 - theta1;
            double k = (U2 - U1 - theta1 * elemLen) / elemLen;
            a = (deltaTheta - 2 * k) / (elemLen * elemLen);
            b = (k - a * elemLen * elemLen) / elemLen;
            for (int i = 0; i < steps + 1; i++)
            {
                // Samples run from 0 to 1 in steps equal parts, including both ends.
                double scalePos2 = (double)i / (double)steps;
                double[] dis = new double[2];
                dis[0] = Delta[0, 0] + (scalePos2) * (Delta[3, 0] - Delta[0, 0]);
                double pos = elements[elemNo2 - 1].len * (scalePos2);
                double temp1 = pos * pos;
                dis[1] = a * temp1 * pos + b * temp1 + theta1 * pos + U1;
                if (elemNo != elemNo2 || forceType == 4)
                {
                    double x = dis[0] * ele2.cosA - dis[1] * ele2.sinA;
                    double y = dis[0] * ele2.sinA + dis[1] * ele2.cosA;
                    result[i] = -x * Math.Cos(forceDirection) - y * Math.Sin(forceDirection);//全局坐标
                }
                else
                {
                    //计算的是在scalePos处发生位移，求相应伸缩、转动、错动产生的影响，与get方法
                    //不同，故这里计算的dis0是在ForceType=1时dis[0]应用的假想挠度，或者是自身力的计算
                    switch (forceType)
                    {
                        case 1:
                            if (scalePos2 < scalePos)
                            {
                                dis[0] += scalePos2;
                            }
                            else
                            {
                                dis[0] += -1 + scalePos2;
                            }
                            break;
                        case 2:
                            if (scalePos2 < scalePos)
                            {
                                dis[1] += (-3 + 2 * scalePos2) * scalePos2 * scalePos2;
                            }
                            else
                            {
                                dis[1] += 1 - (3 - 2 * scalePos2) * scalePos2 * scalePos2;
                            }
                            break;
                        case 3:
                            double tempT = (1 - 2 * scalePos) * scalePos2;
                            if (scalePos2 < scalePos)
                            {
                                dis[1] += (2 - 3 * scalePos - tempT) * scalePos2 * scalePos2 * ele2.len;
                            }
                            else
                            {
                                dis[1] += (scalePos - tempT) * (1 - scalePos2) * (1 - scalePos2) * ele2.len;
                            }
                            break;
                    }
                    double xg = dis[0] * ele2.cosA - dis[1] * ele2.sinA;
                    double yg = dis[0] * ele2.sinA + dis[1] * ele2.cosA;
                    result[i] = -xg * Math.Cos(forceDirection) - yg * Math.Sin(forceDirection);//全局坐标
                }


            }
            return result;
        }
        #endregion

        /// <summary>
        /// Uses an absolute tolerance of 1e-12, not scaled by magnitude. It serves both coordinate
        /// matching and the direction tests, where sin(π) ≈ 1.2e-16 counts as zero.
        /// </summary>
        public static bool isEqual(double a, double b)
        {
            double eps = 1e-12;
            return (Math.Abs(b - a) < eps);
        }
        /// <summary>
        /// Replaces every element's P with a new zero vector. A new solve needs this first, because
        /// setEquivalentLoad and setInfluencialP add into P.
        /// </summary>
        public void refreshPs()
        {
            foreach (Element e in elements)
            {
                e.P = new Matrix(6, 1);
            }
        }

        #region DisplacementResult
        /// <summary>
        /// Holds one set of displacement contributions: for an element, its integral terms in data;
        /// for a support-displacement load, a single value. The statics fix the data layout for
        /// every instance and are rewritten by each calculateDisplacementByIntergrals call; arrays
        /// already created keep their old length.
        /// </summary>
        public class DisplacementResult
        {
            public static bool isTemperatureLoad = false;
            public static bool isOtherLoad = false;
            public static bool isMoment = false;
            public static bool isAxialForce = false;
            public static bool isShearForce = false;
            public static bool isSupportDisp = false;
            public static int size = 0;
            public static int Tsize = 0;//size temperatureLoad
            public bool isTemperatureData;
            public double[] data;

            /// <summary>
            /// A temperature entry gets Tsize slots, and any other entry gets size slots.
            /// </summary>
            public DisplacementResult(bool isTLoad = false)
            {
                this.isTemperatureData = isTLoad;
                if (isTLoad)
                {
                    this.data = new double[Tsize];
                }
                else
                {
                    this.data = new double[size];
                }

            }

            /// <summary>
            /// Wraps the given array as is, and isTemperatureData stays false; used for the
            /// single-value support entries.
            /// </summary>
            public DisplacementResult(double[] data)
            {
                this.data = data;
            }

            public static void setStaticParas(bool isM, bool isAxial, bool isShear, bool isTemperature,bool isOther, bool isSupport)
            {
                isMoment = isM;
                isAxialForce = isAxial;
                isShearForce = isShear;
                isTemperatureLoad = isTemperature;
                isSupportDisp = isSupport;
                isOtherLoad = isOther;
                setArraySize();
            }

            /// <summary>
            /// size counts the enabled moment, axial and shear terms when other loads exist. Tsize
            /// continues from size, adding moment and axial when temperature loads exist. Example:
            /// moment and axial on, shear off, both load kinds present gives size 2 and Tsize 4.
            /// </summary>
            public static void setArraySize()
            {
                int tempSize = 0;
                if (isOtherLoad)
                {
                    if (isMoment)
                    {
                        tempSize++;
                    }
                    if (isAxialForce)
                    {
                        tempSize++;
                    }
                    if (isShearForce)
                    {
                        tempSize++;
                    }
                }
                size = tempSize;
                if (isTemperatureLoad)
                {
                    if (isMoment)
                    {
                        tempSize++;
                    }
                    if (isAxialForce)
                    {
                        tempSize++;
                    }
                }
                Tsize = tempSize;
            }

        }

        #endregion

    }
}
