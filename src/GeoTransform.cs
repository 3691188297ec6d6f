/*
 * Static helpers for 2D coordinate work on Unity Vector2 data: translating, zooming and rotating
 * point lists, arrays and ranges of Vectrosity line points, flipping screen y into GUI y, and
 * converting between screen pixels and a grid-based drawing space. Methods either return a new
 * Vector2, overwrite elements of the passed collection in place, or, for ScreenToGUIPoint, write
 * through a ref parameter. The drawing-space conversions share one formula, draw = -50 + (screen -
 * start) / unitGridPixels, and the DrawToScreen methods invert it. The GlobalToLocal and
 * LocalToGlobal methods are inverses for the same origin and angle, with angles in radians as
 * Mathf.Cos and Mathf.Sin take them. The screen size held in two static fields is the only shared
 * state.
 */
using UnityEngine;
using Database;
using System.Collections.Generic;
public class GeoTransform
{
    //屏幕坐标等于屏幕原点+向量*比率，屏幕坐标在GUI里才有意义，其他坐标均为真实坐标
	public static float screenWidth = Screen.width;
	public static float screenHeight = Screen.height;
    public GeoTransform()
    {

    }
  
    //绕某点缩放对象,变换点坐标
    public static void translateAndZoomObject(List<Vector2> points, Vector2 translate, Vector2 fixPoint, float scale)
    {
        int count = points.Count;
		float newTx = fixPoint.x * (1f - scale) + translate.x;
		float newTy = fixPoint.y * (1f - scale) + translate.y;
        for (int i = 0; i <count;i++)
        {
            //求得平移后(-fixPoint)再放缩
			points[i] = new Vector2(points[i].x * scale+newTx, points[i].y * scale+newTy);
        }
    }

	//平移对象,变换点坐标
	public static void translateObject(List<Vector2> points, Vector2 translate)
	{
		for (int i = 0; i < points.Count; i++)
		{
			points[i] = new Vector2(points[i].x + translate.x, points[i].y + translate.y);
		}
	}

	//绕某点缩放对象,变换点坐标
	public static void zoomObject(List<Vector2> points, Vector2 fixPoint, float scale)
	{
		int count = points.Count;
		float newTx = fixPoint.x * (1f - scale);
		float newTy = fixPoint.y * (1f - scale);
		for (int i = 0; i < count; i++)
		{
			//求得平移后(-fixPoint)再放缩
			points[i] = new Vector2(points[i].x * scale + newTx, points[i].y * scale + newTy);
		}
    }

    //绕某点缩放对象,变换点坐标
    public static void zoomObject(List<Vector2> points, Vector2 fixPoint, int unitGridPixels, int lastGridPixels, bool isOutOfRange = false)
    {
        int count = points.Count;
        float scale =(float)unitGridPixels/(float)lastGridPixels;
        float newTx = fixPoint.x *(1f-scale);
        float newTy = fixPoint.y * (1f - scale);
        for (int i = 0; i < count; i++)
        {
            //求得平移后(-fixPoint)再放缩
            points[i] = new Vector2(points[i].x * scale + newTx, points[i].y * scale + newTy);
        }
    }

    /// <summary>
    /// 把屏幕点转换到GUI点
    /// </summary>
    /// <param name="points"></param>
    public static void ScreenToGUIPoints(List<Vector2> points)
    {
        int count = points.Count;
        for (int i = 0; i < count; i++)
        {
			points[i] = new Vector2(points[i].x, screenHeight - points[i].y);
        }
    }

    /// <summary>
    /// 把屏幕点转换到GUI点
    /// </summary>
    /// <param name="point"></param>
    public static void ScreenToGUIPoint(ref Vector2 point)
    {
		point = new Vector2(point.x, screenHeight - point.y);
    }

    /*
     * @param points: 屏幕坐标
     * @param gridPixels: 每一个单位长度的网格中表示的像素量
     */
    public static void ScreenToDrawPoints(List<Vector2> points, float gridPixels)
    {
        int count = points.Count;
        for (int i = 0; i < count; i++)
        {
			points[i] = new Vector2(points[i].x, screenHeight - points[i].y);
        }
    }
    /*
     * 把屏幕的横坐标转化为绘图坐标
     * @param sceenXCor 屏幕横坐标
     * @param unitGridPixels:一个单位长度的网格跨越了多少像素
     * @param startX 起始点的X坐标
     */
    public static float ScreenToDrawPointX(int sceenXCor, int unitGridPixels, float startX)
    {
        return (-50) + ((float)sceenXCor - startX) / unitGridPixels;
    }

    /*
    * 把屏幕的纵坐标转化为绘图坐标
    * @param sceenYCor 屏幕纵坐标
    * @param unitGridPixels:一个单位长度的网格跨越了多少像素
    * @param startY 起始点的Y坐标
    */
    public static float ScreenToDrawPointY(int sceenYCor, int unitGridPixels, float startY)
    {
        return (-50)+((float)sceenYCor - startY) / unitGridPixels;
    }

    /// <summary>
    /// 把屏幕点转换为绘制坐标
    /// </summary>
    /// <param name="screenPoint"></param>
    public static Vector2 ScreenToDrawPoint(Vector2 screenPoint, int unitGridPixels, float startX, float startY)
    {
        return new Vector2((-50) + (screenPoint.x - startX) / unitGridPixels, (-50) + (screenPoint.y - startY) / unitGridPixels);
    }

    /*
    * 把绘图坐标的横坐标转化为屏幕坐标
    * @param xCor 绘图横坐标
    * @param unitGridPixels:一个单位长度的网格跨越了多少像素
    * @param startX 起始点的X坐标
    */
    public static int DrawToScreenPointX(float xCor, int unitGridPixels, float startX)
    {
        return (int)((xCor + 50) * unitGridPixels + startX);
    }

    /*
   * 把绘图坐标的纵坐标转化为屏幕坐标
   * @param yCor 绘图纵坐标
   * @param unitGridPixels:一个单位长度的网格跨越了多少像素
   * @param startY 起始点的Y坐标
   */
    public static int DrawToScreenPointY(float yCor, int unitGridPixels, float startY)
    {
        return (int)((yCor + 50) * unitGridPixels + startY);
    }

    /// <summary>
    /// 把绘制坐标转换为屏幕点
    /// </summary>
    /// <param name="cor"></param>
    public static Vector2 DrawToScreenPoint(Vector2 cor, int unitGridPixels, float startX, float startY)
    {
        return new Vector2((cor.x + 50) * unitGridPixels + startX, (cor.y + 50) * unitGridPixels + startY);
    }

    /// <summary>
    /// 把绘制坐标转换为屏幕点
    /// </summary>
    /// <param name="points"></param>
    public static Vector2[] DrawToScreenPoints(Vector2[] points, int unitGridPixels, float startX, float startY)
    {
        int count = points.Length;
        for (int i = 0; i < count; i++)
        {
            points[i] = new Vector2((points[i].x + 50) * unitGridPixels + startX, (points[i].y + 50) * unitGridPixels + startY);
        }
        return points;
    }
    /*
     * @localOrg：新坐标系的原点在原坐标系下的坐标
     * @angle：新坐标系到原坐标系的角度
     */
    public static void GlobalToLocalLine(Vectrosity.VectorLine line, int startIndex, int endIndex, Vector2 localOrg, float angle)
    {
        float cosAngle = Mathf.Cos(angle);
        float sinAngle = Mathf.Sin(angle);
        int count = endIndex;

        //计算向量w_o
        for (int i = startIndex; i <= count; i++)
        {
            line.points2[i] = new Vector2(cosAngle * (line.points2[i].x - localOrg.x) + sinAngle * (line.points2[i].y - localOrg.y), -sinAngle * (line.points2[i].x - localOrg.x) + cosAngle * (line.points2[i].y - localOrg.y));
        }
    }

	/// <summary>
	/// Single-point form of GlobalToLocalLine; Vector2 is a struct passed by value, so the caller's
	/// variable is left unchanged.
	/// </summary>
	public static Vector2 GlobalToLocalPoint(Vector2 point,Vector2 localOrg, float angle)
	{
		float cosAngle = Mathf.Cos(angle);
		float sinAngle = Mathf.Sin(angle);
		//计算向量w_o
		point = new Vector2(cosAngle * (point.x - localOrg.x) + sinAngle * (point.y - localOrg.y), -sinAngle * (point.x - localOrg.x) + cosAngle * (point.y - localOrg.y));
		return point;
	}
    /*
     * @localOrg：新坐标系的原点在原坐标系下的坐标
     * @angle：新坐标系到原坐标系的角度
     */
    public static void LocalToGlobalLine(Vectrosity.VectorLine line, int startIndex, int endIndex, Vector2 localOrg, float angle)
    {
        float cosAngle = Mathf.Cos(angle);
        float sinAngle = Mathf.Sin(angle);

        //求得平移后(-fixPoint)再转坐标
        int count = endIndex;
        for (int i = startIndex; i <= count; i++)
        {
            line.points2[i] = new Vector2(cosAngle * line.points2[i].x - sinAngle * line.points2[i].y + localOrg.x, sinAngle * line.points2[i].x + cosAngle * line.points2[i].y + localOrg.y);
        }
    }
    //---------------------------坐标系变换部分结束----------------------------

    /// <summary>
    /// 局部坐标转全局坐标
    /// </summary>
    /// <param name="points"></param>
    /// <param name="localOrg"></param>
    /// <param name="angle"></param>
    public static void LocalToGlobalPoints(Vector2[] points,Vector2 localOrg, float angle)
    {
        float cosAngle = Mathf.Cos(angle);
        float sinAngle = Mathf.Sin(angle);
        int count = points.Length;
        //求得平移后(-fixPoint)再转坐标
        for (int i = 0; i < count; i++)
        {
            points[i] = new Vector2(cosAngle * points[i].x - sinAngle * points[i].y + localOrg.x, sinAngle * points[i].x + cosAngle * points[i].y + localOrg.y);
        }
    }
    //局部坐标转全局坐标
    //param : points: 点数组
    //param : startIndex: 开始点
    //param endIndex: 结束点
    public static void LocalToGlobalPoints(Vector2[] points, int startIndex, int endIndex, Vector2 localOrg, float angle)
    {
        float cosAngle = Mathf.Cos(angle);
        float sinAngle = Mathf.Sin(angle);
   
        //求得平移后(-fixPoint)再转坐标
        for (int i = startIndex; i <= endIndex; i++)
        {
            points[i] = new Vector2(cosAngle * points[i].x - sinAngle * points[i].y + localOrg.x, sinAngle * points[i].x + cosAngle * points[i].y + localOrg.y);
        }
    }

    public static Vector2 LocalToGlobalPoint(Vector2 point, Vector2 localOrg, float angle)
    {
        float cosAngle = Mathf.Cos(angle);
        float sinAngle = Mathf.Sin(angle);

		//求得平移后(-fixPoint)再转坐标
		
        point = new Vector2(cosAngle * point.x - sinAngle * point.y + localOrg.x, sinAngle * point.x + cosAngle * point.y + localOrg.y);

		return point;
    }

	/// <summary>
	/// 局部坐标转全局坐标
	/// </summary>
	/// <param name="point"></param>
	/// <param name="localOrg"></param>
	/// <param name="cos"></param>
	/// <param name="sin"></param>
	public static Vector2 LocalToGlobalPoint(Vector2 point, Vector2 localOrg, float cos,float sin)
	{
		//求得平移后(-fixPoint)再转坐标
		point = new Vector2(cos * point.x - sin * point.y + localOrg.x, sin * point.x + cos * point.y + localOrg.y);
		return point;
	}

	//平移线
	//param : line: 线
	//param : startIndex: 开始点
	//param endIndex: 结束点
	//param translation: 平移向量
	public static void translateLine(Vectrosity.VectorLine line, int startIndex, int endIndex, Vector2 translation)
    {
        int count = endIndex;
        for (int i = startIndex; i <= count; i++)
        {
            line.points2[i] = new Vector2(line.points2[i].x + translation.x, line.points2[i].y + translation.y);
        }
    }

    //平移点
    public static void translatePoints(Vector2[] points, Vector2 translate)
    {
        int count = points.Length;

        for (int i = 0; i < count; i++)
        {
            points[i] = new Vector2(points[i].x + translate.x, points[i].y + translate.y);
        }
    }

    public static Vector2 translatePoint(Vector2 point,Vector2 translate)
    {
        return new Vector2(point.x + translate.x, point.y + translate.y);
    }

	//绕某点旋转线
	public static void rotateLine(Vectrosity.VectorLine line, int startIndex, int endIndex, Vector2 basicPoint ,float angle)
	{
		float cosAngle = Mathf.Cos(angle);
		float sinAngle = Mathf.Sin(angle);

		int count = endIndex;
		for (int i = startIndex; i <= count; i++)
		{
			float nx = line.points2[i].x - basicPoint.x;
			float ny = line.points2[i].y - basicPoint.y;
			line.points2[i] = new Vector2(basicPoint.x + nx * cosAngle - ny * sinAngle, basicPoint.y + nx * sinAngle + ny * cosAngle);
		}
	}

	//旋转并平移线
	public static void translateAndRotateLine(Vectrosity.VectorLine line, int startIndex, int endIndex,Vector2 basicPoint, float angle)
	{
		float cosAngle = Mathf.Cos(angle);
		float sinAngle = Mathf.Sin(angle);

		int count = endIndex;
		for (int i = startIndex; i <= count; i++)
		{
			line.points2[i] = new Vector2(basicPoint.x + line.points2[i].x * cosAngle - line.points2[i].y * sinAngle, basicPoint.y + line.points2[i].x * sinAngle + line.points2[i].y * cosAngle);
		}
	}

	//旋转并平移线
	public static void translateAndRotateLine(Vectrosity.VectorLine line, int startIndex, int endIndex, Vector2 basicPoint ,float cos,float sin)
	{
		int count = endIndex;
		for (int i = startIndex; i <= count; i++)
		{
			line.points2[i] = new Vector2(basicPoint.x + line.points2[i].x * cos - line.points2[i].y * sin, basicPoint.y + line.points2[i].x * sin + line.points2[i].y * cos);
		}
	}

	/// <summary>
	/// Computes the trig values once and hands them to the cos/sin overload below.
	/// </summary>
	public static Vector2 translateAndRotatePoint(Vector2 point, Vector2 basicPoint, float angle)
	{
		float cosAngle = Mathf.Cos(angle);
		float sinAngle = Mathf.Sin(angle);

		return translateAndRotatePoint(point, basicPoint, cosAngle,sinAngle);
	}

	public static Vector2 translateAndRotatePoint(Vector2 point, Vector2 basicPoint, float cos,float sin)
	{
		point = new Vector2(basicPoint.x + point.x * cos - point.y * sin, basicPoint.y + point.x * sin + point.y * cos);
		return point;
	}
}
