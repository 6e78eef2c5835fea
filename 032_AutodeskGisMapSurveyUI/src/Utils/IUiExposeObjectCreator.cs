/*
 * Contract for producing a SurveyBaseExp from any object passed in as baseObject.
 */
using Autodesk.Gis.Map.Survey.ImportExport;

namespace Autodesk.Gis.Map.Survey.UI.Utils
{
    public interface IUiExposeObjectCreator
    {
         SurveyBaseExp GenerateUiObject(object baseObject);
    }
}
