// Stand-in for the survey module's field point kinds; the numbers match the import API's PointType.
namespace Autodesk.Map.IM.Modules.Survey.API
{
    public enum SurveyPointType : long
    {
        TpOrigin = 1
    }
}
