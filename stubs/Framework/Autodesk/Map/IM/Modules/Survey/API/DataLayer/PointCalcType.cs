// Stand-in for the survey module's calculation kinds of a field point's position and height.
namespace Autodesk.Map.IM.Modules.Survey.API.DataLayer
{
    public enum PointCalcType : long
    {
        NewPoint = 1,
        FixPoint = 2
    }
}
