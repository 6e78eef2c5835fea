/*
 * Drives interactive point, line and polygon digitizing on the current map through the
 * AcMapEditingService singleton and turns its return codes into map prompt results. Each Digitize
 * call goes through DigitizeWorker, which resolves a layer with the replaceable GetLayer delegate
 * and lets DigitizeDataRequested subscribers swap the layer definition or seed properties. It then
 * runs the acquisition and reads the geometry back from the same property collection. The
 * stylization layer name set by the SetStylizationLayer overloads is shared state read by the
 * layer finders. Four editing service events are subscribed in the constructor, relayed with this
 * instance as sender, and unsubscribed by Dispose.
 */
using System;
using Autodesk.Gis.Map.Platform;
using Autodesk.Gis.Map.Platform.Internal;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Data.DAL;
using Autodesk.Map.IM.Data.DAL.Schema;
using Autodesk.Map.IM.Graphic;
using Autodesk.Map.IM.Map;
using Autodesk.Map.IM.Map.MapServices;
using Autodesk.Map.IM.Map.MapServices.DigitizeService;
using Autodesk.Map.IM.Map.PromptResults;
using Autodesk.Map.IM.Services;
using Autodesk.Map.IM.MapConnector.MapInterfaceService;
using JetBrains.Annotations;
using OSGeo.MapGuide;

namespace Autodesk.Map.IM.MapConnector.ICEDigitizeService;

public partial class ICEDigitize : IAdvancedDigitizeService
{

    #region Declarations
    /// <summary>
    /// Strategy that maps a connection and feature class name to a current-map layer; GetLayer
    /// holds it so callers can swap the lookup, and SetDefaultLayerFinder restores
    /// GetLayerFromSetName.
    /// </summary>
    public delegate AcMapLayer LayerFinder(TBConnection conn, string featureClassName);
    public LayerFinder GetLayer;
    /// <summary>
    /// Obtained once from GetInstance; this same instance is used for subscribing, unsubscribing
    /// and every acquisition.
    /// </summary>
    readonly AcMapEditingService EditingService;
    /// <summary>
    /// Name of the current-map layer used for stylized acquisition; when it is null or empty,
    /// GetLayerFromSetName returns null.
    /// </summary>
    private string stylizationLayerName;
    private MapGWSInterface mapInterface;
    private Autodesk.Map.IM.Forms.Application application;
    /// <summary>
    /// Layer last chosen by DigitizeWorker, null when that acquisition ran unstylized.
    /// </summary>
    private AcMapLayer? stylizationLayer = null;
    /// <summary>
    /// Replaced by a fresh instance on each DigitizeWorker call, so Properties reflects the latest
    /// digitize request.
    /// </summary>
    private DigitizeDataRequestedEventArgs DigitizeParameters = null;

    public event EventHandler<DigitizeDataRequestedEventArgs> DigitizeDataRequested;
    #endregion delcarations

    public ICEDigitize(Autodesk.Map.IM.Forms.Application application)
    {
        this.application = application;
        GetLayer = new LayerFinder(GetLayerFromSetName);
        EditingService = AcMapEditingService.GetInstance();
        // The instance stays subscribed to the editing service events until Dispose removes the
        // handlers.
        RegisterEditingDigitizeEvents();
    }

    public void SetDefaultLayerFinder()
    {
        GetLayer = new LayerFinder(GetLayerFromSetName);
    }

    /// <summary>
    /// Sets the stylization layer based on what the FeatureClass is for.
    /// </summary>
    /// <param name="featureClass"></param>
    /// <exception cref="NullReferenceException"></exception>
    /// <exception cref="TableNotFoundException"></exception>
    public void SetStylizationLayer([NotNull] FeatureClass featureClass)
    {
        if (featureClass == null)
            throw new NullReferenceException();

        ISchemaInfo schemaInfo = featureClass.Connection.GetSchemaInfo();
        ITable table;
        if (!schemaInfo.TryGetTable(featureClass.Name, out table))
            throw new TableNotFoundException(featureClass.Name);

        // For a view, its own name is taken only if a layer of that name exists; for a base table,
        // the first dependent view or synonym that is a feature class view with a matching layer
        // wins. If nothing matches, the previous name stays unchanged.
        MgLayerCollection? layers = AcMapMap.GetCurrentMap().GetLayers();
        if (table.IsView)
        {
            if (layers.Contains(table.Name))
            {
                stylizationLayerName = table.Name;
            }
        }
        else
        {
            foreach (ITable fcView in table.DependentViewsAndSynonyms)
            {
                // make sure that we are dealing with FeatureClass types, rather than just tables
                FeatureClass view = featureClass.Connection.FeatureClasses[fcView.Name];
                // The FeatureClasses lookup result is checked for null so dependents that are
                // plain tables are skipped.
                if (view != null && fcView.IsView && layers.Contains(fcView.Name))
                {
                    stylizationLayerName = fcView.Name;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Sets the name of the stylization layer.
    /// </summary>
    /// <param name="styleLayer"></param>
    public void SetStylizationLayer(string styleLayer)
    {
        stylizationLayerName = styleLayer;
    }

    /// <summary>
    /// Resets the stylization layer name.
    /// </summary>
    public void ResetStylizationLayer()
    {
        // An empty name makes GetLayerFromSetName return null and makes GetLayerFromClassName go
        // straight to its schema and feature class lookups.
        stylizationLayerName = string.Empty;
    }

    #region Digitize Functions

    [NotNull]
    public PointResult DigitizePoint(int connectionHandle, string prompt, string featureTableName, int noDimensions)
    {
        PointResult results = new PointResult();

        Geometry? geom = null;
        var digitizeStatus = DigitizeWorker(connectionHandle, featureTableName, AcMapEditingService.MapActionTypes.Point, prompt, noDimensions, ref geom);

        // Success counts only when a geometry came back; a Success code with null geometry falls
        // through to Error, and NoActiveMap is reported as an invalid parameter failure.
        if (digitizeStatus == AcMapEditingService.DigitizeReturnCodes.Success
           && geom != null)
        {
            results.Point = geom as Point;
            results.MapPromptStatus = MapPromptStatus.Success;
        }
        else if (digitizeStatus == AcMapEditingService.DigitizeReturnCodes.Cancelled)
            results.MapPromptStatus = MapPromptStatus.Cancel;

        else if (digitizeStatus == AcMapEditingService.DigitizeReturnCodes.NoActiveMap)
            results.MapPromptStatus = MapPromptStatus.InvalidParameterFailure;
        else
            results.MapPromptStatus = MapPromptStatus.Error;

        return results;
    }

    [NotNull]
    public LineResult DigitizeLineString(int connectionHandle, string prompt, string featureTableName,
        int noDimensions, bool onlyOne)
    {
        LineResult results = new LineResult();

        Geometry? geom = null;

        var digitizeStatus = DigitizeWorker(connectionHandle, featureTableName, AcMapEditingService.MapActionTypes.LineString, prompt, noDimensions, ref geom);

        // Same status mapping as DigitizePoint, with the geometry cast to LineString.
        if (digitizeStatus == AcMapEditingService.DigitizeReturnCodes.Success
           && geom != null)
        {
            results.Line = geom as LineString;
            results.MapPromptStatus = MapPromptStatus.Success;
        }
        else if (digitizeStatus == AcMapEditingService.DigitizeReturnCodes.Cancelled)
            results.MapPromptStatus = MapPromptStatus.Cancel;

        else if (digitizeStatus == AcMapEditingService.DigitizeReturnCodes.NoActiveMap)
            results.MapPromptStatus = MapPromptStatus.InvalidParameterFailure;
        else
            results.MapPromptStatus = MapPromptStatus.Error;

        return results;
    }

    [NotNull]
    public PolygonResult DigitizePolygon(int connectionHandle, string prompt, string featureTableName, int noDimensions, bool onlyOne)
    {
        PolygonResult results = new PolygonResult();

        Geometry? geom = null;

        var digitizeStatus = DigitizeWorker(connectionHandle, featureTableName, AcMapEditingService.MapActionTypes.Polygon, prompt, noDimensions, ref geom);

        // Same status mapping as DigitizePoint, with the geometry cast to Polygon.
        if (digitizeStatus == AcMapEditingService.DigitizeReturnCodes.Success
           && geom != null)
        {
            results.Polygon = geom as Polygon;
            results.MapPromptStatus = MapPromptStatus.Success;
        }
        else if (digitizeStatus == AcMapEditingService.DigitizeReturnCodes.Cancelled)
            results.MapPromptStatus = MapPromptStatus.Cancel;
        else if (digitizeStatus == AcMapEditingService.DigitizeReturnCodes.NoActiveMap)
            results.MapPromptStatus = MapPromptStatus.InvalidParameterFailure;
        else
            results.MapPromptStatus = MapPromptStatus.Error;

        return results;
    }

    /// <summary>
    /// True when the current GetLayer delegate finds a layer; with the default finder that means a
    /// stylization layer name is set and present in the current map.
    /// </summary>
    public bool CanExecute([CanBeNull] TBConnection tbConnection, [NotNull] string featureTableName)
    {
        return null != GetLayer(tbConnection, featureTableName);
    }

    public bool CanExecute([NotNull] FeatureClass featureClass)
    {
        return true;
    }

    public AcMapEditingService.DigitizeReturnCodes DigitizeWorker(
        int connectionHandle, string featureTableName,
        AcMapEditingService.MapActionTypes geomType,
        string prompt, int noDimensions, ref Geometry? geom)
    {
        // The handler list is copied to a local first so an unsubscribe on another thread cannot
        // null it between the check and the call.
        EventHandler<DigitizeDataRequestedEventArgs>? eh = DigitizeDataRequested;
        // A new args object per call clears any earlier layer id and starts with an empty property
        // collection.
        this.DigitizeParameters = new DigitizeDataRequestedEventArgs();

        AcMapFeatureAcquisitionOptions options = new AcMapFeatureAcquisitionOptions();
        // Z is requested for three or more dimensions; arcs stay on only if the default allows
        // them and noDimensions is not 3, e.g. 2 keeps the default while 3 disables arcs.
        options.SetHasZ(noDimensions > 2);
        // Do not do arcs for 3D lines
        options.SetAllowArcs(options.GetAllowArcs() && noDimensions != 3);
        options.AllowPolygonInnerRings = false;

        // MapInterface throws ServiceNotRegisteredException when the map interface service is not
        // registered.
        TBConnection conn = MapInterface.GetTBConnection(connectionHandle);
        AcMapLayer? layer = GetLayer(conn, featureTableName);

        MgResourceIdentifier? layerDefinition = null;
        if (layer != null)
            layerDefinition = new MgResourceIdentifier(layer.GetLayerDefinition().ToString());

        DigitizeParameters.LayerDefResourceID = layerDefinition;

        if (eh != null)
            eh(this, DigitizeParameters);

        // If a subscriber assigned a different identifier, the layer is looked up again by that
        // identifier; setting it to null forces unstylized acquisition, and an identifier with no
        // layer in the current map throws NoMapLayerAvailableException.
        if (DigitizeParameters.LayerDefResourceID != layerDefinition)
        {

            if (null != DigitizeParameters.LayerDefResourceID)
            {
                // Get the map layer based upon its layer definition resource id
                layer = GetLayerFromLayerDefinitionResourceId(DigitizeParameters.LayerDefResourceID);
                if (layer == null)
                    throw new NoMapLayerAvailableException();
            }
            else
                layer = null;
        }
        // Stylized acquisition is requested exactly when a layer was resolved, and that layer is
        // published through StylizationLayer before acquisition starts.
        options.SetAcquireStylized(!(null == layer));
        StylizationLayer = layer;
        AcMapEditingService.DigitizeReturnCodes ret;
        // An unrecognised geometry type skips acquisition and returns Invalid, leaving geom
        // untouched.
        switch (geomType)
        {
            case AcMapEditingService.MapActionTypes.Point:
                {
                    // The collection passed here is the one subscribers could seed, and it is read
                    // back below for the geometry.
                    ret = (AcMapEditingService.DigitizeReturnCodes)EditingService.AcquirePoint(layer, this.DigitizeParameters.Properties, prompt, options);
                    break;
                }
            case AcMapEditingService.MapActionTypes.LineString:
                {
                    ret = (AcMapEditingService.DigitizeReturnCodes)EditingService.AcquireLineString(layer, this.DigitizeParameters.Properties, prompt, options);
                    break;
                }
            case AcMapEditingService.MapActionTypes.Polygon:
                {
                    ret = (AcMapEditingService.DigitizeReturnCodes)EditingService.AcquirePolygon(layer, this.DigitizeParameters.Properties, prompt, options);
                    break;
                }
            default:
                ret = AcMapEditingService.DigitizeReturnCodes.Invalid;
                break;
        }
        // geom is written only on success; any other code leaves the caller's value, which the
        // Digitize methods pass in as null.
        if (ret == AcMapEditingService.DigitizeReturnCodes.Success)
        {
            geom = GetGeometryfromMgProperties(this.DigitizeParameters.Properties);
        }
        return ret;
    }

    #endregion Digitize Functions

    #region Properties

    /// <summary>
    /// Gets or sets the properties
    /// </summary>
    public MgPropertyCollection? Properties
    {
        get
        {
            // Null only until the first digitize call or setter use; afterwards it returns the
            // collection of the latest request.
            if (DigitizeParameters != null)
                return DigitizeParameters.Properties;
            return null;
        }
        set
        {
            // The args object is created on demand here, but the next DigitizeWorker call replaces
            // it, so a collection set here does not carry into a later digitize.
            if (DigitizeParameters == null)
                DigitizeParameters = new DigitizeDataRequestedEventArgs();
            DigitizeParameters.Properties = value;
        }
    }

    /// <summary>
    /// Gets or sets the stylization layer
    /// </summary>
    public AcMapLayer? StylizationLayer
    {
        get
        {
            return stylizationLayer;
        }
        set
        {
            stylizationLayer = value;
        }
    }

    /// <summary>
    /// Gets the stylization layer name
    /// </summary>
    public string StylizationName
    {
        get
        {
            return stylizationLayerName;
        }
    }

    #endregion Properties

    #region IService Members

    #region IService Members

    /// <summary>
    /// Reports no compatibility with any other service.
    /// </summary>
    public bool IsCompatible(IService service)
    {
        return false;
    }

    #endregion IService Members

    /// <summary>
    /// Registers any required services with the 
    /// Auotodesk MapGuide Server Connection.
    /// </summary>
    public void RegisterRequiredServices()
    {
        //Does nothing.
    }

    #endregion IService Members

    #region IDisposable Members

    /// <summary>
    /// Detaches the four editing service handlers added in the constructor.
    /// </summary>
    public void Dispose()
    {
        UnRegisterEditingDigitizeEvents();
    }

    #endregion IDisposable Members

    /// <summary>
    /// Tries three lookups in order: the stylization layer name if set and present, then a layer
    /// named after the schema table for featureClassName, then the first layer whose feature class
    /// name after the first colon equals featureClassName ignoring case.
    /// </summary>
    internal AcMapLayer? GetLayerFromClassName(TBConnection conn, string featureClassName)
    {
        MgLayerCollection? layers = AcMapMap.GetCurrentMap().GetLayers();
        if (!string.IsNullOrEmpty(stylizationLayerName) && layers.Contains(stylizationLayerName))
            return layers.GetItem(stylizationLayerName) as AcMapLayer;

        ISchemaInfo schemaInfo = conn.GetSchemaInfo();
        ITable table;
        if (schemaInfo.TryGetTable(featureClassName, out table) && table != null && layers.Contains(table.Name))
        {
            return layers.GetItem(table.Name) as AcMapLayer;
        }
        foreach (AcMapLayer layer in ((MgMapBase)AcMapMap.GetCurrentMap()).GetLayers())
        {
            // IndexOf returns -1 when there is no colon, so Substring(0) keeps the whole name;
            // "Schema:Pipe" becomes "Pipe" and matches "pipe".
            string fc = layer.FeatureClassName.Substring(layer.FeatureClassName.IndexOf(":") + 1);
            if (string.Equals(featureClassName, fc, StringComparison.InvariantCultureIgnoreCase))
            {
                return layer;
            }
        }
        return null;
    }

    /// <summary>
    /// Default GetLayer strategy: ignores both arguments and returns the layer named by
    /// stylizationLayerName, or null when the name is empty or absent from the current map.
    /// </summary>
    internal AcMapLayer? GetLayerFromSetName(TBConnection conn, string featureClassName)
    {
        if (!string.IsNullOrEmpty(stylizationLayerName))
        {
            MgLayerCollection? layers = AcMapMap.GetCurrentMap().GetLayers();
            if (layers.Contains(stylizationLayerName))
                return layers.GetItem(stylizationLayerName) as AcMapLayer;
        }
        return null;
    }

    /// <summary>
    /// Returns the first current-map layer whose definition names the same resource, or null.
    /// </summary>
    internal AcMapLayer? GetLayerFromLayerDefinitionResourceId(MgResourceIdentifier layerDefinitionResourceId)
    {
        MgLayerCollection? layers = AcMapMap.GetCurrentMap().GetLayers();
        foreach (AcMapLayer layer in layers)
        {
            // Compared by string form, so two distinct identifier objects naming the same resource
            // match.
            if (layer.LayerDefinition.ToString() == layerDefinitionResourceId.ToString())
                return layer;
        }
        return null;
    }

    // returns the MapGWSInterface 
    internal MapGWSInterface MapInterface
    {
        get
        {
            // Resolved lazily on first use and cached; a registered service of another type throws
            // ServiceNotRegisteredException, while a MapInterface of another type caches null and
            // is looked up again on the next access.
            if (null == mapInterface)
            {
                MapGwsInterfaceService mapInterfaceService = this.application.Services.GetService(typeof(Autodesk.Map.IM.MapConnector.MapInterfaceService.MapGwsInterfaceService)) as Autodesk.Map.IM.MapConnector.MapInterfaceService.MapGwsInterfaceService;
                if (mapInterfaceService == null)
                    throw new ServiceNotRegisteredException();

                mapInterface = mapInterfaceService.MapInterface as MapGWSInterface;
            }
            return mapInterface;
        }
    }

    private void RegisterEditingDigitizeEvents()
    {
        // Named handler methods let the matching -= calls in UnRegisterEditingDigitizeEvents
        // remove exactly these subscriptions.
        this.EditingService.FeatureToBeDigitized += EditingService_FeatureToBeDigitized;
        this.EditingService.FeatureDigitized += EditingService_FeatureDigitized;
        this.EditingService.FeatureDigitizeCanceled += EditingService_FeatureDigitizeCanceled;
        this.EditingService.FeatureDigitizeUpdated += EditingService_FeatureDigitizeUpdated;
    }

    private void UnRegisterEditingDigitizeEvents()
    {
        this.EditingService.FeatureToBeDigitized -= EditingService_FeatureToBeDigitized;
        this.EditingService.FeatureDigitized -= EditingService_FeatureDigitized;
        this.EditingService.FeatureDigitizeCanceled -= EditingService_FeatureDigitizeCanceled;
        this.EditingService.FeatureDigitizeUpdated -= EditingService_FeatureDigitizeUpdated;
    }

    /// <summary>
    /// Relays of the editing service events, raised with this instance as sender and the original
    /// args.
    /// </summary>
    public event EventHandler<AcMapEditingEventArgs> FeatureToBeDigitized;

    public event EventHandler<AcMapEditingEventArgs> FeatureDigitized;

    public event EventHandler<AcMapEditingEventArgs> FeatureDigitizeCanceled;

    public event EventHandler<AcMapEditingEventArgs> FeatureDigitizeUpdated;


    private void EditingService_FeatureToBeDigitized(object sender, AcMapEditingEventArgs args)
    {
        // Copied to a local before the null check, as in the other relays, so an unsubscribe
        // between check and call cannot cause a null invocation.
        EventHandler<AcMapEditingEventArgs>? featureToBeDigitized = this.FeatureToBeDigitized;
        if (featureToBeDigitized != null)
            featureToBeDigitized(this, args);
    }

    private void EditingService_FeatureDigitized(object sender, AcMapEditingEventArgs args)
    {
        EventHandler<AcMapEditingEventArgs> featureDigitized = this.FeatureDigitized;
        if (featureDigitized != null)
            featureDigitized(this, args);

    }

    private void EditingService_FeatureDigitizeCanceled(object sender, AcMapEditingEventArgs args)
    {
        EventHandler<AcMapEditingEventArgs>? featureDigitizedCanceled = this.FeatureDigitizeCanceled;
        if (featureDigitizedCanceled != null)
            featureDigitizedCanceled(this, args);
    }

    private void EditingService_FeatureDigitizeUpdated(object sender, AcMapEditingEventArgs args)
    {
        EventHandler<AcMapEditingEventArgs>? featureDigitizedUpdated = this.FeatureDigitizeUpdated;
        if (featureDigitizedUpdated != null)
            featureDigitizedUpdated(this, args);
    }
}
