/*
 * Acts as a scoped switch for display models whose definition asks to show deleted features. For
 * each feature source it touches, it turns the provider's show-deleted flag on, and it turns the
 * flag off again in Dispose. The constructor takes a global MultiThreadingLock and Dispose
 * releases it, so the whole span between them is serialized against other holders of that lock.
 * SetForConnection and SetForLayer share setShowDeletedOn. This set stops a source from being
 * switched twice and records which sources need resetting.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using OSGeo.MapGuide;

using Autodesk.Map.IM.Display.Settings;
using Autodesk.Map.IM.Data.Provider.FDO.FeatureServiceWrapper;


namespace Autodesk.Map.IM.Display.GraphicsGeneration
{
    class ShowDeleted : IDisposable
    {
        private readonly bool setShowDeleted;
        /// <summary>
        /// Holds the ids switched on so far; Dispose turns off exactly these and no others.
        /// </summary>
        private readonly HashSet<string> setShowDeletedOn = new HashSet<string>();
        private readonly Gis.Map.Platform.AcMapFeatureService featureService = (Gis.Map.Platform.AcMapFeatureService)Gis.Map.Platform.AcMapServiceFactory.GetService(Gis.Map.Platform.AcServiceType.Feature);
        private MultiThreadingLock multiThreadingLock;

        public ShowDeleted(IGraphicsGenerator graphicsGenerator)
        {
            if (graphicsGenerator.DisplayModel != null &&
                ((Display.DisplayModelManagement.Schema.DisplayModelType)graphicsGenerator.DisplayModel.Definition).ShowDeleted)
            {
                this.setShowDeleted = true;
            }
            if (this.setShowDeleted)
            {
                this.multiThreadingLock = MultiThreadingLock.LockGlobal();
            }
        }

        public void SetForConnection(Data.TBConnection connection)
        {
            if (this.setShowDeleted)
            {
                string featureSourceId = connection.FeatureSource;
                // A connection is switched only if its FDO provider name followed by a dot is a
                // prefix of Constants.TBProviderName; for example, provider "P" matches "P.Q" but
                // not "PQ".
                if (!setShowDeletedOn.Contains(featureSourceId) &&
                    Constants.TBProviderName.StartsWith(connection.Identifier.FdoProviderName + "."))
                {
                    MgResourceIdentifier resId = new MgResourceIdentifier(featureSourceId);
                    FeatureSourceManager.CallSetShowDeleted(this.featureService, resId, true);
                    // The identifier is disposed straight away, because only the feature source id
                    // string is kept.
                    resId.Dispose();
                    this.setShowDeletedOn.Add(featureSourceId);
                }
            }
        }

        public void SetForLayer(Gis.Map.Platform.AcMapLayer layer)
        {
            if (this.setShowDeleted)
            {
                string featureSourceId = layer.FeatureSourceId;
                if (!setShowDeletedOn.Contains(featureSourceId))
                {
                    // Opens the feature source only to read its provider type, and the entry is
                    // disposed as soon as the check is done.
                    using (var featureSource = new FeatureSourceEntry(featureSourceId))
                    {
                        if (Constants.TBProviderName.StartsWith(featureSource.FeatureSourceType.Provider + "."))
                        {
                            FeatureSourceManager.CallSetShowDeleted(this.featureService, featureSource.ResourceIdentifier, true);
                            this.setShowDeletedOn.Add(featureSourceId);
                        }
                    }
                }
            }
        }

        public void Dispose()
        {
            if (!this.setShowDeleted)
            {
                return;
            }

            // The lock is released in finally, so a failing reset cannot leave the global lock
            // held.
            try
            {
                foreach (string featureSourceId in this.setShowDeletedOn)
                {
                    MgResourceIdentifier resId = new MgResourceIdentifier(featureSourceId);
                    FeatureSourceManager.CallSetShowDeleted(this.featureService, resId, false);
                    resId.Dispose();
                }
            }
            finally
            {
                if (this.multiThreadingLock != null)
                {
                    this.multiThreadingLock.Dispose();
                }
            }
        }
    }
}
