/*
 * Four coordinate system choices; None is the zero value, so any unset field or default holds it.
 */
namespace Autodesk.Gis.Map.Survey.UI.Utils
{
    enum CoordinateSystemType
    {
        None,
        LastUsed,
        DWG,
        DataStore,
    }
}
