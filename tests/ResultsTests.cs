/*
 * Builds structures by driving a Harness with UI commands (draw, tap, type, click, pick, scroll,
 * drag), then checks the results in three ways: the label values of the diagram held in
 * memberForces, the numbers shown in panel Text fields, and direct calls on postMethod and
 * influenceInfo. Every test starts from a new Harness before it draws. Beam and Influence build
 * the standard structures, and Force and Support add loads and supports through the same tools a
 * user would pick. Values, Near and Line read results back, and GapPanels runs one scenario twice
 * so the two readings can be compared.
 */
using System;
using System.Linq;
using AlgorithmUsingPostMethod;
using Database;
using InterfaceClass;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>Results N/V/M/S/R, the internal-force panel and the side buttons, the
    /// stiffness solve through its callers and influence lines.</summary>
    public class ResultsTests
    {
        /// <summary>
        /// Read from the static field on every access rather than cached, so each use sees whatever
        /// GameManager.gameManager holds at that moment.
        /// </summary>
        private static GameManager Gm { get { return GameManager.gameManager; } }
        private const string Vp = "Canvas/ContainersParent/SingleVertexContainer(Clone)/";
        private const string Ip = "Canvas/ContainersParent/InternalForceContainer(Clone)/";
        private const string Inf = "Canvas/ContainersParent/InfluenceContainer(Clone)/";
        private const string Sp = "Canvas/ContainersParent/SettingsContainer(Clone)/";

        /// <summary>
        /// Picks the support tool on every call before the single tap; every caller here picks
        /// another type or tool between two calls.
        /// </summary>
        private static void Support(Harness h, int type, float x, float y) { h.Tool("SupportBtn", "SupportBtn" + type); h.Run("tap " + Harness.P(x, y)); }

        /// <summary>A force F at a vertex, pointing down, through the vertex panel's load tab.</summary>
        private static void Force(Harness h, float x, float y, float f)
        {
            h.Tool("LoadBtn", "LoadBtn1");
            // Input2 is the direction, and 270 degrees points the force straight down; the waits
            // let the vertex panel open and close between steps.
            h.Run("tap " + Harness.P(x, y), "wait 0.3", "type " + Vp + "Content3/Input1 " + f, "type " + Vp + "Content3/Input2 270", "click " + Vp + "ReturnBtn", "wait 0.3");
        }

        /// <summary>Span 4 from A(0,0) to C(4,0) through B(2,0), hinged at A, a Y-direction link (roller) at C.</summary>
        private static Harness Beam()
        {
            Harness h = new Harness();
            // Drawn as two members rather than one, so B(2,0) is a vertex that the vertex panel
            // can load.
            h.Draw(0, 0, 2, 0);
            h.Draw(2, 0, 4, 0);
            Support(h, 1, 0, 0);
            Support(h, 6, 4, 0);
            return h;
        }

        /// <summary>
        /// Flattens the labels of every non-null member-force entry in member order; a solve with
        /// nothing to show therefore gives an empty array rather than throwing.
        /// </summary>
        private static float[] Values() { return Gm.memberForces.forces.Where(f => f != null).SelectMany(f => f.labels).Select(l => l.value).ToArray(); }

        /// <summary>
        /// The tolerance is ±0.011, so a value printed or rounded to two decimals still passes,
        /// e.g. Near(5, 4.995).
        /// </summary>
        private static void Near(double expected, double actual) { Assert.InRange(actual, expected - 0.011, expected + 0.011); }

        /// <summary>
        /// InvariantCulture makes a "." decimal parse the same on any machine; a label that is not
        /// a number makes the test throw.
        /// </summary>
        private static float Text(string path) { return float.Parse(Harness.Get<Text>(path).text, System.Globalization.CultureInfo.InvariantCulture); }

        private static void Settings(Harness h, params string[] clicks)
        {
            h.Run("click Canvas/TopBtns/SettingsBtn");
            // An argument starting with "type " becomes "type " + Sp + the rest; any other becomes
            // a click, e.g. "type Content1/Input2 2" types 2 into the settings panel's
            // Content1/Input2.
            h.Run(clicks.Select(c => c.StartsWith("type ") ? "type " + Sp + c.Substring(5) : "click " + Sp + c).ToArray());
            h.Run("click " + Sp + "ReturnBtn");
        }

        [Fact]
        public void SimplySupportedBeamGivesMomentShearAxialReactionsAndDeflection()
        {
            Harness h = Beam();
            Force(h, 2, 0, 10);
            h.Tool("CalculateBtn", "MBtn");
            // PL/4 = 10·4/4 = 10, labelled once on each side of B.
            Assert.Equal(new[] { 10f, 10f }, Values().Select(v => (float)Math.Round(v, 2)));   // PL/4 under the load, both sides
            // -10·4³/48 = -13.33, negative because the load points down.
            Near(-10 * 64 / 48.0, Gm.infos.postMethod.getEndDisplacement(2, 2));    // PL³/48EI, EI = 1
            h.Tool("CalculateBtn", "VBtn");
            // The two shears are sorted before the compare, because their order depends on label
            // order rather than on sign.
            Assert.Equal(new[] { -5f, 5f }, Values().Select(v => (float)Math.Round(v, 2)).OrderBy(v => v));
            h.Tool("CalculateBtn", "NBtn");
            // A horizontal beam carrying only vertical load has no axial force, so no labels are
            // drawn at all.
            Assert.Empty(Values());
            h.Tool("CalculateBtn", "SBtn");
            // The S diagram is checked only through the line the Show dump prints for ForceLine.
            Assert.Contains("line ForceLine: 260 points, RGBA(0.000, 0.000, 1.000, 1.000)", h.Show());
            h.Tool("CalculateBtn", "RBtn");
            // Each support takes half of the 10 at mid-span.
            Assert.Equal(new[] { 5f, 5f }, Values().Select(v => (float)Math.Round(v, 2)));
            h.NoErrors();
        }

        [Fact]
        public void CantileverGivesFixedEndMomentReactionsAndTipDeflectionWithTheSettingsEI()
        {
            Harness h = new Harness();
            // Sets the EI that the tip-deflection check below expects to be 2.
            Settings(h, "type Content1/Input2 2");
            h.Draw(0, 0, 2, 0);
            Support(h, 2, 0, 0);
            Force(h, 2, 0, 10);
            h.Tool("CalculateBtn", "MBtn");
            // PL = 10·2 = 20 at the clamp, the only label.
            Near(-20, Assert.Single(Values()));                                     // PL at the clamp
            // The tap at mid-member opens the internal-force panel; tab 2 with Input 1 asks for
            // the tip.
            h.Run("tap " + Harness.P(1, 0), "wait 0.3", "click " + Ip + "Tabs/Tab2", "type " + Ip + "Content2/Input 1");
            // 10·2³/(3·2) = 13.33.
            Near(-10 * 8 / (3 * 2.0), Text(Ip + "Content2/Label6"));                // PL³/3EI at the tip, EI = 2
            h.Run("click " + Ip + "ReturnBtn");
            h.Tool("CalculateBtn", "RBtn");
            // Abs values taken: the vertical reaction is 10 and the fixed-end moment is 20.
            Assert.Equal(new[] { 10f, 20f }, Values().Select(v => (float)Math.Round(Math.Abs(v), 2)).OrderBy(v => v));
            h.NoErrors();
        }

        [Fact]
        public void UniformLoadGivesQLSquaredOverEightAtMidSpanAtAnyCalculationPrecision()
        {
            // The same check runs once with the default precision and once with the raised one.
            foreach (bool raised in new[] { false, true })
            {
                Harness h = new Harness();
                if (raised) Settings(h, "Tabs/Tab3", "Content3/1/Button2");        // 200 calculation steps, 100 drawn
                h.Draw(0, 0, 4, 0);
                Support(h, 1, 0, 0);
                Support(h, 6, 4, 0);
                h.Tool("LoadBtn", "LoadBtn2");
                // LoadBtn2 puts a distributed load of intensity 1 on the member.
                h.Run("tap " + Harness.P(2, 0), "wait 0.3", "type Canvas/ContainersParent/SingleMemberContainer(Clone)/Content3/Input1 1",
                      "click Canvas/ContainersParent/SingleMemberContainer(Clone)/ReturnBtn", "wait 0.3");
                h.Tool("CalculateBtn", "MBtn");
                // qL²/8 = 1·16/8 = 2; Assert.Single also proves the peak is labelled only once at
                // either precision.
                Near(2, Assert.Single(Values()));                                   // the interior peak has its label
                h.NoErrors();
            }
        }

        [Fact]
        public void InternalForcePanelGivesForcesAtAPointAndTheSideButtonsScaleTheKeptDiagram()
        {
            Harness h = Beam();
            Force(h, 2, 0, 10);
            h.Tool("CalculateBtn", "MBtn");
            // Tapping (1,0), the middle of member 1, opens the internal-force panel for that
            // member.
            h.Run("tap " + Harness.P(1, 0), "wait 0.3");
            Assert.Equal("杆(1)", Harness.Get<Text>(Ip + "Title").text);
            Near(0, Text(Ip + "Content1/Label2"));
            Near(5, Text(Ip + "Content1/Label3"));
            // Label4 follows the moment: R_A·x = 5·1 = 5 at 0.5 of member 1, and 5·0.5 = 2.5 after
            // the scroll to 0.25.
            Near(5, Text(Ip + "Content1/Label4"));
            // The scrollbar sets the position, and the input field is checked to mirror it as
            // text.
            h.Run("scroll " + Ip + "Content1/Scrollbar 0.25");
            Assert.Equal("0.25", Harness.Get<InputField>(Ip + "Content1/Input").text);
            Near(2.5, Text(Ip + "Content1/Label4"));
            // Peak distance of the drawn force line from vertex 0's screen height; points at
            // exactly (0,0) are left out of the max.
            Func<float> height = () => Gm.memberForces.forceLine.points2.Where(p => p != Vector2.zero).Max(p => Math.Abs(p.y - Gm.drawVertices.vertices[0].screenY));
            float before = height();
            h.Run("click Canvas/SideBtns/Btn1");                                    // enlarge, the panel still open
            // One enlarge gives 6; the two reduces below give 4, so each click moves the scale by
            // one.
            Assert.Equal(6, SettingParas.drawForceScale);
            Assert.True(height() > before * 1.5f);
            // The drag after the reductions pans the view, and the reduced height is checked after
            // the pan.
            h.Run("click " + Ip + "ReturnBtn", "wait 0.3", "click Canvas/SideBtns/Btn2", "click Canvas/SideBtns/Btn2", "drag 500 500 600 500");
            Assert.Equal(4, SettingParas.drawForceScale);
            Assert.True(height() < before);
            h.NoErrors();
        }

        [Fact]
        public void SolvingWithNothingDrawnOrWithoutSupportGivesAnEmptyDiagramAndNoError()
        {
            Harness h = new Harness();
            h.Tool("CalculateBtn", "MBtn");
            // Solving with nothing drawn still switches to ObserveM, and no labels follow.
            Assert.Equal(ResponseMode.ObserveM, Gm.responseMode);
            Assert.Empty(Values());
            h = new Harness();
            h.Draw(0, 0, 2, 0);
            Force(h, 2, 0, 10);
            h.Tool("CalculateBtn", "MBtn");
            Assert.Empty(Values());
            // Without a support the reactions come out empty as well.
            h.Tool("CalculateBtn", "RBtn");
            Assert.Empty(Values());
            h.NoErrors();
        }

        [Fact]
        public void ImposedXDisplacementAtAColumnBaseIsReportedWithItsSignAtEitherEnd()
        {
            Harness h = new Harness();
            h.Draw(0, 0, 0, 2);                                                     // base A is the start: type 8
            h.Draw(3, 0, 3, 2);                                                     // hung from D(3,2), its end: type 9
            foreach (float[] p in new[] { new[] { 0f, 0f }, new[] { 3f, 2f } })
            {
                Support(h, 2, p[0], p[1]);
                h.Tool("LoadBtn", "LoadBtn1");
                // Poplist 4 picks the imposed displacement, given as 1 in Input1, at each clamped
                // vertex.
                h.Run("tap " + Harness.P(p[0], p[1]), "wait 0.3", "pick " + Vp + "Content3/Poplist 4", "type " + Vp + "Content3/Input1 1", "click " + Vp + "ReturnBtn", "wait 0.3");
            }
            h.Tool("CalculateBtn", "MBtn");
            PostMethod pm = Gm.infos.postMethod;
            // One element load for each base: 8 for a start vertex and 9 for an end vertex, as
            // marked above.
            Assert.Equal(new[] { 8, 9 }, pm.eleLoads.Select(e => e.indx));
            foreach (string name in new[] { "A", "D" })
            {
                // Vertices are found by their display name, and the index from getJointIndex is
                // shifted by one before it is passed on.
                int joint = Gm.infos.getJointIndex(VertexLoadType.ConcForce, Gm.drawVertices.vertices.First(v => v.ToString() == name)) + 1;
                // Both bases report +1 in the first component and 0 in the second, whichever end
                // of its member the base is.
                Near(1, pm.getEndDisplacement(1, joint));
                Near(0, pm.getEndDisplacement(2, joint));
            }
            h.NoErrors();
        }

        [Fact]
        public void PinJointedTriangleIsSolvedAsATrussOnEverySolveAndRigidJointsAsAFrame()
        {
            Harness h = new Harness();
            Settings(h, "Content1/Toggle1");                                        // joints start pinned
            h.Draw(0, 0, 4, 0); h.Draw(4, 0, 2, 2); h.Draw(2, 2, 0, 0);
            Support(h, 1, 0, 0);
            Support(h, 6, 4, 0);
            Force(h, 2, 2, 10);
            // N, V and N again: the structure mode has to stay Truss on every solve, not only on
            // the first.
            foreach (string b in new[] { "NBtn", "VBtn", "NBtn" })
            {
                h.Tool("CalculateBtn", b);
                Assert.Equal(PostMethod.StructureMode.Truss, Gm.infos.postMethod.structureMode);
            }
            // Each support takes 5 upward; the diagonals carry 5√2 = 7.07 in compression and the
            // bottom chord 5 in tension.
            Assert.Equal(new[] { 5f, -7.07f, -7.07f }, Values().Select(v => (float)Math.Round(v, 2)));
            h.Tool("LoadBtn", "LoadBtn1");                                          // C made a rigid joint
            // Poplist 0 in the vertex panel's first tab makes C a rigid joint, which turns the
            // solve into a frame.
            h.Run("tap " + Harness.P(2, 2), "wait 0.3", "click " + Vp + "Tabs/Tab1", "wait 0.3", "pick " + Vp + "Content1/Poplist 0", "click " + Vp + "ReturnBtn", "wait 0.3");
            h.Tool("CalculateBtn", "NBtn");
            Assert.Equal(PostMethod.StructureMode.RigidRrame, Gm.infos.postMethod.structureMode);
            h.NoErrors();
        }

        /// <summary>A(0,0) hinged, B(4,0) roller, overhang to C(6,0); the influence panel opened on it.</summary>
        private static Harness Influence(bool withCalculationPrecision2 = false)
        {
            Harness h = new Harness();
            if (withCalculationPrecision2) Settings(h, "Tabs/Tab3", "Content3/1/Button2");
            h.Draw(0, 0, 4, 0);
            h.Draw(4, 0, 6, 0);
            Support(h, 1, 0, 0);
            Support(h, 6, 4, 0);
            h.Tool("AIBtn", "InfluenceLineBtn");
            return h;
        }

        private static double Line(int member, double pos)
        {
            Transition.InfluenceInfo i = Gm.infos.influenceInfo;
            // Reads the panel's current choice from influenceInfo, so after every pick or type the
            // same call gives that new line's value.
            return i.isSupport ? Gm.infos.postMethod.getInfluencialSupportForce(i.forceDirection, member, pos)
                               : Gm.infos.postMethod.getInfluencialInternalForce(i.forceDirection, i.forceType, i.no, i.scalePos, member, pos);
        }

        [Fact]
        public void InfluenceTab1MomentAndShearAtASectionFollowTheMemberAndPosition()
        {
            Harness h = Influence();
            Assert.Equal(ResponseMode.ObserveInfluence, Gm.responseMode);
            // M at x = 2 is L/4 = 1 with the load there; with the load at tip C, R_A = (4 − 6)/4 =
            // −0.5, times 2 gives −1.
            Assert.Equal(new[] { 1f, -1f }, Values().Select(v => (float)Math.Round(v, 2)));   // peak L/4 at mid-span, -1 at the tip
            Near(1, Line(1, 0.5));
            h.Run("pick " + Inf + "Content1/Poplist 1");                              // shear
            // The shear line jumps from −0.5 to +0.5 across the section at mid-span.
            Near(-0.5, Line(1, 0.499));
            Near(0.5, Line(1, 0.501));
            h.Run("type " + Inf + "Content1/Input2 2", "type " + Inf + "Content1/Input3 0.25");   // section at x = 4.5 on the overhang
            Assert.Equal("距离左端B", Harness.Get<Text>(Inf + "Content1/Label1").text);
            // The section now sits on the overhang, so a load anywhere on A-B gives 0 and a load
            // to its right gives 1.
            Near(0, Line(1, 0.5));
            Near(1, Line(2, 0.5));
            h.Run("drag 500 500 600 500");
            h.NoErrors();
        }

        [Fact]
        public void InfluenceTab2ReactionGoesFromOneAtTheSupportToZeroAtTheOther()
        {
            Harness h = Influence();
            // Poplist2 1 picks the Y reaction at A.
            h.Run("click " + Inf + "Tabs/Tab2", "pick " + Inf + "Content2/Poplist2 1");   // A, Y reaction
            Assert.Equal("Y方向反力(↑)", Harness.Get<Text>(Inf + "Content2/Poplist2/Label").text);
            // R_A = 1 − x/4: 1 at A, 0.5 at x = 2, 0 at B and −0.5 at C (x = 6).
            Near(1, Line(1, 0));
            Near(0.5, Line(1, 0.5));
            Near(0, Line(1, 1));
            Near(-0.5, Line(2, 1));
            h.Run("pick " + Inf + "Content2/Poplist1 1");                             // B
            Near(0, Line(1, 0));
            // R_B = x/4, so at C it is 6/4 = 1.5.
            Near(1.5, Line(2, 1));
            h.NoErrors();
        }

        [Fact]
        public void InfluenceTab3GivesTheValueAtTheLoadPoint()
        {
            Harness h = Influence();
            h.Run("click " + Inf + "Tabs/Tab2", "pick " + Inf + "Content2/Poplist1 1", "click " + Inf + "Tabs/Tab3");
            h.Run("type " + Inf + "Content3/Input2 0.25");
            // The load at 0.25 of member 1 is at x = 1, and R_B = 1/4.
            Near(0.25, Text(Inf + "Content3/Label2"));
            h.Run("type " + Inf + "Content3/Input1 2");
            Assert.Equal("距离左端B", Harness.Get<Text>(Inf + "Content3/Label1").text);
            // Member 2 at 0.25 is x = 4.5, and R_B = 4.5/4 = 1.125.
            Near(1.125, Text(Inf + "Content3/Label2"));
            h.NoErrors();
        }

        [Fact]
        public void InfluenceWithNoMemberShowsTheMessageAndLaterPansWithNoMemberNoSupportOpens()
        {
            Harness h = new Harness();
            h.Tool("AIBtn", "InfluenceLineBtn");
            Assert.Contains("没有杆件，无法进入影响线模式", h.Show());
            // The mode stays Observe, and the drag that follows must not raise an error.
            Assert.Equal(ResponseMode.Observe, Gm.responseMode);
            h.Run("drag 500 500 600 500");
            h.NoErrors();
            h = new Harness();
            h.Draw(0, 0, 4, 0);
            h.Tool("AIBtn", "InfluenceLineBtn");
            // A member with no support is still enough for the panel to open.
            Assert.Contains("open: Canvas/ContainersParent/InfluenceContainer(Clone)", h.Show());
            h.NoErrors();
        }

        [Fact]
        public void AYSlidingSupportOffersItsYReactionAndMoment()
        {
            Harness h = new Harness();
            h.Draw(0, 0, 4, 0);
            Support(h, 1, 0, 0);
            Support(h, 4, 4, 0);
            h.Tool("AIBtn", "InfluenceLineBtn");
            h.Run("click " + Inf + "Tabs/Tab2", "pick " + Inf + "Content2/Poplist1 1");
            // The Y-direction sliding support at B offers exactly these two reactions.
            Assert.Equal(new[] { "Y方向反力(↑)", "弯矩⌒" }, Harness.Get<Dropdown>(Inf + "Content2/Poplist2").options.Select(o => o.text));
            // Its Y reaction goes from 1 with the load at B to 0 at A.
            Near(1, Line(1, 1));
            Near(0, Line(1, 0));
            h.NoErrors();
        }

        [Fact]
        public void InfluenceLabelsKeepTheInteriorPeakOnceWhenCalculationAndDrawingStepsDiffer()
        {
            Harness h = Influence(true);
            // The same two labels as at the default precision, with the interior peak kept once.
            Assert.Equal(new[] { 1f, -1f }, Values().Select(v => (float)Math.Round(v, 2)));
            h.NoErrors();
        }

        /// <summary>A(0,0)-B(2,0)-C(4,0), hinged at A, roller at C, 6 down at B; with a gap, a member drawn second
        /// from B and deleted, so the second beam member is (3). The influence value at its middle for M at its
        /// quarter, the unit-load deflection there and the first frequency with a ball there.</summary>
        private static string[] GapPanels(bool gap)
        {
            Harness h = new Harness();
            h.Draw(0, 0, 2, 0);
            if (gap) h.Draw(2, 0, 2, 2);
            h.Draw(2, 0, 4, 0);
            if (gap)
            {
                h.Tool("DrawBtn", "SingleSelectBtn");
                // Deleting the vertical member through Btn2 and confirming leaves the beam's
                // second member numbered 3.
                h.Run("tap " + Harness.P(2, 1), "click Canvas/SideBtns/Btn2", "click Canvas/SmallWindowContainer/SmallWindow/Btn1", "wait 0.3");
            }
            Support(h, 1, 0, 0);
            Support(h, 6, 4, 0);
            Force(h, 2, 0, 6);
            // The member number typed into every panel follows the gap.
            string no = gap ? "3" : "2", D = "Canvas/ContainersParent/DispContainer(Clone)/", Y = "Canvas/ContainersParent/DynamicsContainer(Clone)/";
            h.Tool("AIBtn", "InfluenceLineBtn");
            h.Run("type " + Inf + "Content1/Input2 " + no, "type " + Inf + "Content1/Input3 0.25", "click " + Inf + "Tabs/Tab3",
                  "type " + Inf + "Content3/Input1 " + no, "type " + Inf + "Content3/Input2 0.5");
            string influence = Harness.Get<Text>(Inf + "Content3/Label2").text;
            h.Run("click " + Inf + "ReturnBtn", "wait 0.3");
            h.Tool("AIBtn", "DisplacementBtn");
            h.Run("type " + D + "Content1/Input1 " + no, "type " + D + "Content1/Input2 0.5", "type " + D + "Content1/Input3 270", "click " + D + "Tabs/Tab2", "wait 0.3");
            string disp = Harness.Get<Text>(D + "Content2/Label2").text;
            h.Run("click " + D + "ReturnBtn", "wait 0.3");
            h.Tool("AIBtn", "DynamicsBtn");
            h.Run("type " + Y + "Content1/Input1 " + no, "type " + Y + "Content1/Input2 0.5", "type " + Y + "Content1/Input3 1",
                  "click " + Y + "Content1/Btn1", "click " + Y + "Tabs/Tab2", "wait 0.3");
            string dyn = Harness.Get<Text>(Y + "Content2/Label3").text;
            h.NoErrors();
            // The displacement text is cut from its last "=", so only the value part is compared.
            return new[] { influence, disp.Substring(disp.LastIndexOf('=')), dyn };
        }

        [Fact]
        public void InfluenceDisplacementAndDynamicsGiveTheSameValuesWhenMemberNumbersHaveAGap()
        {
            // The three panel readings have to match element by element with and without the gap.
            Assert.Equal(GapPanels(false), GapPanels(true));
        }
    }
}
