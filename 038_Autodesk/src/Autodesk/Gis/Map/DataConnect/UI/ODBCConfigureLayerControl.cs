namespace Autodesk.Gis.Map.DataConnect.UI
{
    /// <summary>
    /// The ODBC layer configuration page: the one class that the layer draws, as the generic page shows it.
    /// </summary>
    public class ODBCConfigureLayerControl : GenericConfigureLayerControl
    {
    }
}
