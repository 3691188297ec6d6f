/*
 * Holds the app's global drawing and calculation settings as static state. User preferences sit in
 * private backing fields behind properties whose setters write to PlayerPrefs at once, with bools
 * stored as "True"/"False" strings; loadPlayPrefs reads them back at startup. Pixel sizes such as
 * hingeR or drawForcePixels are not saved; the set methods work them out from the preferences and
 * the grid unit size. The change methods check a 1 to 10 range before storing, and some of them
 * also recompute the values that depend on it. The last helpers join floats into comma-separated
 * strings and split such strings back into numbers.
 */
using System.Globalization;
using UnityEngine;
using Database;


namespace InterfaceClass
{
    public static class SettingParas
    {
        /// <summary>
        /// Nothing in this class assigns the textures and materials; they are read here by other
        /// classes such as HelpLine.
        /// </summary>
        public static Texture genericTexture;
        public static Texture dashedTexture;
        public static Texture2D arrowTexture;
        public static Material genericMaterial;
        public static Material arrowedMaterial;
        /// <summary>
        /// Base size for the guide cross and circle: setGuideLinePixels scales from this value, not
        /// from the current grid size.
        /// </summary>
        public static int initialUnitPixels;
        public static int minGridPixels;
        public static int maxGridPixels;
        public static int GUIHeight;
        public static int GUIWidth;
        /// <summary>
        /// Derived values, recomputed by the set methods and never persisted.
        /// </summary>
        public static float guideCrossPixels;
        public static float guideCirclePixels;
        public static float hingeR;
        public static float vertexLabelPixles;
        public static float memberLabelPixles;
        public static float dashedLineSpace;
        public static float drawForcePixels;
        public static float massBallR;
        public static float translateSensitivity;
        public static float zoomSensitivity;
        public static int guidePivotPixels;
        public static int lineSelectedPixels;

        /// <summary>
        /// These defaults apply whenever PlayerPrefs has no saved key for the setting.
        /// </summary>
        private static bool m_isInitialLinkRigid = true;
        private static bool m_isConsiderAxial = false;
        private static float m_defaultEA = 1;
        private static bool m_isConsiderBend = true;
        private static float m_defaultEI = 1;
        private static bool m_isConsiderm = true;
        private static float m_defaultMemberm = 1;

        private static GuideAnchorPivot m_guideAnchorPivot = GuideAnchorPivot.Center;
        /// <summary>
        /// A public field, so changes to it are not saved.
        /// </summary>
        public static Color guideLineColor = new Color(0.98f, 0.47f, 0.235f, 0.8f);
        private static int m_guideLineSize = 5;
        public static MemberLbType labelType = MemberLbType.ParallelUpperLeft;

        private static bool m_isShowMemberNo = true;
        private static bool m_isShowLoad = true;
        /// <summary>
        /// Plain public flags, not persisted, unlike their neighbors that have backing fields.
        /// </summary>
        public static bool isLoadLabelActive = true;
        private static bool m_isShowVertexNo = true;
        private static bool m_isShowForceLabel = true;
        private static bool m_isFilling = true;
        public static bool isInstructLbActive = true;

        private static int m_memberSize = 5;
        /// <summary>
        /// Starts at 10 but is overwritten by setMemberSizePixels from memberSize.
        /// </summary>
        public static float lineWidth = 10;

        //内力绘制样式
        public static int drawForceScale = 5;
        private static bool m_isForceValueParallel = false;

        //画面精细度
        private static int m_sensitivity = 5;
        private static int m_touchPrecision = 5;
        private static int m_calculatePrecision = 1;
        /// <summary>
        /// The defaults match the precision defaults: calculation precision 1 × 100 = 100 steps,
        /// drawing precision 2 × 50 = 100 steps, plus 30 gives 130.
        /// </summary>
        public static int calculateSteps = 100;
        private static int m_drawPrecision = 2;
        public static int drawSteps = 100;
        public static int drawActualSteps = 130;

        //撤销次数
        public static int maxMementoStep = 10;

        private static bool m_isSeniorAccount = false;

        public static string officialUrl = "http://weibo.com/sampleprofile";



        /// <summary>
        /// Example: 50 px per unit gives a pivot of 50, a minimum of 10 and a maximum of 250.
        /// setTouchPixels later overwrites guidePivotPixels with its own formula.
        /// </summary>
        public static void intializeGridPixels(int unitGridPixels)
        {
            guidePivotPixels = unitGridPixels;
            minGridPixels = (int)(unitGridPixels * 0.2f);
            maxGridPixels = unitGridPixels * 5;
        }

        //*******开始：需要保存的PlayerPrefs********


        //初始状态物体连接方式
        public static bool isInitialLinkRigid
        {
            get { return m_isInitialLinkRigid; }
            set 
            {
                m_isInitialLinkRigid = value;
                // bool.ToString gives "True" or "False", the exact strings loadPlayPrefs compares
                // against.
                PlayerPrefs.SetString("isInitialLinkRigid", m_isInitialLinkRigid.ToString());
            }
        }


        //是否考虑轴向变形
        public static bool isConsiderAxial
        {
            get { return m_isConsiderAxial; }
            set 
            {
                m_isConsiderAxial = value;
                PlayerPrefs.SetString("isConsiderAxial",m_isConsiderAxial.ToString());
            }
        }

        //初始轴向变形参数
        public static float defaultEA
        {
            get { return m_defaultEA; }
            set {
                m_defaultEA = value;
                PlayerPrefs.SetFloat("defaultEA", m_defaultEA);
            }
        }

        //是否考虑弯曲变形
        public static bool isConsiderBend
        {
            get { return m_isConsiderBend; }
            set 
            {
                m_isConsiderBend = value;
                PlayerPrefs.SetString("isConsiderBend", m_isConsiderBend.ToString());
            }
        }

        //初始弯曲变形参数
        public static float defaultEI
        {
            get { return m_defaultEI; }
            set {
                m_defaultEI = value;
                PlayerPrefs.SetFloat("defaultEI", m_defaultEI);
                }
        }

        //是否考虑重量
        public static bool isConsiderm
        {
            get { return m_isConsiderm; }
            set 
            {
                m_isConsiderm = value; 
                PlayerPrefs.SetString("isConsiderm", m_isConsiderm.ToString());
            }
        }

        //初始线密度
        public static float defaultMemberm
        {
            get { return m_defaultMemberm; }
            set {
                m_defaultMemberm = value;
                PlayerPrefs.SetFloat("defaultMemberm", m_defaultMemberm);
            }
        }

        //辅助线定位孔
        public static GuideAnchorPivot guideAnchorPivot 
        {
            get { return m_guideAnchorPivot; }
            set 
            {
                m_guideAnchorPivot = value;
                // The enum is stored as its integer value and cast back when loaded.
                int guideAnchorPivot = (int)m_guideAnchorPivot;
                PlayerPrefs.SetInt("guideAnchorPivot", guideAnchorPivot);
            }
        }

        //辅助线等级
        public static int guideLineSize
        {
            get { return m_guideLineSize; }
            set
            {
                m_guideLineSize = value;
                // Passing the property's getter saves the value that was just assigned to the
                // backing field.
                PlayerPrefs.SetInt("guideLineSize", guideLineSize);
            }
        }

        /// <summary>
        /// Uses two linear ranges that meet at size 5. Size 1 gives a cross of 0.3 and a circle of
        /// 0.05 × initialUnitPixels, size 5 gives 1.0 and 0.2, and size 10 gives 3.0 and 0.7. Sizes
        /// outside 1 to 10 return false and leave both sizes as they were.
        /// </summary>
        public static bool setGuideLinePixels() 
        {
            if (guideLineSize > 0)
            {
                if (guideLineSize < 5)
                {
                    guideCrossPixels = (0.175f * guideLineSize + 0.125f) * initialUnitPixels;
                    guideCirclePixels = initialUnitPixels * (0.0375f * guideLineSize + 0.0125f);
                    return true;
                }
                else if (guideLineSize < 11)
                {
                    guideCrossPixels = (0.4f * guideLineSize - 1)*initialUnitPixels;
                    guideCirclePixels = initialUnitPixels * (0.1f * guideLineSize - 0.3f);
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// The setter saves the new size before the pixel sizes are recomputed. A value out of
        /// range changes nothing.
        /// </summary>
        public static bool changeGuideLineSize(int result) 
        {
            if (result > 0 && result <= 10)
            {
                guideLineSize = result;
                setGuideLinePixels();
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Recomputes the member and force sizes for the given grid unit size.
        /// </summary>
        public static void freshSettingParas(float unitGridPixels) 
        {
            setMemberSizePixels(unitGridPixels);
            setForcePixels(unitGridPixels);
        }

        public static void setMemberSizePixels(float unitGridPixels) 
        {
            vertexLabelPixles = 0.5f * unitGridPixels;
            // Two label types sit close to the member at 0.1 × unit; the other types sit further
            // off at 0.2 × unit + 22 px.
            if (labelType == MemberLbType.ParallelUpperLeft || labelType == MemberLbType.RoundMidLeft)
            {
                memberLabelPixles = 0.1f * unitGridPixels;
            }
            else
            {
                memberLabelPixles = 0.2f*unitGridPixels + 22;
            }
                
            dashedLineSpace = unitGridPixels / 10;
            // Sizes 1 to 5 give widths from 2 to 8 and, for example, hingeR 0.0875 × unit at size
            // 5. Sizes above 5 give width size + 3 (13 at size 10) and hingeR 0.22 × unit at size
            // 10.
            if (memberSize<= 5)
            {
                lineWidth = memberSize * 1.5f + 0.5f;
                hingeR = (0.009375f * memberSize + 0.040625f) * unitGridPixels;
            }
            else
            {
                lineWidth = memberSize + 3;
                hingeR = (0.02f * memberSize + 0.02f) * unitGridPixels;
            }

            // Pushes the widths into the live drawing lines, so GameManager.gameManager and its
            // vertex and member drawers must already exist. Load lines get half the width.
            GameManager.gameManager.drawMembers.membersLine.lineWidth = lineWidth;
            GameManager.gameManager.drawVertices.verticesLine.lineWidth = lineWidth;
            GameManager.gameManager.drawMembers.loadsLine.lineWidth = lineWidth / 2;
            GameManager.gameManager.drawVertices.loadsLine.lineWidth = lineWidth / 2;
            // The force line may not exist yet, so it is guarded. It gets the full width only for
            // calculation type S and half the width otherwise.
            if (GameManager.gameManager.memberForces != null && GameManager.gameManager.memberForces.forceLine != null)
            {
                if (MemberForces.type == CalculationType.S)
                {
                    GameManager.gameManager.memberForces.forceLine.lineWidth = lineWidth;
                }
                else 
                {
                    GameManager.gameManager.memberForces.forceLine.lineWidth = lineWidth / 2;
                }
            }
        }

        /// <summary>
        /// Only stores and saves the size. setMemberSizePixels has to run afterwards for the widths
        /// to change.
        /// </summary>
        public static bool changeMemberSize(int result) 
        {
            if (result > 0 && result <= 10)
            {
                memberSize = result;
                return true;
            }
            else
            {
                return false;
            }
        }

        //是否显示物体编号
        public static bool isShowMemberNo
        {
            get { return m_isShowMemberNo; }
            set 
            {
                m_isShowMemberNo = value;
                PlayerPrefs.SetString("isShowMemberNo", m_isShowMemberNo.ToString());
            }
        }
        //是否显示受载编号
        public static bool isShowLoad
        {
            get { return m_isShowLoad; }
            set 
            {
                m_isShowLoad = value;
                PlayerPrefs.SetString("isShowLoad", m_isShowLoad.ToString());
            }
        }
        //是否显示节点编号
        public static bool isShowVertexNo
        {
            get { return m_isShowVertexNo; }
            set 
            {
                m_isShowVertexNo = value;
                PlayerPrefs.SetString("isShowVertexNo", m_isShowVertexNo.ToString());
            }
        }
        //是否显示力的具体数值
        public static bool isShowForceLabel
        {
            get { return m_isShowForceLabel; }
            set 
            {
                m_isShowForceLabel = value;
                PlayerPrefs.SetString("isShowForceLabel", m_isShowForceLabel.ToString());
            }
        }
        public static bool isFilling
        {
            get { return m_isFilling; }
            set 
            {
                m_isFilling = value;
                PlayerPrefs.SetString("isFilling", m_isFilling.ToString());
            }
        }

        //物体粗细
        public static int memberSize
        {
            get { return m_memberSize; }
            set 
            {
                m_memberSize = value;
                PlayerPrefs.SetInt("memberSize", m_memberSize);
            }
        }

        public static bool isForceValueParallel 
        {
            get { return m_isForceValueParallel; }
            set 
            {
                m_isForceValueParallel = value;
                PlayerPrefs.SetString("isForceValueParallel", m_isForceValueParallel.ToString());
            }
        }

        //力的样式
        public static void setForcePixels(float unitGridPixels) 
        {
            // Scale 5 gives a force length of 1 × unit and a mass-ball radius of 0.25 × unit.
            // Scale 6 gives 2 × unit, and scale 10 gives 6 × unit with a radius of 0.33 × unit.
            // Scale 0 gives a length of 0.
            if (drawForceScale <= 5)
            {
                drawForcePixels = 0.2f * drawForceScale * unitGridPixels;
                massBallR = unitGridPixels * (0.0375f*drawForceScale + 0.0625f);
            }
            else if (drawForceScale <= 10)
            {
                drawForcePixels = (drawForceScale - 4)*unitGridPixels;
                massBallR = unitGridPixels * (0.016f * drawForceScale + 0.17f);
            }
        }
        //记录并返回是否在范围
        public static bool setForceScale(int newScale) 
        {
            // Accepts 0 to 10, where the other change methods accept 1 to 10. Nothing is saved or
            // recomputed here.
            if (newScale > 10  || newScale < 0)
            {
                return false;
            }
            else 
            {
                drawForceScale = newScale;
                return true;
            }
        }

        /// <summary>
        /// Stores nothing itself: it reads and writes MathTools.n and saves each new value.
        /// </summary>
        public static int n
        {
            get { return MathTools.n; }
            set 
            {
                MathTools.n = value;
                PlayerPrefs.SetInt("n", value); 
            }
        }

        public static bool changen(int result) 
        {
            if (result>=1 && result<=10)
            {
                n = result;
                return true;
            }
            else
            {
                return false;
            }
        }

        public static int sensitivity 
        {
            get { return m_sensitivity; }
            set 
            {
                m_sensitivity = value;
                PlayerPrefs.SetInt("sensitivity", m_sensitivity);
            }
        }
        

        //****精准点选模块****************************************
        public static int touchPrecision 
        {
            get { return m_touchPrecision; }
            set 
            {
                m_touchPrecision = value;
                PlayerPrefs.SetInt("touchPrecision", m_touchPrecision);
            }
        }

        //参与计算的步数
        public static int calculatePrecision 
        {
            get { return m_calculatePrecision; }
            set 
            {
                m_calculatePrecision = value;
                PlayerPrefs.SetInt("calculatePrecision", m_calculatePrecision);
            
            }
        }
        
        public static int drawPrecision
        {
            get { return m_drawPrecision; }
            set
            {
                m_drawPrecision = value;
                PlayerPrefs.SetInt("drawPrecision", m_drawPrecision);

            }
        }

        /// <summary>
        /// Example: precision 3 at 50 px per unit gives a selection tolerance of 12 px and a guide
        /// pivot of 30 px.
        /// </summary>
        public static void setTouchPixels(int unitGridPixels) 
        {
            lineSelectedPixels = touchPrecision * 4;
            guidePivotPixels = (int)(touchPrecision * 0.2f * unitGridPixels);
        }

        public static void setSensitivity() 
        {
            // Two linear ranges: sensitivity 1 gives translate 0.25 and zoom 0.15, 5 gives 0.7 and
            // 0.4, 6 gives 0.78 and 0.5, and 10 gives 1.1 and 0.9.
            if (sensitivity<=5)
            {
                translateSensitivity = 0.1125f * sensitivity + 0.1375f;
                zoomSensitivity = 0.0625f * sensitivity + 0.0875f;
            }
            else
            {
                translateSensitivity = 0.08f * sensitivity + 0.3f;
                zoomSensitivity = 0.1f * sensitivity - 0.1f;
            }
        }

        //记录并返回结果的选择，且开始在设置中附加细化计算并刷新
        public static bool changeCalculatePrecision(int result) 
        {
            if (result > 0 && result <= 10)
            {
                calculatePrecision = result;
                // Example: precision 3 gives 300 calculation steps.
                calculateSteps = calculatePrecision * 100;
                return true;
            }
            else
            {
                return false;
            }
        }

        //返回并刷新绘制消息
        public static bool changeDrawPrecision(int result) 
        {
            if (result > 0 && result <= 10)
            {
                drawPrecision = result;
                // Example: precision 4 gives 200 draw steps and 230 actual steps.
                drawSteps = drawPrecision * 50;
                drawActualSteps = drawSteps + 30;
                return true;
            }
            else
            {
                return false;
            }
        }

        //返回并刷新精确点选
        public static bool changeTouchPrecision(int result, int unitGridPixels) 
        {
            if (result > 0 && result <= 10)
            {
                touchPrecision = result;
                // Needs the current grid size because the guide pivot scales with it.
                setTouchPixels(unitGridPixels);
                return true;
            }
            else
            {
                return false;
            }
        }

        //返回移动缩放感受
        public static bool changeSensitivity(int result) 
        {
            if (result > 0 && result <= 10)
            {
                sensitivity = result;
                setSensitivity();
                return true;
            }
            else
            {
                return false;
            }
        }

        public static bool isSeniorAccount
        {
            get { return m_isSeniorAccount; }
            set
            {
                m_isSeniorAccount = value;
                PlayerPrefs.SetString("isSeniorAccount", value.ToString());
               
            }
        }

        /// <summary>
        /// Restores backing fields directly, so nothing is written back; the two precisions go
        /// through their change methods, which also set the steps. The derived pixel sizes are not
        /// recomputed here, so the set methods must run afterwards. Other integers are not range-checked.
        /// </summary>
        public static void loadPlayPrefs()
        {
            // Any stored string other than "True" loads as false, here and for every other bool
            // below.
            if (PlayerPrefs.HasKey("isSeniorAccount"))
            {
                if (PlayerPrefs.GetString("isSeniorAccount") == "True")
                {
                    m_isSeniorAccount = true;
                }
                else 
                {
                    m_isSeniorAccount = false;
                }
            }
            if (PlayerPrefs.HasKey("isInitialLinkRigid"))
            {
                if (PlayerPrefs.GetString("isInitialLinkRigid") == "True")
                {
                    m_isInitialLinkRigid = true;
                }
                else
                {
                    m_isInitialLinkRigid = false;
                }
            }
            if (PlayerPrefs.HasKey("isConsiderAxial"))
            {
                if (PlayerPrefs.GetString("isConsiderAxial") == "True")
                {
                    m_isConsiderAxial = true;
                }
                else
                {
                    m_isConsiderAxial = false;
                }
            }
            if (PlayerPrefs.HasKey("defaultEA"))
            {
                m_defaultEA = PlayerPrefs.GetFloat("defaultEA");
            }
            if (PlayerPrefs.HasKey("isConsiderBend"))
            {
                if (PlayerPrefs.GetString("isConsiderBend") == "True")
                {
                    m_isConsiderBend = true;
                }
                else
                {
                    m_isConsiderBend = false;
                }
            }
            if (PlayerPrefs.HasKey("defaultEI"))
            {
                m_defaultEI = PlayerPrefs.GetFloat("defaultEI");
            }
            if (PlayerPrefs.HasKey("isConsiderm"))
            {
                if (PlayerPrefs.GetString("isConsiderm") == "True")
                {
                    m_isConsiderm = true;
                }
                else
                {
                    m_isConsiderm = false;
                }
            }
            if (PlayerPrefs.HasKey("defaultMemberm"))
            {
                m_defaultMemberm = PlayerPrefs.GetFloat("defaultMemberm");
            }
            // The saved integer is cast back to the enum without checking it.
            if (PlayerPrefs.HasKey("guideAnchorPivot"))
            {
                m_guideAnchorPivot = (GuideAnchorPivot)PlayerPrefs.GetInt("guideAnchorPivot");
            }
            if (PlayerPrefs.HasKey("isShowMemberNo"))
            {
                if (PlayerPrefs.GetString("isShowMemberNo") == "True")
                {
                    m_isShowMemberNo = true;
                }
                else
                {
                    m_isShowMemberNo = false;
                }
            }
            if (PlayerPrefs.HasKey("isShowLoad"))
            {
                if (PlayerPrefs.GetString("isShowLoad") == "True")
                {
                    m_isShowLoad = true;
                }
                else
                {
                    m_isShowLoad = false;
                }
            }
            if (PlayerPrefs.HasKey("isShowVertexNo"))
            {
                if (PlayerPrefs.GetString("isShowVertexNo") == "True")
                {
                    m_isShowVertexNo = true;
                }
                else
                {
                    m_isShowVertexNo = false;
                }
            }
            if (PlayerPrefs.HasKey("isShowForceLabel"))
            {
                if (PlayerPrefs.GetString("isShowForceLabel") == "True")
                {
                    m_isShowForceLabel = true;
                }
                else
                {
                    m_isShowForceLabel = false;
                }
            }
            if (PlayerPrefs.HasKey("isFilling"))
            {
                if (PlayerPrefs.GetString("isFilling") == "True")
                {
                    m_isFilling = true;
                }
                else
                {
                    m_isFilling = false;
                }
            }
            if (PlayerPrefs.HasKey("isForceValueParallel"))
            {
                if (PlayerPrefs.GetString("isForceValueParallel") == "True")
                {
                    m_isForceValueParallel = true;
                }
                else
                {
                    m_isForceValueParallel = false;
                }
            }
            if (PlayerPrefs.HasKey("memberSize"))
            {
                m_memberSize = PlayerPrefs.GetInt("memberSize");
            }
            if (PlayerPrefs.HasKey("guideLineSize"))
            {
                m_guideLineSize = PlayerPrefs.GetInt("guideLineSize");
            }
            // A saved precision outside 1 to 10 is rejected by the change method and the default
            // stays. An accepted value goes through the setter and is saved again unchanged.
            if (PlayerPrefs.HasKey("calculatePrecision"))
            {
                changeCalculatePrecision(PlayerPrefs.GetInt("calculatePrecision"));
            }
            if (PlayerPrefs.HasKey("drawPrecision"))
            {
                changeDrawPrecision(PlayerPrefs.GetInt("drawPrecision"));
            }
            if (PlayerPrefs.HasKey("touchPrecision"))
            {
                // Touch precision and sensitivity are restored without recomputation;
                // setTouchPixels and setSensitivity must be called afterwards.
                m_touchPrecision = PlayerPrefs.GetInt("touchPrecision");
            }
            if (PlayerPrefs.HasKey("sensitivity"))
            {
                m_sensitivity = PlayerPrefs.GetInt("sensitivity");
            }
            if (PlayerPrefs.HasKey("n"))
            {
                // Goes through the property, so MathTools.n is updated too and the value is saved
                // again.
                n = PlayerPrefs.GetInt("n");
            }
        }
        //****功能中插入XML的Float的方法****************************
        /// <summary>
        /// 按照逗号将float数字拼成字符串
        /// </summary>
        /// <param name="paras"></param>
        /// <returns></returns>
        public static string createXmlStr(float[] paras) 
        {
            // Example: {1.5, 2, −3} becomes "1.5,2,-3" with no trailing comma. An empty array
            // gives an empty string.
            string str = string.Empty;
            for (int i = 0; i < paras.Length; i++)
            {
                if (i == paras.Length - 1)
                {
                    str += paras[i].ToString(CultureInfo.InvariantCulture);
                }
                else 
                {
                    str += paras[i].ToString(CultureInfo.InvariantCulture) + ",";
                }
            }
            return str;
        }
        /// <summary>
        /// Splits on commas and parses each piece. An empty input splits into one empty piece,
        /// which int.Parse rejects with a FormatException.
        /// </summary>
        public static int[] createInts(string str) 
        {
            string[] strs = str.Split(',');
            int[] ints = new int[strs.Length];
            for (int i = 0; i < ints.Length; i++)
            {
                ints[i] = int.Parse(strs[i]);
            }
            return ints;
        }
        /// <summary>
        /// The inverse of createXmlStr: "1.5,2" gives {1.5, 2}.
        /// </summary>
        public static float[] createFloats(string str) 
        {
            string[] strs = str.Split(',');
            float[] floats = new float[strs.Length];
            for (int i = 0; i < floats.Length; i++)
            {
                // Parsed with the invariant culture to match createXmlStr, so the decimal
                // separator is always a dot.
                floats[i] = float.Parse(strs[i], CultureInfo.InvariantCulture);
            }
            return floats;
        }

    }
}
