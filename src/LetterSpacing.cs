/*
 * Moves each character of the Text on this object sideways in the mesh to widen or narrow the gaps
 * between letters. ModifyMesh reads the triangle stream and splits the text into lines at '\n'. It
 * shifts every glyph's six vertices by a step scaled to the font size, and pulls each line back to
 * match its horizontal alignment. It then replaces the mesh with the shifted stream.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

[AddComponentMenu("UI/Effects/Letter Spacing", 14)]
public class LetterSpacing : BaseMeshEffect
{
  /// <summary>
  /// Spacing is given in hundredths of the font size per character. A value of 10 with a 20-point
  /// font adds 2 units between neighbouring glyphs.
  /// </summary>
  [SerializeField]
  private float m_spacing;

  protected LetterSpacing()
  { }

  public float spacing
  {
    get { return m_spacing; }
    set
    {
      // An unchanged value skips the rebuild; otherwise marking vertices dirty makes the graphic
      // run ModifyMesh again.
      if (m_spacing == value)
        return;
      m_spacing = value;

      if (graphic != null)
        graphic.SetVerticesDirty();
    }
  }

  public override void ModifyMesh(VertexHelper vh)
  {
    if (!IsActive())
      return;

    List<UIVertex> verts = new List<UIVertex>();
    vh.GetUIVertexStream(verts);

    Text t = GetComponent<Text>();
    if (t == null)
    {
      Debug.LogWarning("LetterSpacing: Missing Text component");
      return;
    }
    string[] lines = t.text.Split('\n');


    Vector3 letterOffset;
    float extraSpacing = this.spacing * t.fontSize / 100;
    float alignOffset = 0f;
    int lineStart = 0;
    switch (t.alignment)
    {
      case TextAnchor.UpperLeft:
      case TextAnchor.MiddleLeft:
      case TextAnchor.LowerLeft:
        alignOffset = 0f;
        break;
      case TextAnchor.UpperCenter:
      case TextAnchor.MiddleCenter:
      case TextAnchor.LowerCenter:
        alignOffset = 0.5f;
        break;
      case TextAnchor.UpperRight:
      case TextAnchor.MiddleRight:
      case TextAnchor.LowerRight:
        alignOffset = 1f;
        break;
    }
    // lineStart counts character slots across the whole text. It takes each line's characters plus
    // one extra slot after every line, so the next line is read from just past the newline's slot.
    for (int line = 0; line < lines.Length; line++)
    {
      // The line is pulled back by its share of the added width. For example, five characters with
      // step 2, centred, give (5-1)*2*0.5 = 4, so the offsets run -4, -2, 0, 2, 4 and the line
      // stays centred. Left alignment pulls back 0; right alignment pulls back the full 8.
      string s = lines[line];
      // Modify positions
      float alingmentModifier = (s.Length - 1) * extraSpacing * alignOffset;
      for (int i = 0; i < s.Length; i++)
      {
        //index of vertices
        int index = lineStart * 6;
        // Each character owns six consecutive vertices (two triangles), so slot n starts at index
        // n*6.
        int index2 = lineStart * 6 + 1;
        int index3 = lineStart * 6 + 2;
        int index4 = lineStart * 6 + 3;
        int index5 = lineStart * 6 + 4;
        int index6 = lineStart * 6 + 5;

        // Stops once the stream runs out, for example at the end of text whose characters emit no
        // quads; the vertices shifted so far are still written back.
        if (index4 > verts.Count - 1)
        {
          break;
        }
        UIVertex vert1 = verts[index];
        UIVertex vert2 = verts[index2];
        UIVertex vert3 = verts[index3];
        UIVertex vert4 = verts[index4];
        UIVertex vert5 = verts[index5];
        UIVertex vert6 = verts[index6];

        letterOffset = Vector3.right * ((extraSpacing * i) - alingmentModifier);
        vert1.position += letterOffset;
        vert2.position += letterOffset;
        vert3.position += letterOffset;
        vert4.position += letterOffset;
        vert5.position += letterOffset;
        vert6.position += letterOffset;

        verts[index] = vert1;
        verts[index2] = vert2;
        verts[index3] = vert3;
        verts[index4] = vert4;
        verts[index5] = vert5;
        verts[index6] = vert6;

        lineStart++;
      }
      // one line more
      lineStart++;
    }
    // The whole stream is written back, including any vertices left unshifted after an early stop.
    vh.Clear();
    vh.AddUIVertexTriangleStream(verts);
    verts.Clear();
  }
}
