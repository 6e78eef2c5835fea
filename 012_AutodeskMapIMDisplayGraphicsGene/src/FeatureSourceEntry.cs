using System;
using Autodesk.Map.IM.Display.DisplayModelManagement;
using Autodesk.Map.IM.Display.DisplayModelManagement.Schema;
using OSGeo.MapGuide;

namespace Autodesk.Map.IM.Display.GraphicsGeneration
{
    /// <summary>
    /// A feature source resource of the drawing's maps and its document.
    /// </summary>
    public class FeatureSourceEntry : IDisposable
    {
        private readonly string content;

        /// <summary>Reads the feature source's document from the map's resource service; an unknown source throws.</summary>
        public FeatureSourceEntry(string featureSourceId)
        {
            ResourceIdentifier = new MgResourceIdentifier(featureSourceId);
            var resourceService = (MgResourceService)Autodesk.Gis.Map.Platform.AcMapServiceFactory.GetService(Autodesk.Gis.Map.Platform.AcServiceType.Resource);
            using (MgByteReader reader = resourceService.GetResourceContent(ResourceIdentifier))
            {
                content = reader.ToString();
            }
            FeatureSourceType = DeSerializeUtil.DeserializeFeatureSourceFromXml(content);
        }

        public MgResourceIdentifier ResourceIdentifier { get; }

        public FeatureSourceType FeatureSourceType { get; }

        /// <summary>The feature source's document.</summary>
        public override string ToString() => content;

        public void Dispose()
        {
            ResourceIdentifier.Dispose();
        }
    }
}
