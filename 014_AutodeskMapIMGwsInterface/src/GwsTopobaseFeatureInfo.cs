/*
 * Immutable description of one feature: its id, feature class name and type, data store connection
 * and map layer name, all fixed at construction.
 */
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Map;
using static Autodesk.Map.IM.Map.MapInterface;
using Autodesk.Map.IM.PlaneGeometry;

#nullable disable
namespace Autodesk.Map.IM.GwsInterface;

public class GwsTopobaseFeatureInfo
{
  private long _fid;
  private string _featureClassName;
  private GwsDataStoreConnection _dataStoreConnection;
  private Autodesk.Map.IM.Data.FeatureClassType _featureClassType;
  private string _mapLayerName;

  public long Fid => this._fid;

  public string FeatureClassName => this._featureClassName;

  public GwsDataStoreConnection DataStoreConnection => this._dataStoreConnection;

  public Autodesk.Map.IM.Data.FeatureClassType FeatureClassType => this._featureClassType;

  /// <summary>
  /// Backed by the constructor's _mapLayerName argument.
  /// </summary>
  public string Map3DLayerName => this._mapLayerName;

  internal GwsTopobaseFeatureInfo(
    long fid,
    string featureClassName,
    GwsDataStoreConnection dataStoreConnection,
    string featureClassType,
    string _mapLayerName)
  {
    this._fid = fid;
    this._featureClassName = featureClassName;
    this._dataStoreConnection = dataStoreConnection;
    // The class type arrives as text and is converted once here through
    // FeatureClass.GetFeatureClassType, so the property never parses it again.
    this._featureClassType = FeatureClass.GetFeatureClassType(featureClassType);
    this._mapLayerName = _mapLayerName;
  }
}
