/*
 * Serializable data types for the geometric model of a plane frame. Geo_Joint holds a position and
 * a singly linked list (Geo_List of GNode) of records tagged with element numbers. Geo_Element
 * joins two joints and caches a direction computed from their coordinate difference.
 * Geo_RigidObject groups elements and joints and encodes its kind in no, which ToString turns into
 * a label. Geo_JointForce, Geo_ElemLoad and Geo_Support attach loads and supports to joints and
 * elements.
 */
using System;
using System.Collections.Generic;
namespace GraphMethods
{
	[Serializable]
	public class Geo_Joint
	{
		public int no;
		public bool mark;
		public double x;
		public double y;
		public Geo_List gRelativeJs;
		public bool isSupport;

		public Geo_Joint(int no, bool mark, double x, double y)
		{
			this.no = no;
			this.mark = mark;
			this.x = x;
			this.y = y;
			this.gRelativeJs = new Geo_List();
		}

		public Geo_Joint(int no, double x, double y)
		{
			this.no = no;
			this.mark = false;
			this.x = x;
			this.y = y;
			this.gRelativeJs = new Geo_List();
		}

		/// <summary>
		/// Uses the given list as is, so it is shared with the caller.
		/// </summary>
		public Geo_Joint(int no, bool mark, double x, double y, Geo_List list)
		{
			this.no = no;
			this.mark = mark;
			this.x = x;
			this.y = y;
			this.gRelativeJs = list;
		}

		/// <summary>
		/// Unlinks the first node whose eleNo matches: a head match moves first, any other relinks
		/// the previous node. Nothing changes when no node matches.
		/// </summary>
		public void deleteJoint(int eleNo)
		{
			GNode previous = gRelativeJs.first;
			int deIndex = 0;
			GNode p = gRelativeJs.first;
			while (p != null)
			{
				if (p.eleNo == eleNo)
				{
					if (deIndex == 0)
					{
						gRelativeJs.first = gRelativeJs.first.next;
						return;
					}
					previous.next = p.next;
					return;
				}
				previous = p;
				p = p.next;
				deIndex++;
			}
		}
	}
	[Serializable]
	public class GNode
	{
		public int value;
		public int eleNo;
		public int link1;
		public int link2;
		public GNode next;

		public GNode(int value, int eleNo, int link1, int link2)
		{
			this.value = value;
			this.eleNo = eleNo;
			this.link1 = link1;
			this.link2 = link2;
			this.next = null;
		}
	}
	[Serializable]
	public class Geo_List
	{
		public GNode first;

		public Geo_List(GNode first)
		{
			this.first = first;
		}

		public Geo_List()
		{
			this.first = null;
		}

		/// <summary>
		/// Prepends, so the list runs newest first.
		/// </summary>
		public void insertNode(int value, int eleNo, int link1, int link2)
		{
			GNode current = new GNode(value, eleNo, link1, link2);
			if (this.first == null)
			{
				this.first = current;
			}
			else
			{
				GNode previous = this.first;
				this.first = current;
				current.next = previous;
			}
		}
	}
	[Serializable]
	public class Geo_Element
	{
		public int no;
		public Geo_Joint startJ;
		public Geo_Joint endJ;
		public double direction;
		public int modofLink;
		public bool tag;

		public Geo_Element(int no, Geo_Joint startJ, Geo_Joint endJ, int modofLink)
		{
			this.no = no;
			this.startJ = startJ;
			this.endJ = endJ;
			this.modofLink = modofLink;
			// Direction comes from start minus end coordinates through GraphMethod.tanofAngle.
			this.direction = GraphMethod.tanofAngle(startJ.x - endJ.x, startJ.y - endJ.y);
			this.tag = false;
		}

		/// <summary>
		/// Shallow copy: both elements share the same joint objects.
		/// </summary>
		public Geo_Element(Geo_Element ele)
		{
			this.no = ele.no;
			this.startJ = ele.startJ;
			this.endJ = ele.endJ;
			this.modofLink = ele.modofLink;
			this.direction = ele.direction;
			this.tag = ele.tag;
		}

		/// <summary>
		/// no is -1; modofLink and tag keep their defaults, 0 and false.
		/// </summary>
		public Geo_Element(Geo_Joint jo1, Geo_Joint jo2)
		{
			this.no = -1;
			this.startJ = jo1;
			this.endJ = jo2;
			this.direction = GraphMethod.tanofAngle(startJ.x - endJ.x, startJ.y - endJ.y);
		}

		/// <summary>
		/// Gets two new joints numbered -1 at the origin; direction stays 0.
		/// </summary>
		public Geo_Element(int n)
		{
			this.no = n;
			this.startJ = new Geo_Joint(-1, 0, 0);
			this.endJ = new Geo_Joint(-1, 0, 0);
		}

		public Geo_Element()
	    {
	    }
	}
	[Serializable]
	public class Geo_RigidObject
	{
		public int no;
		public List<Geo_Element> containedEles;
		public List<Geo_Joint> containedVes;
		public List<Geo_Joint> interfaceVes;

		public Geo_RigidObject()
		{
			this.no = 0;
			this.containedEles = new List<Geo_Element>();
			this.containedVes = new List<Geo_Joint>();
			this.interfaceVes = new List<Geo_Joint>();
		}

		public Geo_RigidObject(int no)
		{
			this.no = no;
			this.containedEles = new List<Geo_Element>();
			this.containedVes = new List<Geo_Joint>();
			this.interfaceVes = new List<Geo_Joint>();
		}

		/// <summary>
		/// no = -5 marks an ad hoc group of elements; containedVes and interfaceVes are left null.
		/// </summary>
		public Geo_RigidObject(params Geo_Element[] eles)
		{
			this.no = -5;
			this.containedEles = new List<Geo_Element>();
			foreach (var ele in eles)
			{
				this.containedEles.Add(ele);
			}
		}

		/// <summary>
		/// Shares the three lists with rgo rather than copying them.
		/// </summary>
		public Geo_RigidObject(Geo_RigidObject rgo)
		{
			this.no = rgo.no;
			this.containedEles = rgo.containedEles;
			this.containedVes = rgo.containedVes;
			this.interfaceVes = rgo.interfaceVes;
		}

		public override string ToString()
		{
			string str = string.Empty;
			// Order matters: 1999 is tested before the > 1000 range, and the 3000 and 4000 ranges
			// before that.
			if(no == -5)
			{
				foreach (var item in containedEles)
				{
					str += "(" + item.no + ")";
				}
			}
			else if (no == -1)
			{
				str = "大地刚片";
			}
			else if (no > 4000)
			{
				str = "由铰接刚片衍生出的二元体";
			}
			else if (no > 3000)
			{
				str = "由刚接刚片衍生出的二元体";
			}
			else if (no == 1999)
			{
				str = "由大地刚片衍生出的二元体";
			}
			else if (no > 1000)
			{
				str = "铰接刚片";
			}
			else if (no > 0)
			{
				str = "刚接刚片";
			}
			else
			{
				str = "基本刚片";
			}
			return str;
		}

		/// <summary>
		/// Appends without checking for duplicates; interfaceVes is not merged.
		/// </summary>
		public void addEleAndVex(Geo_RigidObject obj)
		{
			foreach (var item in obj.containedEles)
			{
				this.containedEles.Add(item);
			}
			foreach (var item in obj.containedVes)
			{
				this.containedVes.Add(item);
			}
		}

	}

	[Serializable]
	public class Geo_JointForce
	{
		public Geo_Joint vertex;
		public int lodDOF;
		public double lodVal;

		public Geo_JointForce(Geo_Joint vertex, int lodDOF, double lodVal)
		{
			this.vertex = vertex;
			this.lodDOF = lodDOF;
			this.lodVal = lodVal;
		}
	}

	[Serializable]
	public class Geo_ElemLoad
	{
		public Geo_Element element;
		public double scalepos;
		public double lodVal;
		public double cosA;
		public double sinA;
		public double x;
		public double y;

		public Geo_ElemLoad(Geo_Element element, double scalepos, double lodVal)
		{
			this.element = element;
			this.scalepos = scalepos;
			this.lodVal = lodVal;
			setInfo();
		}

		public void setInfo()
		{
			#region 求力坐标
			Geo_Joint startJo = null;
			Geo_Joint endJo = null;
			// Orders the ends left to right, or bottom to top when x is equal, so cosA is never
			// negative. E.g. start (3, 0), end (0, 4) gives cosA 0.6, sinA -0.8.
			if (GraphMethod.isEqual(element.startJ.x, element.endJ.x))
			{
				if (element.startJ.y < element.endJ.y)
				{
					startJo = element.startJ;
					endJo = element.endJ;
				}
				else
				{
					startJo = element.endJ;
					endJo = element.startJ;
				}
			}
			else
			{
				if (element.startJ.x < element.endJ.x)
				{
					startJo = element.startJ;
					endJo = element.endJ;
				}
				else
				{
					startJo = element.endJ;
					endJo = element.startJ;
				}
			}
			double length = SectionMethod.getDistance(startJo, endJo);
			cosA = (endJo.x - startJo.x) / length;
			sinA = (endJo.y - startJo.y) / length;
			// The load point is measured from the element's own startJ, not the reordered end;
			// scalepos 0.5 in the example above gives (1.5, 2).
			this.x = element.startJ.x + scalepos * (element.endJ.x - element.startJ.x);
			this.y = element.startJ.y + scalepos * (element.endJ.y - element.startJ.y);
			#endregion
		}
	}

	[Serializable]
	public class Geo_Support
	{
		public Geo_Joint vertex;
		public Geo_Element[] eles;
		public int freeD;

		public Geo_Support(Geo_Joint vertex, int freeD, params Geo_Element[] eles)
		{
			this.vertex = vertex;
			this.eles = eles;
			this.freeD = freeD;
		}
	}
}
