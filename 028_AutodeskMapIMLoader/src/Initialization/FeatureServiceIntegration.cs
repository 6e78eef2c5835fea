namespace Autodesk.Map.IM.Loader.Initialization
{
    using Autodesk.Map.IM.FeatureServiceListener;

    /// <summary>
    /// Set up things related with MapGuide's feature service to interact with Topobase
    /// </summary>
    internal class FeatureServiceIntegration
    {
        private static volatile bool setupCalled;

        public static void Setup()
        {
            // May run only once; a second call throws.
            if (setupCalled)
            {
                throw new System.InvalidOperationException("FeatureServiceIntegration.Setup() has already been called");
            }

            // Load the feature service listener
            var instance = FeatureServiceListenerFactory.Instance;

            // Set after the listener factory is read, so a failure there leaves Setup callable
            // again.
            setupCalled = true;
        }
    }
}
