// Stand-in for RangeDoubleValidationRuleAttribute.
namespace Autodesk.Map.IM.Tools.DataValidation
{
    public class RangeDoubleValidationRuleAttribute : System.Attribute
    {
    }
}
