/// <summary>
/// The label kinds that GameManager.addLabel(int) styles, for the callers that name them:
/// vertex labels are kind 1 (as GameManager gives a new vertex), vertex-load labels kind 3.
/// </summary>
public static class UI_Label_Type
{
    public const int VertexLabel = 1;
    public const int VertexLoadLabel = 3;
}
