/*
 * Declares a single method for switching an implementer between read-only and editable.
 */
using Autodesk.Gis.Map.Survey.UI.Utils;

namespace Autodesk.Gis.Map.Survey.UI.Utils
{
    public interface ISurveyBase
    {
        void SetReadOnlyObject(bool isReadOnly);
    }
}
