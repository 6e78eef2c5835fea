namespace Autodesk.Gis.ObjectModels.SymbolDefinition
{
    /// <summary>
    /// Base of the graphics a simple symbol draws. Their values are expressions: a number, a quoted string, or a
    /// parameter reference such as %NAME%.
    /// </summary>
    public abstract class GraphicBase : SymbolDefinitionObject
    {
    }
}
