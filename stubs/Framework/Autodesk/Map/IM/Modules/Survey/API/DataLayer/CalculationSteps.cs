// Stand-in for CalculationSteps.
namespace Autodesk.Map.IM.Modules.Survey.API.DataLayer
{
    public enum CalculationSteps
    {
    }
}
