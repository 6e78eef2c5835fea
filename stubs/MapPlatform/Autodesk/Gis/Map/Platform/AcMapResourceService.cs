// Stand-in for the map platform's resource service: the resources (and their named data) bound to each drawing, in memory, with change events.
using System.Collections.Generic;
using System.Linq;
using System.Security;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using OSGeo.MapGuide;

namespace Autodesk.Gis.Map.Platform
{
    public class AcMapResourceService : MgResourceService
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

        /// <summary>Stores the resource in the active drawing (a feature source document also makes its feature source known to the drawing); raises ResourceModified when it was there, else ResourceAdded.</summary>
        public override void SetResource(MgResourceIdentifier resource, MgByteReader content, MgByteReader header)
        {
            Dictionary<string, MgByteReader> drawingResources = ActiveDrawingResources();
            if (content != null)
                AcMapFeatureSourceManager.GetInstance(AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database).TakeIn(resource.ToString(), content.ToString());
            bool known = drawingResources.ContainsKey(resource.ToString());
            if (content != null || !known)
                drawingResources[resource.ToString()] = content == null ? null : new MgByteReader(content.ToString(), content.MimeType);
            if (known)
                ResourceModified?.Invoke(this, new AcMapResourceEventArgs());
            else
                ResourceAdded?.Invoke(this, new AcMapResourceEventArgs());
        }

        /// <summary>Removes the resource from the active drawing and raises ResourceRemoved.</summary>
        public override void DeleteResource(MgResourceIdentifier resource)
        {
            Dictionary<string, MgByteReader> drawingResources = ActiveDrawingResources();
            if (!drawingResources.Remove(resource.ToString()))
                throw new MgException("Resource not found: " + resource);
            foreach (string data in drawingResources.Keys.Where(k => k.StartsWith(resource + DataSeparator)).ToList())
                drawingResources.Remove(data);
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

        public override bool ResourceExists(MgResourceIdentifier resource) => ActiveDrawingResources().ContainsKey(resource.ToString());

        public override MgByteReader GetResourceContent(MgResourceIdentifier resource)
        {
            MgByteReader content;
            if (!ActiveDrawingResources().TryGetValue(resource.ToString(), out content))
                throw new MgResourceNotFoundException("Resource not found: " + resource);
            return new MgByteReader(content == null ? string.Empty : content.ToString(), content?.MimeType ?? "text/xml");
        }

        public override MgByteReader GetResourceData(MgResourceIdentifier resource, string dataName)
        {
            MgByteReader data;
            if (!ActiveDrawingResources().TryGetValue(resource + DataSeparator + dataName, out data))
                throw new MgResourceNotFoundException("Resource data not found: " + resource + " " + dataName);
            return new MgByteReader(data.ToString(), data.MimeType);
        }

        public override void SetResourceData(MgResourceIdentifier resource, string dataName, string dataType, MgByteReader data)
        {
            if (!ResourceExists(resource))
                throw new MgResourceNotFoundException("Resource not found: " + resource);
            ActiveDrawingResources()[resource + DataSeparator + dataName] = new MgByteReader(data.ToString(), data.MimeType);
        }

        /// <summary>The drawing's resources below the folder of the type (every type when empty), as a ResourceList document.</summary>
        public override MgByteReader EnumerateResources(MgResourceIdentifier folder, int depth, string type)
        {
            string root = folder.ToString();
            var list = new System.Text.StringBuilder("<?xml version=\"1.0\" encoding=\"utf-8\"?><ResourceList>");
            foreach (string id in ActiveDrawingResources().Keys.Where(k => !k.Contains(DataSeparator) && k.StartsWith(root)
                         && (string.IsNullOrEmpty(type) || k.EndsWith("." + type))).OrderBy(k => k))
                list.Append("<ResourceDocument><ResourceId>").Append(SecurityElement.Escape(id)).Append("</ResourceId></ResourceDocument>");
            return new MgByteReader(list.Append("</ResourceList>").ToString(), "text/xml");
        }

        /// <summary>Separates a resource's id from the name of its data in the stored keys.</summary>
        private const string DataSeparator = "\n";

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
