/*
 * Connects AutoCAD Map display and editing events to Topobase documents so that Topobase-backed
 * map layers behave like Topobase features. The constructor subscribes to editing-service and
 * document-manager events, and RegisterDocument hooks each drawing's map management service, which
 * in turn hooks each map's schema-editor and layer-initialized events. When a Topobase layer is
 * initialized, or its map first becomes current, the layer gets point orientation settings derived
 * from the connection's angle unit. Create-feature requests are routed to the TBDIGITIZE command
 * after choosing the feature class to digitize, which may involve view resolution and a user
 * prompt. Context-menu, schema-editor and editing/cloning queries are answered for Topobase
 * sources. All shared state lives in the per-database map-name dictionary and in the registered
 * documents and command sessions held by the owning FeatureServiceListener.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Data.Provider;
using Autodesk.Gis.Map.Platform;
using Autodesk.Gis.Map.Platform.Internal;
using OSGeo.MapGuide;
using Autodesk.Map.IM.Forms;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.Map.IM.Data.DAL.Schema;
using Autodesk.Map.IM.Data.DAL;
using Autodesk.Map.IM.Config;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.Map.IM.Forms.Desktop;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Map.IM.CommandRegistry.API;
using Autodesk.Map.IM.CommandRegistry.API.Util;
using Autodesk.Map.IM.CommandRegistry.API.Base;
using ManagedInternal;
using Autodesk.Map.IM.Tools.Extensions;
using Autodesk.Map.IM.Utilities;
using Autodesk.Map.IM.Utilities.App.Forms;
using Autodesk.Map.IM.ExceptionDialog;
using Dialog = Autodesk.Map.IM.ExceptionDialog.Dialog;
using JetBrains.Annotations;
using Autodesk.Map.IM.Data.UnitSupport;
using Autodesk.Map.IM.Forms.Base;
using System.Windows.Forms;
using Autodesk.Map.IM.Logging;
using Autodesk.Map.IM.Exception;
using Autodesk.Map.IM.Utilities.App.Util;
using Autodesk.Map.IM.FeatureServices.Topology;
using Autodesk.Map.IM.GeometryConverter;
using Autodesk.Map.IM.FeatureServices.Util;
using Autodesk.Map.IM.FeatureServices;
using Autodesk.AutoCAD.Runtime;
using System.Collections.Concurrent;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using Document = Autodesk.AutoCAD.ApplicationServices.Document;

namespace Autodesk.Map.IM.FeatureServiceListener
{
    /// <summary>
    /// Created by and bound to one FeatureServiceListener, whose AcMapEditingService, registered
    /// documents, command sessions and validation it uses throughout.
    /// </summary>
    class DisplayManagerHandler
    {
        /// <summary>
        /// The dictionary must exist before RegisterEvents runs, because registering the open
        /// documents adds one entry per database. Any exception from registration is swallowed, so
        /// construction always succeeds even if only some events were attached.
        /// </summary>
        internal DisplayManagerHandler(FeatureServiceListener featureServiceListener)
        {
            this.featureServiceListener = featureServiceListener;

            mapsInterrogatedForLayerOrientation = new Dictionary<Database, List<string>>();

            try
            {
                RegisterEvents();
            }
            catch (TypeInitializationException)
            {
            }
            catch (System.Exception)
            {
            }
        }

        #region DisplayHandleRegistration
        /// <summary>
        /// Owner that supplies the editing service, the list of open Topobase documents used to
        /// resolve feature sources, command sessions and feature class validation.
        /// </summary>
        private readonly FeatureServiceListener featureServiceListener;

        /// <summary>
        /// Per drawing database, the names of maps whose layers have already been given orientation
        /// settings by MapBecameCurrent. An entry is added when a document is registered and
        /// removed when it is unregistered, so the indexer throws for a database that was never
        /// registered; the callers catch and ignore that.
        /// </summary>
        private readonly Dictionary<Database, List<string>> mapsInterrogatedForLayerOrientation;

        /// <summary>
        /// Read through the owner on every access rather than cached, so it reflects whatever
        /// service the listener currently holds.
        /// </summary>
        public AcMapEditingService AcMapEditingService
        {
            get { return featureServiceListener.AcMapEditingService; }
        }

        /// <summary>
        /// Mirrors MapAdded by detaching the per-map handlers, then forgets the map name so that a
        /// map added later under the same name is interrogated again when it becomes current.
        /// </summary>
        private void MapRemoved(object sender, AcMapMappingEventArgs args)
        {
            AcMapMap map = args.Map;
            map.SchemaEditorOpening -= SchemaEditorOpening;
            map.LayerInitialized -= LayerInitializedHandler;
            try
            {
                // The display-management object id is used only to reach the owning Database,
                // which keys the dictionary.
                ObjectId mapDef = Autodesk.Gis.Map.Platform.Interop.AcMapDisplayManagementService.GetDMMapFromMap(map);

                // Any failure here, such as an unregistered database, is ignored; the handlers
                // were already detached before the try.
                if (mapsInterrogatedForLayerOrientation[mapDef.Database].Contains(map.Name))
                {
                    mapsInterrogatedForLayerOrientation[mapDef.Database].Remove(map.Name);
                }
            }
            catch (System.Exception) { }
        }

        /// <summary>
        /// Maps added after a document was registered get the same two handlers that
        /// RegisterDocument attaches to the maps that already exist.
        /// </summary>
        private void MapAdded(object sender, AcMapMappingEventArgs args)
        {
            AcMapMap map = args.Map;
            map.SchemaEditorOpening += SchemaEditorOpening;
            map.LayerInitialized += LayerInitializedHandler;
            
        }

        /// <summary>
        /// The first time a map becomes current in a registered database, every one of its layers
        /// is passed through LayerInitializedGuts. The name is recorded first, so later activations
        /// of the same map skip the work.
        /// </summary>
        private void MapBecameCurrent(object sender, AcMapMappingEventArgs args)
        {
            try
            {
                AcMapMap map = args.Map;
                ObjectId mapDef = Autodesk.Gis.Map.Platform.Interop.AcMapDisplayManagementService.GetDMMapFromMap(map);

                if (!mapsInterrogatedForLayerOrientation[mapDef.Database].Contains(map.Name))
                {
                    // The name is added before the layers are processed, so a failure part way
                    // through the loop still marks the map as done and it is not retried on the
                    // next activation.
                    mapsInterrogatedForLayerOrientation[mapDef.Database].Add(map.Name);

                    MgLayerCollection mapLayers = map.GetLayers();
                    foreach (MgLayerBase currLayer in mapLayers)
                    {
                        // A layer that is not an AcMapLayer is passed as null, which throws inside
                        // LayerInitializedGuts and is dropped there, because no document has been
                        // found yet to report it.
                        LayerInitializedGuts(currLayer as AcMapLayer, map);
                    }
                }
            }
            catch (System.Exception) { }
        }

        /// <summary>
        /// New drawings are registered with the same routine used for drawings open at start-up.
        /// </summary>
        private void DocumentCreated(object sender, DocumentCollectionEventArgs e)
        {
            RegisterDocument(e.Document, false);
        }

        /// <summary>
        /// Unregisters before the drawing goes away, while its database can still be reached.
        /// </summary>
        private void DocumentToBeDestroyed(object sender, DocumentCollectionEventArgs e)
        {
            RegisterDocument(e.Document, true);
        }

        /// <summary>
        /// For a Topobase feature source the built-in schema editor is never used: the event is
        /// either marked handled after Topobase Administrator was started, or canceled with a
        /// message. Other sources pass through untouched.
        /// </summary>
        private void SchemaEditorOpening(object sender, SchemaEditorOpeningEventArgs args)
        {
            MgResourceIdentifier fsID = args.GetFeatureSourceId();
            if (!fsID.IsTopobaseFeatureSource())
            {
                return;
            }

            if (TryOpenTBAdmin(args))
            {
                args.SetHandled();
                return;
            }

            args.SetCanceled(Properties.Resources.ErrorMessage_TopobaseSchemaHasToBeEditedUsingTopobaseAdministrator);
        }

        /// <summary>
        /// Name of the attribute a feature class must have before its layer gets orientation
        /// properties.
        /// </summary>
        internal const string NAME_POINT_ORIENTATION = "ORIENTATION";

        /// <summary>
        /// Resolves the layer's Topobase document and matching feature class, then sets rotation
        /// properties on the layer from the connection's angle unit. The layer is returned to
        /// unchanged if it is not a Topobase source, its document is not registered, no feature
        /// class matches, or the class has no ORIENTATION attribute.
        /// </summary>
        private void LayerInitializedGuts(AcMapLayer layer, AcMapMap map)
        {
            Forms.Document document = null;

            try
            {
                string fsID = layer.FeatureSourceId;
                MgResourceIdentifier mgResID = new MgResourceIdentifier(fsID);
                if (!mgResID.IsTopobaseFeatureSource())
                {
                    return;
                }

                //If we cannot find the document the layer is connected to, return
                if (!mgResID.TryGetTopobaseDocument(featureServiceListener.registeredDocuments, out document))
                {
                    return;
                }

                if (document == null)
                {
                    return;
                }
                // The match uses the layer's FDO class definition against the document connection,
                // so a layer on a class unknown to that connection is skipped.
                FeatureClass featureClass;
                if (!layer.GetClassDefinition().TryGetMatchingFeatureClass(document.Connection, out featureClass))
                {
                    return;
                }

                // The unit type falls into one of three cases. Arc minute and arc second give
                // DgsPoint10Ths, gon and natural grad give Grads, and every other unit, radian
                // included, gives Degrees.
                LayerExtensions.OrientationUnitType orientationUnits = LayerExtensions.OrientationUnitType.Degrees;
                LayerExtensions.OrientationDirection direction = LayerExtensions.OrientationDirection.Math;
                MeasuringUnit unit = featureClass.Connection.GetUnit(MeasuringUnitType.Angle);
                if (MeasuringUnit.LongitudinalArcMinute == unit || MeasuringUnit.LongitudinalArcSecond == unit)
                {
                    orientationUnits = LayerExtensions.OrientationUnitType.DgsPoint10Ths;
                }
                else if (MeasuringUnit.Gon == unit || MeasuringUnit.NaturalGrad == unit)
                {
                    orientationUnits = LayerExtensions.OrientationUnitType.Grads;
                }
                else
                {
                    orientationUnits = LayerExtensions.OrientationUnitType.Degrees;
                }
                // The direction is chosen independently of the unit type. Arc minute, gon and
                // radian count as Math, and all others as Compass. For example, gon gives Grads
                // with Math, natural grad gives Grads with Compass, radian gives Degrees with
                // Math, and degree gives Degrees with Compass.
                if (MeasuringUnit.LongitudinalArcMinute == unit
                    || MeasuringUnit.Gon == unit
                    || MeasuringUnit.Radian == unit)
                {
                    direction = LayerExtensions.OrientationDirection.Math;
                }
                else
                {
                    direction = LayerExtensions.OrientationDirection.Compass;
                }

                // The rotation offset is computed by BetweenAzimuths from the document default
                // direction and the math reference direction, with NaturalGrad and Degree as the
                // units passed to it. The enum values are passed as their integer codes.
                if (featureClass.Attributes.Contains(NAME_POINT_ORIENTATION))
                {
                    LayerExtensions.SetOrientationProperties(layer,
                        new AcMapLayerOrientationProperties(NAME_POINT_ORIENTATION,
                            (int)orientationUnits,
                            DocumentOrientation.DefaultDirection.Value
                            .BetweenAzimuths(MeasuringUnit.NaturalGrad,
                                    MathOrientation.ReferenceDirection.Value,
                                    MeasuringUnit.Degree),
                            (int)direction));
                }
            }
            catch (System.Exception ex)
            {
                // Errors are reported through the Topobase handler only once a document is known;
                // earlier failures are silently dropped.
                if (!ReferenceEquals(null, document))
                {
                    Forms.Extensions.HandleException(ex, document, null, CustomExceptionHandler);
                }
            }
        }

        /// <summary>
        /// Runs the orientation setup for the single layer named in the event, then disposes the
        /// layer object fetched from the collection. It does nothing if the name is not in the map
        /// or the layer is not an AcMapLayer, and any exception is swallowed.
        /// </summary>
        private void LayerInitializedHandler(object sender, AcMapMappingEventArgs args)
        {
            try
            {
                AcMapMap map = args.Map;
                MgLayerCollection mapLayers = map.GetLayers();
                if (mapLayers.Contains(args.Name))
                {
                    AcMapLayer layer = mapLayers.GetItem(args.Name) as AcMapLayer;
                    if (layer == null)
                    {
                        return;
                    }
                    LayerInitializedGuts(layer, map);
                    // Dispose runs only after LayerInitializedGuts returns; that method catches
                    // its own exceptions, so in practice it is reached whenever the lookup
                    // succeeded.
                    layer.Dispose();
                }
            }
            catch (System.Exception) { }
        }

        /// <summary>
        /// Replaces the map's create-feature command for Topobase layers with the TBDIGITIZE
        /// command run on the matching Topobase document, passing the feature class chosen by
        /// GetFeatureClassToDigitize.
        /// </summary>
        private void AcMapEditingServiceOnCreateCommandInvoked(object sender, AcMapCommandInvokedEventArgs args)
        {
            MgResourceIdentifier fsID = new MgResourceIdentifier(args.Layer.FeatureSourceId);
            if (!fsID.IsTopobaseFeatureSource())
            {
                return;
            }

            // The event is marked handled before any lookup. Every later exit, including a missing
            // document, an unsupported action or a user cancel, therefore leaves it handled and
            // nothing is created.
            args.SetHandled();

            Forms.Document document = null;

            try {

                if (!fsID.TryGetTopobaseDocument(this.featureServiceListener.registeredDocuments, out document))
                {
                    // When the source's document is not open, the only feedback is a message on
                    // the active drawing's command line, if one exists.
                    var doc = Application.DocumentManager.MdiActiveDocument;
                    if (!ReferenceEquals(null, doc))
                    {
                        doc.Editor.WriteMessage(Properties.Resources.Exception_TheRequiredTopobaseDocumentIsNotOpenFeatureCannotBeCreated);
                    }
                    return;
                }
                if (document == null)
                {
                    return;
                }
            // Point, Line and Area map to the Topobase Node, Line and Area class types. Label sets
            // only the annotation flag and leaves the type null, so no type filter is applied
            // later. Multi-geometry actions and unknown values throw into the outer catch below.
            AcMapEditingService.MapActionTypes actionType = (AcMapEditingService.MapActionTypes)args.ActionType;
            FeatureClassType? featureClassTypetoDigitize = null;
            bool isAnnotationTextEditor = false;
            switch (actionType)
            {
                case AcMapEditingService.MapActionTypes.Point:
                    featureClassTypetoDigitize = FeatureClassType.Node;
                    break;
                case AcMapEditingService.MapActionTypes.Line:
                    featureClassTypetoDigitize = FeatureClassType.Line;
                    break;
                case AcMapEditingService.MapActionTypes.Area:
                    featureClassTypetoDigitize = FeatureClassType.Area;
                    break;
                case AcMapEditingService.MapActionTypes.Label:
                    isAnnotationTextEditor = true;
                    break;
                case AcMapEditingService.MapActionTypes.Polyline:
                case AcMapEditingService.MapActionTypes.Polygon:
                case AcMapEditingService.MapActionTypes.LineString:
                    throw new FeatureServiceException(Properties.Resources.Exception_MultitFeatureCannotBeDigitized);
                default:
                    throw new ArgumentOutOfRangeException("MapActionGeometryType is not supported");
            }

            FeatureClass baseFeatureClass;
            if (!args.Layer.GetClassDefinition().TryGetMatchingFeatureClass(document.Connection, out baseFeatureClass))
            {
                return;
            }

            // A null result means the user canceled the class choice, or every offered class
            // failed validation; creation then stops quietly.
            var toDigitize = GetFeatureClassToDigitize(document, baseFeatureClass, featureClassTypetoDigitize);

            if (toDigitize == null)
            {
                return;
            }

            // Validation for insertion can throw, which aborts the command through the outer
            // catch.
            featureServiceListener.ValidateFeatureClass(toDigitize, FeatureServiceListener.UpdateType.Insert);

            var commandRegistry = document.Application.Services.GetService<ICommandRegistry>();

            ICommandExecutable command;
            // The command is created for this document's name; if the registry refuses, nothing
            // runs and nothing is reported.
            if (!commandRegistry.CreateCommandExecutable("TBDIGITIZE", document.Name, out command))
            {
                return;
            }
            
            // The feature class is always the first parameter. A second one is added only for
            // labels (true) or for Text classes (the requested type). For example, a Point action
            // resolving to a Text class adds FeatureClassType.Node.
            command.AddParameter(toDigitize);
            if (isAnnotationTextEditor)
            {
                command.AddParameter(true);
            }
            else if (FeatureClassType.Text == toDigitize.Type)
            {
                command.AddParameter(featureClassTypetoDigitize);
            }

            // NotImplementedException is ignored silently. Other errors go to the Topobase handler
            // when a document is known and it accepts them; otherwise only the message is pushed
            // to the error stack.
            command.Execute(true);
        }
        catch (NotImplementedException) { }
                catch (System.Exception ex)
                {
                    if (ReferenceEquals(null, document) || !Forms.Extensions.HandleException(ex, document, null, CustomExceptionHandler))
                    {
                        ErrorStackWrapper.ErrorStack.Push(ex.Message);
                    }
                }
        }

        /// <summary>
        /// For Topobase layers, marks the context-menu event handled when the layer's class type
        /// does not fit the requested action and leaves it unhandled when it fits. A missing layer
        /// or a non-Topobase source is left alone.
        /// </summary>
        private void AcMapEditingServiceOnMapAppendContextMenu(object sender, AcMapContextMenuItemEventArgs args)
        {
            Forms.Document document = null;

            try
            {
                if (null == args.Layer)
                {
                    return;
                }

                MgResourceIdentifier fsID = new MgResourceIdentifier(args.Layer.FeatureSourceId);
                if (!fsID.IsTopobaseFeatureSource())
                {
                    return;
                }
                AcMapEditingService.MapActionTypes actionType = (AcMapEditingService.MapActionTypes)args.ActionType;
                try
                {
                    if (!fsID.TryGetTopobaseDocument(this.featureServiceListener.registeredDocuments, out document))
                    {
                        // A Topobase source whose document is not open is always marked handled.
                        args.SetHandled();
                        return;
                    }
                }
                catch (NotImplementedException) { args.SetHandled(); return; }
                catch (System.Exception ex)
                {
                    if (ReferenceEquals(null, document) || !Forms.Extensions.HandleException(ex, document, null, CustomExceptionHandler))
                    {
                        // Document lookup failures always end handled. They are shown in the
                        // exception dialog unless the Topobase handler took them.
                        Dialog.ShowExceptionDialog(ex, true, false);
                    }
                    args.SetHandled();
                    return;
                }

                FeatureClass baseFeatureClass;
                try
                {
                    // FDO errors while matching the class go to the error stack and end handled;
                    // other exceptions reach the outer catch.
                    if (!args.Layer.GetClassDefinition().TryGetMatchingFeatureClass(document.Connection, out baseFeatureClass))
                    {
                        args.SetHandled();
                        return;
                    }
                }
                catch (MgFdoException ex)
                {
                    ErrorStackWrapper.ErrorStack.Push(ex.Message);
                    args.SetHandled();
                    return;
                }

                IList<FeatureClass> digitizableFC;
                // An attribute table contributes no type, so with an empty set every Point, Line
                // and Area action below ends up handled.
                if (!baseFeatureClass.IsAttributeTable)
                {
                    digitizableFC = new List<FeatureClass> { baseFeatureClass };
                }
                else
                {
                    digitizableFC = new List<FeatureClass>();
                }

                HashSet<FeatureClassType> digitypes = new HashSet<FeatureClassType>();
                digitizableFC.ForEach(x => digitypes.Put(x.Type));

                bool showMenu = true;
                // For example, an Area action on a layer whose class type is Line finds none of
                // VertexSimpleNode, Area or Text, so showMenu stays true and the event is handled.
                // A Line action on the same layer matches Line and stays unhandled. Multi-geometry
                // actions are always handled and Label never is.
                switch (actionType)
                {
                    case AcMapEditingService.MapActionTypes.Point:
                        if (digitypes.Contains(FeatureClassType.Node) ||
                            digitypes.Contains(FeatureClassType.Text) ||
                            digitypes.Contains(FeatureClassType.Centroid) ||
                            digitypes.Contains(FeatureClassType.Point))
                        {
                            showMenu = false;
                        }
                        break;
                    case AcMapEditingService.MapActionTypes.Line:
                        if (digitypes.Contains(FeatureClassType.VertexSimpleEdge) ||
                            digitypes.Contains(FeatureClassType.Text) ||
                            digitypes.Contains(FeatureClassType.Line))
                        {
                            showMenu = false;
                        }
                        break;
                    case AcMapEditingService.MapActionTypes.Area:
                        if (digitypes.Contains(FeatureClassType.VertexSimpleNode) ||
                            digitypes.Contains(FeatureClassType.Area) ||
                            digitypes.Contains(FeatureClassType.Text))
                        {
                            showMenu = false;
                        }
                        break;
                    case AcMapEditingService.MapActionTypes.Polyline:
                    case AcMapEditingService.MapActionTypes.Polygon:
                    case AcMapEditingService.MapActionTypes.LineString:
                    case AcMapEditingService.MapActionTypes.MultiPoint:
                        showMenu = true;
                        break;
                    case AcMapEditingService.MapActionTypes.Label:
                        showMenu = false;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException("MapActionGeometryType is not supported");
                }
                if (showMenu)
                {
                    args.SetHandled();
                }
            }
            catch (System.Exception ex)
            {
                if (ReferenceEquals(null, document) || !Forms.Extensions.HandleException(ex, document, null, CustomExceptionHandler))
                {
                    ErrorStackWrapper.ErrorStack.Push(ex.Message);
                }
            }
        }

        // Editing and cloning are disabled while the Cut/Clip command
        // is active in the command session of the current document.
        private void AcMapEditingService_IsEditingCloningSupported(object sender, AcMapEditingCloningSupportedEventArgs args)
        {
            // Looks up the command session of the active drawing only, not necessarily the drawing
            // that raised the event. A drawing without a session always allows editing and
            // cloning.
            var doc = Application.DocumentManager.MdiActiveDocument;
            CommandSession session;
            if (!featureServiceListener.CommandSessions.TryGetCommandSession(doc, out session))
            {
                args.SetEditingCloningSupported(true);
                args.SetHandled(true);
                return;
            }
            ICEModficationCommands mycommand = session.GlobalCommand;
            if (mycommand == ICEModficationCommands.Cutclip)
            {
                args.SetEditingCloningSupported(false);
                // In the Cut/Clip case the event is left unhandled as well as unsupported, unlike
                // the two supported paths.
                args.SetHandled(false);
                return;
            }
            args.SetEditingCloningSupported(true);
            args.SetHandled(true);
        }

        /// <summary>
        /// Editing-service handlers are attached first, then the document-manager events, then each
        /// already open drawing is registered. An exception at any step leaves the earlier
        /// subscriptions in place, because the constructor swallows it.
        /// </summary>
        private void RegisterEvents()
        {
            AcMapEditingService.CreateCommandInvoked += AcMapEditingServiceOnCreateCommandInvoked;
            AcMapEditingService.MapAppendContextMenu += AcMapEditingServiceOnMapAppendContextMenu;
            AcMapEditingService.IsEditingCloningSupported += AcMapEditingService_IsEditingCloningSupported;

            Application.DocumentManager.DocumentCreated += DocumentCreated;
            Application.DocumentManager.DocumentToBeDestroyed += DocumentToBeDestroyed;

            foreach (Document doc in Application.DocumentManager)
            {
                RegisterDocument(doc, false);
            }
        }

        /// <summary>
        /// Handles document registration / unregistration
        /// </summary>
        /// <param name="document"></param>
        /// <param name="unregister"></param>
        private void RegisterDocument(Document document, bool unregister)
        {
            Database database = document.TryGetDatabase();
            if (!ReferenceEquals(null, database))
            {
                AcMapMapManagementService mapManagementService = null;
                try
                {
                    mapManagementService = AcMapMapManagementService.GetInstance(database);
                }
                catch (System.Exception e)
                {
                    ErrorStackWrapper.ErrorStack.Push(e.Message);
                }

                if (ReferenceEquals(null,mapManagementService))
                {
                    return;
                }

                // Unregistering detaches only the service-level handlers and drops the database
                // entry; per-map handlers are removed individually by MapRemoved.
                if (unregister)
                {
                    mapManagementService.MapAdded -= MapAdded;
                    mapManagementService.MapRemoved -= MapRemoved;

                    mapManagementService.MapBecameCurrent -= MapBecameCurrent;

                    mapsInterrogatedForLayerOrientation.Remove(database);

                    return;
                }

                // Maps that exist at registration time never raise MapAdded for this handler, so
                // their per-map handlers are attached here.
                foreach (AcMapMap map in mapManagementService.Maps)
                {
                    map.SchemaEditorOpening += SchemaEditorOpening;
                    map.LayerInitialized += LayerInitializedHandler;
                }

                // Dictionary.Add throws if the same database is registered a second time. The map
                // handlers above are already attached by then, and the service handlers below are
                // skipped.
                mapsInterrogatedForLayerOrientation.Add(database, new List<string>());

                mapManagementService.MapAdded += MapAdded;
                mapManagementService.MapRemoved += MapRemoved;
                
                mapManagementService.MapBecameCurrent += MapBecameCurrent;
                
            }
        }

        #endregion

        /// <summary>
        /// Returns true only if the source's document is open and the request to run TBADMIN on its
        /// application reports success. NotImplementedException gives false silently; other errors
        /// are reported, through the Topobase handler or the exception dialog, and also give false.
        /// </summary>
        private bool TryOpenTBAdmin(SchemaEditorOpeningEventArgs args)
        {
            var fsID = args.GetFeatureSourceId();
            Forms.Document doc;
            if (!fsID.TryGetTopobaseDocument(this.featureServiceListener.registeredDocuments, out doc))
            {
                return false;
            }
            try
            {
                return doc.Application.SendTBCommand(true, "TBADMIN");
            }
            catch (NotImplementedException) { return false; }
            catch (System.Exception ex)
            {
                if (ReferenceEquals(null, doc) || !Forms.Extensions.HandleException(ex, doc, null, CustomExceptionHandler))
                {
                    Dialog.ShowExceptionDialog(ex, true, false);
                }
                return false;
            }
        }

        /// <summary>
        /// Gets the feature class the current command will create geometries for
        /// </summary>
        /// <param name="baseFeatureClass"></param>
        /// <returns>the utility feature class chosen for the geometry, otherwise the given <paramref name="baseFeatureClass"/></returns>
        [CanBeNull]
        private FeatureClass GetFeatureClassToDigitize(
            [NotNull] Forms.Document document,
            [NotNull] FeatureClass baseFeatureClass,
            FeatureClassType? digiType)
        {
            // Vertex cut classes and compound child classes are always digitized as they are, with
            // no utility or view lookup.
            var type = baseFeatureClass.Type;
            bool isCutType = FeatureClassType.VertexSimpleEdge == type || FeatureClassType.VertexSimpleNode == type;

            if (isCutType || baseFeatureClass.IsCompoundChildFeatureClass)
            {
                return baseFeatureClass;
            }

            FeatureClass output;
            // A table-backed class is offered its utility attribute classes directly, without any
            // view analysis.
            if (baseFeatureClass.IsTable)
            {
                if (TryGetAsUtilityFeatureClass(document, baseFeatureClass, null, out output))
                {
                    return output;
                }
                return baseFeatureClass;
            }

            var connection = baseFeatureClass.Connection;
            var schemaInfo = connection.GetSchemaInfo();

            Autodesk.Map.IM.Data.DAL.Schema.ITable table;

            // A name missing from the schema falls back to the base class. A synonym is resolved
            // to its target before its view targets are read.
            if (!schemaInfo.TryGetTable(baseFeatureClass.Name, out table))
            {
                return baseFeatureClass;
            }

            table = table.GetTargetIfSynonym();

            var tableViewTargets = table.ViewTargets;
                // No view targets means the class is not a view over other tables, so it is
                // treated like the table case above.
                if (null == tableViewTargets || tableViewTargets.Count == 0)
            {
                if (TryGetAsUtilityFeatureClass(document, baseFeatureClass, null, out output))
                {
                    return output;
                }
                return baseFeatureClass;
            }

            FeatureClass geomFC;
            HashSet<FeatureClass> attrFCs;
                // For a view, the single geometry class under it, filtered by the requested type,
                // becomes the class to digitize, and the view's attribute classes limit the
                // utility choices. An ambiguous or geometry-less view falls back to the base
                // class.
                if (!GetGeomAndAttributeFeatureClassesFromView(connection, tableViewTargets, digiType, true, out geomFC, out attrFCs))
            {
                return baseFeatureClass;
            }

            // When the utility lookup returns true with a null class (the user canceled, or no
            // choice validated), null is returned and the caller stops digitizing.
            if (TryGetAsUtilityFeatureClass(document, geomFC, attrFCs, out output))
            {
                return output;
            }
            return baseFeatureClass;
        }

        /// <summary>
        /// Asks user what FC they want to create if there are multiple possibilities
        /// </summary>
        /// <param name="document"></param>
        /// <param name="geometryFC"></param>
        /// <param name="attrFeatureClassesSet"></param>
        /// <returns><see langword="true"/> if the <paramref name="geometryFC"/> will result in a topologically aware feature
        /// or if the user selected, or geometry is null, in which case the digitization process will not end anyway</returns>
        [CanBeNull]
        private bool TryGetAsUtilityFeatureClass(
            [NotNull] Forms.Document document,
            [NotNull] FeatureClass geometryFC,
            [CanBeNull]ICollection<FeatureClass> attrFeatureClassesSet,
            [CanBeNull]out FeatureClass targetAttributeFeatureClass)
        {
            // Validation of the geometry class can throw, and the exception propagates to the
            // caller's catch.
            featureServiceListener.ValidateFeatureClass(geometryFC);

            // Returns false only when the factory yields no utility classes. Every other exit
            // returns true, either with a chosen class or with null.
            UtilityFeatureClass[] options = UtilityFeatureClassFactory.GetInstances(geometryFC);

            if (null == options || options.Length == 0)
            {
                targetAttributeFeatureClass = null;
                return false;
            }

            List<FeatureClass> pickFrom;
            // Without a restricting set every utility's attribute class is a candidate; with one,
            // only utilities whose attribute class is in that set remain.
            if (null == attrFeatureClassesSet || attrFeatureClassesSet.Count == 0)
            {
                pickFrom = options.Select(utilityFeatureClass => utilityFeatureClass.AttrFeatureClass).ToList();
            }
            else
            {
                pickFrom = options.Where(x => attrFeatureClassesSet.Contains(x.AttrFeatureClass)).Select(x=>x.AttrFeatureClass).ToList();
            }

            // A single candidate is taken without asking and without validating it. Zero or
            // several candidates go to the dialog.
            if (1 == pickFrom.Count)
            {
                targetAttributeFeatureClass = pickFrom[0];
                return true;
            }

            FeatureClass lastFC = null;
            // The dialog repeats until the user picks a class that passes validation. A rejected
            // class is preselected the next time it opens, then removed from the list, so each
            // failure shrinks the choices by one.
            do
            {
                using (ChooseFeatureClassForm form = new ChooseFeatureClassForm(document, pickFrom))
                {
                    form.DefaultFeatureClass = lastFC;
                    form.Title = ProductInfo.CurrentProductName;
                    form.Instruction = Properties.Resources.DialogInstruction_ChooseFeatureClass;
                    form.HelpContext = Properties.Resources.HelpContext_ChooseFeatureClass;

                    if (DialogResult.OK != form.Desktop.ShowDialog())
                    {
                        // Canceling returns true with null, which stops digitizing in the caller
                        // rather than falling back to the base class.
                        targetAttributeFeatureClass = null;
                        return true;
                    }
                    lastFC = form.SelectedFeatureClass;
                }
                try
                {
                    featureServiceListener.ValidateFeatureClass(lastFC);
                    targetAttributeFeatureClass = lastFC;
                    return true;
                }
                catch (System.Exception ex)
                {
                    if (ReferenceEquals(null, document) || !Forms.Extensions.HandleException(ex, document, null, CustomExceptionHandler))
                    {
                        Dialog.ShowExceptionDialog(ex, true, false);
                    }
                    pickFrom.Remove(lastFC);
                }
            }
            while (pickFrom.Count != 0);
            // Reached only after every candidate failed validation; this also ends digitizing.
            targetAttributeFeatureClass = null;
            return true;
        }

        /// <summary>
        /// Obtains the list of the first geometry feature class and its attribute feature class extracted from <paramref name="viewTargetsList"/>
        /// </summary>
        /// <param name="connection"></param>
        /// <param name="viewTargetsList">list of view target tables</param>
        /// <param name="digiType"></param>
        /// <param name="requireGeometry">If <see langword="true"/>, this method will not return true if it cannot obtain any geometry feature classes</param>
        /// <param name="geometryFeatureClass"></param>
        /// <param name="attributeFeatureClasses"></param>
        /// <returns>true if viewTargetsList contains at least one geometry feature class</returns>
        private bool GetGeomAndAttributeFeatureClassesFromView(
            TBConnection connection,
            [NotNull] IEnumerable<Autodesk.Map.IM.Data.DAL.Schema.ITable> viewTargetsList,
            FeatureClassType? digiType,
            bool requireGeometry,
            out FeatureClass geometryFeatureClass,
            out HashSet<FeatureClass> attributeFeatureClasses)
        {
            // Both outputs start null. attributeFeatureClasses stays null whenever the method
            // returns false.
            attributeFeatureClasses = null;
            geometryFeatureClass = null;

            HashSet<FeatureClass> tempAttributeClasses = new HashSet<FeatureClass>();

            var schemaInfo = connection.GetSchemaInfo();

            // Each target named by a known feature class and present in the schema is examined.
            // Targets missing from either place are skipped.
            foreach (var viewTarget in viewTargetsList)
            {
                string viewTargetClassName = viewTarget.Name;
                FeatureClass fc = connection.FeatureClasses[viewTargetClassName];
                if (!ReferenceEquals(null, fc))
                {
                    Autodesk.Map.IM.Data.DAL.Schema.ITable table;
                    if (!schemaInfo.TryGetTable(viewTargetClassName, out table))
                    {
                        continue;
                    }

                    table = table.GetTargetIfSynonym();

                    // A nested view is searched recursively without requiring geometry, so that
                    // call returns false only when it meets two geometry classes, and its
                    // attribute set is non-null whenever it returns true.
                    if (table.IsView)
                    {
                        var targets = viewTarget.ViewTargets;
                        if (null == targets || targets.Count == 0)
                        {
                            continue;
                        }

                        FeatureClass foundGeom;
                        HashSet<FeatureClass> foundAttrs;
                        // Make sure the nested view can be digitized, needs to have matching attribute or amount of attributes
                        if (!GetGeomAndAttributeFeatureClassesFromView(connection, targets, digiType, false, out foundGeom, out foundAttrs))
                        {
                            continue;
                        }

                        foreach (var fcFound in foundAttrs)
                        {
                            tempAttributeClasses.Put(fcFound);
                        }

                        if (null != foundGeom)
                        {
                            // A geometry class found in a nested view counts against the same
                            // limit of one as those found directly.
                            if (null != geometryFeatureClass)
                            {
                                //we can only handle one
                                return false;
                            }
                            geometryFeatureClass = foundGeom;
                        }

                        continue;
                    }

                    // Attribute tables are collected whatever the requested type; the HashSet
                    // removes duplicates reached through several views.
                    if (fc.IsAttributeTable)
                    {
                        // add as attribute table of some FC
                        tempAttributeClasses.Put(fc);
                    }
                    else
                    {
                        // Skip fc's of the wrong type
                        if (digiType != null && fc.Type != digiType)
                        {
                            continue;
                        }
                        if (null != geometryFeatureClass)
                        {
                            //we can only handle one
                            return false;
                        }
                        geometryFeatureClass = fc;
                    }
                }
            }
            // For example, with targets A (attribute table) and G (Line class) and a requested
            // type of Line, G becomes the geometry, the attributes are {A}, and the result is
            // true. With a requested type of Area, G is skipped. The result is then true only when
            // geometry is not required, and in that case the geometry is null and the attributes
            // are {A}.
            bool isInter = !requireGeometry || null != geometryFeatureClass;

            if (isInter)
            {
                attributeFeatureClasses = tempAttributeClasses;
            }
            return isInter;
        }

        /// <summary>
        /// Callback passed to Forms.Extensions.HandleException. It claims only MapGuide
        /// unclassified exceptions, showing them in the exception dialog. Every other exception
        /// returns false, so the caller shows or records it another way.
        /// </summary>
        private static bool CustomExceptionHandler(System.Exception ex,
            Autodesk.Map.IM.Exception.CanHandleExceptionResult result,
            Autodesk.Map.IM.Exception.Response action,
            String title)
        {
            bool isHandled = false;

            if (ex is MgUnclassifiedException)
            {
                Dialog.ShowExceptionDialog(null, ex, false, true);
                isHandled = true;
            }

            return isHandled;
        }
    }
}
