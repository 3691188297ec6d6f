/*
 * Drives the game scripts without a real device, from text commands. Start resets the scripts'
 * static fields and the engine-side lists, builds and loads the scene, and steps two frames; Run
 * then handles one command line at a time. Each input command becomes a short run of frames.
 * Touches are set through Input.SetTouches before a frame. UI pointer events go in a callback that
 * Frames passes to Player.Frame only on the first frame of the call. Click and DragUi point
 * EventSystem.current's hit at their target and reset it afterwards. Show gathers GameManager
 * state, the Canvas tree, VectorLine.all, GUI.labels and Debug.errors into text.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Vectrosity;

namespace Host
{
    /// <summary>The player: builds the scene, runs the frames, turns the input commands into
    /// touches, clicks and keys, and prints the screen.</summary>
    public class App
    {
        /// <summary>
        /// Number of Moved frames in a free drag, a pinch and a UI drag. For example, a drag from
        /// 0,0 to 100,0 moves the finger 20 units each frame.
        /// </summary>
        private const int DragSteps = 5;
        /// <summary>
        /// Clicks pass their target to SetHit directly, so every click is reported at this one
        /// fixed point.
        /// </summary>
        private static readonly Vector2 UiPoint = new Vector2(1, 1);

        /// <summary>
        /// Values of the assignable static fields of the scripts' assembly, captured on the first
        /// start and written back on each later one; null until the first start.
        /// </summary>
        private static Dictionary<System.Reflection.FieldInfo, object> firstStatics;

        /// <summary>A start is a new process to the scripts: their static fields get back the
        /// values they had before the first start.</summary>
        private static void FreshStatics()
        {
            // Generic type definitions are skipped, since their statics can't be read without type
            // arguments. Const and readonly fields are left out, so only assignable fields are
            // captured.
            var fields = typeof(GameManager).Assembly.GetTypes().Where(t => !t.IsGenericTypeDefinition)
                .SelectMany(t => t.GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
                .Where(f => !f.IsLiteral && !f.IsInitOnly);
            // The set of fields is fixed by the first call; later calls only restore those fields.
            if (firstStatics == null) firstStatics = fields.ToDictionary(f => f, f => f.GetValue(null));
            else foreach (var pair in firstStatics) pair.Key.SetValue(null, pair.Value);
        }

        /// <summary>
        /// The screen size and data path are set before PlayerPrefs reloads and the scene is built.
        /// Scene.Build runs before Player.LoadScene.
        /// </summary>
        public static App Start(string dataFolder, int width = 1920, int height = 1080)
        {
            FreshStatics();
            Player.Reset();
            VectorLine.all.Clear();
            Debug.errors.Clear();
            Application.openedUrls.Clear();
            Screen.width = width;
            Screen.height = height;
            // A relative folder is resolved against the current directory, so the default "data"
            // becomes an absolute path under it.
            Application.persistentDataPath = Path.GetFullPath(dataFolder);
            PlayerPrefs.Reload();
            Scene.Build();
            Player.LoadScene();
            App app = new App();
            // Two frames are stepped before the app is returned, so the first command meets a
            // scene that has already run.
            app.Frames(2);
            return app;
        }

        /// <summary>
        /// Once this is set, Frames stops stepping and Program stops reading commands.
        /// </summary>
        public bool Quit { get { return Player.quitRequested; } }

        /// <summary>
        /// Runs up to n frames, stopping early on quit. eventSystem goes to the first frame only,
        /// so a UI event is delivered once even when n &gt; 1. Input.SetKeysDown is called with no
        /// keys after every frame; the key command sets Escape just before Frames(1).
        /// </summary>
        public void Frames(int n, Action eventSystem = null)
        {
            for (int i = 0; i < n && !Player.quitRequested; i++)
            {
                Player.Frame(i == 0 ? eventSystem : null);
                Input.SetKeysDown();
                // OnApplicationQuit is broadcast right after the frame that asked to quit, and the
                // loop condition then ends the run.
                if (Player.quitRequested) Player.Broadcast("OnApplicationQuit");
            }
        }

        /// <summary>
        /// Sets the touches for one frame. Callers follow with an empty array to report that no
        /// finger is down.
        /// </summary>
        private void Frame(Touch[] touches, Action eventSystem = null)
        {
            Input.SetTouches(touches);
            Frames(1, eventSystem);
        }

        private static Touch Finger(int id, Vector2 p, Vector2 delta, TouchPhase phase)
        {
            // tapCount is always 1, and deltaTime is read from Time.deltaTime at the moment the
            // touch is built.
            return new Touch { fingerId = id, position = p, deltaPosition = delta, phase = phase, tapCount = 1, deltaTime = Time.deltaTime };
        }

        /// <summary>Runs one command line; blank lines and # comments are skipped.</summary>
        public string Run(string line)
        {
            // Empty entries are removed, so words may be separated by any number of spaces; tabs
            // are not separators.
            string[] w = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0 || w[0].StartsWith("#")) return null;
            // Numbers use the invariant culture, so "1.5" always means one and a half. A missing
            // or malformed number throws IndexOutOfRangeException or FormatException rather than
            // ArgumentException.
            Func<int, float> f = i => float.Parse(w[i], CultureInfo.InvariantCulture);
            switch (w[0])
            {
                // A tap is a drag with zero steps: Began and Ended at the same point, with no
                // Moved frame between.
                case "tap": Drag(new Vector2(f(1), f(2)), new Vector2(f(1), f(2)), 0); break;
                case "drag":
                    // Six words (drag PATH x1 y1 x2 y2) drag a UI object through its handlers.
                    // Otherwise the four numbers after the word are a free touch drag.
                    if (w.Length == 6) DragUi(Find(w[1]), new Vector2(f(2), f(3)), new Vector2(f(4), f(5)));
                    else Drag(new Vector2(f(1), f(2)), new Vector2(f(3), f(4)), DragSteps);
                    break;
                // pinch X Y D1 D2 puts two fingers on a horizontal line through X,Y and moves them
                // from D1 apart to D2 apart.
                case "pinch": Pinch(new Vector2(f(1), f(2)), f(3), f(4)); break;
                case "click": Click(Find(w[1])); break;
                // Everything after the path is rejoined with single spaces, so runs of spaces in
                // the typed text collapse to one.
                case "type": Type(w[1], string.Join(" ", w.Skip(2))); break;
                // The option index is parsed with int.Parse in the current culture, unlike the
                // float arguments.
                case "pick": Component(w[1], d => ((Dropdown)d).value = int.Parse(w[2]), typeof(Dropdown)); break;
                case "scroll": Component(w[1], s => ((Scrollbar)s).value = f(2), typeof(Scrollbar)); break;
                // toggle flips isOn rather than setting it, so running it twice restores the
                // state.
                case "toggle": Component(w[1], t => ((Toggle)t).isOn = !((Toggle)t).isOn, typeof(Toggle)); break;
                case "key":
                    // escape is the only accepted key; any other name is an ArgumentException,
                    // which Program prints as an error line.
                    if (w[1] != "escape") throw new ArgumentException("unknown key " + w[1]);
                    Input.SetKeysDown(KeyCode.Escape);
                    Frames(1);
                    break;
                // The frame count is the ceiling of seconds over the unscaled frame time, and at
                // least one. With 0.02 s frames, wait 0.05 gives 2.5, which rounds up to 3 frames,
                // and wait 0 runs 1 frame.
                case "wait": Frames(Math.Max(1, (int)Math.Ceiling(f(1) / Time.unscaledDeltaTime))); break;
                // show is the only command that returns text; the others return null, and Program
                // prints nothing for them.
                case "show": return Show();
                default: throw new ArgumentException("unknown command: " + line);
            }
            return null;
        }

        /// <summary>Finds an active object by path from a root, e.g. Canvas/PopContainer/DrawBtn.</summary>
        public static GameObject Find(string path)
        {
            // GameObject.Find returns only active objects, so the path of a hidden panel fails
            // here.
            GameObject go = GameObject.Find(path);
            if (go == null) throw new ArgumentException("no active object at " + path);
            return go;
        }

        /// <summary>
        /// Sets a control's value inside the first frame's event callback, so listeners fire during
        /// a frame. One plain frame follows before the command returns.
        /// </summary>
        private void Component(string path, Action<Component> set, Type type)
        {
            Component c = Find(path).GetComponent(type);
            if (c == null) throw new ArgumentException(path + " has no " + type.Name);
            Frames(1, () => set(c));
            Frames(1);
        }

        /// <summary>
        /// Same pattern as Component: the text goes in during the first frame's callback, and one
        /// plain frame follows.
        /// </summary>
        private void Type(string path, string text)
        {
            InputField input = Find(path).GetComponent<InputField>();
            if (input == null) throw new ArgumentException(path + " has no InputField");
            Frames(1, () => input.Type(text));
            Frames(1);
        }

        /// <summary>
        /// Plays a touch drag with no UI target. The hit is set to null at the start point. Then
        /// come one Began frame, steps Moved frames along a straight line, one Ended frame at the
        /// destination, and one frame with no touches. Each delta is the distance from the previous
        /// position: from 0,0 to 100,0 in 5 steps, every delta is 20,0.
        /// </summary>
        private void Drag(Vector2 from, Vector2 to, int steps)
        {
            EventSystem.current.SetHit(null, from);
            Frame(new[] { Finger(0, from, Vector2.zero, TouchPhase.Began) });
            Vector2 last = from;
            for (int i = 1; i <= steps; i++)
            {
                Vector2 p = Vector2.Lerp(from, to, (float)i / steps);
                Frame(new[] { Finger(0, p, p - last, TouchPhase.Moved) });
                last = p;
            }
            // With zero steps the loop never runs, so last is still from and the Ended delta is
            // the whole movement; for a tap that is zero.
            Frame(new[] { Finger(0, to, to - last, TouchPhase.Ended) });
            Frame(new Touch[0]);
        }

        /// <summary>
        /// Finger 0 sits left of the center and finger 1 right, each at half the current distance.
        /// pinch 100 100 200 400 starts them at 0,100 and 200,100 and moves each 20 units outward
        /// per step, ending at -100,100 and 300,100.
        /// </summary>
        private void Pinch(Vector2 center, float d1, float d2)
        {
            EventSystem.current.SetHit(null, center);
            Vector2 a1 = center - new Vector2(d1 / 2, 0), b1 = center + new Vector2(d1 / 2, 0);
            Frame(new[] { Finger(0, a1, Vector2.zero, TouchPhase.Began), Finger(1, b1, Vector2.zero, TouchPhase.Began) });
            Vector2 a = a1, b = b1;
            for (int i = 1; i <= DragSteps; i++)
            {
                // The distance is computed in float, so d2 - d1 need not divide evenly by the step
                // count.
                float d = d1 + (d2 - d1) * i / DragSteps;
                Vector2 na = center - new Vector2(d / 2, 0), nb = center + new Vector2(d / 2, 0);
                Frame(new[] { Finger(0, na, na - a, TouchPhase.Moved), Finger(1, nb, nb - b, TouchPhase.Moved) });
                a = na; b = nb;
            }
            // Both fingers lift in the same frame at their last positions, with zero delta.
            Frame(new[] { Finger(0, a, Vector2.zero, TouchPhase.Ended), Finger(1, b, Vector2.zero, TouchPhase.Ended) });
            Frame(new Touch[0]);
        }

        /// <summary>A finger down and up on a UI object: pointer down, up and click go to the
        /// nearest object up the hierarchy that handles them, as Unity's event system does.</summary>
        public void Click(GameObject target)
        {
            EventSystem.current.SetHit(target, UiPoint);
            PointerEventData data = new PointerEventData(EventSystem.current) { position = UiPoint, pressPosition = UiPoint };
            GameObject pressed = null;
            // The pointer-down handler is found on the Began frame and remembered, so pointer up
            // goes to the object that got pointer down.
            Frame(new[] { Finger(0, UiPoint, Vector2.zero, TouchPhase.Began) }, () =>
            {
                pressed = Handler<IPointerDownHandler>(target);
                (pressed?.GetComponent<IPointerDownHandler>())?.OnPointerDown(data);
            });
            Frame(new[] { Finger(0, UiPoint, Vector2.zero, TouchPhase.Ended) }, () =>
            {
                (pressed?.GetComponent<IPointerUpHandler>())?.OnPointerUp(data);
                // The click handler is looked up separately on release, so it can be a different
                // ancestor from the one that took pointer down.
                GameObject clicked = Handler<IPointerClickHandler>(target);
                (clicked?.GetComponent<IPointerClickHandler>())?.OnPointerClick(data);
            });
            Frame(new Touch[0]);
            EventSystem.current.SetHit(null, UiPoint);
        }

        /// <summary>Drags a UI object (a panel by its title, a label) from one screen point to another.</summary>
        private void DragUi(GameObject target, Vector2 from, Vector2 to)
        {
            // Like Click, but the same PointerEventData is carried through press, each move and
            // release, and no click is sent at the end.
            EventSystem.current.SetHit(target, from);
            PointerEventData data = new PointerEventData(EventSystem.current) { position = from, pressPosition = from };
            GameObject pressed = null, dragged = null;
            Frame(new[] { Finger(0, from, Vector2.zero, TouchPhase.Began) }, () =>
            {
                pressed = Handler<IPointerDownHandler>(target);
                // The drag handler is resolved once at press time. If none is found, the Moved
                // frames still run but no OnDrag is sent.
                dragged = Handler<IDragHandler>(target);
                (pressed?.GetComponent<IPointerDownHandler>())?.OnPointerDown(data);
            });
            Vector2 last = from;
            for (int i = 1; i <= DragSteps; i++)
            {
                Vector2 p = Vector2.Lerp(from, to, (float)i / DragSteps);
                // The hit follows the finger each step, so the target stays under the pointer.
                EventSystem.current.SetHit(target, p);
                // delta and position are updated before each OnDrag, so handlers see the movement
                // per step: 0,0 to 50,0 gives five deltas of 10,0.
                data.delta = p - last;
                data.position = p;
                Frame(new[] { Finger(0, p, p - last, TouchPhase.Moved) }, () => (dragged?.GetComponent<IDragHandler>())?.OnDrag(data));
                last = p;
            }
            // Release sends only pointer up, to the object that got pointer down.
            Frame(new[] { Finger(0, to, Vector2.zero, TouchPhase.Ended) }, () => (pressed?.GetComponent<IPointerUpHandler>())?.OnPointerUp(data));
            Frame(new Touch[0]);
            EventSystem.current.SetHit(null, to);
        }

        /// <summary>
        /// Walks from the target up to the root and returns the first object with a component of
        /// type T. A Behaviour counts only while enabled; other components always count. Returns
        /// null when nothing up the chain matches.
        /// </summary>
        private static GameObject Handler<T>(GameObject target)
        {
            for (Transform t = target.transform; t != null; t = t.parent)
            {
                Component c = t.gameObject.GetComponents<Component>().FirstOrDefault(x => x is T && (!(x is Behaviour b) || b.enabled));
                if (c != null) return t.gameObject;
            }
            return null;
        }

        /// <summary>
        /// Canvas children that belong to the fixed layout, so they are never reported as open
        /// windows.
        /// </summary>
        private static readonly string[] AlwaysShown = { "LabelParent", "ContainersParent", "PopContainer", "SideBtns", "TopBtns" };

        /// <summary>What the screen shows: the mode, the open windows, every active Text, the lines drawn.</summary>
        public string Show()
        {
            StringBuilder sb = new StringBuilder();
            GameManager gm = GameManager.gameManager;
            sb.AppendLine("mode: " + gm.responseMode);
            // The selected line appears only when something is selected; vertices come before
            // members.
            if (gm.processedVertices.Count + gm.processedMembers.Count > 0)
                sb.AppendLine("selected: " + string.Join(" ", gm.processedVertices.Select(v => v.ToString()).Concat(gm.processedMembers.Select(m => m.ToString()))));
            // Only direct children of these three parents are checked. Names ending in Btn under
            // PopContainer are the tool bar's own buttons and are skipped. Windows under
            // ContainersParent also report their local position.
            foreach (string path in new[] { "Canvas", "Canvas/PopContainer", "Canvas/ContainersParent" })
                foreach (Transform t in Find(path).transform)
                    if (t.gameObject.activeSelf && !AlwaysShown.Contains(t.name) && !(path == "Canvas/PopContainer" && t.name.EndsWith("Btn")))
                        sb.AppendLine("open: " + path + "/" + t.name + (path == "Canvas/ContainersParent" ? " at " + t.localPosition : ""));
            // Roots named VectorLine are skipped here; their lines are reported from
            // VectorLine.all below.
            foreach (GameObject root in Player.AllObjects().Where(g => g.transform.parent == null && g.activeInHierarchy && g.name != "VectorLine"))
                Texts(root.transform, root.name, sb);
            // Lines that are inactive or have no points are left out. Formatting uses the
            // invariant culture, so numbers look the same on any machine.
            foreach (VectorLine line in VectorLine.all.Where(l => l.points2.Count > 0 && l.active))
                sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "line {0}: {1} points, {2}", line.name, line.points2.Count, line.color));
            // Takes only labels whose y equals GUIHeight, and at most the first three of them,
            // followed by an ellipsis.
            if (GUI.labels.Count > 0)
                sb.AppendLine("grid numbers: x " + string.Join(",", GUI.labels.Where(l => l.Key.y == InterfaceClass.SettingParas.GUIHeight).Select(l => l.Value).Take(3)) + "...");
            // Only the count of logged errors is shown; Program also turns a nonzero count into
            // exit code 1.
            if (Debug.errors.Count > 0) sb.AppendLine("errors: " + Debug.errors.Count);
            return sb.ToString();
        }

        /// <summary>
        /// Walks the tree depth-first, building a slash path from the root name; an inactive object
        /// cuts off its whole subtree. A Text is printed only if it is enabled, non-empty and not
        /// fully transparent. Newlines are escaped so each Text stays on one output line.
        /// </summary>
        private static void Texts(Transform t, string path, StringBuilder sb)
        {
            if (!t.gameObject.activeInHierarchy) return;
            Text text = t.GetComponent<Text>();
            if (text != null && text.enabled && text.text.Length > 0 && text.color.a > 0)
                sb.AppendLine(path + " = " + text.text.Replace("\n", "\\n"));
            foreach (Transform child in t) Texts(child, path + "/" + child.name, sb);
        }
    }
}
