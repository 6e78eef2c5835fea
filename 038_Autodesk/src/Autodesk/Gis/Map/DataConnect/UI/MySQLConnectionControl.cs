namespace Autodesk.Gis.Map.DataConnect.UI
{
    /// <summary>
    /// The MySQL connection page: service, user, password and data store, as the PostGIS page asks them.
    /// </summary>
    public class MySQLConnectionControl : PostGISConnectionControl
    {
    }
}
