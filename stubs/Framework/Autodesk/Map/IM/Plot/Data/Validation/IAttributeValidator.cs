// Stand-in for the framework's validator of a plot entity's attributes.
namespace Autodesk.Map.IM.Plot.Data.Validation
{
    public interface IAttributeValidator
    {
    }
}
