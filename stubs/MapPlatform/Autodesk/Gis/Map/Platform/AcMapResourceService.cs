// Stand-in for the map platform's resource service: the resources bound to each drawing, in memory, with change events.
using System.Collections.Generic;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using OSGeo.MapGuide;

namespace Autodesk.Gis.Map.Platform
{
    public class AcMapResourceService
    {
        /// <summary>Begins the name of a global feature source's id, as the parts form such ids.</summary>
        private const string GlobalFeatureSourcePrefix = "$topobase_global_fs_id$";

        private readonly Dictionary<Database, Dictionary<string, MgByteReader>> resources = new Dictionary<Database, Dictionary<string, MgByteReader>>();

        internal AcMapResourceService()
        {
        }

        public event ResourceAddedHandler ResourceAdded;

        public event ResourceModifiedHandler ResourceModified;

        public event ResourceRemovedHandler ResourceRemoved;

        /// <summary>Stores the resource in the active drawing; raises ResourceModified when it was there, else ResourceAdded.</summary>
        public void SetResource(MgResourceIdentifier resource, MgByteReader content, MgByteReader header)
        {
            Dictionary<string, MgByteReader> drawingResources = ActiveDrawingResources();
            bool known = drawingResources.ContainsKey(resource.ToString());
            drawingResources[resource.ToString()] = content;
            if (known)
                ResourceModified?.Invoke(this, new AcMapResourceEventArgs());
            else
                ResourceAdded?.Invoke(this, new AcMapResourceEventArgs());
        }

        /// <summary>Removes the resource from the active drawing and raises ResourceRemoved.</summary>
        public void DeleteResource(MgResourceIdentifier resource)
        {
            if (!ActiveDrawingResources().Remove(resource.ToString()))
                throw new MgException("Resource not found: " + resource);
            ResourceRemoved?.Invoke(this, new AcMapResourceEventArgs());
        }

        /// <summary>
        /// The active drawing's resource that the id stands for: a global feature source id stands for the drawing's
        /// resource whose name lacks the global prefix, any other id for itself; null when the drawing holds none.
        /// </summary>
        public MgResourceIdentifier GetGlobalResourceId(MgResourceIdentifier resourceId)
        {
            string id = resourceId.ToString();
            int name = id.LastIndexOf('/') + 1;
            if (string.CompareOrdinal(id, name, GlobalFeatureSourcePrefix, 0, GlobalFeatureSourcePrefix.Length) == 0)
                id = id.Remove(name, GlobalFeatureSourcePrefix.Length);
            return ActiveDrawingResources().ContainsKey(id) ? new MgResourceIdentifier(id) : null;
        }

        private Dictionary<string, MgByteReader> ActiveDrawingResources()
        {
            Document document = AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            if (document == null)
                throw new MgException("No drawing is active, so there is no repository");
            lock (resources)
            {
                Dictionary<string, MgByteReader> drawingResources;
                if (!resources.TryGetValue(document.Database, out drawingResources))
                    resources.Add(document.Database, drawingResources = new Dictionary<string, MgByteReader>());
                return drawingResources;
            }
        }
    }
}
