/*
 * Data holder for a spatial context: name, description, coordinate system as a code and as WKT,
 * vertical system, extent type, raw extent bytes, tolerances and an active flag. It also defines
 * the coordinate-system kind used by RasterFileItem's override type.
 */
namespace Autodesk.Gis.Map.DataConnect.UI;

using Microsoft.VisualBasic.CompilerServices;
using OSGeo.MapGuide;


public class SpatialContextInfo {
    
    public string Name;
    
    public string Description;
    
    public string CoordinateSystem;
    
    public string CoordinateSystemWkt;
    
    public string VerticalCoordinateSystem;
    
    public FdoSpatialContextExtentType ExtentType;
    
    public byte[] Extent;
    
    public double XYTolerance;
    
    public double ZTolerance;
    
    public bool IsActive;
    
    /// <summary>
    /// Fields keep their language defaults, so strings are null here but empty with the other
    /// constructor.
    /// </summary>
    protected SpatialContextInfo() {
    }
    
    public SpatialContextInfo(string name, string description) {
        this.Name = name;
        this.Description = description;
        this.CoordinateSystem = string.Empty;
        this.CoordinateSystemWkt = string.Empty;
        this.VerticalCoordinateSystem = string.Empty;
        this.ExtentType = default(FdoSpatialContextExtentType);
        this.Extent = null;
        this.XYTolerance = 0;
        this.ZTolerance = 0;
        this.IsActive = false;
    }
    
    /// <summary>
    /// Default, Wkt and Mentor map to 0, 1 and 2.
    /// </summary>
    public enum CoordinateSystemType : int {
        
        Default = 0,
        
        Wkt = 1,
        
        Mentor = 2,
    }
}
