// Stand-in for PointNumbers.
namespace Autodesk.Map.IM.Modules.Survey.API.BusinessLayer
{
    public class PointNumbers
    {
    }
}
