/*
 * Fills Vectrosity VectorLine point buffers (points2) with the geometry of a structural model on
 * screen: support symbols, vertex and member loads, cursor guides, a dimensioned preview of a
 * member being drawn, and internal-force, displacement and influence diagrams along members. Every
 * drawing method writes consecutive slots from startIndex and returns the index of the last slot
 * it wrote, so a caller can chain shapes into one line by passing that result plus one. Shapes are
 * built in a local frame and then translated and rotated into screen space through GeoTransform,
 * either in a second pass over the same slots or on the local points before they are stored.
 * Support symbols rely on a fixed slot layout shared by drawSupportComponent and
 * translateAndRotateSuppot, in which each 25-segment circle or spline takes 50 slots, as the
 * offsets assume. Sizes, colours, dash spacing and sampling counts come from
 * InterfaceClass.SettingParas.
 */
using UnityEngine;
using Vectrosity;
using System.Collections.Generic;

using Database;

public class DrawTools
{

	#region services
	/// <summary>
	/// Returns the plain arithmetic mean of the members' angles. The angles are averaged as numbers
	/// with no wrap-around, so members at 3.0 and -3.0 radians give 0. An empty list divides 0 by 0
	/// in float arithmetic and yields NaN.
	/// </summary>
	public static float getAverageAngle(List<DrawMember> members)
	{
		float sumAngle = 0;
		foreach (DrawMember currentMember in members)
		{
			sumAngle += currentMember.angle;
		}
		return sumAngle / members.Count;
	}

	/// <summary>
	/// Draws one support symbol for a vertex in two passes: drawSupportComponent writes the
	/// unrotated template into the slots, then the switch picks the anchor point and rotation, and
	/// translateAndRotateSuppot moves those same slots into place. Both helpers halve
	/// unitGridPixels themselves, so the same full value must go to each. The return value is the
	/// last slot used, or startIndex - 1 when nothing was drawn.
	/// </summary>
	public static int drawSupportLines(DrawVertex currentVertex, VectorLine line, float unitGridPixels, int startIndex, SupportType spType)
	{
		Vector2 point = currentVertex.screenPos;
		int index = startIndex;
		float rotateAngle = 0.0f;
		// The template has to be written before translateAndRotateSuppot runs, because that call
		// transforms the existing slots in place rather than building them.
		index = drawSupportComponent(spType, line, unitGridPixels, index);
		switch (spType)
		{
			case SupportType.RigidArm:
				break;
			case SupportType.NoSupport:
				// NoSupport leaves the slots untouched and skips the transform; index is already
				// startIndex - 1 here.
				return index;
			case SupportType.HingedSupport:
				// The template points down along -y. Rotating by averageAngle - π/2 turns (0,-1)
				// into (-cos a, -sin a), so the symbol sits opposite the average member direction;
				// with averageAngle = π/2 (members going up) the angle is 0 and the symbol stays
				// below the vertex.
				rotateAngle = currentVertex.averageAngle;
				if (currentVertex.vertexType == VertexType.SemiRigid)
				{
					// For a semi-rigid vertex the anchor moves back by hingeR against the average
					// member direction, the same way the symbol points, so the hinge circle drawn
					// at the anchor sits clear of the vertex.
					point -= new Vector2(Mathf.Cos(rotateAngle), Mathf.Sin(rotateAngle)) * InterfaceClass.SettingParas.hingeR;

				}
				rotateAngle -= 1.571f;
				break;
			case SupportType.ClampedSupport:
				rotateAngle = currentVertex.averageAngle;
				rotateAngle -= 1.571f;
				break;
			case SupportType.SlidingXSupport:
				// The counts in linesNumberArray[0] and [1] choose the side: π/2 maps the
				// template's -y onto +x so the symbol lies to the right, and -π/2 puts it to the
				// left.
				if (currentVertex.linesNumberArray[0] > currentVertex.linesNumberArray[1])
				{
					rotateAngle = 1.571f;
				}
				else
				{
					rotateAngle = -1.571f;
				}
				break;
			case SupportType.SlidingYSupport:
				// Angle 0 keeps the symbol below the vertex and π turns it above. A tie between
				// entries 2 and 3 selects π here.
				if (currentVertex.linesNumberArray[2] > currentVertex.linesNumberArray[3])
				{
					rotateAngle = 0;
				}
				else
				{
					rotateAngle = 3.142f;
				}
				break;
			case SupportType.MovableHingedXSupport:
				// Same side choice as SlidingXSupport; for a semi-rigid vertex the anchor also
				// shifts by hingeR toward the chosen side, +x with π/2 and -x with -π/2.
				if (currentVertex.linesNumberArray[0] > currentVertex.linesNumberArray[1])
				{
					rotateAngle = 1.571f;
					if (currentVertex.vertexType == VertexType.SemiRigid)
					{
						point += new Vector2(InterfaceClass.SettingParas.hingeR, 0);
					}

				}
				else
				{
					rotateAngle = -1.571f;
					if (currentVertex.vertexType == VertexType.SemiRigid)
					{
						point -= new Vector2(InterfaceClass.SettingParas.hingeR, 0);
					}
				}
				break;
			case SupportType.MovableHingedYSupport:
				// Uses >= unlike SlidingYSupport, so a tie between entries 2 and 3 selects angle 0
				// and the symbol goes below. The semi-rigid shift by hingeR follows the side: down
				// for 0, up for π.
				if (currentVertex.linesNumberArray[2] >= currentVertex.linesNumberArray[3])
				{
					rotateAngle = 0;
					if (currentVertex.vertexType == VertexType.SemiRigid)
					{
						point -= new Vector2(0, InterfaceClass.SettingParas.hingeR);
					}
				}
				else
				{
					rotateAngle = 3.142f;
					if (currentVertex.vertexType == VertexType.SemiRigid)
					{
						point += new Vector2(0, InterfaceClass.SettingParas.hingeR);
					}
				}
				break;
		}

		// Receives startIndex, not index, because the transform walks the fixed layout from the
		// first slot of the symbol.
		translateAndRotateSuppot(spType, line, unitGridPixels, startIndex, point, rotateAngle);
		return index;
	}

	/// <summary>
	/// Writes the unrotated symbol template around the origin and returns the last slot the symbol
	/// owns, including slots left for circles that translateAndRotateSuppot fills later. The
	/// skipped gaps and fixed end offsets here must match the offsets used there, or circles will
	/// overwrite line points or leave stale ones.
	/// </summary>
	public static int drawSupportComponent(SupportType spType, VectorLine line, float unitGridPixels, int startIndex)
	{
		int index = startIndex;
		// Symbols are sized on half a grid unit; with unitGridPixels = 40 the ground line of a
		// hinged support sits at y = -1.1 * 20 = -22.
		unitGridPixels /= 2.0f;
		switch (spType)
		{
			#region 0 10
			case SupportType.NoSupport:
				// Nothing is written; returning startIndex - 1 tells the caller the next free slot
				// is still startIndex.
				return startIndex - 1;
			case SupportType.HingedSupport:
                // Slots +0..+3: two slanted legs from near the hinge down towards the ground line.
                line.points2[index++] = new Vector2(-0.0833f * unitGridPixels, -0.144f * unitGridPixels);
				line.points2[index++] = new Vector2(-0.5500f * unitGridPixels, -0.956f * unitGridPixels);
				line.points2[index++] = new Vector2(0.0833f * unitGridPixels, -0.144f * unitGridPixels);
				line.points2[index++] = new Vector2(0.55f * unitGridPixels, -0.956f * unitGridPixels);
				// Slots +4..+103 are left for the two 25-segment roller circles, 50 slots each,
				// drawn at x = ±0.633 on the ground line.
				index += 100;
				// Slots +104..+109: the ground line in three pieces with gaps for the circles; the
				// gap from -0.8 to -0.467 is 0.333 wide, twice the circle radius 0.167, centred on
				// -0.633.
				line.points2[index++] = new Vector2(-unitGridPixels, -1.1f * unitGridPixels);
				line.points2[index++] = new Vector2(-0.8f * unitGridPixels, -1.1f * unitGridPixels);
				line.points2[index++] = new Vector2(-0.467f * unitGridPixels, -1.1f * unitGridPixels);
				line.points2[index++] = new Vector2(0.467f * unitGridPixels, -1.1f * unitGridPixels);
				line.points2[index++] = new Vector2(0.8f * unitGridPixels, -1.1f * unitGridPixels);
				line.points2[index++] = new Vector2(unitGridPixels, -1.1f * unitGridPixels);
				// Slots +110..+119: five hatch strokes below the ground line.
				line.points2[index++] = new Vector2(-unitGridPixels * 0.833f, -1.1f * unitGridPixels);
				line.points2[index++] = new Vector2(-unitGridPixels * 1.067f, -1.433f * unitGridPixels);
				line.points2[index++] = new Vector2(-unitGridPixels * 0.433f, -1.1f * unitGridPixels);
				line.points2[index++] = new Vector2(-unitGridPixels * 0.667f, -1.433f * unitGridPixels);
				line.points2[index++] = new Vector2(0, -1.1f * unitGridPixels);
				line.points2[index++] = new Vector2(-unitGridPixels * 0.233f, -1.433f * unitGridPixels);
				line.points2[index++] = new Vector2(unitGridPixels * 0.433f, -1.1f * unitGridPixels);
				line.points2[index++] = new Vector2(unitGridPixels * 0.2f, -1.433f * unitGridPixels);
				line.points2[index++] = new Vector2(unitGridPixels * 0.833f, -1.1f * unitGridPixels);
				line.points2[index++] = new Vector2(unitGridPixels * 0.6f, -1.433f * unitGridPixels);
				// Slots +120..+169 are reserved for the hinge circle at the origin, so the symbol
				// ends at startIndex + 169.
				index = startIndex + 169;

				break;
			case SupportType.ClampedSupport:
				// Slots +0..+1 are the wall line; the loop adds five hatch strokes 0.233 apart,
				// ending at +11, and index -= 1 turns the next free slot into the last written
				// one.
				line.points2[index++] = new Vector2(-unitGridPixels * 0.767f, 0);
				line.points2[index++] = new Vector2(unitGridPixels * 0.767f, 0);
				for (int i = 0; i < 5; i++)
				{
					line.points2[index++] = new Vector2(-unitGridPixels * 0.467f + 0.233f * unitGridPixels * i, 0);
					line.points2[index++] = new Vector2(-unitGridPixels * 0.7f + 0.233f * unitGridPixels * i, -unitGridPixels * 0.4f);
				}
				index -= 1;
				break;
			case SupportType.SlidingXSupport:
				// Slots +0..+7: the two horizontal plates and the two vertical links between them.
				// The links run from -0.267 to -0.833, the inner edges of the link circles of
				// radius 0.133 centred at -0.133 and -0.967.
				line.points2[index++] = new Vector2(-unitGridPixels * 0.8f, 0);
				line.points2[index++] = new Vector2(unitGridPixels * 0.8f, 0);
				line.points2[index++] = new Vector2(-unitGridPixels * 0.8f, -1.1f * unitGridPixels);
				line.points2[index++] = new Vector2(unitGridPixels * 0.8f, -1.1f * unitGridPixels);
				line.points2[index++] = new Vector2(-unitGridPixels * 0.4f, -0.267f * unitGridPixels);
				line.points2[index++] = new Vector2(-unitGridPixels * 0.4f, -0.833f * unitGridPixels);
				line.points2[index++] = new Vector2(unitGridPixels * 0.4f, -0.267f * unitGridPixels);
				line.points2[index++] = new Vector2(unitGridPixels * 0.4f, -0.833f * unitGridPixels);
				// Slots +8..+207 hold four 50-slot circles at the link ends, then the ten hatch
				// points follow at +208..+217.
				index += 200;
				line.points2[index++] = new Vector2(-unitGridPixels * 0.567f, -1.1f * unitGridPixels);
				line.points2[index++] = new Vector2(-unitGridPixels * 0.8f, -1.433f * unitGridPixels);
				line.points2[index++] = new Vector2(-unitGridPixels * 0.233f, -1.1f * unitGridPixels);
				line.points2[index++] = new Vector2(-unitGridPixels * 0.467f, -1.433f * unitGridPixels);
				line.points2[index++] = new Vector2(0, -1.1f * unitGridPixels);
				line.points2[index++] = new Vector2(-unitGridPixels * 0.233f, -1.433f * unitGridPixels);
				line.points2[index++] = new Vector2(unitGridPixels * 0.233f, -1.1f * unitGridPixels);
				line.points2[index++] = new Vector2(0, -unitGridPixels * 1.433f);
				line.points2[index++] = new Vector2(unitGridPixels * 0.567f, -1.1f * unitGridPixels);
				line.points2[index++] = new Vector2(unitGridPixels * 0.334f, -unitGridPixels * 1.433f);
				index -= 1;
				break;
			case SupportType.SlidingYSupport:
				// Same template as SlidingXSupport; the two differ only in the rotation
				// drawSupportLines chooses.
				line.points2[index++] = new Vector2(-unitGridPixels * 0.8f, 0);
				line.points2[index++] = new Vector2(unitGridPixels * 0.8f, 0);
				line.points2[index++] = new Vector2(-unitGridPixels * 0.8f, -1.1f * unitGridPixels);
				line.points2[index++] = new Vector2(unitGridPixels * 0.8f, -1.1f * unitGridPixels);
				line.points2[index++] = new Vector2(-unitGridPixels * 0.4f, -0.267f * unitGridPixels);
				line.points2[index++] = new Vector2(-unitGridPixels * 0.4f, -0.833f * unitGridPixels);
				line.points2[index++] = new Vector2(unitGridPixels * 0.4f, -0.267f * unitGridPixels);
				line.points2[index++] = new Vector2(unitGridPixels * 0.4f, -0.833f * unitGridPixels);
				index += 200;
				line.points2[index++] = new Vector2(-unitGridPixels * 0.567f, -1.1f * unitGridPixels);
				line.points2[index++] = new Vector2(-unitGridPixels * 0.8f, -1.433f * unitGridPixels);
				line.points2[index++] = new Vector2(-unitGridPixels * 0.233f, -1.1f * unitGridPixels);
				line.points2[index++] = new Vector2(-unitGridPixels * 0.467f, -1.433f * unitGridPixels);
				line.points2[index++] = new Vector2(0, -1.1f * unitGridPixels);
				line.points2[index++] = new Vector2(-unitGridPixels * 0.233f, -1.433f * unitGridPixels);
				line.points2[index++] = new Vector2(unitGridPixels * 0.233f, -1.1f * unitGridPixels);
				line.points2[index++] = new Vector2(0, -unitGridPixels * 1.433f);
				line.points2[index++] = new Vector2(unitGridPixels * 0.567f, -1.1f * unitGridPixels);
				line.points2[index++] = new Vector2(unitGridPixels * 0.334f, -unitGridPixels * 1.433f);
				index -= 1;
				break;
			case SupportType.MovableHingedXSupport:
				// Slots +0..+1: the vertical stem from the hinge down to the roller circle; 50
				// slots at +2..+51 are left for that circle at y = -1.1.
				line.points2[index++] = new Vector2(0, -unitGridPixels * 0.167f);
				line.points2[index++] = new Vector2(0, -unitGridPixels * 0.933f);
				index += 50;
				// Slots +52..+63: the ground line split around the circle and four hatch strokes;
				// +64..+113 stay reserved for the hinge circle, hence startIndex + 113.
				line.points2[index++] = new Vector2(-unitGridPixels * 0.867f, -1.1f * unitGridPixels);
				line.points2[index++] = new Vector2(-unitGridPixels * 0.2f, -1.1f * unitGridPixels);
				line.points2[index++] = new Vector2(unitGridPixels * 0.2f, -1.1f * unitGridPixels);
				line.points2[index++] = new Vector2(unitGridPixels * 0.867f, -1.1f * unitGridPixels);
				line.points2[index++] = new Vector2(-unitGridPixels * 0.533f, -1.1f * unitGridPixels);
				line.points2[index++] = new Vector2(-unitGridPixels * 0.767f, -1.433f * unitGridPixels);
				line.points2[index++] = new Vector2(-unitGridPixels * 0.2f, -1.1f * unitGridPixels);
				line.points2[index++] = new Vector2(-unitGridPixels * 0.433f, -1.433f * unitGridPixels);
				line.points2[index++] = new Vector2(unitGridPixels * 0.2f, -1.1f * unitGridPixels);
				line.points2[index++] = new Vector2(-unitGridPixels * 0.033f, -1.433f * unitGridPixels);
				line.points2[index++] = new Vector2(unitGridPixels * 0.533f, -1.1f * unitGridPixels);
				line.points2[index++] = new Vector2(unitGridPixels * 0.3f, -1.433f * unitGridPixels);
				index = startIndex + 113;
				break;
			case SupportType.MovableHingedYSupport:
				line.points2[index++] = new Vector2(0, -unitGridPixels * 0.167f);
				line.points2[index++] = new Vector2(0, - unitGridPixels * 0.933f);
				index += 50;
				line.points2[index++] = new Vector2(-unitGridPixels * 0.867f, -1.1f * unitGridPixels);
				line.points2[index++] = new Vector2(-unitGridPixels * 0.2f, -1.1f * unitGridPixels);
				line.points2[index++] = new Vector2(unitGridPixels * 0.2f, -1.1f * unitGridPixels);
				line.points2[index++] = new Vector2(unitGridPixels * 0.867f, -1.1f * unitGridPixels);
				line.points2[index++] = new Vector2(-unitGridPixels * 0.533f, -1.1f * unitGridPixels);
				line.points2[index++] = new Vector2(-unitGridPixels * 0.767f, -1.433f * unitGridPixels);
				line.points2[index++] = new Vector2(-unitGridPixels * 0.2f, -1.1f * unitGridPixels);
				line.points2[index++] = new Vector2(-unitGridPixels * 0.433f, -1.433f * unitGridPixels);
				line.points2[index++] = new Vector2(unitGridPixels * 0.2f, -1.1f * unitGridPixels);
				line.points2[index++] = new Vector2(-unitGridPixels * 0.033f, -1.433f * unitGridPixels);
				line.points2[index++] = new Vector2(unitGridPixels * 0.533f, -1.1f * unitGridPixels);
				line.points2[index++] = new Vector2(unitGridPixels * 0.3f, -1.433f * unitGridPixels);
				index = startIndex + 113;
				break;
				 
			case SupportType.RigidArm:
				// Six points forming three segments: two strokes from the origin up to the ends of
				// a crossbar at y = 0.6, and the crossbar itself. Ends at +5.
				line.points2[index++] = Vector2.zero;
				line.points2[index++] = new Vector2(-unitGridPixels * 0.2f, unitGridPixels * 0.6f);
				line.points2[index++] = new Vector2(-unitGridPixels * 0.2f, unitGridPixels * 0.6f);
				line.points2[index++] = new Vector2(unitGridPixels * 0.2f, unitGridPixels * 0.6f);
				line.points2[index++] = new Vector2(unitGridPixels * 0.2f, unitGridPixels * 0.6f);
				line.points2[index++] = Vector2.zero;
				index -= 1;
				break;
			#endregion
		}
		return index;
	}

	/// <summary>
	/// Second pass for support symbols: rotates the template slots by angle, moves them to
	/// basicPoint and draws each circle directly in screen space at its reserved offset. The
	/// offsets take each 25-segment circle as 50 slots, matching the gaps left in
	/// drawSupportComponent.
	/// </summary>
	public static void translateAndRotateSuppot(SupportType type, VectorLine line, float unitGridPixels, int startIndex, Vector2 basicPoint, float angle)
	{
		// Halved again independently, so the value passed must be the same full grid size given to
		// drawSupportComponent.
		unitGridPixels /= 2.0f;
		float cos = Mathf.Cos(angle);
		float sin = Mathf.Sin(angle);
		#region translate
		switch (type)
		{
			#region Hinged
			case SupportType.HingedSupport:
				// Circle centres go through the same rotation and translation as the lines before
				// MakeCircle, because the circle is written in screen positions and is not
				// transformed afterwards.
				GeoTransform.translateAndRotateLine(line, startIndex, startIndex + 3, basicPoint, cos, sin);
				Vector2 point = GeoTransform.translateAndRotatePoint(new Vector2(-0.633f * unitGridPixels, -1.1f * unitGridPixels), basicPoint, cos, sin);
				float r = 0.167f * unitGridPixels;
				line.MakeCircle((Vector3)point, r, 25, 0, startIndex + 4);
				point = GeoTransform.translateAndRotatePoint(new Vector2(0.633f * unitGridPixels, -1.1f * unitGridPixels), basicPoint, cos, sin);
				line.MakeCircle((Vector3)point, r, 25, 0, startIndex + 54);
				GeoTransform.translateAndRotateLine(line, startIndex + 104, startIndex + 119, basicPoint, cos, sin);
				point = GeoTransform.translateAndRotatePoint(Vector2.zero, basicPoint, cos, sin);
				// The hinge circle radius is hingeR in pixels and does not scale with the grid.
				line.MakeCircle((Vector3)point, InterfaceClass.SettingParas.hingeR, 25, 0, startIndex + 120);
				break;
			#endregion
			#region Clamped
			case SupportType.ClampedSupport:
				GeoTransform.translateAndRotateLine(line, startIndex, startIndex + 11, basicPoint, cos, sin);
				break;
			#endregion
			#region X sliding
			case SupportType.SlidingXSupport:
				GeoTransform.translateAndRotateLine(line, startIndex, startIndex + 7, basicPoint, cos, sin);
				// r2 = 0.133 half-units, matching the gaps at the link ends in the template; the
				// four centres sit at y = -r2 and y = -0.967 on x = ±0.4.
				float r2 = 0.133f * unitGridPixels;

                Vector2 point3 = GeoTransform.translateAndRotatePoint(new Vector2(-unitGridPixels * 0.4f, -r2), basicPoint, cos, sin);
				line.MakeCircle((Vector3)point3, r2, 25, 0, startIndex + 8);

				point3 = GeoTransform.translateAndRotatePoint(new Vector2(unitGridPixels * 0.4f, -r2), basicPoint, cos, sin);
				line.MakeCircle((Vector3)point3, r2, 25, 0, startIndex + 58);

				point3 = GeoTransform.translateAndRotatePoint(new Vector2(-unitGridPixels * 0.4f, -0.967f * unitGridPixels), basicPoint, cos, sin);
				line.MakeCircle((Vector3)point3, r2, 25, 0, startIndex + 108);

				point3 = GeoTransform.translateAndRotatePoint(new Vector2(unitGridPixels * 0.4f, -0.967f * unitGridPixels), basicPoint, cos, sin);
				line.MakeCircle((Vector3)point3, r2, 25, 0, startIndex + 158);

				GeoTransform.translateAndRotateLine(line, startIndex + 208, startIndex + 217, basicPoint, cos, sin);
				break;
			#endregion
			#region Y sliding
			case SupportType.SlidingYSupport:
				GeoTransform.translateAndRotateLine(line, startIndex, startIndex + 7, basicPoint, cos, sin);
				float r3 = 0.133f * unitGridPixels;

				Vector2 point4 = GeoTransform.translateAndRotatePoint(new Vector2(-unitGridPixels * 0.4f, -r3), basicPoint, cos, sin);
				line.MakeCircle((Vector3)point4, r3, 25, 0, startIndex + 8);

				point4 = GeoTransform.translateAndRotatePoint(new Vector2(unitGridPixels * 0.4f, -r3), basicPoint, cos, sin);
				line.MakeCircle((Vector3)point4, r3, 25, 0, startIndex + 58);

				point4 = GeoTransform.translateAndRotatePoint(new Vector2(-unitGridPixels * 0.4f, -0.967f * unitGridPixels), basicPoint, cos, sin);
				line.MakeCircle((Vector3)point4, r3, 25, 0, startIndex + 108);

				point4 = GeoTransform.translateAndRotatePoint(new Vector2(unitGridPixels * 0.4f, -0.967f * unitGridPixels), basicPoint, cos, sin);
				line.MakeCircle((Vector3)point4, r3, 25, 0, startIndex + 158);

				GeoTransform.translateAndRotateLine(line, startIndex + 208, startIndex + 217, basicPoint, cos, sin);
				break;
			#endregion
			#region Hinged X sliding
			case SupportType.MovableHingedXSupport:
				// Only the stem (+0, +1) and the ground block (+52..+63) are lines here; the
				// roller circle and the hinge circle fill the 50-slot gaps at +2 and +64.
				GeoTransform.translateAndRotateLine(line, startIndex, startIndex + 1, basicPoint, cos, sin);
				Vector2 point5 = GeoTransform.translateAndRotatePoint(new Vector2(0, -unitGridPixels * 1.1f), basicPoint, cos, sin);
				float r4 = unitGridPixels * 0.167f;
				line.MakeCircle((Vector3)point5, r4, 25, 0, startIndex + 2);
				GeoTransform.translateAndRotateLine(line, startIndex + 52, startIndex + 63, basicPoint, cos, sin);
				point5 = GeoTransform.translateAndRotatePoint(Vector2.zero, basicPoint, cos, sin);
				line.MakeCircle((Vector3)point5, InterfaceClass.SettingParas.hingeR, 25, 0, startIndex + 64);
				break;
			#endregion
			#region Hinged Y sliding
			case SupportType.MovableHingedYSupport:
				GeoTransform.translateAndRotateLine(line, startIndex, startIndex + 1, basicPoint, cos, sin);
				Vector2 point6 = GeoTransform.translateAndRotatePoint(new Vector2(0, -unitGridPixels * 1.1f), basicPoint, cos, sin);
				float r5 = unitGridPixels * 0.167f;
				line.MakeCircle((Vector3)point6, r5, 25, 0, startIndex + 2);
				GeoTransform.translateAndRotateLine(line, startIndex + 52, startIndex + 63, basicPoint, cos, sin);
				point6 = GeoTransform.translateAndRotatePoint(Vector2.zero, basicPoint, cos, sin);
				line.MakeCircle((Vector3)point6, InterfaceClass.SettingParas.hingeR, 25, 0, startIndex + 64);
				break;
			#endregion
			#region Rigid
			case SupportType.RigidArm:
				// Passes cos 1 and sin 0, so the rigid arm is only moved to basicPoint and keeps
				// its upward orientation whatever angle is.
				GeoTransform.translateAndRotateLine(line, startIndex, startIndex + 5, basicPoint, 1, 0);
				break;
			#endregion
		}
		#endregion
	}

	/// <summary>
	/// Sets slots startIndex through endIndex inclusive to the origin, collapsing their segments to
	/// zero length so stale shapes stop showing.
	/// </summary>
	public static void resetLines(VectorLine line, int startIndex, int endIndex)
	{
		for (int i = startIndex; i <= endIndex; i++)
		{
			line.points2[i] = Vector2.zero;
		}
	}

	/// <summary>
	/// Moves the whole line's RectTransform by the x and y difference between the transform and
	/// orgPosition; z is ignored. Each call adds the full difference again, so orgPosition has to
	/// follow the transform between calls or the shift builds up.
	/// </summary>
	public static void translateLineWithTransform(VectorLine line, Transform transform, Vector3 orgPosition)
	{
		float dError = transform.position.x - orgPosition.x;
		float uError = transform.position.y - orgPosition.y;
		line.rectTransform.position += new Vector3(dError, uError, 0);
	}

	/// <summary>
	/// Draws the symbol for a load on a vertex and returns the last slot written. NoLoad writes
	/// nothing and returns startIndex itself. x and y only matter for SupportAngle, where they give
	/// the direction in which the symbol is offset from the vertex.
	/// </summary>
	public static int drawVertexLoadLines(VertexLoad load, VectorLine line, float unitGridPixels, int startIndex, float x = 0.0f, float y = 0.0f)
	{
		int index = startIndex;
		switch (load.loadType)
		{
			case VertexLoadType.NoLoad:
				break;
			case VertexLoadType.ConcForce:
				// The arrow from drawArrow has its tip at the origin pointing along +x, so
				// rotating by the load angle aims it, and a negative paras[0] flips it by π.
				unitGridPixels *= 1.1f;
				index = drawArrow(line, index, unitGridPixels);
				float angle = load.paras[1];
				if (load.paras[0] < 0)
				{
					angle += Mathf.PI;
				}
				float cos = Mathf.Cos(angle);
				float sin = Mathf.Sin(angle);
				// The tip is placed 6 pixels back from the vertex along the arrow direction, so it
				// stops just short of the vertex instead of touching it.
				Vector2 localPos = load.vertex.screenPos - new Vector2(cos, sin) * 6.0f;
				GeoTransform.translateAndRotateLine(line, startIndex, index, localPos, cos, sin);
				break;
			case VertexLoadType.ConcMoment:
				// A third of a grid unit becomes the arc radius; a negative moment in paras[0]
				// puts the arrowhead on the clockwise end.
				unitGridPixels /= 3.0f;
				bool isClockwise = false;
				if (load.paras[0] < 0)
				{
					isClockwise = true;
				}
				index = drawMomentArrow(line, index, unitGridPixels, load.vertex.screenPos, isClockwise);
				break;
			case VertexLoadType.SupportDisp:
				// Dashed line from the vertex, one grid unit long, in the direction (paras[0],
				// paras[1]); when it is too short for one dash, drawDashedLine returns startIndex
				// with nothing written.
				Vector2 u = MathTools.getUnitVector(Vector2.zero, new Vector2(load.paras[0], load.paras[1]));
				Vector2 startPoint = new Vector2(load.vertex.screenX, load.vertex.screenY);
				Vector2 endPoint = startPoint + u * unitGridPixels;
				index = drawDashedLine(line, startIndex, startPoint, endPoint);
				break;
			case VertexLoadType.SupportAngle:
				// The base angle follows the same side rules as drawSupportLines for these three
				// support types; any other type keeps 0. paras[0] is then added as the rotation.
				float angle2 = 0;
				switch (load.vertex.supportType)
				{
					case SupportType.ClampedSupport:
						angle2 = load.vertex.averageAngle;
						angle2 -= 1.571f;
						break;
					case SupportType.SlidingXSupport:
						if (load.vertex.linesNumberArray[0] > load.vertex.linesNumberArray[1])
						{
							angle2 = 1.571f;
						}
						else
						{
							angle2 = -1.571f;
						}
						break;
					case SupportType.SlidingYSupport:
						if (load.vertex.linesNumberArray[2] > load.vertex.linesNumberArray[3])
						{
							angle2 = 0;
						}
						else
						{
							angle2 = 3.142f;
						}
						break;
				}
				Vector2 u2 = MathTools.getUnitVector(Vector2.zero, new Vector2(x, y));
				Vector2 startPoint2 = load.vertex.screenPos + u2 * unitGridPixels;
				angle2 += load.paras[0];
				// The dash runs from minus to plus half a grid unit along x, so after rotation it
				// is centred on startPoint2, which lies one grid unit from the vertex in the (x,
				// y) direction.
				Vector2 startPoint3 = new Vector2(unitGridPixels / 2.0f, 0);
				index = drawDashedLine(line, startIndex, -startPoint3, startPoint3);
				GeoTransform.translateAndRotateLine(line, startIndex, index, startPoint2, Mathf.Cos(angle2), Mathf.Sin(angle2));
				break;
		}
		return index;
	}

	/// <summary>
	/// Writes dashes of length dashedLineSpace separated by gaps of half that length, two slots per
	/// dash, and returns the last slot. Example: space 10 over length 50 gives a period of 15 and
	/// three dashes at 5-15, 20-30 and 35-45 in slots +0..+5, returning startIndex + 5. When no
	/// whole period fits, nothing is written and startIndex itself is returned; that includes zero
	/// length, where the unit vector is never computed.
	/// </summary>
	public static int drawDashedLine(VectorLine line, int startIndex, Vector2 startPoint, Vector2 endPoint)
	{
		float spareHalfSpace = InterfaceClass.SettingParas.dashedLineSpace / 2.0f;
		float totalLength = MathTools.getDistance(startPoint, endPoint);
		int repeatTime = (int)(totalLength / (InterfaceClass.SettingParas.dashedLineSpace + spareHalfSpace));
		if (repeatTime == 0)
		{
			return startIndex;
		}
		int index = startIndex + repeatTime * 2 - 1;
		Vector2 unit = MathTools.getUnitVector(startPoint, endPoint);
		float startX = startPoint.x + spareHalfSpace * unit.x;
		float startY = startPoint.y + spareHalfSpace * unit.y;
		float endX = startX + InterfaceClass.SettingParas.dashedLineSpace * unit.x;
		float endY = startY + InterfaceClass.SettingParas.dashedLineSpace * unit.y;
		unit *= InterfaceClass.SettingParas.dashedLineSpace + spareHalfSpace;
		for (int i = 0; i < repeatTime; i++)
		{
			line.points2[i * 2 + startIndex] = new Vector2(startX + unit.x * i, startY + unit.y * i);
			line.points2[i * 2 + 1 + startIndex] = new Vector2(endX + unit.x * i, endY + unit.y * i);
		}
		return index;
	}

	/// <summary>
	/// Six slots forming a shaft of length unitGridPixels ending in a tip at the origin and two
	/// barbs 0.35 back and ±0.1 off the axis. Returns startIndex + 5.
	/// </summary>
	public static int drawArrow(VectorLine line, int startIndex, float unitGridPixels)
	{
		int index = startIndex;
		line.points2[index++] = Vector2.zero;
		line.points2[index++] = new Vector2(-unitGridPixels, 0);
		line.points2[index++] = Vector2.zero;
		line.points2[index++] = new Vector2(-0.35f * unitGridPixels, 0.1f * unitGridPixels);
		line.points2[index++] = Vector2.zero;
		line.points2[index++] = new Vector2(-0.35f * unitGridPixels, -0.1f * unitGridPixels);

		return index - 1;
	}

	/// <summary>
	/// Draws an upper half-circle arc of radius unitGridPixels through five points, already moved
	/// to basicPoint, as a 25-segment spline in slots +0..+49, then a two-stroke arrowhead in
	/// +50..+53, and returns startIndex + 53. The arc runs left, top, right, so a clockwise
	/// arrowhead belongs on the right end and a counterclockwise one on the left.
	/// </summary>
	public static int drawMomentArrow(VectorLine line, int startIndex, float unitGridPixels, Vector2 basicPoint, bool isClockwise)
	{
		Vector2[] points = new Vector2[5];
		points[0] = new Vector2(-unitGridPixels, 0);
		points[1] = new Vector2(-unitGridPixels * 0.707f, unitGridPixels * 0.707f);
		points[2] = new Vector2(0, unitGridPixels);
		points[3] = new Vector2(unitGridPixels * 0.707f, unitGridPixels * 0.707f);
		points[4] = new Vector2(unitGridPixels, 0);
		GeoTransform.translatePoints(points, basicPoint);
		line.MakeSpline(points, 25, startIndex);
		int index = startIndex + 50;
		if (isClockwise)
		{
			line.points2[index++] = new Vector2(unitGridPixels, 0);
			line.points2[index++] = new Vector2(unitGridPixels * 0.6f, 0.45f * unitGridPixels);
			line.points2[index++] = new Vector2(unitGridPixels, 0);
			line.points2[index++] = new Vector2(unitGridPixels * 1.1f, 0.48f * unitGridPixels);
		}
		else
		{
			line.points2[index++] = new Vector2(-unitGridPixels, 0);
			line.points2[index++] = new Vector2(-unitGridPixels * 0.6f, 0.45f * unitGridPixels);
			line.points2[index++] = new Vector2(-unitGridPixels, 0);
			line.points2[index++] = new Vector2(-unitGridPixels * 1.1f, 0.48f * unitGridPixels);
		}
		// The arrowhead points were written around the origin, so only they are moved here; the
		// spline points were moved before MakeSpline.
		GeoTransform.translateLine(line, startIndex + 50, index - 1, basicPoint);
		return index - 1;
	}

	/// <summary>
	/// Draws a load acting on a member and returns the last slot written. Shapes are built in the
	/// member's local frame, x along the member from load.startScreenPos, and the LocalToGlobal
	/// calls turn them by member.angle into screen space. Temperature writes nothing and returns
	/// startIndex - 1.
	/// </summary>
	public static int drawMemberLoadLines(MemberLoad load, VectorLine line, float unitGridPixels, int startIndex)
	{
		int index = startIndex;
		switch (load.loadType)
		{
			case MemberLoadType.ConcForce:
				unitGridPixels *= 1.1f;
				line.points2[index++] = Vector2.zero;
				line.points2[index++] = new Vector2(-unitGridPixels, 0);
				line.points2[index++] = Vector2.zero;
				line.points2[index++] = new Vector2(-0.35f * unitGridPixels, 0.1f * unitGridPixels);
				line.points2[index++] = Vector2.zero;
				line.points2[index++] = new Vector2(-0.35f * unitGridPixels, -0.1f * unitGridPixels);
				index -= 1;
				// Two rotations apply in order: first the load angle paras[2] within the member
				// frame around the local action point, then the member angle into the screen.
				float angle = load.paras[2];
				if (load.paras[0] < 0)
				{
					angle += Mathf.PI;
				}
				float cos = Mathf.Cos(angle);
				float sin = Mathf.Sin(angle);
				Vector2 localPos = load.getLocalScreenActionPoint(1);
				GeoTransform.translateAndRotateLine(line, startIndex, index, localPos, cos, sin);
				GeoTransform.LocalToGlobalLine(line, startIndex, index, load.startScreenPos, load.member.angle);
				break;
			case MemberLoadType.ConcMoment:
				Vector2[] points = new Vector2[5];
				unitGridPixels /= 3.0f;
				points[0] = new Vector2(-unitGridPixels, 0);
				points[1] = new Vector2(-unitGridPixels * 0.707f, unitGridPixels * 0.707f);
				points[2] = new Vector2(0, unitGridPixels);
				points[3] = new Vector2(unitGridPixels * 0.707f, unitGridPixels * 0.707f);
				points[4] = new Vector2(unitGridPixels, 0);
				Vector2 localPos2 = load.getLocalScreenActionPoint(1);
				GeoTransform.translatePoints(points, localPos2);
				float angle2 = load.member.angle;
				GeoTransform.LocalToGlobalPoints(points, load.startScreenPos, angle2);
				line.MakeSpline(points, 25, startIndex);
				// Arrowhead convention matches drawMomentArrow: a negative paras[0] puts it on the
				// right end. Slots +50..+53, returning startIndex + 53.
				index += 50;
				if (load.paras[0] < 0)
				{
					line.points2[index++] = new Vector2(unitGridPixels, 0);
					line.points2[index++] = new Vector2(unitGridPixels * 0.6f, 0.45f * unitGridPixels);
					line.points2[index++] = new Vector2(unitGridPixels, 0);
					line.points2[index++] = new Vector2(unitGridPixels * 1.1f, 0.48f * unitGridPixels);
				}
				else
				{
					line.points2[index++] = new Vector2(-unitGridPixels, 0);
					line.points2[index++] = new Vector2(-unitGridPixels * 0.6f, 0.45f * unitGridPixels);
					line.points2[index++] = new Vector2(-unitGridPixels, 0);
					line.points2[index++] = new Vector2(-unitGridPixels * 1.1f, 0.48f * unitGridPixels);
				}
				GeoTransform.translateLine(line, startIndex + 50, index - 1, localPos2);
				GeoTransform.LocalToGlobalLine(line, startIndex + 50, index - 1, load.startScreenPos, angle2);
				break;
			case MemberLoadType.UniformLoad:
				unitGridPixels /= 2.0f;
				// paras[1] and paras[2] act as start and end fractions of the member length; with
				// a 200-pixel member and fractions 0.25 and 0.75 the load spans 100 pixels.
				float length = (load.paras[2] - load.paras[1]) * load.member.screenLength;
				// With unitGridPixels already halved the spacing target is a quarter of a grid
				// unit. Example: grid 40 gives half 20 and spacing 10, so 100 pixels give 10
				// intervals of 10 pixels and 11 arrows.
				int templet = getIntervalsNumberOfUniformLoad(unitGridPixels, length);
				float spareLen = length / templet;
				Vector2 relativePoint = load.getLocalScreenActionPoint(1);
				// Each arrow is six slots: a vertical shaft from 0 to unitGridPixels above the
				// local member line and two barbs. Positive loads have the tip on the member;
				// negative ones have the tip at the top, pointing away.
				if (load.paras[0] >= 0)
				{
					for (int i = 0; i < templet + 1; i++)
					{
						int actualIndex = startIndex + i * 6;
						float relativeLen = i * spareLen;
						line.points2[actualIndex] = relativePoint + new Vector2(relativeLen, 0);
						line.points2[actualIndex + 1] = relativePoint + new Vector2(relativeLen, unitGridPixels);
						line.points2[actualIndex + 2] = relativePoint + new Vector2(relativeLen, 0);
						line.points2[actualIndex + 3] = relativePoint + new Vector2(relativeLen - unitGridPixels * 0.1f, unitGridPixels * 0.35f);
						line.points2[actualIndex + 4] = relativePoint + new Vector2(relativeLen, 0);
						line.points2[actualIndex + 5] = relativePoint + new Vector2(relativeLen + unitGridPixels * 0.1f, unitGridPixels * 0.35f);
					}
				}
				else
				{
					for (int i = 0; i < templet + 1; i++)
					{
						int actualIndex = startIndex + i * 6;
						float relativeLen = i * spareLen;
						line.points2[actualIndex] = relativePoint + new Vector2(relativeLen, 0);
						line.points2[actualIndex + 1] = relativePoint + new Vector2(relativeLen, unitGridPixels);
						line.points2[actualIndex + 2] = relativePoint + new Vector2(relativeLen, unitGridPixels);
						line.points2[actualIndex + 3] = relativePoint + new Vector2(relativeLen - unitGridPixels * 0.1f, unitGridPixels * 0.65f);
						line.points2[actualIndex + 4] = relativePoint + new Vector2(relativeLen, unitGridPixels);
						line.points2[actualIndex + 5] = relativePoint + new Vector2(relativeLen + unitGridPixels * 0.1f, unitGridPixels * 0.65f);
					}
				}
				// Arrows used templet + 1 blocks of six, up to startIndex + 6·templet + 5; the top
				// edge line takes the next two slots. With 10 intervals: arrows +0..+65, top line
				// +66..+67, return startIndex + 67.
				index += 7 + templet * 6;

				line.points2[index - 1] = relativePoint + new Vector2(0, unitGridPixels);
				line.points2[index] = relativePoint + new Vector2(length, unitGridPixels);
				GeoTransform.LocalToGlobalLine(line, startIndex, index, load.startScreenPos, load.member.angle);
				break;
			case MemberLoadType.Temperature:
				index -= 1;
				break;
		}
		return index;
	}

	/// <summary>
	/// Number of arrow intervals for a uniform load, the load length over half the given size
	/// truncated to an integer, clamped to 2..30 so very short loads still get three arrows and
	/// long ones at most 31.
	/// </summary>
	private static int getIntervalsNumberOfUniformLoad(float unitGridPixels, float loadLen)
	{
		int result = (int)(loadLen / (unitGridPixels / 2));
		if (result < 2)
		{
			return 2;
		}
		if (result > 30)
		{
			return 30;
		}
		return result;
	}

	/// <summary>
	/// Crosshair of half-size guideCrossPixels at focus plus a circle 3 pixels larger, 4 + 50 slots
	/// ending at startIndex + 53; colour and a 3-pixel width are set over that whole range.
	/// </summary>
	public static int drawObserveCross(VectorLine guideLine, int startIndex, Vector2 focus)
	{
		int index = startIndex;
		guideLine.points2[index++] = new Vector2(focus.x - InterfaceClass.SettingParas.guideCrossPixels, focus.y);
		guideLine.points2[index++] = new Vector2(focus.x + InterfaceClass.SettingParas.guideCrossPixels, focus.y);
		guideLine.points2[index++] = new Vector2(focus.x, focus.y - InterfaceClass.SettingParas.guideCrossPixels);
		guideLine.points2[index++] = new Vector2(focus.x, focus.y + InterfaceClass.SettingParas.guideCrossPixels);
		guideLine.MakeCircle((Vector3)focus, InterfaceClass.SettingParas.guideCrossPixels + 3, 25, 0, index);

		guideLine.MySetColor(InterfaceClass.SettingParas.guideLineColor, startIndex, index + 49);
		guideLine.MySetWidth(3.0f, startIndex, index + 49);
		return index + 49;
	}

	/// <summary>
	/// One 25-segment circle of radius guideCirclePixels around the given point in 50 slots,
	/// returning startIndex + 49.
	/// </summary>
	public static int drawMemberEndCircle(VectorLine guideLine, int startIndex, float nearstFocusX, float nearstFocusY)
	{
		guideLine.MakeCircle((Vector3)(new Vector2(nearstFocusX, nearstFocusY)), InterfaceClass.SettingParas.guideCirclePixels, 25, 0, startIndex);
		guideLine.MySetColor(InterfaceClass.SettingParas.guideLineColor, startIndex, startIndex + 49);
		guideLine.MySetWidth(3.0f, startIndex, startIndex + 49);
		return startIndex + 49;
	}

	/// <summary>
	/// Overlays the member's two end positions as one segment at twice the normal line width;
	/// returns startIndex + 1.
	/// </summary>
	public static int drawMemberSelected(VectorLine guideLine, int startIndex, DrawMember selectedMember)
	{
		int index = startIndex;
		guideLine.points2[index] = selectedMember.startVertex.screenPos;
		guideLine.points2[++index] = selectedMember.endVertex.screenPos;
		guideLine.MySetColor(InterfaceClass.SettingParas.guideLineColor, startIndex, index);
		guideLine.MySetWidth(InterfaceClass.SettingParas.lineWidth * 2, startIndex, index);
		return index;
	}

	/// <summary>
	/// Four slots forming a cross at the given grid point at 1.5 times line width; returns
	/// startIndex + 3.
	/// </summary>
	public static int drawGridCross(VectorLine guideLine, int startIndex, float nearstFocusX, float nearstFocusY)
	{
		int index = startIndex;
		guideLine.points2[index] = new Vector2(nearstFocusX - InterfaceClass.SettingParas.guideCrossPixels, nearstFocusY);
		guideLine.points2[++index] = new Vector2(nearstFocusX + InterfaceClass.SettingParas.guideCrossPixels, nearstFocusY);
		guideLine.points2[++index] = new Vector2(nearstFocusX, nearstFocusY - InterfaceClass.SettingParas.guideCrossPixels);
		guideLine.points2[++index] = new Vector2(nearstFocusX, nearstFocusY + InterfaceClass.SettingParas.guideCrossPixels);
		guideLine.MySetColor(InterfaceClass.SettingParas.guideLineColor, startIndex, index);
		guideLine.MySetWidth(InterfaceClass.SettingParas.lineWidth * 1.5f, startIndex, index);
		return index;
	}

	/// <summary>
	/// Draws a dimension line for a member still being drawn, from lastVertex to the focus point.
	/// In a local frame with x along that direction, extension lines rise at both ends from y = 6
	/// to half a grid unit plus 6, and a double-arrowed dimension line runs at a quarter grid unit
	/// plus 6; with grid 40 these are 26 and 16. The 18 slots are then rotated by the atan2 angle
	/// and placed at lastVertex; returns startIndex + 17.
	/// </summary>
	public static int drawVirtualMemberLine(VectorLine helpLine, int startIndex, DrawVertex lastVertex, float xFocus, float yFocus, float unitGridPixels)
	{
		float linearS = (unitGridPixels / 4) + 6;
		unitGridPixels = (unitGridPixels / 2) + 6;
		int index = startIndex;
		float itemLen = MathTools.sqrtQuadSum((xFocus - lastVertex.screenX), (yFocus - lastVertex.screenY));
		//basic
		helpLine.points2[index] = new Vector2(0, 6);
		helpLine.points2[++index] = new Vector2(0, unitGridPixels);

		helpLine.points2[++index] = new Vector2(itemLen, 6);
		helpLine.points2[++index] = new Vector2(itemLen, unitGridPixels);

		// Each end marker is two 5-pixel barbs and a short bar at x = 5 or itemLen - 5; the final
		// pair of slots draws the shaft joining the two bars.
		helpLine.points2[++index] = new Vector2(0, linearS);              //start linear
		helpLine.points2[++index] = new Vector2(5, linearS + 5);
		helpLine.points2[++index] = new Vector2(0, linearS);
		helpLine.points2[++index] = new Vector2(5, linearS - 5);
		helpLine.points2[++index] = new Vector2(5, linearS + 5);
		helpLine.points2[++index] = new Vector2(5, linearS - 5);
		helpLine.points2[++index] = new Vector2(itemLen, linearS);        //end linear
		helpLine.points2[++index] = new Vector2(itemLen - 5, linearS + 5);
		helpLine.points2[++index] = new Vector2(itemLen, linearS);
		helpLine.points2[++index] = new Vector2(itemLen - 5, linearS - 5);
		helpLine.points2[++index] = new Vector2(itemLen - 5, linearS + 5);
		helpLine.points2[++index] = new Vector2(itemLen - 5, linearS - 5);
		helpLine.points2[++index] = new Vector2(5, linearS);
		helpLine.points2[++index] = new Vector2(itemLen - 5, linearS);

		float angle = Mathf.Atan2((yFocus - lastVertex.screenY), (xFocus - lastVertex.screenX));
		GeoTransform.LocalToGlobalLine(helpLine, startIndex, index, lastVertex.screenPos, angle);
		return index;
	}

	/// <summary>
	/// Draws a bending-moment diagram along a member. internalMs holds drawSteps + 1 samples from
	/// start to end; values are negated before scaling, so positive moments plot on the member's
	/// local -y side. The end ordinates and, when filling, nine hatch lines go first; the curve
	/// follows as a spline with drawSteps / 2 segments, which fills drawSteps slots.
	/// </summary>
	public static int drawMoment(VectorLine line, double[] internalMs, int startIndex, DrawMember member, float scale)
	{
		int index = startIndex;
		float len = member.screenLength;
		float mY = (float)(internalMs[0] * -1) * scale;

		line.points2[index++] = new Vector2(0, 0);
		line.points2[index++] = new Vector2(0, mY);

		mY = (float)(internalMs[InterfaceClass.SettingParas.drawSteps] * -1) * scale;
		line.points2[index++] = new Vector2(len, 0);
		line.points2[index++] = new Vector2(len, mY);
		if (InterfaceClass.SettingParas.isFilling)
		{
			// Integer division picks every spare-th sample while the hatch positions are fixed
			// tenths of the length, so samples and positions line up only when drawSteps is a
			// multiple of 10.
			int spare = InterfaceClass.SettingParas.drawSteps / 10;
			float intervalLen = len * 0.1f;
			for (int i = 1; i <= 9; i++)
			{
				float currentM = (float)(internalMs[i * spare] * -1) * scale;
				line.points2[index++] = new Vector2(intervalLen * i, 0);
				line.points2[index++] = new Vector2(intervalLen * i, currentM);
			}
		}

		float intervalLength = len / InterfaceClass.SettingParas.drawSteps;
		Vector2[] points = new Vector2[InterfaceClass.SettingParas.drawSteps + 1];
		for (int i = 0; i <= InterfaceClass.SettingParas.drawSteps; i++)
		{
			float currentM = (float)(internalMs[i] * -1) * scale;
			points[i] = new Vector2(i * intervalLength, currentM);
		}
		// The ordinate lines and the spline points are moved into screen space separately, because
		// MakeSpline writes its result from points that are already global.
		GeoTransform.LocalToGlobalLine(line, startIndex, index - 1, member.startVertex.screenPos, member.angle);
		GeoTransform.LocalToGlobalPoints(points, member.startVertex.screenPos, member.angle);
		line.MakeSpline(points, InterfaceClass.SettingParas.drawSteps / 2, index, false);
		// Example with drawSteps 100 and filling on: ordinates and hatching use +0..+21, the
		// spline +22..+121, and the return is startIndex + 121.
		int endIndex = index + InterfaceClass.SettingParas.drawSteps - 1;
		return endIndex;
	}

	/// <summary>
	/// Draws a piecewise axial-force outline. Each row of Fs is a (fraction along the member,
	/// value) pair. Every sample is stored twice so the line's point pairs chain into one path:
	/// (0,0) to the first sample, sample to sample, and the last sample back to (L,0). With n rows
	/// this is 2n + 2 slots, plus 18 when filling.
	/// </summary>
	public static int drawAxialForce(VectorLine forceLine, double[,] Fs, int startIndex, DrawMember currentMember, float drawScale)
	{
		int index = startIndex;
		float currentLen = currentMember.screenLength;
		forceLine.points2[index++] = new Vector2(0, 0);
		for (int i = 0; i < Fs.GetLength(0); i++)
		{
			forceLine.points2[index++] = new Vector2((float)(Fs[i, 0] * currentLen), (drawScale * (float)Fs[i, 1]));
			forceLine.points2[index++] = new Vector2((float)(Fs[i, 0] * currentLen), (drawScale * (float)Fs[i, 1]));
		}
		forceLine.points2[index++] = new Vector2(currentLen, 0);
		if (InterfaceClass.SettingParas.isFilling)
		{
			// Hatch positions are i / (drawSteps / 10) of the length, tenths when drawSteps is
			// 100; their heights come from MathTools.getValueInInterval over Fs.
			float interpolationIntervals = InterfaceClass.SettingParas.drawSteps / 10;
			for (int i = 1; i <= 9; i++)
			{
				float xScale = (float)i / interpolationIntervals;

				float value = MathTools.getValueInInterval(Fs, xScale) * drawScale;
				forceLine.points2[index++] = new Vector2(currentLen * i / interpolationIntervals, 0);
				forceLine.points2[index++] = new Vector2(currentLen * i / interpolationIntervals, value);
			}
		}
		index -= 1;
		GeoTransform.LocalToGlobalLine(forceLine, startIndex, index, currentMember.startVertex.screenPos, currentMember.angle);
		return index;
	}

	/// <summary>
	/// Same outline as drawAxialForce, but the hatch heights are taken from fills[1..9] at fixed
	/// tenths of the length instead of from Fs, so fills needs at least ten entries.
	/// </summary>
	public static int drawShear(VectorLine forceLine, double[,] Fs, int startIndex, DrawMember currentMember, float drawScale, double[] fills)
	{
		int index = startIndex;
		float currentLen = currentMember.screenLength;
		forceLine.points2[index++] = new Vector2(0, 0);
		for (int i = 0; i < Fs.GetLength(0); i++)
		{
			forceLine.points2[index++] = new Vector2((float)(Fs[i, 0] * currentLen), (drawScale * (float)Fs[i, 1]));
			forceLine.points2[index++] = new Vector2((float)(Fs[i, 0] * currentLen), (drawScale * (float)Fs[i, 1]));
		}
		forceLine.points2[index++] = new Vector2(currentLen, 0);
		if (InterfaceClass.SettingParas.isFilling)
		{
			float interpolationIntervals = 10;
			float intervalLen = currentLen / 10;
			for (int i = 1; i <= interpolationIntervals - 1; i++)
			{
				float value = (float)fills[i] * drawScale;
				forceLine.points2[index++] = new Vector2(intervalLen * i, 0);
				forceLine.points2[index++] = new Vector2(intervalLen * i, value);
			}
		}
		index -= 1;
		GeoTransform.LocalToGlobalLine(forceLine, startIndex, index, currentMember.startVertex.screenPos, currentMember.angle);
		return index;
	}

	/// <summary>
	/// Draws the deflected shape from 21 samples. disps[i, 0] is added to the undeformed position
	/// i·L/20 along the member and disps[i, 1] becomes the local offset, both multiplied by scale.
	/// The spline of drawSteps / 2 segments fills drawSteps slots, so the return is startIndex +
	/// drawSteps - 1.
	/// </summary>
	public static int drawDisp(VectorLine line, double[,] disps, int startIndex, DrawMember member, float scale)
	{
		float initialLen = member.screenLength / 20;
		Vector2[] points = new Vector2[21];
		for (int i = 0; i <= 20; i++)
		{
			float x = (float)disps[i, 0] * scale + initialLen * i;
			float y = (float)disps[i, 1] * scale;
			points[i] = new Vector2(x, y);
		}
		GeoTransform.LocalToGlobalPoints(points, member.startVertex.screenPos, member.angle);
		line.MakeSpline(points, InterfaceClass.SettingParas.drawSteps / 2, startIndex, false);
		return startIndex - 1 + InterfaceClass.SettingParas.drawSteps;
	}

	/// <summary>
	/// Same layout and slot count as drawMoment, but without negating the values, so positive
	/// ordinates plot on the local +y side.
	/// </summary>
	public static int drawInfluenceLine(VectorLine line, double[] internalFs, int startIndex, DrawMember member, float scale)
	{
		int index = startIndex;
		float len = member.screenLength;
		float mY = (float)(internalFs[0]) * scale;

		line.points2[index++] = new Vector2(0, 0);
		line.points2[index++] = new Vector2(0, mY);

		mY = (float)(internalFs[InterfaceClass.SettingParas.drawSteps]) * scale;
		line.points2[index++] = new Vector2(len, 0);
		line.points2[index++] = new Vector2(len, mY);
		if (InterfaceClass.SettingParas.isFilling)
		{
			int spare = InterfaceClass.SettingParas.drawSteps / 10;
			float intervalLen = len * 0.1f;
			for (int i = 1; i <= 9; i++)
			{
				float currentM = (float)(internalFs[i * spare]) * scale;
				line.points2[index++] = new Vector2(intervalLen * i, 0);
				line.points2[index++] = new Vector2(intervalLen * i, currentM);
			}
		}

		float intervalLength = len / InterfaceClass.SettingParas.drawSteps;
		Vector2[] points = new Vector2[InterfaceClass.SettingParas.drawSteps + 1];
		for (int i = 0; i <= InterfaceClass.SettingParas.drawSteps; i++)
		{
			float currentM = (float)(internalFs[i]) * scale;
			points[i] = new Vector2(i * intervalLength, currentM);
		}
		GeoTransform.LocalToGlobalLine(line, startIndex, index - 1, member.startVertex.screenPos, member.angle);
		GeoTransform.LocalToGlobalPoints(points, member.startVertex.screenPos, member.angle);
		line.MakeSpline(points, InterfaceClass.SettingParas.drawSteps / 2, index, false);
		int endIndex = index - 1 + InterfaceClass.SettingParas.drawSteps;
		return endIndex;
	}
	#endregion//services

	#region Reinforcement
	/// <summary>
	/// Overload of drawAxialForce for a segment given by two screen points and an explicit angle
	/// instead of a member. Here the hatch loop draws drawSteps / 10 - 1 lines, which is nine when
	/// drawSteps is 100.
	/// </summary>
	public static int drawAxialForce(VectorLine forceLine, double[,] Fs, int startIndex, Vector2 v1, Vector2 v2, float angle, float drawScale)
	{
		int index = startIndex;
		float currentLen = Vector2.Distance(v1, v2);
		forceLine.points2[index++] = new Vector2(0, 0);
		for (int i = 0; i < Fs.GetLength(0); i++)
		{
			forceLine.points2[index++] = new Vector2((float)(Fs[i, 0] * currentLen), (drawScale * (float)Fs[i, 1]));
			forceLine.points2[index++] = new Vector2((float)(Fs[i, 0] * currentLen), (drawScale * (float)Fs[i, 1]));
		}
		forceLine.points2[index++] = new Vector2(currentLen, 0);
		if (InterfaceClass.SettingParas.isFilling)
		{
			float interpolationIntervals = InterfaceClass.SettingParas.drawSteps / 10;
			for (int i = 1; i <= interpolationIntervals - 1; i++)
			{
				float xScale = (float)i / interpolationIntervals;

				float value = MathTools.getValueInInterval(Fs, xScale) * drawScale;
				forceLine.points2[index++] = new Vector2(currentLen * i / interpolationIntervals, 0);
				forceLine.points2[index++] = new Vector2(currentLen * i / interpolationIntervals, value);
			}
		}
		index -= 1;
		GeoTransform.LocalToGlobalLine(forceLine, startIndex, index, v1, angle);
		return index;
	}

	/// <summary>
	/// Overload of drawShear for a segment between v1 and v2 at the given angle; the hatch heights
	/// come from fills[1..9] at tenths of the length.
	/// </summary>
	public static int drawShear(VectorLine forceLine, double[,] Fs, int startIndex, Vector2 v1, Vector2 v2, float angle, float drawScale, double[] fills)
	{
		int index = startIndex;
		float currentLen = Vector2.Distance(v1, v2);
		forceLine.points2[index++] = new Vector2(0, 0);
		for (int i = 0; i < Fs.GetLength(0); i++)
		{
			forceLine.points2[index++] = new Vector2((float)(Fs[i, 0] * currentLen), (drawScale * (float)Fs[i, 1]));
			forceLine.points2[index++] = new Vector2((float)(Fs[i, 0] * currentLen), (drawScale * (float)Fs[i, 1]));
		}
		forceLine.points2[index++] = new Vector2(currentLen, 0);
		if (InterfaceClass.SettingParas.isFilling)
		{
			for (int i = 1; i <= 9; i++)
			{
				float value = (float)fills[i] * drawScale;
				forceLine.points2[index++] = new Vector2(currentLen * i / 10, 0);
				forceLine.points2[index++] = new Vector2(currentLen * i / 10, value);
			}
		}
		index -= 1;
		GeoTransform.LocalToGlobalLine(forceLine, startIndex, index, v1, angle);
		return index;
	}

	/// <summary>
	/// Overload of drawMoment with a fixed 11 samples (internalMs[0..10]) and no use of drawSteps.
	/// The curve is a 10-segment spline of 20 slots starting after the ordinates, so index + 11 + 8
	/// is its last slot, index + 19. With filling on the return is startIndex + 41.
	/// </summary>
	public static int drawMoment(VectorLine line, double[] internalMs, int startIndex, Vector2 v1, Vector2 v2, float angle, float scale)
	{
		int index = startIndex;
		float len = Vector2.Distance(v1, v2);
		float mY = (float)(internalMs[0] * -1) * scale;
		line.points2[index++] = new Vector2(0, 0);
		line.points2[index++] = new Vector2(0, mY);
		mY = (float)(internalMs[10] * -1) * scale;
		line.points2[index++] = new Vector2(len, 0);
		line.points2[index++] = new Vector2(len, mY);
		if (InterfaceClass.SettingParas.isFilling)
		{
			float intervalLen = len * 0.1f;
			for (int i = 1; i <= 9; i++)
			{
				float currentM = (float)(internalMs[i] * -1) * scale;
				line.points2[index++] = new Vector2(intervalLen * i, 0);
				line.points2[index++] = new Vector2(intervalLen * i, currentM);
			}
		}
		float intervalLength = (len / 10);
		Vector2[] points = new Vector2[11];
		for (int i = 0; i <= 10; i++)
		{
			float currentM = (float)(internalMs[i] * -1) * scale;
			points[i] = new Vector2(i * intervalLength, currentM);
		}
		GeoTransform.LocalToGlobalLine(line, startIndex, index - 1, v1, angle);
		GeoTransform.LocalToGlobalPoints(points, v1, angle);
		line.MakeSpline(points, 10, index, false);
		return index + 11 + 8;
	}
	#endregion
}
