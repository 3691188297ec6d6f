/*
 * Keeps the joints of a drawn frame and the point loads attached to them, and renders both through
 * two Vectrosity lines. Joints are numbered 1 to 26, and changeNo maps a single letter onto that
 * range. The vertex list is re-sorted by number after add and setNo, so getNextNo can scan it for
 * the first gap. Changes to a joint's kind or support go through setVertexType or setSupportType,
 * which then call screenVertexLoads to drop loads the new state cannot carry; addLoad applies
 * matching rules when a load is added. Draw writes each joint into a fixed 300-point block of
 * verticesLine and each load into a 100-point block of loadsLine, so a block's position follows
 * list order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Vectrosity;
using Database;

namespace Database
{
    public class DrawVertices
    {
        /// <summary>
        /// Kept in ascending no order by add and setNo; Insert does not re-sort, and both getNextNo
        /// and the per-vertex drawing blocks depend on list order.
        /// </summary>
        public List<DrawVertex> vertices;
        /// <summary>
        /// Holds every joint symbol; Draw resizes it so vertex i owns points i*300 to i*300+299.
        /// </summary>
        public VectorLine verticesLine;
        /// <summary>
        /// Each VertexLoad refers back to its vertex, and a vertex may carry several loads of
        /// different kinds.
        /// </summary>
        public List<VertexLoad> loads;
        /// <summary>
        /// Load i owns points i*100 to i*100+99 of this line.
        /// </summary>
        public VectorLine loadsLine;

        public DrawVertices()
        {
            vertices = new List<DrawVertex>();
            loads = new List<VertexLoad>();
            // Both lines start with no points; Draw and DrawLoads resize them before writing. The
            // load line is half the width of the joint line and uses a dark, partly transparent
            // colour.
            verticesLine = new VectorLine("VerticesLine", new List<Vector2>(),
                InterfaceClass.SettingParas.genericTexture, InterfaceClass.SettingParas.lineWidth);
            verticesLine.color = Color.black;
            loadsLine = new VectorLine("LoadsLine", new List<Vector2>(),
                InterfaceClass.SettingParas.genericTexture, InterfaceClass.SettingParas.lineWidth * 0.5f);
            loadsLine.color = new Color(0.13f, 0.0f, 0.0f, 0.8f);
        }

        public int numVertex
        {
            get { return vertices.Count; }
        }

        public int numLoad
        {
            get { return loads.Count; }
        }

        /// <summary>
        /// 因为每个节点预留300个点, 而线是一段一段连起来的, 所以点的序号不用和节点的序号联系起来
        /// </summary>
        public int numLinePoints
        {
            get { return numVertex * 300; }
        }

        /// <summary>
        /// Every load reserves 100 points in loadsLine, the same way each joint reserves 300.
        /// </summary>
        public int numLoadPoints
        {
            get { return numLoad * 100; }
        }

        public bool add(DrawVertex newVertex)
        {
            // The cap of 26 matches the 1–26 range that setNo and changeNo accept. The new vertex
            // gets the smallest free number, so a gap left by a deletion is reused. The sort then
            // moves it into place, and its label text is set only after no is assigned.
            if (numVertex >= 26) return false;
            newVertex.no = getNextNo();
            newVertex.label.GetComponent<UnityEngine.UI.Text>().text = newVertex.ToString();
            vertices.Add(newVertex);
            vertices.Sort((DrawVertex x, DrawVertex y) => x.no - y.no);
            return true;
        }

        /// <summary>
        /// Places the vertex at a raw index without numbering or sorting. If the index breaks the
        /// no order, getNextNo can return a number already in use: for numbers [2,1] it returns 1.
        /// </summary>
        public void Insert(DrawVertex newVertex, int index)
        {
            vertices.Insert(index, newVertex);
        }

        /// <summary>
        /// Gives currentVertex the number no; if another vertex already holds it, the two swap.
        /// Example: current holds 2 and D holds 4; setNo(current, 4) leaves D with 2 and current
        /// with 4. If no is free, current takes it and its old number becomes a gap. Numbers
        /// outside 1–26 return false with nothing changed.
        /// </summary>
        public bool setNo(DrawVertex currentVertex, int no)
        {
            if (no < 1 || no > 26 || vertices.Count > 26) return false;
            bool isNoUsed = true;
            foreach (var vertex in vertices)
            {
                if (vertex.no == no)
                {
                    vertex.no = currentVertex.no;
                    currentVertex.no = no;
                    isNoUsed = false;
                    vertex.label.GetComponent<UnityEngine.UI.Text>().text = vertex.ToString();
                    break;
                }
            }
            if (isNoUsed)
            {
                currentVertex.no = no;
            }
            currentVertex.label.GetComponent<UnityEngine.UI.Text>().text = currentVertex.ToString();
            // Re-sort so list position matches the numbers again after the swap.
            vertices.Sort((DrawVertex x, DrawVertex y) => x.no - y.no);
            return true;
        }

        /// <summary>
        /// Accepts exactly one letter. Char codes 65–90 (A–Z) and 97–122 (a–z) both map to 1–26, so
        /// "C" and "c" both give 3. Any other character, and any empty or longer string, returns
        /// false with nothing changed.
        /// </summary>
        public bool changeNo(DrawVertex currentVertex, string valueStr)
        {
            if (valueStr.Length == 1)
            {
                char[] chArray_1 = valueStr.ToCharArray();
                int a = System.Convert.ToInt32(chArray_1[0]);
                if (a >= 65 && a <= 90)
                {
                    return setNo(currentVertex, a - 64);
                }
                else if (a >= 97 && a <= 122)
                {
                    return setNo(currentVertex, a - 96);
                }
                else
                    return false;
            }
            else return false;
        }

        /// <summary>
        /// Assumes vertices is sorted by no with distinct values. Returns the first i whose slot
        /// does not hold i. Example: numbers 1,2,4 → at i=3, vertices[2].no is 4, so 3 is returned.
        /// Numbers 1,2,3 have no gap and give 4; an empty list gives 1.
        /// </summary>
        public int getNextNo()
        {
            int totalNum = vertices.Count;
            if (totalNum == 0) return 1;

            for (int i = 1; i <= totalNum; i++)
            {
                if (i != vertices[i - 1].no)
                {
                    return i;
                }
            }
            return totalNum + 1;
        }

        /// <summary>
        /// Destroys the label GameObject as well, but leaves the vertex's loads in place;
        /// DeleteVertices clears them first.
        /// </summary>
        public void Remove(DrawVertex vertex)
        {
            GameObject.Destroy(vertex.label);
            vertices.Remove(vertex);
        }

        public void Remove(int index)
        {
            GameObject.Destroy(vertices[index].label);
            vertices.RemoveAt(index);
        }

        /// <summary>
        /// The caller's index list is sorted in place, in descending order, so each RemoveAt leaves
        /// the smaller indices still valid. Example: [1,3] removes index 3 and then index 1. Each
        /// vertex's loads are removed before the vertex, and loadsLine is then shrunk to the new
        /// load count.
        /// </summary>
        public void DeleteVertices(List<int> tempList)
        {
            tempList.Sort((int x, int y) => y - x);
            foreach (var index in tempList)
            {
                clearVertexLoads(vertices[index]);
                this.Remove(index);
            }
            loadsLine.Resize(numLoadPoints);
        }

        /// <summary>
        /// Needs an exact pixel match; the first vertex in list order wins.
        /// </summary>
        public DrawVertex findVertex(int screenX, int screenY)
        {
            foreach (var vertex in vertices)
            {
                if (screenX == vertex.screenX && screenY == vertex.screenY)
                {
                    return vertex;
                }
            }
            return null;
        }

        /// <summary>
        /// Finds a different vertex, compared by reference, that sits on the same screen position
        /// as lastVertex.
        /// </summary>
        public DrawVertex findVertex(DrawVertex lastVertex)
        {
            foreach (var vertex in vertices)
            {
                if (vertex != lastVertex && lastVertex.screenX == vertex.screenX && lastVertex.screenY == vertex.screenY)
                {
                    return vertex;
                }
            }
            return null;
        }

        public DrawVertex findVertex(int no)
        {
            foreach (var vertex in vertices)
            {
                if (vertex.no == no)
                {
                    return vertex;
                }
            }
            return null;
        }

        public bool isContainsVertex(int screenX, int screenY)
        {
            foreach (var vertex in vertices)
            {
                if (screenX == vertex.screenX && screenY == vertex.screenY)
                {
                    return true;
                }
            }
            return false;
        }

        public bool isContainsVertex(DrawVertex currentVertex)
        {
            foreach (var vertex in vertices)
            {
                if (currentVertex == vertex)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// True only when the vertex at that index has that number. An index past the end gives
        /// false.
        /// </summary>
        public bool isIndexTheNo(int index, int no)
        {
            if (index >= this.numVertex)
            {
                return false;
            }
            if (vertices[index].no == no)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Matches on each vertex's ToString text rather than on its no field.
        /// </summary>
        public DrawVertex getVertexWithNo(string no)
        {
            for (int i = 0; i < numVertex; i++)
            {
                if (vertices[i].ToString() == no)
                {
                    return vertices[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Maps the UI label string to a joint kind. The semi-rigid and partly-free choices first
        /// copy member link settings from record into the vertex. An unknown string does nothing,
        /// and every known one ends in setVertexType, which screens the loads.
        /// </summary>
        public void changeType(DrawVertex vertex, string str, int[,] record)
        {
            switch (str)
            {
                case "铰接点":
                    setVertexType(vertex, VertexType.Hinge);
                    break;
                case "刚接点":
                    setVertexType(vertex, VertexType.Rigid);
                    break;
                case "半刚接":
                    vertex.setMemberLink(record);
                    setVertexType(vertex, VertexType.SemiRigid);
                    break;
                case "部分自由端":
                    vertex.setMemberLink(record);
                    // The kind is derived from the links, then loads it cannot carry are dropped.
                    setVertexType(vertex);
                    break;
                case "自由端":
                    setVertexType(vertex, VertexType.FreeEnd);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Changes of joint kind are routed through here so incompatible loads are removed straight
        /// after.
        /// </summary>
        public void setVertexType(DrawVertex vertex, VertexType vType)
        {
            vertex.setVertexType(vType);
            screenVertexLoads(vertex);
        }

        public void setVertexType(DrawVertex vertex)
        {
            vertex.setVertexType();
            screenVertexLoads(vertex);
        }

        /// <summary>
        /// Does the same for a support change, because the support type also limits which loads a
        /// joint may carry.
        /// </summary>
        public void setSupportType(DrawVertex vertex, SupportType spType)
        {
            vertex.setSupportType(spType);
            screenVertexLoads(vertex);
        }

        /// <summary>
        /// A link change can alter the kind of the affected end. Only that end's kind is recomputed
        /// from its links, and its loads are screened.
        /// </summary>
        public void changeMemberLink(DrawMember member, MemberLink link, bool isStartVertex)
        {
            if (isStartVertex)
            {
                member.startLink = link;
                this.setVertexType(member.startVertex);
            }
            else
            {
                member.endLink = link;
                this.setVertexType(member.endVertex);
            }
        }

        /// <summary>
        /// Returns false, adding nothing, when 26 loads already exist or the load conflicts with
        /// its vertex. Rejected cases: a ConcMoment on a Hinge, HingeFreeEnd or FreeEnd joint. A
        /// SupportAngle on those joints, or with a hinged, movable-hinged or missing support. A
        /// SupportDisp with no support, with paras[1] nonzero on an X-type movable or sliding
        /// support, or with paras[0] nonzero on a Y-type one. Other load kinds pass unchecked.
        /// </summary>
        public bool addLoad(VertexLoad newLoad)
        {
            if (numLoad >= 26) return false;
            switch (newLoad.loadType)
            {
                case VertexLoadType.ConcMoment:
                    if (newLoad.vertex.vertexType == VertexType.Hinge
                    || newLoad.vertex.vertexType == VertexType.HingeFreeEnd || newLoad.vertex.vertexType == VertexType.FreeEnd)
                        return false;
                    break;
                case VertexLoadType.SupportAngle:
                    if (newLoad.vertex.vertexType == VertexType.Hinge
                    || newLoad.vertex.vertexType == VertexType.HingeFreeEnd || newLoad.vertex.vertexType == VertexType.FreeEnd
                    || newLoad.vertex.supportType == SupportType.HingedSupport
                    || newLoad.vertex.supportType == SupportType.MovableHingedXSupport
                    || newLoad.vertex.supportType == SupportType.MovableHingedYSupport
                    || newLoad.vertex.supportType == SupportType.NoSupport)
                        return false;
                    break;
                case VertexLoadType.SupportDisp:
                    if (newLoad.vertex.supportType == SupportType.NoSupport) return false;
                    if ((newLoad.vertex.supportType == SupportType.MovableHingedXSupport || newLoad.vertex.supportType == SupportType.SlidingXSupport))
                    {
                        if (!MathTools.isEqualZero(newLoad.paras[1]))
                            return false;
                    }
                    if ((newLoad.vertex.supportType == SupportType.MovableHingedYSupport || newLoad.vertex.supportType == SupportType.SlidingYSupport))
                    {
                        if (!MathTools.isEqualZero(newLoad.paras[0]))
                            return false;
                    }
                    break;
            }
            loads.Add(newLoad);
            return true;
        }

        /// <summary>
        /// Skips both the cap and the compatibility checks and always returns true.
        /// </summary>
        public bool addLoad(VertexLoad newLoad, int index)
        {
            loads.Insert(index, newLoad);
            return true;
        }

        public void removeLoad(int index)
        {
            GameObject.Destroy(this.loads[index].label);
            loads.RemoveAt(index);
        }

        /// <summary>
        /// Removes only the first load of that kind on the vertex, and destroys its label.
        /// </summary>
        public void removeLoad(DrawVertex vertex, VertexLoadType currentType)
        {
            VertexLoad toBeRemoved = null;
            foreach (var load in loads)
            {
                if (load.vertex == vertex && load.loadType == currentType)
                {
                    toBeRemoved = load;
                    break;
                }
            }
            if (toBeRemoved != null)
            {
                GameObject.Destroy(toBeRemoved.label);
                loads.Remove(toBeRemoved);
            }
        }

        /// <summary>
        /// The loop has no break, so the last matching load in list order is the one removed; any
        /// earlier ones stay.
        /// </summary>
        public void removeLoad(DrawVertex vertex)
        {
            VertexLoad toBeRemoved = null;
            foreach (var load in loads)
            {
                if (load.vertex == vertex)
                {
                    toBeRemoved = load;
                }
            }
            if (toBeRemoved != null)
            {
                GameObject.Destroy(toBeRemoved.label);
                loads.Remove(toBeRemoved);
            }
        }

        /// <summary>
        /// Zeros one component of the vertex's first SupportDisp instead of removing it: direction
        /// 1 clears paras[0] and direction 2 clears paras[1]. A load left with both components zero
        /// stays until the parameterless screenVertexLoads removes it.
        /// </summary>
        public void removeLoad(DrawVertex vertex, int direction)
        {
            foreach (var load in loads)
            {
                if (load.vertex == vertex && load.loadType == VertexLoadType.SupportDisp)
                {
                    load.paras[direction - 1] = 0.0f;
                    return;
                }
            }
        }

        /// <summary>
        /// Indices are collected first and removed from highest to lowest, because removing while
        /// walking forward would shift the later indices.
        /// </summary>
        public void clearVertexLoads(DrawVertex vertex)
        {
            List<int> removeLoadsIndex = new List<int>();
            for (int i = 0; i < this.numLoad; i++)
            {
                if (loads[i].vertex == vertex)
                {
                    removeLoadsIndex.Add(i);
                }
            }
            removeLoadsIndex.Sort((int x, int y) => y - x);
            foreach (var index in removeLoadsIndex)
            {
                this.removeLoad(index);
            }
        }

        /// <summary>
        /// Mirrors addLoad's checks for an existing joint. Hinge kinds lose moments and support
        /// rotations, and a free end loses every load. Hinged supports lose rotation. X-type
        /// sliding or movable supports lose the paras[1] displacement component, and Y-type ones
        /// lose paras[0]; the movable types also lose rotation.
        /// </summary>
        public void screenVertexLoads(DrawVertex vertex)
        {
            switch (vertex.vertexType)
            {
                case VertexType.Hinge:
                case VertexType.HingeFreeEnd:
                    removeLoad(vertex, VertexLoadType.ConcMoment);
                    removeLoad(vertex, VertexLoadType.SupportAngle);
                    break;
                // 这里很关键, 暂时考虑设置自由端不能显示节点荷载
                case VertexType.FreeEnd:
                    this.clearVertexLoads(vertex);
                    break;
            }

            switch (vertex.supportType)
            {
                case SupportType.HingedSupport:
                    removeLoad(vertex, VertexLoadType.SupportAngle);
                    break;
                case SupportType.SlidingXSupport:
                    this.removeLoad(vertex, 2);
                    break;
                case SupportType.SlidingYSupport:
                    this.removeLoad(vertex, 1);
                    break;
                case SupportType.MovableHingedXSupport:
                    this.removeLoad(vertex, VertexLoadType.SupportAngle);
                    this.removeLoad(vertex, 2);
                    break;
                case SupportType.MovableHingedYSupport:
                    this.removeLoad(vertex, VertexLoadType.SupportAngle);
                    this.removeLoad(vertex, 1);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 清除值为0的力, 在撤销与重做时需要处理
        /// </summary>
        public void screenVertexLoads()
        {
            //屏蔽掉输入集中力矩, 支座差动后没有设置为零的力矩
            List<int> tobeRemovedLoads = new List<int>();
            // A SupportDisp is removed only when both components are zero; every other kind is
            // judged on paras[0] alone. Example: a SupportDisp with paras 0 and 0.5 is kept.
            for (int i = 0; i < this.numLoad; i++)
            {
                if (loads[i].loadType == VertexLoadType.SupportDisp)
                {
                    if (MathTools.isEqualZero(loads[i].paras[0]) && MathTools.isEqualZero(loads[i].paras[1]))
                    {
                        tobeRemovedLoads.Add(i);
                    }
                }
                else
                {
                    if (MathTools.isEqualZero(loads[i].paras[0]))
                    {
                        tobeRemovedLoads.Add(i);
                    }
                }
            }
            // Removes from the highest index down so the earlier indices stay valid.
            tobeRemovedLoads.Sort((int x, int y) => y - x);
            foreach (var index in tobeRemovedLoads)
            {
                this.removeLoad(index);
            }
        }

        /// <summary>
        /// Returns the first load of that kind on the vertex, or null.
        /// </summary>
        public VertexLoad findLoad(DrawVertex vertex, VertexLoadType loadType)
        {
            foreach (var load in loads)
            {
                if (load.vertex == vertex && load.loadType == loadType)
                {
                    return load;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first load of any kind on the vertex, or null.
        /// </summary>
        public VertexLoad findLoad(DrawVertex vertex)
        {
            foreach (var load in loads)
            {
                if (load.vertex == vertex)
                {
                    return load;
                }
            }
            return null;
        }

        public List<VertexLoad> findLoads(DrawVertex vertex)
        {
            List<VertexLoad> results = new List<VertexLoad>();
            foreach (var load in loads)
            {
                if (load.vertex == vertex)
                {
                    results.Add(load);
                }
            }
            return results;
        }

        /// <summary>
        /// type selects what to look for: 1 → paras[0] of a SupportDisp, 2 → paras[1] of a
        /// SupportDisp, 3 → paras[0] of a SupportAngle. Returns true with value set from the first
        /// nonzero match. Otherwise it returns false with value 0, including for any other type
        /// number.
        /// </summary>
        public bool isContainsSupportDelta(int type, DrawVertex currentVertex, out float value)
        {
            value = 0.0f;
            switch (type)
            {
                case 1:
                    foreach (var load in loads)
                    {
                        if (load.vertex == currentVertex && load.loadType == VertexLoadType.SupportDisp && !MathTools.isEqualZero(load.paras[0]))
                        {
                            value = load.paras[0];
                            return true;
                        }
                    }
                    break;
                case 2:
                    foreach (var load in loads)
                    {
                        if (load.vertex == currentVertex && load.loadType == VertexLoadType.SupportDisp && !MathTools.isEqualZero(load.paras[1]))
                        {
                            value = load.paras[1];
                            return true;
                        }
                    }
                    break;
                case 3:
                    foreach (var load in loads)
                    {
                        if (load.vertex == currentVertex && load.loadType == VertexLoadType.SupportAngle && !MathTools.isEqualZero(load.paras[0]))
                        {
                            value = load.paras[0];
                            return true;
                        }
                    }
                    break;
            }
            return false;
        }

        /// <summary>
        /// Destroys every label GameObject before clearing both lists. The two lines are kept and
        /// are resized on the next Draw.
        /// </summary>
        public void clear()
        {
            foreach (var vertex in vertices)
            {
                GameObject.Destroy(vertex.label);
            }
            vertices.Clear();
            foreach (var load in loads)
            {
                GameObject.Destroy(load.label);
            }
            loads.Clear();
        }

        /// <summary>
        /// Returns -1 when the vertex is not in the list.
        /// </summary>
        public int getVertexIndex(DrawVertex currentVertex)
        {
            for (int i = 0; i < this.numVertex; i++)
            {
                if (vertices[i] == currentVertex)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Returns -1 when no vertex has that number.
        /// </summary>
        public int getVertexIndex(int no)
        {
            for (int i = 0; i < this.numVertex; i++)
            {
                if (vertices[i].no == no)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Returns -1 when the load is not in the list.
        /// </summary>
        public int getLoadIndex(VertexLoad load)
        {
            for (int i = 0; i < this.numLoad; i++)
            {
                if (loads[i] == load)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Because blocks follow list position, any reorder of vertices moves their symbols into
        /// other blocks. Every block is rewritten here on each call.
        /// </summary>
        public void Draw(float startX, float startY, float unitGridPixels)
        {
            verticesLine.Resize(numLinePoints);
            // 控制显示编号
            if (InterfaceClass.SettingParas.isShowVertexNo)
            {
                for (int i = 0; i < this.numVertex; i++)
                {
                    vertices[i].label.SetActive(true);
                }
            }
            else
            {
                for (int i = 0; i < this.numVertex; i++)
                {
                    vertices[i].label.SetActive(false);
                }
            }

            for (int i = 0; i < this.numVertex; i++)
            {
                drawOneVertex(i * 300, vertices[i], startX, startY, unitGridPixels);
            }
            verticesLine.Draw();
            DrawLoads(unitGridPixels);
        }

        /// <summary>
        /// Block layout: points startIndex to +49 take the hinge circle, or go to resetLines for
        /// other kinds. The support symbol starts at +50. Everything after the last slot reported
        /// by drawSupportLines, up to +299, goes to resetLines, so the whole block is written on
        /// each draw.
        /// </summary>
        public void drawOneVertex(int startIndex, DrawVertex currentVertex, float startX, float startY, float unitGridPixels)
        {
            currentVertex.showLabel(startX, startY, unitGridPixels);
            if (currentVertex.vertexType == VertexType.Hinge || currentVertex.vertexType == VertexType.HingeFreeEnd)
            {
                verticesLine.MakeCircle(currentVertex.screenPos, InterfaceClass.SettingParas.hingeR, 25, 0.0f, startIndex);
            }
            else
            {
                DrawTools.resetLines(this.verticesLine, startIndex, startIndex + 49);
            }
            int index = DrawTools.drawSupportLines(currentVertex, verticesLine, unitGridPixels, startIndex + 50, currentVertex.supportType);
            DrawTools.resetLines(this.verticesLine, index + 1, startIndex + 299);
        }

        public void DrawLoads(float unitGridPixels)
        {
            // The pixel size is scaled by member size. Example: memberSize 1 gives 0.15+0.45 = 0.6
            // times the grid size, and memberSize 3 gives 0.9 times.
            unitGridPixels = (InterfaceClass.SettingParas.memberSize * 0.15f + 0.45f) * unitGridPixels;
            setLoadLabelsAcitve(InterfaceClass.SettingParas.isShowLoad);
            loadsLine.Resize(numLoadPoints);
            if (InterfaceClass.SettingParas.isShowLoad)
            {
                for (int i = 0; i < this.numLoad; i++)
                {
                    loads[i].showLabel(unitGridPixels);
                    int startIndex = i * 100;
                    int index = 0;
                    // A rotation load receives the displacement components only when the same
                    // joint also carries a SupportDisp; otherwise zeros are passed.
                    if (loads[i].loadType == VertexLoadType.SupportAngle)
                    {
                        VertexLoad disp = isDispAndAngleCoexist(loads[i].vertex);
                        if (disp != null)
                        {
                            index = DrawTools.drawVertexLoadLines(loads[i], loadsLine, unitGridPixels, startIndex, disp.paras[0], disp.paras[1]);
                        }
                        else
                        {
                            index = DrawTools.drawVertexLoadLines(loads[i], loadsLine, unitGridPixels, startIndex, 0.0f, 0.0f);
                        }
                    }
                    else
                    {
                        index = DrawTools.drawVertexLoadLines(loads[i], loadsLine, unitGridPixels, startIndex, 0.0f, 0.0f);
                    }
                    // The unused rest of this load's 100-point block goes to resetLines.
                    DrawTools.resetLines(this.loadsLine, index + 1, startIndex + 99);
                }
            }
            else
            {
                // When loads are hidden, the line is emptied rather than cleared block by block.
                loadsLine.Resize(0);
            }
            loadsLine.Draw();
        }

        /// <summary>
        /// Counts the SupportAngle and SupportDisp loads on the vertex, and returns the SupportDisp
        /// only when the count is exactly 2. Example: one of each returns the displacement, while a
        /// lone displacement gives null.
        /// </summary>
        public VertexLoad isDispAndAngleCoexist(DrawVertex vertex)
        {
            VertexLoad results = null;
            int numSupports = 0;
            foreach (var load in loads)
            {
                if (load.vertex == vertex)
                {
                    if (load.loadType == VertexLoadType.SupportAngle)
                    {
                        numSupports++;
                    }
                    else if (load.loadType == VertexLoadType.SupportDisp)
                    {
                        numSupports++;
                        results = load;
                    }
                }
            }
            if (numSupports == 2)
            {
                return results;
            }
            return null;
        }

        /// <summary>
        /// Only touches the labels when the requested state differs from isLoadLabelActive; that
        /// flag is not updated here.
        /// </summary>
        public void setLoadLabelsAcitve(bool isActive)
        {
            if (isActive != InterfaceClass.SettingParas.isLoadLabelActive)
            {
                foreach (var load in loads)
                {
                    load.label.SetActive(isActive);
                }
            }
        }

        /// <summary>
        /// Repositions the labels of the vertex and of the other end of each attached member. The
        /// other end is the one that is not currentVertex.
        /// </summary>
        public static void setLbPoses(DrawVertex currentVertex)
        {
            currentVertex.setLbPos();
            foreach (var member in currentVertex.members)
            {
                if (member.startVertex != currentVertex)
                {
                    member.startVertex.setLbPos();
                }
                else
                {
                    member.endVertex.setLbPos();
                }
            }
        }

        /// <summary>
        /// Paints this vertex's whole 300-point block fully transparent and redraws the line at
        /// once.
        /// </summary>
        public void setVertexLineAlpha(int vertexIndex)
        {
            verticesLine.MySetColor(new Color(0.0f, 0.0f, 0.0f, 0.0f), vertexIndex * 300, vertexIndex * 300 + 299);
            verticesLine.Draw();
        }
    }
}
