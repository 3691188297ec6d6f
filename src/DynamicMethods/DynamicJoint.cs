/*
 * Creates joints for a dynamic model in one of two ways. The first places a new joint at an evenly
 * spaced point along an element and gives it three fresh global DOF numbers. The second copies an
 * existing joint's position and DOF numbers.
 */
using UnityEngine;


namespace DynamicMethods
{
    public class DynamicJoint : AlgorithmUsingPostMethod.Joint
    {
        public bool isMassBall;

        public DynamicJoint(int k, int n, AlgorithmUsingPostMethod.Element ele, AlgorithmUsingPostMethod.Joint[] jos, ref int numGDOF)
        {
            GDOF = new int[3];
            // Pre-increment continues the caller's counter, and ref passes the advanced count back
            // for the next joint.
            GDOF[0] = ++numGDOF;
            GDOF[1] = ++numGDOF;
            GDOF[2] = ++numGDOF;
            AlgorithmUsingPostMethod.Joint jo_i = jos[ele.i];
            AlgorithmUsingPostMethod.Joint jo_j = jos[ele.j];
            // For example, n=4 and k=0 give a point one quarter of the way from joint i; k=n-1
            // lands on joint j.
            x = jo_i.x + (jo_j.x - jo_i.x) * (k + 1) / n;
            y = jo_i.y + (jo_j.y - jo_i.y) * (k + 1) / n;
            isMassBall = false;
        }

        public DynamicJoint(AlgorithmUsingPostMethod.Joint orgJo)
        {
            x = orgJo.x;
            y = orgJo.y;
            GDOF = (int[])orgJo.GDOF.Clone();
            isMassBall = false;
        }
    }
}
