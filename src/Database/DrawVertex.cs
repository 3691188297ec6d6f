/*
 * Models a joint of a plane frame drawing and the loads that act on it. A DrawVertex is a point on
 * a grid running from -50 to 50, with its connected members, its support and its joint type. It
 * derives that joint type from the link stored at its own end of each member plus the support. It
 * writes links back into those members when a type is picked by hand or restored from an int[,]
 * record made by recordMembersLink. showLabel turns grid coordinates into screen pixels and places
 * the name label on the side with the fewest members; VertexLoad.showLabel then reads those pixels
 * to place load labels. Both classes save to and load from XML attributes, with vertex member
 * lists stored as indices and linked in a second pass.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Runtime.InteropServices;
using System.Xml;
namespace Database
{
    public class DrawVertex
	{
        /// <summary>
        /// Declared in the order Left, Right, Up, Down so that the values 0 to 3 line up with the
        /// slots of linesNumberArray; setLbPos casts the chosen slot index straight to this enum,
        /// and XML stores it as that integer.
        /// </summary>
        public enum LabelPosition
		{
            Left,
            Right,
            Up,
            Down
		}

        public DrawVertex()
		{

		}
        /// <summary>
        /// Starts with no support, no members and the label on the left; the joint type follows the
        /// isInitialLinkRigid setting, Rigid when set and Hinge otherwise. linesNumberArray gets
        /// its four direction slots here, and label is not assigned.
        /// </summary>
        public DrawVertex(float x, float y)//绘制结点
		{
            this.x = x;
            this.y = y;
            m = -1;
            //默认情况下,是否初始化刚接，根据设置决定
            if(InterfaceClass.SettingParas.isInitialLinkRigid)
			{
                this.vertexType = VertexType.Rigid;
            }
            else
			{
                this.vertexType = VertexType.Hinge;
			}
            this.supportType = SupportType.NoSupport;
            members = new List<DrawMember>();
            lbPosition = LabelPosition.Left;
            averageAngle = 0.0f;
            linesNumberArray = new int[4];
        }
        /// <summary>
        /// Same defaults for position, joint type and support as the two-float constructor, then
        /// copies each given member into a new list in order.
        /// </summary>
        public DrawVertex(float x, float y, bool isContainMember, params DrawMember[] members)//绘制结点
        {
            this.x = x;
            this.y = y;
            m = -1;
            if (InterfaceClass.SettingParas.isInitialLinkRigid)
            {
                this.vertexType = VertexType.Rigid;
            }
            else
            {
                this.vertexType = VertexType.Hinge;
            }
            this.supportType = SupportType.NoSupport;
            this.members = new List<DrawMember>();
            for (int i = 0; i < members.Length; i++)
			{
                this.members.Add(members[i]);

            }
        }
        /// <summary>
        /// Copies exactly the scalar fields that recover reads back from a vertex, and starts with
        /// an empty member list and no label.
        /// </summary>
        public DrawVertex(DrawVertex vertex)//复制结点
		{
            this.x = vertex.x;
            this.y = vertex.y;
            this.no = vertex.no;
            this.m = vertex.m;
            this.vertexType = vertex.vertexType;
            this.supportType = vertex.supportType;
            this.members = new List<DrawMember>();
            this.averageAngle = vertex.averageAngle;


        }
		//从读取xml文档返回读取的DrawVertex类
		public DrawVertex(XmlNode node)//读取结点
		{
            // Reads the attributes written by saveXmlNode, with enums stored as their integer
            // values; a missing attribute leaves a null XmlAttribute and reading its Value throws.
            // Members are not linked here: the list starts empty and setMembersWithXml fills it
            // once all members exist. A new vertex label is requested from the game manager on
            // each call.
            x =float.Parse( ((XmlAttribute)node.Attributes["x"]).Value);
            y = float.Parse(((XmlAttribute)node.Attributes["y"]).Value);
            m = float.Parse(((XmlAttribute)node.Attributes["m"]).Value);
            no = int.Parse(((XmlAttribute)node.Attributes["no"]).Value);     
            averageAngle = float.Parse(((XmlAttribute)node.Attributes["averageAngle"]).Value);
            vertexType = (VertexType)int.Parse(((XmlAttribute)node.Attributes["vertexType"]).Value);
            supportType = (SupportType)int.Parse(((XmlAttribute)node.Attributes["supportType"]).Value);
            lbPosition = (LabelPosition)int.Parse(((XmlAttribute)node.Attributes["lbPosition"]).Value);
            label = GameManager.gameManager.addLabel(UI_Label_Type.VertexLabel);
            members = new List<DrawMember>();
            linesNumberArray = new int[4];

        }
        //从xml set member
        public void setMembersWithXml(XmlNode node,DrawMembers drawMembers)
		{
            // The Members attribute holds the comma-joined indices that saveXmlNode wrote, which
            // index into drawMembers.members, so the member collection must already be loaded in
            // the same order it was saved in.
            string str = ((XmlAttribute)node.Attributes["Members"]).Value;
            //"0,1,2,3,4"
            int [] arr= InterfaceClass.SettingParas.createInts(str);

            foreach (int i in arr)
            {
                members.Add(drawMembers.members[i]);
            }

            // Label placement depends on the directions of all members, so it is computed only
            // after the list is complete.
            setLbPos();
        }
        /// <summary>
        /// Pixel position last computed by showLabel; both parts stay at zero until showLabel runs.
        /// </summary>
        public Vector2 screenPos
        {
            get { return new Vector2(screenX, screenY); }
        }
        public Vector2 drawPos
        {
            get { return new Vector2(x, y); }
        }
        public int numMember//与当前结点连接的杆件数
        {
            get { return members.Count; }
        }
        /// <summary>
        /// Restores the scalar state from a snapshot vertex; members and label are left as they
        /// are. With a record, the link at this vertex's end of each member is rewritten by
        /// position through setMemberLink, so record rows must follow the current member order.
        /// </summary>
        public void recover(DrawVertex vertex,[Optional]int [,]record)
		{
            this.x = vertex.x;
            this.y = vertex.y;
            this.no = vertex.no;
            this.m = vertex.m;
            this.supportType = vertex.supportType;
            this.vertexType = vertex.vertexType;
            this.averageAngle = vertex.averageAngle;
            if(record!=null)
			{
                //恢复关联性时需要还原记录
                setMemberLink(record);
			}
		}//数据恢复
        /// <summary>
        /// Scans members in list order and returns the first one that has the given vertex at
        /// either end, or null when none does.
        /// </summary>
        public DrawMember isContains(DrawVertex vertex)
        {

            foreach (DrawMember member in members)
            {
                if (member.startVertex == vertex || member.endVertex == vertex)
                {
                    return member;
                }

            }
            return null;
        }//该点是否包含指定点所在的杆件
        /// <summary>
        /// Removes only the first member whose no matches; when none matches, the list is
        /// unchanged.
        /// </summary>
        public void RemoveWithNo(int no)
		{
            int index = -1;
            for (int i=0; i < numMember; i++)
            {
                if(members[i].no==no)
				{
                    index = i;
                    break;
                }
            }
            if(index!=-1)
			{
                members.RemoveAt(index);
            }
		}//移除指定编号的杆件
        /// <summary>
        /// Accepts numbers 1 to 26 only, one per letter, and refuses when the list already holds
        /// more than 26 vertices. When another vertex already holds the number, the two swap: with
        /// this at 3 and another vertex holding 5, setNo(5) gives this 5 and the other 3, and both
        /// labels are refreshed. label must be assigned before calling.
        /// </summary>
        public bool setNo(int no,List<DrawVertex>vertices)
        {
            if(no<1||no>26)
            {
                return false;
            }
            if(vertices.Count>26)
            {
                return false;
            }
            // isExist stays true only when no other vertex holds the number, in which case the
            // number is assigned directly.
            bool isExist = true;
            foreach (DrawVertex item in vertices)
            {
                if(item.no==no)
                {
                    item.no = this.no;
                    this.no = no;
                    isExist = false;
                    item.label.GetComponent<Text>().text = item.ToString();//改变序号name
                    break;
                }
            }
            if(isExist)
            {
                this.no = no;
            }
            label.GetComponent<Text>().text = this.ToString();//改变序号name
            // Subtracting the two numbers sorts ascending; with values from 1 to 26 the
            // subtraction cannot overflow.
            vertices.Sort((x,y)=> x.no-y.no);
            return true;
        }//设置序号
        //设置当前结点的label的位置
        public void setLbPos()
		{
            // Counts members by the direction they leave this vertex in, puts lbPosition on the
            // side with the fewest, and sets averageAngle in radians. With no members every count
            // is zero, so Left is chosen and the summed vector is zero.
            averageAngle = 0.0f;//初始化矢量角
            if(this.members.Count==0)
			{
                lbPosition = LabelPosition.Left;
			}
            linesNumberArray = new int[4];
            //四个方向初始化
            Vector2 lineUnitVector = Vector2.zero;
            //求连接的各杆的单位方向向量，然后求和
			foreach (DrawMember member in this.members)
            {
                float disX = 0;
                float disY = 0;
                // The direction always points from this vertex toward the other end, so a member
                // from (0,0) to (3,4) counts as (3,4) at its start vertex and (-3,-4) at its end
                // vertex.
                if (member.endVertex != this)
				{
                    disX = member.endVertex.x - member.startVertex.x;//求两端坐标差
                    disY = member.endVertex.y - member.startVertex.y;
				}
				else
				{
                    disX = member.startVertex.x - member.endVertex.x;
                    disY = member.startVertex.y - member.endVertex.y;
                }
                
                float angle = Mathf.Atan2(disY, disX);//弧度制
                float length = Mathf.Sqrt(disX * disX + disY * disY);
                lineUnitVector += new Vector2(disX / length, disY / length);//将各杆单位方向向量求和
                // Buckets by angle in degrees: -45 to 45 inclusive is Right, above 45 and below
                // 135 is Up, above -135 and below -45 is Down, and everything else, including
                // exactly 135, -135 and 180, is Left. A member at 90 degrees adds one to slot 2.
                angle = angle * 180 / Mathf.PI;
                //180度 左 0 
                //0度 右 1
                //90度 上 2
                //-90度 下 3
                if (angle >= -45.0f)
				{
                    if (angle <= 45.0f)
                    {
                        this.linesNumberArray[1]++;
                    }
                    else if (angle < 135.0f)
                    {
                        this.linesNumberArray[2]++;
                    }
                    else
					{
                        this.linesNumberArray[0]++;
                    }
				}
				else
				{
                    if (angle > -135f)
                    {
                        //-135--45
                        this.linesNumberArray[3]++;
                    }
                    else
                    {
                        //很负
                        this.linesNumberArray[0]++;
                    }
                }

            }
            //寻找杆件最少的方向
			this.lbPosition = (LabelPosition)getMinIndexOfArray(this.linesNumberArray);
            //当杆件单位向量和的y分量为0,且杆件个数为2时,将杆件名称置于杆件衔接处的外角平分线
			if (MathTools.isEqualZero(lineUnitVector.y)&&this.numMember==2)
			{
                // Only the vertical component of the sum is tested, so two members at +30 and -30
                // degrees qualify, as do two opposite horizontal ones. The result is the first
                // member's angle minus about a quarter turn: a first member pointing right at 0
                // rad gives -1.5708, straight down.
                float disX = 0;
                float disY = 0;
                DrawMember member = this.members[0];
                if (member.endVertex != this)
                {
                    disX = member.endVertex.x - member.startVertex.x;//求两端坐标差
                    disY = member.endVertex.y - member.startVertex.y;
                }
                else
                {
                    disX = member.startVertex.x - member.endVertex.x;
                    disY = member.startVertex.y - member.endVertex.y;
                }
                this.averageAngle = Mathf.Atan2(disY, disX)- 1.5708f;//弧度制    
            }
            //否则其余情况直接将杆件单位向量和的方向作为名称位置
            else
			{
                //计算最终角度
                this.averageAngle = Mathf.Atan2(lineUnitVector.y, lineUnitVector.x);//弧度制
            }
            
        }
        /// <summary>
        /// Returns the first index holding the smallest value, because only a strictly smaller
        /// value moves it; ties therefore favour Left, then Right, then Up. An empty array returns
        /// 0.
        /// </summary>
        public static int getMinIndexOfArray(int[] array)
        {
            int index = 0;
            for (int i = 1; i < array.Length; i++)
            {
                if (array[i] < array[index])
                {
                    index = i;
                }
            }
            return index;
        }//求数组中最小值对应的索引
        /// <summary>
        /// A new support can change the joint type, so the type is derived again right away.
        /// </summary>
        public void setSupportType(SupportType spType)
		{
            this.supportType = spType;
            setVertexType();
		}
        /// <summary>
        /// Derives vertexType from the link at this vertex's end of each member together with the
        /// support; it reads links but never writes them. Any combination not matched below leaves
        /// the previous vertexType in place.
        /// </summary>
        public void setVertexType()
		{
            int numMember = members.Count;
            //一个member与结点相连
            if(numMember==1)
            {
                //没有支座
                if(supportType==SupportType.NoSupport)
				{
                    // With a single member and no support, the joint type simply mirrors that
                    // member end's link.
                    MemberLink link = findCurrentLinkInMember(members[0]);
                    if (link== MemberLink.Hinged)
                    {
                        vertexType = VertexType.Hinge;
                    }
                    else if (link == MemberLink.Rigid)
                    {
                        vertexType = VertexType.Rigid;
                    }
                    else if (link == MemberLink.Free)
                    {
                        vertexType = VertexType.FreeEnd;
                    }
                }
                //存在支座,一个member和一个支座
                else
				{
                    //固定铰支座，铰杆，所有部件都可以与之形成半铰结点
                    if (supportType == SupportType.HingedSupport|| supportType == SupportType.MovableHingedXSupport || supportType == SupportType.MovableHingedYSupport)
                    {
                        // A fixed hinge or either movable hinged support makes a single-member
                        // vertex a hinge whatever its link is.
                        vertexType = VertexType.Hinge;
                    }
                    //其余支座，结点是否是刚接点或自由端由与之相连的杆件决定
                    else
                    {
                        // Clamped and sliding supports leave the decision to the member's link, as
                        // with no support.
                        MemberLink link = findCurrentLinkInMember(members[0]);
                        if (link == MemberLink.Hinged)
                        {
                            vertexType = VertexType.Hinge;
                        }
                        else if (link == MemberLink.Rigid)
                        {
                            vertexType = VertexType.Rigid;
                        }
                        else if (link == MemberLink.Free)
                        {
                            vertexType = VertexType.FreeEnd;
                        }
                    }
                }
                
            }
            //至少有两个 member与结点相连
            else
			{
                //统计与结点相连的杆端，铰接的杆端1，刚接的杆端数2，自由端为3
                int hingedCount = 0;
                // A vertex with zero members also lands in this branch; with no support all counts
                // stay zero and the type becomes Hinge.
                int rigidCount = 0;
                int freeEndCount = 0;
                foreach(DrawMember member in members)
				{
                    MemberLink link = findCurrentLinkInMember(member);
                    if(link== MemberLink.Hinged)
					{
                        hingedCount++;
                    }
                    else if(link==MemberLink.Rigid)
					{
                        rigidCount++;
                    }
                    else if(link==MemberLink.Free)
					{
                        freeEndCount++;
                    }
				}
                //如果存在支座，在其余节点基础上增加支座对于节点刚度的影响
				switch (supportType)
				{
                        //固定铰支座会将与之相连的刚接杆变为铰接
					case SupportType.HingedSupport://默认固定铰为两个铰接杆
						// Supports add to the counts but not to numMember, so the comparisons
						// below against numMember still count members only. A fixed hinge adds two
						// hinged ends, a clamped or sliding support one rigid end, and a movable
						// hinged support one hinged end.
						hingedCount += 2;
                        break;
					case SupportType.ClampedSupport://固定端为刚接点
						rigidCount +=1;
						break;
					case SupportType.SlidingXSupport://滑动支座为刚节点
                        rigidCount += 1;
                        break;
					case SupportType.SlidingYSupport:
                        rigidCount += 1;
                        break;
					case SupportType.MovableHingedXSupport://链杆也会使相连的刚接节点变为铰接
                        hingedCount += 1;
                        break;
					case SupportType.MovableHingedYSupport:
                        hingedCount += 1;
                        break;
					default:
						break;
				}
                // When there is any free end, more than one rigid end gives RigidFreeEnd. Free
                // ends that fill every non-rigid member give FreeEnd, and hinged ends that exactly
                // fill the rest give HingeFreeEnd. Example: one free and one hinged member with no
                // support count 0 rigid; 1 free does not equal 2 members, but 1 hinged equals
                // 2-1-0, so the result is HingeFreeEnd.
                if(freeEndCount>0)
				{
                    if(rigidCount>1)
					{
                        vertexType = VertexType.RigidFreeEnd;
                    }
                    else if(freeEndCount==numMember-rigidCount)
					{
                        vertexType = VertexType.FreeEnd;
                    }
                    else if(hingedCount==numMember-freeEndCount-rigidCount)
					{
                        vertexType = VertexType.HingeFreeEnd;
                    }
                }
                else if(rigidCount>1)
				{
                    // Without free ends, two or more rigid ends give Rigid, or SemiRigid if
                    // anything counts as hinged. Two rigid members on a fixed hinge support count
                    // 2 rigid and 2 hinged, so the result is SemiRigid.
                    if(hingedCount>0)//部分杆件铰接
					{
                        vertexType = VertexType.SemiRigid;
					}
					else
					{
                        vertexType = VertexType.Rigid;
                    }
                }
                else//铰接点含有0或1个刚接杆
				{
                    // Zero or one rigid end gives Hinge: two hinged members on a clamped support
                    // count 1 rigid, so the result is Hinge.
                    vertexType = VertexType.Hinge;
                }
			}
		}
        /// <summary>
        /// For Hinge, Rigid or FreeEnd, forces the link at this vertex's end of every member, then
        /// derives the type again, so the stored result can differ from vType. Picking Rigid for a
        /// two-member vertex on a fixed hinge support ends as SemiRigid. Other values set no links,
        /// and only the derivation remains.
        /// </summary>
        public void setVertexType(VertexType vType)
		{
            this.vertexType = vType;
			switch (vType)
			{
				case VertexType.Hinge:
					//手动设置节点,应改变该节点的杆端刚度
					foreach (DrawMember member in members)
					{
						setCurrentLinkInMember(member, MemberLink.Hinged);
					}
					break;
				case VertexType.Rigid:
					foreach (DrawMember member in members)
					{
						setCurrentLinkInMember(member, MemberLink.Rigid);
					}
					break;
				case VertexType.FreeEnd:
					foreach (DrawMember member in members)
					{
						setCurrentLinkInMember(member, MemberLink.Free);
					}
					break;
				default:
					break;
			}
			//最后推断一遍节点铰接情况
            this.setVertexType();
		}
        //查找当前点在指定杆件当前杆端是什么
        public MemberLink findCurrentLinkInMember(DrawMember member)
		{
            // Any member whose start is not this vertex is treated as ending here, so the caller
            // must pass a member attached to this vertex.
            if(member.startVertex==this)
			{
                return member.startLink;
			}
			else
			{
                return member.endLink;
			}
		}
        /// <summary>
        /// Writes the link using the same start-or-end choice as findCurrentLinkInMember.
        /// </summary>
        public void setCurrentLinkInMember(DrawMember member, MemberLink link)
        {
            if (member.startVertex == this)
            {
                member.startLink = link;
            }
            else
            {
                member.endLink = link;
            }
        }
        //改变当前点属性类型
        public void changeType(string str,[Optional]int[,] record)
        {
            // The first two cases set the type and force every member end at this vertex, without
            // deriving the type again. The other two apply record[i, 1] to members[i] by position
            // and then derive the type, so they need a non-null record whose rows follow the
            // member order, as recordMembersLink builds it. Unmatched strings change nothing.
            switch (str)
            {
                case "铰接点":
                    this.vertexType = VertexType.Hinge;
                    foreach (DrawMember member in members)
                    {
                        if (member.startVertex == this)
                        {
                            member.startLink = MemberLink.Hinged;
                        }
                        else
                        {
                            member.endLink = MemberLink.Hinged;
                        }
                    }
                    break;
                case "刚接点":
                    this.vertexType = VertexType.Rigid;
                    foreach (DrawMember member in members)
                    {
                        if (member.startVertex == this)
                        {
                            member.startLink = MemberLink.Rigid;
                        }
                        else
                        {
                            member.endLink = MemberLink.Rigid;
                        }
                    }
                    break;
                case "半刚接":
                    for (int i = 0; i < record.GetLength(0); i++)
                    {
                        if (members[i].startVertex == this)
                        {
                            members[i].startLink = (MemberLink)record[i, 1];
                        }
                        else
                        {
                            members[i].endLink = (MemberLink)record[i, 1];
                        }

                    }
                    this.setVertexType();
                    break;
                case "部分自由端":
                    for (int i = 0; i < record.GetLength(0); i++)
                    {
                        if (members[i].startVertex == this)
                        {
                            members[i].startLink =(MemberLink) record[i, 1];
                        }
                        else
                        {
                            members[i].endLink =(MemberLink) record[i, 1];
                        }
                    }
                    this.setVertexType();
                    break;
                default:
                    break;
            }
        }//根据修改的类型修改杆件的连接类型
        //按照指定的记录设置member的连接性
		public void setMemberLink(int[,] record)
		{
            // Reads one record row per member by position; the member number in column 0 is not
            // checked, so the record must follow the same member order and have at least numMember
            // rows.
            for (int i = 0; i < numMember; i++)
			{
                if(members[i].startVertex==this)
				{
                    members[i].startLink =(MemberLink) record[i, 1];
				}
				else
				{
                    members[i].endLink =(MemberLink) record[i, 1];
                }
                

            }
		}
        //改变坐标值
        public bool changeCor(int type, string valueStr)
        {
            float newValue;
     
            // A type of 1 edits x and any other value edits y; the text must parse and the value
            // must lie within -50 to 50 inclusive. isCorOutOfRange assigns the coordinate and
            // returns true when it fits, and only then are the members updated through
            // exchangeVericesInMembers.
            if (float.TryParse(valueStr, out newValue))
            {
                if (isCorOutOfRange(type, newValue))
                {
                    exchangeVericesInMembers();
                    return true;
                }
                else
                {
                    return false;
                }
             }
            else
			{
                return false;
            }
            
        }
        /// <summary>
        /// Assigns as a side effect, so a true result means the coordinate has already changed.
        /// </summary>
        private bool isCorOutOfRange(int type, float newValue)
        {
            if (type == 1)
            {
                if (newValue > 50f ||newValue< -50f)
                {
                    return false;
                }
                else
                {
                    x = newValue;                    
                    return true;
                }
            }
            else
            {
                if (newValue > 50f||newValue< -50f)
                {
                    return false;
                }
                else
                {
                    y = newValue;                   
                    return true;
                }
            }
        }
        /// <summary>
        /// Adds an offset to lastCor instead of replacing the coordinate, and the result must lie
        /// strictly inside -50 to 50. So lastCor.x of 48 with an offset of 2 gives 50 and is
        /// refused, whereas changeCor accepts 50.
        /// </summary>
        public bool changeDeltaCor(int type, string valueStr, Vector2 lastCor)
        {
            float newValue;

            if (float.TryParse(valueStr, out newValue))
            {
                if (type==1)
                {
                    float x0 = lastCor.x + newValue;
                    if (x0 >= 50f || x0 <= -50f)
                    {
                        return false;
                    }
                    else
                    {
                        x = x0;
                        exchangeVericesInMembers();
                        return true;
                    }
                }
                else
                {
                    float y0 = lastCor.y + newValue;
                    if (y0 >= 50f || y0 <= -50f)
                    {
                        return false;
                    }
                    else
                    {
                        y = y0;
                        exchangeVericesInMembers();
                        return true;
                    }
                }
                
                

            }
            else
            {
                return false;
            }

        }
        /// <summary>
        /// Calls exchangeVertices on each connected member after this vertex moves.
        /// </summary>
        public void exchangeVericesInMembers()
		{
            
            foreach (DrawMember member in members)
            {
                member.exchangeVertices();

            }

        }
        //更改结点名称,名称须为单个字母且在名称范围内
        public bool changeNo(ref string valueStr,List<DrawVertex>vertices)
        {         
            // Only one-character names are accepted. The character code maps A-Z (65-90) and a-z
            // (97-122) to 1-26, so "C" and "c" both become 3; setNo then checks the range and
            // swaps with any vertex that holds the number.
            if (valueStr.Length==1)
            {
                char[] ch = valueStr.ToCharArray();
                int charID = Convert.ToInt32(ch[0]);
                if (charID >= 65 && charID <= 90)
                {
                     return setNo(charID - 64, vertices);
                }
                else if (charID >= 97 && charID <= 122)
                {
                    return setNo(charID - 96, vertices);
                }
                else
                {
                    return false;
                }     
            }
            else
			{
                return false;
            }
            
        }
        //设置当前点标签位置
        public void showLabel(float startX, float startY, float unitGridPixels)
        {
            // Maps grid coordinates from -50 to 50 to pixels by shifting by 50, scaling and
            // truncating to int: startX 100, x 0 and 10 pixels per unit give screenX 600.
            // VertexLoad.showLabel reads these stored values, so this must run before load labels
            // are placed.
            screenX = (int)(startX + (x + 50f) * unitGridPixels);
            screenY = (int)(startY + (y + 50f) * unitGridPixels);
            Vector3 labelPos=new Vector3();
            // The label is offset by vertexLabelPixles toward lbPosition; Up adds to y because
            // Unity screen coordinates grow upward.
            switch (lbPosition)
            {
                case LabelPosition.Left:
                    labelPos = new Vector3(screenX - InterfaceClass.SettingParas.vertexLabelPixles, screenY, 0);
                    break;
                case LabelPosition.Right:
                    labelPos = new Vector3(screenX + InterfaceClass.SettingParas.vertexLabelPixles, screenY, 0);
                    break;
                case LabelPosition.Up:
                    labelPos = new Vector3(screenX, screenY + InterfaceClass.SettingParas.vertexLabelPixles, 0);
                    break;
                case LabelPosition.Down:
                    labelPos = new Vector3(screenX, screenY - InterfaceClass.SettingParas.vertexLabelPixles, 0);
                    break;
                default:
                    break;
            }
            Vector3 pos;
            //必须是screenposition+change的值，再转换
            RectTransformUtility.ScreenPointToWorldPointInRectangle(GameManager.gameManager.canvasTransform, labelPos, GameManager.gameManager.UICamera, out pos);
            label.transform.position = pos;
        }

        /// <summary>
        /// Passes 64 + no, so no 1 gives code 65 and no 26 gives 90, the range that changeNo
        /// accepts back.
        /// </summary>
        public override string ToString()
        {
            //转化为大写的ascii码值 "A"-'Z'
            return MathTools.ConvertAscii( 64+no);

        }
        /// <summary>
        /// Rebuilds the dropdown so option 0 is the rigid text and option 1 the hinge text, the
        /// same strings changeType switches on, followed by a third fixed option. A further option
        /// is appended only for SemiRigid and the free-end types, using the texts that changeType
        /// handles with a record.
        /// </summary>
        public void setVertexTypeOptions(Dropdown popList)
		{
            popList.options.Clear();
            popList.options.Add(new Dropdown.OptionData { text = "刚接点" });
            popList.options.Add(new Dropdown.OptionData { text = "铰接点" });
            popList.options.Add(new Dropdown.OptionData { text = "自由端" });     
            if (this.vertexType == VertexType.Hinge)
            {
                popList.value = 1;
            }
            else if (this.vertexType == VertexType.Rigid)
            {
                popList.value = 0;
            }
            else if (this.vertexType == VertexType.SemiRigid)
            {
                //如果存在铰接类支座，且与之连接的杆件均是刚接，则不添加半刚接选项
                if (supportType == SupportType.HingedSupport||
                    supportType==SupportType.MovableHingedXSupport ||
                    supportType == SupportType.MovableHingedYSupport)
                {
                    // For SemiRigid on a hinged-type support, if every member end here is Rigid,
                    // the method returns before appending the extra option or setting value.
                    bool allMemberHinged = true;
                    foreach (DrawMember member in this.members)
                    {
                        if (this.findCurrentLinkInMember(member) != MemberLink.Rigid)
                        {
                            allMemberHinged = false;
                            break;
                        }
                    }
                    if (allMemberHinged)
                    {
                        return;
                    }
                }
                popList.options.Add(new Dropdown.OptionData { text = "半刚接" });
                popList.value = 3;
            }
            else if(this.vertexType == VertexType.HingeFreeEnd|| this.vertexType == VertexType.FreeEnd)
            {
                popList.options.Add(new Dropdown.OptionData { text = "部分自由端" });
                popList.value = 4;
            }            
        }
        /// <summary>
        /// Maps types back to changeType's case labels; HingeFreeEnd and FreeEnd share one text,
        /// and any other type gives null.
        /// </summary>
        public static string getVertexTypeStr(VertexType type)
		{
			switch (type)
			{
				case VertexType.Hinge:
					return "铰接点";
					
				case VertexType.Rigid:
                    return "刚接点";
					
				case VertexType.SemiRigid:
                    return "半刚接";
					
				case VertexType.HingeFreeEnd:
					return "部分自由端";
					
				case VertexType.FreeEnd:
                    return "部分自由端";
					
				default:
					return null;
					
			}
		}
        //recordMembersLink只保存了连接杆件的杆端刚度，需要配合查询的关联杆件方可确定修改后的刚度
        public static int[,] recordMembersLink(DrawVertex currentVertex)
		{
            // Row i holds members[i].no in column 0 and the integer link at this vertex's end in
            // column 1; rows follow the member list order, which setMemberLink and changeType
            // depend on.
            int[,] record = new int[currentVertex.members.Count,2];
			for (int i = 0; i < currentVertex.members.Count; i++)
			{
                record[i, 0] = currentVertex.members[i].no;
                //结点是属于杆件的起点
				if(currentVertex.members[i].startVertex==currentVertex)
				{
                    record[i, 1] = (int)currentVertex.members[i].startLink;
                }//节点是属于杆件的终点
				else
				{
                    record[i, 1] = (int)currentVertex.members[i].endLink;
                }
			}
            return record;
        }
        /// <summary>
        /// Always offers the no-load and concentrated-force entries, and the moment entry only
        /// where isAbleToAddMoment would return true. Any support adds a displacement entry, and
        /// clamped or sliding supports on a moment-capable joint also add the rotation entry. The
        /// texts match those read by getLoadType.
        /// </summary>
        public void setLoadTypeOptions(Dropdown popList)
		{
            popList.options.Clear();
            popList.options.Add(new Dropdown.OptionData { text = "无结点荷载" });
            popList.options.Add(new Dropdown.OptionData { text = "集中力" });
            if(vertexType!=VertexType.Hinge&&vertexType!=VertexType.HingeFreeEnd&&vertexType!=VertexType.FreeEnd)
			{
                popList.options.Add(new Dropdown.OptionData { text = "集中弯矩" });
            }
            if (supportType != SupportType.NoSupport)
            {
                if(supportType==SupportType.ClampedSupport||
                    supportType==SupportType.SlidingXSupport||
                    supportType==SupportType.SlidingYSupport)
				{
                    if (vertexType != VertexType.Hinge && vertexType != VertexType.HingeFreeEnd && vertexType != VertexType.FreeEnd)
                    {
                        popList.options.Add(new Dropdown.OptionData { text = "支座转角" });
                    }
                }
                popList.options.Add(new Dropdown.OptionData { text = "支座位移" });
            }    
        }
        /// <summary>
        /// Unknown strings, including the no-support text, fall back to NoSupport; getSupportStr
        /// maps the other way and returns null for any value outside its cases.
        /// </summary>
        public static SupportType getSupportType(string str)
		{
            switch (str)
            {
                case "固定铰支座":
                    return SupportType.HingedSupport;                

                case "固定端":
                    return SupportType.ClampedSupport;
                case "X方向滑动支座":
                    return SupportType.SlidingXSupport;
                case "Y方向滑动支座":
                    return SupportType.SlidingYSupport;
                case "X方向链杆":
                    return SupportType.MovableHingedXSupport;

                case "Y方向链杆":
                    return SupportType.MovableHingedYSupport;

                default:
                    return SupportType.NoSupport;
            }
        }
        public static string getSupportStr(SupportType type)
        {
            switch (type)
            {
                case SupportType.NoSupport:
                    return "无支座";

                case SupportType.HingedSupport:
                    return "固定铰支座";

                case SupportType.ClampedSupport:
                    return "固定端";
                case SupportType.SlidingXSupport:
                    return "X方向滑动支座";
                case SupportType.SlidingYSupport:
                    return "Y方向滑动支座";
                case SupportType.MovableHingedXSupport:
                    return "X方向链杆";

                case SupportType.MovableHingedYSupport:
                    return "Y方向链杆";

                default:
                    return null;
            }
        }
        //判断当前结点是否能添加结点弯矩
        public bool isAbleToAddMoment()
        {
            // Hinge, HingeFreeEnd and FreeEnd joints cannot take a moment; every other type,
            // RigidFreeEnd included, can.
            if (this.vertexType == VertexType.Hinge ||
                this.vertexType == VertexType.HingeFreeEnd ||
                this.vertexType == VertexType.FreeEnd)
            {
                return false;
            }
            return true;
        }
        //判断当前支座结点是否为铰接点结构
        public bool isSupportHingedJoint()
        {
            // These are the same three support types that make a single-member vertex a hinge in
            // setVertexType.
            if (this.supportType == SupportType.HingedSupport ||
                this.supportType == SupportType.MovableHingedXSupport ||
                this.supportType == SupportType.MovableHingedYSupport)
            {
                return true;
            }
            return false;
        }
        //把结点node保存为XmlNode
        public XmlNode saveXmlNode(XmlElement node,DrawMembers drawMembers)
        {
           
            // Writes the attribute names that the XML constructor reads, with enums as integers.
            node.SetAttribute("x", x.ToString());
            node.SetAttribute("y", y.ToString());
            node.SetAttribute("no", no.ToString());
            
            node.SetAttribute("m", m.ToString());
            node.SetAttribute("averageAngle", averageAngle.ToString());
            node.SetAttribute("vertexType",((int)vertexType).ToString());//在读函数中整数才可转换
            node.SetAttribute("supportType", ((int)supportType).ToString());
            node.SetAttribute("lbPosition", ((int)lbPosition).ToString());
            string str = string.Empty;
			// Members are stored by their index in drawMembers, comma-joined with no trailing
			// comma, so two members give something like "3,7"; setMembersWithXml turns these back
			// into references.
			for (int i = 0; i < numMember; i++)
			{
                int no = drawMembers.getMemberIndex(this.members[i]);
                if(i==this.numMember-1)
				{
                    str += no;
				}
				else
				{
                    str += no + ",";
				}
			}
            node.SetAttribute("Members",str);
            return node ;    
        }
        /// <summary>
        /// Pixel coordinates computed in showLabel.
        /// </summary>
        public int screenX;//绘图界面中屏幕鼠标点击处位置,可用于绘制labels
        public int screenY;
        /// <summary>
        /// Grid coordinates, kept within -50 to 50 by changeCor and changeDeltaCor.
        /// </summary>
        public float x;//鼠标点击在数据中的坐标
        public float y;
        /// <summary>
        /// Letter number from 1 to 26, shown through ToString.
        /// </summary>
        public int no;//当前点的标号,可用来画当前点名称
        public double m;
        /// <summary>
        /// Radians: the direction of the summed unit member vectors, or the quarter-turn case from
        /// setLbPos.
        /// </summary>
        public float averageAngle;//求和后的单位向量，用于求矢量角度和以及label标签位置
        /// <summary>
        /// Member counts per direction, indexed like LabelPosition: Left, Right, Up, Down.
        /// </summary>
        public int[] linesNumberArray;//存储不同方向的杆件数量
        public VertexType vertexType;
        public SupportType supportType;
        //当前结点内存储的杆件，在do-undo-Redo操作中修改频繁
        public List<DrawMember> members;
        /// <summary>
        /// UI object whose Text component shows ToString; setNo and showLabel dereference it, so it
        /// must be assigned first.
        /// </summary>
        public GameObject label;
        public LabelPosition lbPosition;//结点名称放置的方向，默认为左边
    }
    /// <summary>
    /// A load at a vertex: its type, its parameters in paras and the UI label that displays it.
    /// Angle slots in paras are held in radians.
    /// </summary>
    public class VertexLoad
    {
        /// <summary>
        /// Converts the angle slot from degrees to radians, paras[1] for a concentrated force and
        /// paras[0] for a support rotation, so 90 becomes about 1.5708. paras must have at least
        /// getParasCount(type) entries.
        /// </summary>
        public VertexLoad(DrawVertex vertex, VertexLoadType type, GameObject label, params float[] values)
        {
            this.loadType = type;
            this.vertex = vertex;
            this.paras = values;
            if (type == VertexLoadType.ConcForce)
            {
                this.paras[1] = this.paras[1] * Mathf.PI / 180;
            }
            else if(type==VertexLoadType.SupportAngle)
			{
                this.paras[0] = this.paras[0] * Mathf.PI / 180;
			}
            this.label = label;
		}
        /// <summary>
        /// Looks up the vertex by index in drawVertices, so vertices must already be loaded in the
        /// saved order. paras are read as saved, already in radians, so no degree conversion is
        /// applied here.
        /// </summary>
        public VertexLoad(XmlNode node, DrawVertices drawVertices)
        {           
            //节点的创建不需要改变相关节点信息，故可直接赋值
            vertex =drawVertices.vertices[int.Parse(((XmlAttribute)node.Attributes["vertex"]).Value)];
            loadType = (VertexLoadType)int.Parse(((XmlAttribute)node.Attributes["loadType"]).Value);
            //float数组
            paras = InterfaceClass.SettingParas.createFloats(((XmlAttribute)node.Attributes["paras"]).Value);
            label = GameManager.gameManager.addLabel(UI_Label_Type.VertexLoadLabel);
        }
        /// <summary>
        /// Sets paras[n] from text; the two angle slots go through MathTools.transformAngle, and
        /// every other slot is stored as parsed. n must be below the array length, and unparsable
        /// text returns false with paras unchanged.
        /// </summary>
        public bool setValue(int n,string str)
        {
            float value;
            if(float.TryParse(str,out value))
            {
                if(n==1&&loadType==VertexLoadType.ConcForce)//弧度制
                {
                    paras[n] = MathTools.transformAngle(value);
                    return true;
                }
                else if(n==0&&loadType==VertexLoadType.SupportAngle)
                {
                    paras[n] = MathTools.transformAngle(value);
                    return true;
                }
                else
                {
                    paras[n] = value;
                    return true;
                }
            }
            else
            {
                return false;
            }
        }
        //unitGridPixels单位网格的大小
        public void showLabel(float unitGridPixels)
        {
            // Places the label relative to vertex.screenX and screenY, so the vertex's showLabel
            // must have run first.
            switch (this.loadType)
            {
                case VertexLoadType.ConcForce:
                    // For a force, the label starts at a point 0.8 of a grid unit back along the x
                    // axis and 6 pixels up, then is rotated by the force angle paras[1] and moved
                    // to the vertex.
                    unitGridPixels *= 0.8f;
                    Vector3 pos;
                    Vector2 lbPos1 = new Vector2(-unitGridPixels, 6);
                    float cos = Mathf.Cos(this.paras[1]);
                    float sin = Mathf.Sin(this.paras[1]);
                    lbPos1 = GeoTransform.translateAndRotatePoint(lbPos1, new Vector2(vertex.screenX, vertex.screenY), cos, sin);
                    //必须是screenposition+change的值，再转换
                    RectTransformUtility.ScreenPointToWorldPointInRectangle(GameManager.gameManager.canvasTransform, lbPos1, GameManager.gameManager.UICamera, out pos);
                    this.label.transform.position = pos;
                    break;
                case VertexLoadType.ConcMoment:
                    // A moment label sits half a grid unit straight above the vertex.
                    unitGridPixels /= 2;
                    //必须是screenposition+change的值，再转换
                    Vector2 lbPos2 = new Vector2(0, unitGridPixels);
                    lbPos2 += new Vector2(this.vertex.screenX, this.vertex.screenY);
                    Vector3 pos2;
                    RectTransformUtility.ScreenPointToWorldPointInRectangle(GameManager.gameManager.canvasTransform, lbPos2, GameManager.gameManager.UICamera, out pos2);
                    this.label.transform.position = pos2;
                    break;
                case VertexLoadType.SupportDisp:
                    // A displacement label sits half a grid unit along the displacement direction
                    // (paras[0], paras[1]), nudged by 2 and 3 pixels.
                    Vector2 unitv = MathTools.getUnitVector(Vector2.zero, new Vector2(this.paras[0], this.paras[1]));
                    Vector2 lbPos3 = new Vector2(this.vertex.screenX + 2, 
                        this.vertex.screenY + 3) + unitv * unitGridPixels * 0.5f;
                    Vector3 pos3;
                    RectTransformUtility.ScreenPointToWorldPointInRectangle(GameManager.gameManager.canvasTransform, lbPos3, GameManager.gameManager.UICamera, out pos3);
                    label.transform.position = pos3;
                    break;
				case VertexLoadType.SupportAngle:
					// A rotation label sits a fixed 15 pixels left of and 10 pixels above the
					// vertex.
					Vector2 lbPos4 = new Vector2(this.vertex.screenX - 15,
						this.vertex.screenY + 10);
					Vector3 pos4;
					RectTransformUtility.ScreenPointToWorldPointInRectangle(GameManager.gameManager.canvasTransform, lbPos4, GameManager.gameManager.UICamera, out pos4);
					label.transform.position = pos4;
					break;
				default:
                    break;
            }
            // The text is refreshed on every call, after the label is positioned.
            this.label.GetComponent<Text>().text = this.ToString();
        }
        /// <summary>
        /// A force or moment shows paras[0] rounded, a displacement shows both components as a
        /// pair, and a rotation is converted back from radians and shown with a degree sign.
        /// </summary>
        public override string ToString()
        {
            switch (this.loadType)
            {
                case VertexLoadType.ConcForce:
                    //返回以N(牛顿)为单位的力值，四舍五入
                    return MathTools.round(this.paras[0]);
                case VertexLoadType.ConcMoment:
                    return MathTools.round(this.paras[0]);
                case VertexLoadType.SupportDisp:
                    //返回以mm(毫米)为单位的位移值
                    return "(" + MathTools.round(this.paras[0]) + "," + MathTools.round(this.paras[1]) + ")";
                case VertexLoadType.SupportAngle:
                    //返回角度值
                    float value = MathTools.InverseTransformAngle(this.paras[0]);
                    return MathTools.round(value)+ "°";
                default:
                    return "No Data!";
            }
        }  
        /// <summary>
        /// Unknown text, including the no-load entry, maps to NoLoad; getLoadStr maps the other way
        /// and turns NoLoad, and any value outside its cases, into the no-load text.
        /// </summary>
        public static VertexLoadType getLoadType(string str)
        {
            switch (str)
            {
                case "集中力":
                    return VertexLoadType.ConcForce;

                case "集中弯矩":
                    return VertexLoadType.ConcMoment;

                case "支座位移":
                    return VertexLoadType.SupportDisp;
                case "支座转角":
                    return VertexLoadType.SupportAngle;
                default:
                    return VertexLoadType.NoLoad;
            }
        }
        public static string getLoadStr(VertexLoadType loadType)
        {
            switch (loadType)
            {
                case VertexLoadType.ConcForce:
                    return "集中力";
                case VertexLoadType.ConcMoment:
                    return "集中弯矩";
                case VertexLoadType.SupportDisp:
                    return "支座位移";
                case VertexLoadType.SupportAngle:
                    return "支座转角"; 
                default:
                    return "无结点荷载";
            }
        }
        /// <summary>
        /// Number of paras entries each type uses, matching the slots read in ToString: force
        /// magnitude and angle, moment value, two displacement components, rotation angle.
        /// </summary>
        public static int getParasCount(VertexLoadType type)
        {
            switch (type)
            {
                case VertexLoadType.ConcForce:
                    return 2;
                case VertexLoadType.ConcMoment:
                    return 1;
                case VertexLoadType.SupportDisp:
                    return 2;
                case VertexLoadType.SupportAngle:
                    return 1;
                
                default:
                    return 0;
            }
        }
        /// <summary>
        /// Stores the vertex as its index in vertices and writes paras as held, in radians, which
        /// is what the XML constructor reads.
        /// </summary>
        public XmlNode saveXmlNode(XmlElement node, DrawVertices vertices)
		{
            //节点的创建不需要改变相关节点信息，故可直接赋值
            node.SetAttribute("vertex", vertices.getVertexIndex(this.vertex).ToString());
            //整数
            node.SetAttribute("loadType", ((int)loadType).ToString());
            //float数组
            node.SetAttribute("paras", InterfaceClass.SettingParas.createXmlStr(paras));
            
            return node;
        }
        public VertexLoadType loadType;//结点荷载类型
        public GameObject label;//用来显示当前结点荷载的label
        public DrawVertex vertex;
        /// <summary>
        /// Layout per type follows getParasCount; angle slots are in radians.
        /// </summary>
        public float[] paras;//不同类型的结点荷载有不同的参数类型
    }
    
}
