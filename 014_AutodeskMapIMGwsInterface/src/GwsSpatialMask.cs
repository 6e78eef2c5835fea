using System.Collections.Generic;

namespace Autodesk.Map.IM.GwsInterface
{
  /// <summary>
  /// The spatial relation each feature class's features must have to the query area.
  /// </summary>
  public class GwsSpatialMask
  {
    /// <summary>The spatial relation operators of the data store.</summary>
    public enum SpatialOperation
    {
      Undefined,
      SDO_Disjoint,
      SDO_Equal,
      SDO_Contains,
      SDO_Crosses,
      SDO_Overlaps,
      SDO_Touch,
      SDO_Inside,
      SDO_CoverdBY,
      SDO_AnyInteract
    }

    private Dictionary<string, SpatialOperation> operations = new Dictionary<string, SpatialOperation>();

    /// <summary>
    /// The relate mask of the class's operation, e.g. "mask=TOUCH"; empty when the class has none.
    /// </summary>
    /// <summary>The relation that selections of the feature class test; Undefined tests none.</summary>
    public void SetSpatialOperation(string featureClassName, SpatialOperation operation)
    {
      operations[featureClassName] = operation;
    }

    public string GetSpatialRelateString(string featureClassName)
    {
      SpatialOperation operation;
      if (featureClassName == null || !operations.TryGetValue(featureClassName, out operation) || operation == SpatialOperation.Undefined)
      {
        return string.Empty;
      }
      return "mask=" + operation.ToString().Substring(4).ToUpperInvariant();
    }
  }
}
