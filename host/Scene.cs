/*
 * Assembles the scene in code. The parts are an inactive Prefabs holder, the EventSystem, the pay
 * agency object, and a Canvas sized to the screen. The Canvas holds the label and container
 * parents, the tool bar, the side and top buttons, the more, file and list panels, and a small
 * dialog. The Resources prefabs are registered next. Last comes the GameManager object, which gets
 * its textures, Canvas references, label prefab and container panels.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;

namespace Host
{
    /// <summary>Builds the main scene in code, as the editor's scene file would hold it: the Canvas
    /// tree with the paths the scripts look up, GameManager and its public fields, the pay agency,
    /// and the prefabs the code instantiates or loads from Resources.</summary>
    public static class Scene
    {
        /// <summary>Prefab assets live under an inactive holder, so they never wake or show.</summary>
        public static Transform prefabs;

        public static void Build()
        {
            // Built before anything else, because the settings panel, the label prefab, the
            // Resources prefabs and the containers are all made under it.
            prefabs = Ui.Make(null, "Prefabs").transform;
            prefabs.gameObject.SetActive(false);

            Ui.Make(null, "EventSystem", typeof(EventSystem));
            // TrPayAgency renames itself in Start; PurchaseManager.Start finds it by that name, so it comes first.
            Ui.Make(null, "TrPayAgency", typeof(TrPayAgency));

            Canvas canvas = Ui.Make<Canvas>(null, "Canvas");
            // The canvas rect takes its size from Screen, which App.Start sets before calling
            // Build.
            Transform c = canvas.transform;
            ((RectTransform)c).sizeDelta = new Vector2(Screen.width, Screen.height);
            // Both parents are handed to GameManager at the end, and Show treats them as fixed
            // layout.
            Transform labels = Ui.Make(c, "LabelParent").transform;
            Transform containers = Ui.Make(c, "ContainersParent").transform;

            BuildPopContainer(c);
            // The two side buttons each carry Image1 to Image3 as children.
            SideBtnsCtrl side = Ui.Make<SideBtnsCtrl>(c, "SideBtns");
            side.btn1 = SideBtn(side.transform, "Btn1");
            side.btn2 = SideBtn(side.transform, "Btn2");

            Transform top = Ui.Make(c, "TopBtns").transform;
            NewBtnCtrl newBtn = Ui.Img(top, "NewBtn").gameObject.AddComponent<NewBtnCtrl>();
            newBtn.drawLinesSp = Ui.Blank("DrawLineBtn");
            SettingsBtnCtrl settingsBtn = Ui.Img(top, "SettingsBtn").gameObject.AddComponent<SettingsBtnCtrl>();
            // The settings panel is built into the prefab holder and only referenced from the
            // button, not placed on the Canvas.
            settingsBtn.settingsContainer = Prefabs.Settings(prefabs);
            BuildMore(c, top);

            Transform windowRoot = Ui.Make(c, "SmallWindowContainer", typeof(Image)).transform;
            SmallWindowCtrl small = Ui.Make<SmallWindowCtrl>(windowRoot, "SmallWindow");
            small.label = Ui.Label(small.transform, "Label");
            small.btn1 = Ui.TextBtn(small.transform, "Btn1", "确定");
            small.btn2 = Ui.TextBtn(small.transform, "Btn2", "取消");

            // Registered while building, before the GameManager object is created.
            BuildResources();

            // Three manager scripts share this one root object.
            GameObject gmObject = Ui.Make(null, "GameManager", typeof(GameManager), typeof(PurchaseManager), typeof(UmengManager));
            GameManager gm = gmObject.GetComponent<GameManager>();
            // Each line texture is a 1x1 texture; only its name tells them apart.
            gm.texture_genericLine = new Texture2D(1, 1) { name = "genericLine" };
            gm.texture_dashedLine = new Texture2D(1, 1) { name = "dashedLine" };
            gm.texture_arrowStart = new Texture2D(1, 1) { name = "arrowStart" };
            gm.texture_arrowMiddle = new Texture2D(1, 1) { name = "arrowMiddle" };
            gm.canvas = canvas;
            gm.labelParent = labels;
            gm.containersParent = containers;
            gm.label = Ui.Label(prefabs, "Label").gameObject;
            gm.channelName = "host";
            Prefabs.Containers(gm, prefabs);
        }

        private static Button SideBtn(Transform parent, string name)
        {
            Button b = Ui.Btn(parent, name);
            for (int i = 1; i <= 3; i++) Ui.Img(b.transform, "Image" + i);
            return b;
        }

        /// <summary>The tool bar: five pop-up buttons and the groups they show. A group's buttons
        /// set the mode named by their object name.</summary>
        private static void BuildPopContainer(Transform canvas)
        {
            // Both the container and its AI group carry the PopContainer tag.
            Transform pop = Ui.Make(canvas, "PopContainer").transform;
            pop.gameObject.tag = "PopContainer";
            // Each row gives the pop-up button name, then its group name, then the group's
            // buttons. Rows become children of PopContainer in this order.
            string[][] groups =
            {
                new[] { "DrawBtn", "DrawBtns", "DrawLineBtn", "SingleSelectBtn", "MultiPlusBtn", "MultiMinusBtn" },
                new[] { "SupportBtn", "SupportBtns", "SupportBtn1", "SupportBtn2", "SupportBtn3", "SupportBtn4", "SupportBtn5", "SupportBtn6" },
                new[] { "LoadBtn", "LoadBtns", "LoadBtn1", "LoadBtn2", "LoadBtn3", "LoadBtn4" },
                new[] { "CalculateBtn", "CalculateBtns", "NBtn", "VBtn", "MBtn", "SBtn", "RBtn" },
                new[] { "AIBtn", "AIBtns", "DynamicsBtn", "InfluenceLineBtn", "GeometricBtn1", "GeometricBtn2", "SectionMethodBtn",
                        "DisplacementBtn", "ForceMethodBtn", "DisplacementMethodBtn", "MomentDistributionBtn", "MotionEquationBtn" },
            };
            foreach (string[] g in groups)
            {
                PopBtnCtrl popBtn = Ui.Img(pop, g[0]).gameObject.AddComponent<PopBtnCtrl>();
                // The AI group differs from the others: it gets PopContainerCtrl and the
                // PopContainer tag instead of BtnsContainerCtrl and BtnsContainer. Its buttons get
                // AIToggleBtnCrl instead of ToggleBtnCtrl.
                bool ai = g[0] == "AIBtn";
                GameObject group = Ui.Make(pop, g[1], typeof(Image), ai ? typeof(PopContainerCtrl) : typeof(BtnsContainerCtrl));
                group.tag = ai ? "PopContainer" : "BtnsContainer";
                for (int i = 2; i < g.Length; i++)
                {
                    Image b = Ui.Img(group.transform, g[i]);
                    if (ai) b.gameObject.AddComponent<AIToggleBtnCrl>(); else b.gameObject.AddComponent<ToggleBtnCtrl>();
                }
                // Groups start hidden; each pop-up button keeps a reference to its group in btns.
                group.SetActive(false);
                popBtn.btns = group;
            }
            // The draw tool is chosen at start.
            pop.Find("DrawBtn").GetComponent<Image>().sprite = pop.Find("DrawBtns/DrawLineBtn").GetComponent<Image>().sprite;
        }

        /// <summary>Help, file and more buttons, their panels, and the covers and list panels
        /// under the Canvas.</summary>
        private static void BuildMore(Transform canvas, Transform top)
        {
            GameObject cover = Ui.Make(canvas, "Cover", typeof(Image));
            GameObject cover2 = Ui.Make(canvas, "Cover2", typeof(Image));
            cover.SetActive(false);
            cover2.SetActive(false);

            // MoreContainerCtrl sits on TopBtns itself, and its help, file and more buttons are
            // children there.
            MoreContainerCtrl more = top.gameObject.AddComponent<MoreContainerCtrl>();
            more.cover = cover;
            more.helpBtn = Ui.Btn(top, "HelpBtn");
            more.fileBtn = Ui.Btn(top, "FileBtn");
            more.moreBtn = Ui.Btn(top, "MoreBtn");

            // MoreContainer holds Btn1 to Btn4 and three toggles that start on, and it starts
            // hidden.
            more.moreContainer = Ui.Make(canvas, "MoreContainer", typeof(Image));
            for (int i = 1; i <= 4; i++) Ui.Btn(more.moreContainer.transform, "Btn" + i);
            Ui.Tog(more.moreContainer.transform, "Toggle1", true);
            Ui.Tog(more.moreContainer.transform, "Toggle2", true);
            Ui.Tog(more.moreContainer.transform, "Toggle3", true);
            more.moreContainer.SetActive(false);

            more.fileContainer = Ui.Make(canvas, "FileContainer", typeof(Image));
            more.openBtn = Ui.Btn(more.fileContainer.transform, "OpenBtn");
            more.saveBtn = Ui.Btn(more.fileContainer.transform, "SaveBtn");
            more.fileContainer.SetActive(false);

            // Each list panel's ReturnBtn is written straight into the controller field through
            // the out parameter.
            more.productsContainer = ListPanel(canvas, "ProductsContainer", out more.productsContainerBtn);
            more.moreAppsContainer = ListPanel(canvas, "MoreAppsContainer", out more.moreAppsContainerBtn);
            more.helpInstructionsContainer = ListPanel(canvas, "HelpInstructionsContainer", out more.helpInstructionsContainerBtn);
        }

        private static GameObject ListPanel(Transform canvas, string name, out Button close)
        {
            // A panel with a scroll area and a ReturnBtn, returned inactive.
            GameObject panel = Ui.Make(canvas, name, typeof(Image));
            Ui.Scroll(panel.transform);
            close = Ui.Btn(panel.transform, "ReturnBtn");
            panel.SetActive(false);
            return panel;
        }

        /// <summary>The prefabs the code loads by path.</summary>
        private static void BuildResources()
        {
            // The alert container also carries a DOTweenAnimation component.
            GameObject alert = Ui.Make(prefabs, "AlertContainer", typeof(Image), typeof(DOTweenAnimation));
            Ui.Label(alert.transform, "Label");
            Resources.Register("Prefabs/Others/AlertContainer", alert);

            GameObject window = Ui.Make(prefabs, "AlertWindow", typeof(Image));
            Ui.Label(window.transform, "Label");
            Ui.TextBtn(window.transform, "Btn1");
            Ui.TextBtn(window.transform, "Btn2");
            Resources.Register("Prefabs/AlertWindow/AlertWindow", window);

            InputField input = Ui.Input(prefabs, "AlertWindowInput");
            // The input's Label child starts hidden.
            Ui.Label(input.transform, "Label").gameObject.SetActive(false);
            Resources.Register("Prefabs/AlertWindow/AlertWindowInput", input.gameObject);

            // Three toggles share one group, with the second one on.
            GameObject toggles = Ui.Make(prefabs, "AlertWindowToggles", typeof(ToggleGroup));
            ToggleGroup group = toggles.GetComponent<ToggleGroup>();
            Ui.Tog(toggles.transform, "Toggle1", false, group, "Google Play");
            Ui.Tog(toggles.transform, "Toggle2", true, group, "支付宝");
            Ui.Tog(toggles.transform, "Toggle3", false, group, "微信");
            Resources.Register("Prefabs/AlertWindow/AlertWindowToggles", toggles);

            // Only OpenFileItem gets a DeleteBtn.
            Resources.Register("Prefabs/ProductsContainer/AppItem", Item("AppItem", false));
            Resources.Register("Prefabs/ProductsContainer/OpenFileItem", Item("OpenFileItem", true));
            Resources.Register("Prefabs/ProductsContainer/HelpInstructionItem", Item("HelpInstructionItem", false));
        }

        private static GameObject Item(string name, bool deletable)
        {
            Button item = Ui.Btn(prefabs, name);
            Ui.Img(item.transform, "Image");
            Ui.Label(item.transform, "TitleLb");
            Ui.Label(item.transform, "ContentLb");
            if (deletable) Ui.Btn(item.transform, "DeleteBtn");
            return item.gameObject;
        }
    }
}
