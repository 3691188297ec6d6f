/*
 * Builds in code every panel prefab the scripts expect and stores each in the field that
 * GameManager or its button reads. Each window comes from Panel, which adds the components in a
 * fixed order plus a Title and a ReturnBtn. Pages adds Content or Content1..n, and Tabs ties each
 * page to a toggle in one ToggleGroup. Children get numbered names such as Label1, Input2 or
 * Toggle3 from small helpers, so renaming or reordering them changes what the panel scripts find.
 * Everything is built under the given holder, which Scene keeps inactive.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Host
{
    /// <summary>The panel prefabs that GameManager and SettingsBtnCtrl instantiate: each a
    /// ContainerCtrl (with its ReturnBtn) before the panel script, and the children the panel
    /// looks up.</summary>
    public static class Prefabs
    {
        /// <summary>
        /// TabOn colours the selected tab and TabOff the rest. Tabs sets the starting colours with
        /// these; TabCtrl's listener recolours on change.
        /// </summary>
        private static readonly Color TabOn = new Color(0f, 0f, 0f, 0.8f), TabOff = new Color(51f / 255f, 153f / 255f, 1f, 0.8f);

        /// <summary>
        /// Three pages. The first has five toggles and three inputs, each with an Image child. The
        /// second has three toggles, four -/+ buttons, two labels and a four-option list. The third
        /// has five numbered rows.
        /// </summary>
        public static GameObject Settings(Transform holder)
        {
            SettingsContainerCtrl p = Panel<SettingsContainerCtrl>(holder, "SettingsContainer", "设置");
            Transform[] c = Pages(p, 3);
            Tabs(p, c, new[] { "杆件", "显示", "精度" });
            Toggles(c[0], "Toggle", null, "铰接", "刚接", "轴向变形", "弯曲变形", "质量");
            for (int i = 1; i <= 3; i++) Ui.Img(Ui.Input(c[0], "Input" + i).transform, "Image");
            Toggles(c[1], "Toggle", null, "显示结点编号", "填充", "数值平行");
            // Odd numbers get "-" and even numbers "+": Button1 -, Button2 +, Button3 -, Button4
            // +.
            for (int i = 1; i <= 4; i++) Ui.Btn(c[1], "Button" + i, i % 2 == 1 ? "-" : "+");
            Labels(c[1], 2);
            Options(Ui.List(c[1], "Poplist"), "居中", "上方", "左上", "右上");
            for (int i = 1; i <= 5; i++)
            {
                // Rows are named by their number alone, so the panel finds them at paths such as
                // Content3/1 through Content3/5.
                Transform row = Ui.Make(c[2], i.ToString()).transform;
                Ui.Btn(row, "Button1", "-");
                Ui.Btn(row, "Button2", "+");
                Ui.Label(row, "Label1");
            }
            return p.gameObject;
        }

        /// <summary>
        /// Fills each GameManager container field with a freshly built panel. All of them sit under
        /// holder, the inactive prefab root, so none shows until instantiated.
        /// </summary>
        public static void Containers(GameManager gm, Transform holder)
        {
            gm.singleVertexContainer = SingleVertex(holder);
            gm.singleMemberContainer = SingleMember(holder);
            gm.multiContainer = Multi(holder);
            gm.internalForceContainer = InternalForce(holder);
            gm.dynamicsContainer = Dynamics(holder);
            gm.influenceContainer = Influence(holder);
            gm.geometricContainer1 = Geometric1(holder);
            gm.geometricContainer2 = Geometric2(holder);
            gm.sectionMethodContainer = SectionMethod(holder);
            gm.dispContainer = Disp(holder);
            gm.forceMethodContainer = ForceMethod(holder);
            gm.dispMethodContainer = DispMethod(holder);
            gm.MDMContainer = MDM(holder);
            gm.motionEqContainer = MotionEq(holder);
        }

        // Coordinates, type and number; support (one of six, or none); one joint load.
        private static GameObject SingleVertex(Transform holder)
        {
            // DeleteBtn sits on the window root, outside the pages, after Title and ReturnBtn.
            SingleVertexContainerCtrl p = Panel<SingleVertexContainerCtrl>(holder, "SingleVertexContainer", null);
            Ui.Btn(p.transform, "DeleteBtn", "删除");
            Transform[] c = Pages(p, 3);
            // The panel's three load methods are attached to the three tabs in order.
            Tabs(p, c, new[] { "结点", "支座", "荷载" }, p.loadTab1, p.loadTab2, p.loadTab3);
            Labels(c[0], 2);
            Ui.Tog(c[0], "Toggle", true, null, "绝对坐标");
            Ui.List(c[0], "Poplist");
            Inputs(c[0], 3);
            // The six support toggles share a group that allows all of them off, so having no
            // support is a valid state.
            Toggles(c[1], "SupportBtn", Group(c[1], true), "固定铰支座", "固定端", "X方向滑动支座", "Y方向滑动支座", "X方向链杆", "Y方向链杆");
            Ui.List(c[2], "Poplist");
            Ui.Img(c[2], "InstructImage");
            Labels(c[2], 4);
            Inputs(c[2], 2);
            p.tab3Sp1 = Ui.Blank("VertexLoad0");
            p.tab3Sp2 = Ui.Blank("VertexLoad1");
            p.tab3Sp3 = Ui.Blank("VertexLoad2");
            p.tab3Sp4 = Ui.Blank("VertexLoad3");
            p.tab3Sp5 = Ui.Blank("VertexLoad4");
            return p.gameObject;
        }

        // End links and number; EA, EI, GA, k, m with their "rigid" toggles; member loads.
        private static GameObject SingleMember(Transform holder)
        {
            SingleMemberContainerCtrl p = Panel<SingleMemberContainerCtrl>(holder, "SingleMemberContainer", null);
            Ui.Btn(p.transform, "DeleteBtn", "删除");
            Transform[] c = Pages(p, 3);
            Tabs(p, c, new[] { "连接", "属性", "荷载" }, p.loadTab1, p.loadTab2, p.loadTab3);
            Labels(c[0], 2);
            Ui.List(c[0], "Poplist1");
            Ui.List(c[0], "Poplist2");
            Ui.Input(c[0], "Input");
            // Five inputs are paired with four toggles, so one input has no toggle beside it.
            Inputs(c[1], 5);
            Toggles(c[1], "Toggle", null, "EA=∞", "EI=∞", "GA=∞", "m=0");
            Ui.List(c[2], "Poplist");
            Ui.Img(c[2], "InstructImage");
            Inputs(c[2], 4);
            Labels(c[2], 7);
            p.tab3Sp1 = Ui.Blank("MemberLoad0");
            p.tab3Sp2 = Ui.Blank("MemberLoad1");
            p.tab3Sp3 = Ui.Blank("MemberLoad2");
            p.tab3Sp4 = Ui.Blank("MemberLoad3");
            p.tab3Sp5 = Ui.Blank("MemberLoad4");
            return p.gameObject;
        }

        // The lists start at "不处理" (leave as is); the load value fields show once a load is picked.
        private static GameObject Multi(Transform holder)
        {
            MultiContainerCtrl p = Panel<MultiContainerCtrl>(holder, "MultiContainer", "批量修改");
            Transform[] c = Pages(p, 2);
            Tabs(p, c, new[] { "结点", "杆件" });
            Inputs(c[0], 4);
            Options(Ui.List(c[0], "Poplist1"), "不处理", "刚接点", "铰接点");
            Options(Ui.List(c[0], "Poplist2"), "不处理", "无支座", "固定铰支座", "固定端", "X方向滑动支座", "Y方向滑动支座", "X方向链杆", "Y方向链杆");
            Options(Ui.List(c[0], "Poplist3"), "不处理", "无节点荷载", "集中力", "集中弯矩");
            Labels(c[0], 2);
            // Label1, Label2, Input3 and Input4 start hidden. The lookup finds them by the names
            // just created, so this line must run after Labels and Inputs.
            foreach (string n in new[] { "Label1", "Label2", "Input3", "Input4" }) c[0].Find(n).gameObject.SetActive(false);
            Inputs(c[1], 5);
            Toggles(c[1], "Toggle", null, "EA=∞", "EI=∞", "GA=∞", "m=0");
            return p.gameObject;
        }

        // Forces and displacements at a point of the member, picked at mid-span.
        private static GameObject InternalForce(Transform holder)
        {
            InternalForceContainerCtrl p = Panel<InternalForceContainerCtrl>(holder, "InternalForceContainer", null);
            Transform[] c = Pages(p, 2);
            Tabs(p, c, new[] { "内力", "位移" });
            foreach (Transform page in c)
            {
                // The first page gets Label1..4 and the second Label1..7. On both, the scrollbar
                // and the Input start at 0.5, matching each other.
                Labels(page, page == c[0] ? 4 : 7);
                Bar(page);
                Ui.Input(page, "Input", "0.5");
            }
            return p.gameObject;
        }

        private static GameObject Dynamics(Transform holder)
        {
            DynamicsContainerCtrl p = Panel<DynamicsContainerCtrl>(holder, "DynamicsContainer", "动力学");
            Transform[] c = Pages(p, 3);
            Tabs(p, c, new[] { "质量", "振型", "说明" }, p.setResponseTab1, p.setResponseTab2, p.setResponseTab3);
            Inputs(c[0], 3);
            Bar(c[0]);
            // Btn1 gets no caption of its own; its text is a separate child Label named Label.
            Ui.Label(Ui.Btn(c[0], "Btn1").transform, "Label", "添加");
            Ui.Btn(c[0], "Btn2", "删除");
            Labels(c[0], 1);
            // X starts on. The two toggles share no group, so Y can be on at the same time.
            Toggles(c[1], "Toggle", null, "X", "Y")[0].isOn = true;
            Ui.Label(c[1], "Label1", "2");
            Ui.Label(c[1], "Label2", "1");
            Ui.Label(c[1], "Label3");
            for (int i = 1; i <= 4; i++) Ui.Btn(c[1], "Btn" + i, i % 2 == 1 ? "-" : "+");
            return p.gameObject;
        }

        // Member force (axial, shear, moment by index), support reaction, value at a load point.
        private static GameObject Influence(Transform holder)
        {
            InfluenceContainerCtrl p = Panel<InfluenceContainerCtrl>(holder, "InfluenceContainer", "影响线");
            Transform[] c = Pages(p, 3);
            Tabs(p, c, new[] { "杆件内力", "支座反力", "数值" }, p.setResponTab1, p.setResponTab2, p.setResponTab3);
            // Input1 is made on its own with 270; Inputs then adds only Input2 and Input3 because
            // it starts at 2.
            Ui.Input(c[0], "Input1", "270");
            Inputs(c[0], 3, 2);
            Bar(c[0]);
            Options(Ui.List(c[0], "Poplist"), "轴力", "剪力", "弯矩");
            Labels(c[0], 1);
            Ui.Input(c[1], "Input", "270");
            Ui.List(c[1], "Poplist1");
            Ui.List(c[1], "Poplist2");
            Inputs(c[2], 2);
            Bar(c[2]);
            Labels(c[2], 2);
            return p.gameObject;
        }

        // One toggle per movement mode, shown by the panel as needed.
        private static GameObject Geometric1(Transform holder)
        {
            GeometricContainer1Ctrl p = Panel<GeometricContainer1Ctrl>(holder, "GeometricContainer1", "几何可变性");
            // A one-page panel: its page is named Content rather than Content1, and it has no
            // tabs.
            Transform c = Pages(p, 1)[0];
            Labels(c, 3);
            foreach (Toggle t in Toggles(c, "Toggle", Group(c, true), "1", "2", "3", "4", "5", "6")) t.gameObject.SetActive(false);
            return p.gameObject;
        }

        private static GameObject Geometric2(Transform holder)
        {
            GeometricContainer2Ctrl p = Panel<GeometricContainer2Ctrl>(holder, "GeometricContainer2", "几何组成分析");
            Transform[] c = Pages(p, 2);
            Tabs(p, c, new[] { "分析", "自由度" });
            Labels(c[0], 8);
            for (int i = 1; i <= 3; i++) Ui.Btn(c[0], "Btn" + i, "分解");
            // This ReturnBtn is inside Content1 and separate from the window's own ReturnBtn that
            // Panel puts at the root.
            Ui.Btn(c[0], "ReturnBtn", "返回");
            Labels(c[1], 1);
            return p.gameObject;
        }

        private static GameObject SectionMethod(Transform holder)
        {
            SectionMethodContainerCtrl p = Panel<SectionMethodContainerCtrl>(holder, "SectionMethodContainer", "截面法");
            Transform[] c = Pages(p, 2);
            // Only the second tab gets a loader; the null leaves the first tab with page switching
            // and recolouring alone.
            Tabs(p, c, new[] { "截面", "方程" }, null, p.loadTab2);
            Inputs(c[0], 2);
            Labels(c[0], 3);
            Ui.List(c[0], "Poplist");
            Bar(c[0]);
            Ui.Label(c[1], "Label");
            return p.gameObject;
        }

        // Unit load (force with direction, or a couple) and the terms to integrate (M, N, V); diagrams to show.
        private static GameObject Disp(Transform holder)
        {
            DispContainerCtrl p = Panel<DispContainerCtrl>(holder, "DispContainer", "位移计算");
            Transform[] c = Pages(p, 2);
            Tabs(p, c, new[] { "单位荷载", "结果" }, p.setResponseTab1, p.setResponseTab2);
            Ui.Label(c[0], "Label1");
            Ui.Label(c[0], "Label2", "方向");
            Ui.Label(c[0], "Label3", "(角度制)");
            Inputs(c[0], 3);
            Bar(c[0]);
            Ui.Tog(c[0], "Toggle", false, null, "单位力偶");
            // M, N and V share no group, so any combination can be on; M starts on.
            Toggles(c[0], "Checkbox", null, "M", "N", "V")[0].isOn = true;
            Toggles(c[1], "Toggle", Group(c[1], true), "单位N", "单位V", "单位M", "N", "V", "M");
            Labels(c[1], 2);
            return p.gameObject;
        }

        // Releases at a joint (Toggle1) or in a member (Toggle2); solved states as cells of Table.
        private static GameObject ForceMethod(Transform holder)
        {
            FMContainerCtrl p = Panel<FMContainerCtrl>(holder, "ForceMethodContainer", "力法");
            Transform[] c = Pages(p, 2);
            Tabs(p, c, new[] { "去除约束", "求解" }, p.setResponseTab1, p.setResponseTab2);
            Labels(c[0], 1);
            Toggles(c[0], "Toggle", null, "结点", "杆件")[0].isOn = true;
            Ui.Btn(c[0], "Button", "去除");
            // Member and Vertex are sub-containers of the first page, and each has its own
            // Poplist. Paths such as Content1/Member/Poplist tell them apart.
            Transform member = Ui.Make(c[0], "Member").transform;
            Inputs(member, 2);
            Bar(member);
            Labels(member, 1);
            Ui.List(member, "Poplist");
            Transform vertex = Ui.Make(c[0], "Vertex").transform;
            Inputs(vertex, 1);
            Ui.List(vertex, "Poplist");
            Checkboxes(c[1]);
            // The cell prefab is built beside the panel under holder, not inside it.
            p.tab2Prefab = Cell<FMCheckboxCtrl>(holder, "FMCheckbox");
            return p.gameObject;
        }

        private static GameObject DispMethod(Transform holder)
        {
            DMContainerCtrl p = Panel<DMContainerCtrl>(holder, "DispMethodContainer", "位移法");
            // One page, Content, holding the N/V/M checkboxes, a label and the Table.
            Checkboxes(Pages(p, 1)[0]);
            p.prefab = Cell<DMCheckboxCtrl>(holder, "DMCheckbox");
            return p.gameObject;
        }

        // The moment labels put on the members are draggable Texts.
        private static GameObject MDM(Transform holder)
        {
            MDMContainerCtrl p = Panel<MDMContainerCtrl>(holder, "MDMContainer", "力矩分配法");
            Transform c = Pages(p, 1)[0];
            Ui.Input(c, "Input");
            Ui.Btn(c, "Btn1", "确定");
            Ui.Btn(c, "Btn2", "下一步");
            Ui.Btn(c, "Btn3", "结果");
            Ui.Tog(c, "Toggle", true, null, "显示分配过程");
            // The result label prefab is made under holder, and its MDMLbCtrl is given the Text it
            // sits on.
            Text label = Ui.Label(holder, "MDMResultLb");
            label.gameObject.AddComponent<MDMLbCtrl>().label = label;
            p.resultLbPrefab = label.gameObject;
            return p.gameObject;
        }

        // Degrees of freedom as lumped masses (Poplist1 index 0) or rigid bars (index 1); results.
        private static GameObject MotionEq(Transform holder)
        {
            MotionEqContainerCtrl p = Panel<MotionEqContainerCtrl>(holder, "MotionEqContainer", "运动方程");
            Transform[] c = Pages(p, 2);
            Tabs(p, c, new[] { "自由度", "求解" }, null, p.loadTab2);
            Ui.Label(c[0], "Label1", "0");
            // Label1 is made first with "0", so Labels starts at 2 and adds only Label2 and
            // Label3.
            Labels(c[0], 3, 2);
            Options(Ui.List(c[0], "Poplist1"), "集中质量", "刚杆");
            Ui.List(c[0], "Poplist2");
            Inputs(c[0], 3);
            Ui.Btn(c[0], "Btn", "添加");
            Bar(c[0]);
            Toggles(c[1], "Checkbox", Group(c[1], false), "M", "δ", "K", "振型");
            Labels(c[1], 2);
            return p.gameObject;
        }

        // A window: Image, ContainerCtrl (closed by ReturnBtn), the panel script, DragCtrl (moved by its Title).
        private static T Panel<T>(Transform holder, string name, string title) where T : MonoBehaviour
        {
            // Title and ReturnBtn become the first two children of every window, ahead of the
            // pages and tabs the caller adds.
            GameObject root = Ui.Make(holder, name, typeof(Image), typeof(ContainerCtrl), typeof(T), typeof(DragCtrl));
            Ui.Label(root.transform, "Title", title);
            Ui.Btn(root.transform, "ReturnBtn");
            return root.GetComponent<T>();
        }

        private static Transform[] Pages(Component panel, int n)
        {
            Transform[] pages = new Transform[n];
            // A single page is named Content; several are named Content1, Content2 and so on,
            // counting from one.
            for (int i = 0; i < n; i++) pages[i] = Ui.Make(panel.transform, n == 1 ? "Content" : "Content" + (i + 1)).transform;
            return pages;
        }

        /// <summary>Tabs/Tab1..n in one group, Tab1 on: each shows its page, recolours itself
        /// (TabCtrl) and calls the panel's tab method, if it has one.</summary>
        private static void Tabs(Component panel, Transform[] pages, string[] captions, params UnityAction<bool>[] loads)
        {
            // Tab i gets captions[i] and loads[i]. loads may be shorter than pages or hold nulls;
            // those tabs only show their page and recolour. captions needs one entry per page, or
            // indexing throws.
            ToggleGroup group = Ui.Make<ToggleGroup>(panel.transform, "Tabs");
            for (int i = 0; i < pages.Length; i++)
            {
                bool on = i == 0;
                Image image = Ui.Img(group.transform, "Tab" + (i + 1));
                Toggle tab = image.gameObject.AddComponent<Toggle>();
                tab.targetGraphic = image;
                tab.isOn = on;
                tab.group = group;
                image.color = on ? TabOn : TabOff;
                Ui.Label(tab.transform, "Text", captions[i]).color = on ? Color.white : Color.black;
                // Only the first page starts active, matching the first tab being on.
                pages[i].gameObject.SetActive(on);
                // Listeners run in the order added: page visibility, then recolouring, then the
                // panel's loader. So the loader runs with its page already shown or hidden.
                tab.onValueChanged.AddListener(pages[i].gameObject.SetActive);
                tab.onValueChanged.AddListener(tab.gameObject.AddComponent<TabCtrl>().setImageAndTextColor);
                if (i < loads.Length && loads[i] != null) tab.onValueChanged.AddListener(loads[i]);
            }
        }

        /// <summary>
        /// Names run from first to last inclusive: Labels(p, 3, 2) makes Label2 and Label3, and a
        /// last below first makes none.
        /// </summary>
        private static void Labels(Transform parent, int last, int first = 1)
        {
            for (int i = first; i <= last; i++) Ui.Label(parent, "Label" + i);
        }

        /// <summary>
        /// Same numbering as Labels, for Input children.
        /// </summary>
        private static void Inputs(Transform parent, int last, int first = 1)
        {
            for (int i = first; i <= last; i++) Ui.Input(parent, "Input" + i);
        }

        /// <summary>
        /// Names are the base name plus a 1-based index, and all toggles are created off. The array
        /// keeps caption order so callers can switch one on by index.
        /// </summary>
        private static Toggle[] Toggles(Transform parent, string name, ToggleGroup group, params string[] captions)
        {
            Toggle[] toggles = new Toggle[captions.Length];
            for (int i = 0; i < captions.Length; i++) toggles[i] = Ui.Tog(parent, name + (i + 1), false, group, captions[i]);
            return toggles;
        }

        /// <summary>
        /// The group lives on the page object itself, so toggles on that page can share it.
        /// </summary>
        private static ToggleGroup Group(Transform t, bool allowSwitchOff)
        {
            ToggleGroup group = t.gameObject.AddComponent<ToggleGroup>();
            group.allowSwitchOff = allowSwitchOff;
            return group;
        }

        // N/V/M diagram choice (M on), the equations, and the Table of state cells.
        private static void Checkboxes(Transform page)
        {
            // Index 2 is M, which starts on; the group does not allow all three off.
            Toggles(page, "Checkbox", Group(page, false), "N", "V", "M")[2].isOn = true;
            Labels(page, 1);
            // An empty ToggleGroup object named Table, where the state cells go.
            Ui.Make(page, "Table", typeof(ToggleGroup));
        }

        /// <summary>A state cell: a Toggle with a Text, and the script that reads the state from its name Checkbox&lt;n&gt;.</summary>
        private static GameObject Cell<T>(Transform holder, string name) where T : Component
        {
            Toggle t = Ui.Tog(holder, name);
            t.gameObject.AddComponent<T>();
            return t.gameObject;
        }

        private static void Bar(Transform parent)
        {
            // Every scrollbar built here starts at the middle, 0.5.
            Ui.Bar(parent, "Scrollbar").value = 0.5f;
        }

        private static void Options(Dropdown list, params string[] options)
        {
            // Options are appended in the given order, so the first one is index 0.
            list.AddOptions(new List<string>(options));
        }
    }
}
