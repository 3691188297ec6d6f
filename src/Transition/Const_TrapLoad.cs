/*
 * Two enums that name which link components are free, each ending with Null.
 */
namespace Transition
{
	public enum MemberLinkRecord { Rigid, NFree, VFree, MFree, NAndVFree, NAndMFree, VAndMFree, Free, Null }
	public enum VertexLinkRecord { Free, XAndMFree, YAndMFree, XAndYFree, XFree, YFree, MFree, Rigid, Null }
}
