// Stand-in for the survey module's display unit categories: the main unit and the unit of parts (e.g. millimetres beside metres).
namespace Autodesk.Map.IM.Modules.Survey.API.DataLayer
{
    public enum SurveyUnitCategory
    {
        MainDisplay = 0,
        PartDisplay = 1
    }
}
