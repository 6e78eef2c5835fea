// Stand-in for the map platform's map of a drawing: its layers (a removed layer's definition resource goes with it), view scale and extent, edit-set saving, offline mode and schema editing, with their before-events.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using OSGeo.MapGuide;

namespace Autodesk.Gis.Map.Platform
{
    public class AcMapMap : MgMapBase
    {
        private static readonly Dictionary<Database, AcMapMap> maps = new Dictionary<Database, AcMapMap>();
        private double viewScale = 1.0;

        internal AcMapMap()
        {
        }

        /// <summary>The id of the map's display management map in its drawing; null until asked for.</summary>
        internal ObjectId DisplayManagementMapId { get; set; }

        /// <summary>Raised after a layer has been taken out of the map.</summary>
        public event LayerRemovedHandler LayerRemoved;

        /// <summary>The map's coordinate system code; empty until set.</summary>
        public string CoordinateSystemId { get; set; } = string.Empty;

        /// <summary>Number of times the screen was refreshed from the maps.</summary>
        public static int ScreenRefreshCount { get; private set; }

        public void ActivateDrawOrder()
        {
        }

        public void BeginLoadingLayers()
        {
        }

        public void EndLoadingLayers()
        {
        }

        public static void ForceScreenRefresh() => ScreenRefreshCount++;

        /// <summary>The drawing the map belongs to.</summary>
        internal Database Database { get; set; }

        /// <summary>Raised when a layer has been put in the map and is ready.</summary>
        public event EventHandler<AcMapMappingEventArgs> LayerInitialized;

        protected override void OnLayerAdded(MgLayerBase layer)
        {
            (layer as AcMapLayer)?.Draw(Database);
            LayerInitialized?.Invoke(this, new AcMapMappingEventArgs(this, layer.Name));
        }

        /// <summary>Raised before the schema editor opens on a feature source.</summary>
        public event EventHandler<SchemaEditorOpeningEventArgs> SchemaEditorOpening;

        /// <summary>
        /// The map's schema editor asked for on the feature source: true when it opens; false when a handler handled
        /// the request (opened its own editor) or cancelled it, whose message then goes to the command line.
        /// </summary>
        public bool OpenSchemaEditor(MgResourceIdentifier featureSourceId)
        {
            var args = new SchemaEditorOpeningEventArgs(featureSourceId);
            SchemaEditorOpening?.Invoke(this, args);
            if (args.Canceled && !string.IsNullOrEmpty(args.CancelMessage))
                Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument?.Editor.WriteMessage("\n" + args.CancelMessage);
            return !args.Handled && !args.Canceled;
        }

        protected override void OnLayerRemoved(MgLayerBase layer)
        {
            (layer as AcMapLayer)?.Draw(null);
            // The layer's definition goes with it.
            var resources = (MgResourceService)AcMapServiceFactory.GetService(MgServiceType.ResourceService);
            if (layer.LayerDefinition != null && resources.ResourceExists(layer.LayerDefinition))
                resources.DeleteResource(layer.LayerDefinition);
            LayerRemoved?.Invoke(this, new AcMapMappingEventArgs(layer.Name));
        }

        /// <summary>Raised before an edit set is saved; a handler may cancel the save.</summary>
        public event EventHandler<EditSetSavingEventArgs> EditSetSaving;

        /// <summary>Raised before the map goes offline or online; a handler may cancel the switch.</summary>
        public event EventHandler<OfflineModeChangingEventArgs> OfflineModeChanging;

        public bool IsOffline { get; private set; }

        /// <summary>The map of the active drawing; null when no drawing is open.</summary>
        public static AcMapMap GetCurrentMap()
        {
            var document = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            return document == null ? null : GetMap(document.Database);
        }

        /// <summary>The current map of the drawing, made when first asked for.</summary>
        public static AcMapMap GetMap(Database database)
        {
            lock (maps)
            {
                AcMapMap map;
                if (!maps.TryGetValue(database, out map))
                    maps.Add(database, map = new AcMapMap { Name = "Map1", Database = database });
                return map;
            }
        }

        /// <summary>Makes the map the drawing's current one.</summary>
        internal static void SetMap(Database database, AcMapMap map)
        {
            lock (maps)
                maps[database] = map;
        }

        /// <summary>The map's coordinate system (a library code); empty until set.</summary>
        public string CoordinateSystem { get; set; } = string.Empty;

        /// <summary>The map's vertical coordinate system (a library code); empty until set.</summary>
        public string VerticalCoordinateSystem { get; set; } = string.Empty;

        public double GetViewScale() => viewScale;

        public void SetViewScale(double scale)
        {
            viewScale = scale;
        }

        /// <summary>The box around the geometry of every feature shown on the map's layers; null when none is shown.</summary>
        public MgEnvelope GetMapExtent()
        {
            List<MgEnvelope> envelopes = GetLayers().OfType<AcMapLayer>().SelectMany(l => l.FeatureEntities.Values)
                .Select(Interop.AcMapFeatureEntityService.GetGeometry).Where(g => g != null).Select(g => g.Envelope()).ToList();
            if (envelopes.Count == 0)
                return null;
            return new MgEnvelope(new MgCoordinate(envelopes.Min(e => e.LowerLeftCoordinate.X), envelopes.Min(e => e.LowerLeftCoordinate.Y)),
                new MgCoordinate(envelopes.Max(e => e.UpperRightCoordinate.X), envelopes.Max(e => e.UpperRightCoordinate.Y)));
        }

        /// <summary>Saves the layer's edit set unless a handler cancels; true when saved.</summary>
        public bool SaveEditSet(AcMapLayer layer)
        {
            EditSetSavingEventArgs e = new EditSetSavingEventArgs(layer);
            EditSetSaving?.Invoke(this, e);
            if (e.Cancel)
                return false;
            layer.EditSet.Clear();
            return true;
        }

        /// <summary>Switches the map offline or online unless a handler cancels; true when switched.</summary>
        public bool SetOffline(bool offline)
        {
            OfflineModeChangingEventArgs e = new OfflineModeChangingEventArgs(offline);
            OfflineModeChanging?.Invoke(this, e);
            if (e.Cancel)
                return false;
            IsOffline = offline;
            return true;
        }

        public class EditSetSavingEventArgs : CancelEventArgs
        {
            public EditSetSavingEventArgs(AcMapLayer layer)
            {
                Layer = layer;
            }

            public AcMapLayer Layer { get; }
        }

        public class OfflineModeChangingEventArgs : CancelEventArgs
        {
            public OfflineModeChangingEventArgs(bool offline)
            {
                Offline = offline;
            }

            public bool Offline { get; }
        }
    }
}
