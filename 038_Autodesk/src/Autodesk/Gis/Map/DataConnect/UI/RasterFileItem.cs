/*
 * Mutable record for a raster image source and its layer settings. GetMentorCSFromRFI reads
 * CoordinateSystemOverride first and falls back to the WKT of SpatialContextInfo.
 */
namespace Autodesk.Gis.Map.DataConnect.UI;



public class RasterFileItem {
    
    public string Name;
    
    public string Description;
    
    public string FullDescription;
    
    public string Extension;
    
    public SpatialContextInfo SpatialContextInfo;
    
    public string CoordinateSystemOverride;
    
    public SpatialContextInfo.CoordinateSystemType CoordinateSystemOverrideType;
    
    public string VerticalUnits;
    
    public int Order;
    
    public bool HasPosition;
    
    public bool CombineImages;
    
    public string LayerName;
    
    public string ClassPathName;
    
    public int IndexKey;
    
    public string LayerEPSGCode;
    
    public string LayerStyle;
    
    public string LayerFormat;
    
    public string LayerBackgroundColor;
    
    public bool Transparent;
    
    public bool IsAbstract;
    
    public string LayerOriginalName;
    
    /// <summary>
    /// Protected, so items are created through subclasses. Strings start empty rather than null,
    /// Order starts at -1, the override type at Mentor and the spatial context at null. IndexKey,
    /// Transparent and IsAbstract keep their defaults of 0 and false.
    /// </summary>
    protected RasterFileItem() {
        this.Name = string.Empty;
        this.Description = string.Empty;
        this.FullDescription = string.Empty;
        this.Extension = string.Empty;
        this.SpatialContextInfo = null;
        this.CoordinateSystemOverride = string.Empty;
        this.CoordinateSystemOverrideType = SpatialContextInfo.CoordinateSystemType.Mentor;
        this.VerticalUnits = string.Empty;
        this.Order = -1;
        this.HasPosition = false;
        this.CombineImages = false;
        this.LayerName = string.Empty;
        this.ClassPathName = string.Empty;
        this.LayerEPSGCode = string.Empty;
        this.LayerStyle = string.Empty;
        this.LayerFormat = string.Empty;
        this.LayerBackgroundColor = string.Empty;
        this.LayerOriginalName = string.Empty;
    }
}
