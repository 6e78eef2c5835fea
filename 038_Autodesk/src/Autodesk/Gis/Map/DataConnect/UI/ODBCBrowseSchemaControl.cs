namespace Autodesk.Gis.Map.DataConnect.UI
{
    /// <summary>
    /// The ODBC browse page: the source's classes to add to the map, as the generic page shows them.
    /// </summary>
    public class ODBCBrowseSchemaControl : GenericBrowseSchemaControl
    {
    }
}
