using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Host
{
    /// <summary>Makes the scene's UI objects the way the editor would: a GameObject with its
    /// components, under a parent, with the children that the scripts look up.</summary>
    public static class Ui
    {
        public static GameObject Make(Transform parent, string name, params Type[] components)
        {
            GameObject go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent, false);
            foreach (Type t in components) go.AddComponent(t);
            return go;
        }

        public static T Make<T>(Transform parent, string name) where T : Component
        {
            return Make(parent, name, typeof(T)).GetComponent<T>();
        }

        /// <summary>An object whose sprite is its own blank picture, as each button has its own icon.</summary>
        public static Image Img(Transform parent, string name)
        {
            Image image = Make<Image>(parent, name);
            image.sprite = Blank(name);
            return image;
        }

        public static Sprite Blank(string name)
        {
            return Sprite.Create(new Texture2D(1, 1) { name = name }, new Rect(0, 0, 1, 1), Vector2.zero);
        }

        public static Text Label(Transform parent, string name, string text = "")
        {
            Text t = Make<Text>(parent, name);
            t.text = text;
            return t;
        }

        /// <summary>Image + Button with a Text child named Text.</summary>
        public static Button Btn(Transform parent, string name, string caption = null)
        {
            Image image = Img(parent, name);
            Button b = image.gameObject.AddComponent<Button>();
            b.targetGraphic = image;
            if (caption != null) Label(b.transform, "Text", caption);
            return b;
        }

        /// <summary>Button that carries its own Text (the small window's and alert windows' buttons).</summary>
        public static Button TextBtn(Transform parent, string name, string caption = "")
        {
            Text t = Label(parent, name, caption);
            Button b = t.gameObject.AddComponent<Button>();
            b.targetGraphic = t;
            return b;
        }

        /// <summary>Image + Toggle with a Checkmark image and a Text child named Label.</summary>
        public static Toggle Tog(Transform parent, string name, bool isOn = false, ToggleGroup group = null, string caption = "")
        {
            Image image = Img(parent, name);
            Toggle t = image.gameObject.AddComponent<Toggle>();
            t.targetGraphic = image;
            t.graphic = Img(t.transform, "Checkmark");
            Label(t.transform, "Label", caption);
            t.isOn = isOn;
            t.group = group;
            return t;
        }

        /// <summary>Image + InputField with its Text child and a Placeholder.</summary>
        public static InputField Input(Transform parent, string name, string text = "")
        {
            Image image = Img(parent, name);
            InputField f = image.gameObject.AddComponent<InputField>();
            f.targetGraphic = image;
            f.placeholder = Label(f.transform, "Placeholder");
            f.textComponent = Label(f.transform, "Text");
            f.text = text;
            return f;
        }

        /// <summary>Image + Dropdown whose caption is a Text child named Label.</summary>
        public static Dropdown List(Transform parent, string name)
        {
            Image image = Img(parent, name);
            Dropdown d = image.gameObject.AddComponent<Dropdown>();
            d.targetGraphic = image;
            d.captionText = Label(d.transform, "Label");
            return d;
        }

        public static Scrollbar Bar(Transform parent, string name)
        {
            Image image = Img(parent, name);
            Scrollbar s = image.gameObject.AddComponent<Scrollbar>();
            s.targetGraphic = image;
            Img(s.transform, "Handle");
            return s;
        }

        /// <summary>ScrollRect with a Content child, as the list panels have.</summary>
        public static ScrollRect Scroll(Transform parent, string name = "ScrollRect")
        {
            ScrollRect r = Make<ScrollRect>(parent, name);
            r.content = Make(r.transform, "Content").GetComponent<RectTransform>();
            return r;
        }

        public static void Wire(Toggle toggle, UnityAction<bool> action) { toggle.onValueChanged.AddListener(action); }
        public static void Wire(Button button, UnityAction action) { button.onClick.AddListener(action); }
    }
}
