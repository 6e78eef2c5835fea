// Stand-in for SurveySessions.
namespace Autodesk.Map.IM.Modules.Survey.API.DataLayer
{
    public class SurveySessions
    {
    }
}
