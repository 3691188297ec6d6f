/*
 * Drives the vertex, member and multi-selection panels and the load tools, then reads the model
 * back through GameManager and the text of Harness.Show. Edit and EditAB build the same two-member
 * beam and open a panel on one selection. Type feeds numbered inputs one after another, with a
 * pause between them. Several tests feed bad values, such as text, out-of-range numbers, taken
 * names or loads a joint cannot carry. They check that the model keeps its old values and, for
 * some, that an alert is shown.
 */
using System.Linq;
using Database;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>The edit panels from side button 1, the load tools and the panels' refusals.</summary>
    public class EditingTests
    {
        /// <summary>
        /// Path prefixes of the single-vertex, single-member and multi-selection panels, each
        /// ending in a slash.
        /// </summary>
        private const string VP = "Canvas/ContainersParent/SingleVertexContainer(Clone)/";
        private const string MP = "Canvas/ContainersParent/SingleMemberContainer(Clone)/";
        private const string XP = "Canvas/ContainersParent/MultiContainer(Clone)/";
        private static GameManager Gm { get { return GameManager.gameManager; } }
        private static DrawVertex V(string name) { return Gm.drawVertices.vertices.First(v => v.ToString() == name); }
        private static DrawMember M(int no) { return Gm.drawMembers.members.First(m => m.no == no); }
        /// <summary>
        /// Two vectors match when their distance is under 1e-4; the message shows both.
        /// </summary>
        private static void Near(Vector2 expected, Vector2 actual) { Assert.True((expected - actual).magnitude < 1e-4f, expected + " != " + actual); }
        /// <summary>
        /// Two arrays match when their lengths are equal and each element agrees within 1e-4.
        /// </summary>
        private static void Near(float[] expected, float[] actual)
        {
            Assert.Equal(expected.Length, actual.Length);
            for (int i = 0; i < expected.Length; i++) Assert.Equal(expected[i], actual[i], 1e-4f);
        }
        /// <summary>
        /// Returns the load of the given type on the named vertex; later tests expect null when the
        /// vertex has none.
        /// </summary>
        private static VertexLoad VLoad(string name, VertexLoadType type) { return Gm.drawVertices.findLoad(V(name), type); }

        /// <summary>A beam A(0,0)-B(2,0)-C(4,0); single select taps grid point (x, y) and side button 1 opens its panel.</summary>
        private static Harness Edit(float x, float y)
        {
            Harness h = new Harness();
            h.Draw(0, 0, 2, 0);
            h.Draw(2, 0, 4, 0);
            h.Tool("DrawBtn", "SingleSelectBtn");
            // Tapping (0,0) selects A, (2,0) selects B and (1,0) the middle of member 1; side
            // button 1 then opens the matching panel.
            h.Run("tap " + Harness.P(x, y), "click Canvas/SideBtns/Btn1", "wait 0.3");
            return h;
        }

        /// <summary>The same beam, box-selected from A to B (A, B and member 1), in the multi panel.</summary>
        private static Harness EditAB()
        {
            Harness h = new Harness();
            h.Draw(0, 0, 2, 0);
            h.Draw(2, 0, 4, 0);
            h.Tool("DrawBtn", "MultiPlusBtn");
            // The left-to-right box from (−0.5,−0.5) to (2.5,0.5) takes A, B and member 1 but
            // leaves C and member 2.
            h.Run("drag " + Harness.P(-0.5f, -0.5f) + " " + Harness.P(2.5f, 0.5f), "click Canvas/SideBtns/Btn1", "wait 0.3");
            return h;
        }

        /// <summary>Types into each field in turn, a little apart, as a user does (the panels ignore edits for 0.1 s after one).</summary>
        private static void Type(Harness h, string path, params string[] values)
        {
            // Field names are the path plus a 1-based index, so values[0] goes to Input1. Each 0.2
            // s wait clears the 0.1 s window in which a panel ignores further edits.
            for (int i = 0; i < values.Length; i++) h.Run("type " + path + (i + 1) + " " + values[i], "wait 0.2");
        }

        [Fact]
        public void VertexPanelSetsCoordinatesTypeNumberAndSupport()
        {
            Harness h = Edit(0, 0);
            // Input1 and Input2 set absolute coordinates, so A moves to (−1, 1.5).
            Type(h, VP + "Content1/Input", "-1", "1.5");
            Near(new Vector2(-1, 1.5f), V("A").drawPos);
            // The toggle makes the coordinate inputs relative, and Label1 then reads ΔX. Typing 2
            // therefore adds to x: −1 + 2 = 1.
            h.Run("toggle " + VP + "Content1/Toggle", "type " + VP + "Content1/Input1 2");
            Assert.Contains("Content1/Label1 = ΔX:", h.Show());
            Assert.Equal(1, V("A").x, 1e-5f);
            // Poplist option 1 makes the vertex a hinge, and Input3 renames it to D; the title
            // follows the new name.
            h.Run("pick " + VP + "Content1/Poplist 1", "type " + VP + "Content1/Input3 D");
            Assert.Equal(VertexType.Hinge, V("D").vertexType);
            Assert.Contains("Title = 点 D", h.Show());
            // Support button 2 on tab 2 is the clamped support, the same as support tool 2.
            h.Run("click " + VP + "Tabs/Tab2", "wait 0.3", "click " + VP + "Content2/SupportBtn2");
            Assert.Equal(SupportType.ClampedSupport, V("D").supportType);
            h.NoErrors();
        }

        [Fact]
        public void VertexLoadTabSetsASupportDisplacementAndRotation()
        {
            Harness h = Edit(0, 0);
            // A clamped support comes first so that the settlement and rotation entries apply;
            // then the panel moves to tab 3.
            h.Run("click " + VP + "Tabs/Tab2", "wait 0.3", "click " + VP + "Content2/SupportBtn2", "click " + VP + "Tabs/Tab3", "wait 0.3");
            // Poplist option 4 is the support displacement, with its two components in Input1 and
            // Input2.
            h.Run("pick " + VP + "Content3/Poplist 4");
            Type(h, VP + "Content3/Input", "0.01", "-0.02");
            Assert.Equal(0.01f, VLoad("A", VertexLoadType.SupportDisp).paras[0], 1e-6f);
            Assert.Equal(-0.02f, VLoad("A", VertexLoadType.SupportDisp).paras[1], 1e-6f);
            // Option 3 is the support rotation; 30 typed in degrees is stored as π/6 radians.
            h.Run("pick " + VP + "Content3/Poplist 3", "type " + VP + "Content3/Input1 30");
            Assert.Contains("Content3/Poplist/Label = 支座转角", h.Show());
            Assert.Equal(Mathf.PI / 6, VLoad("A", VertexLoadType.SupportAngle).paras[0], 1e-5f);
            h.NoErrors();
        }

        [Fact]
        public void MemberPanelSetsEndLinksNumberAndStiffnesses()
        {
            Harness h = Edit(1, 0);
            // Poplist1 option 0 hinges the member's start, and A becomes a hinge with it. Input
            // then renumbers the member to 5, which the title follows.
            h.Run("pick " + MP + "Content1/Poplist1 0", "wait 0.2", "type " + MP + "Content1/Input 5");
            Assert.Equal(MemberLink.Hinged, M(5).startLink);
            Assert.Equal(VertexType.Hinge, V("A").vertexType);
            Assert.Contains("Title = 杆(5)", h.Show());
            h.Run("click " + MP + "Tabs/Tab2", "wait 0.3");
            // Tab 2's inputs 1 to 5 take EA, EI, GA, k and m in that order.
            Type(h, MP + "Content2/Input", "200", "300", "400", "1.5", "2");
            Near(new[] { 200, 300, 400, 1.5f, 2 }, new[] { M(5).EA, M(5).EI, M(5).GA, M(5).k, M(5).m });
            // Toggle2 makes EI infinite, which is checked with MathTools.isinfinite.
            h.Run("toggle " + MP + "Content2/Toggle2");
            Assert.True(MathTools.isinfinite(M(5).EI));
            h.NoErrors();
        }

        [Fact]
        public void APanelOpenedOverAnotherGivesBackTheToolInUseBeforeBoth()
        {
            Harness h = Edit(0, 0);
            // Side button 1 again opens a second panel over the first. Returning from it must
            // restore single select, the mode in use before either panel opened.
            h.Run("click Canvas/SideBtns/Btn1", "wait 0.3", "click " + VP + "ReturnBtn", "wait 0.3");
            Assert.Equal(InterfaceClass.ResponseMode.SingleSelect, Gm.responseMode);
            h.NoErrors();
        }

        [Fact]
        public void MultiPanelShiftsAndSetsTypeSupportLoadAndMemberProperties()
        {
            Harness h = EditAB();
            // Shifts the selection by (1, −1): B goes from (2,0) to (3,−1), while C, outside the
            // box, stays at (4,0).
            Type(h, XP + "Content1/Input", "1", "-1");
            Near(new Vector2(3, -1), V("B").drawPos);
            Near(new Vector2(4, 0), V("C").drawPos);
            // Option 2 of each list sets the hinge type, the hinged support and a concentrated
            // force, applied to both A and B.
            h.Run("pick " + XP + "Content1/Poplist1 2", "pick " + XP + "Content1/Poplist2 2", "pick " + XP + "Content1/Poplist3 2");
            // Input3 is the force's size and Input4 its angle in degrees, so 90 becomes π/2 in
            // paras[1].
            h.Run("type " + XP + "Content1/Input3 7", "type " + XP + "Content1/Input4 90");
            foreach (string n in new[] { "A", "B" })
            {
                Assert.Equal(VertexType.Hinge, V(n).vertexType);
                Assert.Equal(SupportType.HingedSupport, V(n).supportType);
                Assert.Equal(7, VLoad(n, VertexLoadType.ConcForce).paras[0], 1e-5f);
                Assert.Equal(Mathf.PI / 2, VLoad(n, VertexLoadType.ConcForce).paras[1], 1e-5f);
            }
            // Tab 2 edits only the selected member 1; member 2 keeps its EI of 1.
            h.Run("click " + XP + "Tabs/Tab2");
            Type(h, XP + "Content2/Input", "200", "300");
            Near(new Vector2(200, 300), new Vector2(M(1).EA, M(1).EI));
            Assert.Equal(1, M(2).EI, 1e-5f);
            h.Run("toggle " + XP + "Content2/Toggle2", "wait 0.2");                   // EI = ∞, then a typed EI clears it
            Type(h, XP + "Content2/Input", "200", "400");
            // Typing 400 after the toggle replaces the infinite EI, and the field shows the typed
            // value.
            Assert.Equal(400, M(1).EI, 1e-5f);
            Assert.Equal("400", Harness.Get<UnityEngine.UI.InputField>(XP + "Content2/Input2").text);
            h.NoErrors();
        }

        [Fact]
        public void LoadToolsPutEachMemberLoadAtTheTappedMember()
        {
            Harness h = new Harness();
            h.Draw(0, 0, 2, 0);
            // The load types of tools 1 to 4, in order.
            MemberLoadType[] types = { MemberLoadType.ConcForce, MemberLoadType.UniformLoad, MemberLoadType.ConcMoment, MemberLoadType.Temperature };
            for (int i = 0; i < 4; i++)
            {
                h.Tool("LoadBtn", "LoadBtn" + (i + 1));
                // Tapping member 1's middle opens its panel on tab 3 with the new load. Input1
                // gets i + 5, so the values run from 5 to 8.
                h.Run("tap " + Harness.P(1, 0), "wait 0.3", "type " + MP + "Content3/Input1 " + (i + 5), "wait 0.2");
                Assert.Equal(i + 5, Gm.drawMembers.findLoad(M(1), types[i]).paras[0], 1e-5f);
                h.Run("click " + MP + "ReturnBtn");
            }
            // Each tool adds one load, all on member 1, so the member load list holds four.
            Assert.Equal(4, Gm.drawMembers.loads.Count);
            // A concentrated force added by the tool to a member points at 3π/2 when no angle is
            // typed.
            Assert.Equal(3 * Mathf.PI / 2, Gm.drawMembers.findLoad(M(1), MemberLoadType.ConcForce).paras[2], 1e-5f);
            // The temperature load, typed as 8, shows 8.00℃ with its second value at 0.00℃. Show
            // writes the line break as a backslash and n, which the escaped string matches.
            Assert.Contains("= 8.00℃\\n0.00℃", h.Show());
            h.NoErrors();
        }

        [Fact]
        public void LoadToolsPutAForceAndAMomentOnTheTappedVertex()
        {
            Harness h = new Harness();
            h.Draw(0, 0, 2, 0);
            h.Tool("LoadBtn", "LoadBtn1");
            h.Run("tap " + Harness.P(0, 0), "wait 0.3");
            // A force of 5 at 180°, stored as π radians.
            Type(h, VP + "Content3/Input", "5", "180");
            Assert.Equal(5, VLoad("A", VertexLoadType.ConcForce).paras[0], 1e-5f);
            Assert.Equal(Mathf.PI, VLoad("A", VertexLoadType.ConcForce).paras[1], 1e-5f);
            h.Run("click " + VP + "ReturnBtn");
            h.Tool("LoadBtn", "LoadBtn3");
            // Load tool 3 on B opens the vertex panel on the concentrated moment, and Input1 gets
            // 3.
            h.Run("tap " + Harness.P(2, 0), "wait 0.3", "type " + VP + "Content3/Input1 3");
            Assert.Contains("Content3/Poplist/Label = 集中弯矩", h.Show());
            Assert.Equal(3, VLoad("B", VertexLoadType.ConcMoment).paras[0], 1e-5f);
            h.NoErrors();
        }

        [Fact]
        public void AMomentOnAHingeIsRefusedByTheToolAndByTheMultiPanel()
        {
            Harness h = Edit(2, 0);
            // Makes B a hinge, then leaves the panel.
            h.Run("pick " + VP + "Content1/Poplist 1", "click " + VP + "ReturnBtn");
            h.Tool("LoadBtn", "LoadBtn3");
            // Load tool 3 on the hinge B shows the refusal alert instead of the vertex panel.
            h.Run("tap " + Harness.P(2, 0), "wait 0.3");
            Assert.Contains("SmallWindow/Label = 该点不能添加集中弯矩", h.Show());
            Assert.DoesNotContain("SingleVertexContainer", h.Show());
            // Btn1 closes the alert before the box selection.
            h.Run("click Canvas/SmallWindowContainer/SmallWindow/Btn1");
            h.Tool("DrawBtn", "MultiPlusBtn");
            h.Run("drag " + Harness.P(-0.5f, -0.5f) + " " + Harness.P(2.5f, 0.5f), "click Canvas/SideBtns/Btn1", "wait 0.3");
            // Option 3 of the load list puts a moment on both A and B. A takes it but the hinge B
            // does not, and the alert says that some changes failed.
            h.Run("pick " + XP + "Content1/Poplist3 3");
            Assert.Contains("SmallWindow/Label = 部分修改失败", h.Show());
            Assert.NotNull(VLoad("A", VertexLoadType.ConcMoment));
            Assert.Null(VLoad("B", VertexLoadType.ConcMoment));
            h.NoErrors();
        }

        [Fact]
        public void BadInputsChangeNothingAndABadMemberNumberIsAlerted()
        {
            Harness h = Edit(0, 0);
            // Text and an empty entry leave A at the origin; 7 is not accepted as a name, so the
            // title stays A.
            Type(h, VP + "Content1/Input", "abc", "", "7");
            Near(Vector2.zero, V("A").drawPos);
            Assert.Contains("Title = 点 A", h.Show());
            // Returns, taps member 1's middle and opens the member panel.
            h.Run("click " + VP + "ReturnBtn", "tap " + Harness.P(1, 0), "click Canvas/SideBtns/Btn1", "wait 0.3");
            // Member numbers are capped at 50, so 51 raises the alert and the member stays (1).
            h.Run("type " + MP + "Content1/Input 51");
            Assert.Contains("SmallWindow/Label = 修改失败\\n杆件号不能超过50", h.Show());
            Assert.Equal("(1)", Gm.drawMembers.members[0].ToString());
            h.Run("click " + MP + "Tabs/Tab2", "wait 0.3");
            float ea = M(1).EA, ei = M(1).EI;
            // EA 0 and EI "x" are both refused, so EA and EI keep their earlier values.
            Type(h, MP + "Content2/Input", "0", "x");
            Assert.Equal(ea, M(1).EA, 1e-3f);
            Assert.Equal(ei, M(1).EI, 1e-3f);
            h.NoErrors();
        }

        [Fact]
        public void AMultiShiftOffTheCanvasIsAlertedAndMovesOnlyTheJointsThatFit()
        {
            Harness h = EditAB();
            // A shift of 49 moves A from 0 to 49. B would reach 51, beyond the canvas's −50 to
            // +50, so B stays at 2 and the alert is shown.
            h.Run("type " + XP + "Content1/Input1 49");
            Assert.Contains("SmallWindow/Label = 修改失败\\n注意画布大小为-50到+50", h.Show());
            Assert.Equal(49, V("A").x, 1e-5f);
            Assert.Equal(2, V("B").x, 1e-5f);
            h.NoErrors();
        }

        [Fact]
        public void RenumberingAVertexToATakenLetterSwapsTheTwo()
        {
            Harness h = Edit(0, 0);
            // Lower-case b is read as B, which is already taken, so the two vertices swap names.
            // The vertex at x 0 becomes B, and the old B at x 2 becomes A.
            h.Run("type " + VP + "Content1/Input3 b");
            Assert.Contains("Title = 点 B", h.Show());
            Assert.Equal(0, V("B").x, 1e-5f);
            Assert.Equal(2, V("A").x, 1e-5f);
            h.NoErrors();
        }

        [Fact]
        public void ANewSupportDropsTheSettlementsAndRotationItCannotTake()
        {
            Harness h = Edit(0, 0);
            // Sets a clamped support with displacement (0.01, −0.02) and a rotation of 30°, as in
            // the load-tab test.
            h.Run("click " + VP + "Tabs/Tab2", "wait 0.3", "click " + VP + "Content2/SupportBtn2", "click " + VP + "Tabs/Tab3", "wait 0.3");
            h.Run("pick " + VP + "Content3/Poplist 4");
            Type(h, VP + "Content3/Input", "0.01", "-0.02");
            h.Run("pick " + VP + "Content3/Poplist 3", "type " + VP + "Content3/Input1 30");
            // Support button 3, the sliding-x support, keeps the x settlement, zeroes the y one
            // and keeps the rotation.
            h.Run("click " + VP + "Tabs/Tab2", "wait 0.3", "click " + VP + "Content2/SupportBtn3");
            Assert.Equal(0.01f, VLoad("A", VertexLoadType.SupportDisp).paras[0], 1e-6f);
            Assert.Equal(0, VLoad("A", VertexLoadType.SupportDisp).paras[1], 1e-6f);
            Assert.NotNull(VLoad("A", VertexLoadType.SupportAngle));
            // Support button 1, the hinged support, makes A a hinge and drops the rotation.
            h.Run("click " + VP + "Content2/SupportBtn1");
            Assert.Equal(VertexType.Hinge, V("A").vertexType);
            Assert.Null(VLoad("A", VertexLoadType.SupportAngle));
            h.NoErrors();
        }

        [Fact]
        public void MemberLoadListNumbersEachLoadAndNoLoadClearsThem()
        {
            Harness h = new Harness();
            h.Draw(0, 0, 2, 0);
            h.Tool("LoadBtn", "LoadBtn1");
            // Load tool 1 is used twice on member 1 for forces of 2 and 3, each typed in and the
            // panel then closed.
            foreach (string f in new[] { "2", "3" })
                h.Run("tap " + Harness.P(1, 0), "wait 0.3", "type " + MP + "Content3/Input1 " + f, "wait 0.2", "click " + MP + "ReturnBtn");
            h.Tool("DrawBtn", "SingleSelectBtn");
            // Selects member 1 and opens tab 3 of its panel; the list starts on the first force
            // and shows 2.00.
            h.Run("tap " + Harness.P(1, 0), "click Canvas/SideBtns/Btn1", "wait 0.3", "click " + MP + "Tabs/Tab3", "wait 0.3");
            Assert.Contains("Content3/Poplist/Label = 集中力1", h.Show());
            Assert.Contains("Content3/Input1/Text = 2.00", h.Show());
            // Option 6 of the list picks the second force here. Typing 9 changes loads[1] and
            // leaves loads[0] at 2.
            h.Run("pick " + MP + "Content3/Poplist 6", "wait 0.2", "type " + MP + "Content3/Input1 9");
            Assert.Equal(9, Gm.drawMembers.loads[1].paras[0], 1e-5f);
            Assert.Equal(2, Gm.drawMembers.loads[0].paras[0], 1e-5f);
            // Option 0 removes every load from the member.
            h.Run("pick " + MP + "Content3/Poplist 0");
            Assert.Empty(Gm.drawMembers.loads);
            h.NoErrors();
        }

        [Fact]
        public void MemberLoadTabRefusesARatioOutsideTheMemberAndANonPositiveDepth()
        {
            Harness h = new Harness();
            h.Draw(0, 0, 2, 0);
            h.Draw(2, 0, 4, 0);
            h.Tool("LoadBtn", "LoadBtn2");
            h.Run("tap " + Harness.P(1, 0), "wait 0.3");
            // Uniform load on member 1: 4 is taken, while −0.5 and 1.5 lie outside the member and
            // leave the entries at 0 and 1.
            Type(h, MP + "Content3/Input", "4", "-0.5", "1.5");
            Near(new[] { 4f, 0, 1 }, Gm.drawMembers.findLoad(M(1), MemberLoadType.UniformLoad).paras);
            h.Run("click " + MP + "ReturnBtn");
            h.Tool("LoadBtn", "LoadBtn4");
            h.Run("tap " + Harness.P(3, 0), "wait 0.3");
            // Temperature on member 2: 10 and 20 are taken, while −1 and 0 are refused and leave
            // the entries at 1 and 0.1.
            Type(h, MP + "Content3/Input", "10", "20", "-1", "0");
            Near(new[] { 10f, 20, 1, 0.1f }, Gm.drawMembers.findLoad(M(2), MemberLoadType.Temperature).paras);
            h.NoErrors();
        }
    }
}
