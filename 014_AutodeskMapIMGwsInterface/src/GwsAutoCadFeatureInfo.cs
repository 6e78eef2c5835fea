using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.Map.IM.GwsInterface
{
  /// <summary>
  /// The drawing side of a picked or found feature: the entity, its converted geometry and its
  /// attributes.
  /// </summary>
  public class GwsAutoCadFeatureInfo
  {
    private ObjectId autoCadObjectId;
    private GwsTopobaseGeometryAttributes geometryAttributes;

    internal GwsAutoCadFeatureInfo(ObjectId autoCadObjectId, GwsTopobaseGeometryAttributes geometryAttributes, Point3d? pickPoint = null)
    {
      this.autoCadObjectId = autoCadObjectId;
      this.geometryAttributes = geometryAttributes;
      PickPoint = pickPoint;
    }

    /// <summary>Where the entity was picked; null unless it was picked alone at a known point.</summary>
    public Point3d? PickPoint { get; }

    public ObjectId AutoCadObjectId
    {
      get { return autoCadObjectId; }
    }

    /// <summary>Null when the entity's kind has no geometry conversion.</summary>
    public Autodesk.Map.IM.Graphic.Geometry Geometry
    {
      get { return geometryAttributes.Geometry; }
    }

    public List<GwsAttribute> GwsAttributes
    {
      get { return geometryAttributes.GwsAttributes; }
    }
  }
}
