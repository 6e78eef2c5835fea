namespace Autodesk.Gis.Map.DataConnect.UI
{
    /// <summary>
    /// The raster connection page: a connection name and the image file or folder, as the SDF page asks them.
    /// </summary>
    public class RFPConnectionControl : SDFConnectionControl
    {
    }
}
