/*
 * Handler signature for map coordinate system changes, given the old system, then the new one.
 */
namespace Autodesk.Gis.Map.DataConnect.UI.Events
{
    public delegate void MapCoordinateSystemChangedEventHandler(string strOldCS, string strNewCS);
}
