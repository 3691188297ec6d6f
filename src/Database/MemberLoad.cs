/*
 * Represents one load on a DrawMember: its type, a float array whose slots depend on that type,
 * and a UI label. The main constructor writes defaults into fixed slots of the supplied array. The
 * XML constructor and saveXmlNode store the host bar as an index into DrawMembers and all
 * parameters as one string. showLabel places the label in the bar's local screen frame, with x
 * running along the bar from its start, then maps it to world space. setValue checks typed input
 * for each slot before storing it.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
namespace Database
{
    public class MemberLoad
    {
        /// <summary>
        /// 该荷载类型
        /// </summary>
        public MemberLoadType loadType;
        /// <summary>
        /// 宿主杆件
        /// </summary>
        public DrawMember member;
        /// <summary>
        /// 荷载参数
        /// </summary>
        public float[] paras;
        /// <summary>
        /// 荷载标签
        /// </summary>
        public GameObject label;
        /// <summary>
        /// 默认构造函数
        /// </summary>
        /// <param name="type"></param>
        /// <param name="mem"></param>
        /// <param name="lb"></param>
        /// <param name="pas"></param>
        public MemberLoad(MemberLoadType type, DrawMember mem, GameObject lb, params float[] pas)
        {
            loadType = type;
            member = mem;
            label = lb;
            paras = pas;
            // Slots are written without a length check, so pas needs at least getParasCount(type)
            // entries; slot 0 keeps the value passed in.
            switch (type)
            {
                case MemberLoadType.ConcForce:
                    // 0.5 puts the action point at mid-length, as a fraction read by
                    // getLocalScreenActionPoint(1).
                    paras[1] = 0.5f;
                    paras[2] = MathTools.transformAngle(270);
                    break;
                case MemberLoadType.ConcMoment:
                    paras[1] = 0.5f;
                    break;
                case MemberLoadType.Temperature:
                    paras[2] = 1;
                    paras[3] = 0.1f;
                    break;
                case MemberLoadType.UniformLoad:
                    // Slots 1 and 2 are start and end fractions of the length, so 0 and 1 cover
                    // the whole bar; showLabel centres the label on their average.
                    paras[1] = 0;
                    paras[2] = 1;
                    break;
            }
        }
        /// <summary>
        /// xml构造函数
        /// </summary>
        /// <param name="node"></param>
        public MemberLoad(XmlNode node, DrawMembers drawMembers)
        {
            int memberIndx = int.Parse(node.Attributes["member"].Value);
            // The bar is looked up by index in drawMembers.members. A temperature load gets label
            // kind 4, and every other type gets 3.
            member = drawMembers.members[memberIndx];
            loadType = (MemberLoadType)int.Parse(node.Attributes["loadType"].Value);
            paras = InterfaceClass.SettingParas.createFloats(node.Attributes["paras"].Value);
            if (loadType == MemberLoadType.Temperature)
            {
                label = GameManager.gameManager.addLabel(4);
            }
            else
            {
                label = GameManager.gameManager.addLabel(3);
            }
        }
        /// <summary>
        /// member起点屏幕坐标
        /// </summary>
        public Vector2 startScreenPos
        {
            get
            {
                return member.startVertex.screenPos;
            }
        }
        /// <summary>
        /// 获得荷载整型
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static int getLoadInt(MemberLoadType type)
        {
            // Maps ConcForce, UniformLoad, ConcMoment and Temperature to 1 through 4 and NoLoad to
            // 0; any other value gives -1. saveXmlNode writes the enum's own integer, not this
            // number.
            switch (type)
            {
                case MemberLoadType.ConcForce:
                    return 1;
                case MemberLoadType.UniformLoad:
                    return 2;
                case MemberLoadType.ConcMoment:
                    return 3;
                case MemberLoadType.Temperature:
                    return 4;
                case MemberLoadType.NoLoad:
                    return 0;
            }
            return -1;
        }
        /// <summary>
        /// 将荷载类型转换为字符串
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static string getLoadStr(MemberLoadType type)
        {
            switch (type)
            {
                case MemberLoadType.ConcForce:
                    return "集中力";
                case MemberLoadType.ConcMoment:
                    return "集中力矩";
                case MemberLoadType.UniformLoad:
                    return "均布荷载";
                case MemberLoadType.Temperature:
                    return "温度作用";
                case MemberLoadType.NoLoad:
                    return "无杆间荷载";
            }
            return "No data";
        }
        /// <summary>
        /// 将字符串转换为荷载类型
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static MemberLoadType getLoadType2(string str)
        {
            MemberLoadType type = getLoadType(str);
            if (type != MemberLoadType.NoLoad)
            {
                return type;
            }
            else
            {
                // On a miss, the last character is dropped and the lookup retried once, so text
                // with one trailing extra character still maps. An empty string makes Remove(-1)
                // throw ArgumentOutOfRangeException.
                str = str.Remove(str.Length - 1);
                return getLoadType(str);
            }
        }
        /// <summary>
        /// 将字符串转换为荷载类型
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static MemberLoadType getLoadType(string str)
        {
            switch (str)
            {
                case "均布荷载":
                    return MemberLoadType.UniformLoad;
                case "集中力":
                    return MemberLoadType.ConcForce;
                case "集中力矩":
                    return MemberLoadType.ConcMoment;
                case "温度作用":
                    return MemberLoadType.Temperature;
            }
            return MemberLoadType.NoLoad;
        }
        /// <summary>
        /// 获得荷载参数数量
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static int getParasCount(MemberLoadType type)
        {
            switch (type)
            {
                case MemberLoadType.ConcForce:
                    return 3;
                case MemberLoadType.UniformLoad:
                    return 3;
                case MemberLoadType.ConcMoment:
                    return 2;
                case MemberLoadType.Temperature:
                    return 4;
            }
            // NoLoad and any unlisted type need no parameters.
            return 0;
        }
        /// <summary>
        /// 根据标签类型进行标签显示
        /// </summary>
        /// <param name="unitGridPixels"></param>
        public void showLabel(float unitGridPixels)
        {
            Vector2 lbPoint = new Vector2();
            switch (loadType)
            {
                case MemberLoadType.ConcForce:
                    // Starts 1.2 grid cells back along the local axis. It is then moved to the
                    // action point with the rotation in paras[2], nudged 2 pixels, and finally
                    // mapped from the bar frame to screen space.
                    lbPoint = new Vector2(-unitGridPixels*1.2f, 0);
                    Vector2 localPoint1 = getLocalScreenActionPoint(1);
                    lbPoint = GeoTransform.translateAndRotatePoint(lbPoint, localPoint1, paras[2]) + (new Vector2(2, 0));
                    lbPoint = GeoTransform.LocalToGlobalPoint(lbPoint, startScreenPos, member.angle);
                    label.GetComponent<Text>().text = string.Empty + MathTools.round(paras[0]);
                    break;
                case MemberLoadType.ConcMoment:
                    lbPoint = new Vector2(0, unitGridPixels * 0.6f);
                    Vector2 localPoint2 = getLocalScreenActionPoint(1);
                    lbPoint = GeoTransform.translatePoint(lbPoint, localPoint2);
                    lbPoint = GeoTransform.LocalToGlobalPoint(lbPoint, startScreenPos, member.angle);
                    label.GetComponent<Text>().text = string.Empty + MathTools.round(paras[0]);
                    break;
                case MemberLoadType.UniformLoad:
                    // For example, screenLength 200 with slots 0.2 and 0.6 gives x = 200·0.8/2 =
                    // 80, set 0.7 grid cells off the bar.
                    lbPoint = new Vector2(member.screenLength * (paras[1] + paras[2])/2, unitGridPixels * 0.7f);
                    lbPoint = GeoTransform.LocalToGlobalPoint(lbPoint, startScreenPos, member.angle);
                    label.GetComponent<Text>().text = string.Empty + MathTools.round(paras[0]);
                    break;
                case MemberLoadType.Temperature:
                    // The label sits 80 % along the bar and is turned parallel to it; its two
                    // lines show slots 0 and 1 in degrees Celsius.
                    lbPoint = new Vector2(member.screenLength * 0.8f, 0);
                    lbPoint = GeoTransform.LocalToGlobalPoint(lbPoint, startScreenPos, member.angle);
                    label.transform.rotation = Quaternion.Euler(new Vector3(0, 0, (member.angle) * 180 / 3.1415926f));
                    label.GetComponent<Text>().text = string.Empty + MathTools.round(paras[0]) + "℃\n" +
                                                        MathTools.round(paras[1]) + "℃";
                    break;
            }
            Vector3 screenLabelPos = new Vector3(lbPoint.x, lbPoint.y, 0);
            Vector3 Worldpoint;
            // The screen point is converted to a world position on the canvas through the UI
            // camera so the label renders there.
            RectTransformUtility.ScreenPointToWorldPointInRectangle(GameManager.gameManager.canvasTransform, screenLabelPos,
                GameManager.gameManager.UICamera, out Worldpoint);
            label.transform.position = Worldpoint;
        }
        /// <summary>
        /// 获得局部坐标，返回的是一个向量，带方向
        /// </summary>
        /// <param name="n">第几个坐标</param>
        /// <returns></returns>
        public Vector2 getLocalScreenActionPoint(int n)
        {
            // The result is relative to the bar's start in its local frame; screenLength 150 with
            // a fraction of 0.5 gives (75, 0).
            return new Vector2(member.screenLength * paras[n], 0);
        }
        /// <summary>
        /// 设置荷载数值
        /// </summary>
        /// <param name="n">第几个坐标</param>
        /// <param name="str"></param>
        /// <returns></returns>
        public bool setValue(int n, string str)
        {
            float value = 0;
            if (float.TryParse(str, out value))
            {
                // A slot 2 value for ConcForce is stored after transformAngle and returns early.
                // For Temperature, slot 3 must be above zero and slot 2 non-negative. For
                // UniformLoad, slots above 0 must lie in [0, 1]. Slot 0 is never range-checked,
                // and n itself is not checked against the array length.
                switch (loadType)
                {
                    case MemberLoadType.ConcForce:
                        if (n == 2)
                        {
                            paras[n] = MathTools.transformAngle(value);
                            return true;
                        }
                        break;
                    case MemberLoadType.Temperature:
                        if (n == 3)
                        {
                            if (value <= 0)
                            {
                                return false;
                            }
                        }
                        else if (n == 2)
                        {
                            if (value < 0) return false;
                        }
                        break;
                    case MemberLoadType.UniformLoad:
                        if (n > 0)
                        {
                            if (value < 0 || value > 1) return false;
                        }
                        break;
                }
                paras[n] = value;
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// 保存xml格式数据
        /// </summary>
        /// <param name="node"></param>
        /// <param name="drawMembers"></param>
        /// <returns></returns>
        public XmlNode saveXmlNode(XmlElement node, DrawMembers drawMembers)
        {
            // The host bar is written as its index in drawMembers and the type as the enum
            // integer; the parameters go through createXmlStr, which the XML constructor reverses
            // with createFloats.
            node.SetAttribute("member", drawMembers.getMemberIndex(member).ToString());
            node.SetAttribute("loadType", ((int)loadType).ToString());
            node.SetAttribute("paras", InterfaceClass.SettingParas.createXmlStr(paras));
            return node;
        }
    }
}
