// Stand-in for Vectrosity's VectorLine: keeps the points, per-segment colours and widths, computes
// the points of circles, rectangles and splines, and keeps a registry of live lines so the host can
// print what is drawn. Nothing is rendered. MySetColor/MySetWidth colour and widen the segments
// that lie between two point indices.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Vectrosity
{
    /// <summary>
    /// Only Continuous and Discrete are declared here, while Vectrosity's LineType also has Points,
    /// and only Front is declared for EndCap, which in Vectrosity also has Back, Both, Mirror and
    /// None.
    /// </summary>
    public enum LineType { Continuous, Discrete }
    public enum EndCap { Front }

    public class VectorLine
    {
        public static readonly List<VectorLine> all = new List<VectorLine>();

        public string name;
        public List<Vector2> points2;
        public Texture texture;
        public LineType lineType;
        public int drawDepth;
        public float textureScale;
        public float textureOffset;
        public string endCap;
        public bool active = true;
        public RectTransform rectTransform = new GameObject("VectorLine").GetComponent<RectTransform>();
        private readonly List<Color> colors = new List<Color>();
        private readonly List<float> widths = new List<float>();
        private float width;

        public VectorLine(string name, List<Vector2> points, Texture texture, float width) : this(name, points, texture, width, LineType.Discrete) { }
        public VectorLine(string name, List<Vector2> points, Texture texture, float width, LineType lineType)
        {
            this.name = name;
            points2 = points;
            // An empty list made with a capacity gives the line that many points, all at zero.
            while (points2.Count < points2.Capacity) points2.Add(Vector2.zero);
            this.texture = texture;
            this.width = width;
            this.lineType = lineType;
            rectTransform.name = name;
            SyncSegments();
            all.Add(this);
        }

        public int segmentCount { get { return lineType == LineType.Discrete ? points2.Count / 2 : Math.Max(0, points2.Count - 1); } }

        private Color lineColor = Color.white;

        private void SyncSegments()
        {
            while (colors.Count < segmentCount) colors.Add(lineColor);
            while (widths.Count < segmentCount) widths.Add(width);
            if (colors.Count > segmentCount) colors.RemoveRange(segmentCount, colors.Count - segmentCount);
            if (widths.Count > segmentCount) widths.RemoveRange(segmentCount, widths.Count - segmentCount);
        }

        public Color color
        {
            get { return lineColor; }
            set { lineColor = value; SyncSegments(); for (int i = 0; i < colors.Count; i++) colors[i] = value; }
        }

        public float lineWidth
        {
            get { return width; }
            set { width = value; SyncSegments(); for (int i = 0; i < widths.Count; i++) widths[i] = value; }
        }
        public void SetWidth(float w) { lineWidth = w; }

        /// <summary>The segments whose points lie between point indices start and end.</summary>
        private IEnumerable<int> Segments(int start, int end)
        {
            SyncSegments();
            int first = lineType == LineType.Discrete ? start / 2 : start;
            int last = lineType == LineType.Discrete ? end / 2 : end - 1;
            for (int s = Math.Max(0, first); s <= Math.Min(last, segmentCount - 1); s++) yield return s;
        }
        public void MySetColor(Color c, int start, int end) { foreach (int s in Segments(start, end)) colors[s] = c; }
        public void MySetWidth(float w, int start, int end) { foreach (int s in Segments(start, end)) widths[s] = w; }

        public void Resize(int newCount)
        {
            if (newCount < points2.Count) points2.RemoveRange(newCount, points2.Count - newCount);
            while (points2.Count < newCount) points2.Add(Vector2.zero);
            SyncSegments();
        }

        /// <summary>
        /// Draw here only brings the per-segment colour and width lists to the current segment
        /// count. Vectrosity's Draw builds and shows the line's mesh. Calling it after Resize or a
        /// change of points therefore changes no picture, only the counts that Selected and
        /// MySetColor/MySetWidth index into.
        /// </summary>
        public void Draw() { SyncSegments(); }

        /// <summary>segments pieces of a circle from point index; a discrete line takes two points a piece.</summary>
        public void MakeCircle(Vector2 origin, float radius, int segments, int index) { MakeCircle(origin, radius, segments, 0f, index); }
        public void MakeCircle(Vector2 origin, float radius, int segments, float pointRotation, int index)
        {
            double step = 2 * Math.PI / segments, rot = pointRotation * Math.PI / 180;
            Func<int, Vector2> at = k => origin + new Vector2((float)(radius * Math.Sin(rot + k * step)), (float)(radius * Math.Cos(rot + k * step)));
            for (int k = 0; k < segments; k++)
            {
                if (lineType == LineType.Discrete) { points2[index + 2 * k] = at(k); points2[index + 2 * k + 1] = at(k + 1); }
                else points2[index + k] = at(k);
            }
            if (lineType != LineType.Discrete) points2[index + segments] = at(segments);
        }

        public void MakeRect(Vector2 a, Vector2 b)
        {
            Vector2[] corners = { a, new Vector2(b.x, a.y), b, new Vector2(a.x, b.y) };
            if (lineType == LineType.Discrete)
            {
                Resize(Math.Max(points2.Count, 8));
                for (int k = 0; k < 4; k++) { points2[2 * k] = corners[k]; points2[2 * k + 1] = corners[(k + 1) % 4]; }
            }
            else
            {
                Resize(Math.Max(points2.Count, 5));
                for (int k = 0; k < 5; k++) points2[k] = corners[k % 4];
            }
        }

        /// <summary>A Catmull-Rom curve through the knots, as segments pieces written from point index
        /// (two points a piece on a discrete line); without segments it fills the whole line.</summary>
        public void MakeSpline(Vector2[] knots) { MakeSpline(knots, lineType == LineType.Discrete ? points2.Count / 2 : points2.Count - 1, 0, false); }
        public void MakeSpline(Vector2[] knots, int segments) { MakeSpline(knots, segments, 0, false); }
        public void MakeSpline(Vector2[] knots, int segments, int index) { MakeSpline(knots, segments, index, false); }
        public void MakeSpline(Vector2[] knots, int segments, int index, bool loop)
        {
            if (segments <= 0 || knots.Length < 2) return;
            Func<float, Vector2> at = t =>
            {
                float f = t * (knots.Length - 1);
                int i = Math.Min((int)f, knots.Length - 2);
                float u = f - i;
                Vector2 p0 = knots[Math.Max(i - 1, 0)], p1 = knots[i], p2 = knots[i + 1], p3 = knots[Math.Min(i + 2, knots.Length - 1)];
                return 0.5f * (2 * p1 + (p2 - p0) * u + (2 * p0 - 5 * p1 + 4 * p2 - p3) * (u * u) + (3 * p1 - p0 - 3 * p2 + p3) * (u * u * u));
            };
            for (int k = 0; k < segments; k++)
            {
                if (lineType == LineType.Discrete) { points2[index + 2 * k] = at((float)k / segments); points2[index + 2 * k + 1] = at((float)(k + 1) / segments); }
                else points2[index + k] = at((float)k / segments);
            }
            if (lineType != LineType.Discrete) points2[index + segments] = at(1);
        }

        /// <summary>Whether a screen point lies within half a line width plus extra pixels of a segment;
        /// index is that segment.</summary>
        public bool Selected(Vector2 p, int extraDistance, out int index)
        {
            for (int s = 0; s < segmentCount; s++)
            {
                Vector2 a = lineType == LineType.Discrete ? points2[2 * s] : points2[s];
                Vector2 b = lineType == LineType.Discrete ? points2[2 * s + 1] : points2[s + 1];
                Vector2 ab = b - a;
                float t = ab.sqrMagnitude < 1e-9f ? 0 : Mathf.Clamp01(Vector2.Dot(p - a, ab) / ab.sqrMagnitude);
                if (Vector2.Distance(p, a + ab * t) <= widths[s] / 2 + extraDistance) { index = s; return true; }
            }
            index = -1;
            return false;
        }

        // End caps are drawing only; nothing is rendered here.
        public static void SetEndCap(string name, EndCap capType, float offset, params Texture2D[] textures) { }

        public static void Destroy(ref VectorLine line)
        {
            if (line == null) return;
            all.Remove(line);
            UnityEngine.Object.DestroyImmediate(line.rectTransform.gameObject);
            line = null;
        }
        public static void Destroy(VectorLine[] lines)
        {
            if (lines == null) return;
            for (int i = 0; i < lines.Length; i++) Destroy(ref lines[i]);
        }
    }
}
