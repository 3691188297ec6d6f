/*
 * Builds the joint list and degree-of-freedom numbering for a frame drawn from DrawMember and
 * DrawVertex objects. Each MemberInfo handles its member's two ends in order, start then end. For
 * each end it looks up that vertex's VertexInfo and calls setInfo, which either reuses a joint
 * already made at that vertex or appends a new Joint to the shared list, returning its 1-based
 * position in i or j. Unrestrained slots of new joints take numbers from the static counter
 * deltaCount, while slots restrained by the vertex's support type get 0, so the numbering depends
 * on the order in which members are processed. VertexInfo holds per-vertex state shared across
 * members: the first rigid and first hinged joint made there, and the 0-based joint position each
 * attached member uses.
 */
using System.Collections.Generic;
using Database;
using AlgorithmUsingPostMethod;
namespace Transition
{
    /// <summary>
    /// Holds one member together with the joint positions of its two ends; constructing it changes
    /// the joints list, the static counter and the VertexInfo objects of both end vertices.
    /// </summary>
    public class MemberInfo
    {
        /// <summary>
        /// Next free degree-of-freedom number, starting at 1. It is static, so it runs on across
        /// every MemberInfo built; each unrestrained slot of a new joint takes the current value
        /// and advances it, while 0 is kept for restrained slots.
        /// </summary>
        public static int deltaCount = 1;

        /// <summary>
        /// The member this object describes; setVertexJoIndxs also uses it as the key it looks up
        /// in each end vertex's member list.
        /// </summary>
        public DrawMember member;

        /// <summary>
        /// 1-based position in the joints list of the joint at the start vertex (the joint is
        /// joints[i - 1]), or 0 when setInfo reaches a default case; j is the same for the end
        /// vertex.
        /// </summary>
        public int i;
        public int j;

        public Element element;
        
        public MemberInfo( DrawMember m, List<Joint> joints,
            VertexInfo[] vertexInfos)
        {
            // Assigned before setInfo runs because setVertexJoIndxs finds this member in the
            // vertex's member list by comparing against this field.
            member = m;
            // The start end is resolved before the end end, so when both ends need new joints the
            // start joint gets the lower list position and the lower counter values.
            // findCurrentLinkInMember supplies the link type at that vertex, which picks the
            // branch in setInfo.
            var currentInfo = findVertexInfo(member.startVertex, vertexInfos);
            setInfo(member.startVertex.findCurrentLinkInMember(member), currentInfo, joints, out i);
            currentInfo = findVertexInfo(member.endVertex, vertexInfos);
            setInfo(member.endVertex.findCurrentLinkInMember(member), currentInfo, joints, out j);
        }

        /// <summary>
        /// Linear search by == over vertexInfos, returning the first match or null. The constructor
        /// passes the result straight to setInfo, which reads currentInfo.vertex, so each end
        /// vertex of the member needs a VertexInfo in the array or a NullReferenceException
        /// follows.
        /// </summary>
        public VertexInfo findVertexInfo(DrawVertex currentV, VertexInfo[] vertexInfos)
        {
            foreach(var vertexInfo in vertexInfos)
            {
                if (vertexInfo.vertex == currentV)
                    return vertexInfo;
            }
            return null;
        }

        /// <summary>
        /// Chooses or creates the joint for one member end and returns its 1-based list position in
        /// index. The outer switch on the support type fixes which of a new joint's three slots get
        /// 0 instead of a counter value; the inner switch on the link type decides reuse. Rigid
        /// links at a vertex share one joint, recorded in rigidJoIndex. Each hinged link gets a new
        /// joint, built from an existing joint's GDOF plus one fresh number when one is already
        /// there. Any support or link value not listed gives index 0 and writes nothing.
        /// </summary>
        public void setInfo(MemberLink currentLink, VertexInfo currentInfo, List<Joint> joints, out int index)
        {
            var vertex = currentInfo.vertex;
            // A free link never shares: it always gets a new joint with three fresh numbers,
            // whatever the support, and is not recorded in rigidJoIndex or hingeJoIndex, so later
            // members at the vertex cannot reuse it. Example: with deltaCount at 1 the joint gets
            // 1, 2, 3 (C# evaluates arguments left to right) and deltaCount is left at 4.
            if (currentLink == MemberLink.Free)
            {
                var joint = new Joint((double)vertex.x, (double)vertex.y, deltaCount++, deltaCount++, deltaCount++);
                joints.Add(joint);
                // index is the list count after Add, so it is 1-based: the joint just added is
                // joints[index - 1].
                index = joints.Count;
                setVertexJoIndxs(currentInfo, index);
                return;
            }
            switch (vertex.supportType)
            {
                // With no support, a first joint at the vertex takes three fresh numbers.
                case SupportType.NoSupport:
                    switch (currentLink)
                    {
                        case MemberLink.Rigid:
                            // The first rigid member at a vertex creates the joint, and every
                            // later rigid member at the same vertex gets that same index, so all
                            // rigidly linked members there share one joint.
                            if (currentInfo.rigidJoIndex == -1)
                            {
                                if (currentInfo.hingeJoIndex == -1)
                                {
                                    var joint = new Joint((double)vertex.x, (double)vertex.y, deltaCount++, deltaCount++, deltaCount++);
                                    joints.Add(joint);
                                    index = joints.Count;
                                    currentInfo.rigidJoIndex = index;
                                }
                                else
                                {
                                    // A hinged joint already exists here, so this joint takes that
                                    // joint's GDOF and one fresh number. Example: hinged joint at
                                    // position 1 made with 1, 2, 3 and deltaCount at 4; this joint
                                    // gets joints[0].GDOF and 4, becomes position 2, and
                                    // deltaCount ends at 5.
                                    var joint = new Joint((double)vertex.x, (double)vertex.y,joints[currentInfo.hingeJoIndex - 1].GDOF, deltaCount++);
                                    joints.Add(joint);
                                    index = joints.Count;
                                    currentInfo.rigidJoIndex = index;
                                }
                            }
                            else
                            {
                                // Reuse: no joint is added and no counter value is consumed.
                                index = currentInfo.rigidJoIndex;
                            }
                            setVertexJoIndxs(currentInfo, index);
                            break;
                        case MemberLink.Hinged:
                            // Only the first hinged member at the vertex sets hingeJoIndex; later
                            // hinged members take the else branch below.
                            if (currentInfo.hingeJoIndex == -1)
                            {
                                if (currentInfo.rigidJoIndex == -1)
                                {
                                    var joint = new Joint((double)vertex.x, (double)vertex.y, deltaCount++, deltaCount++, deltaCount++);
                                    joints.Add(joint);
                                    index = joints.Count;
                                    currentInfo.hingeJoIndex = index;
                                }
                                else
                                {
                                    // A rigid joint already exists, so the hinged joint is built
                                    // from its GDOF plus a fresh number, mirroring the rigid case
                                    // above.
                                    var joint = new Joint((double)vertex.x, (double)vertex.y, joints[currentInfo.rigidJoIndex - 1].GDOF, deltaCount++);
                                    joints.Add(joint);
                                    index = joints.Count;
                                    currentInfo.hingeJoIndex = index;
                                }
                            }
                            else
                            {
                                // A hinged member after the first still gets its own new joint,
                                // built from the GDOF of the first hinged joint because
                                // hingeJoIndex is not updated here. Example: first hinged joint at
                                // position 2, deltaCount at 5; this member gets a joint from
                                // joints[1].GDOF and 5 at position 3.
                                var joint = new Joint((double)vertex.x, (double)vertex.y, joints[currentInfo.hingeJoIndex - 1].GDOF, deltaCount++);
                                joints.Add(joint);
                                index = joints.Count;
                            }
                            // Every hinged member, whether its joint is the first or a later one,
                            // has its slot in joIndexs filled.
                            setVertexJoIndxs(currentInfo, index);
                            break;
                        default:
                            // Any other link value gives index 0, which matches no 1-based list
                            // position, and leaves joIndexs unchanged.
                            index = 0;
                            break;
                    }
                    break;
                // With a hinged support, the first two slots of a first joint are 0 and only the
                // third takes a counter value, for rigid and hinged links alike; the sharing rules
                // are the same as with no support.
                case SupportType.HingedSupport:
                    switch (currentLink)
                    {
                        case MemberLink.Rigid:
                            if (currentInfo.rigidJoIndex == -1)
                            {
                                if (currentInfo.hingeJoIndex == -1)
                                {
                                    var joint = new Joint((double)vertex.x, (double)vertex.y, 0, 0, deltaCount++);
                                    joints.Add(joint);
                                    index = joints.Count;
                                    currentInfo.rigidJoIndex = index;
                                }
                                else
                                {
                                    var joint = new Joint((double)vertex.x, (double)vertex.y,
                                        joints[currentInfo.hingeJoIndex - 1].GDOF, deltaCount++);
                                    joints.Add(joint);
                                    index = joints.Count;
                                    currentInfo.rigidJoIndex = index;
                                }
                            }
                            else
                            {
                                index = currentInfo.rigidJoIndex;
                            }
                            setVertexJoIndxs(currentInfo, index);
                            break;
                        case MemberLink.Hinged:
                            if (currentInfo.hingeJoIndex == -1)
                            {
                                if (currentInfo.rigidJoIndex == -1)
                                {
                                    var joint = new Joint((double)vertex.x, (double)vertex.y, 0, 0, deltaCount ++);
                                    joints.Add(joint);
                                    index = joints.Count;
                                    currentInfo.hingeJoIndex = index;
                                }
                                else
                                {
                                    var joint = new Joint((double)vertex.x, (double)vertex.y, joints[currentInfo.rigidJoIndex - 1].GDOF, deltaCount ++);
                                    joints.Add(joint);
                                    index = joints.Count;
                                    currentInfo.hingeJoIndex = index;
                                }
                            }
                            else
                            {
                                var joint = new Joint((double)vertex.x, (double)vertex.y, joints[currentInfo.hingeJoIndex - 1].GDOF, deltaCount ++);
                                joints.Add(joint);
                                index = joints.Count;
                            }
                            setVertexJoIndxs(currentInfo, index);
                            break;
                        default:
                            index = 0;
                            break;
                    }
                    break;
                // With a clamped support, a first rigid joint is 0, 0, 0 and consumes no counter
                // value, while a first hinged joint still gets a fresh third slot.
                case SupportType.ClampedSupport:
                    switch (currentLink)
                    {
                        case MemberLink.Rigid:
                            if (currentInfo.rigidJoIndex == -1)
                            {
                                if (currentInfo.hingeJoIndex == -1)
                                {
                                    var joint = new Joint((double)vertex.x, (double)vertex.y, 0, 0, 0);
                                    joints.Add(joint);
                                    index = joints.Count;
                                    currentInfo.rigidJoIndex = index;
                                }
                                else
                                {
                                    // Unlike every other support type, the number after the shared
                                    // GDOF is 0 here rather than a fresh counter value.
                                    var joint = new Joint((double)vertex.x, (double)vertex.y,
                                        joints[currentInfo.hingeJoIndex - 1].GDOF, 0);
                                    joints.Add(joint);
                                    index = joints.Count;
                                    currentInfo.rigidJoIndex = index;
                                }
                            }
                            else
                            {
                                index = currentInfo.rigidJoIndex;
                            }
                            setVertexJoIndxs(currentInfo, index);
                            break;
                        case MemberLink.Hinged:
                            if (currentInfo.hingeJoIndex == -1)
                            {
                                if (currentInfo.rigidJoIndex == -1)
                                {
                                    var joint = new Joint((double)vertex.x, (double)vertex.y, 0, 0, deltaCount++);
                                    joints.Add(joint);
                                    index = joints.Count;
                                    currentInfo.hingeJoIndex = index;
                                }
                                else
                                {
                                    var joint = new Joint((double)vertex.x, (double)vertex.y, joints[currentInfo.rigidJoIndex - 1].GDOF, deltaCount++);
                                    joints.Add(joint);
                                    index = joints.Count;
                                    currentInfo.hingeJoIndex = index;
                                }
                            }
                            else
                            {
                                var joint = new Joint((double)vertex.x, (double)vertex.y, joints[currentInfo.hingeJoIndex - 1].GDOF, deltaCount++);
                                joints.Add(joint);
                                index = joints.Count;
                            }
                            setVertexJoIndxs(currentInfo, index);
                            break;
                        default:
                            index = 0;
                            break;
                    }
                    break;
                // Only the first slot of a first joint is 0; the second and third take counter
                // values, for example 0, 4, 5 with deltaCount at 4, for rigid and hinged links
                // alike.
                case SupportType.MovableHingedXSupport:
                    switch (currentLink)
                    {
                        case MemberLink.Rigid:
                            if (currentInfo.rigidJoIndex == -1)
                            {
                                if (currentInfo.hingeJoIndex == -1)
                                {
                                    var joint = new Joint((double)vertex.x, (double)vertex.y, 0, deltaCount++, deltaCount++);
                                    joints.Add(joint);
                                    index = joints.Count;
                                    currentInfo.rigidJoIndex = index;
                                }
                                else
                                {
                                    var joint = new Joint((double)vertex.x, (double)vertex.y, joints[currentInfo.hingeJoIndex - 1].GDOF, deltaCount++);
                                    joints.Add(joint);
                                    index = joints.Count;
                                    currentInfo.rigidJoIndex = index;
                                }
                            }
                            else
                            {
                                index = currentInfo.rigidJoIndex;
                            }
                            setVertexJoIndxs(currentInfo, index);
                            break;
                        case MemberLink.Hinged:
                            if (currentInfo.hingeJoIndex == -1)
                            {
                                if (currentInfo.rigidJoIndex == -1)
                                {
                                    var joint = new Joint((double)vertex.x, (double)vertex.y, 0, deltaCount++, deltaCount++);
                                    joints.Add(joint);
                                    index = joints.Count;
                                    currentInfo.hingeJoIndex = index;
                                }
                                else
                                {
                                    var joint = new Joint((double)vertex.x, (double)vertex.y, joints[currentInfo.rigidJoIndex - 1].GDOF, deltaCount++);
                                    joints.Add(joint);
                                    index = joints.Count;
                                    currentInfo.hingeJoIndex = index;
                                }
                            }
                            else
                            {
                                var joint = new Joint((double)vertex.x, (double)vertex.y, joints[currentInfo.hingeJoIndex - 1].GDOF, deltaCount++);
                                joints.Add(joint);
                                index = joints.Count;
                            }
                            setVertexJoIndxs(currentInfo, index);
                            break;
                        default:
                            index = 0;
                            break;
                    }
                    break;
                // Only the second slot of a first joint is 0; the first and third take counter
                // values.
                case SupportType.MovableHingedYSupport:
                    switch (currentLink)
                    {
                        case MemberLink.Rigid:
                            if (currentInfo.rigidJoIndex == -1)
                            {
                                if (currentInfo.hingeJoIndex == -1)
                                {
                                    var joint = new Joint((double)vertex.x, (double)vertex.y, deltaCount++, 0, deltaCount++);
                                    joints.Add(joint);
                                    index = joints.Count;
                                    currentInfo.rigidJoIndex = index;
                                }
                                else
                                {
                                    var joint = new Joint((double)vertex.x, (double)vertex.y, joints[currentInfo.hingeJoIndex - 1].GDOF, deltaCount++);
                                    joints.Add(joint);
                                    index = joints.Count;
                                    currentInfo.rigidJoIndex = index;
                                }
                            }
                            else
                            {
                                index = currentInfo.rigidJoIndex;
                            }
                            setVertexJoIndxs(currentInfo, index);
                            break;
                        case MemberLink.Hinged:
                            if (currentInfo.hingeJoIndex == -1)
                            {
                                if (currentInfo.rigidJoIndex == -1)
                                {
                                    var joint = new Joint((double)vertex.x, (double)vertex.y, deltaCount++, 0, deltaCount++);
                                    joints.Add(joint);
                                    index = joints.Count;
                                    currentInfo.hingeJoIndex = index;
                                }
                                else
                                {
                                    var joint = new Joint((double)vertex.x, (double)vertex.y, joints[currentInfo.rigidJoIndex - 1].GDOF, deltaCount++);
                                    joints.Add(joint);
                                    index = joints.Count;
                                    currentInfo.hingeJoIndex = index;
                                }
                            }
                            else
                            {
                                var joint = new Joint((double)vertex.x, (double)vertex.y, joints[currentInfo.hingeJoIndex - 1].GDOF, deltaCount++);
                                joints.Add(joint);
                                index = joints.Count;
                            }
                            setVertexJoIndxs(currentInfo, index);
                            break;
                        default:
                            index = 0;
                            break;
                    }
                    break;
                // Here rigid and hinged first joints differ: a rigid one is 0, fresh, 0 while a
                // hinged one is 0, fresh, fresh, so the third slot is fixed only for a rigid link.
                case SupportType.SlidingXSupport:
                    switch (currentLink)
                    {
                        case MemberLink.Rigid:
                            if (currentInfo.rigidJoIndex == -1)
                            {
                                if (currentInfo.hingeJoIndex == -1)
                                {
                                    var joint = new Joint((double)vertex.x, (double)vertex.y, 0, deltaCount++, 0);
                                    joints.Add(joint);
                                    index = joints.Count;
                                    currentInfo.rigidJoIndex = index;
                                }
                                else
                                {
                                    // After a hinged joint, the rigid joint still takes a fresh
                                    // number here, as with every support except clamped.
                                    var joint = new Joint((double)vertex.x, (double)vertex.y, joints[currentInfo.hingeJoIndex - 1].GDOF, deltaCount++);
                                    joints.Add(joint);
                                    index = joints.Count;
                                    currentInfo.rigidJoIndex = index;
                                }
                            }
                            else
                            {
                                index = currentInfo.rigidJoIndex;
                            }
                            setVertexJoIndxs(currentInfo, index);
                            break;
                        case MemberLink.Hinged:
                            if (currentInfo.hingeJoIndex == -1)
                            {
                                if (currentInfo.rigidJoIndex == -1)
                                {
                                    var joint = new Joint((double)vertex.x, (double)vertex.y, 0, deltaCount++, deltaCount++);
                                    joints.Add(joint);
                                    index = joints.Count;
                                    currentInfo.hingeJoIndex = index;
                                }
                                else
                                {
                                    var joint = new Joint((double)vertex.x, (double)vertex.y, joints[currentInfo.rigidJoIndex - 1].GDOF, deltaCount++);
                                    joints.Add(joint);
                                    index = joints.Count;
                                    currentInfo.hingeJoIndex = index;
                                }
                            }
                            else
                            {
                                var joint = new Joint((double)vertex.x, (double)vertex.y, joints[currentInfo.hingeJoIndex - 1].GDOF, deltaCount++);
                                joints.Add(joint);
                                index = joints.Count;
                            }
                            setVertexJoIndxs(currentInfo, index);
                            break;
                        default:
                            index = 0;
                            break;
                    }
                    break;
                // A rigid first joint is fresh, 0, 0 and a hinged first joint is fresh, 0, fresh.
                case SupportType.SlidingYSupport:
                    switch (currentLink)
                    {
                        case MemberLink.Rigid:
                            if (currentInfo.rigidJoIndex == -1)
                            {
                                if (currentInfo.hingeJoIndex == -1)
                                {
                                    var joint = new Joint((double)vertex.x, (double)vertex.y, deltaCount++, 0, 0);
                                    joints.Add(joint);
                                    index = joints.Count;
                                    currentInfo.rigidJoIndex = index;
                                }
                                else
                                {
                                    var joint = new Joint((double)vertex.x, (double)vertex.y, joints[currentInfo.hingeJoIndex - 1].GDOF, deltaCount++);
                                    joints.Add(joint);
                                    index = joints.Count;
                                    currentInfo.rigidJoIndex = index;
                                }
                            }
                            else
                            {
                                index = currentInfo.rigidJoIndex;
                            }
                            setVertexJoIndxs(currentInfo, index);
                            break;
                        case MemberLink.Hinged:
                            if (currentInfo.hingeJoIndex == -1)
                            {
                                if (currentInfo.rigidJoIndex == -1)
                                {
                                    var joint = new Joint((double)vertex.x, (double)vertex.y, deltaCount++, 0, deltaCount++);
                                    joints.Add(joint);
                                    index = joints.Count;
                                    currentInfo.hingeJoIndex = index;
                                }
                                else
                                {
                                    var joint = new Joint((double)vertex.x, (double)vertex.y, joints[currentInfo.rigidJoIndex - 1].GDOF, deltaCount++);
                                    joints.Add(joint);
                                    index = joints.Count;
                                    currentInfo.hingeJoIndex = index;
                                }
                            }
                            else
                            {
                                var joint = new Joint((double)vertex.x, (double)vertex.y, joints[currentInfo.hingeJoIndex - 1].GDOF, deltaCount++);
                                joints.Add(joint);
                                index = joints.Count;
                            }
                            setVertexJoIndxs(currentInfo, index);
                            break;
                        default:
                            index = 0;
                            break;
                    }
                    break;
                // A support type not listed here gives index 0 without touching joints, the
                // counter or joIndexs.
                default:
                    index = 0;
                    break;
            }
        }

        /// <summary>
        /// Writes the 0-based joint position (index - 1) into the slot of joIndexs that matches
        /// this member's position in vertex.members. Only the first match is written, and if the
        /// member is not in the list nothing is stored. The loop variable i is local and shadows
        /// the field i, which this method leaves alone.
        /// </summary>
        public void setVertexJoIndxs(VertexInfo currentInfo, int index)
        {
            for (int i = 0; i < currentInfo.numMember; i++)
            {
                if (currentInfo.vertex.members[i] == member)
                {
                    currentInfo.joIndexs[i] = index - 1;
                    break;
                }
            }
        }

        /// <summary>
        /// Shows the member's text followed by its start and end positions, for example ": 1,2"
        /// after the member text.
        /// </summary>
        public override string ToString()
        {
            return member.ToString() + ": " + i + "," + j;
        }
    }

    /// <summary>
    /// Per-vertex state read and written by every MemberInfo whose member touches the vertex; reuse
    /// across members works only when they all receive the same instance for that vertex.
    /// </summary>
    public class VertexInfo
    {
        public DrawVertex vertex;
        
        /// <summary>
        /// 1-based list positions of the first rigid joint and the first hinged joint made at this
        /// vertex, or -1 while none exists; setInfo reads the stored joint as joints[index - 1].
        /// </summary>
        public int rigidJoIndex;
        public int hingeJoIndex;

        /// <summary>
        /// For each member in vertex.members, at the same index, the 0-based position of the joint
        /// that member end uses. It is sized from the member count at construction, and slots not
        /// yet written hold 0.
        /// </summary>
        public int[] joIndexs;

        public VertexInfo(DrawVertex vertex)
        {
            this.vertex = vertex;
            rigidJoIndex = -1;
            hingeJoIndex = -1;
            joIndexs = new int[numMember];
        }
       

        /// <summary>
        /// Read live from vertex.members, so it matches joIndexs.Length only while that list keeps
        /// the size it had when this object was built.
        /// </summary>
        public int numMember
        {
            get
            {
                return vertex.members.Count;
            }
        }

       

        /// <summary>
        /// Lists joIndexs separated by spaces with a trailing space, or gives an empty string when
        /// the vertex has no members.
        /// </summary>
        public override string ToString()
        {
            string msg = string.Empty;
            for(int i =0;i<numMember;i++)
            {
                msg += joIndexs[i] + " ";
            }
            return msg;
        }
    }
}
