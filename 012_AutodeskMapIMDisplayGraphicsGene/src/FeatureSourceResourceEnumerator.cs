using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Autodesk.Map.IM.Data.Provider.FDO.FeatureServiceWrapper;
using Autodesk.Map.IM.Display.DisplayModelManagement.Schema;

namespace Autodesk.Map.IM.Display.GraphicsGeneration
{
    public class FeatureSourceResourceEnumerator : IEnumerable<FeatureSourceEntry>
    {
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public IEnumerator<FeatureSourceEntry> GetEnumerator()
        {
            // All entries are built before the first one is returned, and this class does not
            // dispose them afterwards.
            ICollection<FeatureSourceEntry> featureSourceEntryList = new List<FeatureSourceEntry>();
            IList<string> featureSourceIds = GetFeatureSources();
            foreach (string featureSourceId in featureSourceIds)
            {
                featureSourceEntryList.Add(new FeatureSourceEntry(featureSourceId));
            }

            return featureSourceEntryList.GetEnumerator();
        }

        private IList<string> GetFeatureSources()
        {
            return EnumerateResources(@"FeatureSource");
        }

        private IList<string> EnumerateResources(string resourceType)
        {
            IList<string> resourceList = new List<string>();

            string response;

            // Asks for depth -1 below the library root so that nested folders are searched as well
            // as the top level.
            OSGeo.MapGuide.MgResourceService resourceService = (OSGeo.MapGuide.MgResourceService)Autodesk.Gis.Map.Platform.AcMapServiceFactory.GetService(Autodesk.Gis.Map.Platform.AcServiceType.Resource);

            OSGeo.MapGuide.MgResourceIdentifier resourceIdentifier = new OSGeo.MapGuide.MgResourceIdentifier("Library://");

            // The reply is copied to a string inside the using block, so the reader is released
            // before any parsing starts.
            using (MgDisposableWrapper<OSGeo.MapGuide.MgByteReader> byteReader = new MgDisposableWrapper<OSGeo.MapGuide.MgByteReader>(resourceService.EnumerateResources(resourceIdentifier, -1, resourceType)))
            {
                response = byteReader.MgDisposable.ToString();
            }

            ResourceList resourceListTyped;
            var xmlSerializer = new XmlSerializer(typeof(ResourceList));
            using (var responseReader = new StringReader(response))
            {
                resourceListTyped = xmlSerializer.Deserialize(responseReader) as ResourceList;
            }
            
            // A reply that deserializes to null, or that has no items, gives an empty list and not
            // an exception.
            if (resourceListTyped != null && resourceListTyped.Items != null)
            {
                foreach (var item in resourceListTyped.Items)
                {
                    // Other item kinds in the list are skipped, so only document ids are returned.
                    var resourceDocument = item as ResourceListResourceDocument;
                    if (resourceDocument != null)
                    {
                        resourceList.Add(resourceDocument.ResourceId);
                    }
                }
            }

            return resourceList;
        }
    }
}
