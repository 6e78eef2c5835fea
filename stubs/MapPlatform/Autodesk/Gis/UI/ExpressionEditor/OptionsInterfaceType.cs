// Stand-in for the map platform's expression editor options: parts of the editor shown or switched on.
namespace Autodesk.Gis.UI.ExpressionEditor
{
    [System.Flags]
    public enum OptionsInterfaceType
    {
        None = 0,
        GroupByInterface = 1,
        AggregateInterface = 2,
        ExpressionExtendedOptions = 4,
        AccountForInvalidChars = 8,
        HideOptionsButton = 16
    }
}
