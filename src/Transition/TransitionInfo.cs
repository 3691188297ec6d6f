/*
 * Converts the drawn structure (DrawVertices and DrawMembers) into the numbered joints, elements
 * and loads of an analysis model, builds a PostMethod from them, and provides lookups and
 * conversion helpers for the analysis and display code. The constructor runs in a fixed order. It
 * builds vertex infos first, then member infos, which are handed a shared joint list that becomes
 * the joints array, then elements over that finished array, then loads, and finally the
 * PostMethod. Global degree-of-freedom numbers come from the static MemberInfo.deltaCount counter.
 * This class resets that counter, raises it when recompilePostMethod releases or splits joints,
 * and lowers it in removeHingeJoint; PostMethod always receives deltaCount - 1. Most remaining
 * members are static mappings between support, link and load codes, or walks over
 * DrawVertex/DrawMember graphs used to choose element types.
 */
using System;
using System.Collections.Generic;
using GraphMethods;
using UnityEngine;
using Database;
using MomentDistrubutionMethod;
using AlgorithmUsingPostMethod;
using Joint = AlgorithmUsingPostMethod.Joint;

namespace Transition
{
    public class TransitionInfo
    {
        /// <summary>
        /// One VertexInfo per drawn vertex, in the order of drawVertices.vertices. Its joIndexs
        /// hold 0-based indices into joints, one per member at the vertex, and
        /// getJointIndex(loadTp, vertex) pairs joIndexs[i] with vertex.members[i].
        /// recompilePostMethod can rewrite joIndexs[1].
        /// </summary>
        public VertexInfo[] vInfos;
        /// <summary>
        /// One MemberInfo per drawn member, in the order of drawMembers.members. Index i here
        /// matches elements[i], which getElementIndex(DrawMember) relies on to turn a member into
        /// an element position.
        /// </summary>
        public MemberInfo[] memInfos;
        /// <summary>
        /// Joints gathered while the MemberInfo objects are built. In GDOF, 0 marks a restrained
        /// slot; any other value is a 1-based global number whose row in postMethod.delta is that
        /// number minus one. getGlobalDeltaOfStartVertex reads slot 0 as x and slot 1 as y.
        /// </summary>
        public Joint[] joints;
        /// <summary>
        /// One Element per member at the same index; each element's i and j are 0-based indices
        /// into joints.
        /// </summary>
        public Element[] elements;
        /// <summary>
        /// Element loads built by setLoads with 1-based elemNo; recompilePostMethod lowers elemNo
        /// on these objects when it removes elements ahead of them.
        /// </summary>
        public ElemLoad[] eleLoads;
        /// <summary>
        /// Joint loads built by setLoads, each addressed by a 1-based jointNo.
        /// </summary>
        public JointLoad[] joLoads;
        /// <summary>
        /// Built by the constructor from the arrays above; getGlobalDeltaOfStartVertex reads its
        /// delta matrix and getVectorsOfStartVertex reads its element count.
        /// </summary>
        public PostMethod postMethod;
        public InfluenceInfo influenceInfo;
        /// <summary>
        /// Set by setLoads when it meets a Temperature member load; setLoads never clears it. The
        /// constructor copies it into postMethod.
        /// </summary>
        public bool isTemperatureLoad;
        /// <summary>
        /// Set by setLoads for SupportDisp or SupportAngle vertex loads; it is copied into
        /// postMethod in the same way as isTemperatureLoad.
        /// </summary>
        public bool isSupportDisp;

        /// <summary>
        /// Loop bound for every vertex search in this class; it always equals the vInfos length.
        /// </summary>
        public int numVertex
        {
            get { return vInfos.Length; }
        }

        /// <summary>
        /// Shortcut to the static GameManager.gameManager. Instance helpers such as getDMJoint and
        /// getMDMElement use it to turn drawn vertices and members into their positions in the
        /// game's lists.
        /// </summary>
        private GameManager gameManager
        {
            get { return GameManager.gameManager; }
        }

        #region Public Methods
        /// <summary>
        /// 根据基本画图元件数据转换成计算数据。
        /// </summary>
        /// <param name="drawVertices">顶点数据。</param>
        /// <param name="drawMembers">杆件数据。</param>
        public TransitionInfo(DrawVertices drawVertices, DrawMembers drawMembers)
        {
            // Restarts the shared DOF counter so this model's numbers begin at 1. Because the
            // counter is static, building another TransitionInfo also restarts it for any later
            // code that draws numbers from it.
            MemberInfo.deltaCount = 1;
            vInfos = new VertexInfo[drawVertices.numVertex];
            for (int i = 0; i < numVertex; i++)
            {
                vInfos[i] = new VertexInfo(drawVertices.vertices[i]);
            }
            // Handed to every MemberInfo constructor. After the loop its contents, in order,
            // become joints, so every joint index used by elements and vInfos refers to this list.
            List<Joint> jointList = new List<Joint>();
            memInfos = new MemberInfo[drawMembers.numMember];
            for (int j = 0; j < drawMembers.numMember; j++)
            {
                memInfos[j] = new MemberInfo(drawMembers.members[j], jointList, vInfos);
            }
            joints = jointList.ToArray();
            elements = new Element[drawMembers.numMember];
            //依次生成单元矩阵。
            for (int i = 0; i < drawMembers.numMember; i++)
            {
                // Elements are built only after all members have been processed, because each one
                // takes the complete joints array.
                elements[i] = new Element(memInfos[i], joints);
            }
            //转换荷载
            setLoads(drawVertices, drawMembers);
            // setLoads must run before this line. It needs elements (their cosA/sinA) and
            // memInfos, and it fills joLoads, eleLoads and the two flags used here. deltaCount - 1
            // is the highest DOF number handed out: a counter at 13 means numbers 1 to 12 are in
            // use.
            postMethod = new PostMethod(MemberInfo.deltaCount - 1, joints, elements, joLoads, eleLoads);
            postMethod.isTemperatureLoad = isTemperatureLoad;
            postMethod.isSupportDisp = isSupportDisp;
        }

        /// <summary>
        /// Builds eleLoads and joLoads from the drawn loads. Element numbers are 1-based
        /// (getElementIndex + 1), so a member that cannot be found becomes element 0. Positions
        /// along a member are stored in paras as fractions of its length and turned into lengths
        /// here. Each case passes a fixed code to ElemLoad or a direction slot to JointLoad.
        /// </summary>
        public void setLoads(DrawVertices drawVertices, DrawMembers drawMembers)
        {
            List<ElemLoad> elemLoads = new List<ElemLoad>();
            int numMemLoad = drawMembers.numLoad;
            for (int i = 0; i < numMemLoad; i++)
            {
                MemberLoad load = drawMembers.loads[i];
                DrawMember member = load.member;
                switch (load.loadType)
                {
                    case MemberLoadType.ConcMoment:
                        {
                            int elemIndex = getElementIndex(member) + 1;
                            // paras[1] is a fraction of the member length and paras[0] is the
                            // moment value. For example, 0.25 on a member of length 8 gives
                            // position 2.
                            ElemLoad eleLoad = new ElemLoad(elemIndex, 3, load.paras[1] * member.length, load.paras[0]);
                            elemLoads.Add(eleLoad);
                        }
                        break;
                    case MemberLoadType.ConcForce:
                        {
                            int elemIndex = getElementIndex(member) + 1;
                            // paras[0] is the magnitude and paras[2] is an angle in radians, as
                            // Math.Cos and Math.Sin expect. Magnitude 10 at angle 0 gives forceX
                            // 10 and forceY 0, so only the code 4 load is added.
                            double forceX = Math.Cos(load.paras[2]) * load.paras[0];
                            double forceY = Math.Sin(load.paras[2]) * load.paras[0];
                            // Each non-zero component becomes its own load, so an inclined force
                            // yields two loads at the same position and a force along either axis
                            // yields one.
                            if (!MathTools.isEqualZero(forceX))
                            {
                                ElemLoad eleLoad1 = new ElemLoad(elemIndex, 4, load.paras[1] * member.length, forceX);
                                elemLoads.Add(eleLoad1);
                            }
                            if (!MathTools.isEqualZero(forceY))
                            {
                                ElemLoad eleLoad2 = new ElemLoad(elemIndex, 2, load.paras[1] * member.length, forceY);
                                elemLoads.Add(eleLoad2);
                            }
                        }
                        break;
                    case MemberLoadType.UniformLoad:
                        {
                            int elemIndex = getElementIndex(member) + 1;
                            double lenMem = member.length;
                            // The intensity paras[0] is passed negated, and the start and end
                            // fractions paras[1] and paras[2] are scaled by the length. For
                            // example, paras {5, 0, 1} on a member of length 6 gives (-5, 0, 6).
                            ElemLoad eleLoad1 = new ElemLoad(elemIndex, 12, -load.paras[0], load.paras[1] * lenMem,
                                  load.paras[2] * lenMem);
                            elemLoads.Add(eleLoad1);
                        }
                        break;
                    case MemberLoadType.Temperature:
                        {
                            // Recorded so that PostMethod learns that a temperature case is
                            // present.
                            isTemperatureLoad = true;
                            int elemIndex = getElementIndex(member) + 1;
                            // Temperature loads keep their whole paras array unchanged.
                            ElemLoad elemLoad = new ElemLoad(elemIndex, load.paras);
                            elemLoads.Add(elemLoad);
                        }
                        break;
                }
            }
            List<JointLoad> jjLoads = new List<JointLoad>();
            int numOfVertLoad = drawVertices.numLoad;
            for (int i = 0; i < numOfVertLoad; i++)
            {
                VertexLoad vertexLoad = drawVertices.loads[i];
                switch (vertexLoad.loadType)
                {
                    case VertexLoadType.ConcForce:
                        {
                            float[] vertPara = vertexLoad.paras;
                            // For vertex forces the angle sits in paras[1], not paras[2] as for
                            // member forces. The x component goes to direction slot 1 and the y
                            // component to slot 2 of the chosen joint.
                            double directionX = vertPara[0] * Math.Cos(vertPara[1]);
                            double directionY = vertPara[0] * Math.Sin(vertPara[1]);
                            // getJointIndex picks which of the vertex's joints takes the force. A
                            // result of -1 (no member with a non-free link there) drops the load
                            // without adding anything.
                            int jointIndex = getJointIndex(VertexLoadType.ConcForce, vertexLoad.vertex);
                            if (jointIndex != -1)
                            {
                                if (!MathTools.isEqualZero(directionX))
                                {
                                    JointLoad xLoad = new JointLoad(jointIndex + 1, 1, directionX);
                                    jjLoads.Add(xLoad);
                                }
                                if (!MathTools.isEqualZero(directionY))
                                {
                                    JointLoad yLoad = new JointLoad(jointIndex + 1, 2, directionY);
                                    jjLoads.Add(yLoad);
                                }
                            }
                        }
                        break;
                    case VertexLoadType.ConcMoment:
                        {
                            int jointIndex = getJointIndex(VertexLoadType.ConcMoment, vertexLoad.vertex);
                            if (jointIndex != -1)
                            {
                                // A moment is applied only to a joint that getJointIndex finds
                                // through a Rigid link, and it always uses direction slot 3 with
                                // paras[0] as the value.
                                JointLoad jLoad = new JointLoad(jointIndex + 1, 3, vertexLoad.paras[0]);
                                jjLoads.Add(jLoad);
                            }
                        }
                        break;
                    case VertexLoadType.SupportDisp:
                        {
                            // Support displacements are not joint loads. Each one becomes element
                            // loads on every member at the vertex.
                            isSupportDisp = true;
                            DrawVertex vertex = vertexLoad.vertex;
                            foreach (DrawMember member in vertex.members)
                            {
                                int elemIndex = getElementIndex(member) + 1;
                                Element element = elements[elemIndex - 1];
                                if (member.startLink != MemberLink.Free)
                                {
                                    // Projects the displacement (paras[0], paras[1]) onto the
                                    // member axis as dx·cosA + dy·sinA. For dx 0.01 and dy 0 on a
                                    // member with cosA 0 and sinA 1, this gives 0 and is skipped.
                                    double dirForce = vertexLoad.paras[0] * element.cosA + vertexLoad.paras[1] * element.sinA;
                                    if (!MathTools.isEqualZero(dirForce))
                                    {
                                        // Codes 6 and 8 are used when the vertex is the member's
                                        // start and 7 and 9 when it is the end. The position
                                        // argument is always 0 for these loads.
                                        if (member.startVertex == vertex)
                                        {
                                            ElemLoad trussLoad = new ElemLoad(elemIndex, 6, 0, dirForce);
                                            elemLoads.Add(trussLoad);
                                        }
                                        else
                                        {
                                            ElemLoad trussLoad = new ElemLoad(elemIndex, 7, 0, dirForce);
                                            elemLoads.Add(trussLoad);
                                        }
                                    }
                                    // This is the component across the axis, -dx·sinA + dy·cosA.
                                    // In the example above it is -0.01, so one transverse load is
                                    // added for that member.
                                    dirForce = -vertexLoad.paras[0] * element.sinA + vertexLoad.paras[1] * element.cosA;
                                    if (!MathTools.isEqualZero(dirForce))
                                    {
                                        if (member.startVertex == vertex)
                                        {
                                            ElemLoad trussLoad = new ElemLoad(elemIndex, 8, 0, dirForce);
                                            elemLoads.Add(trussLoad);
                                        }
                                        else
                                        {
                                            ElemLoad trussLoad = new ElemLoad(elemIndex, 9, 0, dirForce);
                                            elemLoads.Add(trussLoad);
                                        }
                                    }
                                }
                            }
                        }
                        break;
                    case VertexLoadType.SupportAngle:
                        {
                            // A support rotation marks the same flag as a support displacement.
                            isSupportDisp = true;
                            DrawVertex vertex = vertexLoad.vertex;
                            foreach (DrawMember member in vertex.members)
                            {
                                int elemIndex = getElementIndex(member) + 1;
                                // Only members whose startLink is Rigid get a rotation load,
                                // whichever end the vertex is. The code is 10 at the start vertex
                                // and 11 at the end, with paras[0] as the value.
                                if (member.startLink == MemberLink.Rigid)
                                {
                                    if (member.startVertex == vertex)
                                    {
                                        ElemLoad trussLoad = new ElemLoad(elemIndex, 10, 0, vertexLoad.paras[0]);
                                        elemLoads.Add(trussLoad);
                                    }
                                    else
                                    {
                                        ElemLoad trussLoad = new ElemLoad(elemIndex, 11, 0, vertexLoad.paras[0]);
                                        elemLoads.Add(trussLoad);
                                    }
                                }
                            }
                        }
                        break;
                }
            }
            // Both arrays are rebuilt from scratch on every call, while the two flags stay set
            // from any earlier call.
            joLoads = jjLoads.ToArray();
            eleLoads = elemLoads.ToArray();
        }

        /// <summary>
        /// Compares by reference against memInfos. Because memInfos and elements are parallel, the
        /// position found is also the element index; -1 means the member is not in this model.
        /// </summary>
        public int getElementIndex(DrawMember member)
        {
            for (int i = 0; i < elements.Length; i++)
            {
                if (member == memInfos[i].member)
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// Finds the element between 0-based joints i and j in either order and returns the first
        /// match, or -1.
        /// </summary>
        public int getElementIndex(int i, int j)
        {
            for (int m = 0; m < elements.Length; m++)
            {
                if (elements[m].i == i && elements[m].j == j)
                    return m;
                if (elements[m].i == j && elements[m].j == i)
                    return m;
            }
            return -1;
        }

        /// <summary>
        /// Returns the VertexInfo whose vertex is this exact object, or null when there is none.
        /// </summary>
        public VertexInfo getVertexInfo(DrawVertex vertex)
        {
            for (int i = 0; i < numVertex; i++)
            {
                if (vertex == vInfos[i].vertex)
                    return vInfos[i];
            }
            return null;
        }

        /// <summary>
        /// Returns only the vertex's first joint (joIndexs[0]) and ignores any others it has;
        /// returns -1 when the vertex is not in vInfos.
        /// </summary>
        public int getJointIndex(DrawVertex vertex)
        {
            for (int i = 0; i < numVertex; i++)
            {
                if (vertex == vInfos[i].vertex)
                {
                    return vInfos[i].joIndexs[0];
                }
            }
            return -1;
        }

        /// <summary>
        /// For ConcForce this picks the joint of the first member whose link at the vertex is not
        /// Free; for ConcMoment, the first whose link is Rigid. Other load types, or no qualifying
        /// member, give -1. The vertex is expected to be one of the vertices in vInfos.
        /// </summary>
        public int getJointIndex(VertexLoadType loadTp, DrawVertex vertex)
        {
            switch (loadTp)
            {
                case VertexLoadType.ConcForce:
                    VertexInfo vertexInfo = getVertexInfo(vertex);
                    for (int i = 0; i < vertexInfo.numMember; i++)
                    {
                        DrawMember member = vertexInfo.vertex.members[i];
                        if (vertexInfo.vertex.findCurrentLinkInMember(member) != MemberLink.Free)
                        {
                            return vertexInfo.joIndexs[i];
                        }
                    }
                    break;
                case VertexLoadType.ConcMoment:
                    VertexInfo vertexInfo2 = getVertexInfo(vertex);
                    for (int i = 0; i < vertexInfo2.numMember; i++)
                    {
                        DrawMember member = vertexInfo2.vertex.members[i];
                        if (vertexInfo2.vertex.findCurrentLinkInMember(member) == MemberLink.Rigid)
                        {
                            return vertexInfo2.joIndexs[i];
                        }
                    }
                    break;
            }
            return -1;
        }

        /// <summary>
        /// Returns one deformed start point per element of postMethod, in element order; drawScale
        /// magnifies the displacements for display.
        /// </summary>
        public Vector2[] getVectorsOfStartVertex(List<VertexLoad> loads, float drawScale)
        {
            int num = postMethod.numElement;
            Vector2[] vectors = new Vector2[num];
            for (int i = 0; i < num; i++)
            {
                vectors[i] = getGlobalDeltaOfStartVertex(i, loads, drawScale);
            }
            return vectors;
        }

        /// <summary>
        /// Begins at the undeformed start joint and adds scaled displacement only for numbered x
        /// and y slots; restrained slots (0) contribute nothing. For a joint at (2,3) with GDOF
        /// {4,0,…}, delta row 3 equal to 0.002 and drawScale 100, the result is (2.2, 3).
        /// </summary>
        public Vector2 getGlobalDeltaOfStartVertex(int elemIndex, List<VertexLoad> loads, float drawScale)
        {
            Vector2 vector = new Vector2();
            Element element = elements[elemIndex];
            float x = (float)joints[element.i].x;
            float y = (float)joints[element.i].y;
            int startJoNum = joints[element.i].GDOF[0];
            if (startJoNum != 0)
            {
                // DOF numbers are 1-based while delta rows are 0-based, hence the -1; only column
                // 0 of delta is read.
                x += (float)postMethod.delta[startJoNum - 1, 0] * drawScale;
            }
            startJoNum = joints[element.i].GDOF[1];
            if (startJoNum != 0)
            {
                y += (float)postMethod.delta[startJoNum - 1, 0] * drawScale;
            }
            // Adds the displacement of every SupportDisp load at this element's start vertex to this point.
            int startVertIndex = getVertexIndex(element.i);
            // Several matching loads on the same vertex add up. A joint that belongs to no vertex
            // gives -1, and all loads are skipped for it.
            foreach (VertexLoad item in loads)
            {
                if (item.loadType == VertexLoadType.SupportDisp && startVertIndex != -1
                    && item.vertex == vInfos[startVertIndex].vertex)
                {
                    x += item.paras[0] * drawScale;
                    y += item.paras[1] * drawScale;
                }
            }
            vector = new Vector2(x, y);
            return vector;
        }

        /// <summary>
        /// Maps modes 1 to 6 to fixed labels; every other value, including 0 and negatives, falls
        /// to the default label.
        /// </summary>
        public static string getPrincipleStr(int mode)
        {
            string str;
            switch (mode)
            {
                case 1:
                    str = "大地刚片"; break;
                case 2:
                    str = "铰接刚片"; break;
                case 3:
                    str = "刚接刚片"; break;
                case 4:
                    str = "两刚片规则"; break;
                case 5:
                    str = "三刚片规则"; break;
                case 6:
                    str = "杆件作为刚片考虑"; break;
                default:
                    str = "基本原件"; break;
            }
            return str;
        }
        #endregion

        /// <summary>
        /// Returns null for any GeometricMode other than the three listed, so display code must
        /// allow for null.
        /// </summary>
        public static string getGeometricResultStr(PostMethod.GeometricMode mode)
        {
            switch (mode)
            {
                case PostMethod.GeometricMode.Stable:
                    return "几何不变体系";
                case PostMethod.GeometricMode.ConstantVariable:
                    return "几何常变体系";
                case PostMethod.GeometricMode.Transient:
                    return "几何瞬变体系";
            }
            return null;
        }

        /// <summary>
        /// Linear search by no. It returns 0 both for a match at the first joint and when nothing
        /// matches.
        /// </summary>
        public static int getGeoVetexIndex(int vertexNo, Geo_Joint[] joints)
        {
            int num = joints.Length;
            for (int i = 0; i < num; i++)
            {
                if (joints[i].no == vertexNo)
                {
                    return i;
                }
            }
            return 0;
        }

        /// <summary>
        /// 获取杆件铰接与否的模式
        /// </summary>
        public static int getModeOfLink(DrawMember member)
        {
            // Each end is encoded as 0, 1 or 222, and the result is start*1000 + end. A hinge
            // start with a rigid link at an ordinary end gives 1000; two FreeEnd vertices give
            // 222222.
            int startIndicate = 0;
            // The vertex type decides first: Hinge gives 1 and FreeEnd gives 222, whatever the
            // link. Otherwise the member's link at the vertex decides. Hinged gives 1, and Rigid
            // gives 0 except at a HingeFreeEnd vertex, where it gives 1. Any other link gives 222.
            if (member.startVertex.vertexType == VertexType.Hinge) startIndicate = 1;
            else if (member.startVertex.vertexType == VertexType.FreeEnd) startIndicate = 222;
            else
            {
                MemberLink link = member.startVertex.findCurrentLinkInMember(member);
                if (link == MemberLink.Hinged) startIndicate = 1;
                else if (link == MemberLink.Rigid)
                {
                    if (member.startVertex.vertexType == VertexType.HingeFreeEnd) startIndicate = 1;
                    else startIndicate = 0;
                }
                else startIndicate = 222;
            }
            // The end vertex is encoded by the same rules as the start.
            int endIndicate = 0;
            if (member.endVertex.vertexType == VertexType.Hinge) endIndicate = 1;
            else if (member.endVertex.vertexType == VertexType.FreeEnd) endIndicate = 222;
            else
            {
                MemberLink link = member.endVertex.findCurrentLinkInMember(member);
                if (link == MemberLink.Hinged) endIndicate = 1;
                else if (link == MemberLink.Rigid)
                {
                    if (member.endVertex.vertexType == VertexType.HingeFreeEnd) endIndicate = 1;
                    else endIndicate = 0;
                }

                else endIndicate = 222;
            }
            return startIndicate * 1000 + endIndicate;
        }

        /// <summary>
        /// Returns null for an unsupported vertex and also when none of the vertex's members has a
        /// non-free link there.
        /// </summary>
        public static Geo_Element[] getSupportEles(DrawVertex vertex, Geo_Element[] elements)
        {
            if (vertex.supportType == SupportType.NoSupport)
            {
                return null;
            }
            List<Geo_Element> supportEles = new List<Geo_Element>();
            foreach (DrawMember member in vertex.members)
            {
                if (member.getVertexMemberLink(vertex) != MemberLink.Free)
                {
                    // Geo elements carry their member's number, which may have gaps.
                    supportEles.Add(Array.Find(elements, e => e.no == member.no));
                }
            }
            // An empty result becomes null rather than an empty array, so callers check for null
            // only.
            if (supportEles.Count == 0) return null;
            return supportEles.ToArray();
        }

        /// <summary>
        /// Returns a fixed code per support type; NoSupport, RigidArm and any other unlisted type
        /// give -1.
        /// </summary>
        public static int getSupportFreeD(SupportType type)
        {
            switch (type)
            {
                case SupportType.HingedSupport:
                    return 1;
                case SupportType.ClampedSupport:
                    return 0;
                case SupportType.MovableHingedXSupport:
                    return 11;
                case SupportType.MovableHingedYSupport:
                    return 101;
                case SupportType.SlidingXSupport:
                    return 10;
                case SupportType.SlidingYSupport:
                    return 100;
            }
            return -1;
        }

        /// <summary>
        /// Unlisted values give an empty string, unlike getGeometricResultStr, which returns null.
        /// </summary>
        public static string getPrincipleStr(GraphMethod.JudgeOfSolution sol)
        {
            switch (sol)
            {
                case GraphMethod.JudgeOfSolution.BinaryWay:
                    return "全部都是二元体";
                case GraphMethod.JudgeOfSolution.BasicObject:
                    return "基本元件";
                case GraphMethod.JudgeOfSolution.NoResult:
                    return "如果忽略一些杆件后，能够找到规则";
                case GraphMethod.JudgeOfSolution.ThreePrinciple:
                    return "三刚片规则";
                case GraphMethod.JudgeOfSolution.TwoPrinciple:
                    return "两刚片规则";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Rewrites the drawn structure in place. Every vertex goes through changeType with the
        /// given label. Vertex and member loads other than concentrated forces are removed. Member
        /// concentrated forces keep only paras[2] reset to 0, which is the angle setLoads reads.
        /// </summary>
        public static void changeStrucToTruss(GameManager gameManager)
        {
            foreach (DrawVertex vertex in gameManager.drawVertices.vertices)
            {
                // freshAllLines runs after each vertex change and once more at the end.
                vertex.changeType("铰接点", null);
                gameManager.freshAllLines();
            }
            // Indices are collected first and removed afterwards, because removing while walking
            // the loads by index would skip the load that moves into the freed slot.
            List<int> loadIndexList = new List<int>();
            for (int i = 0; i < gameManager.drawVertices.numLoad; i++)
            {
                VertexLoad vertLoad = gameManager.drawVertices.loads[i];
                if (vertLoad.loadType != VertexLoadType.ConcForce)
                {
                    loadIndexList.Add(i);
                }
            }
            // Sorting in descending order keeps pending indices valid. Removing 5 and then 2
            // leaves index 2 pointing at the intended load, whereas removing 2 first would shift
            // the load at 5 down to 4.
            loadIndexList.Sort((x, y) => y - x);
            foreach (int index in loadIndexList)
            {
                gameManager.drawVertices.removeLoad(index);
            }
            loadIndexList.Clear();
            for (int i = 0; i < gameManager.drawMembers.numLoad; i++)
            {
                MemberLoad memLoad = gameManager.drawMembers.loads[i];
                if (memLoad.loadType == MemberLoadType.ConcForce)
                {
                    // With angle 0, setLoads produces only the cosine (code 4) component, because
                    // sin(0) is 0 and that part is dropped.
                    memLoad.paras[2] = 0;
                }
                else
                {
                    loadIndexList.Add(i);
                }
            }
            // Member loads are removed from the highest index down for the same reason as vertex
            // loads.
            loadIndexList.Sort((x, y) => y - x);
            foreach (int index in loadIndexList)
            {
                gameManager.drawMembers.removeLoad(index);
            }
            gameManager.freshAllLines();
        }

        /// <summary>
        /// Weakens a support by releasing one direction: 1, 2 or 3. The first record with the same
        /// vertexIndex replaces orgType. For example, Clamped released in direction 3 gives Hinged,
        /// and Hinged released in direction 1 then gives MovableHingedY. Any pair not listed,
        /// including NoSupport as input, returns NoSupport.
        /// </summary>
        public static SupportType degradeSpType(int vertexIndex, int direction, SupportType orgType, List<SupportRecord> spRecords)
        {
            foreach (SupportRecord record in spRecords)
            {
                if (record.vertexIndex == vertexIndex)
                {
                    orgType = record.spType;
                    break;
                }
            }
            switch (orgType)
            {
                case SupportType.HingedSupport:
                    if (direction == 1)
                        return SupportType.MovableHingedYSupport;
                    if (direction == 2)
                        return SupportType.MovableHingedXSupport;
                    break;
                case SupportType.ClampedSupport:
                    if (direction == 1)
                        return SupportType.SlidingYSupport;
                    if (direction == 2)
                        return SupportType.SlidingXSupport;
                    if (direction == 3)
                        return SupportType.HingedSupport;
                    break;
                case SupportType.SlidingXSupport:
                    if (direction == 3)
                        return SupportType.MovableHingedXSupport;
                    if (direction == 1)
                        return SupportType.RigidArm;
                    break;
                case SupportType.SlidingYSupport:
                    if (direction == 3)
                        return SupportType.MovableHingedYSupport;
                    if (direction == 2)
                        return SupportType.RigidArm;
                    break;
                case SupportType.MovableHingedXSupport:
                    if (direction == 1)
                        return SupportType.NoSupport;
                    break;
                case SupportType.MovableHingedYSupport:
                    if (direction == 2)
                        return SupportType.NoSupport;
                    break;
                case SupportType.RigidArm:
                    if (direction == 3)
                        return SupportType.NoSupport;
                    break;
            }
            return SupportType.NoSupport;
        }

        /// <summary>
        /// Counts the restraints of each support type. RigidArm and any other unlisted type score
        /// 0, the same as NoSupport.
        /// </summary>
        public static int getSupportGrade(SupportType spType)
        {
            switch (spType)
            {
                case SupportType.NoSupport:
                    return 0;
                case SupportType.HingedSupport:
                    return 2;
                case SupportType.ClampedSupport:
                    return 3;
                case SupportType.MovableHingedXSupport:
                    return 1;
                case SupportType.MovableHingedYSupport:
                    return 1;
                case SupportType.SlidingXSupport:
                    return 2;
                case SupportType.SlidingYSupport:
                    return 2;
                default:
                    return 0;
            }
        }

        // Degrade the vertex link
        public static VertexLinkRecord degradeVertexLink(int vertexIndex, int direction,
                        VertexLinkRecord orgLink, List<VertexRecord> vRecords)
        {
            // The first record with this vertexIndex replaces orgLink. Each step adds the released
            // direction: Rigid released in 1 gives XFree, then 2 gives XAndYFree, then 3 gives
            // Free. Pairs not listed, such as releasing a direction that is already free, return
            // Free.
            foreach (VertexRecord record in vRecords)
            {
                if (record.vertexIndex == vertexIndex)
                {
                    orgLink = record.vLink;
                    break;
                }
            }
            switch (orgLink)
            {
                case VertexLinkRecord.XAndMFree:
                    if (direction == 2)
                        return VertexLinkRecord.Free;
                    break;
                case VertexLinkRecord.YAndMFree:
                    if (direction == 1)
                        return VertexLinkRecord.Free;
                    break;
                case VertexLinkRecord.XAndYFree:
                    if (direction == 3)
                        return VertexLinkRecord.Free;
                    break;
                case VertexLinkRecord.XFree:
                    if (direction == 2)
                        return VertexLinkRecord.XAndYFree;
                    if (direction == 3)
                        return VertexLinkRecord.XAndMFree;
                    break;
                case VertexLinkRecord.YFree:
                    if (direction == 1)
                        return VertexLinkRecord.XAndYFree;
                    if (direction == 3)
                        return VertexLinkRecord.YAndMFree;
                    break;
                case VertexLinkRecord.MFree:
                    if (direction == 1)
                        return VertexLinkRecord.XAndMFree;
                    if (direction == 2)
                        return VertexLinkRecord.YAndMFree;
                    break;
                case VertexLinkRecord.Rigid:
                    if (direction == 1)
                        return VertexLinkRecord.XFree;
                    if (direction == 2)
                        return VertexLinkRecord.YFree;
                    if (direction == 3)
                        return VertexLinkRecord.MFree;
                    break;
            }
            return VertexLinkRecord.Free;
        }

        // Degrade the member link
        public static MemberLinkRecord degradeMemberLink(int memberIndex, int direction,
                        MemberLinkRecord orgLink, List<MemberRecord> mRecords)
        {
            // The first matching record replaces orgLink. Rigid goes to NFree, VFree or MFree for
            // directions 1, 2 or 3, and further releases combine them until Free. Unlisted pairs,
            // such as NFree released again in direction 1, return MemberLinkRecord.Null rather
            // than Free.
            foreach (MemberRecord record in mRecords)
            {
                if (record.memberIndex == memberIndex)
                {
                    orgLink = record.mLink;
                    break;
                }
            }
            switch (orgLink)
            {
                case MemberLinkRecord.Rigid:
                    if (direction == 1)
                        return MemberLinkRecord.NFree;
                    if (direction == 2)
                        return MemberLinkRecord.VFree;
                    if (direction == 3)
                        return MemberLinkRecord.MFree;
                    break;
                case MemberLinkRecord.NFree:
                    if (direction == 2)
                        return MemberLinkRecord.NAndVFree;
                    if (direction == 3)
                        return MemberLinkRecord.NAndMFree;
                    break;
                case MemberLinkRecord.VFree:
                    if (direction == 3)
                        return MemberLinkRecord.VAndMFree;
                    if (direction == 1)
                        return MemberLinkRecord.NAndVFree;
                    break;
                case MemberLinkRecord.MFree:
                    if (direction == 2)
                        return MemberLinkRecord.VAndMFree;
                    if (direction == 1)
                        return MemberLinkRecord.NAndMFree;
                    break;
                case MemberLinkRecord.NAndVFree:
                    if (direction == 3)
                        return MemberLinkRecord.Free;
                    break;
                case MemberLinkRecord.NAndMFree:
                    if (direction == 2)
                        return MemberLinkRecord.Free;
                    break;
                case MemberLinkRecord.VAndMFree:
                    if (direction == 1)
                        return MemberLinkRecord.Free;
                    break;
            }
            return MemberLinkRecord.Null;
        }

        /// <summary>
        /// Builds and returns a new PostMethod for a structure changed as fmShow describes. Kinds
        /// 0, 4 and 1 of solveInfosHelper release directions at a vertex or split its joints;
        /// memberRecords either cut a member in two or drop it. solveInfos receives one translated
        /// entry per change with 1-based numbers. specialEles is index-aligned with solveInfos, and
        /// elemNoOFMember gives each member's element number. deltaCount keeps rising and vInfos
        /// may be changed, so repeated calls start from altered state.
        /// </summary>
        public PostMethod recompilePostMethod(FMContainerCtrl.FMShow fmShow,
                out List<int[]> solveInfos, out List<Element> specialEles, out int[] elemNoOFMember)
        {
            // elemNoOFMember starts as the identity mapping: three elements give {1,2,3}.
            solveInfos = new List<int[]>();
            specialEles = new List<Element>();
            elemNoOFMember = new int[postMethod.numElement];
            for (int i = 1; i <= postMethod.numElement; i++)
            {
                elemNoOFMember[i - 1] = i;
            }
            List<Joint> newJoList = new List<Joint>(postMethod.joints);
            List<Element> newElemList = new List<Element>(postMethod.elements);
            List<JointLoad> newJLoadList = new List<JointLoad>(postMethod.jointLoads);
            List<ElemLoad> newELoadList = new List<ElemLoad>(postMethod.eleLoads);
            // For kinds 0, 4 and 1, item[1] is a vertex index into vInfos. Kinds 2 and 3 name a
            // member in item[1] and are read later, while memberRecords are processed.
            foreach (int[] item in fmShow.solveInfosHelper)
            {
                int vertexNo = item[1];
                if (item[0] == 0)
                {
                    // Kind 0 keeps every entry of item and rewrites only newInfo[1]. item[2] is
                    // the 1-based direction slot being released.
                    int[] newInfo = (int[])item.Clone();
                    int newDof = 0;
                    for (int i = 0; i < vInfos[vertexNo].numMember; i++)
                    {
                        int currentJNo = vInfos[vertexNo].joIndexs[i];
                        // Only joints whose direction is still restrained (0) get the new DOF
                        // number, one shared by all joints of the vertex. newInfo[1] ends up
                        // holding the 1-based number of the last joint changed, or keeps item[1]
                        // for kind 0 if none was changed.
                        if (newJoList[currentJNo].GDOF[item[2] - 1] == 0)
                        {
                            // With deltaCount at 13, the first restrained joint takes 13, the
                            // counter moves to 14, and any further joints at the vertex reuse 13.
                            if (newDof == 0) newDof = MemberInfo.deltaCount++;
                            newJoList[currentJNo].GDOF[item[2] - 1] = newDof;
                            newInfo[1] = currentJNo + 1;
                        }
                    }
                    solveInfos.Add(newInfo);
                }
                else if (item[0] == 4)
                {
                    // Kind 4 does the same release but builds a fresh {4, joint, item[2],
                    // item[3]}. newInfo[1] stays 0 when no joint was restrained in that direction.
                    int[] newInfo = new int[4];
                    newInfo[0] = 4;
                    newInfo[2] = item[2];
                    newInfo[3] = item[3];
                    int newDof = 0;
                    for (int i = 0; i < vInfos[vertexNo].numMember; i++)
                    {
                        int currentJNo = vInfos[vertexNo].joIndexs[i];
                        if (newJoList[currentJNo].GDOF[item[2] - 1] == 0)
                        {
                            if (newDof == 0) newDof = MemberInfo.deltaCount++;
                            newJoList[currentJNo].GDOF[item[2] - 1] = newDof;
                            newInfo[1] = currentJNo + 1;
                        }
                    }
                    solveInfos.Add(newInfo);
                }
                else if (item[0] == 1)
                {
                    // Kind 1 releases direction item[4] between the vertex's first two joints and
                    // records {1, item[2]+1, start joint, item[3]+1, end joint, item[4]}, all
                    // 1-based. item[3] is an index into the element list.
                    int[] newInfo = new int[6];
                    newInfo[0] = 1;
                    newInfo[5] = item[4];
                    int startJNo = vInfos[vertexNo].joIndexs[0];
                    int endJNo = vInfos[vertexNo].joIndexs[1];
                    // When both joints are the same, a new joint is added at the same point with
                    // slot item[4] renumbered, and element item[3] is moved onto it. vInfos is
                    // updated so that later lookups, such as getAnotherJoNo, see the new joint.
                    if (startJNo == endJNo)
                    {
                        // The new joint's index is the list count before the Add.
                        endJNo = newJoList.Count;
                        vInfos[vertexNo].joIndexs[1] = newJoList.Count;
                        Joint joint = newJoList[startJNo];
                        Joint newJoint = new Joint(joint.x, joint.y, joint.GDOF);
                        int dof = item[4];
                        newJoint.GDOF[dof - 1] = MemberInfo.deltaCount++;
                        newJoList.Add(newJoint);
                        Element newElem = newElemList[item[3]];
                        if (newElem.i == startJNo)
                        {
                            newElem.i = endJNo;
                        }
                        else
                        {
                            newElem.j = endJNo;
                        }
                        newInfo[2] = startJNo + 1;
                        newInfo[4] = endJNo + 1;
                        newInfo[1] = item[2] + 1;
                        newInfo[3] = item[3] + 1;
                    }
                    else
                    {
                        // The joints already differ, so only the end joint gets a fresh number in
                        // that slot, which separates the two in that direction.
                        newJoList[endJNo].GDOF[item[4] - 1] = MemberInfo.deltaCount++;
                        newInfo[2] = startJNo + 1;
                        newInfo[4] = endJNo + 1;
                        newInfo[1] = item[2] + 1;
                        newInfo[3] = item[3] + 1;
                    }
                    solveInfos.Add(newInfo);
                }
            }
            // Members named in memberRecords are handled here. Those with a kind 3 entry are set
            // aside for removal; every other one is cut into two elements.
            List<int> added = new List<int>();
            foreach (MemberRecord record in fmShow.memberRecords)
            {
                int index = record.memberIndex;
                // -10 marks a member that no longer maps to a single element number.
                elemNoOFMember[index] = -10;
                bool specialType = false;
                foreach (int[] spType in fmShow.solveInfosHelper)
                {
                    if (spType[1] == index && spType[0] == 3)
                    {
                        specialType = true;
                        break;
                    }
                }
                if (specialType)
                {
                    int[] newInfo = new int[4];
                    newInfo[0] = 3;
                    // getAnotherJoNo treats memInfos' i and j as 1-based and returns the other
                    // joint at the same vertex, also 1-based.
                    newInfo[1] = getAnotherJoNo(memInfos[index].i);
                    newInfo[2] = getAnotherJoNo(memInfos[index].j);
                    newInfo[3] = index + 1;
                    solveInfos.Add(newInfo);
                    while (specialEles.Count < solveInfos.Count - 1) specialEles.Add(null);
                    // Padding with nulls keeps specialEles[k] paired with solveInfos[k]. With
                    // three entries in solveInfos and none in specialEles, two nulls are added and
                    // this element lands at index 2.
                    specialEles.Add(newElemList[index]);
                    // These members' elements are removed from newElemList after the loop.
                    added.Add(index);
                }
                else
                {
                    Element oldElem = newElemList[index];
                    Joint joinI = newJoList[oldElem.i];
                    Joint joinJ = newJoList[oldElem.j];
                    // The cut point lies at fraction scalePos from joint i: joints at (0,0) and
                    // (4,0) with scalePos 0.25 give (1,0).
                    double x = joinI.x + record.scalePos * (joinJ.x - joinI.x);
                    double y = joinI.y + record.scalePos * (joinJ.y - joinI.y);
                    int[] newDofI = new int[3];
                    int[] newDofJ = new int[3];
                    // Both new joints sit at the cut point. A shared number ties the two halves in
                    // that slot and separate numbers release it. Free uses six new numbers, single
                    // releases four and double releases five. Any other mLink leaves both arrays
                    // all 0, fully restrained.
                    switch (record.mLink)
                    {
                        case MemberLinkRecord.Free:
                            newDofI[0] = MemberInfo.deltaCount++;
                            newDofI[1] = MemberInfo.deltaCount++;
                            newDofI[2] = MemberInfo.deltaCount++;
                            newDofJ[0] = MemberInfo.deltaCount++;
                            newDofJ[1] = MemberInfo.deltaCount++;
                            newDofJ[2] = MemberInfo.deltaCount++;
                            break;
                        case MemberLinkRecord.MFree:
                            newDofI[0] = MemberInfo.deltaCount++;
                            newDofI[1] = MemberInfo.deltaCount++;
                            newDofI[2] = MemberInfo.deltaCount++;
                            newDofJ[0] = newDofI[0];
                            newDofJ[1] = newDofI[1];
                            newDofJ[2] = MemberInfo.deltaCount++;
                            break;
                        case MemberLinkRecord.VFree:
                            newDofI[0] = MemberInfo.deltaCount++;
                            newDofI[1] = MemberInfo.deltaCount++;
                            newDofI[2] = MemberInfo.deltaCount++;
                            newDofJ[0] = newDofI[0];
                            newDofJ[1] = MemberInfo.deltaCount++;
                            newDofJ[2] = newDofI[2];
                            break;
                        case MemberLinkRecord.NFree:
                            newDofI[0] = MemberInfo.deltaCount++;
                            newDofI[1] = MemberInfo.deltaCount++;
                            newDofI[2] = MemberInfo.deltaCount++;
                            newDofJ[0] = MemberInfo.deltaCount++;
                            newDofJ[1] = newDofI[1];
                            newDofJ[2] = newDofI[2];
                            break;
                        case MemberLinkRecord.NAndMFree:
                            newDofI[0] = MemberInfo.deltaCount++;
                            newDofI[1] = MemberInfo.deltaCount++;
                            newDofI[2] = MemberInfo.deltaCount++;
                            newDofJ[0] = MemberInfo.deltaCount++;
                            newDofJ[1] = newDofI[1];
                            newDofJ[2] = MemberInfo.deltaCount++;
                            break;
                        case MemberLinkRecord.NAndVFree:
                            newDofI[0] = MemberInfo.deltaCount++;
                            newDofI[1] = MemberInfo.deltaCount++;
                            newDofI[2] = MemberInfo.deltaCount++;
                            newDofJ[0] = MemberInfo.deltaCount++;
                            newDofJ[1] = MemberInfo.deltaCount++;
                            newDofJ[2] = newDofI[2];
                            break;
                        case MemberLinkRecord.VAndMFree:
                            newDofI[0] = MemberInfo.deltaCount++;
                            newDofI[1] = MemberInfo.deltaCount++;
                            newDofI[2] = MemberInfo.deltaCount++;
                            newDofJ[0] = newDofI[0];
                            newDofJ[1] = MemberInfo.deltaCount++;
                            newDofJ[2] = MemberInfo.deltaCount++;
                            break;
                    }
                    Joint startJo = new Joint(x, y, newDofI);
                    int startJoNo = newJoList.Count;
                    newJoList.Add(startJo);
                    Joint endJo = new Joint(x, y, newDofJ);
                    int endJoNo = newJoList.Count;
                    newJoList.Add(endJo);
                    // The original element is replaced by the half from joint i to the cut and
                    // keeps its index. The half from the cut to j is appended, so its 1-based
                    // number is newElemList.Count right after the Add.
                    Element startEle = new Element(oldElem.i, startJoNo, newJoList, oldElem);
                    Element endEle = new Element(endJoNo, oldElem.j, newJoList, oldElem);
                    newElemList[index] = startEle;
                    elemNoOFMember[index] = -10;
                    newElemList.Add(endEle);
                    foreach (int[] sp in fmShow.solveInfosHelper)
                    {
                        // Each kind 2 entry for this member becomes {2, member+1, start cut
                        // joint+1, end half's number, end cut joint+1, sp[2]}.
                        if (sp[0] == 2 && sp[1] == index)
                        {
                            int[] newSolveInfo = new int[6];
                            newSolveInfo[0] = 2;
                            newSolveInfo[1] = index + 1;
                            newSolveInfo[2] = startJoNo + 1;
                            newSolveInfo[3] = newElemList.Count;
                            newSolveInfo[4] = endJoNo + 1;
                            newSolveInfo[5] = sp[2];
                            solveInfos.Add(newSolveInfo);
                        }
                    }
                }
            }
            // Elements are removed from the highest index down so lower indices stay valid. Each
            // removal lowers the elemNoOFMember entries after it and the elemNo of any eleLoads
            // entry beyond it.
            added.Sort((x, y) => y - x);
            List<int> jos = new List<int>();
            foreach (int number in added)
            {
                // Both joints of the removed element are queued for removeHingeJoint below.
                jos.Add(newElemList[number].i);
                jos.Add(newElemList[number].j);
                newElemList.RemoveAt(number);
                for (int i = 0; i < elemNoOFMember.Length; i++)
                {
                    if (i > number)
                    {
                        elemNoOFMember[i]--;
                    }
                }
                foreach (ElemLoad load in eleLoads)
                {
                    if (load.elemNo - 1 > number)
                    {
                        load.elemNo--;
                    }
                }
            }
            // Joints are also removed from the highest index down. After each removal, kind 3
            // entries whose 1-based joint numbers lie above the removed joint are lowered by one.
            jos.Sort((x, y) => y - x);
            foreach (int number in jos)
            {
                removeHingeJoint(number, newJoList, newElemList, newJLoadList);
                foreach (int[] spType in solveInfos)
                {
                    if (spType[0] == 3)
                    {
                        if (spType[1] - 1 > number)
                            spType[1]--;
                        if (spType[2] - 1 > number)
                            spType[2]--;
                    }
                }
            }
            Joint[] newNewJos = newJoList.ToArray();
            Element[] newNewEles = newElemList.ToArray();
            // Elements recompute their global DOFs from the final joint array, because joints and
            // DOF numbers were renumbered above.
            resetElesgGlbDOF(newNewJos, newNewEles);
            // deltaCount - 1 is the highest DOF number after all the additions and removals above.
            PostMethod newPostMethod = new PostMethod(MemberInfo.deltaCount - 1,
                    newNewJos, newNewEles, newJLoadList.ToArray(), newELoadList.ToArray());
            return newPostMethod;
        }

        /// <summary>
        /// Calls setglbDOF on each element with the given joints. It belongs after all joint
        /// indices and GDOF numbers are final.
        /// </summary>
        public void resetElesgGlbDOF(Joint[] newJos, Element[] newEles)
        {
            foreach (Element eItem in newEles)
            {
                eItem.setglbDOF(newJos);
            }
        }

        // remove hinge joint from added hinge vertices joints
        public static void removeHingeJoint(int joIndex, List<Joint> joints, List<Element> elements, List<JointLoad> joLoads)
        {
            // Treats the removed joint's slot 2 number as the one freed: the counter drops by one,
            // and every GDOF number above it moves down. If the removed joint has GDOF {4,5,9},
            // numbers 10 and 11 become 9 and 10.
            MemberInfo.deltaCount--;
            Joint jo = joints[joIndex];
            int afterThoseDofMinus1 = jo.GDOF[2];
            joints.RemoveAt(joIndex);
            for (int i = 0; i < joints.Count; i++)
            {
                for (int dof = 0; dof < 3; dof++)
                {
                    if (joints[i].GDOF[dof] > afterThoseDofMinus1)
                        joints[i].GDOF[dof]--;
                }
            }
            // Element joint indices above the removed one move down by one; with joint 3 removed,
            // an element between joints 2 and 5 becomes 2 and 4.
            foreach (Element item in elements)
            {
                if (item.i > joIndex)
                    item.i--;
                if (item.j > joIndex)
                    item.j--;
            }
            int[] glbDOF = jo.GDOF;
            // Loads on the removed joint (1-based joIndex+1) are re-pointed. If the joint now at
            // joIndex - 1 (the one before it) shares its x and y numbers, jointNo drops by one;
            // otherwise jointNo rises by one. Such a load therefore needs joIndex > 0.
            foreach (JointLoad item in joLoads)
            {
                if (item.jointNo == joIndex + 1)
                {
                    if (glbDOF[0] == joints[joIndex - 1].GDOF[0]
                        && glbDOF[1] == joints[joIndex - 1].GDOF[1])
                    {
                        item.jointNo--;
                    }
                    else item.jointNo++;
                }
            }
        }

        /// <summary>
        /// Takes and returns 1-based numbers. It finds the first vertex whose joIndexs contain the
        /// joint and returns the first different joint there, or 0 if they are all the same. With
        /// joIndexs {4,4,7}, input 5 gives 8.
        /// </summary>
        public int getAnotherJoNo(int orgJoNo)
        {
            orgJoNo -= 1;
            VertexInfo vertInfo = null;
            foreach (VertexInfo vert in vInfos)
            {
                foreach (int jNo in vert.joIndexs)
                {
                    if (jNo == orgJoNo)
                    {
                        vertInfo = vert;
                        break;
                    }
                }
                if (vertInfo != null) break;
            }
            foreach (int jNo in vertInfo.joIndexs)
            {
                if (jNo != orgJoNo)
                    return jNo + 1;
            }
            return 0;
        }

        /// <summary>
        /// Describes one vertex for DM_Joint with 1-based numbers. Its joints are de-duplicated in
        /// first-seen order, so joIndexs {4,4,7} become {5,8}.
        /// </summary>
        public DM_Joint getDMJoint(int vertexIndex)
        {
            VertexInfo vertInfo = vInfos[vertexIndex];
            DrawVertex vertex = vertInfo.vertex;
            List<int> nonRepeatJoIndex = new List<int>();
            for (int i = 0; i < vertInfo.joIndexs.Length; i++)
            {
                int joNo = vertInfo.joIndexs[i] + 1;
                if (!nonRepeatJoIndex.Contains(joNo))
                    nonRepeatJoIndex.Add(joNo);
            }
            int[] joIndexs = nonRepeatJoIndex.ToArray();
            int numMem = vertex.numMember;
            int[] linkedVertexIndex = new int[numMem];
            int[] memberIndex = new int[numMem];
            // Each member gets a row: column 0 is the link at this vertex and column 1 the link at
            // the far vertex, with 0 for Rigid and 1 for anything else.
            int[,] linkTypes = new int[numMem, 2];
            for (int i = 0; i < numMem; i++)
            {
                DrawMember member = vertex.members[i];
                // Member and vertex numbers come from gameManager's drawn lists, not from memInfos
                // or vInfos.
                int memIndex = gameManager.drawMembers.getMemberIndex(member);
                memberIndex[i] = memIndex + 1;
                if (vertex.findCurrentLinkInMember(member) == MemberLink.Rigid)
                    linkTypes[i, 0] = 0;
                else linkTypes[i, 0] = 1;
                if (member.startVertex == vertex)
                {
                    linkedVertexIndex[i] = gameManager.drawVertices.getVertexIndex(member.endVertex) + 1;
                    if (member.endVertex.findCurrentLinkInMember(member) == MemberLink.Rigid)
                        linkTypes[i, 1] = 0;
                    else linkTypes[i, 1] = 1;
                }
                else
                {
                    linkedVertexIndex[i] = gameManager.drawVertices.getVertexIndex(member.startVertex) + 1;
                    if (member.startVertex.findCurrentLinkInMember(member) == MemberLink.Rigid)
                        linkTypes[i, 1] = 0;
                    else linkTypes[i, 1] = 1;
                }
            }
            // The support type is passed as its underlying int value.
            DM_Joint joint = new DM_Joint(vertexIndex + 1, joIndexs, linkedVertexIndex,
                    memberIndex, linkTypes, (int)vertex.supportType);
            return joint;
        }

        /// <summary>
        /// Returns the first vertex whose joIndexs contain the 0-based joIndex, or -1.
        /// </summary>
        public int getVertexIndex(int joIndex)
        {
            for (int i = 0; i < numVertex; i++)
            {
                if (MathTools.isContainsInArray(joIndex, vInfos[i].joIndexs))
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// Chooses an element type from 1 to 5 for the member; the start vertex's support type
        /// selects the branch. Type 4 is the default and is kept for any support type not listed.
        /// The result carries 1-based vertex indices from gameManager and the member's EI, length
        /// and angle.
        /// </summary>
        public MDM_Element getMDMElement(int memberIndex)
        {
            MemberInfo memInfo = memInfos[memberIndex];
            DrawMember member = memInfo.member;
            int elemType = 4;
            if (member.startVertex.supportType == SupportType.NoSupport)
            {
                // For an unsupported start, a start vertex with only this member, or an
                // unsupported end vertex with only this member, gives 4 before any link is
                // checked.
                if (member.startVertex.numMember == 1)
                    elemType = 4;
                else if (member.endVertex.numMember == 1
                    && member.endVertex.supportType == SupportType.NoSupport)
                    elemType = 4;
                else if (member.startLink == MemberLink.Rigid)
                    elemType = getIndxWhenStartLinkRigid(member);
                else if (member.startLink == MemberLink.Free)
                {
                    if (member.endLink == MemberLink.Rigid)
                        elemType = 3;
                    else elemType = 4;
                }
                else
                    elemType = 4;
            }
            else
            {
                switch (member.startVertex.supportType)
                {
                    case SupportType.HingedSupport:
                        if (member.startLink == MemberLink.Rigid)
                            elemType = getIndxWhenStartLinkRigid2(member);
                        else if (member.endLink == MemberLink.Rigid)
                            elemType = 3;
                        else elemType = 4;
                        break;
                    case SupportType.ClampedSupport:
                        // A clamped start with a non-vertical member gives 1. For a vertical
                        // member, a horizontally restrained end vertex gives 1, 3 or 4 by end
                        // link. Without that restraint, a rigid end gives 5 and anything else 4.
                        if (member.isMemberVertical())
                        {
                            if (isVerticalMemberHorizontalRestrict(member, member.endVertex))
                            {
                                if (member.endLink == MemberLink.Rigid)
                                    elemType = 1;
                                else if (member.endLink == MemberLink.Free)
                                    elemType = 3;
                                else elemType = 4;
                            }
                            else
                            {
                                if (member.endLink == MemberLink.Rigid)
                                    elemType = 5;
                                else elemType = 4;
                            }
                        }
                        else elemType = 1;
                        break;
                    case SupportType.SlidingXSupport:
                        // Sliding starts need a rigid end link, otherwise 4. A horizontal member
                        // under SlidingX, or a vertical one under SlidingY, gives 2; other
                        // orientations give 1.
                        if (member.endLink == MemberLink.Rigid)
                        {
                            if (member.isMemberHorziontal())
                                elemType = 2;
                            else elemType = 1;
                        }
                        else
                            elemType = 4;
                        break;
                    case SupportType.SlidingYSupport:
                        if (member.endLink == MemberLink.Rigid)
                        {
                            if (member.isMemberVertical())
                                elemType = 2;
                            else elemType = 1;
                        }
                        else
                            elemType = 4;
                        break;
                    case SupportType.MovableHingedXSupport:
                        // Movable hinged starts use getIndxWhenStartLinkRigid2 when the start link
                        // is rigid. With only the end rigid, a horizontal member under
                        // MovableHingedX (vertical under MovableHingedY) gives 4 and any other
                        // orientation gives 3.
                        if (member.startLink == MemberLink.Rigid)
                            elemType = getIndxWhenStartLinkRigid2(member);
                        else if (member.endLink == MemberLink.Rigid)
                        {
                            if (member.isMemberHorziontal())
                                elemType = 4;
                            else elemType = 3;
                        }
                        else
                            elemType = 4;
                        break;
                    case SupportType.MovableHingedYSupport:
                        if (member.startLink == MemberLink.Rigid)
                            elemType = getIndxWhenStartLinkRigid2(member);
                        else if (member.endLink == MemberLink.Rigid)
                        {
                            if (member.isMemberVertical())
                                elemType = 4;
                            else elemType = 3;
                        }
                        else
                            elemType = 4;
                        break;
                }
            }
            MDM_Element result = new MDM_Element(elemType, gameManager.drawVertices.getVertexIndex(member.startVertex) + 1,
                                        gameManager.drawVertices.getVertexIndex(member.endVertex) + 1, member.EI, member.length, member.angle);
            return result;
        }


        /// <summary>
        /// Type selection for an unsupported start with a rigid start link. Any end link other than
        /// Rigid or Hinged gives 4.
        /// </summary>
        private int getIndxWhenStartLinkRigid(DrawMember currentMember)
        {
            // Stays 4 for end support types not matched in the switches below.
            int elemType = 4;
            if (currentMember.endLink == MemberLink.Rigid)
            {
                // With a rigid end, the end vertex's support decides. Any hinged or clamped
                // support gives 1. Sliding gives 2 when the member lies horizontal (X) or vertical
                // (Y), else 1. An unsupported end uses the same vertical-member test as a clamped
                // start.
                switch (currentMember.endVertex.supportType)
                {
                    case SupportType.NoSupport:
                        if (currentMember.isMemberVertical())
                        {
                            if (isVerticalMemberHorizontalRestrict(currentMember, currentMember.endVertex))
                            {
                                if (currentMember.endLink == MemberLink.Rigid)
                                    elemType = 1;
                                else if (currentMember.endLink == MemberLink.Free)
                                    elemType = 3;
                                else elemType = 4;
                            }
                            else
                            {
                                if (currentMember.endLink == MemberLink.Rigid)
                                    elemType = 5;
                                else elemType = 4;
                            }
                        }
                        else elemType = 1;
                        break;
                    case SupportType.HingedSupport:
                    case SupportType.MovableHingedXSupport:
                    case SupportType.MovableHingedYSupport:
                    case SupportType.ClampedSupport:
                        elemType = 1;
                        break;
                    case SupportType.SlidingXSupport:
                        if (currentMember.isMemberHorziontal())
                            elemType = 2;
                        else elemType = 1;
                        break;
                    case SupportType.SlidingYSupport:
                        if (currentMember.isMemberVertical())
                            elemType = 2;
                        else elemType = 1;
                        break;
                }
            }
            else if (currentMember.endLink == MemberLink.Hinged)
            {
                // With a hinged end, the result is 3 except for a horizontal member on
                // MovableHingedX or a vertical one on MovableHingedY, which give 4. Sliding end
                // supports keep 4.
                switch (currentMember.endVertex.supportType)
                {
                    case SupportType.NoSupport:
                    case SupportType.HingedSupport:
                    case SupportType.ClampedSupport:
                        elemType = 3;
                        break;
                    case SupportType.MovableHingedXSupport:
                        if (currentMember.isMemberHorziontal())
                            elemType = 4;
                        else elemType = 3;
                        break;
                    case SupportType.MovableHingedYSupport:
                        if (currentMember.isMemberVertical())
                            elemType = 4;
                        else elemType = 3;
                        break;
                }
            }
            else
                elemType = 4;
            return elemType;
        }

        /// <summary>
        /// Uses the same table as getIndxWhenStartLinkRigid, plus one leading test: an unsupported
        /// end vertex with only this member gives 4. getMDMElement checks that case before calling
        /// the first helper, but not on the supported-start paths that call this one.
        /// </summary>
        private int getIndxWhenStartLinkRigid2(DrawMember currentMember)
        {
            int elemType = 4;
            if (currentMember.endVertex.numMember == 1
                && currentMember.endVertex.supportType == SupportType.NoSupport)
            {
                elemType = 4;
            }
            else if (currentMember.endLink == MemberLink.Rigid)
            {
                switch (currentMember.endVertex.supportType)
                {
                    case SupportType.NoSupport:
                        if (currentMember.isMemberVertical())
                        {
                            if (isVerticalMemberHorizontalRestrict(currentMember, currentMember.endVertex))
                            {
                                if (currentMember.endLink == MemberLink.Rigid)
                                    elemType = 1;
                                else if (currentMember.endLink == MemberLink.Free)
                                    elemType = 3;
                                else elemType = 4;
                            }
                            else
                            {
                                if (currentMember.endLink == MemberLink.Rigid)
                                    elemType = 5;
                                else elemType = 4;
                            }
                        }
                        else elemType = 1;
                        break;
                    case SupportType.HingedSupport:
                    case SupportType.MovableHingedXSupport:
                    case SupportType.MovableHingedYSupport:
                    case SupportType.ClampedSupport:
                        elemType = 1;
                        break;
                    case SupportType.SlidingXSupport:
                        if (currentMember.isMemberHorziontal())
                            elemType = 2;
                        else elemType = 1;
                        break;
                    case SupportType.SlidingYSupport:
                        if (currentMember.isMemberVertical())
                            elemType = 2;
                        else elemType = 1;
                        break;
                }
            }
            else if (currentMember.endLink == MemberLink.Hinged)
            {
                switch (currentMember.endVertex.supportType)
                {
                    case SupportType.NoSupport:
                    case SupportType.HingedSupport:
                    case SupportType.ClampedSupport:
                        elemType = 3;
                        break;
                    case SupportType.MovableHingedXSupport:
                        if (currentMember.isMemberHorziontal())
                            elemType = 4;
                        else elemType = 3;
                        break;
                    case SupportType.MovableHingedYSupport:
                        if (currentMember.isMemberVertical())
                            elemType = 4;
                        else elemType = 3;
                        break;
                }
            }
            else
                elemType = 4;
            return elemType;
        }

        /// <summary>
        /// Depth-first search from vertex that never goes back along member and follows only
        /// members whose link at the current vertex is not Free. It returns true as soon as a
        /// followed member reaches a Hinged, Clamped, SlidingX or MovableHingedX support, and false
        /// when none is reached.
        /// </summary>
        public static bool isVerticalMemberHorizontalRestrict(DrawMember member, DrawVertex vertex)
        {
            List<DrawMember> searchedMems = new List<DrawMember>();
            searchedMems.Add(member);
            foreach (DrawMember item in vertex.members)
            {
                if (!searchedMems.Contains(item))
                {
                    if (vertex.findCurrentLinkInMember(item) == MemberLink.Free) continue;
                    DrawVertex anotherVert = item.getAnotherVertex(vertex);
                    // Unsupported neighbours are searched further with the shared searchedMems.
                    // Other supported ends, such as SlidingY, close that branch without a result.
                    if (anotherVert.supportType == SupportType.NoSupport)
                    {
                        searchedMems.Add(item);
                        bool reuslt = isVerticalMemberHorizontalRestrict(item, anotherVert, ref searchedMems);
                        if (reuslt) return reuslt;
                    }
                    else
                    {
                        switch (anotherVert.supportType)
                        {
                            case SupportType.HingedSupport:
                            case SupportType.ClampedSupport:
                            case SupportType.SlidingXSupport:
                            case SupportType.MovableHingedXSupport:
                                return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Continues the search but, unlike the first overload, passes on only through horizontal
        /// members. A non-horizontal member to an unsupported vertex is marked searched but not
        /// followed. Supported far ends are still tested whatever the member's orientation. The
        /// shared searchedMems lets each member be visited once.
        /// </summary>
        public static bool isVerticalMemberHorizontalRestrict(DrawMember member, DrawVertex vertex, ref List<DrawMember> searchedMems)
        {
            foreach (DrawMember item in vertex.members)
            {
                if (!searchedMems.Contains(item))
                {
                    if (vertex.findCurrentLinkInMember(item) == MemberLink.Free) continue;
                    DrawVertex anotherVert = item.getAnotherVertex(vertex);
                    if (anotherVert.supportType == SupportType.NoSupport)
                    {
                        searchedMems.Add(item);
                        if (item.isMemberHorziontal())
                        {
                            bool reuslt = isVerticalMemberHorizontalRestrict(item, anotherVert, ref searchedMems);
                            if (reuslt) return true;
                        }
                    }
                    else
                    {
                        switch (anotherVert.supportType)
                        {
                            case SupportType.HingedSupport:
                            case SupportType.ClampedSupport:
                            case SupportType.SlidingXSupport:
                            case SupportType.MovableHingedXSupport:
                                return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Collects a 1-based vertex number plus, for each member, the 1-based far vertex and
        /// member numbers from gameManager's lists, and passes all the given elements along.
        /// </summary>
        public MDM_Joint getMDMJoint(int vertexIndex, MDM_Element[] eles)
        {
            DrawVertex vertex = gameManager.drawVertices.vertices[vertexIndex];
            int numMem = vertex.numMember;
            int[] linkedJoNo = new int[numMem];
            int[] linkedMemNo = new int[numMem];
            for (int i = 0; i < numMem; i++)
            {
                DrawVertex otherVert = vertex.members[i].getAnotherVertex(vertex);
                linkedJoNo[i] = gameManager.drawVertices.getVertexIndex(otherVert) + 1;
                linkedMemNo[i] = gameManager.drawMembers.getMemberIndex(vertex.members[i]) + 1;
            }
            MDM_Joint result = new MDM_Joint(vertexIndex + 1, linkedJoNo, linkedMemNo, eles);
            return result;
        }

        /// <summary>
        /// Returns 1-based numbers of vertices that do not have exactly one member, are not Hinge,
        /// HingeFreeEnd or FreeEnd, and have no Clamped or Sliding support. samNo follows each
        /// vertex's position. For vertices A (one member), B (rigid, three members) and C (Hinge),
        /// the result is {2}.
        /// </summary>
        public int[] getSeqJos()
        {
            List<int> result = new List<int>();
            int samNo = 1;
            foreach (DrawVertex tempVert in gameManager.drawVertices.vertices)
            {
                if (tempVert.numMember == 1)
                {
                    samNo++;
                    continue;
                }
                if (tempVert.vertexType != VertexType.Hinge
                    && tempVert.vertexType != VertexType.HingeFreeEnd
                    && tempVert.vertexType != VertexType.FreeEnd
                    && tempVert.supportType != SupportType.ClampedSupport
                    && tempVert.supportType != SupportType.SlidingXSupport
                    && tempVert.supportType != SupportType.SlidingYSupport)
                {
                    result.Add(samNo);
                }
                samNo++;
            }
            return result.ToArray();
        }

        /// <summary>
        /// Puts the entries of tempList that occur in orgSeqJos first, in tempList's order, then
        /// the rest of orgSeqJos. org {2,5,7} with tempList {7,9,2} gives {7,2,5}.
        /// </summary>
        public int[] getSeqJos(int[] orgSeqJos, List<int> tempList)
        {
            List<int> result = new List<int>();
            foreach (int temp in tempList)
            {
                if (MathTools.isContainsInArray(temp, orgSeqJos))
                    result.Add(temp);
            }
            foreach (int org in orgSeqJos)
            {
                if (!result.Contains(org))
                    result.Add(org);
            }

            return result.ToArray();
        }

        /// <summary>
        /// Groups connected non-vertical members into chains, using vertical members as links to
        /// further groups reached through a queue. Each non-empty group becomes a MemberPotential
        /// with its smallest member no and a potential counting down from 100, so the first group
        /// gets 100 and the next 99.
        /// </summary>
        public static List<MemberPotential> getMemPotentials(DrawVertex startV)
        {
            List<MemberPotential> result = new List<MemberPotential>();
            List<DrawMember> searchedMems = new List<DrawMember>();
            int basePoten = 100;
            Queue<DrawVertex> unsearchedJos = new Queue<DrawVertex>();
            DrawVertex currentStartV = startV;
            while (true)
            {
                List<DrawMember> rigidMems = new List<DrawMember>();
                // searchedMems is shared, so each member joins at most one group. A queued vertex
                // whose members are all searched already yields an empty group, which is skipped.
                findTransverseRigidMems(currentStartV, ref rigidMems, ref searchedMems, ref unsearchedJos);
                if (rigidMems.Count > 0)
                {
                    int minMemNo = getMinMemberNo(rigidMems);
                    MemberPotential potential = new MemberPotential(minMemNo, basePoten--, rigidMems);
                    result.Add(potential);
                }
                // The walk ends once no queued vertex remains.
                if (unsearchedJos.Count == 0) break;
                currentStartV = unsearchedJos.Dequeue();
            }
            return result;
        }

        /// <summary>
        /// Marks each unsearched member at startV. A vertical member queues its far vertex when
        /// that vertex's link to it is not Free and the vertex has no support. A non-vertical
        /// member joins rigidMems, and the walk continues from its far end whatever its link or
        /// support.
        /// </summary>
        public static void findTransverseRigidMems(DrawVertex startV,
                        ref List<DrawMember> rigidMems, ref List<DrawMember> searchedMs, ref Queue<DrawVertex> vs)
        {
            foreach (DrawMember currentMem in startV.members)
            {
                if (searchedMs.Contains(currentMem)) continue;
                searchedMs.Add(currentMem);
                if (currentMem.isMemberVertical())
                {
                    DrawVertex nextVertex = currentMem.getAnotherVertex(startV);
                    if (nextVertex.findCurrentLinkInMember(currentMem) != MemberLink.Free
                        && nextVertex.supportType == SupportType.NoSupport)
                    {
                        vs.Enqueue(nextVertex);
                    }
                }
                else
                {
                    rigidMems.Add(currentMem);
                    DrawVertex nextVertex = currentMem.getAnotherVertex(startV);
                    findTransverseRigidMems(nextVertex, ref rigidMems, ref searchedMs, ref vs);
                }
            }
        }

        /// <summary>
        /// Needs at least one member, since mems[0] throws on an empty list; getMemPotentials calls
        /// it only when Count &gt; 0.
        /// </summary>
        public static int getMinMemberNo(List<DrawMember> mems)
        {
            int result = mems[0].no;
            foreach (DrawMember item in mems)
            {
                if (item.no < result) result = item.no;
            }
            return result;
        }

        /// <summary>
        /// Returns the first group whose members contain this member, or null.
        /// </summary>
        public MemberPotential findCurrentMemPot(DrawMember currentMember, List<MemberPotential> memPots)
        {
            foreach (MemberPotential item in memPots)
            {
                if (item.members.Contains(currentMember))
                    return item;
            }
            return null;
        }

        /// <summary>
        /// Returns the first non-vertical member in vertex.members order, or null when every member
        /// is vertical or there are none.
        /// </summary>
        public DrawMember getRigidMemberOfVertex(DrawVertex vertex)
        {
            foreach (DrawMember item in vertex.members)
            {
                if (!item.isMemberVertical()) return item;
            }
            return null;
        }
    }
}
