/*
 * Runs the moment distribution method step by step over a frame of MDM_Joint and MDM_Element
 * objects, addressed by 0-based index. The constructor fills sumMoments with the fixed-end moments
 * of members that touch the restrained joints. It also fills joinMoments with each joint's
 * unbalanced moment, and setSeqJo can build the release order by breadth-first search. Each
 * MDMsolve call then alternates: an odd step releases the next joint in seqJos and shares its
 * unbalance among its members, and an even step carries those shares to the far ends. Every
 * release and carry-over is added into sumMoments, so it holds the running end moments of each
 * member.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AlgorithmUsingPostMethod;
namespace MomentDistrubutionMethod
{
    public class MDM
    {
        /// <summary>
        /// release compares ele.iJo with the array index, while setInitialMoment indexes
        /// joinMoments by joNo, so the two agree only when joints[k].joNo equals k.
        /// </summary>
        public MDM_Joint[] joints;
        public MDM_Element[] elements;
        /// <summary>
        /// Running end moments per member: column 0 is the iJo end and column 1 the jJo end. It
        /// starts with fixed-end moments and is added to by every release and transfer.
        /// </summary>
        public double[,] sumMoments;
        /// <summary>
        /// Unbalanced moment at each joint: release zeroes the released joint and transfer adds
        /// each carried moment to the far joint, so it holds what the next release must balance.
        /// </summary>
        public double[] joinMoments;
        /// <summary>
        /// 0-based joints in release order; numRestrict is its length and MDMsolve reads entry
        /// currentStep / 2.
        /// </summary>
        public int[] seqJos;
        /// <summary>
        /// Static, so all MDM instances share it; it carries the results of an odd step into the
        /// following even step.
        /// </summary>
        public static MDM_Result[] lastResults;
        /// <summary>
        /// Element数量
        /// </summary>
        public int numElement { get { return elements.Length; } }
        /// <summary>
        /// Joint数量
        /// </summary>
        public int numJoint { get { return joints.Length; } }
        /// <summary>
        /// 受约束节点数量
        /// </summary>
        public int numRestrict { get { return seqJos.Length; } }

        /// <summary>
        /// seqJos, eleLoads and joLoads take 1-based numbers; both moment arrays are sized here
        /// first because setInitialMoment adds into them.
        /// </summary>
        public MDM(MDM_Joint[] joints, MDM_Element[] elements, int[] seqJos, ElemLoad[] eleLoads, JointLoad[] joLoads)
        {
            this.joints = joints;
            this.elements = elements;
            sumMoments = new double[numElement, 2];
            joinMoments = new double[numJoint];
            setInitialMoment(seqJos, eleLoads, joLoads);//计算初始状态下的各个节点的弯矩
        }

        /// <summary>
        /// MDM解析过程（必须严格按照该流程进行）
        /// </summary>
        /// <param name="currentStep"></param>
        /// <returns></returns>
        public MDM_Result[] MDMsolve(int currentStep)
        {
            // Steps are meant to start at 1: odd steps release and even steps carry over. For
            // currentStep = 5, 5 & 1 is 1 and 5 / 2 is 2, so seqJos[2] is released, and step 6
            // then transfers those results.
            if ((currentStep & 0x01) == 1)
            {
                int currentJo = seqJos[currentStep / 2];
                lastResults = release(currentJo);
            }
            else
            {
                // Uses lastResults from the preceding odd step and replaces it with the carry-over
                // results.
                lastResults = transfer(lastResults);
            }
            return lastResults;
        }

        /// <summary>
        /// Lists every member by its 1-based number with its two running end moments, i end first.
        /// </summary>
        public override string ToString()
        {
            string str = string.Empty;
            for (int i = 0; i < sumMoments.GetLength(0); i++)
            {
                str += (i + 1) + "号杆两端弯矩为：" + sumMoments[i, 0] + " " + sumMoments[i, 1] + "\n";
            }
            return str;
        }

        #region 该方法是更改后的方法，接下来的这两个方法是计算中都需要应用的方法
        /// <summary>
        /// 对节点进行弯矩分配
        /// </summary>
        /// <param name="currentJo">当前分配弯矩的节点编号(从0开始)</param>
        /// <returns></returns>
        public MDM_Result[] release(int currentJo)
        {
            MDM_Joint jo = joints[currentJo];
            int num = jo.crossEles.Length;
            MDM_Result[] results = new MDM_Result[num];//保存每个单元经过弯矩分配后的结果
            // Each member gets -(joint unbalance) × member rotateStiff / joint rotateStiff.
            // Example: joinMoments 40, joint stiffness 8 and member stiffness 4 give temp -5 and a
            // distributed moment of -20.
            double temp = -joinMoments[currentJo] / jo.rotateStiff;
            for (int i = 0; i < num; i++)
            {
                MDM_Element ele = elements[jo.crossEles[i]];
                double rotationAngle = temp * ele.rotateStiff;
                int indx = jo.crossEles[i];
                results[i] = new MDM_Result(currentJo, indx, rotationAngle);
                // Picks the column of whichever member end sits at the released joint.
                if (ele.iJo == currentJo)
                {
                    sumMoments[indx, 0] += rotationAngle;
                }
                else
                {
                    sumMoments[indx, 1] += rotationAngle;
                }
            }
            // The joint is now balanced; later transfers only add onto this value, so it must
            // start again from zero.
            joinMoments[currentJo] = 0;
            return results;
        }

        /// <summary>
        /// 弯矩传递结果的计算
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public MDM_Result[] transfer(MDM_Result[] input)
        {
            // One result per input, in the same order.
            MDM_Result[] results = new MDM_Result[input.Length];
            for (int i = 0; i < input.Length; i++)
            {
                MDM_Element ele = elements[input[i].elemNo];
                // The far end is whichever end is not the joint that was just released.
                int outJo = (ele.iJo != input[i].joNo) ? ele.iJo : ele.jJo;
                // Carry-over is the distributed moment × trsfCoef: -20 with 0.5 gives -10, with -1
                // gives +20, and with 0 gives nothing.
                double rotationAngle = input[i].value * ele.trsfCoef;
                int indx = input[i].elemNo;
                results[i] = new MDM_Result(outJo, indx, rotationAngle);
                // The carried moment becomes new unbalance at the far joint, balanced when that
                // joint is next released.
                joinMoments[outJo] += rotationAngle;
                if (ele.iJo == outJo)
                {
                    sumMoments[indx, 0] += rotationAngle;
                }
                else
                {
                    sumMoments[indx, 1] += rotationAngle;
                }
            }
            return results;
        }
        #endregion

        /// <summary>
        /// Resets the visit flags so that setSeqJo can run again.
        /// </summary>
        public void clearAllJosMark()
        {
            foreach (var item in joints)
            {
                item.mark = false;
            }
        }

        /// <summary>
        /// startJo is 1-based; the start joint always comes first. Other joints are added in
        /// breadth-first visit order, but only if more than one member passes through them.
        /// Afterwards, supportNos values are removed where they appear, matched as given against
        /// the stored numbers.
        /// </summary>
        public void setSeqJo(int startJo, List<int> supportNos)
        {
            startJo--;
            List<int> seqJos = new List<int>();
            seqJos.Add(startJo);
            Queue<MDM_Joint> queue = new Queue<MDM_Joint>();
            queue.Enqueue(joints[startJo]);
            // Marking a joint when it is queued, not when it is dequeued, means each joint is
            // queued at most once, so seqJos gets no duplicates.
            joints[startJo].mark = true;
            while (queue.Count() != 0)
            {
                MDM_Joint curJo = queue.Dequeue();
                for (int i = 0; i < curJo.adjacentJos.Length; i++)
                {
                    MDM_Joint ajaJo = joints[curJo.adjacentJos[i]];
                    if (ajaJo.mark == false)
                    {
                        queue.Enqueue(ajaJo);
                        if (ajaJo.crossEles.Length > 1)
                        {
                            seqJos.Add(ajaJo.joNo);
                        }
                        ajaJo.mark = true;
                    }
                }
            }
            foreach (var item in supportNos)
            {
                if (seqJos.Contains(item))
                {
                    seqJos.Remove(item);
                }
            }
            this.seqJos = seqJos.ToArray();
            clearAllJosMark();
        }

        /// <summary>
        /// 计算初始状态下的节点不平衡力矩
        /// </summary>
        /// <param name="seqJo">未排除不动铰支座的节点解析序列，【数值上减去1】得到对应程序中的节点编号</param>
        /// <param name="eleLoads">所有单元荷载列表</param>
        /// <param name="joLoads">所有节点荷载列表</param>
        public void setInitialMoment(int[] seqJo, ElemLoad[] eleLoads, JointLoad[] joLoads)
        {
            // Joint loads carry joint numbers; the joints and elements here are numbered by vertex.
            joLoads = joLoads.Select(l => new JointLoad(GameManager.gameManager.infos.getVertexIndex(l.jointNo - 1) + 1, l.lodDOF, l.lodVal)).ToArray();
            // seqJos must be set before the loops because numRestrict reads its length; each
            // 1-based entry becomes 0-based.
            seqJos = new int[seqJo.Length];
            for (int i = 0; i < numRestrict; i++)
            {
                seqJos[i] = seqJo[i] - 1;
            }
            for (int i = 0; i < numRestrict; i++)
            {
                int curJo = seqJos[i];
                foreach (int eleNo in joints[curJo].crossEles)
                {
                    MDM_Element ele = elements[eleNo];
                    // The mark makes a member shared by two restrained joints get its fixed-end
                    // moments only once; the marks are not cleared here.
                    if (!ele.mark)
                    {
                        List<ElemLoad> eleLoadList = new List<ElemLoad>();
                        foreach (var item in eleLoads)
                        {
                            // Element loads are numbered from 1.
                            if (item.elemNo == eleNo + 1)
                            {
                                eleLoadList.Add(item);
                            }
                        }
                        double[] endMoment;
                        // For indx 5 the end moments are asked for at the opposite joint, and for
                        // other types at the current one; getEndMoment uses that joint to choose
                        // which DOFs to free.
                        if (ele.indx == 5)
                        {
                            int ajaJo = (curJo == ele.iJo) ? ele.jJo : ele.iJo;
                            endMoment = ele.getEndMoment(ajaJo, joLoads, eleLoadList.ToArray());
                        }
                        else
                        {
                            endMoment = ele.getEndMoment(curJo, joLoads, eleLoadList.ToArray());
                        }
                        sumMoments[eleNo, 0] = endMoment[0];
                        sumMoments[eleNo, 1] = endMoment[1];
                        ele.mark = true;
                    }
                }
            }
            // A joint's unbalance is the sum of its members' end moments at that joint; joints
            // outside seqJos get this sum too.
            for (int i = 0; i < numJoint; i++)
            {
                MDM_Joint jo = joints[i];
                foreach (int eleNo in jo.crossEles)
                {
                    if (elements[eleNo].iJo == jo.joNo)
                    {
                        joinMoments[jo.joNo] += sumMoments[eleNo, 0];
                    }
                    else
                    {
                        joinMoments[jo.joNo] += sumMoments[eleNo, 1];
                    }
                }
            }
            //添加节点力矩作用后
            foreach (var item in joLoads)
            {
                // Only lodDOF 3 loads add straight to a joint's unbalance; lodDOF 1 and 2 loads
                // enter through getEndMoment.
                if (item.lodDOF == 3)
                {
                    joinMoments[item.jointNo - 1] += item.lodVal;
                }
            }
        }

        /// <summary>
        /// Adopts the given array as sumMoments and adds the joint sums onto whatever joinMoments
        /// already holds, without resetting it.
        /// </summary>
        public void setInitialMoment(double[,] input)
        {
            sumMoments = input;
            for (int i = 0; i < numJoint; i++)
            {
                MDM_Joint jo = joints[i];
                foreach (int eleNo in jo.crossEles)
                {
                    if (elements[eleNo].iJo == jo.joNo)
                    {
                        joinMoments[jo.joNo] += sumMoments[eleNo, 0];
                    }
                    else
                    {
                        joinMoments[jo.joNo] += sumMoments[eleNo, 1];
                    }
                }
            }
        }
    }
}
