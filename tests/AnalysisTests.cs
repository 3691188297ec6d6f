/*
 * Drives the app through a Harness with scripted command strings (draw, tap, drag, type, pick,
 * click, wait) and checks the text and lines the analysis panels produce. The private helpers turn
 * each modelling step into commands on panel paths built from the four path constants, so each
 * test is a run of helper calls followed by assertions on label text. The geometric tests read the
 * classification and redundant-restraint count from the first geometric panel and the W equation
 * from the second. The section-method tests parse the solved bar force from the end of tab 2's
 * equation.
 */
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Vectrosity;
using Xunit;

namespace Tests
{
    /// <summary>Geometric construction analysis and the section method, run from the start.</summary>
    public class AnalysisTests
    {
        /// <summary>
        /// Each path ends in "/" so a child name is appended directly; G1 already includes
        /// Content/, so its labels are named bare.
        /// </summary>
        private const string G1 = "Canvas/ContainersParent/GeometricContainer1(Clone)/Content/";
        private const string G2 = "Canvas/ContainersParent/GeometricContainer2(Clone)/";
        private const string SM = "Canvas/ContainersParent/SectionMethodContainer(Clone)/";
        private const string SV = "Canvas/ContainersParent/SingleVertexContainer(Clone)/";

        private static string Text(string path) { return Harness.Get<Text>(path).text; }

        /// <summary>
        /// Selects SupportBtn&lt;tool&gt;, then taps once per (x, y) pair, so Supports(h, 6, 0, 0,
        /// 4, 0) places two supports of the same kind; an odd number of coordinates runs past the
        /// array on the last pair.
        /// </summary>
        private static void Supports(Harness h, int tool, params float[] xy)
        {
            h.Tool("SupportBtn", "SupportBtn" + tool);
            for (int i = 0; i < xy.Length; i += 2) h.Run("tap " + Harness.P(xy[i], xy[i + 1]));
        }

        /// <summary>New members get hinged ends (Settings, 铰接).</summary>
        private static void Hinged(Harness h)
        {
            // Only members drawn after this call get hinged ends, so tests call it between draws
            // to mix rigid and hinged joints in one structure.
            h.Run("click Canvas/TopBtns/SettingsBtn", "wait 0.3", "click Canvas/ContainersParent/SettingsContainer(Clone)/Content1/Toggle1",
                  "click Canvas/ContainersParent/SettingsContainer(Clone)/ReturnBtn", "wait 0.3");
        }

        private static void Bars(Harness h, params float[] c)
        {
            // Reads c in groups of four, (x1, y1, x2, y2), one drag per group, so members are
            // numbered in group order: on an empty drawing Bars(h, 0, 0, 2, 0, 2, 0, 4, 0) gives
            // bars 1 and 2.
            for (int i = 0; i < c.Length; i += 4) h.Run("drag " + Harness.P(c[i], c[i + 1]) + " " + Harness.P(c[i + 2], c[i + 3]));
        }

        private static void Load(Harness h, float x, float y, float f, float angle)
        {
            // Tapping a vertex with load tool 1 opens the single-vertex panel; its Content3 inputs
            // take the magnitude, then the angle, and every test here uses 270 for a load pointing
            // down.
            h.Tool("LoadBtn", "LoadBtn1");
            h.Run("tap " + Harness.P(x, y), "wait 0.3", "type " + SV + "Content3/Input1 " + f, "type " + SV + "Content3/Input2 " + angle,
                  "click " + SV + "ReturnBtn", "wait 0.3");
        }

        private static string[] Geo1(Harness h)
        {
            // Label1 holds the classification and Label3 the count that Label2 names, returned in
            // that order.
            h.Tool("AIBtn", "GeometricBtn1");
            return new[] { Text(G1 + "Label1"), Text(G1 + "Label3") };
        }

        /// <summary>Tab 2's equation for a bar and one of its cuts, and the force it ends with.</summary>
        private static double Force(Harness h, int bar, int cut, out string text)
        {
            // The cut dropdown is zero-based, so cut 1 picks option 0; tab 2 is opened only after
            // the bar and cut are set, and its label is read then.
            h.Run("click " + SM + "Tabs/Tab1", "type " + SM + "Content1/Input1 " + bar, "pick " + SM + "Content1/Poplist " + (cut - 1), "click " + SM + "Tabs/Tab2");
            text = Text(SM + "Content2/Label");
            // The pattern is anchored at the end, so only the final "F = value" counts: a label
            // ending "F = -7.07" gives -7.07. With no match the group is empty and double.Parse
            // throws, failing the test; InvariantCulture keeps "." as the decimal point on any
            // locale.
            return double.Parse(Regex.Match(text, @"F ?= ?(-?[\d.]+)$").Groups[1].Value, CultureInfo.InvariantCulture);
        }

        private static double Force(Harness h, int bar, int cut) { return Force(h, bar, cut, out _); }

        // ---- GeometricBtn1: geometricVariabilityAnalysis ----

        [Fact]
        public void ASimplySupportedBeamIsStableWithNoRedundantRestraint()
        {
            Harness h = new Harness();
            h.Draw(0, 0, 4, 0);
            // In these fixtures kind 1 is the hinge, 2 the clamp, 5 the X link and 6 the roller (Y
            // link).
            Supports(h, 1, 0, 0);
            Supports(h, 6, 4, 0);
            // A hinge (2 restraints) plus a roller (1) gives exactly the 3 one body needs, hence 0
            // redundant.
            Assert.Equal(new[] { "几何不变体系", "0" }, Geo1(h));
            Assert.Equal("多余约束数", Text(G1 + "Label2"));
            h.NoErrors();
        }

        [Fact]
        public void ABeamClampedAtBothEndsHasThreeRedundantRestraints()
        {
            Harness h = new Harness();
            h.Draw(0, 0, 4, 0);
            Supports(h, 2, 0, 0, 4, 0);
            // Two clamps give 6 restraints against the 3 needed: 3 redundant.
            Assert.Equal(new[] { "几何不变体系", "3" }, Geo1(h));
            h.NoErrors();
        }

        [Fact]
        public void GeometricVariabilityAnalysisCallsABeamOnTwoRollersVariableWithOneDegreeOfFreedom()
        {
            Harness h = new Harness();
            h.Draw(0, 0, 4, 0);
            // Two rollers restrain only vertically, leaving the horizontal slide free: one degree
            // of freedom.
            Supports(h, 6, 0, 0, 4, 0);
            Assert.Equal(new[] { "几何常变体系", "1" }, Geo1(h));
            Assert.Contains("Content/Toggle1/Label = 1", h.Show());
            Assert.DoesNotContain("Toggle2", h.Show());
            // Single throws unless exactly one line has this name, so a missing or doubled
            // mechanism line fails here.
            VectorLine line = VectorLine.all.Single(l => l.name == "GeometricLine");
            Vector2 before = line.points2[0];
            // The first point is captured before the wait; after 0.2 s it must have moved more
            // than one unit.
            h.Run("wait 0.2");
            Assert.True(Vector2.Distance(before, line.points2[0]) > 1, "the dashed mechanism line moves");
            Assert.Equal(line.points2[0].y, line.points2[1].y, 3);        // the beam slides along itself
            h.NoErrors();
        }

        [Fact]
        public void HingesInALineAreInstantaneouslyVariable()
        {
            Harness h = new Harness();
            // Called before both draws, so the two bars meet in a hinge at (2, 0), in line with
            // the pins at both ends.
            Hinged(h);
            h.Draw(0, 0, 2, 0);
            h.Draw(2, 0, 4, 0);
            Supports(h, 1, 0, 0, 4, 0);
            Assert.Equal(new[] { "几何瞬变体系", "1" }, Geo1(h));
            h = new Harness();                         // a hinge and an X link through it: the same
            h.Draw(0, 0, 4, 0);
            Supports(h, 1, 0, 0);
            // The X link at (4, 0) acts along the beam's line, which passes through the hinge at
            // (0, 0).
            Supports(h, 5, 4, 0);
            Assert.Equal("几何瞬变体系", Geo1(h)[0]);
            h.NoErrors();
        }

        [Fact]
        public void AFourBarFrameIsAMechanismInBothPanels()
        {
            Harness h = new Harness();
            Hinged(h);
            h.Draw(0, 0, 0, 2);
            h.Draw(0, 2, 2, 2);
            h.Draw(2, 2, 2, 0);
            Supports(h, 1, 0, 0, 2, 0);
            Assert.Equal(new[] { "几何常变体系", "1" }, Geo1(h));
            h.Tool("AIBtn", "GeometricBtn2");
            h.Run("click " + G2 + "Tabs/Tab2");
            // Traced: m = 3 bars, the two top corners hinged (2·2 = 4), two pins give s = 4, so 9
            // - 4 - 4 = 1.
            Assert.Equal("W=3m-(3g+2h)-s\n =3*3-(3*0+2*2)-4\n =1", Text(G2 + "Content2/Label1"));
            Assert.Contains("Label(Clone) = 几何常变体系", h.Show());
            h.NoErrors();
        }

        [Fact]
        public void TogglesPickTheModeAndSwitchingOffHidesTheLine()
        {
            Harness h = new Harness();
            h.Draw(0, 0, 4, 0);
            // A single roller leaves the slide and the rotation free, giving two degrees of
            // freedom and two mode toggles.
            Supports(h, 6, 0, 0);
            Assert.Equal(new[] { "几何常变体系", "2" }, Geo1(h));
            // Toggle2 switches Toggle1 off and draws the two-point line; clicking Toggle2 again
            // removes it.
            h.Run("click " + G1 + "Toggle2", "wait 0.2");
            Assert.False(Harness.Get<Toggle>(G1 + "Toggle1").isOn);
            Assert.Contains("line GeometricLine: 2 points", h.Show());
            h.Run("click " + G1 + "Toggle2", "wait 0.2");
            Assert.DoesNotContain("line GeometricLine", h.Show());
            h.NoErrors();
        }

        [Fact]
        public void WithNothingDrawnBothPanelsCloseWithTheirAlerts()
        {
            Harness h = new Harness();
            h.Tool("AIBtn", "GeometricBtn1");
            Assert.Contains("SmallWindow/Label = 没有杆件，无法进入几何构造模式", h.Show());
            // With no members the first panel is not opened at all, only the alert.
            Assert.DoesNotContain("GeometricContainer1(Clone)", h.Show());
            h = new Harness();
            h.Tool("AIBtn", "GeometricBtn2");
            Assert.Contains("SmallWindow/Label = 无法解答此结构", h.Show());
            h.NoErrors();
        }

        // ---- GeometricBtn2: solveGeometricComposition and calculateDegreeOfFreedom ----

        [Fact]
        public void ATriangleOfBarsOnAHingeAndARollerReducesToBinaryBarsWithWZero()
        {
            Harness h = new Harness();
            Hinged(h);
            h.Draw(0, 0, 4, 0);
            h.Draw(4, 0, 2, 2);
            h.Draw(2, 2, 0, 0);
            Supports(h, 1, 0, 0);
            Supports(h, 6, 4, 0);
            h.Tool("AIBtn", "GeometricBtn2");
            Assert.Equal("初始条件:去除基本支座\n去除二元体:(1)(3)", Text(G2 + "Content1/Label8"));
            Assert.Contains("Label(Clone) = 几何不变体系", h.Show());
            h.Run("click " + G2 + "Tabs/Tab2");
            // Three hinged corners count 2·3 = 6 and the hinge plus roller give s = 3, so 9 - 6 -
            // 3 = 0.
            Assert.Equal("W=3m-(3g+2h)-s\n =3*3-(3*0+2*3)-3\n =0", Text(G2 + "Content2/Label1"));
            h.NoErrors();
        }

        [Fact]
        public void AHingedLinkAtARigidJointCountsAsASingleHinge()
        {
            // Beam A-B-C rigid through B, column B-D hinged to it: W = 3*3 - (3*1 + 2*1) - 5 = -1.
            Harness h = new Harness();
            h.Draw(0, 0, 2, 0);
            h.Draw(2, 0, 4, 0);
            Hinged(h);
            h.Draw(2, 0, 2, 2);
            Supports(h, 1, 0, 0, 2, 2);
            Supports(h, 6, 4, 0);
            Assert.Equal(new[] { "几何不变体系", "1" }, Geo1(h));
            h.Tool("AIBtn", "GeometricBtn2");
            h.Run("click " + G2 + "Tabs/Tab2");
            Assert.Equal("W=3m-(3g+2h)-s\n =3*3-(3*1+2*1)-5\n =-1", Text(G2 + "Content2/Label1"));
            h.NoErrors();
        }

        [Fact]
        public void TwoTrianglesJoinedByThreeBarsDrillDownByTheTwoBodyRuleAndBack()
        {
            Harness h = new Harness();
            Hinged(h);
            // Bars 1–3 form the outer triangle (0,0), (6,0), (3,4); bars 4–6 the inner one (1,1),
            // (4,1), (3,2); bars 7–9 join (0,0)-(1,1), (6,0)-(4,1) and (3,4)-(3,2).
            Bars(h, 0, 0, 6, 0, 6, 0, 3, 4, 3, 4, 0, 0, 1, 1, 4, 1, 4, 1, 3, 2, 3, 2, 1, 1, 0, 0, 1, 1, 6, 0, 4, 1, 3, 4, 3, 2);
            Supports(h, 1, 0, 0);
            Supports(h, 6, 6, 0);
            Assert.Equal(new[] { "几何不变体系", "0" }, Geo1(h));
            h.Tool("AIBtn", "GeometricBtn2");
            Assert.Equal("刚片 1", Text(G2 + "Content1/Label2"));
            // Btn1 opens the listed body one level down: the two triangles appear as the two
            // bodies joined by the connecting bars.
            h.Run("click " + G2 + "Content1/Btn1");
            Assert.Equal(new[] { "两刚片规则", "(3) (2) (1) ", "(6) (5) (4) " }, new[] { Text(G2 + "Content1/Label1"), Text(G2 + "Content1/Label5"), Text(G2 + "Content1/Label6") });
            h.Run("click " + G2 + "Content1/Btn1");
            Assert.Equal("铰接刚片", Text(G2 + "Content1/Label1"));
            // ReturnBtn goes back one level only, to the two-body view, not to the top.
            h.Run("click " + G2 + "Content1/ReturnBtn");
            Assert.Equal("两刚片规则", Text(G2 + "Content1/Label1"));
            h.Run("click " + G2 + "Tabs/Tab2");
            Assert.EndsWith(" =0", Text(G2 + "Content2/Label1"));
            h.NoErrors();
        }

        [Fact]
        public void ParallelLinksDoNotJoinBodiesByTheTwoOrThreeBodyRule()
        {
            // A rigid beam on three Y links: the links meet at infinity, in line with each other.
            Harness h = new Harness();
            // Drawn without hinged ends, the two bars stay rigid at (3, 0) and form one body on
            // three vertical rollers.
            Bars(h, 1, 0, 3, 0, 3, 0, 5, 0);
            Supports(h, 6, 1, 0, 3, 0, 5, 0);
            h.Tool("AIBtn", "GeometricBtn2");
            Assert.Equal(new[] { "两刚片规则", "大地刚片", "(1) (2) " }, new[] { Text(G2 + "Content1/Label1"), Text(G2 + "Content1/Label5"), Text(G2 + "Content1/Label6") });
            // Two pinned columns tied by two level links: the feet's hinges lie on the links' line.
            h = new Harness();
            // Bars 1–2 are the left column and 3–4 the right, each rigid at mid-height; the ties
            // drawn after Hinged are bars 5 and 6.
            Bars(h, 0, 0, 0, 1, 0, 1, 0, 2, 6, 0, 6, 1, 6, 1, 6, 2);
            Hinged(h);
            Bars(h, 0, 1, 6, 1, 0, 2, 6, 2);
            Supports(h, 1, 0, 0, 6, 0);
            h.Tool("AIBtn", "GeometricBtn2");
            Assert.Equal(new[] { "三刚片规则", "大地刚片", "(1) (2) ", "(3) (4) " },
                         new[] { Text(G2 + "Content1/Label1"), Text(G2 + "Content1/Label5"), Text(G2 + "Content1/Label6"), Text(G2 + "Content1/Label7") });
            h.NoErrors();
        }

        // ---- SectionMethodBtn: searchSingleRod and makeSolveEquations ----

        private static Harness Triangle()
        {
            Harness h = new Harness();
            h.Draw(0, 0, 4, 0);
            h.Draw(4, 0, 2, 2);
            // Bars 1 A(0,0)-B(4,0), 2 B-C(2,2), 3 C-A; the 10 down at C splits into 5 up at each
            // support.
            h.Draw(2, 2, 0, 0);
            Supports(h, 1, 0, 0);
            Supports(h, 6, 4, 0);
            Load(h, 2, 2, 10, 270);
            h.Tool("AIBtn", "SectionMethodBtn");
            return h;
        }

        [Fact]
        public void TheTriangleGivesTheBottomBarInTensionAndTheSidesInCompression()
        {
            Harness h = Triangle();
            // At A, 5 up = -F·sin 45° on A-C gives -7.07; its horizontal part 7.07·cos 45° = 5 is
            // the bottom bar's tension.
            Assert.Equal(5, Force(h, 1, 1), 2);
            Assert.Equal(-7.07, Force(h, 2, 1), 2);
            Assert.Equal(-7.07, Force(h, 3, 1), 2);
            h.NoErrors();
        }

        [Fact]
        public void AJointCutGivesTheSameForceFromEitherEndOfTheBar()
        {
            Harness h = Triangle();
            Assert.Equal(5, Force(h, 1, 2, out string atA), 2);            // A is the bar's left end
            Assert.Contains("(A点)", atA);
            Assert.Equal(-7.07, Force(h, 2, 2, out string atC), 2);       // C is the left end of C-B
            Assert.Contains("(C点)", atC);
            Assert.Equal(-7.07, Force(h, 3, 2), 2);                        // C is the right end of A-C
            h.NoErrors();
        }

        /// <summary>Warren truss of three panels, A(0,0)-D(6,0) below, E(1,2) F(3,2) G(5,2) above,
        /// hinged at A, roller at D, 10 down at B(2,0). Bars: 1 AB, 2 BC, 3 CD, 4 EF, 5 FG, 6 AE,
        /// 7 EB, 8 BF, 9 FC, 10 CG, 11 GD.</summary>
        private static Harness Warren()
        {
            Harness h = new Harness();
            Bars(h, 0, 0, 2, 0, 2, 0, 4, 0, 4, 0, 6, 0, 1, 2, 3, 2, 3, 2, 5, 2,
                 0, 0, 1, 2, 1, 2, 2, 0, 2, 0, 3, 2, 3, 2, 4, 0, 4, 0, 5, 2, 5, 2, 6, 0);
            Supports(h, 1, 0, 0);
            Supports(h, 6, 6, 0);
            Load(h, 2, 0, 10, 270);
            h.Tool("AIBtn", "SectionMethodBtn");
            return h;
        }

        /// <summary>Pratt truss A(0,0) B(2,0) C(4,0) D(6,0), E(2,2) F(4,2) of hinged bars, hinged at A, roller
        /// at D, 12 down at (loadX, 0). Bars: 1 AB, 2 BC, 3 CD, 4 EF, 5 AE, 6 BE, 7 EC, 8 CF, 9 FD. Three-hinged, it
        /// is hinged at D too and has no CD, so the bars after BC are one lower. With gap, a bar drawn second from B
        /// and deleted leaves bar 2 and vertex 3 unused, so the bars from BC on are one higher.</summary>
        private static Harness Pratt(float loadX, bool gap, bool threeHinged = false)
        {
            Harness h = new Harness();
            Hinged(h);
            Bars(h, 0, 0, 2, 0);
            // Drawn second, the gap bar takes number 2 and creates vertex 3 at (2, -2).
            if (gap) Bars(h, 2, 0, 2, -2);
            Bars(h, 2, 0, 4, 0);
            if (!threeHinged) Bars(h, 4, 0, 6, 0);
            Bars(h, 2, 2, 4, 2, 0, 0, 2, 2, 2, 0, 2, 2, 2, 2, 4, 0, 4, 0, 4, 2, 4, 2, 6, 0);
            if (gap)
            {
                h.Tool("DrawBtn", "SingleSelectBtn");
                // Tapping the gap bar's midpoint selects it; side Btn2 and the window's Btn1 then
                // delete it, leaving its numbers unused.
                h.Run("tap " + Harness.P(2, -1), "click Canvas/SideBtns/Btn2", "click Canvas/SmallWindowContainer/SmallWindow/Btn1", "wait 0.3");
            }
            Supports(h, 1, 0, 0);
            // The tap relies on support tool 1 still being selected, adding a second hinge at D.
            if (threeHinged) h.Run("tap " + Harness.P(6, 0)); else Supports(h, 6, 6, 0);
            Load(h, loadX, 0, 12, 270);
            return h;
        }

        [Fact]
        public void AMomentCutKeepsTheSignOfAChordInCompression()
        {
            Harness h = Warren();
            // Reactions: A = 10·4/6 = 6.67 up, D = 3.33; about E(1,2), 6.67·1 - F·2 = 0 gives
            // 3.33.
            Assert.Equal(3.33, Force(h, 1, 1, out string eq), 2);          // about E, left part
            Assert.Contains("6.67*1(A点)-F(1)*2 = 0", eq);
            Assert.Equal(-6.67, Force(h, 4, 1, out eq), 2);               // about B, left part
            Assert.Contains("6.67*2(A点)+F(4)*2 = 0", eq);
            // Right of the cut about C(4,0): D's 3.33 at arm 2 against the chord at arm 2 gives
            // -3.33.
            Assert.Equal(-3.33, Force(h, 5, 1), 2);                        // about C, right part
            // GD's vertical share is 2/√5 and it carries D's 3.33, so |F| = 3.33·√5/2 = 3.73.
            Assert.Equal(-3.73, Force(h, 11, 1), 2);
            h.NoErrors();
        }

        [Fact]
        public void AProjectionCutCountsTheSupportForceOnEitherSide()
        {
            Harness h = Warren();
            // EB's vertical share 2/√5 carries A's 6.67, so F = 6.67·√5/2 = 7.45.
            Assert.Equal(7.45, Force(h, 7, 1, out string eq), 2);          // left part: A with 0 across and 6.67 up
            Assert.Contains("6.67(点A)+F'y = 0", eq);
            Assert.Equal(3.73, Force(h, 8, 1), 2);
            Assert.Equal(-3.73, Force(h, 9, 1), 2);                        // right part: D
            Assert.Equal(-7.45, Force(h, 6, 1), 2);                        // joint A, the bars' left end
            h.NoErrors();
        }

        [Fact]
        public void ATermAfterANegativeOneHasItsSignAndFyIsMinusTheTerms()
        {
            // Pratt does not open the section panel, so the next line does; with 12 at B, A =
            // 12·4/6 = 8 and D = 4.
            Harness h = Pratt(2, false);
            h.Tool("AIBtn", "SectionMethodBtn");
            // -24 + 32 + 2F = 0 gives F = -4.
            Assert.Equal(-4, Force(h, 4, 1, out string eq), 2);           // EF about C
            Assert.Contains("-12*2(B点)+8*4(A点)+F(4)*2 = 0", eq);
            // F'y = 4 over EC's sin 45° gives 5.66 in size.
            Assert.Equal(-5.66, Force(h, 7, 1, out eq), 2);               // EC by projection, in compression
            Assert.Contains("-12(点B)+8(点A)+F'y = 0\n∴ F'y = 4\n", eq);
            // BE is vertical, so its force equals F'y = 12.
            Assert.Equal(12, Force(h, 6, 1, out eq), 2);                  // BE by projection, in tension
            Assert.Contains("-12(点B)+F'y = 0\n∴ F'y = 12\n", eq);
            h.NoErrors();
        }

        [Fact]
        public void ABarNoCutReachesShowsNoneAndNoCut()
        {
            Harness h = Pratt(4, false, true);                             // BC lies in no cut of the three-hinged truss
            h.Tool("AIBtn", "SectionMethodBtn");
            // Only the bar is typed here; Label2 is read without switching tabs.
            h.Run("type " + SM + "Content1/Input1 2", "wait 0.1");
            Assert.Equal("无", Text(SM + "Content1/Label2"));
            h.NoErrors();
        }

        [Fact]
        public void ThreeLinkSupportsTakeTheMomentArmAcrossTheTwoParallelLinks()
        {
            // A(2,0) on a Y link, B(0,0) and C(0,2) on X links, 10 down at C.
            Harness h = new Harness();
            h.Draw(2, 0, 0, 0);
            h.Draw(0, 0, 0, 2);
            h.Draw(0, 2, 2, 0);
            Supports(h, 6, 2, 0);
            Supports(h, 5, 0, 0, 0, 2);
            Load(h, 0, 2, 10, 270);
            h.Tool("AIBtn", "SectionMethodBtn");
            // Vertical balance puts all 10 on A's Y link; its moment about B, 10·2, is met by C's
            // X force at arm 2, hence 10 and -10. C-A at 45° then carries 10·√2 = 14.14.
            Assert.Equal(-14.14, Force(h, 3, 1, out string eq), 2);
            Assert.Contains("点C X方向力: 10.00\n点B X方向力: -10.00", eq);
            h.NoErrors();
        }

        [Fact]
        public void AMomentCutTakesTheHorizontalArmToAVerticalBar()
        {
            // A(0,0) B(2,0) C(4,0) D(2,1), hinged at A, roller at C, 10 down at B. Bars: 1 AB, 2 BC, 3 AD, 4 DC, 5 BD.
            Harness h = new Harness();
            Hinged(h);
            Bars(h, 0, 0, 2, 0, 2, 0, 4, 0, 0, 0, 2, 1, 2, 1, 4, 0, 2, 0, 2, 1);
            Supports(h, 1, 0, 0);
            Supports(h, 6, 4, 0);
            Load(h, 2, 0, 10, 270);
            h.Tool("AIBtn", "SectionMethodBtn");
            // BD is vertical and the only bar at B with a vertical share, so it takes the full 10.
            Assert.Equal(10, Force(h, 5, 1), 2);                           // joint B by projection
            Assert.Equal(10, Force(h, 5, 2), 2);                           // cut AB, BD, DC about C
            // BC and AD both pass through A, so only BD's horizontal arm of 2 and the right-hand
            // support remain.
            Assert.Equal(10, Force(h, 5, 3, out string eq), 2);           // cut BC, AD, BD about A
            Assert.Contains("-F(5)*2 = 0", eq);
            h.NoErrors();
        }

        [Fact]
        public void ABarWithNoCutAndABarThatDoesNotExistAreTold()
        {
            // A square with both diagonals: no cut isolates bar 1.
            Harness h = new Harness();
            // Bars 1–4 are the sides and 5–6 the diagonals, so there is no bar 9.
            Bars(h, 0, 0, 2, 0, 2, 0, 2, 2, 2, 2, 0, 2, 0, 2, 0, 0, 0, 0, 2, 2, 2, 0, 0, 2);
            Supports(h, 1, 0, 0);
            Supports(h, 6, 2, 0);
            Load(h, 2, 2, 10, 270);
            h.Tool("AIBtn", "SectionMethodBtn");
            Assert.Equal("无", Text(SM + "Content1/Label2"));
            h.Run("click " + SM + "Tabs/Tab2");
            Assert.EndsWith("找不到截面", Text(SM + "Content2/Label"));
            h.Run("click " + SM + "Tabs/Tab1", "type " + SM + "Content1/Input1 9");
            Assert.Contains("SmallWindow/Label = 输入数据有误，请修改", h.Show());
            h.NoErrors();
        }

        [Fact]
        public void VertexNumbersWithAGapStillFindTheirJoints()
        {
            Harness h = new Harness();
            h.Draw(-3, 2, -3, 3);                                          // vertices 1, 2 and member 1
            h.Draw(0, 0, 4, 0);
            h.Draw(4, 0, 2, 2);
            h.Tool("DrawBtn", "SingleSelectBtn");
            h.Run("tap " + Harness.P(-3, 2.5f), "click Canvas/SideBtns/Btn2", "click Canvas/SmallWindowContainer/SmallWindow/Btn1", "wait 0.3");
            h.Tool("DrawBtn", "DrawLineBtn");
            h.Draw(2, 2, 0, 0);                                            // member 1 again, vertices stay 3, 4, 5
            Assert.Equal(new[] { 3, 4, 5 }, GameManager.gameManager.drawVertices.vertices.Select(v => v.no).ToArray());
            Supports(h, 1, 0, 0);
            Supports(h, 6, 4, 0);
            Load(h, 2, 2, 10, 270);
            h.Tool("AIBtn", "SectionMethodBtn");
            // Bar 2 is the bottom chord (0,0)-(4,0), so the triangle's 5 in tension is expected
            // despite the vertex gap.
            Assert.Equal(5, Force(h, 2, 1), 2);
            h.NoErrors();
        }

        [Fact]
        public void BarsAddedAtSupportsTakeNumbersNoMemberHas()
        {
            // Hinged bars A(0,0) B(3,0) C(6,0) D(3,3), bar 1 renumbered 7: the bars are 2..5 and 7.
            Harness h = new Harness();
            Hinged(h);
            // Bars 1 AB, 2 BC, 3 DC, 4 AD, 5 BD.
            Bars(h, 0, 0, 3, 0, 3, 0, 6, 0, 3, 3, 6, 0, 0, 0, 3, 3, 3, 0, 3, 3);
            h.Tool("DrawBtn", "SingleSelectBtn");
            // Tapping bar 1's midpoint selects it; the member panel's input renumbers it 7.
            h.Run("tap " + Harness.P(1.5f, 0), "click Canvas/SideBtns/Btn1", "wait 0.3",
                  "type Canvas/ContainersParent/SingleMemberContainer(Clone)/Content1/Input 7", "click Canvas/ContainersParent/SingleMemberContainer(Clone)/ReturnBtn", "wait 0.3");
            Supports(h, 1, 0, 0);
            Supports(h, 6, 6, 0);
            Supports(h, 5, 3, 0);
            h.Tool("AIBtn", "GeometricBtn2");
            string[] bars = Text(G2 + "Content1/Label5").Split(' ', System.StringSplitOptions.RemoveEmptyEntries);
            // Five members plus the link at B give six distinct tokens only if the link's number
            // matches no member's.
            Assert.Equal(6, bars.Distinct().Count());
            h.NoErrors();
        }

        [Fact]
        public void GapsInBarAndVertexNumbersChangeNeitherTheBodiesNorTheForces()
        {
            // Index 0 holds the run without the gap, index 1 the run with it.
            string[] bodies = new string[2], w = new string[2];
            double[][] f = new double[2][];
            for (int gap = 0; gap < 2; gap++)
            {
                Harness h = Pratt(4, gap == 1, true);
                h.Tool("AIBtn", "GeometricBtn2");
                bodies[gap] = Text(G2 + "Content1/Label5");
                h.Run("click " + G2 + "Tabs/Tab2");
                w[gap] = Text(G2 + "Content2/Label1");
                h.Run("click " + G2 + "ReturnBtn", "wait 0.3");
                h.Tool("AIBtn", "SectionMethodBtn");
                // Three-hinged numbering is AB 1, BC 2, EF 3, AE 4, BE 5, EC 6, CF 7, FD 8; the
                // gap shifts every bar from BC on by one.
                f[gap] = new[] { Force(h, 1, 1), Force(h, 4 + gap, 1), Force(h, 8 + gap, 1) };   // AB, AE, FD
                h.NoErrors();
            }
            Assert.Equal("(4) (5) (1) (6) (2) (3) (7) (8) ", bodies[0]);
            // The same order as without the gap, each number from 2 on raised by one.
            Assert.Equal("(5) (6) (1) (7) (3) (4) (8) (9) ", bodies[1]);
            Assert.Equal(w[0], w[1]);
            // Exact equality works because each force is parsed from two-decimal text.
            Assert.Equal(new[] { -4, -5.66, -11.31 }, f[0]);
            Assert.Equal(f[0], f[1]);
        }
    }
}
