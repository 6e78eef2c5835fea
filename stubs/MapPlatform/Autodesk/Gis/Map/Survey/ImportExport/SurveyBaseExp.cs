// Stand-in for the map platform's survey export object: the base of the objects an export tree shows.
namespace Autodesk.Gis.Map.Survey.ImportExport
{
    public class SurveyBaseExp
    {
    }
}
