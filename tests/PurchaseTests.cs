/*
 * Drives the app through a Harness that clicks, taps, types and waits. The tests check that file
 * and undo actions raise a buy prompt until the senior feature is paid. Once paid, they check that
 * undo and redo restore members, vertices, supports and loads. Pay unlocks the feature by handing
 * a purchase event straight to the scene's PurchaseManager. Results are read from GameManager's
 * draw collections and from the text Show returns. Several tests count undo records per action
 * against a ten-record limit to predict exactly where undoing stops.
 */
using System.IO;
using System.Linq;
using Database;
using InterfaceClass;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

namespace Tests
{
    /// <summary>Open/save/delete and undo/redo stay behind the purchase check.</summary>
    public class PurchaseTests
    {
        /// <summary>
        /// Reads the static instance on every access, so after h.Restart it returns whatever
        /// instance is current then.
        /// </summary>
        private static GameManager Gm { get { return GameManager.gameManager; } }

        /// <summary>Only a test's own call pays: the store's answer for the product.</summary>
        private static void Pay()
        {
            // Builds the non-consumable purchase event by hand and passes it to ProcessPurchase,
            // so no pay-way window is shown. The GameManager object is found in the live scene, so
            // this must run after the Harness exists.
            GameObject.Find("GameManager").GetComponent<PurchaseManager>()
                .ProcessPurchase(new PurchaseEventArgs(new Product(new ProductDefinition("高级功能购买", ProductType.NonConsumable))));
        }

        [Fact]
        public void UnpaidFileAndUndoAskToBuyAndEveryPayWayFails()
        {
            Harness h = new Harness();
            // Nothing is paid yet, so undo and the file button must both prompt instead of acting.
            Assert.False(SettingParas.isSeniorAccount);
            h.Draw(0, 0, 2, 0);
            h.Run("click Canvas/SideBtns/Btn1");
            Assert.Contains("撤消还原为高级功能", h.Show());
            // The refused undo left the one drawn member in place.
            Assert.Equal(1, Gm.drawMembers.numMember);
            h.Run("click Canvas/AlertWindow(Clone)/Btn1", "click Canvas/TopBtns/FileBtn");
            Assert.Contains("打开保存为高级功能", h.Show());
            h.Run("click Canvas/AlertWindow(Clone)/Btn2");               // 购买: the pay-way window
            h.Run("click Canvas/AlertWindow(Clone)/Btn1", "wait 0.1");  // Alipay, the default
            Assert.Contains("无法完成购买", h.Show());
            h.Run("click Canvas/AlertWindow(Clone)/Btn2");               // 再次尝试
            h.Run("click Canvas/AlertWindow(Clone)/AlertWindowToggles(Clone)/Toggle1", "click Canvas/AlertWindow(Clone)/Btn1", "wait 0.1");
            Assert.Contains("无法完成购买\\n" , h.Show());                // Google: the store's reason follows
            // A third gated entry, reached through the more menu, must fail in the same way, and
            // the account stays unpaid afterwards.
            h.Run("click Canvas/AlertWindow(Clone)/Btn1", "click Canvas/TopBtns/MoreBtn", "click Canvas/MoreContainer/Btn4");
            h.Run("click Canvas/AlertWindow(Clone)/Btn1", "wait 0.1");
            Assert.Contains("无法完成购买", h.Show());
            Assert.False(SettingParas.isSeniorAccount);
            h.NoErrors();
        }

        [Fact]
        public void PaidUndoAndRedoOfAddingAMember()
        {
            Harness h = new Harness();
            Pay();
            // Both lines share the vertex at (2,0), giving 3 vertices and 2 members. Undoing the
            // second line removes one member and its unshared end vertex, leaving 1 and 2.
            h.Draw(0, 0, 2, 0);
            h.Draw(2, 0, 4, 0);
            h.Run("click Canvas/SideBtns/Btn1");
            Assert.Equal(1, Gm.drawMembers.numMember);
            Assert.Equal(2, Gm.drawVertices.numVertex);
            h.Run("click Canvas/SideBtns/Btn2");
            Assert.Equal(2, Gm.drawMembers.numMember);
            Assert.Equal(3, Gm.drawVertices.numVertex);
            h.NoErrors();
        }

        /// <summary>Undo keeps ten records: a support's edit pair (two records) that reaches the front
        /// while the oldest are dropped goes as a whole, so undoing everything stops cleanly before it.</summary>
        [Fact]
        public void UndoPastTheTenRecordLimitStopsBeforeADroppedSupportPair()
        {
            Harness h = new Harness();
            Pay();
            // The records are 1 for the first line, 2 for the support pair and 9 for the later
            // lines, twelve in all. The first line and the support pair leave the front, so nine
            // line records remain. The tenth undo finds nothing, and the first member keeps its
            // support.
            h.Draw(-5, 0, -4, 0);
            h.Tool("SupportBtn", "SupportBtn2");
            h.Run("tap " + Harness.P(-5, 0));
            h.Tool("DrawBtn", "DrawLineBtn");
            for (int i = 1; i < 10; i++) h.Draw(-5 + i, 0, -4 + i, 0);   // 1 + 2 + 9 records
            for (int i = 0; i < 10; i++) h.Run("click Canvas/SideBtns/Btn1");
            Assert.Equal(1, Gm.drawMembers.numMember);
            Assert.Equal(SupportType.ClampedSupport, A.supportType);
            Assert.Contains("无可撤销步骤", h.Show());
            h.NoErrors();
        }

        private const string VP = "Canvas/ContainersParent/SingleVertexContainer(Clone)/";
        private const string MP = "Canvas/ContainersParent/SingleMemberContainer(Clone)/";
        /// <summary>
        /// Looks vertex A up by its label on each read, so the value reflects the lists after undo
        /// or redo. First throws if no vertex has that label.
        /// </summary>
        private static DrawVertex A { get { return Gm.drawVertices.vertices.First(v => v.ToString() == "A"); } }
        /// <summary>
        /// First throws when no member exists.
        /// </summary>
        private static DrawMember M1 { get { return Gm.drawMembers.members.First(); } }

        /// <summary>Undo, check, redo, check, as side buttons 1 and 2 do in the drawing tools.</summary>
        private static void UndoRedo(Harness h, System.Action undone, System.Action redone)
        {
            // Switches to the line tool first, because side buttons 1 and 2 are undo and redo only
            // in the drawing tools.
            h.Tool("DrawBtn", "DrawLineBtn");
            h.Run("click Canvas/SideBtns/Btn1");
            undone();
            h.Run("click Canvas/SideBtns/Btn2");
            redone();
        }

        [Fact]
        public void PaidUndoAndRedoOfVertexChanges()
        {
            Harness h = new Harness();
            Pay();
            h.Draw(0, 0, 2, 0);
            h.Tool("SupportBtn", "SupportBtn2");
            // Vertex A sits at (0,0), so this tap puts the clamped support on A.
            h.Run("tap " + Harness.P(0, 0));
            UndoRedo(h, () => Assert.Equal(SupportType.NoSupport, A.supportType), () => Assert.Equal(SupportType.ClampedSupport, A.supportType));
            h.Tool("DrawBtn", "SingleSelectBtn");
            // In select mode, side button 1 opens the vertex editor. The wait lets it appear
            // before -1 is typed into the field that the redo check reads as A.x.
            h.Run("tap " + Harness.P(0, 0), "click Canvas/SideBtns/Btn1", "wait 0.3", "type " + VP + "Content1/Input1 -1", "click " + VP + "ReturnBtn");
            UndoRedo(h, () => Assert.Equal(0f, A.x), () => Assert.Equal(-1f, A.x));
            h.NoErrors();
        }

        [Fact]
        public void PaidUndoAndRedoOfMemberChangesAndLoads()
        {
            Harness h = new Harness();
            Pay();
            h.Draw(0, 0, 2, 0);
            h.Tool("DrawBtn", "SingleSelectBtn");
            // The member editor's second tab holds EI. Typing 3 there should make redo restore EI
            // to 3, while undo restores the default.
            h.Run("tap " + Harness.P(1, 0), "click Canvas/SideBtns/Btn1", "wait 0.3", "click " + MP + "Tabs/Tab2", "wait 0.3",
                  "type " + MP + "Content2/Input2 3", "click " + MP + "ReturnBtn");
            UndoRedo(h, () => Assert.Equal(SettingParas.defaultEI, M1.EI), () => Assert.Equal(3f, M1.EI));

            h.Tool("LoadBtn", "LoadBtn1");
            // Adds a concentrated force of 5 on A. Undo must remove it entirely, not zero it.
            h.Run("tap " + Harness.P(0, 0), "wait 0.3", "type " + VP + "Content3/Input1 5", "click " + VP + "ReturnBtn");
            UndoRedo(h, () => Assert.Null(Gm.drawVertices.findLoad(A, VertexLoadType.ConcForce)),
                        () => Assert.Equal(5f, Gm.drawVertices.findLoad(A, VertexLoadType.ConcForce).paras[0]));

            // A temperature load: its add record, then four edit pairs that store the defaults.
            h.Tool("LoadBtn", "LoadBtn4");
            h.Run("tap " + Harness.P(1, 0), "wait 0.3", "click " + MP + "ReturnBtn");
            h.Tool("DrawBtn", "DrawLineBtn");
            // Each edit pair undoes in one click. Four pair clicks plus one for the add record
            // remove the temperature load, and a single redo brings it back.
            for (int i = 0; i < 5; i++) h.Run("click Canvas/SideBtns/Btn1");
            Assert.Null(Gm.drawMembers.findLoad(M1, MemberLoadType.Temperature, 1));
            h.Run("click Canvas/SideBtns/Btn2");
            Assert.NotNull(Gm.drawMembers.findLoad(M1, MemberLoadType.Temperature, 1));
            h.NoErrors();
        }

        /// <summary>A member load refused at the limit leaves the undo records as they were: the first undo gives the
        /// last load its angle back, and undoing on stops at the first record.</summary>
        [Fact]
        public void AMemberLoadRefusedAtTheLimitLeavesTheUndoRecords()
        {
            Harness h = new Harness();
            Pay();
            h.Draw(0, 0, 2, 0);
            h.Tool("LoadBtn", "LoadBtn1");
            // Adds 31 loads of value 5 at angle 90 to the same member.
            for (int i = 0; i < 31; i++) h.Run("tap " + Harness.P(1, 0), "wait 0.3", "type " + MP + "Content3/Input1 5", "type " + MP + "Content3/Input3 90", "click " + MP + "ReturnBtn", "wait 0.3");
            // One more tap should be refused with the limit message.
            h.Run("tap " + Harness.P(1, 0), "wait 0.3");
            Assert.Contains("最多30个杆间荷载", h.Show());
            h.Run("click Canvas/SmallWindowContainer/SmallWindow/Btn1", "click " + MP + "ReturnBtn", "wait 0.3");
            h.Tool("DrawBtn", "DrawLineBtn");
            h.Run("click Canvas/SideBtns/Btn1");
            Assert.Equal(31, Gm.drawMembers.numLoad);
            // After one undo, the last load's third parameter must equal 3π/2, within 1e-5.
            Assert.Equal(3 * Mathf.PI / 2, Gm.drawMembers.loads.Last().paras[2], 1e-5f);
            // Nine further undos empty the ten-record history, so the next click shows the
            // nothing-to-undo message.
            for (int i = 0; i < 9; i++) h.Run("click Canvas/SideBtns/Btn1");
            Assert.Contains("无可撤销步骤", h.Show());
            h.NoErrors();
        }

        [Fact]
        public void UndoKeepsTenSteps()
        {
            Harness h = new Harness();
            Pay();
            // Twelve chained lines give twelve members. Ten undos leave 2, and the last two clicks
            // find the history empty.
            for (int i = 0; i < 12; i++) h.Draw(-6 + i, 0, -5 + i, 0);
            for (int i = 0; i < 12; i++) h.Run("click Canvas/SideBtns/Btn1");
            Assert.Equal(2, Gm.drawMembers.numMember);
            Assert.Contains("无可撤销步骤", h.Show());
        }

        [Fact]
        public void SaveOpenAndDeleteAFile()
        {
            Harness h = new Harness();
            Pay();
            h.Draw(0, 0, 2, 0);
            h.Tool("SupportBtn", "SupportBtn2");
            h.Run("tap " + Harness.P(0, 0));
            // Saves under the name cantilever through the file menu and the name-input alert.
            h.Run("click Canvas/TopBtns/FileBtn", "click Canvas/FileContainer/SaveBtn",
                  "type Canvas/AlertWindow(Clone)/AlertWindowInput(Clone) cantilever", "click Canvas/AlertWindow(Clone)/Btn1");
            // Saving writes exactly one file into the harness data folder.
            Assert.Single(Directory.GetFiles(h.Data));
            Assert.Contains("AlertContainer(Clone)/Label = 保存文件成功", h.Show());
            h.Run("wait 2");
            // After 2 seconds the success alert must be gone from the shown tree.
            Assert.DoesNotContain("保存文件成功", h.Show());   // faded out, then destroyed

            h.Restart();
            // Pay runs again after Restart before the file menu is used.
            Pay();
            h.Run("click Canvas/TopBtns/FileBtn", "click Canvas/FileContainer/OpenBtn");
            Assert.Contains("TitleLb = cantilever", h.Show());
            // Opening the listed file needs a short wait before the drawing is checked.
            h.Run("click Canvas/ProductsContainer/ScrollRect/Content/OpenFileItem(Clone)", "wait 0.3");
            Assert.Equal(1, Gm.drawMembers.numMember);
            Assert.Equal(SupportType.ClampedSupport, Gm.drawVertices.vertices.First(v => v.ToString() == "A").supportType);

            // The delete button on the list item asks for confirmation, and Btn1 confirms it,
            // emptying the folder.
            h.Run("click Canvas/TopBtns/FileBtn", "click Canvas/FileContainer/OpenBtn",
                  "click Canvas/ProductsContainer/ScrollRect/Content/OpenFileItem(Clone)/DeleteBtn");
            Assert.Contains("确定删除该文件吗？", h.Show());
            h.Run("click Canvas/AlertWindow(Clone)/Btn1");
            Assert.Empty(Directory.GetFiles(h.Data));
            h.NoErrors();
        }
    }
}
