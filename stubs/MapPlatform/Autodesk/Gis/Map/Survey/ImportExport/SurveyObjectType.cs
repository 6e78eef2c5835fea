// Stand-in for the map platform's kinds of survey objects that an import tree holds.
namespace Autodesk.Gis.Map.Survey.ImportExport
{
    public enum SurveyObjectType
    {
    }
}
