// Stand-in for the map platform's expression editor check states.
namespace Autodesk.Gis.UI.ExpressionEditor
{
    public enum ValidateReturnType
    {
        ReturnType_NoError,
        ReturnType_Error,
        Success = ReturnType_NoError,
        Error = ReturnType_Error
    }
}
