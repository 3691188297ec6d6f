using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using InterfaceClass;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>Displacement by the unit-load method and the force method step by step.</summary>
    public class MethodTests
    {
        private const string VP = "Canvas/ContainersParent/SingleVertexContainer(Clone)/";
        private const string MP = "Canvas/ContainersParent/SingleMemberContainer(Clone)/";
        private const string DP = "Canvas/ContainersParent/DispContainer(Clone)/";
        private const string FP = "Canvas/ContainersParent/ForceMethodContainer(Clone)/";
        private const string SP = "Canvas/ContainersParent/SettingsContainer(Clone)/";
        private static GameManager Gm { get { return GameManager.gameManager; } }

        private static void Support(Harness h, int kind, params float[] xy)
        {
            if (Gm.responseMode.ToString() != "AddSupport" + kind) h.Tool("SupportBtn", "SupportBtn" + kind);   // picked again it goes off
            for (int i = 0; i < xy.Length; i += 2) h.Run("tap " + Harness.P(xy[i], xy[i + 1]));
        }

        /// <summary>Force tool on a vertex (VP) or a member's point (MP): the panel's inputs in order, then back.</summary>
        private static void Force(Harness h, string panel, float x, float y, params string[] inputs)
        {
            if (Gm.responseMode != ResponseMode.AddLoad1) h.Tool("LoadBtn", "LoadBtn1");
            h.Run("tap " + Harness.P(x, y), "wait 0.3");
            for (int i = 0; i < inputs.Length; i++) h.Run("type " + panel + "Content3/Input" + (i + 1) + " " + inputs[i], "wait 0.2");
            h.Run("click " + panel + "ReturnBtn", "wait 0.3");
        }

        /// <summary>Settings: Toggle1 pinned joints for the members drawn next, Toggle3 axial deformation (EA from the settings).</summary>
        private static void Setting(Harness h, string toggle)
        {
            h.Run("click Canvas/TopBtns/SettingsBtn", "wait 0.3", "click " + SP + "Content1/" + toggle, "click " + SP + "ReturnBtn", "wait 0.3");
        }

        private static string Text(string path) { return Harness.Get<Text>(path).text; }

        /// <summary>The displacement panel's result: the value after the last "=" of Content2/Label2.</summary>
        private static double Disp(Harness h, params string[] commands)
        {
            if (UnityEngine.GameObject.Find(DP + "Title") == null) h.Tool("AIBtn", "DisplacementBtn");
            h.Run(commands.Select(c => c.Replace("D/", DP)).Concat(new[] { "click " + DP + "Tabs/Tab2", "wait 0.3" }).ToArray());
            string t = Text(DP + "Content2/Label2");
            return double.Parse(t.Substring(t.LastIndexOf('=') + 1), CultureInfo.InvariantCulture);
        }

        /// <summary>Opens the force-method panel, runs the removals (F/ = the panel), opens tab 2: X1..Xn as printed.</summary>
        private static double[] Fm(Harness h, params string[] commands)
        {
            if (UnityEngine.GameObject.Find(FP + "Title") == null) h.Tool("AIBtn", "ForceMethodBtn");
            h.Run(commands.Select(c => c.Replace("F/", FP)).Concat(new[] { "click " + FP + "Tabs/Tab2", "wait 0.3" }).ToArray());
            return Regex.Matches(Text(FP + "Content2/Label1"), @"</size>=(-?[\d.]+);").Select(m => double.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture)).ToArray();
        }

        private static Harness Cantilever(float len)
        {
            Harness h = new Harness();
            h.Draw(0, 0, len, 0);
            Support(h, 2, 0, 0);
            return h;
        }

        [Fact]
        public void DispCantileverTipDeflectionAndRotation()
        {
            Harness h = Cantilever(2);
            Force(h, VP, 2, 0, "10", "270");
            double ei = SettingParas.defaultEI;
            Assert.Equal(10 * 8 / (3 * ei), Disp(h, "type D/Content1/Input2 1", "type D/Content1/Input3 270"), 2);
            h.Run("click " + DP + "Tabs/Tab1", "wait 0.3");
            Assert.Contains("Canvas/LabelParent/Label(Clone) = 1", h.Show().Split('\n'));      // the unit load's label
            Assert.Equal(-10 * 4 / (2 * ei), Disp(h, "click D/Content1/Toggle"), 2);             // unit couple: clockwise tip rotation
            h.NoErrors();
        }

        [Fact]
        public void DispAxialTermOfAHorizontalTipForce()
        {
            Harness h = new Harness();
            Setting(h, "Toggle3");
            h.Draw(0, 0, 2, 0);
            Support(h, 2, 0, 0);
            Force(h, VP, 2, 0, "10", "0");
            Assert.Equal(10 * 2 / SettingParas.defaultEA, Disp(h, "type D/Content1/Input2 1", "click D/Content1/Checkbox2"), 2);
            Assert.Contains("+∫NNp/EA", Text(DP + "Content2/Label1"));
            h.NoErrors();
        }

        /// <summary>Temperatures 10 and 20 on a cantilever of length 2 (α 1): a unit pull at the tip moves it α·t0·l = 15·2,
        /// with the moment term or without it.</summary>
        [Fact]
        public void DispAxialTermOfATemperatureLoadWithOrWithoutTheMomentTerm()
        {
            Harness h = Cantilever(2);
            h.Tool("LoadBtn", "LoadBtn4");
            h.Run("tap " + Harness.P(1, 0), "wait 0.3", "type " + MP + "Content3/Input1 10", "type " + MP + "Content3/Input2 20", "click " + MP + "ReturnBtn", "wait 0.3");
            Assert.Equal(30, Disp(h, "type D/Content1/Input2 1", "type D/Content1/Input3 0", "click D/Content1/Checkbox2"), 2);
            h.Run("click " + DP + "Tabs/Tab1", "wait 0.3");
            Assert.Equal(30, Disp(h, "click D/Content1/Checkbox1"), 2);
            Assert.Equal("∑∫Nαt", Text(DP + "Content2/Label1"));
            h.NoErrors();
        }

        [Fact]
        public void DispSimplySupportedMidSpanDeflection()
        {
            Harness h = new Harness();
            h.Draw(0, 0, 4, 0);
            Support(h, 1, 0, 0);
            Support(h, 6, 4, 0);
            Force(h, MP, 2, 0, "10");                                                              // at 0.5, 270 degrees
            Assert.Equal(10 * 64 / (48 * SettingParas.defaultEI), Disp(h, "type D/Content1/Input3 270"), 2);
            h.NoErrors();
        }

        [Fact]
        public void DispOnAStructureThatIsNotStableShowsTheCodesMessage()
        {
            Harness h = new Harness();
            h.Draw(0, 0, 2, 0);
            Support(h, 1, 0, 0);
            h.Tool("AIBtn", "DisplacementBtn");
            string shown = h.Show();
            Assert.Contains("无法解答此结构！", shown);
            Assert.DoesNotContain("DispContainer", shown);
        }

        /// <summary>Axial forces 1 pull at a = 1/3 and 2/3 of a cantilever of length 3 and at its tip: N is 3, 2, 1 on
        /// three segments. A unit pull at the tip gives (3 + 2 + 1)·1/EA = 6 (7 when a segment's length was taken from
        /// the one before); at 0.8 the unit diagram has a jump, giving (3 + 2 + 1·0.4)/EA = 5.4.</summary>
        [Fact]
        public void DispAxialIntegralTakesEachSegmentFromItsOwnStart()
        {
            Harness h = new Harness();
            Setting(h, "Toggle3");
            h.Draw(0, 0, 3, 0);
            Support(h, 2, 0, 0);
            Force(h, MP, 1.5f, 0, "1", "0.333333", "0");
            Force(h, MP, 1.5f, 0, "1", "0.666667", "0");
            Force(h, VP, 3, 0, "1", "0");
            double ea = SettingParas.defaultEA;
            Assert.Equal(6 / ea, Disp(h, "type D/Content1/Input2 1", "click D/Content1/Checkbox2"), 3);
            h.Run("click " + DP + "Tabs/Tab1", "wait 0.3");
            Assert.Equal(5.4 / ea, Disp(h, "type D/Content1/Input2 0.8"), 3);
            h.NoErrors();
        }

        /// <summary>Clamped at A(0,0), roller at B(4,0), 16 down at mid-span; B's vertical restraint removed.</summary>
        [Fact]
        public void FmProppedCantileverSolvesX1AndOpeningTab2AgainKeepsOneSet()
        {
            Harness h = Cantilever(4);
            Support(h, 6, 4, 0);
            Force(h, MP, 2, 0, "16");
            Assert.Equal(new[] { 5.0 }, Fm(h, "type F/Content1/Vertex/Input1 B", "click F/Content1/Button", "wait 0.2"));
            Assert.StartsWith("21.33X<size=30>1</size>-106.67=0.00", Text(FP + "Content2/Label1"));   // δ11 = L³/3EI, Δ1p = -5PL³/48EI
            Assert.Contains("Canvas/LabelParent/Label(Clone) = -32.00", h.Show().Split('\n'));     // Xp: Mp at A
            h.Run("click " + FP + "Content2/Table/Checkbox0", "wait 0.3");
            Assert.Contains("Canvas/LabelParent/Label(Clone) = 4.00", h.Show().Split('\n'));      // X1: M1 at A; M = 5·4 - 32 = -12
            h.Run("click " + FP + "Tabs/Tab1", "wait 0.3", "click " + FP + "Tabs/Tab2", "wait 0.3");
            Assert.Equal(2, h.Show().Split('\n').Count(l => l.Contains("Content2/Table/Checkbox")));
            h.NoErrors();
        }

        /// <summary>The propped cantilever drawn as A-B and B-C, C's restraint removed: in X1's state the shear is 1 on both, and each member gets its label.</summary>
        [Fact]
        public void FmEachMemberLabelsItsShearEvenWhenEqualToTheLast()
        {
            Harness h = new Harness();
            h.Draw(0, 0, 2, 0);
            h.Draw(2, 0, 4, 0);
            Support(h, 2, 0, 0);
            Support(h, 6, 4, 0);
            Fm(h, "type F/Content1/Vertex/Input1 C", "click F/Content1/Button", "wait 0.2");
            h.Run("click " + FP + "Content2/Table/Checkbox0", "wait 0.3", "click " + FP + "Content2/Checkbox2", "wait 0.3");
            Assert.Equal(2, h.Show().Split('\n').Count(l => Regex.IsMatch(l, @"^Canvas/LabelParent/Label\(Clone\) = -?1\.00$")));
            h.NoErrors();
        }

        [Fact]
        public void FmClampedBeamTwoRestraintsRemovedAtOneEnd()
        {
            Harness h = Cantilever(4);
            Support(h, 2, 4, 0);
            Force(h, MP, 2, 0, "16");
            double[] x = Fm(h, "type F/Content1/Vertex/Input1 B", "pick F/Content1/Vertex/Poplist 1", "click F/Content1/Button", "wait 0.2",
                "pick F/Content1/Vertex/Poplist 1", "click F/Content1/Button", "wait 0.2");       // Y, then the moment
            Assert.Equal(new[] { 8.0, -8.0 }, x);
            Assert.Equal(-16 * 4 / 8.0, -32 + 4 * x[0] + 1 * x[1], 2);                              // M at A = -PL/8; at B it is X2
            h.NoErrors();
        }

        /// <summary>Two spans of 2 on rollers at B and C, pinned at A, 16 at the first span's middle: the moment released
        /// at B's support is M_B = 3PL/32 = 3, and it uses up the one redundant restraint.</summary>
        [Fact]
        public void FmMomentReleasedAtAHingedSupportJoint()
        {
            Harness h = new Harness();
            h.Draw(0, 0, 2, 0);
            h.Draw(2, 0, 4, 0);
            Support(h, 1, 0, 0);
            Support(h, 6, 2, 0, 4, 0);
            Force(h, MP, 1, 0, "16");
            h.Tool("AIBtn", "ForceMethodBtn");
            h.Run("type " + FP + "Content1/Vertex/Input1 B", "pick " + FP + "Content1/Vertex/Poplist 1", "click " + FP + "Content1/Button", "wait 0.2");
            Assert.Equal("0", Text(FP + "Content1/Label1"));
            Assert.Equal(new[] { -3.0 }, Fm(h));
            h.NoErrors();
        }

        /// <summary>L-frame clamped at A(0,0), roller at C(2,2) settling 1.6 down: δ11·X1 = Δ with δ11 = 8/3 + 8.</summary>
        [Fact]
        public void FmSupportSettlementIsTheRightSideOfTheEquation()
        {
            Harness h = new Harness();
            h.Draw(0, 0, 0, 2);
            h.Draw(0, 2, 2, 2);
            Support(h, 2, 0, 0);
            Support(h, 6, 2, 2);
            h.Tool("DrawBtn", "SingleSelectBtn");
            h.Run("tap " + Harness.P(2, 2), "click Canvas/SideBtns/Btn1", "wait 0.3", "click " + VP + "Tabs/Tab3", "wait 0.3",
                "pick " + VP + "Content3/Poplist 2", "type " + VP + "Content3/Input2 -1.6", "wait 0.2", "click " + VP + "ReturnBtn", "wait 0.3");
            Assert.Equal(new[] { -0.15 }, Fm(h, "type F/Content1/Vertex/Input1 C", "click F/Content1/Button", "wait 0.2"));
            Assert.StartsWith("10.67X<size=30>1</size>+0.00=-1.60", Text(FP + "Content2/Label1"));
            h.NoErrors();
        }

        [Fact]
        public void FmNoRemovalTooManyAndAMechanismGetTheCodesMessages()
        {
            Harness h = Cantilever(4);
            Support(h, 6, 4, 0);
            Fm(h);
            Assert.Equal("请去除约束", Text(FP + "Content2/Label1"));
            h.Run("click " + FP + "Tabs/Tab1", "wait 0.3", "click " + FP + "Content1/Button", "wait 0.2", "click " + FP + "Content1/Button", "wait 0.2");
            Assert.Contains("多余约束数已经为0", h.Show());                                          // A's X was the one removed
            h.Run("click Canvas/SmallWindowContainer/SmallWindow/Btn1", "click " + FP + "Tabs/Tab2", "wait 0.3");
            Assert.Equal("去除约束后的结构几何可变\n请关闭窗口重新去除约束", Text(FP + "Content2/Label1"));
            h.NoErrors();
        }

        /// <summary>Truss A(0,0), B(4,0), C(2,2), pinned at A and B, 10 to the right at C: B's x reaction is -5. Every bar
        /// end at B is freed in x together (each on its own made a mechanism).</summary>
        [Fact]
        public void FmSupportComponentAtATrussJoint()
        {
            Harness h = new Harness();
            Setting(h, "Toggle1");
            Setting(h, "Toggle3");
            h.Draw(0, 0, 4, 0);
            h.Draw(4, 0, 2, 2);
            h.Draw(2, 2, 0, 0);
            Support(h, 1, 0, 0, 4, 0);
            Force(h, VP, 2, 2, "10");
            Assert.Equal(new[] { -5.0 }, Fm(h, "type F/Content1/Vertex/Input1 B", "click F/Content1/Button", "wait 0.2"));
            h.NoErrors();
        }

        /// <summary>Two cantilevers of length 2 clamped at A(0,0) and C(4,0), hinged at B; 16 at the left one's middle.
        /// Cutting B's vertical link: δ11 = 2·8/3, Δ1p = 16·1·5/6, X1 = -2.5.</summary>
        [Fact]
        public void FmLinkCutAtAHingedJoint()
        {
            Harness h = new Harness();
            h.Draw(0, 0, 2, 0);
            h.Draw(2, 0, 4, 0);
            h.Tool("DrawBtn", "SingleSelectBtn");
            h.Run("tap " + Harness.P(1, 0), "click Canvas/SideBtns/Btn1", "wait 0.3", "click " + MP + "Tabs/Tab1", "wait 0.3",
                "pick " + MP + "Content1/Poplist2 0", "wait 0.2", "click " + MP + "ReturnBtn", "wait 0.3");
            Support(h, 2, 0, 0, 4, 0);
            Force(h, MP, 1, 0, "16");
            h.Tool("AIBtn", "ForceMethodBtn");
            h.Run("type " + FP + "Content1/Vertex/Input1 B", "wait 0.2");
            Assert.Equal(new[] { "X方向力", "Y方向力" }, Harness.Get<Dropdown>(FP + "Content1/Vertex/Poplist").options.Select(o => o.text));
            Assert.Equal(new[] { -2.5 }, Fm(h, "pick F/Content1/Vertex/Poplist 1", "click F/Content1/Button", "wait 0.2"));
            h.NoErrors();
        }

        /// <summary>Propped cantilever A(0,0)-B(2,0)-C(4,0), 16 down at B; the moment cut in member 2 at 0.25 (x = 2.5)
        /// is C's reaction 5 times 1.5.</summary>
        [Fact]
        public void FmMomentCutInAMember()
        {
            Harness h = new Harness();
            h.Draw(0, 0, 2, 0);
            h.Draw(2, 0, 4, 0);
            Support(h, 2, 0, 0);
            Support(h, 6, 4, 0);
            Force(h, VP, 2, 0, "16", "270");
            Assert.Equal(new[] { 7.5 }, Fm(h, "click F/Content1/Toggle2", "type F/Content1/Member/Input1 2", "type F/Content1/Member/Input2 0.25",
                "pick F/Content1/Member/Poplist 2", "click F/Content1/Button", "wait 0.2"));
            h.NoErrors();
        }

        /// <summary>Frame A(0,0)-B(2,0)-C(4,0)-D(4,-2) clamped at A, roller (x) at D, with a pinned strut B-D.</summary>
        private static void StrutFrame(Harness h)
        {
            h.Draw(0, 0, 2, 0);
            h.Draw(2, 0, 4, 0);
            h.Draw(4, 0, 4, -2);
            Setting(h, "Toggle1");
            h.Draw(2, 0, 4, -2);
            Support(h, 2, 0, 0);
            Support(h, 5, 4, -2);
        }

        /// <summary>Frame A(0,0)-B(2,0)-C(4,0)-D(4,-2) clamped at A, roller (x) at D, with a pinned strut B-D, 10 down at C,
        /// axial deformation on. A's moment is removed first, then the strut: X1 and X2 equal the displacement method's
        /// M at A and N of the strut (22.75, 5.79).</summary>
        [Fact]
        public void FmStrutRemovedAfterAnotherRestraint()
        {
            Harness h = new Harness();
            Setting(h, "Toggle3");
            StrutFrame(h);
            Force(h, VP, 4, 0, "10", "270");
            h.Tool("CalculateBtn", "MBtn");
            AlgorithmUsingPostMethod.PostMethod pm = Gm.infos.postMethod;
            double[] expected = { -pm.getTrueEleEndForce(1)[2, 0], pm.getTrueEleEndForce(4)[0, 0] };
            double[] x = Fm(h, "pick F/Content1/Vertex/Poplist 2", "click F/Content1/Button", "wait 0.2",
                "click F/Content1/Toggle2", "type F/Content1/Member/Input1 4", "click F/Content1/Button", "wait 0.2");
            Assert.Equal(2, x.Length);
            Assert.InRange(x[0] - expected[0], -0.006, 0.006);
            Assert.InRange(x[1] - expected[1], -0.006, 0.006);
            h.NoErrors();
        }

        /// <summary>The strut frame above: cutting the strut's only restraint, then the button again, removes nothing more.</summary>
        [Fact]
        public void FmMemberWithNoRestraintLeftIsNotCutAgain()
        {
            Harness h = new Harness();
            StrutFrame(h);
            h.Tool("AIBtn", "ForceMethodBtn");
            h.Run("click " + FP + "Content1/Toggle2", "type " + FP + "Content1/Member/Input1 4", "click " + FP + "Content1/Button", "wait 0.2",
                "click " + FP + "Content1/Button", "wait 0.2");
            Assert.Equal("1", Text(FP + "Content1/Label1"));
            Assert.Contains("去除失败", h.Show());
            h.NoErrors();
        }

        /// <summary>Clamped at A(0,0), rollers at B(2,0) and C(4,0): C's one restraint cut, the button again removes nothing more.</summary>
        [Fact]
        public void FmVertexWithNoRestraintLeftIsNotCutAgain()
        {
            Harness h = new Harness();
            h.Draw(0, 0, 2, 0);
            h.Draw(2, 0, 4, 0);
            Support(h, 2, 0, 0);
            Support(h, 6, 2, 0, 4, 0);
            h.Tool("AIBtn", "ForceMethodBtn");
            h.Run("type " + FP + "Content1/Vertex/Input1 C", "click " + FP + "Content1/Button", "wait 0.2", "click " + FP + "Content1/Button", "wait 0.2");
            Assert.Equal("1", Text(FP + "Content1/Label1"));
            Assert.Contains("去除失败", h.Show());
            h.NoErrors();
        }
    }
}
