namespace Autodesk.Gis.ObjectModels.SymbolDefinition
{
    /// <summary>
    /// The type of a symbol parameter's value.
    /// </summary>
    public enum DataType
    {
        String,
        Boolean,
        Double
    }
}
