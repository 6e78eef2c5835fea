// Stand-in for the map platform's editing service: digitizes a point, line string or polygon on the command line into a geometry property, with events around it, and raises the events around bulk editing commands, erasing, creating and cloning map features.
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.Gis.Map.Platform.Utils;
using OSGeo.MapGuide;

namespace Autodesk.Gis.Map.Platform.Internal
{
    public class AcMapEditingService
    {
        private static readonly AcMapEditingService instance = new AcMapEditingService();

        public enum MapActionTypes
        {
            Point,
            Curve,
            LineString = Curve,
            Polygon,
            Line,
            Area,
            Label,
            Polyline,
            MultiPoint,
        }

        public event EventHandler<AcMapBulkCommandEventArgs> BulkCommandStarted;
        public event EventHandler<AcMapBulkCommandEventArgs> BulkCommandEndedOrCancelled;
        public event EventHandler<AcMapBulkFeaturesToBeErasedEventArgs> BulkFeaturesToBeErased;
        public event EventHandler<AcMapCommandInvokedEventArgs> CreateCommandInvoked;
        public event EventHandler<AcMapContextMenuItemEventArgs> MapAppendContextMenu;
        public event EventHandler<AcMapEditingCloningSupportedEventArgs> IsEditingCloningSupported;

        /// <summary>
        /// Runs an editing command of the host on map features (ERASE, MOVE, COPY, ...) as the map brackets it:
        /// BulkCommandStarted, the command's edits, then BulkCommandEndedOrCancelled, cancelled when the edits
        /// return false or throw (the error then goes on to the caller).
        /// </summary>
        public void RunBulkCommand(string globalCommandName, Func<bool> edits)
        {
            BulkCommandStarted?.Invoke(this, new AcMapBulkCommandEventArgs(globalCommandName, false));
            bool completed = false;
            try
            {
                completed = edits();
            }
            finally
            {
                BulkCommandEndedOrCancelled?.Invoke(this, new AcMapBulkCommandEventArgs(globalCommandName, !completed));
            }
        }

        /// <summary>
        /// The erase step of an editing command: BulkFeaturesToBeErased for the selection, then each selected feature
        /// is deleted through the feature service (its class and its id, as a value of the layer's identity property); the number of features deleted.
        /// </summary>
        public int EraseFeatures(AcMapSelection selection, bool displayConfirmationDialog)
        {
            BulkFeaturesToBeErased?.Invoke(this, new AcMapBulkFeaturesToBeErasedEventArgs(selection, displayConfirmationDialog));
            var featureService = (AcMapFeatureService)AcMapServiceFactory.GetService(MgServiceType.FeatureService);
            int deleted = 0;
            foreach (MgLayerBase layer in selection.GetLayers())
            {
                MgFeatureReader reader = selection.GetSelectedFeatures(layer, layer.GetFeatureClassName(), false);
                int fid = reader.GetPropertyIndex("FID");
                string identity = (layer as AcMapLayer)?.IdentityPropertyName ?? "FID";
                while (reader.ReadNext())
                {
                    var feature = new AcMapFeature(layer.GetClassDefinition(), new MgPropertyCollection { new MgInt64Property(identity, reader.GetInt64(fid)) }, identity);
                    if (featureService.DeleteFeature(new MgResourceIdentifier(layer.FeatureSourceId), feature))
                        deleted++;
                }
            }
            return deleted;
        }

        /// <summary>The map's create command on the layer: true when a handler took it over, else the map's own digitizing would run.</summary>
        public bool InvokeCreateCommand(AcMapLayer layer, MapActionTypes actionType)
        {
            var args = new AcMapCommandInvokedEventArgs(layer, (int)actionType);
            CreateCommandInvoked?.Invoke(this, args);
            return args.Handled;
        }

        /// <summary>Whether the layer's context menu offers the create entry of the kind: false when a handler suppressed it.</summary>
        public bool AppendContextMenu(AcMapLayer layer, MapActionTypes actionType)
        {
            var args = new AcMapContextMenuItemEventArgs(layer, (int)actionType);
            MapAppendContextMenu?.Invoke(this, args);
            return !args.Handled;
        }

        /// <summary>Whether map features may be edited and cloned now, as the handlers answer.</summary>
        public bool EditingCloningSupported()
        {
            var args = new AcMapEditingCloningSupportedEventArgs();
            IsEditingCloningSupported?.Invoke(this, args);
            return args.EditingCloningSupported;
        }

        public enum DigitizeReturnCodes
        {
            OK,
            Success = OK,
            Cancelled,
            Error,
            NoActiveMap,
            Invalid,
        }

        /// <summary>The host's ERASE erases map features through this service once the map platform is loaded.</summary>
        static AcMapEditingService()
        {
            global::CadHost.Host.AddCommand(null, "ERASE", null, () => instance.Erase());
        }

        public static AcMapEditingService GetInstance() => instance;

        /// <summary>ERASE: the selected entities' map features are erased within the bulk command ERASE.</summary>
        private void Erase()
        {
            Editor editor = Util.AcadEditor;
            PromptSelectionResult selection = editor == null ? null : editor.GetSelection(new PromptSelectionOptions());
            if (selection == null || selection.Status != PromptStatus.OK)
                return;
            RunBulkCommand("ERASE", () => EraseFeatures(Interop.AcMapFeatureEntityService.GetSelection(selection.Value), true) >= 0);
        }

        /// <summary>Raised before the first vertex is read.</summary>
        public event EventHandler<AcMapEditingEventArgs> FeatureToBeDigitized;

        /// <summary>Raised when a geometry has been read into the properties.</summary>
        public event EventHandler<AcMapEditingEventArgs> FeatureDigitized;

        public event EventHandler<AcMapEditingEventArgs> FeatureDigitizeCanceled;

        /// <summary>Raised after each vertex read.</summary>
        public event EventHandler<AcMapEditingEventArgs> FeatureDigitizeUpdated;

        /// <summary>Reads one point; the geometry goes into <paramref name="properties"/>. Returns a <see cref="DigitizeReturnCodes"/>.</summary>
        public int AcquirePoint(AcMapLayer layer, MgPropertyCollection properties, string lead, AcMapFeatureAcquisitionOptions options)
        {
            return Acquire(layer, properties, lead, 1, c => new MgPoint(c[0]));
        }

        /// <summary>Reads vertices until an empty answer, at least two.</summary>
        public int AcquireLineString(AcMapLayer layer, MgPropertyCollection properties, string lead, AcMapFeatureAcquisitionOptions options)
        {
            return Acquire(layer, properties, lead, 2, c => new MgLineString(c));
        }

        /// <summary>Reads vertices until an empty answer, at least three; the ring is closed.</summary>
        public int AcquirePolygon(AcMapLayer layer, MgPropertyCollection properties, string lead, AcMapFeatureAcquisitionOptions options)
        {
            return Acquire(layer, properties, lead, 3, c => new MgPolygon(c));
        }

        private int Acquire(AcMapLayer layer, MgPropertyCollection properties, string lead, int minimum, System.Func<List<MgCoordinate>, MgGeometry> create)
        {
            Editor editor = Util.AcadEditor;
            if (editor == null)
                return (int)DigitizeReturnCodes.NoActiveMap;
            var args = new AcMapEditingEventArgs(layer, properties);
            FeatureToBeDigitized?.Invoke(this, args);
            var coordinates = new List<MgCoordinate>();
            while (minimum > 1 || coordinates.Count == 0)
            {
                PromptPointResult result = editor.GetPoint(new PromptPointOptions(lead) { AllowNone = coordinates.Count >= minimum });
                if (result.Status == PromptStatus.None)
                    break;
                if (result.Status != PromptStatus.OK)
                {
                    FeatureDigitizeCanceled?.Invoke(this, args);
                    return (int)DigitizeReturnCodes.Cancelled;
                }
                coordinates.Add(new MgCoordinate(result.Value.X, result.Value.Y));
                FeatureDigitizeUpdated?.Invoke(this, args);
            }
            string name = layer == null ? "Geometry" : layer.GetFeatureGeometryName();
            using (var writer = new MgAgfReaderWriter())
                properties.Add(new MgGeometryProperty(name, writer.Write(create(coordinates))));
            FeatureDigitized?.Invoke(this, args);
            return (int)DigitizeReturnCodes.OK;
        }
    }
}
