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

        private AcMapMapManagementService(Database database)
        {
            this.database = database;
            Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.DocumentActivated += DocumentActivated;
        }

        /// <summary>Raised when the drawing's map has become the current map.</summary>
        public event EventHandler<AcMapMapChangeEventArgs> MapBecameCurrent;

        public AcMapMap CurrentMap => AcMapMap.GetMap(database);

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
