/*
 * Enums for the Database namespace. They classify calculations, member labels, links and loads,
 * supports, vertex loads and vertex types, and they carry no logic.
 */
namespace Database
{
	public enum CalculationType
	{
		N, V, M, S, R, Influence, T
	}
	public enum MemberLbType
	{
		UpperLeft, DownRight, ParallelUpperLeft, ParallelDownRight, RoundMidLeft
	}
	public enum MemberLink
	{
		Hinged, Rigid, Free
	}
	public enum MemberLoadType
	{
		NoLoad, ConcForce, UniformLoad, ConcMoment, Temperature
	}
	/// <summary>
	/// Values are numbered from 0 in order, so NoSupport is 0 and is what an unset field of this
	/// type holds.
	/// </summary>
	public enum SupportType
	{
		NoSupport, HingedSupport, ClampedSupport, SlidingXSupport, SlidingYSupport, 
		MovableHingedXSupport, MovableHingedYSupport, RigidArm
	}
	public enum VertexLoadType
	{
		NoLoad, ConcForce, ConcMoment, SupportDisp, SupportAngle
	}
	public enum VertexType
	{
		Hinge, Rigid, SemiRigid, HingeFreeEnd, RigidFreeEnd, FreeEnd
	}
}
