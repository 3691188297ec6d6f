/*
 * Checks natural frequencies and the equation of motion against hand results by reading numbers
 * out of the panels' labels. Cantilever and Beam build a model, set its supports with the support
 * tools and open a panel from the AI tool group. AddMass fills the motion-equation panel's inputs
 * to add one lumped mass. Numbers turns a label into the numbers it shows, so each assertion
 * compares against a closed form within 0.006 or a relative residual.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>Dynamics (natural frequencies, mode shapes) and the equation of motion.</summary>
    public class DynamicsTests
    {
        /// <summary>
        /// Path prefixes of the dynamics panel and the motion-equation panel; each ends in a slash
        /// so that a child name can be appended.
        /// </summary>
        private const string D = "Canvas/ContainersParent/DynamicsContainer(Clone)/", Q = "Canvas/ContainersParent/MotionEqContainer(Clone)/";

        /// <summary>
        /// Splits a label's text on spaces, line breaks and colons and keeps only the words that
        /// parse as invariant-culture numbers. For example, "a: 0.5 1\nb: 2" gives [0.5, 1, 2]. The
        /// order follows the text, so index 0 is the first number shown.
        /// </summary>
        private static double[] Numbers(string path)
        {
            return Harness.Get<Text>(path).text.Split(new[] { ' ', '\n', ':' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(w => double.TryParse(w, NumberStyles.Float, CultureInfo.InvariantCulture, out double v) ? v : double.NaN).Where(v => !double.IsNaN(v)).ToArray();
        }

        /// <summary>A cantilever A(0,0)-B(2,0) clamped at A, EI = 1, with the dynamics panel open.</summary>
        private static Harness Cantilever(bool memberMass)
        {
            Harness h = new Harness();
            // Toggle5 in the settings panel is flipped only when memberMass is false. The tip-mass
            // test relies on this to get the frequency of the typed mass alone.
            if (!memberMass)
                h.Run("click Canvas/TopBtns/SettingsBtn", "toggle Canvas/ContainersParent/SettingsContainer(Clone)/Content1/Toggle5",
                      "click Canvas/ContainersParent/SettingsContainer(Clone)/ReturnBtn", "wait 0.3");
            h.Draw(0, 0, 2, 0);
            // Support tool 2 is the clamped support, so A is fixed in both position and rotation.
            h.Tool("SupportBtn", "SupportBtn2");
            h.Run("tap " + Harness.P(0, 0));
            h.Tool("AIBtn", "DynamicsBtn");
            return h;
        }

        [Fact]
        public void TipMassOnACantileverGivesSqrt3EIOverML3AndModifyTakesTheNewMass()
        {
            Harness h = Cantilever(false);
            // A mass of 1 is typed into Input2 and added with Btn1. With L = 2, ω =
            // sqrt(3EI/(mL³)) = sqrt(3/(1·8)) ≈ 0.612.
            h.Run("type " + D + "Content1/Input2 1", "click " + D + "Content1/Btn1", "click " + D + "Tabs/Tab2", "wait 0.3");
            Assert.InRange(Numbers(D + "Content2/Label3")[0], Math.Sqrt(3.0 / 8) - 0.006, Math.Sqrt(3.0 / 8) + 0.006);
            // Typing 3 into Input3 and pressing Btn1 again replaces the mass rather than adding a
            // second one. That gives sqrt(3/(3·8)) = sqrt(1/8) ≈ 0.354, whereas a total of 4 would
            // give sqrt(3/32).
            h.Run("click " + D + "Tabs/Tab1", "type " + D + "Content1/Input3 3", "click " + D + "Content1/Btn1");
            Assert.Equal("修改", Harness.Get<Text>(D + "Content1/Btn1/Label").text);
            h.Run("click " + D + "Tabs/Tab2", "wait 0.3");
            Assert.InRange(Numbers(D + "Content2/Label3")[0], Math.Sqrt(1.0 / 8) - 0.006, Math.Sqrt(1.0 / 8) + 0.006);
            h.NoErrors();
        }

        /// <summary>The setting's m is a line density: ω1 ≈ 3.516·sqrt(EI/(m·L⁴)), 0.879 for L = 2; after the
        /// cantilever is drawn on to L = 4 the panel opens on the new model: 0.220.</summary>
        [Fact]
        public void MemberMassGivesTheCantileversFirstFrequency()
        {
            Harness h = Cantilever(true);
            h.Run("click " + D + "Tabs/Tab2", "wait 0.3");
            // With m = 1 and L = 2, L² = 4, so ω1 ≈ 3.516/4 = 0.879.
            Assert.InRange(Numbers(D + "Content2/Label3")[0], 3.516 / 4 - 0.006, 3.516 / 4 + 0.006);
            h.Run("click " + D + "Tabs/Tab3", "click " + D + "ReturnBtn", "wait 0.3");   // closed from tab 3
            h.NoErrors();
            // Switches back to the line tool before drawing, since an AI tool is the current one.
            h.Tool("DrawBtn", "DrawLineBtn");
            h.Draw(2, 0, 4, 0);
            h.Tool("AIBtn", "DynamicsBtn");
            h.Run("click " + D + "Tabs/Tab2", "wait 0.3");
            // L is now 4, so L² = 16 and ω1 ≈ 3.516/16 ≈ 0.220. The panel is therefore rebuilt
            // from the extended model rather than kept from the old one.
            Assert.InRange(Numbers(D + "Content2/Label3")[0], 3.516 / 16 - 0.006, 3.516 / 16 + 0.006);
            h.NoErrors();
        }

        /// <summary>A simply supported beam A(0,0)-B(4,0) (support 6 keeps y) with the equation-of-motion panel open.</summary>
        private static Harness Beam(int rollerTool = 6)
        {
            Harness h = new Harness();
            h.Draw(0, 0, 4, 0);
            // Support tool 1 hinges A; rollerTool picks B's support, so Beam(5) can build a
            // mechanism.
            h.Tool("SupportBtn", "SupportBtn1");
            h.Run("tap " + Harness.P(0, 0));
            h.Tool("SupportBtn", "SupportBtn" + rollerTool);
            h.Run("tap " + Harness.P(4, 0));
            h.Tool("AIBtn", "MotionEquationBtn");
            return h;
        }

        private static void AddMass(Harness h, string m, string pos)
        {
            // Input1 takes the mass and Input3 its place along the beam as a fraction of the
            // length. Poplist2 is set to option 1 before Btn adds the mass.
            h.Run("type " + Q + "Content1/Input1 " + m, "type " + Q + "Content1/Input3 " + pos, "pick " + Q + "Content1/Poplist2 1", "click " + Q + "Content1/Btn");
        }

        [Fact]
        public void MidSpanMassGivesDeltaL3Over48EIAndItsFrequency()
        {
            Harness h = Beam();
            AddMass(h, "1", "0.5");
            h.Run("click " + Q + "Tabs/Tab2", "wait 0.3");
            // Mass 1 at mid-span with L = 4 and EI = 1 gives δ = L³/(48EI) = 64/48. Then ω =
            // sqrt(1/(mδ)) = sqrt(48/64) = sqrt(0.75) ≈ 0.866.
            Assert.InRange(Numbers(Q + "Content2/Label1")[0], Math.Sqrt(0.75) - 0.006, Math.Sqrt(0.75) + 0.006);
            Assert.Equal(1, Numbers(Q + "Content2/Label2")[0], 3);                 // M
            // Checkbox2 switches Label2 to the flexibility δ, which has one entry here.
            h.Run("click " + Q + "Content2/Checkbox2");
            Assert.Equal(64.0 / 48, Numbers(Q + "Content2/Label2")[0], 3);         // δ
            h.NoErrors();
        }

        /// <summary>Two masses, 1 at L/4 and 2 at L/2 (a third at L/2 refused): each printed mode x satisfies (K − ω²M)·x = 0.</summary>
        [Fact]
        public void PrintedModesSolveKMinusOmegaSquaredM()
        {
            Harness h = Beam();
            AddMass(h, "1", "0.25");
            AddMass(h, "2", "0.5");
            AddMass(h, "3", "0.5");                                                  // the same place again is refused
            h.Run("click " + Q + "Tabs/Tab2", "wait 0.3");
            // w holds the two frequencies, and m holds the 2×2 mass matrix row by row, read while
            // Label2 still shows M.
            double[] w = Numbers(Q + "Content2/Label1"), m = Numbers(Q + "Content2/Label2");
            // Label2 is reused: Checkbox3 shows K and Checkbox4 the modes, so each is read right
            // after its switch.
            h.Run("click " + Q + "Content2/Checkbox3");
            double[] k = Numbers(Q + "Content2/Label2");
            h.Run("click " + Q + "Content2/Checkbox4");
            double[] x = Numbers(Q + "Content2/Label2");   // "自由度1: x1 x2\n自由度2: x1 x2"
            // The matrix is diagonal with 1 and 2, so the third mass at L/2 neither added to nor
            // replaced the second.
            Assert.Equal(new[] { 1.0, 0, 0, 2 }, m);
            for (int i = 0; i < 2; i++)
            {
                // Mode i's two entries sit at 2i and 2i+1, one printed row per mode.
                double x1 = x[2 * i], x2 = x[2 * i + 1], w2 = w[i] * w[i];
                // These are the two rows of (K − ω²M)x; since M is diagonal, only m[0] and m[3]
                // enter.
                double r1 = k[0] * x1 + k[1] * x2 - w2 * m[0] * x1, r2 = k[2] * x1 + k[3] * x2 - w2 * m[3] * x2;
                // The summed sizes of the K·x terms scale the check. A mode passes when its
                // residual is under 3 % of that sum, whatever the mode's normalisation.
                double scale = Math.Abs(k[0] * x1) + Math.Abs(k[1] * x2) + Math.Abs(k[2] * x1) + Math.Abs(k[3] * x2);
                Assert.True(Math.Abs(r1) + Math.Abs(r2) < 0.03 * scale, "mode " + (i + 1) + ": " + x1 + " " + x2);
            }
            h.NoErrors();
        }

        [Fact]
        public void AMechanismGetsTheCodesMessage()
        {
            Harness h = Beam(5);                                                     // support 5 keeps x only
            Assert.Contains("无法解答此结构", h.Show());
            // The motion-equation panel must not be open: Find is expected to throw
            // ArgumentException for its path.
            Assert.Throws<ArgumentException>(() => Harness.Find(Q.TrimEnd('/')));
            h.NoErrors();
        }
    }
}
