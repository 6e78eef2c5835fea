// Stand-in for the map platform's event data of features cloned in a feature source: the source, the originals and their clones, in the same order.
using System;
using System.Collections.Generic;
using OSGeo.MapGuide;

namespace Autodesk.Gis.Map.Platform
{
    public class AcMapCloningEventArgs : EventArgs
    {
        public AcMapCloningEventArgs(MgResourceIdentifier resourceIdentifier, IList<AcMapFeature> featuresOriginal, IList<AcMapFeature> featuresCloned)
        {
            ResourceIdentifier = resourceIdentifier;
            FeaturesOriginal = featuresOriginal;
            FeaturesCloned = featuresCloned;
        }

        public MgResourceIdentifier ResourceIdentifier { get; }

        public IList<AcMapFeature> FeaturesOriginal { get; }

        public IList<AcMapFeature> FeaturesCloned { get; }
    }
}
