/*
 * Two small UI helpers: one builds a Sprite from a texture in Resources, the other sets an input
 * field's content type and on-screen keyboard from a type name.
 */
using UnityEngine;
using UnityEngine.UI;

namespace InterfaceClass
{
    public static class StaticFunctions
    {
        //从Resources中读取图片并生成Sprite
        public static Sprite getSpriteInResources(string url)
        {
            // The path is relative to a Resources folder and has no extension. Every call creates
            // a new Sprite covering the whole texture with a centered pivot.
            Texture2D texture = (Texture2D)Resources.Load(url);
            Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
            return sprite;
        }

        //根据类型设定输入框的内容和键盘
        public static void setInputType(InputField input, string value)
        {
            // Any other name, including an unknown one, falls back to standard text and the
            // default keyboard.
            switch (value)
            {
                case "DecimalNumber":
                    input.contentType = InputField.ContentType.DecimalNumber;
                    input.keyboardType = TouchScreenKeyboardType.NumbersAndPunctuation;
                    break;
                case "IntegerNumber":
                    input.contentType = InputField.ContentType.IntegerNumber;
                    input.keyboardType = TouchScreenKeyboardType.NumberPad;
                    break;
                default:
                    input.contentType = InputField.ContentType.Standard;
                    input.keyboardType = TouchScreenKeyboardType.Default;
                    break;
            }
        }
    }
}
