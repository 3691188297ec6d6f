/*
 * Holds plain record types for structure analysis. InfluenceInfo describes a support or a load,
 * and small records pair a vertex or member index with a support type, link record or load
 * position. MemberPotential groups members under a number and potential and can print them as
 * text.
 */
using System.Collections.Generic;


namespace Transition
{	
	/// <summary>
	/// ⽤于记忆支座或荷载信息的类。
	/// </summary>
	public class InfluenceInfo {
		
		/// <summary>
		/// True为支座，false为荷载。
		/// </summary>
		public bool isSupport;
		/// <summary>
		/// 力的作⽤⽅向。
		/// </summary>
		public double forceDirection;
		/// <summary>
		/// 支座或荷载的种类：1——⽔平⽀杆；2——竖直⽀杆；3——转动铰⽀杆；0——⾃由度。
		/// </summary>
		public int forceType;
		/// <summary>
		/// 顶点或杆件的编号。
		/// </summary>
		public int no;
		/// <summary>
		/// 加载位置的相对比例。
		/// </summary>
		public double scalePos;
		/// <summary>
		/// 相关杆件编号。
		/// </summary>
		public int[] eleNos;
		
		/// <summary>
		/// 支座信息。
		/// </summary>
		public InfluenceInfo(int forceType, int jointNo, int[] eleNos) {
			this.forceType = forceType;
			this.no = jointNo;
			// The array is cloned, so later changes to the caller's array do not reach the record;
			// a null eleNos throws here.
			this.eleNos = (int[])eleNos.Clone();
			isSupport = true;
		}
		
		/// <summary>
		/// 荷载信息。
		/// forceType=0:自由度，不加荷载；
		/// forceType=1:水平力 forceDirection=4.7124
		/// forceType=2:竖向力 forceDirection=6.2832
		/// forceType=3:力偶 forceDirection=100
		/// </summary>
		public InfluenceInfo(double direction = 4.7124, int type = 3, int elemNo = 1, double scalePos = 0.5) {
			// This constructor leaves eleNos null; with all defaults it describes a type 3 load on
			// element 1 at its midpoint.
			this.isSupport = false;
			this.forceDirection = direction;
			this.forceType = type;
			this.no = elemNo;
			this.scalePos = scalePos;
		}
	}
	
	public class SupportRecord {
		
		public int vertexIndex;
		public Database.SupportType spType;
		
		public SupportRecord(int index, Database.SupportType tp) {
			vertexIndex = index;
			spType = tp;
		}
	}		
	
	public class VertexRecord {
		
		public int vertexIndex;
		public VertexLinkRecord vLink;
		public VertexRecord(int index, VertexLinkRecord vl) {
			vertexIndex = index;
			vLink = vl;
		}
	}
	
	
	public class MemberRecord {
		
		public int memberIndex;	
		/// <summary>
		/// 决定该杆件⽤的是那种link。
		/// </summary>
		public MemberLinkRecord mLink;	
		public float scalePos;
		public MemberRecord(int index, MemberLinkRecord link, float scalePos) {
			this.memberIndex = index;
			this.mLink = link;
			this.scalePos = scalePos;
		}
	}
	
	public class MemberPotential {
		
		public List<Database.DrawMember> members;
		public int interfaceNo;
		public int potential;
		
		public MemberPotential(int interfaceNo, int potential, List<Database.DrawMember> members) {
			this.interfaceNo = interfaceNo;
			this.potential = potential;
			// The list is stored by reference, so later changes made by the caller show up in
			// ToString.
			this.members = members;
		}
		
		public override string ToString() {
			// Each member's text is joined with no separator, followed by a line holding
			// interfaceNo and potential.
			string tmp = string.Empty;
			foreach (Database.DrawMember dm in members) {
				tmp += dm.ToString();
			}
			tmp += "\n最小杆件号:" + interfaceNo + " 电势:" + potential;
			return tmp;
		}
	}
}
