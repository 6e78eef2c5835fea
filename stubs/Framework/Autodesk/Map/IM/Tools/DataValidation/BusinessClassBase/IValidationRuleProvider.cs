// Stand-in for IValidationRuleProvider.
namespace Autodesk.Map.IM.Tools.DataValidation.BusinessClassBase
{
    public interface IValidationRuleProvider
    {
    }
}
