/*
 * Bundles a connection, an optional feature class name and a collection of feature ids into one
 * request for graphics generation. The constructor rejects a null connection or a null id
 * collection, while the class name may be null.
 */
using System;
using System.Collections.Generic;

using Autodesk.Map.IM.Data;
using JetBrains.Annotations;

namespace Autodesk.Map.IM.Display.GraphicsGeneration
{
    /// <summary>
    /// Specifies a set of features in a specific connection that should have their graphics generated.
    /// </summary>
    public class GraphicsGenerationFeatures
    {
        private readonly TBConnection connection;
        private readonly string featureClassName;
        private readonly ICollection<long> fids;

        public GraphicsGenerationFeatures([NotNull] TBConnection connection, [CanBeNull] string featureClassName, [NotNull] ICollection<long> fids)
        {
            if (null == connection)
                throw new ArgumentNullException("connection");
            if (null == fids)
                throw new ArgumentNullException("fids");
            this.connection = connection;
            this.featureClassName = featureClassName;
            // The caller's collection reference is stored as given, so changes the caller makes to
            // it later are visible through Fids.
            this.fids = fids;
        }

        [NotNull]
        public TBConnection Connection
        {
            get { return connection; }
        }

        [CanBeNull]
        public string FeatureClassName
        {
            get { return featureClassName; }
        }

        [NotNull]
        public ICollection<long> Fids
        {
            get { return fids; }
        }
    }
}
