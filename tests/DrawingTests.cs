/*
 * Exercises drawing and editing through a fresh Harness per test: gestures and clicks are sent as
 * command lines, then the GameManager singleton and the text of Harness.Show are checked.
 * Harness.P turns grid points into screen pixels, so coordinates in the tests are grid units.
 * Vertices are looked up by their printed letter. Most tests end with NoErrors, which fails if
 * anything was logged as an error during the run.
 */
using System.Linq;
using Database;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>Drawing and editing the model with touches and the UI's own plumbing.</summary>
    public class DrawingTests
    {
        /// <summary>
        /// All model checks go through this static instance rather than through the Harness itself.
        /// </summary>
        private static GameManager Gm { get { return GameManager.gameManager; } }
        /// <summary>
        /// Looks a vertex up by its printed name, such as "B"; First throws when no vertex has that
        /// name, which fails the test.
        /// </summary>
        private static DrawVertex V(string name) { return Gm.drawVertices.vertices.First(v => v.ToString() == name); }

        [Fact]
        public void DragSnapsToGridPointsAndJoinsAnExistingVertex()
        {
            Harness h = new Harness();
            // Each end lies a few pixels from Harness.P's point: 965 535 against 962 542 for
            // (0,0), and 1180 548 against 1178 542 for (2,0). Snapping must bring both onto the
            // grid.
            h.Run("drag 965 535 1180 548");           // off the grid points: snapped to (0,0)-(2,0)
            h.Draw(2, 0, 2, 2);                        // starts on B: no new vertex there
            // A, B and the new end at (2,2) make three vertices, because the second member reuses
            // B.
            Assert.Equal(3, Gm.drawVertices.numVertex);
            Assert.Equal(2, Gm.drawMembers.numMember);
            Assert.Equal(new Vector2(2, 0), new Vector2(V("B").x, V("B").y));
            Assert.Equal(2, V("B").members.Count);
            h.NoErrors();
        }

        [Fact]
        public void TheTwentySeventhVertexIsRefusedWithTheCodesAlert()
        {
            Harness h = new Harness();
            // Builds thirteen vertical members with no shared ends. For i 0 to 6, x runs from −4
            // to 2 and each member goes from y 2 to 1; for i 7 to 12, x runs from −4 to 1 and each
            // goes from y −2 to −3. Each member adds two new vertices, 26 in all.
            for (int i = 0; i < 13; i++) h.Draw(-4 + i % 7, i < 7 ? 2 : -2, -4 + i % 7, i < 7 ? 1 : -3);
            Assert.Equal(26, Gm.drawVertices.numVertex);
            h.Draw(-4, 2, -3, 3);                                          // from vertex A to a new point
            // The member would need a 27th vertex at (−3,3), so neither the member nor the vertex
            // is added.
            Assert.Equal(26, Gm.drawVertices.numVertex);
            Assert.Contains("最多生成26个点", h.Show());
        }

        [Fact]
        public void PanAndPinchMoveTheGridAndItsNumbers()
        {
            Harness h = new Harness();
            h.Draw(0, 0, 2, 0);
            // Opens a calculation view whose numbers are drawn against the grid; before keeps that
            // screen text so the test can show that a pan changes it.
            h.Tool("CalculateBtn", "MBtn");
            string before = h.Show();
            // 216 px is two grid cells at 108 px a cell.
            h.Run("drag 500 500 716 500");
            // B's screen x was 1176, two cells right of 960. The pan must move it by 216 px scaled
            // by translateSensitivity, give or take 2 px.
            Assert.InRange(V("B").screenX - 1176, 216 * InterfaceClass.SettingParas.translateSensitivity - 2, 216 * InterfaceClass.SettingParas.translateSensitivity + 2);
            Assert.NotEqual(before, h.Show());
            // A pinch about 960 540 with the arguments 200 then 400 must zoom the grid in past its
            // starting 108 px a cell.
            h.Run("pinch 960 540 200 400");
            Assert.True(Gm.unitGridPixels > 108);
            h.NoErrors();
        }

        [Fact]
        public void SingleSelectMovesAVertexAndMergesItOnAnother()
        {
            Harness h = new Harness();
            h.Draw(0, 0, 2, 0);
            h.Draw(2, 2, 4, 2);
            h.Tool("DrawBtn", "SingleSelectBtn");
            // Drags B from (2,0) to (2,1); A stays where it is, so only B's y changes.
            h.Run("drag " + Harness.P(2, 0) + " " + Harness.P(2, 1));
            Assert.Equal(1f, V("B").y);
            // Dropping B on C at (2,2) merges the two: four vertices become three, and both
            // members remain.
            h.Run("drag " + Harness.P(2, 1) + " " + Harness.P(2, 2));
            Assert.Equal(3, Gm.drawVertices.numVertex);
            Assert.Equal(2, Gm.drawMembers.numMember);
            h.NoErrors();
        }

        [Fact]
        public void BoxSelectTakesInsideLeftToRightAndCrossingRightToLeft()
        {
            Harness h = new Harness();
            h.Draw(0, 0, 2, 0);
            h.Draw(2, 0, 4, 0);
            h.Tool("DrawBtn", "MultiPlusBtn");
            // The box goes left to right from (−0.5,−0.5) to (2.5,0.5) and wholly holds A, B and
            // member 1. Member 2 runs out to x = 4, so it is left out.
            h.Run("drag " + Harness.P(-0.5f, -0.5f) + " " + Harness.P(2.5f, 0.5f));
            Assert.Equal(2, Gm.processedVertices.Count);
            Assert.Single(Gm.processedMembers);
            // A second, fresh harness rebuilds the same beam for the right-to-left case.
            h = new Harness();
            h.Draw(0, 0, 2, 0);
            h.Draw(2, 0, 4, 0);
            h.Tool("DrawBtn", "MultiPlusBtn");
            // The box goes right to left from x 3.5 to 2.5. It holds no vertex but crosses member
            // 2, which is taken alone.
            h.Run("drag " + Harness.P(3.5f, 0.5f) + " " + Harness.P(2.5f, -0.5f));
            Assert.Equal("(2)", Assert.Single(Gm.processedMembers).ToString());
            Assert.Empty(Gm.processedVertices);
            h.NoErrors();
        }

        [Fact]
        public void SupportToolsPutEachSupportOnTheTappedVertex()
        {
            Harness h = new Harness();
            h.Draw(0, 0, 2, 0);
            // These are in the order of SupportBtn1 to SupportBtn6; other tests pick supports by
            // these numbers.
            SupportType[] expected = { SupportType.HingedSupport, SupportType.ClampedSupport, SupportType.SlidingXSupport,
                                       SupportType.SlidingYSupport, SupportType.MovableHingedXSupport, SupportType.MovableHingedYSupport };
            for (int i = 0; i < 6; i++)
            {
                h.Tool("SupportBtn", "SupportBtn" + (i + 1));
                // Each tap replaces A's support with the current tool's, so each check sees only
                // the latest one.
                h.Run("tap " + Harness.P(0, 0));
                Assert.Equal(expected[i], V("A").supportType);
            }
            h.NoErrors();
        }

        [Fact]
        public void DeleteAndNewAskFirstThenClear()
        {
            Harness h = new Harness();
            h.Draw(0, 0, 2, 0);
            h.Draw(2, 0, 4, 0);
            h.Tool("DrawBtn", "SingleSelectBtn");
            // Tapping (3,0), the middle of member 2, selects it; side button 2 then asks before
            // deleting.
            h.Run("tap " + Harness.P(3, 0), "click Canvas/SideBtns/Btn2");
            Assert.Contains("确定删除杆件(2) 吗？", h.Show());
            // Btn1 of the small window confirms, and 0.3 s passes before the member count is read.
            h.Run("click Canvas/SmallWindowContainer/SmallWindow/Btn1", "wait 0.3");
            Assert.Equal(1, Gm.drawMembers.numMember);
            h.Run("click Canvas/TopBtns/NewBtn");
            Assert.Contains("确定清除一切重新建模吗？", h.Show());
            // Confirming the new-model prompt empties the model and returns to the drawing mode.
            h.Run("click Canvas/SmallWindowContainer/SmallWindow/Btn1", "wait 0.3");
            Assert.Equal(0, Gm.drawVertices.numVertex);
            Assert.Equal(InterfaceClass.ResponseMode.DrawStructure, Gm.responseMode);
            h.NoErrors();
        }

        [Fact]
        public void EscapeAsksBeforeQuittingAndCancelCloses()
        {
            Harness h = new Harness();
            h.Run("key escape");
            Assert.Contains("确定退出该应用吗？", h.Show());
            // Btn2 cancels and closes the prompt without quitting; Btn1 confirms.
            h.Run("click Canvas/SmallWindowContainer/SmallWindow/Btn2");
            Assert.DoesNotContain("确定退出该应用吗？", h.Show());
            h.Run("key escape", "click Canvas/SmallWindowContainer/SmallWindow/Btn1");
            Assert.True(h.App.Quit);
        }

        [Fact]
        public void APanelDragsByItsTitleAndItsTabsSwitchPagesAndColours()
        {
            Harness h = new Harness();
            h.Draw(0, 0, 2, 0);
            h.Tool("DrawBtn", "SingleSelectBtn");
            // Tapping A and then side button 1 opens the vertex panel.
            h.Run("tap " + Harness.P(0, 0), "click Canvas/SideBtns/Btn1");
            string panel = "Canvas/ContainersParent/SingleVertexContainer(Clone)";
            // Dragging the title from (100,100) to (300,250) moves the panel by (200,150), which
            // Show reports as its position.
            h.Run("drag " + panel + "/Title 100 100 300 250");
            Assert.Contains("open: " + panel + " at (200.0, 150.0, 0.0)", h.Show());
            // Switching to tab 2 shows Content2's buttons and hides every Content1 entry. The tab
            // text colours swap too: white for the chosen tab, black for the other.
            h.Run("click " + panel + "/Tabs/Tab2");
            Assert.Contains(panel + "/Content2/SupportBtn1", h.Show());
            Assert.DoesNotContain(panel + "/Content1/", h.Show());
            Assert.Equal(Color.white, Harness.Get<UnityEngine.UI.Text>(panel + "/Tabs/Tab2/Text").color);
            Assert.Equal(Color.black, Harness.Get<UnityEngine.UI.Text>(panel + "/Tabs/Tab1/Text").color);
            h.NoErrors();
        }

        [Fact]
        public void AToolGroupOpensOnItsButtonAndHidesOnATouchElsewhere()
        {
            Harness h = new Harness();
            h.Run("click Canvas/PopContainer/LoadBtn");
            Assert.Contains("open: Canvas/PopContainer/LoadBtns", h.Show());
            // A tap at 300 300, away from both groups, must close the group opened before it; the
            // same is then checked for the AI group.
            h.Run("tap 300 300");
            Assert.DoesNotContain("open: Canvas/PopContainer/LoadBtns", h.Show());
            h.Run("click Canvas/PopContainer/AIBtn");
            Assert.Contains("open: Canvas/PopContainer/AIBtns", h.Show());
            h.Run("tap 300 300");
            Assert.DoesNotContain("open: Canvas/PopContainer/AIBtns", h.Show());
            h.NoErrors();
        }
    }
}
