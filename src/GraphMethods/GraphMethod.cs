/*
 * Decides whether a planar bar structure is geometrically stable by reducing it step by step with
 * the construction rules of structural mechanics. The constructors copy joints, bars and supports
 * and build each joint's adjacency list. solveGeometricComposition then treats the supports in
 * pretreatSupport, strips binary pairs, groups bars into rigid, ground and hinge bodies, and turns
 * what is left into operationObjs and operationEles. It applies the two-body and three-body rules
 * to those lists, trying leftover bars singly, in pairs and in triples as extra bodies. Every
 * stage mutates the same lists and the tag flags on bars, so once analysis starts the lists no
 * longer describe the input.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
namespace GraphMethods
{
    /// <summary>
    /// Serializable so Clone can deep copy the whole instance; every type reachable from its fields
    /// must be serializable as well.
    /// </summary>
    [System.Serializable]
    public class GraphMethod
    {
       
        /// <summary>
        /// Tolerance for every slope, intercept and coordinate comparison made through isEqual; it
        /// is static and shared by all instances, so changing it changes every analysis at once.
        /// </summary>
        public static double Eps = 1E-10;
       
        /// <summary>
        /// Working joint list: binary pair removal deletes joints from it and pretreatSupport
        /// appends virtual joints, so after solving it no longer matches the input array.
        /// </summary>
        public List<Geo_Joint> vertices;
        /// <summary>
        /// Working bar list, shrunk by deleteElement and grown by the virtual bars of
        /// pretreatSupport; the tag flag on each bar marks it as already taken by some body.
        /// </summary>
        public List<Geo_Element> elements;
        /// <summary>
        /// setVertexSupport flags each support's joint, and each support's freeD code drives both
        /// the freedom count and pretreatSupport.
        /// </summary>
        public List<Geo_Support> supports;
        /// <summary>
        /// Ground body, null until pretreatSupport runs with at least one support. Number 0 means
        /// the supports matched one of the listed patterns and ground takes no part in the rules;
        /// -1 marks the general case, raised to 1999 once a binary pair is absorbed into it.
        /// </summary>
        public Geo_RigidObject earthObject;
        /// <summary>
        /// Triangle-based bodies from findHingeObjects, numbered from 1001 and shifted by 3000 once
        /// they absorb a binary pair.
        /// </summary>
        public List<Geo_RigidObject> hingeObjects;
        /// <summary>
        /// Bodies of rigidly joined bars found by findRigidObjects and shrunk by
        /// mergeRigidObjAndEatrh.
        /// </summary>
        public List<Geo_RigidObject> rigidObjects;
        /// <summary>
        /// Each binary pair removed by deleteBinaryElement is kept here as a body made of its two
        /// bars; created on first use by addBinaryElement.
        /// </summary>
        public List<Geo_RigidObject> binaryElements;
        /// <summary>
        /// Joints already visited by the breadth-first walk of findRigidObject; findRigidObjects
        /// replaces it for each start joint.
        /// </summary>
        private Queue<Geo_Joint> oldQueue;

        //辅助拆解
        public List<OperationElement> operationEles;
        /// <summary>
        /// Bodies the rules still work on, alongside operationEles, the bars still linking them.
        /// findObjectsFor2Principle and findObjectsFor3Principle replace members with merged bodies
        /// and drop them on a transient result, and isSolve judges the outcome from the two lists
        /// alone.
        /// </summary>
        public List<OperationObject> operationObjs;
        /// <summary>
        /// Filled by pretreatSupport and searched by findAddElementInfo; solveGeometricComposition
        /// creates a fresh list before each run.
        /// </summary>
        public List<AddElementInfo> addEleInfos; //记录为解决大地刚片连接方式而添加的虚拟杆和点

        /// <summary>
        /// A bar as the rules see it: either one input bar (mode 1), built through the Geo_Element
        /// base constructor, or a rigid body with exactly two interface joints, which links two
        /// bodies just like a single bar (mode 2).
        /// </summary>
        [System.Serializable]
        public class OperationElement : Geo_Element
        {
            //type值
            // 1：杆件
            // 2：刚片形成的杆件
            public int mode;
            /// <summary>
            /// Filled only for mode 2, with the numbers of the bars inside the body; stays null for
            /// mode 1.
            /// </summary>
            public int[] eles; //刚片型操作元素是有多个杆组成，存储其杆件编号
            /// <summary>
            /// Wraps one input bar with mode 1.
            /// </summary>
            public OperationElement(Geo_Element ele)
                : base(ele)
            {
                mode = 1;
            }
            /// <summary>
            /// Same as above with a caller-chosen mode; the value is stored unchecked.
            /// </summary>
            public OperationElement(Geo_Element ele,int n) :base(ele)
            {
                mode = n;
            }
            /// <summary>
            /// Turns a rigid body into a bar between its first two interface joints;
            /// setOperationInfo calls it only for bodies with exactly two, so indexes 0 and 1
            /// exist.
            /// </summary>
            public OperationElement(Geo_RigidObject rgo)
            {
                eles = new int[rgo.containedEles.Count()];
                mode = 2;
                int i = 0;
                foreach (var ele in rgo.containedEles)
                {
                    eles[i++] = ele.no;
                }
                // Starts tagged; the rule searches clear the tags of all operationEles before they
                // look for linking bars.
                tag = true;
                //这个简单的操作元素有两个关节
                startJ = rgo.interfaceVes[0];
                endJ = rgo.interfaceVes[1];
                // Slope from start minus end, the same convention virtualHinge uses, so this
                // element compares with other bars; joints (0,0) and (2,4) give -4 / -2 = 2.
                direction = tanofAngle(startJ.x - endJ.x, startJ.y - endJ.y);
                // Link code 1001 splits into 1 and 1 under cutOutForward and cutOutBackward, the
                // code isBinaryElementHelper and findHingeObjects look for.
                modofLink = 1001;
            }
        }
        /// <summary>
        /// A body as the rules see it; besides the Geo_RigidObject data it keeps a mode and, for
        /// merged bodies, the bodies it was built from.
        /// </summary>
        [System.Serializable]
        public class OperationObject : Geo_RigidObject
        {
            // 1：大地刚片
            // 2：虚拟刚片（铰）
            // 3：描述刚片
            // 4：简单刚片构成的复杂刚片（两刚片构成）
            // 5：简单刚片构成的复杂刚片(三刚片构成)
            // 6：单个杆件的操作元素
            public int mode;
            /// <summary>
            /// Source bodies of a merge, or the single hinge or rigid body added by
            /// setOperationInfo; ground and single-bar objects leave it empty.
            /// </summary>
            public List<Geo_RigidObject> containedRgos;

            /// <summary>
            /// Wraps an existing body with the given mode and no source bodies yet.
            /// </summary>
            public OperationObject(Geo_RigidObject rgo, int n) : base(rgo)
            {
                mode = n;
                containedRgos =  new List<Geo_RigidObject>();

            }
            //构造
            public OperationObject(Geo_RigidObject rgo1,Geo_RigidObject rgo2)
            {
                // Merge of two bodies: bars of both are gathered here, while merge2Objects adds
                // the joints and the linking bars afterwards.
                mode = 4;
                containedRgos = new List<Geo_RigidObject>();
                containedRgos.Add(rgo1);
                containedRgos.Add(rgo2);
                containedEles.AddRange(rgo1.containedEles);
                containedEles.AddRange(rgo2.containedEles);
            }
            public OperationObject(Geo_RigidObject rgo1, Geo_RigidObject rgo2,Geo_RigidObject rgo3)
            {
                // Merge of three bodies; merge3Objects adds the interface joints once each, and
                // findObjectsFor3Principle adds the linking bars.
                mode = 5;
                containedRgos = new List<Geo_RigidObject>();
                containedRgos.Add(rgo1);
                containedRgos.Add(rgo2);
                containedRgos.Add(rgo3);
                containedEles.AddRange(rgo1.containedEles);
                containedEles.AddRange(rgo2.containedEles);
                containedEles.AddRange(rgo3.containedEles);
            }
            public OperationObject(OperationElement ele)
            {
                // Promotes one operation element to a body so it can enter the two-body and
                // three-body rules.
                mode = 6;
                containedRgos = new List<Geo_RigidObject>();
                // For a mode 2 element each inner bar is recreated from its number alone, and both
                // end joints are appended once per inner bar, so interfaceVes repeats them when
                // the body holds several bars.
                if (ele.mode == 2)
                {
                    foreach (var no in ele.eles)
                    {
                        containedEles.Add(new Geo_Element(no));
                        interfaceVes.Add(ele.startJ);
                        interfaceVes.Add(ele.endJ);
                    }
                }
                else
                {
                    containedEles.Add(ele);
                    interfaceVes.Add(ele.startJ);
                    interfaceVes.Add(ele.endJ);
                }
            }

            public OperationObject(List<OperationObject> objs)
            {
                // Groups existing objects under mode 0 without gathering their bars or joints;
                // solveGeometricComposition keeps such a snapshot and puts it back into
                // operationObjs on some transient returns.
                mode = 0;
                containedRgos = new List<Geo_RigidObject>();
                foreach (var obj in objs)
                {
                    containedRgos.Add(obj);
                }
            }
            /// <summary>
            /// Lists the numbers of the contained bars, each in parentheses; modes 1 and 6 get a
            /// leading label, other modes add a space after each number, so bars 3 and 5 in mode 6
            /// read as the label then (3)(5).
            /// </summary>
            public override string ToString()
            {
                string returnValue = string.Empty;
                switch (mode)
                {
                    case 1:
                        returnValue += "大地刚片";
                        if (containedEles.Count() != 0)
                        {
                            foreach (var ele in containedEles)
                            {
                                returnValue += "(" + ele.no + ")";
                            }
                        }
                        break;
                    case 6:
                        returnValue += "杆件单元看做刚片:";
                        if (containedEles.Count() != 0)
                        {
                            foreach (var ele in containedEles)
                            {
                                returnValue += "(" + ele.no + ")";
                            }
                        }
                        break;
                    default:
                        if (containedEles.Count() != 0)
                        {
                            foreach (var ele in containedEles)
                            {
                                returnValue += "(" + ele.no + ") ";
                            }
                        }
                        break;
                }

                return returnValue;
            }
         }
        /// <summary>
        /// Record of one virtual bar added by pretreatSupport: the support joint number, the new
        /// bar number and the kind code listed below.
        /// </summary>
        [System.Serializable]
        public class AddElementInfo
        {
            //添加虚拟杆件 <indx,vertexNo,elemNo>
            /// <summary>
            /// 描述生成虚拟杆件种类的变量
            ///indx = 1 -------------- 水平辅助杆
            ///indx = 2 -------------- 竖直辅助杆
            ///indx = 100 ------------ 横向不能移动则纵向放虚拟单链杆
            ///indx = 101 ------------纵向不能移动则横向放虚拟单链杆
            ///indx = 10 ------------- 横向不能移动，纵向能移动，放两根平行的虚拟链杆
            ///indx = 11 ------------- 纵向不能移动，横向能移动，放两根平行的虚拟链杆  
            /// </summary>
            public int vertexNo;
            public int elemNo;
            public int indx;

            public AddElementInfo(int indx, int vertexNo, int elemNo)
            {
                this.indx = indx;
                this.elemNo = elemNo;
                this.vertexNo = vertexNo;

            }
        }

        //(拓)几何构成分析后得到的各构造分析结果
        public enum JudgeOfSolution {NoResult,BinaryWay,BasicObject,TwoPrinciple,ThreePrinciple};
        //判断杆件类别
        public enum JudgeOfElements { FalseElement, TrueElement, TransientElement };
        /// <summary>
        /// Builds adjacency lists without supports: isSupport is left as given and the support list
        /// starts empty, so pretreatSupport returns at once and no ground body is formed.
        /// </summary>
        public GraphMethod(Geo_Joint[] vertices, Geo_Element[] elements)
        {
            this.vertices = vertices.ToList<Geo_Joint>();
            this.elements = elements.ToList<Geo_Element>();
            // setGeoList walks both vertices and elements, so it must run after they are set.
            setGeoList();
            oldQueue = new Queue<Geo_Joint>();
            rigidObjects = new List<Geo_RigidObject>();
            hingeObjects = new List<Geo_RigidObject>();
            operationEles = new List<OperationElement>();
            operationObjs = new List<OperationObject>();
            supports = new List<Geo_Support>();
        }
        /// <summary>
        /// Same as above plus supports; a null array gives an empty list, and setVertexSupport
        /// marks each support joint so isBinaryElement never removes it.
        /// </summary>
        public GraphMethod(Geo_Joint[] vertices, Geo_Element[] elements,Geo_Support[] supports)
        {
            this.vertices = vertices.ToList<Geo_Joint>();
            this.elements = elements.ToList<Geo_Element>();
            if (supports != null)
            {
                this.supports = supports.ToList<Geo_Support>();
            }
            else
            {
                this.supports = new List<Geo_Support>();
            }
            setGeoList();
            setVertexSupport();
            oldQueue = new Queue<Geo_Joint>();
            rigidObjects = new List<Geo_RigidObject>();
            hingeObjects = new List<Geo_RigidObject>();
            operationEles = new List<OperationElement>();
            operationObjs = new List<OperationObject>();
        }

        //输入杆件，顶点，支座得到内部分析结果
        public GraphMethod(Geo_Joint[] vertices, Geo_Element[] elements,Geo_Support[] supports,bool isSection)
        {
            // Copies the inputs, builds adjacency and marks supports only; isSection is not read,
            // and the rule lists such as rigidObjects and operationObjs stay unset, so they must
            // be created before solveGeometricComposition is used on this instance.
            this.vertices = vertices.ToList<Geo_Joint>();
            this.elements = elements.ToList<Geo_Element>();
            if (supports != null)
            {
                this.supports = supports.ToList<Geo_Support>();
            }
            else
            {
                this.supports = new List<Geo_Support>();
            }
            setGeoList();
            setVertexSupport();
        }
        /// <summary>
        /// Builds for each joint a singly linked list of GNode entries, one per bar touching it,
        /// holding the far joint number, the bar number, the link code at this joint and the link
        /// code at the far joint. A bar with modofLink 1000 from joint 1 to joint 2 gives joint 1
        /// the node (2, bar, 1, 0) and joint 2 the node (1, bar, 0, 1). Nodes follow the order of
        /// the elements list.
        /// </summary>
        public void setGeoList()
        {
            foreach (var vertex in vertices)
            {
                GNode last = null;//遍历的几何组合构造列表的最后一个点
                foreach (var ele in elements)
                {
                    if (ele.startJ == vertex)
                    {
                        // Start joint: the thousands part of modofLink is the code at the start
                        // end, the last three digits the code at the far end.
                        GNode node = new GNode(ele.endJ.no,ele.no,
                            cutOutForward(ele.modofLink, 3), cutOutBackward(ele.modofLink, 3));
                        if (last == null)
                        {
                            // The first bar found replaces any earlier list, so calling setGeoList
                            // again rebuilds rather than appends; a joint with no bars keeps
                            // whatever list it had.
                            vertex.gRelativeJs = new Geo_List(node);
                            last = node;
                        }
                        else
                        {
                            last.next = node;
                            last = node;
                        }
                    }
                    else if (ele.endJ == vertex)
                    {
                        // End joint: the two codes swap so that link1 always describes this
                        // joint's own end of the bar.
                        GNode node = new GNode(ele.startJ.no, ele.no,
                            cutOutBackward(ele.modofLink, 3), cutOutForward(ele.modofLink, 3));
                        if (last == null)
                        {
                            vertex.gRelativeJs =new Geo_List(node);
                            last = node;
                        }
                        else
                        {
                            last.next = node;
                            last = node;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Flags every support joint; binary pair removal skips flagged joints.
        /// </summary>
        public void setVertexSupport()
        {
            foreach (var support in supports)
            {
                support.vertex.isSupport = true;
            }
        }
        //自由度计算
        public string calculateDegreeOfFreedom()
        {
            
            // Counts W = 3m - (3g + 2h) - s with m bars, g rigid joints, h single hinges and s
            // support links, and returns the formula, the substituted numbers and W as three lines
            // of text. For 3 bars, 2 hinges and 3 support links it returns W=3m-(3g+2h)-s, then
            // =3*3-(3*0+2*2)-3, then =2. It reads the current adjacency lists, so it reflects the
            // input only when called before solving.
            string graph = "W=3m-(3g+2h)-s\n =";
            int W = 0;//体系运动自由度
            int g = 0;//刚结节点数
            int h = 0;//单铰数
            int s = 0;//支座链杆数
            int m = elements.Count();
            W = 3 * m;
            // freeD 1 costs 2 links, 0 costs 3, 101 and 11 cost 1, and every other code costs 2.
            foreach (var support in supports)
            {
                if (support.freeD == 1)
                {
                    W -= 2;
                    s += 2;
                }
                else if (support.freeD == 0)
                {
                    W -= 3;
                    s += 3;
                }
                else if (support.freeD == 101 || support.freeD == 11)
                {
                    W -= 1;
                    s += 1;
                }
                else
                {
                    W -= 2;
                    s += 2;
                }
            }
            foreach (var vertex in vertices)
            {
                // A joint counts as all hinged unless some bar meets it with link code 0; the
                // first such bar is remembered as the base the others are fixed to.
                bool hasOtherLink = true;
                int eleNoTemp = 0;
                var node = vertex.gRelativeJs.first;
                for (var tempNode = node; tempNode != null; tempNode = tempNode.next)
                {
                    if (tempNode.link1 == 0)
                    {
                        hasOtherLink = false;
                        eleNoTemp = tempNode.eleNo;
                        break;
                    }
                }
                if (hasOtherLink)
                {
                    // n bars hinged at one joint make n - 1 single hinges: the loop charges one
                    // per bar and the two lines after refund one, so three hinged bars give h += 2
                    // and W -= 4.
                    for (var tempNode = node; tempNode != null; tempNode = tempNode.next)
                    {
                        W -= 2;
                        h += 1;
                    }
                    W += 2;
                    h -= 1;
                }
                else
                {
                    // The base bar costs nothing; each other bar with code 0 is a rigid connection
                    // costing 3, each with code 1 a hinge costing 2, and other codes cost nothing.
                    for (var tempNode = node; tempNode != null; tempNode = tempNode.next)
                    {
                        if (tempNode.eleNo == eleNoTemp)
                        {
                            continue;
                        }
                        if (tempNode.link1 == 0)
                        {
                            W -= 3;
                            g++;
                        }
                        else if (tempNode.link1 == 1)
                        {
                            W -= 2;
                            h++;
                        }
                    }
                }
            }
            graph = graph + "3*" + m + "-" + "(3*" + g + "+2*" + h + ")-" + s + "\n =" + W;
            return graph;
        }

        /// <summary>
        /// Prepares the ground before reduction. When two or three supports match one of the listed
        /// freeD patterns, earthObject gets number 0 and the support flags are cleared, so those
        /// joints may later be removed as binary pairs and ground takes no part in the rules.
        /// Otherwise earthObject gets number -1 and collects the ground connections: bars rigidly
        /// fixed at a freeD 0 support, the joint of a freeD 1 support, and for other codes new
        /// virtual joints and bars modelling the support links.
        /// </summary>
        public void pretreatSupport()
        {
            // No supports: earthObject stays null and every later ground step is skipped.
            if (supports.Count==0)
            {
                return;
            }
            // The pattern checks form one else-if chain, so the tests keyed on supports[1] run
            // only when supports[0].freeD is none of 1, 10 and 100; a freeD 1 first support with
            // an unmatched second falls through to the general case.
            if (supports.Count() == 2)
            {
                if (supports[0].freeD == 1)
                {
                    if (supports[1].freeD == 11 || supports[1].freeD == 101)
                    {
                        earthObject = new Geo_RigidObject(0);
                        supports[0].vertex.isSupport = false;
                        supports[1].vertex.isSupport = false;
                        return;
                    }
                }
                else if (supports[0].freeD == 10)
                {
                    if ( supports[1].freeD == 101)
                    {
                        earthObject = new Geo_RigidObject(0);
                        supports[0].vertex.isSupport = false;
                        supports[1].vertex.isSupport = false;
                        return;
                    }
                }
                else if (supports[0].freeD == 100)
                {
                    if (supports[1].freeD == 11)
                    {
                        earthObject = new Geo_RigidObject(0);
                        supports[0].vertex.isSupport = false;
                        supports[1].vertex.isSupport = false;
                        return;
                    }
                }
                else if (supports[1].freeD == 1)
                {
                    if (supports[0].freeD == 11 || supports[0].freeD == 101)
                    {
                        earthObject = new Geo_RigidObject(0);
                        supports[0].vertex.isSupport = false;
                        supports[1].vertex.isSupport = false;
                        return;
                    }
                }
                else if (supports[1].freeD == 10)
                {
                    if (supports[0].freeD == 101)
                    {
                        earthObject = new Geo_RigidObject(0);
                        supports[0].vertex.isSupport = false;
                        supports[1].vertex.isSupport = false;
                        return;
                    }
                }
                else if (supports[1].freeD == 100)
                {
                    if ( supports[0].freeD == 11)
                    {
                        earthObject = new Geo_RigidObject(0);
                        supports[0].vertex.isSupport = false;
                        supports[1].vertex.isSupport = false;
                        return;
                    }
                }
            }
            else if (supports.Count() == 3)
            {
                if (supports[0].freeD == 101)
                {
                    if (supports[1].freeD == 101)
                    {
                        if (supports[2].freeD == 11)
                        {
                            earthObject = new Geo_RigidObject(0);
                            supports[0].vertex.isSupport = false;
                            supports[1].vertex.isSupport = false;
                            supports[2].vertex.isSupport = false;
                            return;
                        }
                    }
                    else if ( supports[1].freeD == 11)
                    {
                        if (supports[2].freeD == 101)
                        {
                             earthObject = new Geo_RigidObject(0);
                             supports[0].vertex.isSupport = false;
                             supports[1].vertex.isSupport = false;
                             supports[2].vertex.isSupport = false;
                             return;
                        }
                        else if (supports[2].freeD == 11)
                        {
                            earthObject = new Geo_RigidObject(0);
                            supports[0].vertex.isSupport = false;
                            supports[1].vertex.isSupport = false;
                            supports[2].vertex.isSupport = false;
                            return;
                        }
                    }
                }
                else if (supports[0].freeD == 11)
                {
                    if (supports[1].freeD == 101)
                    {
                        if (supports[2].freeD == 11)
                        {
                            earthObject = new Geo_RigidObject(0);
                            supports[0].vertex.isSupport = false;
                            supports[1].vertex.isSupport = false;
                            supports[2].vertex.isSupport = false;
                            return;
                        }
                         else if (supports[2].freeD == 101)
                        {
                            earthObject = new Geo_RigidObject(0);
                            supports[0].vertex.isSupport = false;
                            supports[1].vertex.isSupport = false;
                            supports[2].vertex.isSupport = false;
                            return;
                        }
                    }
                    else if (supports[1].freeD == 11)
                    {
                        if (supports[2].freeD == 101)
                        {
                            earthObject = new Geo_RigidObject(0);
                            supports[0].vertex.isSupport = false;
                            supports[1].vertex.isSupport = false;
                            supports[2].vertex.isSupport = false;
                            return;
                        }
                    }
                }
            }
            //上述情况无匹配则进行一般化处理
            earthObject = new Geo_RigidObject(-1);
            // New bar numbers continue after the largest. For example, bars up to 7 give added
            // bars 8, 9 and so on, so they never clash with a drawn one.
            int tempEleNo = elements.Max(e => e.no);
            // The Max call above needs a non-empty bar list, since Max throws on an empty
            // sequence, and addEleInfos must already exist, as solveGeometricComposition ensures
            // before calling this method.
            foreach (var support in supports)
            {
                // A fixed support adds to ground every bar rigidly joined there (code 0 at the
                // support end) and makes that bar's far joint an interface; bars hinged at the
                // support stay out.
                if (support.freeD == 0)
                {
                    foreach (var ele in support.eles)
                    {
                        if (ele.startJ == support.vertex)
                        {
                            if (cutOutForward(ele.modofLink, 3) == 0) //刚结点
                            {
                                earthObject.containedEles.Add(ele);
                                earthObject.interfaceVes.Add(ele.endJ);
                            }
                        }
                        else
                        {
                            if (cutOutBackward(ele.modofLink, 3) == 0)//刚结点
                            {
                                earthObject.containedEles.Add(ele);
                                earthObject.interfaceVes.Add(ele.startJ);
                            }
                        }
                    }
                }
                else if (support.freeD == 1)
                {
                    // A freeD 1 support joins ground only through its joint, which becomes a
                    // ground interface joint.
                    earthObject.interfaceVes.Add(support.vertex);
                }
                else if (support.freeD == 101)
                {
                    // One virtual joint 0.1 below the support, numbered support number plus 1000
                    // (joint 7 gives 1007), joined by a new bar with link code 1001 and recorded
                    // as kind 2 in addEleInfos.
                    var vertexNo = support.vertex.no + 1000;
                    var newVertex = new Geo_Joint(vertexNo, support.vertex.x, support.vertex.y - 0.1);
                    vertices.Add(newVertex);
                    var newEle = new Geo_Element(++tempEleNo, newVertex, support.vertex, 1001);
                    elements.Add(newEle);
                    var newNode = new GNode(support.vertex.no, tempEleNo, 1, 1);
                    newVertex.gRelativeJs = new Geo_List(newNode);
                    earthObject.interfaceVes.Add(newVertex);
                    // Both adjacency lists get the new bar so later walks see it from either end.
                    support.vertex.gRelativeJs.insertNode(vertexNo, tempEleNo, 1, 1);
                    AddElementInfo addEleInfo = new AddElementInfo(2,support.vertex.no,tempEleNo);
                    addEleInfos.Add(addEleInfo);
                }
                else if (support.freeD == 11)
                {
                    // Same as the 101 branch, but the virtual joint sits 0.1 to the left and the
                    // record has kind 1.
                    var vertexNo = support.vertex.no + 1000;
                    var newVertex = new Geo_Joint(vertexNo, support.vertex.x - 0.1, support.vertex.y);
                    vertices.Add(newVertex);
                    var newEle = new Geo_Element(++tempEleNo, newVertex, support.vertex, 1001);
                    elements.Add(newEle);
                    var newNode = new GNode(support.vertex.no, tempEleNo, 1, 1);
                    newVertex.gRelativeJs = new Geo_List(newNode);
                    earthObject.interfaceVes.Add(newVertex);
                    support.vertex.gRelativeJs.insertNode(vertexNo, tempEleNo, 1, 1);
                    AddElementInfo addEleInfo = new AddElementInfo(1, support.vertex.no, tempEleNo);
                    addEleInfos.Add(addEleInfo);
                }
                else if (support.freeD == 100)
                {
                    // Two virtual joints numbered support number plus 2000 and plus 2001, each
                    // joined by its own 1001 bar and both made ground interface joints; no
                    // addEleInfos record is made for them.
                    var vertexNo = support.vertex.no + 2000;
                    var newVertex1 = new Geo_Joint(vertexNo, support.vertex.x, support.vertex.y - 0.1);
                    newVertex1.gRelativeJs.insertNode(support.vertex.no, ++tempEleNo, 1, 1);
                    var newEle1 = new Geo_Element(tempEleNo, newVertex1, support.vertex, 1001);
                    vertices.Add(newVertex1);
                    earthObject.interfaceVes.Add(newVertex1);
                    elements.Add(newEle1);
                    support.vertex.gRelativeJs.insertNode(newVertex1.no, tempEleNo, 1, 1);
                    var newVertex2 = new Geo_Joint(++vertexNo, support.vertex.x, support.vertex.y - 0.1);
                    newVertex2.gRelativeJs.insertNode(support.vertex.no, ++tempEleNo, 1, 1);
                    var newEle2 = new Geo_Element(tempEleNo, newVertex2, support.vertex, 1001);
                    vertices.Add(newVertex2);
                    earthObject.interfaceVes.Add(newVertex2);
                    elements.Add(newEle2);
                    support.vertex.gRelativeJs.insertNode(newVertex2.no, tempEleNo, 1, 1);
                }
                else if (support.freeD == 10)
                {
                    // Mirrors the freeD 100 branch with both joints offset 0.1 to the left.
                    var vertexNo = support.vertex.no + 2000;
                    var newVertex1 = new Geo_Joint(vertexNo, support.vertex.x - 0.1, support.vertex.y);
                    newVertex1.gRelativeJs.insertNode(support.vertex.no, ++tempEleNo, 1, 1);
                    var newEle1 = new Geo_Element(tempEleNo, newVertex1, support.vertex, 1001);
                    vertices.Add(newVertex1);
                    earthObject.interfaceVes.Add(newVertex1);
                    elements.Add(newEle1);
                    support.vertex.gRelativeJs.insertNode(newVertex1.no, tempEleNo, 1, 1);
                    var newVertex2 = new Geo_Joint(++vertexNo, support.vertex.x - 0.1, support.vertex.y);
                    newVertex2.gRelativeJs.insertNode(support.vertex.no, ++tempEleNo, 1, 1);
                    var newEle2 = new Geo_Element(tempEleNo, newVertex2, support.vertex, 1001);
                    vertices.Add(newVertex2);
                    earthObject.interfaceVes.Add(newVertex2);
                    elements.Add(newEle2);
                    support.vertex.gRelativeJs.insertNode(newVertex2.no, tempEleNo, 1, 1);
                }
            }
        }
        //主函数
        //需要区分情形，分析是否瞬变等
        public JudgeOfElements solveGeometricComposition(out JudgeOfSolution result)
        {
            //拆解之前处理支座情形
            addEleInfos = new List<AddElementInfo>();
            // Main entry: returns TrueElement when the structure reduces to one body with nothing
            // left over, TransientElement when a rule meets links that line up, and FalseElement
            // when no rule finishes the job, with result naming the stage that decided.
            // addEleInfos is made fresh just above because pretreatSupport appends to it. The
            // stages below run in a fixed order and each leaves operationObjs and operationEles in
            // the state the next expects, so they must not be reordered.
            pretreatSupport();
            JudgeOfElements status = JudgeOfElements.TrueElement;
            result = JudgeOfSolution.NoResult;
            //递归删除二元体
            int i = 0;
            // Each deleteBinaryElement call removes at most one binary pair and answers
            // TrueElement when it did, so the loop runs until none is left (FalseElement) or a
            // pair's two bars line up (TransientElement).
            while (status == JudgeOfElements.TrueElement)
            {
                status = deleteBinaryElement();
                i++;
            }
            //结束条件
            //1.分析出瞬变情况
            if (status == JudgeOfElements.TransientElement)
            {
                result = JudgeOfSolution.BinaryWay;
               return JudgeOfElements.TransientElement;
            }
            //产生单链杆，双链杆或者无链杆构造情形
            if (elements.Count() < 2)
            {
                result = JudgeOfSolution.BinaryWay;
                return JudgeOfElements.TrueElement;
            }
            //识别刚片
            findRigidObjects();
            //合并大地刚片
            if (earthObject!=null && earthObject.no !=0 &&  rigidObjects.Count() != 0)
            {
                mergeRigidObjAndEatrh();
            }

            //大地刚片存在的词形下删除二元体
            //这里只能删除一次二元体，在使用两刚片规则之后会进行二元体的删除
            if (earthObject!=null)
            {
                // A ground numbered 0 returns at once from this call, so only a general-case
                // ground absorbs binary pairs hinged to it.
                findBinaryElementInEarthObject();
            }
           
            // Binary pairs hung on rigid bodies and then hinge triangles are absorbed before the
            // operation lists are built; findHingeObjects skips bars already tagged by these
            // steps.
            findBinaryElementInRigidObjects();
            findHingeObjects();
            //初始化操作元素
            setOperationInfo();

            // With everything absorbed into one body the answer is BasicObject and true; when
            // nothing at all remains it is reported as transient.
            status = isSolve();
            //单刚片
            if (status == JudgeOfElements.TrueElement)
            {
                result = JudgeOfSolution.BasicObject;
                return JudgeOfElements.TrueElement;
            }
            //暂时无刚片
            if (status == JudgeOfElements.TransientElement)
            {
                result = JudgeOfSolution.BasicObject;
                return JudgeOfElements.TransientElement;
            }
            //两刚片规则
            if (operationObjs.Count() > 1)
            {
                // Merges pairs of bodies until no pair joins; on a transient outcome
                // setOperationInfo appends the initial operation lists again to what remains.
                findObjectsFor2Principle();
                status = isSolve();
                if (status == JudgeOfElements.TrueElement)
                {
                    result = JudgeOfSolution.TwoPrinciple;
                    return JudgeOfElements.TrueElement;
                }
                if (status == JudgeOfElements.TransientElement)
                {
                    result = JudgeOfSolution.TwoPrinciple;
                    setOperationInfo();
                    return JudgeOfElements.TransientElement;
                }
            }
            // Tags left by the two-body search are cleared so the three-body search may reuse
            // every bar.
            clearAllElmentsTagInOp();
            //三刚片规则
            if (operationObjs.Count() > 2)
            {
                // Needs at least three bodies; findObjectsFor3Principle keeps dequeuing until one
                // body is left in its queue.
                findObjectsFor3Principle();
                status = isSolve();
                if (status == JudgeOfElements.TrueElement)
                {
                    result = JudgeOfSolution.ThreePrinciple;
                    return JudgeOfElements.TrueElement;
                }
                else if (status == JudgeOfElements.TransientElement)
                {
                    result = JudgeOfSolution.ThreePrinciple;
                    setOperationInfo();
                    return JudgeOfElements.TransientElement;
                }
            }
            clearAllElmentsTagInOp();
            //二元体情景
            List<OperationElement> tempOpEles = new List<OperationElement>();
            // Each leftover bar is tried alone as an extra body of mode 6; a copy is walked
            // because the loop removes bars from operationEles and puts them back.
            tempOpEles.AddRange(operationEles);
            foreach (var ele in tempOpEles)
            {
                ele.tag = true;
                operationEles.Remove(ele);
                OperationObject tempObj = new OperationObject(ele);
                operationObjs.Add(tempObj);
                if (operationObjs.Count() > 1)
                {
                    findObjectsFor2Principle();
                    status = isSolve();
                    if (status == JudgeOfElements.TrueElement)
                    {
                        result = JudgeOfSolution.TwoPrinciple;
                        return JudgeOfElements.TrueElement;
                    }
                    if (status == JudgeOfElements.TransientElement)
                    {
                        result = JudgeOfSolution.TwoPrinciple;
                        setOperationInfo();
                        // On a transient result the tried bar is added back as a body after the
                        // operation lists are appended again.
                        operationObjs.Add(new OperationObject(ele));
                        return JudgeOfElements.TransientElement;
                    }
                }
                if (operationObjs.Count() > 2)
                {
                    findObjectsFor3Principle();
                    status = isSolve();
                    if (status == JudgeOfElements.TrueElement)
                    {
                        result = JudgeOfSolution.ThreePrinciple;
                        return JudgeOfElements.TrueElement;
                    }
                   else if (status == JudgeOfElements.TransientElement)
                    {
                        result = JudgeOfSolution.ThreePrinciple;
                        setOperationInfo();
                        operationObjs.Add(new OperationObject(ele));
                        return JudgeOfElements.TransientElement;
                    }
                    
                }
                // No decision: the bar returns to operationEles only if its body was not merged
                // away; a merged bar stays absorbed.
                ele.tag = false;
                if (operationObjs.Remove(tempObj))
                {
                    operationEles.Add(ele);
                }
            } 
            clearAllElmentsTagInOp();
            //尝试合并刚片情形
            //合并得到的刚片和剩下需要分析的是否可以应用两刚片规则
            OperationObject mergedRgos =new OperationObject(operationObjs);
            // Tries every pair of leftover bars as two extra bodies. The last bar dequeued never
            // starts a pair, but each pair containing it was already tried with it as the second
            // bar.
            if (operationEles.Count()>1)
            {
                
                //求杆件操作元素的集合
                Queue<OperationElement> tempQueue = new Queue<OperationElement>();
                foreach (var ele in operationEles)
                {
                    tempQueue.Enqueue(ele);
                }
                OperationElement opEle1 = tempQueue.Dequeue();
                while (tempQueue.Count()!=0)
                {
                    // Bars absorbed by an earlier merge are no longer in operationEles and are
                    // skipped as first bar.
                    if (operationEles.Contains(opEle1))
                    {
                        bool hasRemoveEleObject = false;
                        opEle1.tag = true;
                        operationEles.Remove(opEle1);
                        OperationObject ops1 = new OperationObject(opEle1);
                        operationObjs.Add(ops1);
                        foreach (var opEle2 in tempQueue)
                        {
                            if (!operationEles.Contains(opEle2))
                            {
                                continue;
                            }
                            opEle2.tag = true;
                            operationEles.Remove(opEle2);
                            OperationObject ops2 = new OperationObject(opEle2);
                            operationObjs.Add(ops2);
                            //两刚片规则
                            if (operationObjs.Count()>1)
                            {
                                findObjectsFor2Principle();
                                status = isSolve();
                                 if (status == JudgeOfElements.TrueElement)
                                {
                                    result = JudgeOfSolution.TwoPrinciple;
                                    return JudgeOfElements.TrueElement;
                                }
                               else if (status == JudgeOfElements.TransientElement)
                                {
                                    result = JudgeOfSolution.TwoPrinciple;
                                    operationObjs.Add(mergedRgos);
                                    operationObjs.Add(new OperationObject(opEle1));
                                    operationObjs.Add(new OperationObject(opEle2));
                                    return JudgeOfElements.TransientElement;
                                }

                            }
                            //三刚片规则
                            if (operationObjs.Contains(ops2) && operationObjs.Count() > 2)
                            {
                                findObjectsFor3Principle();
                                status = isSolve();
                                if (status == JudgeOfElements.TrueElement)
                                {
                                    result = JudgeOfSolution.ThreePrinciple;
                                    return JudgeOfElements.TrueElement;
                                }
                                else if (status == JudgeOfElements.TransientElement)
                                {
                                    result = JudgeOfSolution.ThreePrinciple;
                                    operationObjs.Add(mergedRgos);
                                    operationObjs.Add(new OperationObject(opEle1));
                                    operationObjs.Add(new OperationObject(opEle2));
                                    return JudgeOfElements.TransientElement;
                                }
                            }
                            opEle2.tag = false;
                            if (operationObjs.Contains(ops2))
                            {
                                operationObjs.Remove(ops2);
                                operationEles.Add(opEle2);
                            }
                            else
                            {
                                // ops2 was merged into another body, so pairing stops for this
                                // first bar and ops1 is left in operationObjs rather than turned
                                // back into a bar.
                                hasRemoveEleObject = true;
                                break;
                            }
                        }
                        opEle1.tag = false;
                        if (!hasRemoveEleObject && operationObjs.Remove(ops1))
                        {
                            operationEles.Add(opEle1);
                        }
                    }
                    
                    opEle1 = tempQueue.Dequeue();
                }
            }

            clearAllElmentsTagInOp();
            // Tries every triple of leftover bars as extra bodies; the outer loop stops with two
            // bars still queued, since they can only be the second and third of a triple. Unlike
            // the pair search, bars are not rechecked against operationEles here.
            if (operationEles.Count() > 2)
            {
                Queue<OperationElement> tempQueue = new Queue<OperationElement>();
                foreach (var ele in operationEles)
                {
                    tempQueue.Enqueue(ele);
                }
                OperationElement opEle = tempQueue.Dequeue();
                while (tempQueue .Count() > 1)
                {
                    //选择一个可用杆件删除
                    opEle.tag = true;
                    operationEles.Remove(opEle);
                    OperationObject ops1 = new OperationObject(opEle);
                    operationObjs.Add(ops1);

                    Queue<OperationElement> tempQueue2 = new Queue<OperationElement>();
                    foreach (var ele in tempQueue)
                    {
                        tempQueue2.Enqueue(ele);
                    }
                    // The second bar runs over the bars after the first and the third over those
                    // after the second, so each triple is tried once in queue order.
                    OperationElement opEle2 = tempQueue2.Dequeue();
                    while (tempQueue2.Count() > 0)
                    {
                        opEle2.tag = true;
                        operationEles.Remove(opEle2);
                        OperationObject ops2 = new OperationObject(opEle2);
                        operationObjs.Add(ops2);

                        Queue<OperationElement> tempQueue3 = new Queue<OperationElement>();
                        foreach (var ele in tempQueue2)
                        {
                            tempQueue3.Enqueue(ele);
                        }
                        foreach (var opEle3 in tempQueue3)
                        {
                            opEle3.tag = true;
                            operationEles.Remove(opEle3);
                            OperationObject ops3 = new OperationObject(opEle3);
                            operationObjs.Add(ops3);
                            
                             if (operationObjs.Count() > 1)
                                {
                                    findObjectsFor2Principle();
                                    status = isSolve();
                                    if (status == JudgeOfElements.TrueElement)
                                    {
                                        result = JudgeOfSolution.TwoPrinciple;
                                        return JudgeOfElements.TrueElement;
                                    }
                                    else if (status == JudgeOfElements.TransientElement)
                                    {
                                        result = JudgeOfSolution.TwoPrinciple;
                                        return JudgeOfElements.TransientElement;
                                    }

                                }
                            if (operationObjs.Count() > 2)
                                {
                                    findObjectsFor3Principle();
                                    status = isSolve();
                                    if (status == JudgeOfElements.TrueElement)
                                    {
                                        result = JudgeOfSolution.ThreePrinciple;
                                        return JudgeOfElements.TrueElement;
                                    }
                                    else if (status == JudgeOfElements.TransientElement)
                                    {
                                        result = JudgeOfSolution.ThreePrinciple;
                                        operationObjs.Add(new OperationObject(opEle));
                                        operationObjs.Add(new OperationObject(opEle2));
                                        operationObjs.Add(new OperationObject(opEle3));
                                        return JudgeOfElements.TransientElement;
                                    }
                                    
                                }
                            //恢复状态---再次使用三刚片规则
                            opEle3.tag = false;
                            // A bar goes back to operationEles only if its body was not merged
                            // away.
                            if (operationObjs.Remove(ops3)) operationEles.Add(opEle3);
                        }
                        opEle2.tag = false;
                        if (operationObjs.Remove(ops2)) operationEles.Add(opEle2);
                        opEle2 = tempQueue2.Dequeue();
                    }
                    opEle.tag = false;
                    if (operationObjs.Remove(ops1)) operationEles.Add(opEle);
                    opEle = tempQueue.Dequeue();
                }
              
            }
            clearAllElmentsTagInOp();
             // With hinge bodies present, each one in turn is kept while all other hinge bodies
             // are broken back into bars, and every leftover bar is then tried alone as an extra
             // body.
             if (hingeObjects.Count() > 0)
            {
                Queue<OperationObject> tempOpObjQueue = new Queue<OperationObject>();
                foreach (var opObj in operationObjs)
                {
                    if (opObj.mode == 2)
                    {
                        tempOpObjQueue.Enqueue(opObj);
                    }
                }
                foreach (var opObj in tempOpObjQueue)
                {
                    List<OperationElement> tempEles = new List<OperationElement>();
                    List<OperationObject> tempObjs = new List<OperationObject>();
                     // Must be paired with antiRestoreHingeObjs below, which puts the broken
                     // bodies back and removes the bars this call added.
                     restoreHingeObjs(opObj,ref tempEles, ref tempObjs);
                     List<OperationElement> operationContainedEles = new List<OperationElement>();
                     operationContainedEles.AddRange(operationEles);
                     foreach (var opEle in operationContainedEles )
                     {   
                        opEle.tag = true;
                        operationEles.Remove(opEle);
                        OperationObject newOpObj = new OperationObject(opEle);
                        operationObjs.Add(newOpObj);
                        //应用两刚片规则与三刚片规则
                        if (operationObjs.Count() > 1)
                        {
                            findObjectsFor2Principle();
                            status = isSolve();
                            if (status == JudgeOfElements.TrueElement)
                            {
                                result = JudgeOfSolution.TwoPrinciple;
                                return JudgeOfElements.TrueElement;
                            }
                            else if (status == JudgeOfElements.TransientElement)
                            {
                                result = JudgeOfSolution.TwoPrinciple;
                                return JudgeOfElements.TransientElement;
                            }
                            
                        }
                        if (operationObjs.Count() > 2)
                        {
                            findObjectsFor3Principle();
                            status = isSolve();
                            if (status == JudgeOfElements.TrueElement)
                            {
                                result = JudgeOfSolution.ThreePrinciple;
                                return JudgeOfElements.TrueElement;
                            }
                            else if (status == JudgeOfElements.TransientElement)
                            {
                                result = JudgeOfSolution.ThreePrinciple;
                                return JudgeOfElements.TransientElement;
                            }
                            
                        }
                        opEle.tag = false;
                        if (operationObjs.Remove(newOpObj)) operationEles.Add(opEle);
                     }
                     antiRestoreHingeObjs(tempEles, tempObjs);
                }
                
            }
            //些时则是没有符合拓扑形状的几何分析情况
            return JudgeOfElements.FalseElement;
        }
        /// <summary>
        ///已经解决，是几何不变，无多余约束
        /// </summary>
        /// <returns></returns>
        public JudgeOfElements isSolve()
        {
            // Decides from the operation lists alone: no bars and one body gives TrueElement, no
            // bars and no bodies gives TransientElement (the rules drop bodies when links line
            // up), and anything else FalseElement, so one body plus one leftover bar is
            // FalseElement.
            if (operationEles.Count() == 0)
            {
                if (operationObjs.Count() == 1)
                {
                    return JudgeOfElements.TrueElement;
                }
                else if (operationObjs.Count == 0)
                {
                    return JudgeOfElements.TransientElement;
                }
                else
                {
                    return JudgeOfElements.FalseElement;
                }
            }
            return JudgeOfElements.FalseElement;
        }
        //初始化操作元素
        public void setOperationInfo()
        {
            // Appends to the operation lists without clearing them: every untagged bar becomes a
            // mode 1 element, a general-case ground a mode 1 object, each hinge body a mode 2
            // object, and each rigid body a mode 2 element when it has two interface joints or
            // else a mode 3 object.
            foreach (var ele in elements)
            {
                if (!ele.tag)
                {
                    operationEles.Add(new OperationElement(ele));
                }
            }
            // i indexes operationObjs from its start and advances with each object added here, so
            // operationObjs[i] is the object just added only when the list was empty on entry.
            int i = 0;
            if (earthObject!=null &&earthObject.no!= 0)
            {
                operationObjs.Add(new OperationObject(earthObject,1));
                i++;
            }
            foreach (var hingeObj in hingeObjects)
            {
                operationObjs.Add(new OperationObject(hingeObj,2));
                operationObjs[i++].containedRgos.Add(hingeObj);
            }
            foreach (var rgos in rigidObjects)
            {
                if (isEleForRigidObject(rgos))
                {
                    operationEles.Add(new OperationElement(rgos));
                }
                else
                {
                    operationObjs.Add(new OperationObject(rgos,3));
                    operationObjs[i++].containedRgos.Add(rgos);
                }
            }
        }
        //识别大地刚片，查看内部是否包含《附属》刚片
        //识别附属刚片
        //并识别刚片交接处是否含有二元体，存在的话删除之
        public void mergeRigidObjAndEatrh()
        {
            // A rigid body sharing any bar with ground is folded into it: its other bars join
            // ground, ground drops its first interface joint and takes the body's interface
            // joints, and the body leaves rigidObjects. The loop walks a copy because bodies are
            // removed, and the break stops after the first shared bar. Ground must hold at least
            // one interface joint here.
            List<Geo_RigidObject> tempRigidObjects = new List<Geo_RigidObject>(rigidObjects.ToArray());
            foreach (var rgo in tempRigidObjects)
            {
                foreach (var ele in rgo.containedEles)
                {
                    if (earthObject.containedEles.Contains(ele))
                    {
                        foreach (var ele2 in rgo.containedEles)
                        {
                            if (ele2 != ele)
                            {
                                earthObject.containedEles.Add( ele2);
                            }
                        }
                        earthObject.interfaceVes.Remove(earthObject.interfaceVes[0]);
                        foreach (var joint in rgo.interfaceVes)
                        {
                            earthObject.interfaceVes.Add(joint);
                        }
                        rigidObjects.Remove(rgo);
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// Breaks every mode 2 body except currentObj (all of them when currentObj is null) back
        /// into bars: each bar is untagged, wrapped as a new operation element and recorded, and
        /// the body moves from operationObjs to recordObjs. It walks a copy of operationObjs since
        /// it removes from it.
        /// </summary>
        public void restoreHingeObjs(OperationObject currentObj,ref List<OperationElement> recordEles,ref List<OperationObject> recordObjs)
        {
            List<OperationObject> tempObjs = new List<OperationObject>();
            tempObjs.AddRange(operationObjs);
            foreach (var obj in tempObjs)
            {
                if (obj.mode == 2)
                {
                    if (currentObj == null || currentObj != obj)
                    {
                        foreach (var ele in obj.containedEles)
                        {
                            ele.tag = false;
                            OperationElement newOpEle = new OperationElement(ele); 
                            operationEles.Add(newOpEle);
                            recordEles.Add(newOpEle);
                        }
                        operationObjs.Remove(obj);
                        recordObjs.Add(obj);
                    }
                }
            }
        }
        /// <summary>
        /// Undoes restoreHingeObjs: the recorded bodies are appended again and the recorded
        /// elements removed; bodies return at the end of operationObjs, so the order may differ
        /// from before.
        /// </summary>
        public void antiRestoreHingeObjs(List<OperationElement> recordEles,List<OperationObject> recordObjs)
        {
            foreach (var obj in recordObjs)
            {
                operationObjs.Add (obj);
            }
            foreach (var ele in recordEles)
            {
                ele.tag = false;
                operationEles.Remove(ele);
            }
        }
        //两刚片规则
        public void findObjectsFor2Principle()
        {
            // Tries each first body against every later one, stopping at the first pair that joins
            // or turns out transient, then calls itself again while any pair succeeded and more
            // than one body remains, so merges cascade. operationObjs must hold at least one body,
            // or the first Dequeue throws.
            clearAllElmentsTagInOp();
            Queue<OperationObject> tempQueue = new Queue<OperationObject>();
            JudgeOfElements Transient = JudgeOfElements.FalseElement;
            foreach (var rgo in operationObjs)
            {
                tempQueue.Enqueue(rgo);
            }
            OperationObject rgo1 = tempQueue.Dequeue();
            while (tempQueue.Count() != 0)
            {
                foreach (var rgo2 in tempQueue)
                {
                    // findTwoPrinciplesObject checks membership itself, so pairs whose bodies were
                    // merged earlier in this pass are skipped.
                    JudgeOfElements judge = findTwoPrinciplesObject(rgo1, rgo2);
                    if (judge == JudgeOfElements.FalseElement)
                    {
                        continue;
                    }
                    Transient = JudgeOfElements.TrueElement;
                    break;

                }
                rgo1 = tempQueue.Dequeue();
            }
            if (Transient == JudgeOfElements.FalseElement)
            {
                return;
            }
            else
            {
                if (operationObjs.Count() <= 1)
                {
                    return;
                }
                findObjectsFor2Principle();
            }
        }
        /// <summary>
        ///返回没有交点的虚拟铰
        /// </summary>
        /// <param name="rgo1"></param>
        /// <param name="rgo2"></param>
        /// <returns></returns>
        public JudgeOfElements findTwoPrinciplesObject(OperationObject rgo1, OperationObject rgo2)
        {
             // Two bodies sharing a joint are joined by one more bar between their interface
             // joints; two separate bodies need exactly three bars between them. If the last bar's
             // line passes through the hinge, the pair is transient and both bodies and the bars
             // are dropped; otherwise merge2Objects joins them.
             JudgeOfElements returnValue  = JudgeOfElements.FalseElement;
             if(!operationObjs.Contains(rgo1) || !operationObjs.Contains(rgo2))
             {
                return JudgeOfElements.FalseElement;
             }
             Geo_Joint intersectVertex;
             if (isIntersection(rgo1, rgo2,out intersectVertex))
             {
                 OperationElement ele = null;
                 // When several bars link the two bodies, the last one found is used.
                 foreach (var tempEle in operationEles)
                 {
                     if (rgo1.interfaceVes.Contains(tempEle.startJ))
                     {
                         if (rgo2.interfaceVes.Contains(tempEle.endJ))
                         {
                             ele = tempEle;
                         }
                     }
                     else if (rgo2.interfaceVes.Contains(tempEle.startJ))
                     {
                         if (rgo1.interfaceVes.Contains(tempEle.endJ))
                         {
                             ele = tempEle;
                         }
                     }
                 }
                 if (ele != null)
                 {
                     //检测交点和杆件是否相交
                     if (isCrossJointAndEle(ele, ref intersectVertex))
                     {
                         //瞬变情形
                         operationEles.Remove(ele);
                         operationObjs.Remove(rgo1);
                         operationObjs.Remove(rgo2);
                         return JudgeOfElements.TransientElement;
                     }
                     else
                     {
                         merge2Objects(rgo1, rgo2, intersectVertex, ele);
                         return JudgeOfElements.TrueElement;
                     }
                 }

             }
             else
             {
                 // Separate bodies: gather every bar with one end on each body's interface joints.
                 List<OperationElement> eles = new List<OperationElement>();
                 foreach (var tempEle in operationEles)
                 {
                     if (rgo1.interfaceVes.Contains(tempEle.startJ))
                     {
                         if (rgo2.interfaceVes.Contains(tempEle.endJ))
                         {
                             eles.Add(tempEle);
                         }
                     }
                     else if (rgo1.interfaceVes.Contains(tempEle.endJ))
                     {
                         if (rgo2.interfaceVes.Contains(tempEle.startJ))
                         {
                             eles.Add(tempEle);
                         }
                     }
                 }
                 if (eles.Count() == 3)//必须是3个杆件相连的虚铰
                 {
                     //求虚拟铰
                     Geo_Joint virtualJoint = virtualHinge(eles[0], eles[1]);
                     //判断是否相交
                     if (isCrossJointAndEle(eles[2], ref virtualJoint))
                     {
                         //瞬变情形
                         operationEles.Remove(eles[0]);
                         operationEles.Remove(eles[1]);
                         operationEles.Remove(eles[2]);
                         operationObjs.Remove(rgo1);
                         operationObjs.Remove(rgo2);
                         return JudgeOfElements.TransientElement;
                     }
                     else
                     {
                         // Stable case: passing null keeps all interface joints of both bodies,
                         // and all three bars move into the merged body.
                         merge2Objects(rgo1, rgo2, null, eles.ToArray());
                         return JudgeOfElements.TrueElement;
                     }
                 }
             }
             // Separate bodies joined by other than three bars, or bodies sharing a joint with no
             // extra bar, are left unchanged.
             return returnValue;
        }

        /// <summary>
        ///查找三刚片规则
        ///产生瞬变更改相应的operationobject和opearationelements并返回新情况经过主函数判断是否变化的情况
        ///瞬变情况下面原刚片侥幸改正刚片继续对下一情况进行分析
        /// </summary>
        public void findObjectsFor3Principle()
        {
            // For a first body and each later body with a hinge between them, looks for a third
            // body hinged to both. If the three hinges line up, the three bodies and their linking
            // bars are dropped as transient; otherwise merge3Objects joins them and the linking
            // bars move into the result. After a pass it calls itself again while something
            // changed and three or more bodies remain. operationObjs must hold at least two
            // bodies, since the loop dequeues until one is left.
            clearAllElmentsTagInOp();
            JudgeOfElements Transient = JudgeOfElements.FalseElement;
            List<OperationElement> oldLinkEles = new List<OperationElement>();
            Queue<OperationObject> tempQueue = new Queue<OperationObject>();
            foreach (var rgo in operationObjs)
            {
                tempQueue.Enqueue(rgo);
            }
            OperationObject rgo1 = tempQueue.Dequeue();
            while (tempQueue.Count() != 1)
            {
                if (operationObjs.Contains(rgo1))
                {
                    foreach (var rgo2 in tempQueue )
                    {
                        if (!operationObjs.Contains(rgo1) || !operationObjs.Contains(rgo2))
                        {
                            continue;
                        }
                        // findHingeJoint tags the bars it uses, so within one first body a bar
                        // taken for one hinge is not reused for another until the tags are cleared
                        // after the inner loop.
                        Geo_Joint jo1 = findHingeJoint(rgo1, rgo2,ref oldLinkEles);
                        if (jo1 != null)
                        {
                            foreach (var rgo3 in tempQueue)
                            {
                                if (rgo3 == rgo2)
                                {
                                    continue;
                                }
                                if (!operationObjs.Contains(rgo3))
                                {
                                    continue;
                                }
                                // The bars for jo2 and jo3 gather in one list, so they are removed
                                // or merged together.
                                List<OperationElement> oldLinkEles2 = new List<OperationElement>();
                                Geo_Joint jo2 = findHingeJoint(rgo1, rgo3, ref oldLinkEles2);
                                Geo_Joint jo3 = findHingeJoint(rgo2, rgo3, ref oldLinkEles2);
                                if (jo2 != null && jo3 != null)
                                {
                                    // Two real hinges at the same point give no independent third
                                    // hinge, so this third body is skipped.
                                    if (jo2.mark == false && jo3.mark == false)
                                    {
                                        if (isEqual(jo2.x, jo3.x))
                                        {
                                            if (isEqual(jo2.y, jo3.y))
                                            {
                                                oldLinkEles2.Clear();
                                                continue;
                                            }
                                        }
                                    }
                                    if (is3PointsOneLine(jo1, jo2, jo3))
                                    {
                                        Transient = JudgeOfElements.TransientElement;
                                        operationObjs.Remove(rgo1);
                                        operationObjs.Remove(rgo2);
                                        operationObjs.Remove(rgo3);
                                        //更新oprrationEle的集合
                                        foreach (var opEle in oldLinkEles)
                                        {
                                            operationEles.Remove(opEle);
                                        }
                                        foreach (var opEle in oldLinkEles2)
                                        {
                                            operationEles.Remove(opEle);
                                        }
                                    }
                                    else
                                    {
                                        Transient = JudgeOfElements.TrueElement;
                                        OperationObject mergedObj = merge3Objects(rgo1, rgo2, rgo3);
                                        //删除已经组合的操作元素
                                        foreach (var opEle in oldLinkEles)
                                        {
                                            operationEles.Remove(opEle);
                                            mergedObj.containedEles.Add(opEle);
                                        }
                                        foreach (var opEle in oldLinkEles2)
                                        {
                                            operationEles.Remove(opEle);
                                            mergedObj.containedEles.Add(opEle);
                                        }
                                    }
                                    // At most one third body is used for each pair of first and
                                    // second bodies.
                                    break;
                                }
                                else
                                {
                                    oldLinkEles2.Clear();
                                }
                            }

                        }
                        oldLinkEles.Clear();
                    }
                    clearAllElmentsTagInOp();
                }
                rgo1 = tempQueue.Dequeue();
            }
            if (operationObjs.Count() < 3)
            {
                return;
            }
            // A transient pass also counts as a change and triggers another pass.
            if (Transient == JudgeOfElements.FalseElement)
            {
                return;
            }
            
            findObjectsFor3Principle();
        }
        /// <summary>
        /// Returns the hinge between two bodies: a shared interface joint if there is one, with no
        /// bars recorded, or else the virtual hinge of the first two untagged bars linking them,
        /// which are tagged and appended to oldLinkEles. Returns null when neither exists,
        /// including when a single bar links them.
        /// </summary>
        public Geo_Joint findHingeJoint(OperationObject rgo1, OperationObject rgo2,ref List<OperationElement> oldLinkEles)
        {
            List<OperationElement > rgoEles = new List<OperationElement>();//rgo1,rgo2之间连接
            foreach (var joint1 in rgo1.interfaceVes)
            {
                foreach (var joint2 in rgo2.interfaceVes)
                {
                    if (joint1 == joint2)
                    {
                        return joint1;
                    }
                    
                }
            }
            foreach (var ele in operationEles)
            {
                if (ele.tag)
                {
                    continue;
                }
                if (rgo1.interfaceVes.Contains(ele.startJ))
                {
                    if (rgo2.interfaceVes.Contains(ele.endJ))
                    {
                        rgoEles.Add(ele);
                    }
                }
                else if (rgo2.interfaceVes.Contains(ele.startJ))
                {
                        if (rgo1.interfaceVes.Contains(ele.endJ))
                    {
                        rgoEles.Add(ele);
                    }
                }
                if (rgoEles.Count() == 2)
                {
                    oldLinkEles.AddRange(rgoEles);
                    rgoEles[0].tag = true;
                    rgoEles[1].tag = true;
                    return virtualHinge(rgoEles[0], rgoEles[1]);
                }
            }
            return null;
        }

        /// <summary>
        /// Tests whether three hinges lie on one line. A marked joint holds a direction rather than
        /// a point, as virtualHinge sets it. Three marked joints count as on one line; exactly two
        /// marked compare their directions; one marked compares its direction with the line through
        /// the other two; none marked tests jo1 against the line through jo2 and jo3.
        /// </summary>
        public bool is3PointsOneLine(Geo_Joint jo1, Geo_Joint jo2, Geo_Joint jo3)
        {
            //虚拟铰点赋值
            if (jo1.mark)
            {
                if (jo2.mark)
                {
                    if (jo3.mark == false)
                    {
                        if (isEqual(tanofAngle(jo1.x, jo1.y), tanofAngle(jo2.x, jo2.y)))
                        {
                            return true;
                        }
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
                else
                {
                    if (jo3.mark)
                    {
                        if (isEqual(tanofAngle(jo3.x, jo3.y), tanofAngle(jo1.x, jo1.y)))
                        {
                            return true;
                        }
                        return false;
                    }
                    else
                    {
                        Geo_Element ele = new Geo_Element(jo2, jo3);
                        return isCrossJointAndEle(ele, ref jo1);
                    }
                }
            }
            else
            {
                if (jo2.mark)
                {
                    if (jo3.mark)
                    {
                        if (isEqual(tanofAngle(jo2.x, jo2.y), tanofAngle(jo3.x, jo3.y)))
                        {
                            return true;
                        }
                        return false;
                    }
                    else
                    {
                        Geo_Element ele = new Geo_Element(jo1, jo3);
                        return isCrossJointAndEle(ele, ref jo2);
                    }
                }
                else
                {
                    if (jo3.mark)
                    {
                        if (isEqual(tanofAngle(jo2.x - jo1.x, jo2.y - jo1.y), tanofAngle(jo3.x, jo3.y)))
                        {
                            return true;
                        }
                        return false;
                    }
                    else
                    {
                        Geo_Element ele = new Geo_Element(jo2, jo3);
                        return isCrossJointAndEle(ele, ref jo1);
                    }
                }
            }
        }
        /// <summary>
        ///返回值为-8则不存在交点
        /// </summary>
        /// <param name="ele1"></param>
        /// <param name="ele2"></param>
        /// <returns></returns>
        public static Geo_Joint  virtualHinge(Geo_Element ele1, Geo_Element ele2)
        {
            // A -8 number marks parallel bars on the same line. x then holds the slope and y the
            // intercept, or for a vertical line x and -10000. Plain parallel bars give mark true and
            // the direction vector of ele1.
            int number = 0;
            // Slopes of both bars by tanofAngle, with -10000 for a vertical bar. Non-parallel bars
            // meet at x = (c2 - c1) / (tan1 - tan2) on y = tan1 * x + c1: bars (0,0)-(2,2) and
            // (0,2)-(2,0) have slopes 1 and -1 and intercepts 0 and 2, so the hinge is (1, 1).
            double tan1 = tanofAngle(ele1.startJ.x - ele1.endJ.x, ele1.startJ.y - ele1.endJ.y);
            double tan2 = tanofAngle(ele2.startJ.x - ele2.endJ.x, ele2.startJ.y - ele2.endJ.y);
            double x, y, c1, c2;
            bool mark = false;
             //可能平行情况
            if (isEqual(tan1, tan2))
            {
               
                mark = true;
                x = ele1.endJ.x - ele1.startJ.x;
                y = ele1.endJ.y - ele1.startJ.y;
                if (tan1 != -10000)
                {
                    c1 = ele1.startJ.y - tan1 * ele1.startJ.x;
                    if (tan2 != -10000)
                    {
                        c2 = ele2.startJ.y - tan2 * ele2.startJ.x;
                        if (isEqual(c1,c2))//说明重合平行
                        {
                            number = -8;
                            x = tan1;
                            y = c1;
                        }
                        
                    }
                    else
                    {
                        if (isEqual(ele2.startJ.x, ele1.startJ.x))
                        {
                            number = -8;
                            x = ele1.startJ.x;
                            y = 0;
                        }
                    }
                }
                else
                {
                    if (isEqual(ele2.startJ.x, ele1.startJ.x))
                    {
                        number = -8;
                        x = ele1.startJ.x;
                        y = -10000;
                    }
                }
                
               
            }
            else
            {
                // One vertical bar: the hinge lies at that bar's x on the other bar's line.
                if (tan1 != -10000)
                {
                    c1 = ele1.startJ.y - tan1 * ele1.startJ.x;
                    if (tan2 != -10000)
                    {
                        c2 = ele2.startJ.y - tan2 * ele2.startJ.x;
                        x = (c2 - c1) / (tan1 - tan2);
                        y = tan1 * x + c1;
                    }
                    else
                    {
                        x = ele2.startJ.x;
                        y = tan1 * x + c1;
                    }
                }
                else
                {
                    c2 = ele2.startJ.y - tan2 * ele2.startJ.x;
                    x = ele1.startJ.x;
                    y = tan2 * x + c2;
                }
            }
            // Number 0 for an ordinary hinge or -8 for bars on one line; mark says whether x and y
            // are a point or a direction.
            Geo_Joint jo = new Geo_Joint(number,mark,x,y);
            return jo;
        }

        //合并两个刚片，连接方式不同添加的杆件操作元素不同
        public void merge2Objects(OperationObject rgo1, OperationObject rgo2, Geo_Joint intersectVertex, params OperationElement[] eles)
        {
            // Builds the merged body from both bodies' bars, contained joints and interface
            // joints, adds the linking bars while taking them out of operationEles, then replaces
            // the two bodies with it in operationObjs.
            OperationObject temp = new OperationObject(rgo1, rgo2);
            temp.containedVes.AddRange(rgo1.containedVes);
            temp.containedVes.AddRange(rgo2.containedVes);
            temp.interfaceVes.AddRange(rgo1.interfaceVes);
            temp.interfaceVes.AddRange(rgo2.interfaceVes);
            // Both bodies list the shared joint, so one copy is dropped. It stays an interface of
            // the merged body, as a third body may hang on the same joint.
            if (intersectVertex != null)
            {
                temp.containedVes.Remove(intersectVertex);
                temp.interfaceVes.Remove(intersectVertex);
            }
           
            foreach (var ele in eles)
            {
                temp.containedEles.Add(ele);
                operationEles.Remove(ele);
            }
            operationObjs.Remove(rgo1);
            operationObjs.Remove(rgo2);
            operationObjs.Add(temp);
        }
        /// <summary>
        ///合并三个刚片
        /// </summary>
        /// <param name="rgo1"></param>
        /// <param name="rgo2"></param>
        /// <param name="rgo3"></param>
        /// <returns></returns>
        public OperationObject merge3Objects(OperationObject rgo1, OperationObject rgo2, OperationObject rgo3)
        {
            // Joins three bodies: bars come from the constructor, interface joints are added once
            // each even when shared, and the result replaces the three bodies at the end of
            // operationObjs and is returned so the caller can add the linking bars.
            OperationObject temp = new OperationObject(rgo1, rgo2, rgo3);
            foreach (var vertex in rgo1.interfaceVes)
            {
                if (!temp.interfaceVes.Contains(vertex))
                {
                    temp.interfaceVes.Add(vertex);
                }
            }
            foreach (var vertex in rgo2.interfaceVes)
            {
                if (!temp.interfaceVes.Contains(vertex))
                {
                    temp.interfaceVes.Add(vertex);
                }
            }
            foreach (var vertex in rgo3.interfaceVes)
            {
                if (!temp.interfaceVes.Contains(vertex))
                {
                    temp.interfaceVes.Add(vertex);
                }
            }
            //删除记录的operation刚片
            operationObjs.Remove(rgo1);
            operationObjs.Remove(rgo2);
            operationObjs.Remove(rgo3);
            operationObjs.Add(temp);
            return temp;
        }
        //判断刚片是否相连--相连存在关节点
        public static bool isIntersection(Geo_RigidObject rgo1, Geo_RigidObject rgo2,out Geo_Joint intersectionVertex)
        {
            // Finds the first interface joint the two bodies share, compared by reference and
            // trying rgo1's joints in order; gives null and false when there is none.
            foreach (var joint1 in rgo1.interfaceVes)
            {
                foreach (var joint2 in rgo2.interfaceVes)
                {
                    if (joint1 == joint2)
                    {
                        intersectionVertex = joint1;
                        return true;
                    }
                }
            }
            intersectionVertex = null;
            return false;

        }
        //判断刚片相连得到的交点是否处于杆件的延长线上
        //如果点时虚线并且tag为-8就换成交点
        public static bool isCrossJointAndEle(Geo_Element ele, ref Geo_Joint vertex)
        {
            //通过两个相连的杆件求得理想铰
            if (vertex.no == -8)
            {
                // Bars on one line: a line through two points of the recorded line is built, at x
                // 0 and 3, or at y 0 and 5 when vertical, and vertex is replaced by its crossing
                // with ele; this case always reports a cross. Slope 2 and intercept 1 give the
                // points (0, 1) and (3, 7).
                Geo_Element mdEle = new Geo_Element(-1);
                if (vertex.y == -10000)//竖直
                {
                    mdEle.startJ.x = vertex.x;
                    mdEle.startJ.y = 0;
                    mdEle.endJ.x = vertex.x;
                    mdEle.endJ.y = 5;
                }
                else
                {
                    mdEle.startJ.x = 0;
                    mdEle.startJ.y = vertex.y;
                    mdEle.endJ.x = 3;
                    mdEle.endJ.y = 3 * vertex.x + vertex.y;
                }
                vertex = virtualHinge(ele, mdEle);
                return true;//都当作相交情形进行分析
            }
            else
            {
                if (vertex.mark == false)
                {
                    // A point hinge lies on the bar when it fits the bar's line within Eps: bar
                    // (0,0)-(2,2) gives y = x, so (3, 3) crosses and (3, 4) does not; a vertical
                    // bar compares x only.
                    double temp1 = ele.startJ.x - ele.endJ.x;
                    if (temp1 != 0)//存在斜率情况
                    {
                        double ke = (ele.startJ.y - ele.endJ.y) / temp1;
                        double b = ele.startJ.y - ke * ele.startJ.x;
                        double c = vertex.x * ke + b;
                        if (isEqual(c, vertex.y))
                        {
                            return true;
                        }
                    }
                    else //杆件是竖直杆件
                    {
                        if (isEqual(ele.startJ.x, vertex.x))
                        {
                            return true;
                        }
                    }

                }
                else
                {
                    // A direction hinge crosses when its slope matches the bar's stored direction.
                    return isEqual(tanofAngle(vertex.x, vertex.y), ele.direction);
                }
            }
            return false;
        }
        //判断刚片是否构成操作连接元素
        public bool isEleForRigidObject(Geo_RigidObject rgo)
        {
            // A body touching the rest at exactly two joints acts like one bar between them, which
            // is how setOperationInfo uses this test.
            if (rgo.interfaceVes.Count() != 2)
            {
                return false;
            }
            return true;
        }
        //删除二元体
        //递归的退出条件是瞬变或者没有可以删除的二元体
        public JudgeOfElements deleteBinaryElement()
        {
            // Removes the first binary pair found: its two bars are recorded with
            // addBinaryElement, then the joint and its bars are deleted. The method returns right
            // after deleting, so the foreach never advances over the changed vertices list. A
            // transient pair is also removed before TransientElement is returned.
            JudgeOfElements isTransient = JudgeOfElements.FalseElement;
                foreach (var vertex in vertices)
                {
                    Geo_Element ele1;
                    Geo_Element ele2;
                    isTransient = isBinaryElement(vertex, out ele1,out ele2);
                    if (isTransient == JudgeOfElements.TransientElement)
                    {
                        addBinaryElement(ele1, ele2);
                        deleteVertex(vertex);
                        return JudgeOfElements.TransientElement;
                    }
                    else if (isTransient == JudgeOfElements.TrueElement)
                    {

                        addBinaryElement(ele1, ele2);
                        deleteVertex(vertex);
                        return JudgeOfElements.TrueElement;
                    }
                }
                return isTransient;
        }
        //识别刚片
        //没有构成刚片的顶点认定为单刚片
        //但如果存在二元体杆件则不合理
        public JudgeOfElements findRigidObjects()
        {
            // Starting from each joint in turn, grows one body through rigid connections and keeps
            // it if it gained a bar. findRigidObject bumps rigidNo on a fresh body's first bar, so
            // rgo.no differing from rigidNo means a bar was added, and the body then takes the new
            // count. The first kept body is numbered 1, and a start joint whose bars are all taken
            // adds nothing.
            JudgeOfElements status = JudgeOfElements.FalseElement;
            Queue<Geo_Joint> vertexQueue = new Queue<Geo_Joint>();
            int rigidNo = 0;
            foreach (var tempV in vertices)
            {
                oldQueue = new Queue<Geo_Joint>();
                vertexQueue.Enqueue(tempV);
                Geo_RigidObject rgo = new Geo_RigidObject(rigidNo);
                while (vertexQueue.Count() != 0)
                {

                    findRigidObject(ref vertexQueue, ref rgo, ref rigidNo);
                }
                //认可存在的情况
                if (rgo.no != rigidNo)
                {
                    status = JudgeOfElements.TrueElement;
                    rgo.no = rigidNo;
                    rigidObjects.Add(rgo);
                    status = JudgeOfElements.TrueElement;
                }

            }
            //找到刚片顶点
            setVesAndInterfaceForRigid();
            return status;
        }
        //辨别铰
        public JudgeOfElements findHingeObjects()
        {
            // Looks for triangles of hinged bars: each untagged bar with link code 1001 is passed
            // to findHingeObject, which needs a third joint hinged to both ends by two untagged,
            // non-parallel bars. Found triangles become hinge bodies numbered 1001, 1002 and so
            // on, absorb binary pairs hung on them, and setIntrefaceForHinge marks their interface
            // joints at the end.
            JudgeOfElements status = JudgeOfElements.FalseElement;
            JudgeOfElements hingeStatus;
            int hingeNo = 1001;
            foreach (var ele in elements)
            {
                if (ele.tag)
                {
                    continue;
                }
                else if (ele.modofLink == 1001)
                {
                    Geo_RigidObject hingeObject = new Geo_RigidObject();
                    hingeStatus = findHingeObject(ele.startJ, ele.endJ, ref hingeObject);
                    if (hingeStatus == JudgeOfElements.TrueElement)
                    {
                        hingeObject.containedEles.Add(ele);
                        ele.tag = true;
                        hingeObject.containedVes.Add(ele.startJ);
                        hingeObject.containedVes.Add(ele.endJ);
                        hingeObject.no = hingeNo;
                        hingeNo++;
                        hingeObjects.Add(hingeObject);
                        status = JudgeOfElements.TrueElement;
                        findBinaryElementInHingeObject(ref hingeObject);
                    }
                }
            }
            setIntrefaceForHinge();
            return status;
        }

        /// <summary>
        /// Searches for a joint with one bar hinged at both ends to vertex1 and another to vertex2,
        /// both untagged and not parallel. On success both bars are tagged and added, with that
        /// joint, to the body and TrueElement is returned at once, so only the first such joint is
        /// taken.
        /// </summary>
        public JudgeOfElements findHingeObject(Geo_Joint vertex1, Geo_Joint vertex2, ref Geo_RigidObject hingeObject)
        {
            JudgeOfElements status = JudgeOfElements.FalseElement;
            for (var node = vertex1.gRelativeJs.first; node != null; node = node.next)
            {
                if (node.link1 == 1 && node.link2 == 1)
                {
                    Geo_Joint vertex1Next = findJointWithNo(node.value);
                    for (var node2 = vertex1Next.gRelativeJs.first; node2 != null; node2 = node2.next)
                    {
                        if (node2.link1 == 1 && node2.link2 == 1)
                        {
                            if (node2.value == vertex2.no)
                            {
                                Geo_Element ele = findElementWithEleNo(node.eleNo);
                                Geo_Element ele2 = findElementWithEleNo(node2.eleNo);
                                if (ele.tag || ele2.tag)
                                {
                                    continue;
                                }
                                if (isEqual(ele.direction, ele2.direction))
                                {
                                    continue;
                                }
                                status = JudgeOfElements.TrueElement;
                                hingeObject.containedEles.Add(ele);
                                hingeObject.containedEles.Add(ele2);
                                hingeObject.containedVes.Add(findJointWithNo(node.value));
                                ele.tag = true;
                                ele2.tag = true;
                                return status;
                            }
                        }

                    }
                }
            }
            return status;
        }
        /// <summary>
        /// For every pair of the body's joints looks for a new joint hinged to both, a binary pair
        /// on the body, and absorbs it; each success calls itself again so the new joint takes
        /// part. The first success shifts the number by 3000, so 1001 becomes 4001 and the test
        /// below 4000 stops any second shift. The returned status is that of the last pair tried.
        /// </summary>
        public JudgeOfElements findBinaryElementInHingeObject(ref  Geo_RigidObject hingeObject)
        {
            JudgeOfElements status = JudgeOfElements.FalseElement;
            Queue<Geo_Joint> vertexQueue = new Queue<Geo_Joint>();
            foreach (var v in hingeObject.containedVes)
            {
                vertexQueue.Enqueue(v);
            }
            while (vertexQueue.Count() != 0)
            {
                var v1 = vertexQueue.Dequeue();
                foreach (var v2 in vertexQueue)
                {
                    status = findHingeObject(v1, v2, ref hingeObject);
                    if (status == JudgeOfElements.TrueElement)
                    {
                        if (hingeObject.no < 4000)
                        {
                            hingeObject.no = hingeObject.no + 3000;
                        }
                        findBinaryElementInHingeObject(ref hingeObject); //从铰接处检查元素
                    }
                }
            }
            return status;
        }

        //二元体在大地刚片的情况，查找与大地刚片相连的刚片，将其并入大地刚片
        public JudgeOfElements findBinaryElementInEarthObject()
        {
            // Same absorption for ground, through findHingeObject2 so the new joint also becomes a
            // ground interface joint; ground number -1 becomes 1999 on the first absorption.
            if (earthObject.no == 0)
            {
                return JudgeOfElements.FalseElement;
            }
            JudgeOfElements status = JudgeOfElements.FalseElement;
            Queue<Geo_Joint> vertexQueue = new Queue<Geo_Joint>();
            foreach (var v in earthObject.interfaceVes)
            {
                vertexQueue.Enqueue(v);
            }
            while (vertexQueue.Count() != 0)
            {
                var v1 = vertexQueue.Dequeue();
                foreach (var v2 in vertexQueue)
                {
                    status = findHingeObject2(v1, v2, ref earthObject);
                    if (status == JudgeOfElements.TrueElement)
                    {
                        if (earthObject.no == -1)
                        {
                            earthObject.no = earthObject.no + 2000;
                        }

                        findBinaryElementInEarthObject(); //从铰接处检查元素
                    }
                }
            }
            return status;

        }
        //在刚片的交接处判断二元体
        public void findBinaryElementInRigidObjects()
        {
            // Runs the same absorption on each rigid body; a body absorbing a pair is shifted by
            // 3000 once, so body 2 becomes 3002.
            for (int i = 0; i < rigidObjects.Count(); i++)
            {
                Geo_RigidObject rgo1 = rigidObjects[i];
                findBinaryElementInRigidObject(ref rgo1);
            }
        }
        /// <summary>
        /// Pair scan works as in findBinaryElementInHingeObject, but through findHingeObject2 and
        /// over interface joints.
        /// </summary>
        public JudgeOfElements findBinaryElementInRigidObject(ref  Geo_RigidObject rigidObject)
        {
            JudgeOfElements status = JudgeOfElements.FalseElement;
            Queue<Geo_Joint> vertexQueue = new Queue<Geo_Joint>();
            foreach (var v in rigidObject.interfaceVes)
            {
                vertexQueue.Enqueue(v);
            }
            while (vertexQueue.Count() != 0)
            {
                var v1 = vertexQueue.Dequeue();
                foreach (var v2 in vertexQueue)
                {
                    status = findHingeObject2(v1, v2, ref rigidObject);
                    if (status == JudgeOfElements.TrueElement)
                    {
                        if (rigidObject.no < 3000)
                        {
                            rigidObject.no = rigidObject.no + 3000;
                        }
                        findBinaryElementInRigidObject(ref rigidObject); //从铰接处检查元素
                    }
                }
            }
            return status;
        }
        /// <summary>
        /// Same search as findHingeObject, but the found joint is added to the body's interface
        /// joints as well as its contained joints, so later scans and the rules can attach to it.
        /// </summary>
        public JudgeOfElements findHingeObject2(Geo_Joint vertex1, Geo_Joint vertex2, ref Geo_RigidObject rigidOrEarthObject)
        {
            JudgeOfElements status = JudgeOfElements.FalseElement;
            for (var node = vertex1.gRelativeJs.first; node != null; node = node.next)
            {
                if (node.link1 == 1 && node.link2 == 1)
                {
                    Geo_Joint vertex1Next = findJointWithNo(node.value);
                    for (var node2 = vertex1Next.gRelativeJs.first; node2 != null; node2 = node2.next)
                    {
                        if (node2.link1 == 1 && node2.link2 == 1)
                        {
                            if (node2.value == vertex2.no)
                            {
                                Geo_Element ele = findElementWithEleNo(node.eleNo);
                                Geo_Element ele2 = findElementWithEleNo(node2.eleNo);
                                if (ele.tag || ele2.tag)
                                {
                                    continue;
                                }
                                if (isEqual(ele.direction, ele2.direction))
                                {
                                    continue;
                                }
                                status = JudgeOfElements.TrueElement;
                                rigidOrEarthObject.containedEles.Add(ele);
                                rigidOrEarthObject.containedEles.Add(ele2);
                                Geo_Joint tempJoint = findJointWithNo(node.value);
                                rigidOrEarthObject.interfaceVes.Add(tempJoint);
                                rigidOrEarthObject.containedVes.Add(tempJoint);
                                ele.tag = true;
                                ele2.tag = true;
                                return status;
                            }
                        }

                    }
                }
            }
            return status;

        }

        //识别刚片时检查刚结节点周围的杆件是否都含有其他交接处，
        //如果含有，复制一边同节点，将其连接部分进行分割
        //对刚片内部顶点向外扩展
        //顶点作为关联
        public JudgeOfElements findRigidObject(ref Queue<Geo_Joint> vertexQueue, ref Geo_RigidObject rgo, ref int i)
        {
            // One breadth-first step: each joint of vertexQueue is marked visited, each untagged
            // bar with link code 0 at that joint goes into rgo and is tagged, and the far joint is
            // queued only when the bar is rigid at both ends and the joint is unvisited.
            // vertexQueue is replaced by the next level, so the caller loops until it comes back
            // empty; a bar rigid here but hinged at its far end joins without spreading the body.
            JudgeOfElements status = JudgeOfElements.FalseElement;
            var newJointQueue = new Queue<Geo_Joint>();
            foreach (var oneJoint in vertexQueue)
            {
                if (!oldQueue.Contains(oneJoint))
                {
                    oldQueue.Enqueue(oneJoint);
                }
            }
            if (vertexQueue.Count() == 0)
            {
                return status; //认为没有刚片
            }
            foreach (var vertex in vertexQueue)
            {
                for (var node = vertex.gRelativeJs.first; node != null; node = node.next)
                {
                    // The bar is looked up by its two end joints, so the first bar in elements
                    // between them is the one taken.
                    Geo_Element ele = findElementWithJointNo(vertex.no, node.value);
                    if (ele.tag)
                    {
                        continue;
                    }
                    //如果关联关节点是刚结点
                    if (node.link1 == 0)
                    {
                        Geo_Joint tempJoint = findJointWithNo(node.value);
                        if (!oldQueue.Contains(tempJoint))
                        {
                            if (!newJointQueue.Contains(tempJoint))
                            {
                                if (node.link2 == 0)//入队条件
                                {
                                    newJointQueue.Enqueue(tempJoint);
                                }
                            }
                        }
                        status = JudgeOfElements.TrueElement;
                        rgo.containedEles.Add(ele);
                        ele.tag = true;
                        // Only the first bar added to a fresh body advances the caller's counter,
                        // which findRigidObjects reads as the sign that the body is kept.
                        if (rgo.no == i)
                        {
                            i = i + 1;
                        }
                    }
                }
            }
            vertexQueue = newJointQueue;
            return status;
        }
        //把IntefaceVertex（刚片交接处）和VertexInRigid（刚片内顶点）加入刚片类
        public void setVesAndInterfaceForRigid()
        {
            // Contained joints are the ends of the body's bars, each once. A joint becomes an
            // interface when any bar at it leads outside the body or meets it with a non-zero link
            // code, that is anything other than a rigid connection.
            foreach (var rgo in rigidObjects)
            {
                var rgoE = rgo.containedEles;
                foreach (var tempEle in rgoE)
                {
                    var vs = rgo.containedVes;
                    if (!vs.Contains(tempEle.startJ))
                    {
                        vs.Add(tempEle.startJ);
                    }
                    if (!vs.Contains(tempEle.endJ))
                    {
                        vs.Add(tempEle.endJ);
                    }
                }
                foreach (var v in rgo.containedVes)
                {
                    bool isInterface = false;
                    for (var node = v.gRelativeJs.first; node != null; node = node.next)
                    {
                        var v1 = findJointWithNo(node.value);
                        if (!rgo.containedVes.Contains(v1))
                        {
                            isInterface = true;
                            break;
                        }
                        else if (node.link1 != 0)
                        {
                            isInterface = true;
                            break;
                        }
                    }
                    if (isInterface)
                    {
                        rgo.interfaceVes.Add(v);
                    }
                }
            }
        }
        //把IntefaceVertex（刚片交接处）和VertexInRigid（刚片内顶点）加入铰类
        public void setIntrefaceForHinge()
        {
            // A hinge body joint becomes an interface when it is a ground interface joint or has a
            // neighbour outside the body; a joint with an empty adjacency list never does, since
            // the ground test sits inside the loop.
            foreach (var rgo in hingeObjects)
            {
                foreach (var v in rgo.containedVes)
                {
                    bool isInterface = false;
                    for (var node = v.gRelativeJs.first; node != null; node = node.next)
                    {
                        //深度优先遍历一个节点等于广度遍历
                        if (earthObject != null &&earthObject.interfaceVes.Contains(v))
                        {
                            isInterface = true;
                            break;
                        }
                        Geo_Joint v1 = findJointWithNo(node.value);
                        if (!rgo.containedVes.Contains(v1))
                        {
                            isInterface = true;
                            break;
                        }
                    }
                    if (isInterface)
                    {
                        rgo.interfaceVes.Add(v);
                    }
                }
            }
        }
        #region psm
        //判断joint是都相连两个元素，分别返回相连的两个元素
        public JudgeOfElements isBinaryElement(Geo_Joint joint, out Geo_Element element1, out Geo_Element element2)
        {
            // A binary pair is a joint that is not a support and has exactly two bars; the bars
            // are found through the first two adjacency nodes and judged by isBinaryElementHelper.
            element1 = null;
            element2 = null;
            if (!joint.isSupport)
            {
                if (countDegrees(joint) == 2)
                {
                    element1 = findElementWithJointNo(joint.no, joint.gRelativeJs.first.value);
                    element2 = findElementWithJointNo(joint.no, joint.gRelativeJs.first.next.value);
                    if (element1 != null && element2 != null)
                    {
                        return isBinaryElementHelper(element1, element2);
                    }
                }
            }
            return JudgeOfElements.FalseElement;
        }
        /// <summary>
        /// Number of adjacency nodes, that is of bars touching the joint; an empty list gives 0.
        /// </summary>
        public int countDegrees(Geo_Joint joint)
        {
            int number = 0;
            var node = joint.gRelativeJs.first;
            if (node == null)
            {
                return number;
            }
            for (; node != null; node = node.next)
            {
                number++;
            }
            return number;
        }
        /// <summary>
        /// Finds the first bar joining the two joint numbers in either direction, or null when none
        /// does.
        /// </summary>
        public Geo_Element findElementWithJointNo(int no1, int no2)
        {
            foreach (var element in elements)
            {
                if (element.startJ.no == no1)
                {
                    if (element.endJ.no == no2)
                    {
                        return element;
                    }
                }
                else
                {
                    if (element.startJ.no == no2 && element.endJ.no == no1)
                    {
                        return element;
                    }
                }
            }
            return null; //可能衍生为异常
        }
        /// <summary>
        /// Linear search by bar number over the working list, so removed bars are not found.
        /// </summary>
        public Geo_Element findElementWithEleNo(int no)
        {
            foreach (var element in elements)
            {
                if (element.no == no)
                {
                    return element;
                }
            }
            return null; //可能衍生为异常
        }
        /// <summary>
        /// Linear search by joint number over the working list, virtual joints included.
        /// </summary>
        public Geo_Joint findJointWithNo(int no)
        {
            foreach (var vertex in vertices)
            {
                if (vertex.no == no)
                {
                    return vertex;
                }
            }
            return null; //可能衍生为异常
        }
        /// <summary>
        /// Clears the tag of every bar in the working list.
        /// </summary>
        public void clearAllElmentsTag()
        {
            foreach (var element in elements)
            {
                element.tag = false;
            }
        }
        /// <summary>
        /// Resets mark on every working joint.
        /// </summary>
        public void clearAllJointsTag()
        {
            foreach (var joint in vertices)
            {
                joint.mark = false;
            }
        }
        /// <summary>
        /// Clears tags on operation elements only; bars already inside bodies keep theirs.
        /// </summary>
        public void clearAllElmentsTagInOp()
        {
            foreach (var ele in operationEles)
            {
                ele.tag = false;
            }
        }
        /// <summary>
        /// Checks that three consecutive entries equal 2: indexes 0 to 2 when isFront, else 3 to 5,
        /// so the array needs at least 3 or 6 entries; {2,2,2,1,0,0} passes at the front and fails
        /// at the back.
        /// </summary>
        public static bool isAll2InArray(int[] array, bool isFront)
        {
            //扫描前半部分2后半部分
            int mid = 0;
            if (!isFront)
            {
                mid = 3;
            }
            for (int i = mid; i < mid + 3; i++)
            {
                if (array[i] != 2)
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        ///判断二元体
        /// </summary>
        /// <param name="ele1"></param>
        /// <param name="ele2"></param>
        /// <returns></returns>
        public static JudgeOfElements isBinaryElementHelper(Geo_Element ele1, Geo_Element ele2)
        {
            // Both bars must carry link code 1001; equal directions within Eps then make the pair
            // transient, since two bars on one line cannot fix their joint, and differing
            // directions make it a proper binary pair.
            if (ele1.modofLink != 1001 || ele2.modofLink != 1001)
            {
                return JudgeOfElements.FalseElement;
            }
            if (isEqual(ele1.direction, ele2.direction))
            {
                return JudgeOfElements.TransientElement;
            }
            else
            {
                return JudgeOfElements.TrueElement;
            }
        }

        #endregion

        #region 改错用的
        /// <summary>
        /// Text of the ground body when present, otherwise of the first rigid body when there are
        /// more than one, otherwise of the hinge list when it holds more than one; else empty.
        /// </summary>
        public override string ToString()
        {
            string returnValue = string.Empty;
            if (earthObject != null)
            {
                returnValue += earthObject.ToString();
            }
            else if (rigidObjects.Count > 1)
            {
                returnValue += rigidObjects[0].ToString();
            }
            else if (hingeObjects.Count > 1)
            {
                returnValue += hingeObjects.ToString();
            }
            return returnValue;
        }
        #endregion
        #region  截取字符
        //截取数字的前n位并返回
        private static int cutOutForward(int number, int n)
        {
            // Integer division by 10^n drops the last n digits: cutOutForward(1001, 3) is 1 and
            // cutOutForward(12, 3) is 0.
            int mod = (int)System.Math.Pow(10, n);
            int returnValue = number / mod;
            return returnValue;
        }
        //截取数字的后n位并返回
        private static int cutOutBackward(int number, int n)
        {
            // Remainder by 10^n keeps the last n digits: cutOutBackward(1001, 3) is 1 and
            // cutOutBackward(1000, 3) is 0.
            int mod = (int)System.Math.Pow(10, n);
            int returnValue = number % mod;
            return returnValue;
        }
        #endregion
        //算法辅助函数
        #region aux
        public static double tanofAngle(double x, double y)
        {
            // Slope y / x of a vector, with two codes for x = 0: 10000 when y is 0 as well, and
            // -10000 for a vertical vector; tanofAngle(2, 4) is 2 and tanofAngle(0, 3) is -10000.
            if (x != 0)
            {
                return y / x;
            }
            else if (x == 0 && y == 0)
            {
                return 10000; //点时同一点
            }
            else
            {
                return -10000; //竖直
            }

        }

        /// <summary>
        /// True when the values differ by less than Eps in absolute terms, with no scaling, so
        /// large coordinates get the same margin as small ones.
        /// </summary>
        public static bool isEqual(double a, double b)
        {
            return System.Math.Abs(b - a) <  Eps;

        }

        /// <summary>
        ///辅助方法，删除和恢复点对于元素的约束关系
        /// </summary>
        /// <param name="vertex"></param>
        public void deleteVertex(Geo_Joint vertex)
        {
            // Deletes every bar listed in the joint's adjacency list through deleteElement, then
            // drops the joint from vertices.
            var gList = vertex.gRelativeJs;
            for (var i = gList.first; i != null; i = i.next)
            {
                var element = findElementWithEleNo(i.eleNo);
                deleteElement(element);
            }
            vertices.Remove(vertex);
        }
        /// <summary>
        /// Looks the bar up again by number in the working list, calls deleteJoint with that number
        /// on both end joints and removes it; the bar must still be in elements.
        /// </summary>
        public void deleteElement(Geo_Element element)
        {
            var no = element.no;
            var eleRecord = findElementWithEleNo(no);
            eleRecord.startJ.deleteJoint(no);
            eleRecord.endJ.deleteJoint(no);
            elements.Remove(eleRecord);

        }
        /// <summary>
        /// Recreates a bar from its number, resolving both ends by number in the current joint
        /// list, and puts a node for it at the front of both adjacency lists with link codes split
        /// as in setGeoList; both end joints must still be in vertices.
        /// </summary>
        public void recoverElement(Geo_Element element)
        {
            var newEle = new Geo_Element(element.no);
            elements.Add(newEle);
            newEle.startJ = findJointWithNo(element.startJ.no);
            newEle.endJ = findJointWithNo(element.endJ.no);
            var tempNode = new GNode(newEle.endJ.no, element.no, cutOutForward(element.modofLink,3), cutOutBackward(element.modofLink,3));
            var tempGList = newEle.startJ.gRelativeJs.first;
            newEle.startJ.gRelativeJs.first = tempNode;
            tempNode.next = tempGList;
            tempNode = new GNode(newEle.startJ.no, newEle.no, cutOutBackward(element.modofLink,3), cutOutForward(element.modofLink,3));
            tempGList = newEle.endJ.gRelativeJs.first;
            newEle.endJ.gRelativeJs.first = tempNode;
            tempNode.next = tempGList;
        }
        /// <summary>
        /// Records the removed bars as one body in binaryElements, creating the list on first use.
        /// </summary>
        public void addBinaryElement(params Geo_Element[] eles)
        {
            if (binaryElements == null)
            {
                binaryElements = new List<Geo_RigidObject>();
            }
            Geo_RigidObject binaryEleObject = new Geo_RigidObject(eles);
            binaryElements.Add(binaryEleObject);
        }
        
        /// <summary>
        /// Deep copy made by serializing the whole object graph to memory with BinaryFormatter and
        /// reading it back; every reachable type must carry Serializable or Serialize throws, and
        /// the copy shares no joints or bars with the original.
        /// </summary>
        public GraphMethod Clone()
        {
            MemoryStream stream = new MemoryStream();
            BinaryFormatter serializer = new BinaryFormatter();
            serializer.Serialize(stream, this);
            stream.Position = 0;
            return serializer.Deserialize(stream) as GraphMethod;
        }

        /// <summary>
        /// Returns the record of the virtual bar with this number, or null for a drawn bar;
        /// addEleInfos is created by solveGeometricComposition.
        /// </summary>
        public GraphMethod.AddElementInfo findAddElementInfo(int elemNo)
        {
            foreach (var info in addEleInfos)
            {
                if (info.elemNo == elemNo)
                {
                    return info;
                }
            }
            return null;
        }
        #endregion

    }
}
