/*
 * Records editing steps of the drawn structure so they can be undone and redone. A Memento
 * snapshots one step: for an added member, copies of both end vertices, their member lists as
 * indices, and the list positions of all three objects; for a modified member or vertex, a copy
 * and its index; for a load, its owner, a clone of its parameters, its type and its position.
 * MementoTaker keeps these in mementoList with currentStep as a cursor: entries below it are
 * applied, entries from it onward can be redone, and any new step first drops that redo tail.
 * Modify steps occupy two consecutive entries, before and after, so undo and redo move the cursor
 * by two for them. Each handled step works on the lists reached through GameManager and ends with
 * freshAllLines.
 */
using UnityEngine;
using System.Collections.Generic;
using Database;
using UnityEngine.UI;

namespace InterfaceClass
{
    /// <summary>
    /// One entry in the undo list. Which fields are filled depends on the constructor and on type,
    /// and the rest keep their defaults, so code reading an entry must branch on type.
    /// </summary>
    public class Memento
    {
        public DrawVertex vertex; //旧杆件的start
        public int[] vertexMembers; //旧杆件的start杆件
        public DrawVertex vertex2; //旧杆件的end
        public int[] vertex2Members; //旧杆件的end杆件
        public DrawMember member; //杆件上一步状态
        public int index;//杆件列表中的索引
        /// <summary>
        /// Layout depends on the kind: AddMember stores [start vertex index, end vertex index,
        /// member index], a vertex load stores [load type], and a member load stores [load type,
        /// the second index from getLoadIndex].
        /// </summary>
        public int[] indexes;//撤销是从杆件和节点列表中取出杆件
        /// <summary>
        /// Set only when MementoTaker.addMemento receives a link record for a vertex step; undo and
        /// redo pass it to DrawVertex.recover along with vertex.
        /// </summary>
        public int[,] record;//连接记录
        public float[] paras;//荷载的参数
        /// <summary>
        /// Stores vertex as given. MementoTaker.addMemento passes a new DrawVertex built from the
        /// live vertex, and it takes the index from the live vertex.
        /// </summary>
        public Memento(int index, DrawVertex vertex, MementoType type)
        {
            this.index = index;
            this.type = type;
            this.vertex = vertex;
        }

        public MementoType type;
        /// <summary>
        /// For AddMember, both end vertices are rebuilt through the DrawVertex constructor and the
        /// copied member is pointed at them, so redo has a matching trio to reinsert. Each vertex's
        /// members are kept as positions in drawMembers, which redo resolves back to objects.
        /// ModifyMember keeps only a member copy and its index, and any other type stores just the
        /// type.
        /// </summary>
        public Memento(DrawMember orgMember, MementoType type)
        {
            this.type = type;
            if (type == MementoType.AddMember)
            {
                vertex = new DrawVertex(orgMember.startVertex);
                int count = orgMember.startVertex.members.Count;
                vertexMembers = new int[count];
                for (int i = 0; i < count; i++)
                {
                    vertexMembers[i] = gameManager.drawMembers.getMemberIndex(orgMember.startVertex.members[i]);
                }
                vertex2 = new DrawVertex(orgMember.endVertex);
                count = orgMember.endVertex.members.Count;
                vertex2Members = new int[count];
                for (int i = 0; i < count; i++)
                {
                    vertex2Members[i] = gameManager.drawMembers.getMemberIndex(orgMember.endVertex.members[i]);
                }
                member = new DrawMember(orgMember);
                member.startVertex = vertex;
                member.endVertex = vertex2;
                indexes = new int[3];
                indexes[0] = gameManager.drawVertices.getVertexIndex(orgMember.startVertex);
                indexes[1] = gameManager.drawVertices.getVertexIndex(orgMember.endVertex);
                indexes[2] = gameManager.drawMembers.getMemberIndex(orgMember);
            }
            else if(type == MementoType.ModifyMember)
            {
                member = new DrawMember(orgMember);
                index = gameManager.drawMembers.getMemberIndex(orgMember);

			}
        }

        /// <summary>
        /// The vertex is kept by reference, which lets undo match the live load with == against it.
        /// paras is cloned, so later writes into the live load's array do not reach this entry.
        /// </summary>
        public Memento(VertexLoad load, MementoType type)
        {
            vertex = load.vertex;
            this.type = type;
            this.paras = (float[])load.paras.Clone();
            index = gameManager.drawVertices.getLoadIndex(load);
            indexes = new int[1];
            indexes[0] = (int)load.loadType;
        }

        /// <summary>
        /// getLoadIndex returns the load's overall position and, through loadIndex, a second index.
        /// findLoad and removeLoad later take that second index together with the member and the
        /// type.
        /// </summary>
        public Memento(MemberLoad load, MementoType type)
        {
            member = load.member;
            this.type = type;
            this.paras = (float[])load.paras.Clone();
            int loadIndex;
            index = gameManager.drawMembers.getLoadIndex(load, out loadIndex);
            indexes = new int[2];
            indexes[0] = (int)load.loadType;
            indexes[1] = loadIndex;
        }

        /// <summary>
        /// Resolves to the static GameManager.gameManager on each access.
        /// </summary>
        private GameManager gameManager
        {
            get
            {
                return GameManager.gameManager;
            }
        }
    }
    /// <summary>
    /// 负责备忘录
    /// </summary>
    public class MementoTaker
    {
        /// <summary>
        /// Cursor from 0 to cout: entries before it are applied and entries from it onward are
        /// redoable. For a modify pair it steps over both entries at once.
        /// </summary>
        public int currentStep;//当前的步骤
        public List<Memento> mementoList;
        GameManager gameManager;
        public MementoTaker(GameManager gameManager)
        {
            mementoList = new List<Memento>();
            currentStep = 0;
            this.gameManager = gameManager;
        }

        /// <summary>
        /// Number of stored entries, where a modify step counts as two.
        /// </summary>
        public int cout
        {
            get
            {
                return mementoList.Count;
            }
        }

        /// <summary>
        /// Undo is possible whenever the cursor is past the first entry, and redo (isNextActive)
        /// whenever entries remain at or after the cursor.
        /// </summary>
        public bool isPreviousActive
        {
            get
            {
                if (currentStep == 0)
                {
                    return false;
                }
                return true;
            }
        }

        public bool isNextActive
        {
            get
            {
                if (currentStep == cout)
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// 添加备忘录
        /// </summary>
        /// <param name="vertex">杆件的重要对象</param>
        /// <param name="type">备忘录备忘对象类型</param>
        /// <param name="linkRecord">连接记录</param>
        public void addMemento(DrawVertex vertex, MementoType type, int[,] linkRecord = null)
        {
            // Both the snapshot and the index come from the live vertex before mementoList
            // changes, so the entry records the position the vertex held at the time of the call.
            DrawVertex srcVertex = new DrawVertex(vertex);
            DrawVertex newVertex = srcVertex;
            Memento m = new Memento(gameManager.drawVertices.getVertexIndex(vertex), newVertex, type);
            // Drops every entry from currentStep to the end, which are the undone steps that a new
            // step makes unreachable. Example: with 5 entries and currentStep 3, entries 4 and 3
            // are removed, leaving 3.
            for (int i = cout - 1; i > currentStep-1; i--)
            {
                mementoList.RemoveAt(i);
            }
            // At the SettingParas.maxMementoStep limit, the oldest step (one or two entries) is
            // dropped first. currentStep is not adjusted there because it is reset to cout right
            // after the append.
            if (cout == SettingParas.maxMementoStep)
            {
                removeOldestStep();
            }
            if (linkRecord != null)
            {
                m.record = linkRecord;
            }
            mementoList.Add(m);
            // The new entry becomes the last applied step, so nothing remains to redo.
            currentStep = cout;
            // Called after each change to the list and cursor, including clear.
            SideBtnsCtrl.sideCtrl.setSideBtnImageWhenUndo();
        }

        public void addMemento(DrawMember member, MementoType type)
        {
            // The Memento constructor reads member and vertex indices from the live lists; the
            // truncation below touches only mementoList, so the order between them does not affect
            // those indices.
            Memento m = new Memento(member, type);
            for (int i = cout - 1; i > currentStep-1; i--)
            {
                mementoList.RemoveAt(i);
            }
            if (cout == SettingParas.maxMementoStep)
            {
                removeOldestStep();
            }
            mementoList.Add(m);
            currentStep = cout;
            SideBtnsCtrl.sideCtrl.setSideBtnImageWhenUndo();

        }

        public void addMemento(VertexLoad load, MementoType type)
        {
            // Same truncate, cap and append sequence as the other overloads; the entry holds the
            // load's position and type.
            Memento m = new Memento(load, type);
            for (int i = cout - 1; i > currentStep-1; i--)
            {
                mementoList.RemoveAt(i);
            }
            if (cout == SettingParas.maxMementoStep)
            {
                removeOldestStep();
            }
            mementoList.Add(m);
            currentStep = cout;
            SideBtnsCtrl.sideCtrl.setSideBtnImageWhenUndo();

        }

        public void addMemento(MemberLoad load, MementoType type)
        {
            // The member-load entry also carries the second index that findLoad needs on undo and
            // redo.
            Memento m = new Memento(load, type);
			for (int i = cout - 1; i > currentStep-1; i--)
            {
                mementoList.RemoveAt(i);
            }
            if (cout == SettingParas.maxMementoStep)
            {
                removeOldestStep();
            }
            mementoList.Add(m);
            currentStep = cout;
            SideBtnsCtrl.sideCtrl.setSideBtnImageWhenUndo();

        }

        /// <summary>
        /// RemoveAt(0) shifts every later entry down, so when the removed entry is a modify type,
        /// its partner is now at index 0.
        /// </summary>
        private void removeOldestStep()
        {
            MementoType t = mementoList[0].type;
            mementoList.RemoveAt(0);
            // A modify step takes two entries, before and after, so its pair goes with it.
            if (t == MementoType.ModifyMember || t == MementoType.ModifyVertex || t == MementoType.ModifyVertexLoad || t == MementoType.ModifyMemberLoad)
            {
                mementoList.RemoveAt(0);
            }
        }

        /// <summary>
        /// Pops one entry and puts the cursor at the end. On an empty list, RemoveAt(-1) throws
        /// ArgumentOutOfRangeException, and for a modify pair only the later entry is removed.
        /// </summary>
        public void removeLastMemento()
        {
            int count = cout;
            int lastIndex = count - 1;
            mementoList.RemoveAt(lastIndex);
            currentStep = cout;
        }

        /// <summary>
        /// Takes the entry just below the cursor and reverses it. Returns false with an alert when
        /// nothing can be undone or the target load is no longer found; in the load cases the
        /// cursor has already moved back, so the step stays counted as undone.
        /// </summary>
        public bool undo()
        {
            if (isPreviousActive)
            {
                Memento preM = mementoList[--currentStep];
                switch (preM.type)
                {
                    case MementoType.AddMember:
                        // Any open single vertex or single member window is destroyed before the
                        // lists change, and clearAndFresh runs once for each window found.
                        GameObject windowContainer = GameObject.Find("Canvas/ContainersParent/SingleVertexContainer(Clone)");
                        if (windowContainer != null)
                        {
                            MonoBehaviour.Destroy(windowContainer);
                            gameManager.clearAndFresh();
                        }
                        windowContainer = GameObject.Find("Canvas/ContainersParent/SingleMemberContainer(Clone)");
                        if (windowContainer != null)
                        {
                            MonoBehaviour.Destroy(windowContainer);
                            gameManager.clearAndFresh();
                        }
                        gameManager.drawMembers.Remove(preM.indexes[2]);//将indexes里保存的杆件编号取出并移除杆件
                        // The vertex with the larger stored index is handled first, so if Remove
                        // shifts later entries, removing that vertex cannot move the smaller one.
                        if (preM.indexes[0] < preM.indexes[1])
                        {
                            DrawVertex tmpVertex = gameManager.drawVertices.vertices[preM.indexes[1]];
                            // A vertex left with a single member is removed from the vertex list;
                            // otherwise RemoveWithNo takes the member with the stored no off it.
                            if (tmpVertex.members.Count == 1)
                            {
                                gameManager.drawVertices.Remove(preM.indexes[1]);
                            }
                            else
                            {
                                tmpVertex.RemoveWithNo(preM.member.no);
                            }
                            tmpVertex = gameManager.drawVertices.vertices[preM.indexes[0]];
                            if (tmpVertex.members.Count == 1)
                            {
                                gameManager.drawVertices.Remove(preM.indexes[0]);
                            }
                            else
                            {
                                tmpVertex.RemoveWithNo(preM.member.no);
                            }
                        }
                        else
                        {
                            DrawVertex tmpVertex = gameManager.drawVertices.vertices[preM.indexes[0]];
                            if (tmpVertex.members.Count == 1)
                            {
                                gameManager.drawVertices.Remove(preM.indexes[0]);
                            }
                            else
                            {
                                tmpVertex.RemoveWithNo(preM.member.no);
                            }
                            tmpVertex = gameManager.drawVertices.vertices[preM.indexes[1]];
                            if (tmpVertex.members.Count == 1)
                            {
                                gameManager.drawVertices.Remove(preM.indexes[1]);
                            }
                            else
                            {
                                tmpVertex.RemoveWithNo(preM.member.no);
                            }
                        }
                        gameManager.freshAllLines();
                        break;
                    case MementoType.ModifyMember:
                        // The entry at the cursor is the after state of a before/after pair, so
                        // the cursor steps back once more and the before state at that position is
                        // applied.
                        preM = mementoList[--currentStep];
                        gameManager.drawMembers.members[preM.index].recover(preM.member);
                        gameManager.freshAllLines();
                        break;
                    case MementoType.ModifyVertex:
                        // Same two-entry step as ModifyMember. record is the link record saved
                        // with the vertex, or null when none was passed.
                        preM = mementoList[--currentStep];
                        {
                            gameManager.drawVertices.vertices[preM.index].recover(preM.vertex, preM.record);
                        }
                        gameManager.freshAllLines();
                        break;
                    case MementoType.AddVertexLoad:
                        // index + 1 > numLoad means the stored position is past the end of the
                        // current load list; for example, index 3 with numLoad 3 fails.
                        if (preM.index + 1 > gameManager.drawVertices.numLoad)
                        {
                            gameManager.smallWindowCtrl.setLabel(SmallWindowState.Alert, "撤销成功\n无该荷载，可能已自动筛除");
                            return false;
                        }

                        VertexLoadType type_addvertex = (VertexLoadType)preM.indexes[0];
                        {
                            VertexLoad lo = gameManager.drawVertices.loads[preM.index];
                            
                            // The load at the stored position is removed only if it has the saved
                            // type and the same vertex object by ==. Otherwise the list no longer
                            // matches the step, and undo only reports it.
                            if (lo.loadType == type_addvertex && lo.vertex == preM.vertex)
                            {
                                gameManager.drawVertices.removeLoad(lo.vertex, lo.loadType);
                                gameManager.freshAllLines();
                            }
                            else
                            {
                                gameManager.smallWindowCtrl.setLabel(SmallWindowState.Alert, "撤销成功\n无该荷载，可能已自动筛除");
                                return false;
                            }
                        }
                        break;
                    case MementoType.ModifyVertexLoad:
                        preM = mementoList[--currentStep];
                        if (preM.index + 1 > gameManager.drawVertices.numLoad)
                        {
                            gameManager.smallWindowCtrl.setLabel(SmallWindowState.Alert, "撤销成功\n无该荷载，可能已自动筛除");
                            return false;
                        }
                        
                        VertexLoadType type_modifyvertex = (VertexLoadType)preM.indexes[0];
                        {
                            VertexLoad lo = gameManager.drawVertices.loads[preM.index];
                            if (lo.loadType == type_modifyvertex && lo.vertex == preM.vertex)
                            {
                                // The memento's own paras array is assigned rather than a copy,
                                // and screenVertexLoads runs before the redraw.
                                gameManager.drawVertices.loads[preM.index].paras = preM.paras;
                                gameManager.drawVertices.screenVertexLoads();
                                gameManager.freshAllLines();
                            }
                            else
                            {
                                gameManager.smallWindowCtrl.setLabel(SmallWindowState.Alert, "撤销成功\n无该荷载，可能已自动筛除");
                                return false;
                            }
                        }
                        break;
                    case MementoType.AddMemberLoad:
                        // Same bounds check and position match as vertex loads, with the member
                        // reference in place of the vertex; removeLoad also takes the second index
                        // saved in indexes[1].
                        if (preM.index + 1 > gameManager.drawMembers.numLoad)
                        {
                            gameManager.smallWindowCtrl.setLabel(SmallWindowState.Alert, "撤销成功\n无该荷载，可能已自动筛除");
                            return false;
                        }
                        
                        MemberLoadType type_addmember = (MemberLoadType)preM.indexes[0];
                        {
                            MemberLoad lo = gameManager.drawMembers.loads[preM.index];
                            if (lo.loadType == type_addmember && lo.member == preM.member)
                            {
                                gameManager.drawMembers.removeLoad(lo.member, lo.loadType, preM.indexes[1]);
                                gameManager.freshAllLines();
                            }
                            else
                            {
                                gameManager.smallWindowCtrl.setLabel(SmallWindowState.Alert, "撤销成功\n无该荷载，可能已自动筛除");
                                return false;
                            }
                        }
                        break;
                    case MementoType.ModifyMemberLoad:
                        preM = mementoList[--currentStep];
                        if (preM.index + 1 > gameManager.drawMembers.numLoad)
                        {
                            gameManager.smallWindowCtrl.setLabel(SmallWindowState.Alert, "撤销成功\n无该荷载，可能已自动筛除");
                            return false;
                        }
                        
                        MemberLoadType type_modify = (MemberLoadType)preM.indexes[0];
                        {
                            // Here the load is found by member, type and indexes[1] through
                            // findLoad rather than by its list position, after the same bounds
                            // check on index.
                            MemberLoad lo = gameManager.drawMembers.findLoad(preM.member, type_modify, preM.indexes[1]);
                            if (lo != null)
                            {
                                lo.paras = preM.paras;
                                gameManager.drawMembers.screenMemberLoads();
                                gameManager.freshAllLines();
                            }
                            else
                            {
                                gameManager.smallWindowCtrl.setLabel(SmallWindowState.Alert, "撤销成功\n无该荷载，可能已自动筛除");
                                return false;
                            }
                        }
                        break;
                }
                return true;
            }
            else
            {
                // Reached when currentStep is 0; the cursor does not move.
                gameManager.smallWindowCtrl.setLabel(SmallWindowState.Alert, "撤销成功\n无可撤销步骤");
                return false;
            }
        }

        /// <summary>
        /// Reapplies the entry at the cursor and advances past it. Returns false only when nothing
        /// is ahead or a modified member load cannot be found, and in that case the cursor has
        /// already moved forward.
        /// </summary>
        public bool redo()
        {
            if (isNextActive)
            {
                Memento preM = mementoList[currentStep++];
                switch (preM.type)
                {
                    case MementoType.AddMember:
                        GameObject windowContainer = GameObject.Find("Canvas/ContainersParent/SingleVertexContainer(Clone)");
                        if (windowContainer != null)
                        {
                            MonoBehaviour.Destroy(windowContainer);
                            gameManager.clearAndFresh();
                        }
                        windowContainer = GameObject.Find("Canvas/ContainersParent/SingleMemberContainer(Clone)");
                        if (windowContainer != null)
                        {
                            MonoBehaviour.Destroy(windowContainer);
                            gameManager.clearAndFresh();
                        }
                        // Vertices are reinserted in ascending index order, the mirror of undo, so
                        // if Insert shifts later entries, inserting the lower one first leaves the
                        // higher stored index pointing where it was recorded.
                        if (preM.indexes[0] < preM.indexes[1])
                        {
                            // If the stored position already holds a vertex with the saved no, the
                            // member is pointed at that live vertex. Otherwise the saved copy gets
                            // a new label from addLabel(1) and is inserted at that position.
                            if (!gameManager.drawVertices.isIndexTheNo(preM.indexes[0], preM.vertex.no))
                            {
                                GameObject obj_label = gameManager.addLabel(1);
                                preM.vertex.label = obj_label;
                                preM.vertex.label.GetComponent<Text>().text = preM.vertex.ToString();
                                gameManager.drawVertices.Insert(preM.vertex, preM.indexes[0]);
                            }
                            else
                            {
                                preM.member.startVertex = gameManager.drawVertices.vertices[preM.indexes[0]];
                            }
                            if (!gameManager.drawVertices.isIndexTheNo(preM.indexes[1], preM.vertex2.no))
                            {
                                GameObject obj_label2 = gameManager.addLabel(1);
                                preM.vertex2.label = obj_label2;
                                preM.vertex2.label.GetComponent<Text>().text = preM.vertex2.ToString();
                                gameManager.drawVertices.Insert(preM.vertex2, preM.indexes[1]);
                            }
                            else
                            {
                                preM.member.endVertex = gameManager.drawVertices.vertices[preM.indexes[1]];
                            }
                        }
                        else
                        {
                            if (!gameManager.drawVertices.isIndexTheNo(preM.indexes[1], preM.vertex2.no))
                            {
                                GameObject obj_label2 = gameManager.addLabel(1);
                                preM.vertex2.label = obj_label2;
                                preM.vertex2.label.GetComponent<Text>().text = preM.vertex2.ToString();
                                gameManager.drawVertices.Insert(preM.vertex2, preM.indexes[1]);
                            }
                            else
                            {
                                preM.member.endVertex = gameManager.drawVertices.vertices[preM.indexes[1]];
                            }

                            if (!gameManager.drawVertices.isIndexTheNo(preM.indexes[0], preM.vertex.no))
                            {
                                GameObject obj_label = gameManager.addLabel(1);
                                preM.vertex.label = obj_label;
                                preM.vertex.label.GetComponent<Text>().text = preM.vertex.ToString();
                                gameManager.drawVertices.Insert(preM.vertex, preM.indexes[0]);
                            }
                            else
                            {
                                preM.member.startVertex = gameManager.drawVertices.vertices[preM.indexes[0]];
                            }
                        }
                        // The member gets a new label from addLabel(2) and is inserted at its
                        // recorded position; its ToString text is written into the label after the
                        // insert.
                        GameObject obj_labelmember = gameManager.addLabel(2);
                        preM.member.label = obj_labelmember;
                        gameManager.drawMembers.Insert(preM.member, preM.indexes[2]);
                        preM.member.label.GetComponent<Text>().text = preM.member.ToString();
                        // Both end vertices get their member lists rebuilt from the indices saved
                        // when the memento was made, replacing any list a reused live vertex had.
                        // Those indices pick the right members only while drawMembers has the same
                        // order as at that time.
                        preM.member.startVertex.members = new List<DrawMember>();
                        for (int i = 0; i < preM.vertexMembers.Length; i++)
                        {
                            preM.member.startVertex.members.Add(gameManager.drawMembers.members[preM.vertexMembers[i]]);
                        }
                        preM.member.endVertex.members = new List<DrawMember>();
                        for (int i = 0; i < preM.vertex2Members.Length; i++)
                        {
                            preM.member.endVertex.members.Add(gameManager.drawMembers.members[preM.vertex2Members[i]]);
                        }
                        gameManager.freshAllLines();
                        break;
                    case MementoType.ModifyMember:
                        // Moves onto the after entry of the pair, which leaves the cursor past
                        // both entries.
                        preM = mementoList[currentStep++];
                        { gameManager.drawMembers.members[preM.index].recover(preM.member); }
                        gameManager.freshAllLines();
                        break;
                    case MementoType.ModifyVertex:
                        preM = mementoList[currentStep++];
                        {
                            gameManager.drawVertices.vertices[preM.index].recover(preM.vertex, preM.record); 
                        }
                        gameManager.freshAllLines();
                        break;
                    case MementoType.AddVertexLoad:
                        // Builds a new VertexLoad with a new button from addLabel(3) and the saved
                        // vertex, type and parameter clone, then adds it at the recorded position.
                        VertexLoadType type_addvertex = (VertexLoadType)preM.indexes[0];
                        {
                            GameObject loadBtn = gameManager.addLabel(3);
                            VertexLoad v = new VertexLoad(preM.vertex, type_addvertex, loadBtn, preM.paras);
                            gameManager.drawVertices.addLoad(v,preM.index);
                            gameManager.freshAllLines();
                        }
                        break;
                    case MementoType.ModifyVertexLoad:
                        // Redo of a vertex-load change never reports failure. If the stored
                        // position is past the list or holds a different load, a new load built
                        // from the after entry is added there; otherwise only the parameters are
                        // replaced.
                        preM = mementoList[currentStep++];
                        if (preM.index + 1 > gameManager.drawVertices.numLoad)
                        {
                            VertexLoadType type_modifyvertex = (VertexLoadType)preM.indexes[0];
                            {
                                GameObject loadBtn = gameManager.addLabel(3);
                                VertexLoad v = new VertexLoad(preM.vertex, type_modifyvertex, loadBtn, preM.paras);
                                gameManager.drawVertices.addLoad(v, preM.index);
                                gameManager.freshAllLines();
                            }
                        }
                        else
                        {
                            VertexLoadType type_modifyvertex = (VertexLoadType)preM.indexes[0];
                            {
                                VertexLoad lo = gameManager.drawVertices.loads[preM.index];
                                if (lo.loadType == type_modifyvertex && lo.vertex == preM.vertex)
                                {
                                    gameManager.drawVertices.loads[preM.index].paras = preM.paras;
                                    gameManager.drawVertices.screenVertexLoads();
                                    gameManager.freshAllLines();
                                }
                                else
                                {
                                    GameObject loadBtn = gameManager.addLabel(3);
                                    VertexLoad v = new VertexLoad(preM.vertex, type_modifyvertex, loadBtn, preM.paras);
                                    gameManager.drawVertices.addLoad(v, preM.index);
                                    gameManager.freshAllLines();
                                }
                            }
                        }
                        break;
                    case MementoType.AddMemberLoad:
                        MemberLoadType type_addmember = (MemberLoadType)preM.indexes[0];
                        {
                            GameObject loadBtn = gameManager.addLabel(3);
                            MemberLoad m = new MemberLoad(type_addmember, preM.member, loadBtn, preM.paras);
                            // insertLoad puts the rebuilt member load back at its recorded overall
                            // position.
                            gameManager.drawMembers.insertLoad(m, preM.index);
                            gameManager.freshAllLines();
                        }
                        break;
                    case MementoType.ModifyMemberLoad:
                        preM = mementoList[currentStep++];
                        // Unlike the vertex-load case, a missing member load is not rebuilt, and
                        // redo returns false without an alert.
                        if (preM.index + 1 > gameManager.drawMembers.numLoad)
                        {
                            return false;
                        }
                        
                        MemberLoadType type_modify = (MemberLoadType)preM.indexes[0];
                        {
                            MemberLoad lo = gameManager.drawMembers.findLoad(preM.member, type_modify, preM.indexes[1]);
                            if (lo != null)
                            {
                                lo.paras = preM.paras;
                                gameManager.drawMembers.screenMemberLoads();
                                gameManager.freshAllLines();
                            }
                            else
                            {
                                return false;
                            }
                        }
                        break;
                }
                return true;
            }
            else
            {
                return false;
            }
        }


        //清除备忘录，拍摄备忘录的工人在完成拍摄以后清除他所持有的备忘录集合
        public void clear()
        {
            // With the cursor reset to 0 and the list empty, both isPreviousActive and
            // isNextActive report false.
            mementoList.Clear();
            currentStep = 0;
            SideBtnsCtrl.sideCtrl.setSideBtnImageWhenUndo();
        }
    }
}
