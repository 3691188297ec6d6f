/*
 * Keeps a structure's members, kept ordered by number and capped at 50, together with the loads
 * placed on them, and turns both lists into two Vectrosity lines that are redrawn on every call to
 * Draw. Members get numbers from getNextNo, which needs that ordering to find the smallest free
 * number, while setNo and changeNo swap numbers between members and refresh their Text labels.
 * Loads name their member and are found by member, by type and by a 1-based position among
 * matches. Removal paths destroy the label object before dropping the entry, and multi-removals
 * delete indices from high to low. Draw gives each member a fixed block of 102 points and each
 * load a block of 300 points, so their indices never overlap.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Vectrosity;

namespace Database
{
    /// <summary>
    /// 杆件与荷载的封装类
    /// </summary>
    public class DrawMembers
    {
        /// <summary>
        /// 杆件列表
        /// </summary>
        public List<DrawMember> members;
        /// <summary>
        /// 绘制杆件的对象
        /// </summary>
        public VectorLine membersLine;
        /// <summary>
        /// 荷载列表
        /// </summary>
        public List<MemberLoad> loads;
        /// <summary>
        /// 绘制杆件荷载的对象
        /// </summary>
        public VectorLine loadsLine;
        /// <summary>
        /// 杆件的个数
        /// </summary>
        public int numMember
        {
            // Count of the member list, which add keeps at 50 or fewer.
            get { return members.Count; }
        }
        /// <summary>
        /// 杆间荷载（杆件、集中力、分布荷载）的总数
        /// </summary>
        public int numLoad
        {
            // Count of every load in the list, whatever its type or member.
            get { return loads.Count; }
        }
        /// <summary>
        /// Size of loadsLine while loads are shown: each load owns a fixed block of 300 points,
        /// matching the stride used in DrawLoads. For example, 4 loads need 1200 points, with load
        /// 2 starting at index 600.
        /// </summary>
        public int numLoadPoints
        {
            // Grows linearly with the load count; addLoad's limit keeps this small.
            get { return numLoad * 300; }
        }
        /// <summary>
        /// 杆件集合的封装构造函数
        /// </summary>
        public DrawMembers()
        {
            // Both lines start with empty point lists; Draw and DrawLoads resize them before
            // writing points.
            members = new List<DrawMember>();
            membersLine = new VectorLine("MembersLine", new List<Vector2>(),InterfaceClass.SettingParas.genericTexture,
                                                         InterfaceClass.SettingParas.lineWidth);
            // Members draw in black at depth 2, below the load line at depth 3.
            membersLine.color = Color.black;
            membersLine.drawDepth = 2;
            loads = new List<MemberLoad>();
            // The load line is half the member line width and tinted dark red with partial
            // transparency, so loads stay visible over members.
            loadsLine = new VectorLine("MembersLoadsLine", new List<Vector2>(), InterfaceClass.SettingParas.genericTexture,
                                                            InterfaceClass.SettingParas.lineWidth / 2);
            loadsLine.color = new Color(0.13f, 0, 0, 0.8f);
            loadsLine.drawDepth = 3;
        }

        /// <summary>
        /// 设置杆件编号，大于50则不起作用
        /// </summary>
        /// <param name="currentMember">输入的更改编号的杆件对象</param>
        /// <param name="no">目标编号</param>
        /// <returns></returns>
        public bool setNo(DrawMember currentMember, int no)
        {
            // Rejects numbers outside 1..50, and any change while the list holds more than 50
            // members.
            if (no < 1 || no > 50 || members.Count > 50)
                return false;
            bool isHasNo = true;
            // If another member already has the target number, the two members swap numbers, so
            // numbers stay unique; that member's label is rewritten here because its number
            // changed.
            foreach (DrawMember member in members)
            {
                if (member.no == no)
                {
                    member.no = currentMember.no;
                    currentMember.no = no;
                    member.label.GetComponent<Text>().text = member.ToString();
                    isHasNo = false;
                    break;
                }
            }
            // No other member held the number, so it is simply taken and the old number becomes a
            // gap that getNextNo can reuse.
            if (isHasNo == true)
            {
                currentMember.no = no;
            }
            currentMember.label.GetComponent<Text>().text = currentMember.ToString();
            // Re-sorting by number keeps the order that getNextNo relies on. For example, swapping
            // 2 into a member numbered 5 leaves the list as 1,2,3,4,5 again.
            members.Sort((x, y) => { return x.no - y.no; });
            return true;
        }

        /// <summary>
        /// 获得下一个新增杆件的编号，自动获取可以最小的未使用的正自然数
        /// </summary>
        /// <returns></returns>
        public int getNextNo()
        {
            // Relies on the list being sorted by number from add or setNo: the first slot whose
            // number differs from its 1-based position marks the lowest gap. For example, numbers
            // 1,2,4 give i=3 against 4, so 3 is returned.
            int count = members.Count;
            if (count == 0)
                return 1;
            //查看是否有中断编号
            for (int i = 1; i <= count; i++)
            {
                if (i != members[i - 1].no)
                    return i;
            }
            // No gap was found, so the numbers are exactly 1..count and the next one follows.
            return count + 1;
        }

        /// <summary>
        /// 修改杆件编号输入框返回的数值，转换为具体的编号
        /// </summary>
        /// <param name="currentMember">输入的更改编号的杆件对象</param>
        /// <param name="valueStr">编号字符串</param>
        /// <returns></returns>
        public bool changeNo(DrawMember currentMember, string valueStr)
        {
            int no = 0;
            // Non-numeric input fails here; the range check repeats setNo's own check, so bad
            // numbers are rejected before any swap.
            if (int.TryParse(valueStr, out no))
            {
                if (no < 1 || no > 50)
                    return false;
                return setNo(currentMember, no);
            }
            return false;
        }

        /// <summary>
        /// 添加杆件，自动赋予编号
        /// </summary>
        /// <param name="newMember">新的杆件</param>
        /// <returns></returns>
        public bool add(DrawMember newMember)
        {
            // Enforces the 50-member limit that setNo and changeNo also assume.
            if (numMember >= 50)
                return false;
            // The number must be set before the label text, since ToString is used for the label
            // and is written before the member joins the list.
            newMember.no = getNextNo();
            newMember.label.GetComponent<Text>().text = newMember.ToString();
            members.Add(newMember);
            // Sorting after Add places a gap-filling number back in its slot, for example a new 3
            // between 2 and 4.
            members.Sort((x, y) => { return x.no - y.no; });
            return true;
        }

        /// <summary>
        /// 插入杆件
        /// </summary>
        /// <param name="member"></param>
        /// <param name="index"></param>
        public void Insert(DrawMember member, int index)
        {
            // Places the member at a raw index without assigning a number, updating its label or
            // re-sorting, so the caller must keep the list ordered by number for getNextNo to stay
            // correct.
            members.Insert(index, member);
        }

        /// <summary>
        /// 删除杆件
        /// </summary>
        /// <param name="member">即将删除的杆件</param>
        public void Remove(DrawMember member)
        {
            // The label object is destroyed first; loads that refer to this member are left in the
            // load list, and clearMemberLoads removes those.
            Object.Destroy(member.label);
            members.Remove(member);
        }

        /// <summary>
        /// 删除杆件
        /// </summary>
        /// <param name="index">即将删除的杆件的索引值</param>
        public void Remove(int index)
        {
            // Same as the overload above, but by list position; the index must be in range.
            Object.Destroy(members[index].label);
            members.Remove(members[index]);
        }

        /// <summary>
        /// 查找两个顶点的杆件
        /// </summary>
        /// <param name="v1"></param>
        /// <param name="v2"></param>
        /// <returns></returns>
        public DrawMember findMember(DrawVertex v1, DrawVertex v2)
        {
            // Passing the same vertex twice yields null, since a member never joins a vertex to
            // itself.
            if (v1 == v2)
                return null;
            // Matches in either direction, so (v1, v2) and (v2, v1) find the same member.
            foreach (DrawMember member in members)
            {
                if (member.startVertex == v1 && member.endVertex == v2)
                    return member;
                else if (member.endVertex == v1 && member.startVertex == v2)
                    return member;
            }
            return null;
        }

        /// <summary>
        /// 查找指定编号的杆件
        /// </summary>
        /// <param name="no"></param>
        /// <returns></returns>
        public DrawMember findMember(int no)
        {
            // Linear search by number; returns null when no member has it.
            foreach (DrawMember member in members)
            {
                if (member.no == no)
                    return member;
            }
            return null;
        }

        /// <summary>
        /// 检查当前杆件编号是否重复
        /// </summary>
        /// <param name="no"></param>
        /// <returns></returns>
        public bool isContainsMemberNo(int no)
        {
            foreach (DrawMember member in members)
            {
                if (member.no == no)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// 通过杆件编好查找杆件数组索引
        /// </summary>
        /// <param name="no"></param>
        /// <returns></returns>
        public int getMemberIndex(int no)
        {
            // Returns the list position rather than the number; -1 means not found.
            for(int i = 0; i < numMember; i++)
            {
                if (members[i].no == no)
                    return i;
            }
            return -1;
        }
        
        /// <summary>
        /// 通过杆件对象查找杆件数组索引
        /// </summary>
        /// <param name="currentMember"></param>
        /// <returns></returns>
        public int getMemberIndex(DrawMember currentMember)
        {
            // Compares by reference, so only the same object matches, not a member with equal
            // data.
            for (int i = 0; i < numMember; i++)
            {
                if (members[i] == currentMember)
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// 查找支座连接的杆件编号信息
        /// </summary>
        /// <param name="forceType">0: 双支座铰链（只有两杆铰链顶点）  1： 支座  2： 内部铰链（3杆铰链顶点）</param>
        /// <param name="currentVertex"></param>
        /// <returns></returns>
        public int[] getEleNosOfSupport(int forceType, DrawVertex currentVertex)
        {
            // The values collected are list positions plus one, not the members' no fields. A
            // member missing from this list would give getMemberIndex -1 and so add 0.
            List<int> eleNos = new List<int>();
            // Types 1 and 2 take every member linked to the vertex in any way other than Free.
            if (forceType == 1 || forceType == 2)
            {
                foreach (DrawMember member in currentVertex.members)
                {
                    var link = currentVertex.findCurrentLinkInMember(member);
                    if (link != MemberLink.Free)
                    {
                        eleNos.Add(getMemberIndex(member) + 1);
                    }
                }
            }
            else //forceType = 0
            {
                // Type 0 takes only members rigidly linked at this vertex.
                foreach (DrawMember member in currentVertex.members)
                {
                    if (currentVertex.findCurrentLinkInMember(member) == MemberLink.Rigid)
                    {
                        eleNos.Add(getMemberIndex(member) + 1);
                    }
                }
            }
            return eleNos.ToArray();
        }

        //索引荷载数组中作用在杆件上的荷载

        /// <summary>
        /// 根据荷载对象查找荷载数组中相应的索引，并返回在荷载对象所在杆件上相应的局部编号
        /// </summary>
        /// <param name="load"></param>
        /// <param name="tempIndex"></param>
        /// <returns></returns>
        public int getLoadIndex(MemberLoad load, out int tempIndex)
        {
            // tempIndex counts every load on the same member, whatever its type, up to and
            // including the match, so it ends as a 1-based local number. For example, with loads
            // [A on m1, B on m2, C on m1], C gives tempIndex 2 and returns 2.
            tempIndex = 0;
            for (int i = 0; i < numLoad; i++)
            {
                if (load.member == loads[i].member)
                    tempIndex++;
                if (loads[i] == load)
                    return i;
            }
            // When the load is absent, -1 is returned and tempIndex is left as the total number of
            // loads on that member.
            return -1;
        }

        /// <summary>
        /// 添加荷载对象
        /// </summary>
        /// <param name="load"></param>
        /// <returns></returns>
        public bool addLoad(MemberLoad load)
        {
            // The check is strictly greater than 30, so adds are accepted while the list holds 0
            // to 30 loads.
            if (numLoad > 30)
                return false;
            loads.Add(load);
            return true;
        }

        /// <summary>
        /// 插入荷载对象
        /// </summary>
        /// <param name="load"></param>
        /// <param name="index"></param>
        public void insertLoad(MemberLoad load, int index)
        {
            // Inserts at a raw position without any limit check, unlike addLoad.
            loads.Insert(index, load);
        }

        /// <summary>
        /// 删除荷载
        /// </summary>
        /// <param name="index"></param>
        public void removeLoad(int index)
        {
            // The label is destroyed before RemoveAt, while the entry is still reachable by index.
            Object.Destroy(loads[index].label);
            loads.RemoveAt(index);
        }

        /// <summary>
        /// 删除多个荷载
        /// </summary>
        /// <param name="member"></param>
        /// <param name="type"></param>
        /// <param name="index"></param>
        public void removeLoad(DrawMember member, MemberLoadType type, int index = 1)
        {
            // index is 1-based among loads that match both member and type in list order; at most
            // one load is removed, and nothing happens when fewer matches exist.
            int k = 0;
            for (int i = 0; i < numLoad; i++)
            {
                if (loads[i].member == member && loads[i].loadType == type)
                {
                    k++;
                    if (k == index)
                    {
                        Object.Destroy(loads[i].label);
                        loads.RemoveAt(i);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// 删除指定杆件的所有荷载
        /// </summary>
        /// <param name="member"></param>
        public void clearMemberLoads(DrawMember member)
        {
            List<int> clearLoadIndexs = new List<int>();
            for (int i = 0; i < numLoad; i++)
            {
                if (loads[i].member == member)
                {
                    clearLoadIndexs.Add(i);
                }
            }
            // Indices are removed from highest to lowest so that each RemoveAt leaves the lower
            // pending indices valid. For example, matches at 1 and 3 are removed as 3, then 1.
            clearLoadIndexs.Sort((x, y) => { return y - x; });
            foreach (int k in clearLoadIndexs)
            {
                removeLoad(k);
            }
        }

        /// <summary>
        /// 查找作用在杆件上的荷载
        /// </summary>
        /// <param name="member">指定杆件</param>
        /// <returns></returns>
        public MemberLoad findLoad(DrawMember member)
        {
            // Returns the first load on the member in list order, of any type, or null.
            foreach (MemberLoad load in loads)
            {
                if (load.member == member)
                    return load;
            }
            return null;
        }

        /// <summary>
        /// 查找作用在杆件上的荷载
        /// </summary>
        /// <param name="member">指定杆件</param>
        /// <param name="loadType">荷载类型</param>
        /// <param name="index">序号，一次只找一个</param>
        /// <returns></returns>
        public MemberLoad findLoad(DrawMember member, MemberLoadType loadType, int index = 1)
        {
            // index counts only loads of the given type on the given member, starting at 1, so the
            // second uniform load on a member is (member, UniformLoad, 2).
            int k = 0;
            foreach (MemberLoad load in loads)
            {
                if (load.member == member && load.loadType == loadType)
                {
                    k++;
                    if (k == index)
                        return load;
                }
            }
            return null;
        }

        /// <summary>
        /// 查找作用在杆件上的所有荷载
        /// </summary>
        /// <param name="member"></param>
        /// <returns></returns>
        public List<MemberLoad> findLoads(DrawMember member)
        {
            // Returns a new list in the same order as the load list, empty when the member carries
            // no load; this order sets the numbering used in setMemberLoadOptions.
            List<MemberLoad> memberLoads = new List<MemberLoad>();
            foreach (MemberLoad load in loads)
            {
                if (load.member == member)
                    memberLoads.Add(load);
            }
            return memberLoads;
        }


        /// <summary>
        /// 筛选不符合要求的杆间荷载
        /// </summary>
        public void screenMemberLoads()
        {
            // Indices are gathered in a first pass and deleted afterwards, because removing during
            // the loop would shift later loads under the counter.
            List<int> deleteLoadIndexs = new List<int>();
            for (int k = 0; k < numLoad; k++)
            {
                switch (loads[k].loadType)
                {
                    case MemberLoadType.ConcForce:
                    case MemberLoadType.ConcMoment:
                        // Concentrated forces and moments are dropped when their paras[0]
                        // magnitude tests as zero.
                        if (MathTools.isEqualZero(loads[k].paras[0]))//大小为0，不参与计算
                            deleteLoadIndexs.Add(k);
                        break;
                    case MemberLoadType.UniformLoad:
                        // A uniform load is dropped when its magnitude is zero or paras[2] does
                        // not exceed paras[1]. For example, 4 and 4 give length 0 and the load is
                        // removed.
                        float length = loads[k].paras[2] - loads[k].paras[1];
                        if (MathTools.isEqualZero(loads[k].paras[0]) || length <= 0)
                            deleteLoadIndexs.Add(k);
                        break;
                    case MemberLoadType.Temperature:
                        // A temperature load is dropped when paras[0] and paras[1] are both zero,
                        // or when paras[3] is zero or negative.
                        if ((MathTools.isEqualZero(loads[k].paras[0]) && MathTools.isEqualZero(loads[k].paras[1])) || loads[k].paras[3] <= 0)
                            deleteLoadIndexs.Add(k);
                        break;
                }
            }
            // Descending order, for the same reason as in clearMemberLoads.
            deleteLoadIndexs.Sort((x, y) => { return y - x; });
            foreach (int k in deleteLoadIndexs)
            {
                removeLoad(k);
            }
        }

        /// <summary>
        /// 通过杆间荷载计算窗口来设置输入下拉选项
        /// </summary>
        /// <param name="list">Dropdown脚本</param>
        /// <param name="member"></param>
        /// <param name="isAddMode">是否为执行增加荷载的操作</param>
        public void setMemberLoadOptions(Dropdown list, DrawMember member, bool isAddMode = false)
        {
            // The five fixed entries come first in this order, so their positions in the dropdown
            // are stable; this order differs from setPureMemberLoadOptions, where uniform load
            // comes before force.
            list.options.Clear();
            list.options.Add(new Dropdown.OptionData("无杆间荷载"));
            list.options.Add(new Dropdown.OptionData("集中力"));
            list.options.Add(new Dropdown.OptionData("均布荷载"));
            list.options.Add(new Dropdown.OptionData("集中力矩"));
            list.options.Add(new Dropdown.OptionData("温度作用"));
            // This local list holds only the member's loads and hides the loads field for the rest
            // of the method.
            List<MemberLoad> loads = findLoads(member);
            if (loads.Count == 0)//杆件上无荷载
            {
                // In add mode no current value is chosen, whether or not the member has loads.
                if (isAddMode == true)
                    return;
                GameManager.setValueInDropdown(list, "无杆间荷载");
                return;
            }
            int q = 0, f = 0, m = 0;
            // Each uniform, force or moment load gets a numbered entry counted per type, in
            // findLoads order. For example, loads [q, f, q] append 均布荷载1, 集中力1, 均布荷载2. Temperature
            // loads get no numbered entry.
            if (isAddMode == true)
            {
                foreach (MemberLoad load in loads)
                {
                    switch (load.loadType)
                    {
                        case MemberLoadType.UniformLoad:
                            q++;
                            list.options.Add(new Dropdown.OptionData("均布荷载" + q));
                            break;
                        case MemberLoadType.ConcForce:
                            f++;
                            list.options.Add(new Dropdown.OptionData("集中力" + f));
                            break;
                        case MemberLoadType.ConcMoment:
                            m++;
                            list.options.Add(new Dropdown.OptionData("集中力矩" + m));
                            break;
                    }
                }
            }
            else
            {
                // In edit mode the entries are built the same way, and the first load's entry text
                // is passed to GameManager.setValueInDropdown once.
                bool isFirstLoad = false;
                foreach (MemberLoad load in loads)
                {
                    switch (load.loadType)
                    {
                        case MemberLoadType.UniformLoad:
                            q++;
                            list.options.Add(new Dropdown.OptionData("均布荷载" + q));
                            if (isFirstLoad == false)
                            {
                                GameManager.setValueInDropdown(list, "均布荷载" + q);
                                isFirstLoad = true;
                            }
                            break;
                        case MemberLoadType.ConcForce:
                            f++;
                            list.options.Add(new Dropdown.OptionData("集中力" + f));
                            if (isFirstLoad == false)
                            {
                                GameManager.setValueInDropdown(list, "集中力" + f);
                                isFirstLoad = true;
                            }
                            break;
                        case MemberLoadType.ConcMoment:
                            m++;
                            list.options.Add(new Dropdown.OptionData("集中力矩" + m));
                            if (isFirstLoad == false)
                            {
                                GameManager.setValueInDropdown(list, "集中力矩" + m);
                                isFirstLoad = true;
                            }
                            break;
                        case MemberLoadType.Temperature:
                            // A temperature load has no numbered entry, so when it comes first the
                            // fixed 温度作用 entry is used instead.
                            if (isFirstLoad == false)
                            {
                                GameManager.setValueInDropdown(list, "温度作用");
                                isFirstLoad = true;
                            }
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// 通过杆间荷载计算窗口来设置输入下拉选项，不含具体荷载名称
        /// </summary>
        /// <param name="list">Dropdown脚本</param>
        /// <param name="member"></param>
        public void setPureMemberLoadOptions(Dropdown list, DrawMember member)
        {
            // Builds only the five fixed entries, with no per-load entries, and always passes
            // 无杆间荷载 as the current value.
            list.options.Clear();
            list.options.Add(new Dropdown.OptionData("无杆间荷载"));
            list.options.Add(new Dropdown.OptionData("均布荷载"));
            list.options.Add(new Dropdown.OptionData("集中力"));
            list.options.Add(new Dropdown.OptionData("集中力矩"));
            list.options.Add(new Dropdown.OptionData("温度作用"));
            GameManager.setValueInDropdown(list, "无杆间荷载");
        }

        /// <summary>
        /// 清除杆件数组
        /// </summary>
        public void clear()
        {
            // Labels are destroyed before the lists are emptied, since the list entries are the
            // only references this class keeps to them.
            foreach (DrawMember member in members)
            {
                Object.Destroy(member.label);
            }
            members.Clear();
            foreach (MemberLoad load in loads)
            {
                Object.Destroy(load.label);
            }
            loads.Clear();
        }

        /// <summary>
        /// 绘制杆件
        /// </summary>
        /// <param name="unitGridPixels"></param>
        public void Draw(float unitGridPixels)
        {
            // Each member owns 102 points: 2 for its segment and 50 for each of up to two hinge
            // circles of 25 segments. Member i starts at i*102.
            membersLine.Resize(numMember * 102);
            for (int i = 0; i < numMember; i++)
            {
                drawOneMember(i * 102, members[i], unitGridPixels);
            }
            // Members are drawn before loads, and loadsLine has the greater drawDepth.
            membersLine.Draw();

            DrawLoads(unitGridPixels);
        }
        private void drawOneMember(int startIndex ,DrawMember currentMember, float unitGridPixels)
        {
            // The direction (cos, sin) is added at the start end and subtracted at the end end, so
            // both ends are moved inward along the member.
            float cos = Mathf.Cos(currentMember.angle), sin = Mathf.Sin(currentMember.angle);
            // linesIndex tracks the last point index written in this block; the segment occupies
            // startIndex and startIndex+1.
            int linesIndex = startIndex + 1;

            //绘制杆件
            if (currentMember.startLink == MemberLink.Rigid)
            {
                membersLine.points2[startIndex] = currentMember.startVertex.screenPos;
            }
            else if (currentMember.startLink == MemberLink.Hinged)
            {
                // At a vertex of type Hinge or HingeFreeEnd, the line end is pulled back by one
                // hingeR and no circle is drawn here.
                if (currentMember.startVertex.vertexType == VertexType.Hinge
                    || currentMember.startVertex.vertexType == VertexType.HingeFreeEnd)
                {
                    membersLine.points2[startIndex] = currentMember.startVertex.screenPos +
                        new Vector2(cos, sin) * InterfaceClass.SettingParas.hingeR;
                }
                else
                {
                    // At any other vertex, a hinged end stops 2·hingeR in and gets its own circle
                    // of radius 0.833·hingeR centred 1.167·hingeR in, so the circle spans from
                    // about 0.33·hingeR to 2·hingeR and meets the line end. For example, hingeR 6
                    // gives an end at 12 px and a circle from 2 to 12 px.
                    membersLine.points2[startIndex] = currentMember.startVertex.screenPos
                        + new Vector2(cos, sin) * InterfaceClass.SettingParas.hingeR * 2;
                    membersLine.MakeCircle(currentMember.startVertex.screenPos
                        + new Vector2(cos, sin) * InterfaceClass.SettingParas.hingeR * 1.167f,
                        InterfaceClass.SettingParas.hingeR * 0.833f, 25, 0f, ++linesIndex);
                    // ++linesIndex moves to the first free point, the circle fills 50 points from
                    // there, and adding 49 leaves linesIndex on the circle's last point.
                    linesIndex += 49;
                }
            }
            else//Infinition Rigid
            { 
                membersLine.points2[startIndex] = currentMember.startVertex.screenPos +
                        new Vector2(cos, sin) * InterfaceClass.SettingParas.hingeR * 2;
            }

            if (currentMember.endLink == MemberLink.Rigid)
            {
                membersLine.points2[startIndex + 1] = currentMember.endVertex.screenPos;
            }
            else if (currentMember.endLink == MemberLink.Hinged)
            {
                if (currentMember.endVertex.vertexType == VertexType.Hinge
                    || currentMember.endVertex.vertexType == VertexType.HingeFreeEnd)
                {
                    membersLine.points2[startIndex + 1] = currentMember.endVertex.screenPos -
                        new Vector2(cos, sin) * InterfaceClass.SettingParas.hingeR;
                }
                else
                {
                    membersLine.points2[startIndex + 1] = currentMember.endVertex.screenPos -
                        new Vector2(cos, sin) * InterfaceClass.SettingParas.hingeR * 2;
                    // Mirrors the start-end circle, using the next free points after the start
                    // circle when one was drawn.
                    membersLine.MakeCircle(currentMember.endVertex.screenPos -
                        new Vector2(cos, sin) * InterfaceClass.SettingParas.hingeR * 1.167f,
                        InterfaceClass.SettingParas.hingeR * 0.833f, 25, ++linesIndex);
                    linesIndex += 49;
                }
            }
            else//infinition Rigid
            {
                membersLine.points2[startIndex + 1] = currentMember.endVertex.screenPos -
                        new Vector2(cos, sin) * InterfaceClass.SettingParas.hingeR *2;
            }

            //刚性杆件
            if(currentMember.isInfiniteRigid())
            {
                // An infinitely rigid member has double lineWidth applied to its segment's two
                // points.
                membersLine.MySetWidth(InterfaceClass.SettingParas.lineWidth * 2, startIndex, startIndex + 1);
            }
            //更新vectorline对象
            DrawTools.resetLines(membersLine, linesIndex + 1, startIndex + 101);

            //绘制编号标签
            if (InterfaceClass.SettingParas.isShowMemberNo)
            {
                // Number labels follow the isShowMemberNo setting on every redraw.
                currentMember.showLabel();
            }
            else
                currentMember.label.SetActive(false);
        }

        /// <summary>
        /// Labels are switched to match isShowLoad first; when loads are hidden the line is sized
        /// to 0 and still drawn, so earlier load points are removed from the screen.
        /// </summary>
        public void DrawLoads(float unitGridPixels)
        {
            setLoadLabelsAcitve(InterfaceClass.SettingParas.isShowLoad);
            if (!InterfaceClass.SettingParas.isShowLoad)
                loadsLine.Resize(0);
            else
            {
                // Each load gets a 300-point block; drawMemberLoadLines returns the last index it
                // wrote, and the rest of the block through startIndex+299 is passed to resetLines.
                loadsLine.Resize(numLoadPoints);
                for (int i = 0; i < numLoad; i++)
                {
                    loads[i].showLabel(unitGridPixels);
                    int startIndex = i * 300;
                    int linesIndex = DrawTools.drawMemberLoadLines(loads[i], loadsLine, unitGridPixels, startIndex);
                    DrawTools.resetLines(loadsLine, linesIndex + 1, startIndex + 299);
                }
            }
            loadsLine.Draw();
        }

        /// <summary>
        /// Labels are only touched when the requested state differs from the cached
        /// isLoadLabelActive flag, so that flag must match the labels' real state; repeated calls
        /// with the same value do nothing.
        /// </summary>
        public void setLoadLabelsAcitve(bool isActive)
        {
            if (isActive != InterfaceClass.SettingParas.isLoadLabelActive)
            {
                foreach (MemberLoad load in loads)
                {
                    load.label.SetActive(isActive);
                }
                InterfaceClass.SettingParas.isLoadLabelActive = isActive;
            }
        }
    }

}
