/*
 * Wraps a FeatureServiceListener so it can be registered as an application service, reporting the
 * listener's FiringEnabled flag through Enabled. Dispose and RegisterRequiredServices do nothing,
 * so the service holds no resources of its own.
 */
using System;
using Autodesk.Map.IM.Data.Services;
using Autodesk.Map.IM.Services;
using Autodesk.Map.IM.Tools;
using JetBrains.Annotations;

namespace Autodesk.Map.IM.FeatureServiceListener
{
    public class FeatureServiceListenerControllerService : IFeatureServiceListenerControllerService
    {
        private FeatureServiceListener Listener { get; set; }

        public FeatureServiceListenerControllerService([NotNull] FeatureServiceListener listener)
        {
            if(listener == null) throw new ArgumentNullException("listener");
            Listener = listener;
        }

        #region IService Members

        public void Dispose()
        {
        }

        public void RegisterRequiredServices()
        {
        }

        public bool IsCompatible(IService service)
        {
            var fslcs = service as FeatureServiceListenerControllerService;
            if (ReferenceEquals(null, fslcs))
                return false;

            // Only another controller wrapping the very same listener instance counts as
            // compatible; controllers over different listeners do not.
            return ReferenceEquals(fslcs.Listener, Listener);
        }

        public BoolFlag Enabled
        {
            get { return Listener.FiringEnabled; }
        }

        #endregion
    }
}
