namespace Autodesk.Gis.Map.DataConnect.UI.Events
{
    /// <summary>
    /// Raised by the palette when the map's coordinate system changes; the browse pages listen to it.
    /// </summary>
    public interface IMapCoordinateSystemChangedEvent
    {
        event MapCoordinateSystemChangedEventHandler OnMapCoordinateSystemChanged;
    }
}
