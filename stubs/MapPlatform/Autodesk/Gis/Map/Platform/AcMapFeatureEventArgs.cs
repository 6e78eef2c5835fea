// Stand-in for the map platform's event data of a feature written to a feature source: the source, the feature and whether an undo writes it.
using System;
using OSGeo.MapGuide;

namespace Autodesk.Gis.Map.Platform
{
    public class AcMapFeatureEventArgs : EventArgs
    {
        private readonly MgResourceIdentifier resourceIdentifier;
        private readonly AcMapFeature feature;
        private readonly bool undoing;

        public AcMapFeatureEventArgs(MgResourceIdentifier resourceIdentifier, AcMapFeature feature, bool undoing)
        {
            this.resourceIdentifier = resourceIdentifier;
            this.feature = feature;
            this.undoing = undoing;
        }

        /// <summary>The feature source the feature is written to.</summary>
        public MgResourceIdentifier GetResourceIdentifier() => resourceIdentifier;

        public AcMapFeature GetFeature() => feature;

        /// <summary>Whether the write undoes or redoes an earlier edit.</summary>
        public bool IsUndoing() => undoing;
    }
}
