namespace Autodesk.Gis.ObjectModels.SymbolDefinition
{
    /// <summary>
    /// Where a text or image stands relative to its insertion point.
    /// </summary>
    public enum Justification
    {
        BottomLeft,
        BottomRight,
        Center,
        TopLeft,
        TopRight
    }
}
