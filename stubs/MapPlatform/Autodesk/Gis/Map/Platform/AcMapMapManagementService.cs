// Stand-in for the map platform's map management of a drawing: its map becomes current when the drawing becomes the active one.
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;

namespace Autodesk.Gis.Map.Platform
{
    public class AcMapMapManagementService
    {
        private static readonly Dictionary<Database, AcMapMapManagementService> services = new Dictionary<Database, AcMapMapManagementService>();
        private readonly Database database;
        private readonly List<AcMapMap> maps = new List<AcMapMap>();

        private AcMapMapManagementService(Database database)
        {
            this.database = database;
            maps.Add(AcMapMap.GetMap(database));
            Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.DocumentActivated += DocumentActivated;
        }

        /// <summary>Raised when the drawing's map has become the current map.</summary>
        public event EventHandler<AcMapMapChangeEventArgs> MapBecameCurrent;

        public AcMapMap CurrentMap => AcMapMap.GetMap(database);

        /// <summary>The drawing's maps; it has one from the start.</summary>
        public AcMapMapCollection Maps => new AcMapMapCollection(maps, this);

        public AcMapMapCollection GetMaps() => Maps;

        public AcMapMap GetCurrentMap() => CurrentMap;

        /// <summary>Raised when a map has been taken out of the drawing.</summary>
        public event EventHandler<AcMapMapChangeEventArgs> MapRemoved;

        /// <summary>Raised when a map has been added to the drawing.</summary>
        public event MapAddedHandler MapAdded;

        /// <summary>Adds a new empty map of the name to the drawing and makes it current.</summary>
        public AcMapMap CreateMap(string name)
        {
            var map = CreateNewMap(name);
            Maps.Add(map);
            SetCurrentMap(map);
            return map;
        }

        /// <summary>A new empty map of the drawing, not yet among its maps (see <see cref="AcMapMapCollection.Add"/>).</summary>
        public AcMapMap CreateNewMap(string name)
        {
            return new AcMapMap { Name = name, Database = database };
        }

        internal void OnMapAdded(AcMapMap map)
        {
            MapAdded?.Invoke(this, new AcMapMappingEventArgs(map, map.Name));
        }

        /// <summary>Makes one of the drawing's maps the current one.</summary>
        public void SetCurrentMap(AcMapMap map)
        {
            if (!maps.Contains(map))
                throw new OSGeo.MapGuide.MgException("The map " + map.Name + " is not in this drawing");
            AcMapMap.SetMap(database, map);
            MapBecameCurrent?.Invoke(this, new AcMapMapChangeEventArgs(map));
        }

        /// <summary>The service of the drawing, made when first asked for.</summary>
        public static AcMapMapManagementService GetInstance(Database database)
        {
            lock (services)
            {
                AcMapMapManagementService service;
                if (!services.TryGetValue(database, out service))
                    services.Add(database, service = new AcMapMapManagementService(database));
                return service;
            }
        }

        private void DocumentActivated(object sender, DocumentCollectionEventArgs e)
        {
            if (ReferenceEquals(e.Document.Database, database))
                MapBecameCurrent?.Invoke(this, new AcMapMapChangeEventArgs(CurrentMap));
        }
    }
}
