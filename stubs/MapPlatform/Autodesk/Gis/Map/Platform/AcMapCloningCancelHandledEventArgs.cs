// Stand-in for the map platform's event data before features are cloned: a handler may cancel the cloning or handle it.
using System.Collections.Generic;
using OSGeo.MapGuide;

namespace Autodesk.Gis.Map.Platform
{
    public class AcMapCloningCancelHandledEventArgs : AcMapCloningEventArgs
    {
        public AcMapCloningCancelHandledEventArgs(MgResourceIdentifier resourceIdentifier, IList<AcMapFeature> featuresOriginal, IList<AcMapFeature> featuresCloned)
            : base(resourceIdentifier, featuresOriginal, featuresCloned)
        {
        }

        public bool Cancel { get; set; }

        public bool Handled { get; set; }
    }
}
