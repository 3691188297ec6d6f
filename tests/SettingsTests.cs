/*
 * Drives the app through the test harness with scripted click, toggle, type, tap and wait commands
 * on scene object paths. Each test then checks the text dump from Show, static SettingParas fields
 * or component states. Several tests call Restart between steps to confirm that choices made in
 * the Settings and More screens still hold at the next start. Every test ends with NoErrors.
 */
using InterfaceClass;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>Settings, the More menu and Help, from the start.</summary>
    public class SettingsTests
    {
        /// <summary>
        /// Path prefix of the settings panel, joined to relative child paths in every settings
        /// command and assertion below.
        /// </summary>
        private const string S = "Canvas/ContainersParent/SettingsContainer(Clone)/";
        /// <summary>
        /// Content object of the help scroll list, whose children are counted and clicked in the
        /// last-but-one test.
        /// </summary>
        private const string Help = "Canvas/HelpInstructionsContainer/ScrollRect/Content";

        [Fact]
        public void DefaultEIAndAxialOffReachANewMemberAndAreShownAfterARestart()
        {
            Harness h = new Harness();
            // Toggling Toggle3 twice returns it to its starting state, which the later assertion
            // expects to be off, and typing 2 into Input2 sets the default EI before ReturnBtn
            // closes the panel.
            h.Run("click Canvas/TopBtns/SettingsBtn", "toggle " + S + "Content1/Toggle3", "toggle " + S + "Content1/Toggle3",
                  "type " + S + "Content1/Input2 2", "click " + S + "ReturnBtn", "wait 0.3");
            h.Draw(0, 0, 2, 0);
            h.Tool("DrawBtn", "SingleSelectBtn");
            // Tapping P(1, 0) on the member drawn from (0, 0) to (2, 0) selects it, and Tab2 of
            // its panel shows the EI and EA it got when it was created.
            h.Run("tap " + Harness.P(1, 0), "click Canvas/SideBtns/Btn1", "wait 0.3",
                  "click Canvas/ContainersParent/SingleMemberContainer(Clone)/Tabs/Tab2");
            string shown = h.Show();
            Assert.Contains("Content2/Input2/Text = 2\n", shown);
            Assert.Contains("Content2/Input1/Text = 10000000\n", shown);   // axial off: EA infinite
            // After Restart the settings panel must still show EI 2 with Toggle3 off, and Input1's
            // Image must be active.
            h.Restart();
            h.Run("click Canvas/TopBtns/SettingsBtn");
            Assert.Contains(S + "Content1/Input2/Text = 2\n", h.Show());
            Assert.False(Harness.Get<Toggle>(S + "Content1/Toggle3").isOn);
            Assert.True(Harness.Find(S + "Content1/Input1/Image").activeSelf);
            h.NoErrors();
        }

        [Fact]
        public void EveryPlusAndMinusStopsAtItsBoundWithTheAlert()
        {
            Harness h = new Harness();
            h.Run("click Canvas/TopBtns/SettingsBtn");
            // tab, minus button, plus button, label: member size, guide line size, then the five precision rows
            string[] rows = { "2 Content2/Button1 Content2/Button2 Content2/Label1", "2 Content2/Button3 Content2/Button4 Content2/Label2" };
            // Appends the five precision rows of tab 3, seven rows in all. Each entry splits into
            // tab number, minus path, plus path and label path.
            for (int k = 1; k <= 5; k++) rows = [.. rows, "3 Content3/" + k + "/Button1 Content3/" + k + "/Button2 Content3/" + k + "/Label1"];
            foreach (string[] r in System.Array.ConvertAll(rows, x => x.Split(' ')))
            {
                h.Run("click " + S + "Tabs/Tab" + r[0]);
                // Ten plus clicks from any start value between 1 and 10 reach the bound 10, and at
                // least the last click is refused with the failure alert, which Btn1 of the small
                // window then closes.
                for (int i = 0; i < 10; i++) h.Run("click " + S + r[2]);
                Assert.Equal("10", Harness.Get<Text>(S + r[3]).text);
                Assert.Contains("修改失败", h.Show());
                h.Run("click Canvas/SmallWindowContainer/SmallWindow/Btn1");
                // Ten minus clicks then walk from 10 down to the lower bound 1 and trip the alert
                // again.
                for (int i = 0; i < 10; i++) h.Run("click " + S + r[1]);
                Assert.Equal("1", Harness.Get<Text>(S + r[3]).text);
                Assert.Contains("修改失败", h.Show());
                h.Run("click Canvas/SmallWindowContainer/SmallWindow/Btn1");
            }
            h.NoErrors();
        }

        [Fact]
        public void SavedPrecisionsActAtTheNextStart()
        {
            Harness h = new Harness();
            h.Run("click Canvas/TopBtns/SettingsBtn", "click " + S + "Tabs/Tab3");
            // Two plus clicks each on precision rows 1 and 2. The next start must read
            // calculateSteps as 300 and give a 230-point force line.
            h.Run("click " + S + "Content3/1/Button2", "click " + S + "Content3/1/Button2", "click " + S + "Content3/2/Button2", "click " + S + "Content3/2/Button2");
            h.Restart();
            Assert.Equal(300, SettingParas.calculateSteps);
            h.Draw(0, 0, 2, 0);
            // Places a support at each end of the beam before the M calculation runs.
            h.Tool("SupportBtn", "SupportBtn1");
            h.Run("tap " + Harness.P(0, 0));
            h.Tool("SupportBtn", "SupportBtn5");
            h.Run("tap " + Harness.P(2, 0));
            h.Tool("CalculateBtn", "MBtn");
            Assert.Contains("line ForceLine: 230 points", h.Show());         // precision 4: 200 steps + 30
            h.NoErrors();
        }

        [Fact]
        public void HiddenMemberNumbersStayHiddenAndTheMoreToggleAgreesAfterARestart()
        {
            Harness h = new Harness();
            h.Draw(0, 0, 2, 0);
            // Toggle1 hides member numbers such as (1). Both the hiding and the toggle's off state
            // must hold after Restart, and clicking it again brings the numbers back.
            h.Run("click Canvas/TopBtns/MoreBtn", "click Canvas/MoreContainer/Toggle1");
            Assert.DoesNotContain("= (1)", h.Show());
            h.Restart();
            h.Draw(0, 0, 2, 0);
            Assert.DoesNotContain("= (1)", h.Show());
            h.Run("click Canvas/TopBtns/MoreBtn");
            Assert.False(Harness.Get<Toggle>("Canvas/MoreContainer/Toggle1").isOn);
            h.Run("click Canvas/MoreContainer/Toggle1");
            Assert.Contains("= (1)", h.Show());
            h.NoErrors();
        }

        [Fact]
        public void AboutMoreAppsAndHelpListTheDataFileAndOpenTheirUrls()
        {
            Harness h = new Harness();
            h.Run("click Canvas/TopBtns/MoreBtn", "click Canvas/MoreContainer/Btn1");
            Assert.Contains("邮箱:contact@mail.example", h.Show());
            h.Run("click Canvas/AlertWindow(Clone)/Btn2", "click Canvas/TopBtns/MoreBtn", "click Canvas/MoreContainer/Btn2");
            Assert.Contains("AppItem(Clone)/ContentLb = 同一作者的其他应用\\n敬请期待", h.Show());
            h.Run("click Canvas/MoreAppsContainer/ScrollRect/Content/AppItem(Clone)", "click Canvas/MoreAppsContainer/ReturnBtn", "wait 0.3");
            // Help is opened, closed and reopened, and the list must then hold exactly three
            // entries.
            h.Run("click Canvas/TopBtns/HelpBtn", "click Canvas/HelpInstructionsContainer/ReturnBtn", "wait 0.3", "click Canvas/TopBtns/HelpBtn");
            Assert.Equal(3, Harness.Find(Help).transform.childCount);
            Assert.Contains("TitleLb = 支座与荷载", h.Show());
            h.App.Click(Harness.Find(Help).transform.GetChild(1).gameObject);
            // The About alert's Btn2, the app item and help entry 1 must open these three URLs in
            // this order.
            Assert.Equal(new[] { SettingParas.officialUrl, "https://example.com/apps", "https://example.com/help/loads" }, Application.openedUrls);
            h.NoErrors();
        }

        [Fact]
        public void AnEmptyOrNonNumericEIIsIgnoredAndZeroIsRefused()
        {
            Harness h = new Harness();
            // An empty string and non-numeric text typed after 3 leave defaultEI at 3 and raise no
            // alert.
            h.Run("click Canvas/TopBtns/SettingsBtn", "type " + S + "Content1/Input2 3", "type " + S + "Content1/Input2 ", "type " + S + "Content1/Input2 abc");
            Assert.Equal(3f, SettingParas.defaultEI, 3);
            Assert.DoesNotContain("修改失败", h.Show());
            // Zero is refused with the alert saying EI must be greater than 0, and the stored
            // value stays 3.
            h.Run("type " + S + "Content1/Input2 0");
            Assert.Contains("修改失败\\nEI必须大于0", h.Show());
            Assert.Equal(3f, SettingParas.defaultEI, 3);
            h.NoErrors();
        }
    }
}
