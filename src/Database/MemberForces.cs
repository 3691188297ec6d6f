/*
 * Turns the per-element results of a PostMethod into screen drawings over the model's members. One
 * shared Vectrosity polyline holds a diagram for every member, and ForceLabel objects show chosen
 * values. An initialization method must run first: it fills forces with one MemberForce per member
 * and sets the static type and the static maxValue that fixes the scale. Draw or
 * DrawForForceMethod then picks the diagram by that type, and the overloads taking elemNoOfMember
 * map each drawn member to an element number and skip members whose entry is negative. A second
 * constructor instead holds a given list of forces, drawn as arrows or arcs at vertices by
 * DrawReaction, and destroyForces releases labels and lines and resets maxValue.
 */
using UnityEngine;
using System.Collections.Generic;
using Vectrosity;
using Transition;
using AlgorithmUsingPostMethod;

namespace Database
{
    public class MemberForces
    {
        /// <summary>
        /// One arrow-capped line per force, created only by the list constructor; it stays null for
        /// an instance from the first constructor, which is why destroyForces checks it before
        /// destroying.
        /// </summary>
        private VectorLine[] lines;

        public PostMethod postMethod;
        /// <summary>
        /// With the first constructor, index i matches member i of gameManager.drawMembers. Entries
        /// stay null until an initialization method fills them, and the elemNoOfMember overloads
        /// leave entries with a negative number untouched.
        /// </summary>
        public MemberForce[] forces;
        /// <summary>
        /// Single polyline carrying all members' diagrams, numLinePoints long; member i owns the
        /// block of drawActualSteps points starting at i * drawActualSteps, so blocks never
        /// overlap.
        /// </summary>
        public VectorLine forceLine;
        /// <summary>
        /// Static, so shared by every instance: the last initialization method called, or the list
        /// constructor (which sets R), decides which diagram both draw methods make.
        /// </summary>
        public static CalculationType type;
        /// <summary>
        /// Static largest magnitude found by the last initialization; the draw methods divide
        /// drawForcePixels by it, so a value of that size is drawn drawForcePixels long.
        /// destroyForces sets it back to 0.
        /// </summary>
        public static float maxValue;

        /// <summary>
        /// Sizes forces to the number of drawn members with every entry null, so an initialization
        /// method must run before Draw, which walks every entry. The line is half the setting's
        /// lineWidth wide.
        /// </summary>
        public MemberForces(PostMethod postMethod)
        {
            this.postMethod = postMethod;
            forces = new MemberForce[gameManager.drawMembers.numMember];
            forceLine = new VectorLine("ForceLine", new List<Vector2>(), InterfaceClass.SettingParas.genericTexture, InterfaceClass.SettingParas.lineWidth / 2);
            forceLine.color = (new Color(0, 0.55f, 0.792f, 0.9f));
        }

        /// <summary>
        /// Holds a prepared list of forces for DrawReaction, each with its own blue line twice the
        /// setting's lineWidth and an arrow end cap; forceLine is not created here. lines is sized
        /// after forces is set because numForces reads forces.Length.
        /// </summary>
        public MemberForces(PostMethod postMethod, List<MemberForce> forcesList)
        {
            MemberForces.type = CalculationType.R;
            this.postMethod = postMethod;
            forces = forcesList.ToArray();
            lines = new VectorLine[numForces];
            for (int i = 0; i < numForces; i++)
            {
                lines[i] = new VectorLine("ReactionLine" + i, new List<Vector2>(), InterfaceClass.SettingParas.arrowTexture, InterfaceClass.SettingParas.lineWidth * 2);
                lines[i].color = (Color.blue);
                lines[i].endCap = "arrow";
            }
        }

        /// <summary>
        /// Shortcut to the static GameManager instance, read on every use.
        /// </summary>
        private GameManager gameManager
        {
            get { return GameManager.gameManager; }
        }

        /// <summary>
        /// Example: 3 entries and drawActualSteps 50 give 150 points, one fixed block per member.
        /// </summary>
        public int numLinePoints
        {
            get { return forces.Length * InterfaceClass.SettingParas.drawActualSteps; }
        }

        public int numForces
        {
            get { return forces.Length; }
        }
       
        /// <summary>
        /// Scales so that maxValue spans drawForcePixels; for example, drawForcePixels 100 and
        /// maxValue 25 give 4 pixels per unit. It then shows or hides every label, choosing moment
        /// or plain placement, parallel or not, resizes forceLine to one block per member, fills it
        /// by type and draws it once. info is used only by the Influence case.
        /// </summary>
        public void Draw(float unitGridPixels, InfluenceInfo info)
        {
            float drawScale = InterfaceClass.SettingParas.drawForcePixels / MemberForces.maxValue;
            // When maxValue counts as zero for drawing, as when no value was found, the scale
            // divides by 1000 instead of maxValue.
            if (MathTools.isEqualDrawZero(maxValue))
            {
                drawScale = InterfaceClass.SettingParas.drawForcePixels / 1000;
            }

            if (InterfaceClass.SettingParas.isShowForceLabel)
            {
                this.setLabelsActive(true);
                if (InterfaceClass.SettingParas.isForceValueParallel)
                {
                    if (MemberForces.type == CalculationType.M)
                    {
                        foreach (MemberForce memberForce in forces)
                        {
                            memberForce.showMomentLabelParalleled(drawScale, unitGridPixels);
                        }
                    }
                    else
                    {
                        foreach (MemberForce memberForce in forces)
                        {
                            memberForce.showLabelParalleled(drawScale, unitGridPixels);
                        }
                    }
                }
                else
                {
                    if (MemberForces.type == CalculationType.M)
                    {
                        foreach (MemberForce memberForce in forces)
                        {
                            memberForce.showMomentLabel(drawScale, unitGridPixels);
                        }
                    }
                    else
                    {
                        foreach (MemberForce memberForce in forces)
                        {
                            memberForce.showLabel(drawScale, unitGridPixels);
                        }
                    }
                }
            }
            else
            {
                this.setLabelsActive(false);
            }

            // Resizing before any fill lets each draw method write any index below numLinePoints;
            // a type with no case writes nothing before forceLine.Draw.
            forceLine.Resize(this.numLinePoints);
            switch (MemberForces.type)
            {
                case CalculationType.M:
                    this.DrawMoment(drawScale);
                    break;
                case CalculationType.N:
                    this.DrawAxialForce(drawScale);
                    break;
                case CalculationType.V:
                    this.DrawShear(drawScale);
                    break;
                case CalculationType.S:
                    this.DrawDisp(drawScale);
                    break;
                case CalculationType.Influence:
                    this.DrawInfluenceLine(drawScale, info);
                    break;
                default:
                    break;
            }
            forceLine.Draw();

        }

        private void DrawMoment(float drawScale)
        {
            // Elements are numbered from 1 in PostMethod, so block i is filled from element i + 1.
            int num = postMethod.numElement;

            //绘制弯矩图
            for (int i = 0; i < num; i++)
            {
                int pos0 = i * InterfaceClass.SettingParas.drawActualSteps;
                // The curve uses drawSteps samples, while momentInitialization finds its labels
                // from calculateSteps samples.
                double[] momentInMemb = postMethod.getInternalMomentForStep(i + 1, InterfaceClass.SettingParas.drawSteps);
                // DrawTools writes member i's curve starting at pos0 and returns posHead; the rest
                // of the block up to pos0 + drawActualSteps - 1 goes to resetLines. Example:
                // drawActualSteps 50 and i 2 give pos0 100; posHead 130 sends 131 to 149.
                int posHead = DrawTools.drawMoment(forceLine, momentInMemb, pos0, forces[i].member, drawScale);
                DrawTools.resetLines(this.forceLine, posHead + 1, pos0 + InterfaceClass.SettingParas.drawActualSteps - 1);
            }
        }

        /// <summary>
        /// Same block layout as DrawMoment, filled from the axial table given by
        /// getInternalAxialForceForStep, which takes no step count.
        /// </summary>
        private void DrawAxialForce(float drawScale)
        {
            int num = postMethod.numElement;

            //绘制轴力图
            for (int i = 0; i < num; i++)
            {
                DrawMember member = forces[i].member;
                int pos0 = i * InterfaceClass.SettingParas.drawActualSteps;
                double[,] axis = postMethod.getInternalAxialForceForStep(i + 1);
                int posHead = DrawTools.drawAxialForce(forceLine, axis, pos0, member, drawScale);
                DrawTools.resetLines(this.forceLine, posHead + 1, pos0 + InterfaceClass.SettingParas.drawActualSteps - 1);
            }
        }

        /// <summary>
        /// DrawTools gets both the shear table and cps, a second sample of 10 steps from the
        /// overload that takes a step count.
        /// </summary>
        private void DrawShear(float drawScale)
        {
            int num = postMethod.numElement;

            //绘制剪力图
            for (int i = 0; i < num; i++)
            {
                DrawMember member = forces[i].member;
                int pos0 = i * InterfaceClass.SettingParas.drawActualSteps;
                double[,] Shear = postMethod.getInternalShearForStep(i + 1);
                double[] cps = postMethod.getInternalShearForStep(i + 1, 10);
                int posHead = DrawTools.drawShear(forceLine, Shear, pos0, member, drawScale, cps);
                DrawTools.resetLines(this.forceLine, posHead + 1, pos0 + InterfaceClass.SettingParas.drawActualSteps - 1);
            }
        }

        /// <summary>
        /// The vertex index is read from each force's first label, and that label's sign picks the
        /// direction. forceType 1 draws a horizontal segment, 2 a vertical one and any other value
        /// a half-circle arc; the label is then placed at posOfLabel or hidden.
        /// </summary>
        public void DrawReaction(DrawVertices vertices)
        {
            
            for (int i = 0; i < this.numForces; i++)
            {
                // pos is cast to int, so it must hold a whole index within vertices.vertices.
                int vIndex = (int)forces[i].labels[0].pos;
                DrawVertex vertex = vertices.vertices[vIndex];
                ForceLabel label = forces[i].labels[0];
                Vector2 posOfLabel = Vector2.zero;

                // Radius of the arc case: half of drawForcePixels.
                float length = InterfaceClass.SettingParas.drawForcePixels / 2;
                if (forces[i].forceType == 1)
                {
                    lines[i].Resize(2);
                    // For a negative value the segment lies right of the vertex, from
                    // drawForcePixels to twice that, for example x+60 to x+120 with 60 pixels, and
                    // the label sits 20 pixels up at the far end. A positive or zero value mirrors
                    // this to the left.
                    if (label.value < 0)
                    {
                        lines[i].points2[0] = vertex.screenPos + new Vector2(InterfaceClass.SettingParas.drawForcePixels, 0);
                        lines[i].points2[1] = vertex.screenPos + new Vector2(InterfaceClass.SettingParas.drawForcePixels * 2, 0);
                        posOfLabel = vertex.screenPos + new Vector2(InterfaceClass.SettingParas.drawForcePixels * 2, 20);
                    }
                    else
                    {
                        lines[i].points2[0] = vertex.screenPos + new Vector2(-InterfaceClass.SettingParas.drawForcePixels, 0);
                        lines[i].points2[1] = vertex.screenPos + new Vector2(-InterfaceClass.SettingParas.drawForcePixels * 2, 0);
                        posOfLabel = vertex.screenPos + new Vector2(-InterfaceClass.SettingParas.drawForcePixels * 2, 20);
                    }
                }
                else if (forces[i].forceType == 2)
                {
                    lines[i].Resize(2);
                    // The segment lies below the vertex, between drawForcePixels and twice that;
                    // the sign only swaps the two points, which reverses the line's direction. In
                    // both cases the label sits 50 pixels right, 1.2 times drawForcePixels below.
                    if (label.value < 0)
                    {
                        lines[i].points2[0] = vertex.screenPos + new Vector2(0, -InterfaceClass.SettingParas.drawForcePixels * 2);
                        lines[i].points2[1] = vertex.screenPos + new Vector2(0, -InterfaceClass.SettingParas.drawForcePixels);
                        posOfLabel = vertex.screenPos + new Vector2(50, -InterfaceClass.SettingParas.drawForcePixels * 1.2f);
                    }
                    else
                    {
                        lines[i].points2[0] = vertex.screenPos + new Vector2(0, -InterfaceClass.SettingParas.drawForcePixels);
                        lines[i].points2[1] = vertex.screenPos + new Vector2(0, -InterfaceClass.SettingParas.drawForcePixels * 2);
                        posOfLabel = vertex.screenPos + new Vector2(50, -InterfaceClass.SettingParas.drawForcePixels * 1.2f);
                    }
                }
                else
                {
                    // Room for the spline that MakeSpline builds from the nine control points.
                    lines[i].Resize(50);
                    if (label.value < 0)
                    {
                        // Nine points on a half circle of radius length at 0°, 30°, 45°, 60°, 90°
                        // and on to 180°, centred 10 pixels above the vertex and listed right to
                        // left. For example, length 30 starts at (30, 10), tops at (0, 40) and
                        // ends at (-30, 10) from the vertex.
                        Vector2[] points = {new Vector2(length , 10) + vertex.screenPos, 
                                                new Vector2(0.866f * length , 0.5f * length + 10) + vertex.screenPos,
                                                new Vector2(0.707f * length , 0.707f * length + 10) + vertex.screenPos,
                                                new Vector2(0.5f * length , 0.866f * length + 10) + vertex.screenPos,
                                                new Vector2(0 , length + 10) + vertex.screenPos,
                                                new Vector2(-0.5f * length , 0.866f * length + 10) + vertex.screenPos,
                                                new Vector2(-0.707f * length , 0.707f * length + 10) + vertex.screenPos,
                                                new Vector2(-0.866f * length , 0.5f * length + 10) + vertex.screenPos,
                                                new Vector2(-length , 10) + vertex.screenPos};

                        lines[i].MakeSpline(points);
                        // The label sits at 0.4 of the radius above the vertex, under the arc's
                        // top.
                        posOfLabel = vertex.screenPos + new Vector2(0, length * 0.4f);
                    }
                    else
                    {
                        // The same half circle listed left to right, so the spline runs the other
                        // way round.
                        Vector2[] points = {new Vector2(-length , 10) + vertex.screenPos, 
                                                new Vector2(-0.866f * length , 0.5f * length + 10) + vertex.screenPos,
                                                new Vector2(-0.707f * length , 0.707f * length + 10) + vertex.screenPos,
                                                new Vector2(-0.5f * length , 0.866f * length + 10) + vertex.screenPos,
                                                new Vector2(0 , length + 10) + vertex.screenPos,
                                                new Vector2(0.5f * length , 0.866f * length + 10) + vertex.screenPos,
                                                new Vector2(0.707f * length , 0.707f * length + 10) + vertex.screenPos,
                                                new Vector2(0.866f * length , 0.5f * length + 10) + vertex.screenPos,
                                                new Vector2(length , 10) + vertex.screenPos};

                        lines[i].MakeSpline(points);
                        posOfLabel = vertex.screenPos + new Vector2(0, length * 0.4f);
                    }
                }
                lines[i].Draw();


                if (InterfaceClass.SettingParas.isShowForceLabel)
                {
                    label.label.SetActive(true);
                    Vector3 posThree;
                    // Converts the screen point to a world position on the canvas plane seen by
                    // the UI camera, so the label's transform lands over that point.
                    RectTransformUtility.ScreenPointToWorldPointInRectangle(GameManager.gameManager.canvasTransform, posOfLabel, GameManager.gameManager.UICamera, out posThree);
                    label.label.transform.position = posThree;
                }
                else
                {
                    label.label.SetActive(false);
                }
            }
        }

        /// <summary>
        /// For each element, samples 21 points at fractions 0, 0.05 and on to 1.0 along it. Column
        /// 0 holds component 1 and column 1 holds component 2 of getLocalDisplacementByIntergral,
        /// each taken with calculateSteps steps; the block layout matches DrawMoment.
        /// </summary>
        private void DrawDisp(float drawScale)
        {
            int num = postMethod.numElement;
            //绘制变形图

            for (int i = 0; i < num; i++)
            {
                int pos0 = i * InterfaceClass.SettingParas.drawActualSteps;
                double[,] Disp = new double[21, 2];
                for (int j = 0; j <= 20; j++)
                {
                    // j * 0.05 reaches 1.0 at j = 20, the element's far end.
                    Disp[j, 0] = postMethod.getLocalDisplacementByIntergral(1, i + 1, j * 0.05, InterfaceClass.SettingParas.calculateSteps);
                    Disp[j, 1] = postMethod.getLocalDisplacementByIntergral(2, i + 1, j * 0.05, InterfaceClass.SettingParas.calculateSteps);
                }
                int posHead = DrawTools.drawDisp(forceLine, Disp, pos0, forces[i].member, drawScale);
                DrawTools.resetLines(this.forceLine, posHead + 1, pos0 + InterfaceClass.SettingParas.drawActualSteps - 1);
            }
        }

        /// <summary>
        /// With info.isSupport, values come from getInfluencialSupportForceForStep by direction
        /// alone. Otherwise getInfluencialDisplacementsForStep also takes info's force type, number
        /// and scale position. Both paths use the block layout of DrawMoment.
        /// </summary>
        private void DrawInfluenceLine(float drawScale, InfluenceInfo info)
        {
            int num = postMethod.numElement;
            //绘制影响线
            if (info.isSupport)
            {
                for (int i = 0; i < num; i++)
                {
                    int pos0 = i * InterfaceClass.SettingParas.drawActualSteps;
                    double[] inf = postMethod.getInfluencialSupportForceForStep(info.forceDirection, i + 1, InterfaceClass.SettingParas.drawSteps);
                    int posHead = DrawTools.drawInfluenceLine(forceLine, inf, pos0, forces[i].member, drawScale);
                    DrawTools.resetLines(this.forceLine, posHead + 1, pos0 + InterfaceClass.SettingParas.drawActualSteps - 1);
                }

            }
            else
            {
                for (int i = 0; i < num; i++)
                {
                    int pos0 = i * InterfaceClass.SettingParas.drawActualSteps;
                    double[] inf = postMethod.getInfluencialDisplacementsForStep(info.forceDirection, info.forceType, info.no, info.scalePos, i + 1, InterfaceClass.SettingParas.drawSteps);
                    int posHead = DrawTools.drawInfluenceLine(forceLine, inf, pos0, forces[i].member, drawScale);
                    DrawTools.resetLines(this.forceLine, posHead + 1, pos0 + InterfaceClass.SettingParas.drawActualSteps - 1);
                }
            }
        }

        /// <summary>
        /// Sets type N and gives each drawn member a fresh MemberForce. Each row of the axial table
        /// is a fraction along the member and a value, and a label is placed at fraction times
        /// length. min and max start at 0 and follow only labelled values, so labelled values -8
        /// and 5 give maxValue 8.
        /// </summary>
        public void axialForceInitialization()
        {
            MemberForces.type = CalculationType.N;
            double max = 0.0;
            double min = 0.0;

            for (int i = 0; i < gameManager.drawMembers.numMember; i++)
            {
                DrawMember member = gameManager.drawMembers.members[i];
                forces[i] = new MemberForce(member);

                double[,] axis = this.postMethod.getInternalAxialForceForStep(i + 1);
                // A value equal to the last labelled one on the same member is not labelled again.
                double previousValue = 0.0;

                GameObject labelObj = null;
                ForceLabel label = null;
                for (int j = 0; j < axis.GetLength(0); j++)
                {
                    if (!MathTools.isEqualZero(axis[j, 1]) && !MathTools.isEqual(axis[j, 1], previousValue))
                    {
                        labelObj = gameManager.addLabel(5);
                        label = new ForceLabel((float)axis[j, 0] * member.length, (float)axis[j, 1], labelObj);
                        forces[i].labels.Add(label);
                        min = min < axis[j, 1] ? min : axis[j, 1];
                        max = max > axis[j, 1] ? max : axis[j, 1];
                        previousValue = axis[j, 1];
                    }
                }
            }

            // Both extremes start at 0, so maxValue is 0 when nothing was labelled, which the draw
            // methods' fallback scale covers.
            float aMin = Mathf.Abs((float)min);
            float aMax = Mathf.Abs((float)max);
            if (aMin > aMax)
	        {
                MemberForces.maxValue = aMin;
	        }
            else
            {
                MemberForces.maxValue = aMax;
            }

        }

        /// <summary>
        /// Same steps as axialForceInitialization, with type V and the shear table; min and max
        /// again see only labelled values.
        /// </summary>
        public void shearInitialization()
        {
            MemberForces.type = CalculationType.V;
            double max = 0.0;
            double min = 0.0;

            for (int i = 0; i < gameManager.drawMembers.numMember; i++)
            {
                DrawMember member = gameManager.drawMembers.members[i];
                forces[i] = new MemberForce(member);

                double[,] axis = this.postMethod.getInternalShearForStep(i + 1);
                double previousValue = 0.0;

                GameObject labelObj = null;
                ForceLabel label = null;
                for (int j = 0; j < axis.GetLength(0); j++)
                {
                    if (!MathTools.isEqualZero(axis[j, 1]) && !MathTools.isEqual(axis[j, 1], previousValue))
                    {
                        labelObj = gameManager.addLabel(5);
                        label = new ForceLabel((float)axis[j, 0] * member.length, (float)axis[j, 1], labelObj);
                        forces[i].labels.Add(label);
                        min = min < axis[j, 1] ? min : axis[j, 1];
                        max = max > axis[j, 1] ? max : axis[j, 1];
                        previousValue = axis[j, 1];
                    }
                }
            }

            float aMin = Mathf.Abs((float)min);
            float aMax = Mathf.Abs((float)max);
            if (aMin > aMax)
            {
                MemberForces.maxValue = aMin;
            }
            else
            {
                MemberForces.maxValue = aMax;
            }

        }

        /// <summary>
        /// Sets type M. For each member it samples moments up to index calculateSteps, labels both
        /// ends when nonzero, then labels the interior minimum and maximum when they are nonzero
        /// and not at an end. Example: length 6 and calculateSteps 20 give dx 0.3, so a maximum at
        /// index 10 is labelled at 3.0. Unlike axial and shear, minM and maxM take each member's
        /// extremes whether labelled or not.
        /// </summary>
        public void momentInitialization()
        {
            MemberForces.type = CalculationType.M;
            GameObject labelObj = null;
            ForceLabel label = null;
            double maxM = 0.0;
            double minM = 0.0;

            for (int i = 0; i < gameManager.drawMembers.numMember; i++)
            {
                DrawMember member = gameManager.drawMembers.members[i];
                forces[i] = new MemberForce(member);
                double[] momentInMemb = this.postMethod.getInternalMomentForStep(i + 1, InterfaceClass.SettingParas.calculateSteps);

                if (!MathTools.isEqualZero(momentInMemb[0]))
                {
                    labelObj = gameManager.addLabel(5);
                    label = new ForceLabel(0, (float)momentInMemb[0], labelObj);
                    forces[i].labels.Add(label);
                }


                if (!MathTools.isEqualZero(momentInMemb[InterfaceClass.SettingParas.calculateSteps]))
                {
                    labelObj = gameManager.addLabel(5);
                    label = new ForceLabel(member.length, (float)momentInMemb[InterfaceClass.SettingParas.calculateSteps], labelObj);
                    forces[i].addLabel(label);
                }
                float dx = member.length / InterfaceClass.SettingParas.calculateSteps;

                int index0 = MathTools.getMinIndexInArray(momentInMemb);
                minM = minM < momentInMemb[index0] ? minM : momentInMemb[index0];
                // End indexes are excluded because the two checks above already handle them.
                if (index0 != 0 && index0 != InterfaceClass.SettingParas.calculateSteps && !MathTools.isEqualZero(momentInMemb[index0]))
                {
                    labelObj = gameManager.addLabel(5);
                    label = new ForceLabel(dx * index0, (float)momentInMemb[index0], labelObj);
                    forces[i].addLabel(label);
                }


                int index1 = MathTools.getMaxIndexInArray(momentInMemb);
                maxM = maxM > momentInMemb[index1] ? maxM : momentInMemb[index1];
                if (index1 != 0 && index1 != InterfaceClass.SettingParas.calculateSteps && !MathTools.isEqualZero(momentInMemb[index1]))
                {
                    labelObj = gameManager.addLabel(5);
                    label = new ForceLabel(dx * index1, (float)momentInMemb[index1], labelObj);
                    forces[i].addLabel(label);
                }

            }

            float aMin = Mathf.Abs((float)minM);
            float aMax = Mathf.Abs((float)maxM);
            if (aMin > aMax)
            {
                MemberForces.maxValue = aMin;
            }
            else
            {
                MemberForces.maxValue = aMax;
            }

        }

        /// <summary>
        /// Sets type S and only finds the scale: each member gets a MemberForce with no labels, and
        /// 21 samples of component 2 at fractions 0 to 1 set min and max. It reads the postMethod
        /// passed in rather than the field, while DrawDisp reads the field.
        /// </summary>
        public void dispInitialization(PostMethod postMethod)
        {

            MemberForces.type = CalculationType.S;
            double max = 0.0;
            double min = 0.0;

            for (int i = 0; i < gameManager.drawMembers.numMember; i++)
            {
                DrawMember member = gameManager.drawMembers.members[i];
                forces[i] = new MemberForce(member);
                double[] disp = new double[21];
                for (int j = 0; j <= 20; j++)
                {
                    disp[j] = postMethod.getLocalDisplacementByIntergral(2, i + 1, j * 0.05, InterfaceClass.SettingParas.calculateSteps);
                }

                int index0 = MathTools.getMinIndexInArray(disp);
                min = min < disp[index0] ? min : disp[index0];

                int index1 = MathTools.getMaxIndexInArray(disp);
                max = max > disp[index1] ? max : disp[index1];
            }

            float aMin = Mathf.Abs((float)min);
            float aMax = Mathf.Abs((float)max);
            if (aMin > aMax)
            {
                MemberForces.maxValue = aMin;
            }
            else
            {
                MemberForces.maxValue = aMax;
            }
        }

        /// <summary>
        /// Counterpart of Draw for mapped elements: elemNoOfMember[i] is member i's element number,
        /// and a negative entry means no label and a fully reset block. Labels are shown without
        /// setLabelsActive or the isShowForceLabel check, and only M, N and V are drawn.
        /// elemNoOfMember needs an entry for each forces entry and must match the array given to
        /// the initialization, since skipped entries are not filled there.
        /// </summary>
        public void DrawForForceMethod(float unitGridPixels, int[] elemNoOfMember)
        {
            float drawScale = InterfaceClass.SettingParas.drawForcePixels / MemberForces.maxValue;

            if (MathTools.isEqualDrawZero(maxValue))
            {
                drawScale = InterfaceClass.SettingParas.drawForcePixels / 1000;
            }

            // num follows the foreach position so each MemberForce is checked against its own
            // member's entry.
            int num = 0;
            if (InterfaceClass.SettingParas.isForceValueParallel)
            {
                if (MemberForces.type == CalculationType.M)
                {
                    foreach (MemberForce memberForce in forces)
                    {
                        if (elemNoOfMember[num] >= 0)
                        {
                            memberForce.showMomentLabelParalleled(drawScale, unitGridPixels);
                        }
                        num++;
                    }
                }
                else
                {
                    foreach (MemberForce memberForce in forces)
                    {
                        if (elemNoOfMember[num] >= 0)
                        {
                            memberForce.showLabelParalleled(drawScale, unitGridPixels);
                        }
                        num++;
                    }
                }
            }
            else
            {
                if (MemberForces.type == CalculationType.M)
                {
                    foreach (MemberForce memberForce in forces)
                    {
                        if (elemNoOfMember[num] >= 0)
                        {
                            memberForce.showMomentLabel(drawScale, unitGridPixels);
                        }
                        num++;
                    }
                }
                else
                {
                    foreach (MemberForce memberForce in forces)
                    {
                        if (elemNoOfMember[num] >= 0)
                        {
                            memberForce.showLabel(drawScale, unitGridPixels);
                        }
                        num++;
                    }
                }
            }

            forceLine.Resize(this.numLinePoints);
            switch (MemberForces.type)
            {
                case CalculationType.M:
                    this.DrawMomentForForceMethod(drawScale, elemNoOfMember);
                    break;
                case CalculationType.N:
                    this.DrawAxialForceForForceMethod(drawScale, elemNoOfMember);
                    break;
                case CalculationType.V:
                    this.DrawShearForForceMethod(drawScale, elemNoOfMember);
                    break;
                default:
                    break;
            }
            forceLine.Draw();

        }

        private void DrawAxialForceForForceMethod(float drawScale, int[] elemNoOfMember)
        {
            // Loops over drawn members rather than postMethod.numElement, and asks PostMethod for
            // element elemNoOfMember[i] directly instead of i + 1.
            int num = gameManager.drawMembers.numMember;

            for (int i = 0; i < num; i++)
            {
                int pos0 = i * InterfaceClass.SettingParas.drawActualSteps;
                // With no element number, the member's whole block, from pos0 to pos0 +
                // drawActualSteps - 1, goes to resetLines.
                if (elemNoOfMember[i] < 0)
                {
                    DrawTools.resetLines(this.forceLine, pos0, pos0 + InterfaceClass.SettingParas.drawActualSteps - 1);
                }
                else
                {
                    DrawMember member = forces[i].member;
                    double[,] axis = postMethod.getInternalAxialForceForStep(elemNoOfMember[i]);
                    int posHead = DrawTools.drawAxialForce(forceLine, axis, pos0, member, drawScale);
                    DrawTools.resetLines(this.forceLine, posHead + 1, pos0 + InterfaceClass.SettingParas.drawActualSteps - 1);
                }
            }
        }
        /// <summary>
        /// Same layout as DrawAxialForceForForceMethod, using the shear table and cps, a 10-step
        /// sample of element elemNoOfMember[i].
        /// </summary>
        private void DrawShearForForceMethod(float drawScale, int[] elemNoOfMember)
        {
            int num = gameManager.drawMembers.numMember;

            for (int i = 0; i < num; i++)
            {
                int pos0 = i * InterfaceClass.SettingParas.drawActualSteps;
                if (elemNoOfMember[i] < 0)
                {
                    DrawTools.resetLines(this.forceLine, pos0, pos0 + InterfaceClass.SettingParas.drawActualSteps - 1);
                }
                else
                {
                    DrawMember member = forces[i].member;
                    double[,] Shear = postMethod.getInternalShearForStep(elemNoOfMember[i]);
                    double[] cps = postMethod.getInternalShearForStep(elemNoOfMember[i], 10);
                    int posHead = DrawTools.drawShear(forceLine, Shear, pos0, member, drawScale, cps);
                    DrawTools.resetLines(this.forceLine, posHead + 1, pos0 + InterfaceClass.SettingParas.drawActualSteps - 1);
                }

            }
        }

        /// <summary>
        /// Same layout, with drawSteps moment samples of element elemNoOfMember[i].
        /// </summary>
        private void DrawMomentForForceMethod(float drawScale, int[] elemNoOfMember)
        {
            int num = gameManager.drawMembers.numMember;

            //绘制弯矩图
            for (int i = 0; i < num; i++)
            {
                int pos0 = i * InterfaceClass.SettingParas.drawActualSteps;
                if (elemNoOfMember[i] < 0)
                {
                    DrawTools.resetLines(this.forceLine, pos0, pos0 + InterfaceClass.SettingParas.drawActualSteps - 1);
                }
                else
                {
                    double[] momentInMemb = postMethod.getInternalMomentForStep(elemNoOfMember[i], InterfaceClass.SettingParas.drawSteps);
                    int posHead = DrawTools.drawMoment(forceLine, momentInMemb, pos0, forces[i].member, drawScale);
                    DrawTools.resetLines(this.forceLine, posHead + 1, pos0 + InterfaceClass.SettingParas.drawActualSteps - 1);
                }
            }

        }

        /// <summary>
        /// Like momentInitialization, but per mapped element: it skips members with a negative
        /// number and leaves their forces entries as they were. maxM starts at 1.0, so maxValue is
        /// never below 1; moments all within ±0.4 still give a scale of drawForcePixels per unit.
        /// </summary>
        public void momentInitialization(int[] elemNoOfMember)
        {
            MemberForces.type = CalculationType.M;
            GameObject labelObj = null;
            ForceLabel label = null;
            double maxM = 1.0;
            double minM = 0.0;

            for (int i = 0; i < gameManager.drawMembers.numMember; i++)
            {
                int no = elemNoOfMember[i];

                if (no < 0)
                {
                    continue;
                }

                DrawMember member = gameManager.drawMembers.members[i];
                forces[i] = new MemberForce(member);
                double[] momentInMemb = this.postMethod.getInternalMomentForStep(no, InterfaceClass.SettingParas.calculateSteps);

                if (!MathTools.isEqualZero(momentInMemb[0]))
                {
                    labelObj = gameManager.addLabel(5);
                    label = new ForceLabel(0, (float)momentInMemb[0], labelObj);
                    forces[i].labels.Add(label);
                }


                if (!MathTools.isEqualZero(momentInMemb[InterfaceClass.SettingParas.calculateSteps]))
                {
                    labelObj = gameManager.addLabel(5);
                    label = new ForceLabel(member.length, (float)momentInMemb[InterfaceClass.SettingParas.calculateSteps], labelObj);
                    forces[i].addLabel(label);
                }
                float dx = member.length / InterfaceClass.SettingParas.calculateSteps;

                int index0 = MathTools.getMinIndexInArray(momentInMemb);
                minM = minM < momentInMemb[index0] ? minM : momentInMemb[index0];
                if (index0 != 0 && index0 != InterfaceClass.SettingParas.calculateSteps && !MathTools.isEqualZero(momentInMemb[index0]))
                {
                    labelObj = gameManager.addLabel(5);
                    label = new ForceLabel(dx * index0, (float)momentInMemb[index0], labelObj);
                    forces[i].addLabel(label);
                }


                int index1 = MathTools.getMaxIndexInArray(momentInMemb);
                maxM = maxM > momentInMemb[index1] ? maxM : momentInMemb[index1];
                if (index1 != 0 && index1 != InterfaceClass.SettingParas.calculateSteps && !MathTools.isEqualZero(momentInMemb[index1]))
                {
                    labelObj = gameManager.addLabel(5);
                    label = new ForceLabel(dx * index1, (float)momentInMemb[index1], labelObj);
                    forces[i].addLabel(label);
                }

            }

            float aMin = Mathf.Abs((float)minM);
            float aMax = Mathf.Abs((float)maxM);
            if (aMin > aMax)
            {
                MemberForces.maxValue = aMin;
            }
            else
            {
                MemberForces.maxValue = aMax;
            }
        }

        /// <summary>
        /// As shearInitialization, but with element numbers from elemNoOfMember and max starting at
        /// 1.0, so maxValue is at least 1.
        /// </summary>
        public void shearInitialization(int[] elemNoOfMember)
        {
            MemberForces.type = CalculationType.V;
            double max = 1.0;
            double min = 0.0;

            for (int i = 0; i < gameManager.drawMembers.numMember; i++)
            {
                int no = elemNoOfMember[i];
                if (no < 0)
                {
                    continue;
                }
                DrawMember member = gameManager.drawMembers.members[i];
                forces[i] = new MemberForce(member);

                double[,] axis = this.postMethod.getInternalShearForStep(no);
                double previousValue = 0.0;

                GameObject labelObj = null;
                ForceLabel label = null;
                for (int j = 0; j < axis.GetLength(0); j++)
                {
                    if (!MathTools.isEqualZero(axis[j, 1]) && !MathTools.isEqual(axis[j, 1], previousValue))
                    {
                        labelObj = gameManager.addLabel(5);
                        label = new ForceLabel((float)axis[j, 0] * member.length, (float)axis[j, 1], labelObj);
                        forces[i].labels.Add(label);
                        min = min < axis[j, 1] ? min : axis[j, 1];
                        max = max > axis[j, 1] ? max : axis[j, 1];
                        previousValue = axis[j, 1];
                    }
                }
            }

            float aMin = Mathf.Abs((float)min);
            float aMax = Mathf.Abs((float)max);
            if (aMin > aMax)
            {
                MemberForces.maxValue = aMin;
            }
            else
            {
                MemberForces.maxValue = aMax;
            }

        }

        /// <summary>
        /// As axialForceInitialization, but with element numbers from elemNoOfMember and max
        /// starting at 1.0, so maxValue is at least 1.
        /// </summary>
        public void axialForceInitialization(int[] elemNoOfMember)
        {
            MemberForces.type = CalculationType.N;
            double max = 1.0;
            double min = 0.0;

            for (int i = 0; i < gameManager.drawMembers.numMember; i++)
            {
                int no = elemNoOfMember[i];
                if (no < 0)
                {
                    continue;
                }
                DrawMember member = gameManager.drawMembers.members[i];
                forces[i] = new MemberForce(member);

                double[,] axis = this.postMethod.getInternalAxialForceForStep(no);
                double previousValue = 0.0;

                GameObject labelObj = null;
                ForceLabel label = null;
                for (int j = 0; j < axis.GetLength(0); j++)
                {
                    if (!MathTools.isEqualZero(axis[j, 1]) && !MathTools.isEqual(axis[j, 1], previousValue))
                    {
                        labelObj = gameManager.addLabel(5);
                        label = new ForceLabel((float)axis[j, 0] * member.length, (float)axis[j, 1], labelObj);
                        forces[i].labels.Add(label);
                        min = min < axis[j, 1] ? min : axis[j, 1];
                        max = max > axis[j, 1] ? max : axis[j, 1];
                        previousValue = axis[j, 1];
                    }
                }
            }

            float aMin = Mathf.Abs((float)min);
            float aMax = Mathf.Abs((float)max);
            if (aMin > aMax)
            {
                MemberForces.maxValue = aMin;
            }
            else
            {
                MemberForces.maxValue = aMax;
            }

        }

        /// <summary>
        /// Destroys labels only for members whose entry is non-negative, matching the entries the
        /// mapped initializations fill. It then drops forces, zeroes the shared maxValue and
        /// destroys whichever lines exist, after which the instance can no longer be drawn.
        /// </summary>
        public void destroyForces(int[] elemNoOFMember)
        {
            int num = 0;
            foreach (var item in forces)
            {
                if (elemNoOFMember[num] >= 0)
                {
                    item.destroyLabels();
                }
                num++;
                
            }
            forces = null;
            MemberForces.maxValue = 0.0f;
            if (forceLine != null)
            {
                // The ref overload lets Vectrosity null the field as well.
                VectorLine.Destroy(ref forceLine);
            }
            if (lines != null)
            {
                VectorLine.Destroy(lines);
            }
        }

        /// <summary>
        /// Shows or hides every label of every entry, so every entry must be filled.
        /// </summary>
        public void setLabelsActive(bool isActive)
        {
            foreach (MemberForce item in forces)
            {
                foreach (ForceLabel label in item.labels)
                {
                    label.label.SetActive(isActive);
                }
            }
        }

        /// <summary>
        /// Destroys the labels of every entry, so every entry must be filled, as after the
        /// non-mapped initializations or the list constructor; then it releases the same state as
        /// the mapped overload.
        /// </summary>
        public void destroyForces()
        {
            foreach (var item in forces)
            {
                item.destroyLabels();
            }
            forces = null;
            MemberForces.maxValue = 0.0f;
            if (forceLine != null)
            {
                VectorLine.Destroy(ref forceLine);
            }
            if (lines != null)
            {
                VectorLine.Destroy(lines);
            }
        }

    }
}
