/*
 * Draws the on-screen drawing aids with one Vectrosity line of 500 points and one text label.
 * While a second point is being placed, points 0 and 1 hold a segment from the stored vertex to
 * the snapped cursor, and the label shows that length in grid units. While objects are selected,
 * points from 20 upward outline the selected vertices and members. The lastVertex field links the
 * calls: setHelpParasWhenDrawSecond sets or clears it, and DrawWhenDrawSecond and setLabel both
 * read it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Vectrosity;
using Database;

namespace InterfaceClass
{
    public class HelpLine
    {
        /// <summary>
        /// Points are written in pairs and each pair forms one segment, which is why the outlines
        /// below write every corner twice.
        /// </summary>
        public VectorLine line;
        public GameObject[] labels;
        /// <summary>
        /// Start point of the segment being placed; null whenever no placement guide is active.
        /// </summary>
        public DrawVertex lastVertex;

        public HelpLine(GameObject label)
        {
            labels = new GameObject[]{ label };
            line = new VectorLine("HelpLine", 
                new List<Vector2>(), 
                SettingParas.genericTexture,
                5);
            line.Resize(500);
            labels[0].SetActive(false);
            line.color = new Color(0, 0.478f, 1, 1);
            //默认宽度
            line.SetWidth(3);
            // The range 3 to 19 is the same span setHelpParasWhenSelected recolors, so both modes
            // color the same part of the guide.
            line.MySetColor(new Color(0,0,1,0.8f), 3, 19);
        }

        public GameObject label
        {
            get { return labels[0]; }
        }

        /// <summary>
        /// 在绘制第二个点时创建或清除两点之间连线提示
        /// </summary>
        /// <param name="vertex"></param>
        public void setHelpParasWhenDrawSecond(DrawVertex vertex)
        {
            // A null vertex ends placement: the guide points 0 to 19 are cleared, the label is
            // hidden and the normal width is restored. A non-null vertex only stores the start and
            // sets the thin width; nothing is drawn until DrawWhenDrawSecond runs.
            if (vertex == null)
            {
                DrawTools.resetLines(line, 0, 19);
                lastVertex = null;
                label.SetActive(false);
                line.SetWidth(SettingParas.lineWidth * 1);
                line.Draw();
            }
            else
            {
                line.SetWidth(3);
                lastVertex = vertex;
            }
        }

        /// <summary>
        /// 在选择物体时的辅助提示
        /// </summary>
        public void setHelpParasWhenSelected()
        {
            // Switches to selection mode by clearing the guide points and doubling the width.
            // Clearing lastVertex also makes DrawWhenDrawSecond return early from now on.
            DrawTools.resetLines(line, 0, 19);
            line.SetWidth(SettingParas.lineWidth * 2);
            line.MySetColor(Color.blue, 3, 19);
            label.SetActive(false);
            lastVertex = null;
        }

        /// <summary>
        /// 画第二个定义物体点时的绘制
        /// </summary>
        /// <param name="nearstFocusX"></param>
        /// <param name="nearstFocusY"></param>
        /// <param name="unitGridPixels"></param>
        public void DrawWhenDrawSecond(float nearstFocusX, float nearstFocusY, float unitGridPixels)
        {
            // Without a start vertex there is nothing to measure, and setLabel would read a null
            // lastVertex.
            if (lastVertex == null) 
            {
                return;
            }

            line.points2[0] = lastVertex.screenPos;
            line.points2[1] = new Vector2(nearstFocusX, nearstFocusY);
            // DrawTools fills further guide points from index 2 using the same endpoints and grid
            // size. The label is placed afterwards, and Draw runs last so that every change shows
            // together.
            DrawTools.drawVirtualMemberLine(line,
                                            2,
                                            lastVertex,
                                            nearstFocusX,
                                            nearstFocusY, 
                                            unitGridPixels);
            //用线的指示方位来打上标注位置
            setLabel(nearstFocusX, nearstFocusY,unitGridPixels);
            line.Draw();
        }

        /// <summary>
        /// 画出选择物体时节点和物体的提示
        /// </summary>
        /// <param name="selectedVs"></param>
        /// <param name="selectedMs"></param>
        /// <param name="unitGridPixels"></param>
        public void DrawWhenSelected(List<DrawVertex> selectedVs, List<DrawMember> selectedMs, float unitGridPixels)
        {
            // The index is pre-incremented, so the first point written is 20, just above the
            // placement guide's range of 0 to 19.
            int index = 19;//初始化已有编号点
            Vector2 hingeOffSetQuad = new Vector2(-2, -2) * SettingParas.hingeR;
            // Each vertex adds 8 points, which make 4 segments forming a square of side 4 × hingeR
            // around it. For example, with hingeR 3 at (100,100) the corners are (94,94),
            // (106,94), (106,106) and (94,106).
            foreach (DrawVertex v in selectedVs)
            {
                line.points2[++index] = v.screenPos + hingeOffSetQuad;
                line.points2[++index] = v.screenPos + new Vector2(2, -2) * SettingParas.hingeR;
                line.points2[++index] = v.screenPos + new Vector2(2, -2) * SettingParas.hingeR;
                line.points2[++index] = v.screenPos + new Vector2(2, 2)* SettingParas.hingeR;
                line.points2[++index] = v.screenPos + new Vector2(2, 2)* SettingParas.hingeR;
                line.points2[++index] = v.screenPos + new Vector2(-2, 2) * SettingParas.hingeR;
                line.points2[++index] = v.screenPos + new Vector2(-2, 2) * SettingParas.hingeR;
                line.points2[++index] = v.screenPos + hingeOffSetQuad;
            }
            // Each member adds one segment. An infinitely rigid member gets three times lineWidth
            // on that segment's two points.
            foreach (DrawMember m in selectedMs)
            {
                line.points2[++index] = m.startVertex.screenPos;
                line.points2[++index] = m.endVertex.screenPos;
                if (m.isInfiniteRigid())
                {
                    line.MySetWidth(SettingParas.lineWidth * 3, index - 1, index);
                }
            }

            // Clears every point after the last one written, up to 499, so outlines left by a
            // larger earlier selection disappear.
            DrawTools.resetLines(line, index + 1, 499);
            line.Draw();
        }
        
        /// <summary>
        /// 绘制提示时放置一个合理的标签
        /// </summary>
        /// <param name="nearstFocusX"></param>
        /// <param name="nearstFocusY"></param>
        /// <param name="unitGridPixels"></param>
        public void setLabel(float nearstFocusX, float nearstFocusY, float unitGridPixels)
        {
            // Example: vertex (100,100) and focus (130,140) give dx 30, dy 40 and 50 px. With 25
            // px per unit, 2 is passed to MathTools.round.
            label.SetActive(true);
            float dx = nearstFocusX - lastVertex.screenX;
            float dy = nearstFocusY - lastVertex.screenY;
            float sizePixels = MathTools.sqrtQuadSum(dx, dy);
            label.GetComponent<Text>().text = MathTools.round(sizePixels / unitGridPixels);
            float shiftAngel = Mathf.Atan2(dy, dx);
            //具备合适位置摆放数值
            if (shiftAngel > -1.57f &&
                shiftAngel < 1.57f)
            {
                Vector2 vec = new Vector2(sizePixels / 2, unitGridPixels / 2 + 3);
                vec = GeoTransform.LocalToGlobalPoint(vec, lastVertex.screenPos, shiftAngel);

                //屏幕坐标转换到canvasTransform的坐标
                Vector3 position;
                // Converts the screen point into a world point on the canvas plane through the UI
                // camera, because the label's transform is set in world space.
                RectTransformUtility.
                ScreenPointToWorldPointInRectangle(GameManager.gameManager.canvasTransform,
                                                    vec,
                                                    GameManager.gameManager.UICamera,
                                                    out position);
                    label.transform.position = position;
                    
                label.transform.rotation = Quaternion.Euler(new Vector3(0, 0, shiftAngel*180/Mathf.PI));
            }
            else
            {
                // With the cursor on the left, the offset becomes unitGridPixels/2 − 10 and the
                // rotation gains 180°, so the text stays upright instead of reading upside down.
                Vector2 vec = new Vector2(sizePixels / 2, unitGridPixels / 2 - 10);
                vec = GeoTransform.LocalToGlobalPoint(vec, lastVertex.screenPos, shiftAngel);
                Vector3 position;
                RectTransformUtility.
                ScreenPointToWorldPointInRectangle(GameManager.gameManager.canvasTransform,
                                                    vec,
                                                    GameManager.gameManager.UICamera,
                                                    out position);
                    label.transform.position = position;
                
                    label.transform.rotation = Quaternion.
                        Euler(new Vector3(0, 0, shiftAngel * 180 / Mathf.PI + 180));
            }
        }

        public void resetDashedLine()
        {
            // Clears points 0 to 4, the start of the placement guide, and redraws.
            DrawTools.resetLines(line, 0, 4);
            line.Draw();
        }

    }
}
