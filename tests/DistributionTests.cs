using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using AlgorithmUsingPostMethod;
using MomentDistrubutionMethod;
using Xunit;

namespace Tests
{
    /// <summary>Displacement method and moment distribution.</summary>
    public class DistributionTests
    {
        private const string SM = "Canvas/ContainersParent/SingleMemberContainer(Clone)/", SV = "Canvas/ContainersParent/SingleVertexContainer(Clone)/";
        private const string MDMC = "Canvas/ContainersParent/MDMContainer(Clone)/Content/", DMC = "Canvas/ContainersParent/DispMethodContainer(Clone)/Content/";

        /// <summary>A beam along y = 0 through xs: A hinged, the next `rollers` points on rollers (vertical reaction).</summary>
        private static Harness Beam(int rollers, params float[] xs)
        {
            Harness h = new Harness();
            for (int i = 1; i < xs.Length; i++) h.Draw(xs[i - 1], 0, xs[i], 0);
            h.Tool("SupportBtn", "SupportBtn1");
            h.Run("tap " + Harness.P(xs[0], 0));
            h.Tool("SupportBtn", "SupportBtn6");
            for (int i = 1; i <= rollers; i++) h.Run("tap " + Harness.P(xs[i], 0));
            return h;
        }

        /// <summary>Tool LoadBtn&lt;n&gt; (n = 0: the tool in use), a tap at (x, y), the panel's load inputs
        /// typed in order, then closed.</summary>
        private static void Load(Harness h, int n, string panel, float x, float y, params string[] inputs)
        {
            if (n > 0) h.Tool("LoadBtn", "LoadBtn" + n);
            h.Run("tap " + Harness.P(x, y), "wait 0.2");
            for (int i = 0; i < inputs.Length; i++) h.Run("type " + panel + "Content3/Input" + (i + 1) + " " + inputs[i]);
            h.Run("click " + panel + "ReturnBtn", "wait 0.3");
        }

        private static Harness TwoSpanBeamWithQ1()
        {
            Harness h = Beam(2, 0, 4, 8);
            Load(h, 2, SM, 2, 0, "1");
            Load(h, 0, SM, 6, 0, "1");
            return h;
        }

        /// <summary>The last number of each moment label, by its end name ("BA" is member BA at B).</summary>
        private static Dictionary<string, double> Ends(string shown)
        {
            return Regex.Matches(shown, @"MDMResultLb\(Clone\) = <b>(\w+)</b>.*?(-?\d+\.\d+)(?:</b>)?(?:\\n)*\r?$", RegexOptions.Multiline)
                .ToDictionary(m => m.Groups[1].Value, m => double.Parse(m.Groups[2].Value, CultureInfo.InvariantCulture));
        }

        /// <summary>The numbers shown by the plain labels (loads, diagram values, factors).</summary>
        private static List<double> Numbers(string shown)
        {
            return Regex.Matches(shown, @"LabelParent/Label\(Clone\) = (-?\d+\.\d+)\r?$", RegexOptions.Multiline)
                .Select(m => double.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture)).ToList();
        }

        private static void Near(double expected, double actual) { Assert.InRange(actual, expected - 0.011, expected + 0.011); }

        private static void Steps(Harness h, int n) { for (int i = 0; i < n; i++) h.Run("click " + MDMC + "Btn2"); }

        // ---- moment distribution ----

        [Fact]
        public void TwoSpanBeamSharesBHalfAndHalfAndEndsAtQL2Over8()
        {
            Harness h = TwoSpanBeamWithQ1();
            h.Tool("AIBtn", "MomentDistributionBtn");
            Steps(h, 1);                                        // release B: the factors show
            Assert.Equal(2, Numbers(h.Show()).Count(v => Math.Abs(v - 0.5) < 1e-9));
            Steps(h, 1);
            h.Run("click " + MDMC + "Btn3");
            Dictionary<string, double> m = Ends(h.Show());
            Near(2, m["BA"]);
            Near(-2, m["BC"]);
            Near(0, m["AB"]);
            Near(0, m["CB"]);
            h.NoErrors();
        }

        [Fact]
        public void ThreeSpanBeamInATypedOrderConvergesToTheMatrixSolution()
        {
            Harness h = Beam(3, 0, 4, 8, 12);
            Load(h, 1, SM, 2, 0, "8");                          // 8 down at mid-span of AB
            h.Tool("CalculateBtn", "MBtn");
            List<double> matrix = Numbers(h.Show());
            Assert.Contains(matrix, v => Math.Abs(v + 3.2) < 0.006);   // M at B = 0.1PL
            Assert.Contains(matrix, v => Math.Abs(v - 0.8) < 0.006);   // M at C = 0.025PL
            h.Tool("AIBtn", "MomentDistributionBtn");
            h.Run("type " + MDMC + "Input CB", "click " + MDMC + "Btn1");
            Assert.Equal("CB", Harness.Get<UnityEngine.UI.InputField>(MDMC + "Input").text);
            Steps(h, 16);
            h.Run("click " + MDMC + "Btn3");
            Dictionary<string, double> m = Ends(h.Show());
            Near(3.2, m["BA"]);
            Near(-3.2, m["BC"]);
            Near(-0.8, m["CB"]);
            Near(0.8, m["CD"]);
            h.NoErrors();
        }

        /// <summary>Renaming A to E puts the vertices in the order B, C, D, E while the joints stay E, B,
        /// C, D: members, joint moments and joint forces must still meet at the right vertex.</summary>
        [Fact]
        public void JointLoadsAndMembersFollowVerticesWhenVertexOrderDiffersFromJointOrder()
        {
            Harness h = Beam(2, 0, 4, 8, 10);                   // D(10,0) is a free overhang tip
            Load(h, 1, SV, 10, 0, "2", "270");                  // 2 down at the tip
            Load(h, 3, SV, 4, 0, "4");                          // a couple of 4 at B
            h.Tool("DrawBtn", "SingleSelectBtn");
            h.Run("tap " + Harness.P(0, 0), "click Canvas/SideBtns/Btn1", "wait 0.2", "type " + SV + "Content1/Input3 E",
                  "click " + SV + "ReturnBtn", "wait 0.3");
            Assert.Equal("BCDE", string.Concat(GameManager.gameManager.drawVertices.vertices));
            h.Tool("CalculateBtn", "MBtn");
            List<double> matrix = Numbers(h.Show());
            h.Tool("AIBtn", "MomentDistributionBtn");
            Steps(h, 16);
            h.Run("click " + MDMC + "Btn3");
            Dictionary<string, double> m = Ends(h.Show());
            foreach (double v in new[] { m["BE"], m["BC"], m["CD"] })
                Assert.Contains(matrix, x => Math.Abs(Math.Abs(x) - Math.Abs(v)) < 0.006);
            Near(-3, m["BE"]);
            Near(-1, m["BC"]);
            Near(4, m["CB"]);
            Near(-4, m["CD"]);
            h.NoErrors();
        }

        [Fact]
        public void FrameCornerWithAPinnedFarEndSplitsFourToThreeAsTheMatrixSolution()
        {
            Harness h = new Harness();
            h.Draw(0, 0, 0, 4);
            h.Draw(0, 4, 4, 4);                                  // from the unsupported corner B to C
            h.Tool("SupportBtn", "SupportBtn2");
            h.Run("tap " + Harness.P(0, 0));
            h.Tool("SupportBtn", "SupportBtn1");
            h.Run("tap " + Harness.P(4, 4));
            Load(h, 2, SM, 2, 4, "1");
            h.Tool("CalculateBtn", "MBtn");
            List<double> matrix = Numbers(h.Show());
            Assert.Contains(matrix, v => Math.Abs(v - 0.57) < 0.006);
            Assert.Contains(matrix, v => Math.Abs(v + 1.14) < 0.006);
            h.Tool("AIBtn", "MomentDistributionBtn");
            Steps(h, 2);
            h.Run("click " + MDMC + "Btn3");
            Dictionary<string, double> m = Ends(h.Show());
            Near(0.57, m["AB"]);                                 // qL²/8 · 4/7, half carried to A
            Near(1.14, m["BA"]);
            Near(-1.14, m["BC"]);
            h.NoErrors();
        }

        /// <summary>The code distributes no sway and has no message for it: the panel opens, clamped
        /// supports stay clamped (links are screened at hinge vertices only) and a sway load gives no
        /// end moments.</summary>
        [Fact]
        public void SwayPortalOpensWithoutMessageAndKeepsItsClampedSupports()
        {
            Harness h = new Harness();
            h.Draw(0, 0, 0, 4);
            h.Draw(0, 4, 4, 4);
            h.Draw(4, 4, 4, 0);
            h.Tool("SupportBtn", "SupportBtn2");
            h.Run("tap " + Harness.P(0, 0), "tap " + Harness.P(4, 0));
            Load(h, 1, SV, 0, 4, "10", "0");
            h.Tool("AIBtn", "MomentDistributionBtn");
            Steps(h, 8);
            string shown = h.Show();
            Assert.DoesNotContain("无法解答此结构", shown);
            Assert.All(Ends(shown).Values, v => Near(0, v));
            Assert.Equal(Database.SupportType.ClampedSupport, GameManager.gameManager.drawVertices.vertices[0].supportType);
            h.NoErrors();
        }

        // Fixed-end forces of MDM_Element: EI = 2, L = 4; end moments as (i, j).
        private static double[] Fem(int indx, int joNo, params ElemLoad[] loads)
        {
            return new MDM_Element(indx, 1, 2, 2.0, 4.0, 0.0).getEndMoment(joNo, new JointLoad[0], loads);
        }

        private static void Near(double i, double j, double[] m) { Assert.InRange(m[0], i - 1e-9, i + 1e-9); Assert.InRange(m[1], j - 1e-9, j + 1e-9); }

        [Fact]
        public void ForcesOnAFixedMemberGivePab2OverL2AndQL2Over12()
        {
            Near(5.625, -1.875, Fem(1, 0, new ElemLoad(1, 2, 1, 10)));          // P = 10 at a = 1
            Near(4, -4, Fem(1, 0, new ElemLoad(1, 12, 3, 0, 4)));                // q = 3 over the span
            Near(2.75, -1.25, Fem(1, 0, new ElemLoad(1, 12, 3, 0, 2)));          // q = 3 over the first half...
            Near(2.75, -1.25, Fem(1, 0, new ElemLoad(1, 1, 2, 3)));              // ...is case 1 with a = 2
        }

        [Fact]
        public void PinnedFarEndGivesQL2Over8AtTheFixedEndWhicheverEndIsPinned()
        {
            Near(6, 0, Fem(3, 0, new ElemLoad(1, 12, 3, 0, 4)));                 // released at i: j pinned
            Near(0, -6, Fem(3, 1, new ElemLoad(1, 12, 3, 0, 4)));                // released at j: i pinned
        }

        [Fact]
        public void ACoupleGivesMb2aMinusbOverL2AndACantileverTakesItWhole()
        {
            Near(0.75, -1.25, Fem(1, 0, new ElemLoad(1, 3, 1, 4)));              // M = 4 at a = 1, b = 3
            Near(4, 0, Fem(4, 0, new ElemLoad(1, 3, 1, 4)));                    // fixed at i, free at j
            Near(0, 4, Fem(4, 1, new ElemLoad(1, 3, 1, 4)));                    // fixed at j, free at i
        }

        [Fact]
        public void SettlingOneEndEqualsTheOppositeSettlementOfTheOtherAndARotationCarriesHalf()
        {
            Near(-0.75, -0.75, Fem(1, 0, new ElemLoad(1, 8, 0, 1)));            // i moves by 1: 6EI/L²
            Near(-0.75, -0.75, Fem(1, 0, new ElemLoad(1, 9, 0, -1)));           // j moves by -1
            Near(0, -0.375, Fem(3, 1, new ElemLoad(1, 9, 0, -1)));              // i pinned: 3EI/L²
            Near(-2, -1, Fem(1, 0, new ElemLoad(1, 10, 0, 1)));                 // i turns by 1: 4EI/L, 2EI/L
            Near(-1, -2, Fem(1, 0, new ElemLoad(1, 11, 0, 1)));                 // j turns by 1
        }

        // ---- displacement method ----

        [Fact]
        public void TwoSpanBeamHasOneRotationAtBAndTheSameResultWhenOpenedAgain()
        {
            Harness h = TwoSpanBeamWithQ1();
            h.Tool("AIBtn", "DisplacementMethodBtn");
            string first = h.Show();
            Assert.Contains(DMC + "Label1 = 1.50Z<size=30>1</size>+-0.00=0\\n∴ Z<size=30>1</size>=0.00; ", first);
            Assert.Equal(2, Numbers(first).Count(v => Math.Abs(v + 2) < 0.006));   // Rp = final: M at B = qL²/8
            h.Tool("AIBtn", "DisplacementMethodBtn");                            // again, over the open panel
            Assert.Equal(first, h.Show());
            h.Run("click " + DMC + "Table/Checkbox0");                           // the unit state Z1
            List<double> unit = Numbers(h.Show());
            Assert.Contains(unit, v => Math.Abs(v + 0.75) < 0.006);              // 3EI/L at B
            Assert.Contains("line DMShowLine", h.Show());
            h.NoErrors();
        }

        [Fact]
        public void PortalWithOneRotationAndOneSwayAgreesWithTheMatrixSolution()
        {
            Harness h = new Harness();
            h.Draw(0, 0, 0, 4);
            h.Draw(0, 4, 4, 4);
            h.Draw(4, 4, 4, 0);
            h.Tool("SupportBtn", "SupportBtn2");
            h.Run("tap " + Harness.P(0, 0), "tap " + Harness.P(4, 0));
            h.Tool("DrawBtn", "SingleSelectBtn");                                // C a hinge joint
            h.Run("tap " + Harness.P(4, 4), "click Canvas/SideBtns/Btn1", "wait 0.2", "pick " + SV + "Content1/Poplist 1",
                  "click " + SV + "ReturnBtn", "wait 0.3");
            Load(h, 1, SV, 0, 4, "10", "0");                                      // 10 to the right at B
            h.Tool("CalculateBtn", "MBtn");
            List<double> matrix = Numbers(h.Show());
            h.Tool("AIBtn", "DisplacementMethodBtn");
            string shown = h.Show();
            Assert.Contains("1.75Z<size=30>1</size>-0.38Z<size=30>2</size>+-0.00=0\\n-0.38Z<size=30>1</size>+0.23Z<size=30>2</size>-10.00=0\\n", shown);
            Assert.Contains("∴ Z<size=30>1</size>=13.91; Z<size=30>2</size>=64.93; ", shown);
            // M at A = Rp (0) + 0.5·Z1 - 0.375·Z2, the unit diagrams' values at A
            h.Run("click " + DMC + "Table/Checkbox0");
            Assert.Contains(0.5, Numbers(h.Show()));
            h.Run("click " + DMC + "Table/Checkbox1");
            Assert.Contains(-0.38, Numbers(h.Show()));
            Assert.Contains(matrix, v => Math.Abs(v - (0.5 * 13.91 - 0.375 * 64.93)) < 0.01);   // -17.39
            h.NoErrors();
        }

        /// <summary>Beam A-B-C rigid through B, strut D-B hinged at B and drawn first: B is made of a hinge
        /// joint (listed first) and the beam's rigid joint, and BC starts at B. r11 = 3i + 3i = 1.5.</summary>
        [Fact]
        public void RigidJointWhoseFirstListedEndIsAHingedStrutTurnsTheBeamEndsAtTheJoint()
        {
            Harness h = new Harness();
            h.Draw(4, -4, 4, 0);                                                  // strut D→B
            h.Draw(0, 0, 4, 0);
            h.Draw(4, 0, 8, 0);
            h.Tool("DrawBtn", "SingleSelectBtn");                                 // the strut hinged at B
            h.Run("tap " + Harness.P(4, -2), "click Canvas/SideBtns/Btn1", "wait 0.3", "click " + SM + "Tabs/Tab1", "wait 0.3",
                  "pick " + SM + "Content1/Poplist2 0", "wait 0.2", "click " + SM + "ReturnBtn", "wait 0.3");
            h.Tool("SupportBtn", "SupportBtn1");
            h.Run("tap " + Harness.P(0, 0), "tap " + Harness.P(4, -4));
            h.Tool("SupportBtn", "SupportBtn6");
            h.Run("tap " + Harness.P(8, 0));
            Load(h, 2, SM, 6, 0, "1");                                            // q = 1 on BC
            h.Tool("CalculateBtn", "MBtn");
            List<double> matrix = Numbers(h.Show());
            h.Tool("AIBtn", "DisplacementMethodBtn");
            Assert.Contains(DMC + "Label1 = 1.50Z<size=30>1</size>-2.00=0\\n∴ Z<size=30>1</size>=1.33; ", h.Show());
            Assert.Contains(matrix, v => Math.Abs(v - 0.75 * 4 / 3.0) < 0.006);  // M at B = 3i·Z1 = qL²/16
            h.NoErrors();
        }

        [Fact]
        public void NoUnknownsAndATemperatureLoadWithOthersCloseWithTheCodesMessage()
        {
            Harness h = Beam(1, 0, 4);                                            // simply supported
            h.Tool("AIBtn", "DisplacementMethodBtn");
            Assert.Contains("SmallWindow/Label = 无法解答此结构", h.Show());
            Assert.DoesNotContain("DispMethodContainer", h.Show());
            h.NoErrors();
            h = TwoSpanBeamWithQ1();
            Load(h, 4, SM, 2, 0, "10", "20");
            h.Tool("AIBtn", "DisplacementMethodBtn");
            Assert.Contains("SmallWindow/Label = 无法解答此结构", h.Show());
            Assert.DoesNotContain("DispMethodContainer", h.Show());
            h.NoErrors();
        }

        /// <summary>A panel replaced by the next one clears the shared DMContainerCtrl.isActive in its
        /// OnDestroy, after the next panel's OnEnable.</summary>
        [Fact]
        public void ResultPanelsOpenedOverEachOtherKeepTheirDiagrams()
        {
            Harness h = TwoSpanBeamWithQ1();
            h.Tool("AIBtn", "DisplacementBtn");
            h.Run("tap " + Harness.P(6, 0), "wait 0.2", "click Canvas/ContainersParent/DispContainer(Clone)/Tabs/Tab2", "wait 0.2");
            h.Tool("AIBtn", "DisplacementMethodBtn");
            h.Run("click " + DMC + "Table/Checkbox0");
            Assert.Contains(Numbers(h.Show()), v => Math.Abs(v + 0.75) < 0.006);
            h.Tool("AIBtn", "MomentDistributionBtn");
            Near(2, Ends(h.Show())["BA"]);
            h.NoErrors();
        }
    }
}
