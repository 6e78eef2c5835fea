// Stand-in for the framework's factory of plot attribute validators.
namespace Autodesk.Map.IM.Plot.Data.Validation
{
    public class ValidatorFactory
    {
    }
}
