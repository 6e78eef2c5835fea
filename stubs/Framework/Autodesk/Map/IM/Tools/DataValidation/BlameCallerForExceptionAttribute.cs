// Stand-in for BlameCallerForExceptionAttribute.
namespace Autodesk.Map.IM.Tools.DataValidation
{
    public class BlameCallerForExceptionAttribute : System.Attribute
    {
    }
}
