// Stand-in for UnderlyingLayerValidationRuleAttribute.
namespace Autodesk.Map.IM.Tools.DataValidation
{
    public class UnderlyingLayerValidationRuleAttribute : System.Attribute
    {
    }
}
