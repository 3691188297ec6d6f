/*
 * Holds one drawn bar of the editor model: its two end vertices, the link type at each end,
 * stiffness and mass values, and a UI label. The main constructor orders the ends and registers
 * the bar in both vertices' member lists. It then fills links and properties from the global
 * settings. The XML constructor and saveXmlNode use the same attribute names, storing each vertex
 * as an index into the DrawVertices collection. Length uses model coordinates, while the angle,
 * midpoints and label placement use screen coordinates. The change methods parse typed text and
 * leave the field untouched when the value is rejected.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Xml;
using UnityEngine.UI;
using DG.Tweening;
namespace Database
{   
    public class DrawMember
    {
        public int no;
        public DrawVertex startVertex;
        public DrawVertex endVertex;
        //两壁部连接类型
        public MemberLink startLink;
        public MemberLink endLink;
        /// <summary>
        /// 该杆轴力刚度
        /// </summary>
        public float EA;
        /// <summary>
        /// 该杆弯曲刚度
        /// </summary>
        public float EI;

        public float GA;
        /// <summary>
        /// Set to 1.2 by the main constructor; changek accepts any non-negative value, including
        /// zero.
        /// </summary>
        public float k;
        /// <summary>
        /// 该杆质量
        /// </summary>
        public float m;

        /// <summary>
        /// Among the constructors, only the XML one assigns this, yet showLabel dereferences it.
        /// </summary>
        public GameObject label;
        /// <summary>
        /// 默认构造函数
        /// </summary>
        /// <param name="startJ">线段起点</param>
        /// <param name="endJ">线段终点</param>
        public DrawMember(DrawVertex startJ, DrawVertex endJ)
        {
            // The ends must be ordered before registration, because startVertex and endVertex are
            // read right after.
            setVertices(startJ, endJ);
            startVertex.members.Add(this);
            endVertex.members.Add(this);
            if(InterfaceClass.SettingParas.isInitialLinkRigid)
            {
                startLink = MemberLink.Rigid;
                endLink = MemberLink.Rigid;
            }
            else
            {
                startLink = MemberLink.Hinged;
                endLink = MemberLink.Hinged;
            }
            // Vertex types are refreshed only after the bar is registered in both vertices and
            // both links are set.
            startVertex.setVertexType();
            endVertex.setVertexType();
            if(InterfaceClass.SettingParas.isConsiderAxial)
            {
                EA = InterfaceClass.SettingParas.defaultEA;
            }
            else
            {
                // When axial deformation is not considered, EA takes the MathTools.infinite value,
                // which isInfiniteRigid tests for together with EI.
                EA = MathTools.infinite;
            }
            if(InterfaceClass.SettingParas.isConsiderBend)
            {
                EI = InterfaceClass.SettingParas.defaultEI;
            }
            else
            {
                EI = MathTools.infinite;
            }
            GA = 0;
            k = 1.2f;
            if(InterfaceClass.SettingParas.isConsiderm)
            {
                m = InterfaceClass.SettingParas.defaultMemberm;
            }
            else
            {
                // A small positive mass stands in when mass is not considered; changem also
                // refuses zero, so m stays above zero.
                m = 0.001f;
            }
            startVertex.setLbPos();
            endVertex.setLbPos();
        }
        /// <summary>
        /// 空构造函数
        /// </summary>
        public DrawMember()
        {

        }
        /// <summary>
        /// 复制构造函数
        /// </summary>
        /// <param name="orgMember"></param>
        public DrawMember(DrawMember orgMember)
        {
            // Copies the number, links and section values only; the vertices and label stay null,
            // so the copy serves as a snapshot for recover.
            no = orgMember.no;
            startLink = orgMember.startLink;
            endLink = orgMember.endLink;
            EA = orgMember.EA;
            EI = orgMember.EI;
            GA = orgMember.GA;
            k = orgMember.k;
            m = orgMember.m;
        }
        /// <summary>
        /// xml构造函数
        /// </summary>
        /// <param name="node"></param>
        public DrawMember(XmlNode node, DrawVertices drawVertices)
        {
            // float.Parse follows the current culture, as does ToString in saveXmlNode. Any
            // missing attribute gives a null node here and throws on .Value.
            no = int.Parse(node.Attributes["no"].Value);
            EA = float.Parse(node.Attributes["EA"].Value);
            EI = float.Parse(node.Attributes["EI"].Value);
            GA = float.Parse(node.Attributes["GA"].Value);
            k = float.Parse(node.Attributes["k"].Value);
            m = float.Parse(node.Attributes["m"].Value);

            int startVertexNo = int.Parse(node.Attributes["startVertex"].Value);
            int endVertexNo = int.Parse(node.Attributes["endVertex"].Value);

            // The indices are positions in drawVertices.vertices, as written by getVertexIndex.
            // Unlike the main constructor, this one does not add the bar to the vertices' member
            // lists.
            startVertex = drawVertices.vertices[startVertexNo];
            endVertex = drawVertices.vertices[endVertexNo];

            // Links are stored as the enum's integer value, matching the cast in saveXmlNode.
            startLink = (MemberLink)int.Parse(node.Attributes["startLink"].Value);
            endLink = (MemberLink)int.Parse(node.Attributes["endLink"].Value);

            label = GameManager.gameManager.addLabel(2);
        }

        /// <summary>
        /// 线段角度
        /// </summary>
        public float angle
        {
            get
            {
                // The angle is in radians, computed in screen coordinates with Atan2, so it lies
                // in (−π, π].
                return Mathf.Atan2(endVertex.screenY - startVertex.screenY, endVertex.screenX - startVertex.screenX);
            }
        }
        /// <summary>
        /// 线段长度
        /// </summary>

        public float length
        {
            get
            {
                float dx = startVertex.x - endVertex.x;
                float dy = startVertex.y - endVertex.y;
                // The length comes from model x and y, not from screen positions; screenLength is
                // the screen counterpart.
                return MathTools.sqrtQuadSum(dx, dy);
            }
        }
        /// <summary>
        /// 线段在屏幕上的长度
        /// </summary>
        public float screenLength
        {
            get
            {
                float dx = startVertex.screenX - endVertex.screenX;
                float dy = startVertex.screenY - endVertex.screenY;
                return MathTools.sqrtQuadSum(dx, dy);
            }
        }
        /// <summary>
        /// 线段的屏幕中点
        /// </summary>
        public Vector2 screenMidPoint
        {
            get
            {
                return (startVertex.screenPos + endVertex.screenPos)/2;
            }
        }
        /// <summary>
        /// 删除线段
        /// </summary>
        public void deleteMember()
        {
            // Only unregisters the bar from its two vertices. The label and the vertex types are
            // left as they are.
            startVertex.members.Remove(this);
            endVertex.members.Remove(this);
        }
        /// <summary>
        /// 设置起始点为从上往下，从左往右的顺序
        /// </summary>
        /// <param name="startJ"></param>
        /// <param name="endJ"></param>
        public void setVertices(DrawVertex startJ, DrawVertex endJ)
        {
            
            // The ends are ordered by increasing x, or by increasing y when the x values are
            // exactly equal. For example, (3,0) and (1,4) give start (1,4), and (2,5) and (2,1)
            // give start (2,1).
            if (startJ.x == endJ.x)
            {
                if (startJ.y < endJ.y)
                {
                    startVertex = startJ;
                    endVertex = endJ;
                }
                else
                {
                    startVertex = endJ;
                    endVertex = startJ;
                }
            }
            else if (startJ.x < endJ.x)
            {
                startVertex = startJ;
                endVertex = endJ;
            }
            else
            {
                startVertex = endJ;
                endVertex = startJ;
            }
        }
        /// <summary>
        /// 根据标签设置的不同显示标签
        /// </summary>
        public void showLabel()
        {
            // The label sits memberLabelPixles from the screen midpoint along the bar's unit
            // normal: plus for the UpperLeft kinds and minus for the DownRight kinds.
            label.SetActive(true);
            Vector2 center = getMidPoint();
            //单位法向量
            Vector2 unitNormalVector = MathTools.getUnitNormalVector(angle);
            switch(InterfaceClass.SettingParas.labelType)
            {
                case MemberLbType.UpperLeft:
                    Vector2 lbPoint1 = center + unitNormalVector * InterfaceClass.SettingParas.memberLabelPixles;
                    Vector3 worldPoint1 = Vector3.zero;
                    RectTransformUtility.ScreenPointToWorldPointInRectangle(
                        GameManager.gameManager.canvasTransform, lbPoint1, GameManager.gameManager.UICamera, out worldPoint1);
                    label.transform.position = worldPoint1;
                    label.transform.rotation = Quaternion.identity;
                    break;
                case MemberLbType.DownRight:
                    Vector2 lbPoint2 = center- unitNormalVector * InterfaceClass.SettingParas.memberLabelPixles;
                    Vector3 worldPoint2 = Vector3.zero;
                    RectTransformUtility.ScreenPointToWorldPointInRectangle(
                        GameManager.gameManager.canvasTransform, lbPoint2, GameManager.gameManager.UICamera, out worldPoint2);
                    label.transform.position = worldPoint2;
                    label.transform.rotation = Quaternion.identity;
                    break;
                case MemberLbType.ParallelUpperLeft:
                    Vector2 lbPoint3 = center + unitNormalVector * InterfaceClass.SettingParas.memberLabelPixles;
                    Vector3 worldPoint3 = Vector3.zero;
                    RectTransformUtility.ScreenPointToWorldPointInRectangle(
                        GameManager.gameManager.canvasTransform, lbPoint3, GameManager.gameManager.UICamera, out worldPoint3);
                    label.transform.position = worldPoint3;
                    // The parallel variants turn the label by the bar angle converted to degrees,
                    // so π/2 gives about 90°.
                    label.transform.rotation = Quaternion.Euler(new Vector3(0, 0, (angle) * 180 / 3.1415926f));
                    break;
                case MemberLbType.ParallelDownRight:
                    Vector2 lbPoint4 = center - unitNormalVector * InterfaceClass.SettingParas.memberLabelPixles;
                    Vector3 worldPoint4 = Vector3.zero;
                    RectTransformUtility.ScreenPointToWorldPointInRectangle(
                        GameManager.gameManager.canvasTransform, lbPoint4, GameManager.gameManager.UICamera, out worldPoint4);
                    label.transform.position = worldPoint4;
                    label.transform.rotation = Quaternion.Euler(new Vector3(0, 0, (angle) * 180 / 3.1415926f));
                    break;
            }
        }
        /// <summary>
        /// 获取屏幕中点坐标
        /// </summary>
        /// <returns></returns>
        public Vector2 getMidPoint()
        {
            return new Vector2((startVertex.screenX + endVertex.screenX) / 2, (startVertex.screenY + endVertex.screenY) / 2);
        }
        /// <summary>
        /// 获取比例位置坐标
        /// </summary>
        /// <param name="scalePos"></param>
        /// <returns></returns>
        public Vector2 getScalePosPoint(float scalePos)
        {
            // Interpolates linearly between the screen ends: 0 gives the start, 1 gives the end,
            // and 0.25 gives a quarter of the way from the start.
            return endVertex.screenPos * scalePos + startVertex.screenPos * (1-scalePos);
        }
        /// <summary>
        /// 重载ToString()方法
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return "(" + no + ")";
        }
        /// <summary>
        /// 线段是否无限刚度
        /// </summary>
        /// <returns></returns>
        public bool isInfiniteRigid()
        {
            // A bar counts as infinitely rigid only when both EA and EI carry the infinite marker;
            // one of them alone is not enough.
            if (MathTools.isinfinite(EA) && MathTools.isinfinite(EI))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// 判断线段是否水平
        /// </summary>
        /// <returns></returns>
        public bool isMemberHorziontal()
        {
            // This test uses MathTools.isEqual, whereas setVertices compares x with exact
            // equality.
            if(MathTools.isEqual(startVertex.y,endVertex.y))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// 判断线段是否竖直
        /// </summary>
        /// <returns></returns>
        public bool isMemberVertical()
        {
            if (MathTools.isEqual(startVertex.x, endVertex.x))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// 判断线段是否全等
        /// </summary>
        /// <param name="member"></param>
        /// <returns></returns>
        public bool isCorEqual(DrawMember member)
        {
            // Compares ends position by position with exact equality, so bars match only when
            // start meets start and end meets end.
            if(member.startVertex.x == startVertex.x &&
                member.startVertex.y == startVertex.y &&
                member.endVertex.x == endVertex.x &&
                member.endVertex.y ==endVertex.y)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// 设置杆件端部连接方式下拉框选项
        /// </summary>
        /// <param name="popList">下拉框</param>
        /// <param name="isStartEnd">true代表起始端，false代表末端</param>
        public void setMemberLinkOptions(Dropdown popList, bool isStartEnd)
        {
            popList.options.Clear();
            int value;
            if (isStartEnd)
            {
                // The option order Hinged, Rigid, Free matches the numbers from getLinkInt, so
                // popList.value selects the entry for the current link.
                popList.options.Add(new Dropdown.OptionData("铰接"));
                popList.options.Add(new Dropdown.OptionData("刚接"));
                popList.options.Add(new Dropdown.OptionData("自由"));

                value = getLinkInt(startLink);
                popList.value = value;
                popList.captionText.text = getLinkStr(startLink);
            }
            else
            {
                popList.options.Add(new Dropdown.OptionData("铰接"));
                popList.options.Add(new Dropdown.OptionData("刚接"));
                popList.options.Add(new Dropdown.OptionData("自由"));

                value = getLinkInt(endLink);
                popList.value = value;
                popList.captionText.text = getLinkStr(endLink);
            }
        }
        /// <summary>
        /// 将杆件端部连接类型转换为整型
        /// </summary>
        /// <param name="link"></param>
        /// <returns></returns>
        public static int getLinkInt(MemberLink link)
        {
            switch (link)
            {
                case MemberLink.Hinged:
                    return 0;
                case MemberLink.Rigid:
                    return 1;
                case MemberLink.Free:
                    return 2;
            }
            // Any link outside the three listed maps to 0, the same as Hinged.
            return 0;
        }
        /// <summary>
        /// 将杆件连接类型转换为字符串
        /// </summary>
        /// <param name="link"></param>
        /// <returns></returns>
        public static string getLinkStr(MemberLink link)
        {
            switch (link)
            {
                case MemberLink.Hinged:
                    return "铰接";
                case MemberLink.Rigid:
                    return "刚接";
                case MemberLink.Free:
                    return "自由";
            }
            return "No data";
        }
        /// <summary>
        /// 将字符串转换为杆件连接类型
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static MemberLink getMemberLink(string str)
        {
            switch(str)
            {
                case "自由":
                    return MemberLink.Free;
                case "铰接":
                    return MemberLink.Hinged;
                case "刚接":
                    return MemberLink.Rigid;
            }
            // Any unrecognized text maps to Rigid.
            return MemberLink.Rigid;
        }
        /// <summary>
        /// 设置EA值
        /// </summary>
        /// <param name="valueStr"></param>
        /// <returns></returns>
        public bool changeEA(string valueStr)
        {
            float value = 0;
            // Text that fails to parse, a negative value, or a value MathTools.isEqualZero accepts
            // all return false with EA unchanged; for example, "2e5" sets 200000.
            if (float.TryParse(valueStr, out value))
            {
                if (value < 0 ||
                    MathTools.isEqualZero(value))
                {
                    return false;
                }
                EA = value; return true;
            }
            else return false;
        }
        /// <summary>
        /// 设置EI值
        /// </summary>
        /// <param name="valueStr"></param>
        /// <returns></returns>
        public bool changeEI(string valueStr)
        {
            float value = 0;
            if (float.TryParse(valueStr, out value))
            {
                if (value < 0 ||
                    MathTools.isEqualZero(value))
                {
                    return false;
                }
                EI = value; return true;
            }
            else return false;
        }
        /// <summary>
        /// 设置GA值
        /// </summary>
        /// <param name="valueStr"></param>
        /// <returns></returns>
        public bool changeGA(string valueStr)
        {
            float value = 0;
            if (float.TryParse(valueStr, out value))
            {
                // GA, unlike EA, EI and m, accepts zero and rejects only negative values.
                if (value < 0) return false;
                GA = value; return true;
            }
            else return false;
        }
        /// <summary>
        /// 设置k值
        /// </summary>
        /// <param name="valueStr"></param>
        /// <returns></returns>
        public bool changek(string valueStr)
        {
            float value = 0;
            if (float.TryParse(valueStr, out value))
            {
                if (value < 0) return false;
                k = value; return true;
            }
            else return false;
        }
        /// <summary>
        /// 设置m值
        /// </summary>
        /// <param name="valueStr"></param>
        /// <returns></returns>
        public bool changem(string valueStr)
        {
            float value = 0;
            if (float.TryParse(valueStr, out value))
            {
                if (value < 0 ||
                    MathTools.isEqualZero(value))
                {
                    return false;
                }
                m = value; return true;
            }
            else return false;
        }
        /// <summary>
        /// 改变起始点和结束点
        /// </summary>
        /// <param name="deltaPos"></param>
        /// <param name="initialStartVertex"></param>
        /// <param name="initialEndVertex"></param>
        public void changeTwoCors(Vector2 deltaPos, Vector2 initialStartVertex, Vector2 initialEndVertex)
        {
            // Positions are rebuilt from the initial coordinates plus the total offset, not added
            // to the current ones, so repeated calls with a cumulative drag offset do not
            // compound; start (1,1) with offset (2,0) gives (3,1).
            startVertex.x = initialStartVertex.x + deltaPos.x;
            startVertex.y = initialStartVertex.y + deltaPos.y;
            endVertex.x = initialEndVertex.x + deltaPos.x;
            endVertex.y = initialEndVertex.y + deltaPos.y;
            startVertex.setLbPos();
            endVertex.setLbPos();
        }
        /// <summary>
        /// 恢复当前无限刚度和一端铰接状态
        /// </summary>
        /// <param name="currentMember"></param>
        public void recover(DrawMember currentMember)
        {
            // Restores the link and section values from a snapshot, such as one made by the copy
            // constructor. The vertices are not restored, and their types are refreshed
            // afterwards.
            startLink = currentMember.startLink;
            endLink = currentMember.endLink;
            EA = currentMember.EA;
            EI = currentMember.EI;
            GA = currentMember.GA;
            k = currentMember.k;
            m = currentMember.m;

            startVertex.setVertexType();
            endVertex.setVertexType();
        }
        /// <summary>
        /// 起始点和终止点交换
        /// </summary>
        public void exchangeVertices()
        {
            // Re-applies the end ordering after coordinates change, using a tolerance test for
            // verticality. Each link is swapped along with its vertex, so every link stays with
            // its physical end.
            if(MathTools.isEqual(startVertex.x,endVertex.x))
            {
                if(startVertex.y>endVertex.y)
                {
                    DrawVertex temp = startVertex;
                    startVertex = endVertex;
                    endVertex = temp;
                    MemberLink tempLink = startLink;
                    startLink = endLink;
                    endLink = tempLink;
                }
            }
            else if(startVertex.x>endVertex.x)
            {
                DrawVertex temp = startVertex;
                startVertex = endVertex;
                endVertex = temp;
                MemberLink tempLink = startLink;
                startLink = endLink;
                endLink = tempLink;
            }
        }
        /// <summary>
        /// 获取某节点连接杆件的类型
        /// </summary>
        /// <param name="vertex"></param>
        /// <returns></returns>
        public MemberLink getVertexMemberLink(DrawVertex vertex)
        {
            // Any vertex other than the start yields endLink, including one that is not on this
            // bar.
            if(startVertex==vertex)
            {
                return startLink;
            }
            else
            {
                return endLink;
            }
        }
        /// <summary>
        /// 获取另一个节点
        /// </summary>
        /// <param name="v"></param>
        /// <returns></returns>
        public DrawVertex getAnotherVertex(DrawVertex v)
        {
            if (startVertex == v)
            {
                return endVertex;
            }
            else
            {
                return startVertex;
            }
        }
        /// <summary>
        /// 保存xml数据
        /// </summary>
        /// <param name="node"></param>
        /// <param name="vertices"></param>
        /// <returns></returns>
        public XmlNode saveXmlNode(XmlElement node, DrawVertices vertices)
        {
            node.SetAttribute("no", no.ToString());
            // Vertices are saved as indices in the given collection, and the XML constructor
            // resolves them through the same collection.
            node.SetAttribute("startVertex", vertices.getVertexIndex(startVertex).ToString());
            node.SetAttribute("endVertex", vertices.getVertexIndex(endVertex).ToString());

            node.SetAttribute("startLink", ((int)startLink).ToString());
            node.SetAttribute("endLink", ((int)endLink).ToString());

            node.SetAttribute("EA", EA.ToString());
            node.SetAttribute("EI", EI.ToString());
            node.SetAttribute("GA", GA.ToString());
            node.SetAttribute("k", k.ToString());
            node.SetAttribute("m", m.ToString());
            return node;
        }
    }
}
