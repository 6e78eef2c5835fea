// Stand-in for the framework's feature service wrapper factory: the feature service in use.
namespace Autodesk.Map.IM.Data.Provider.FDO.FeatureServiceWrapper
{
    public class FeatureServiceManagerFactory
    {
        public static FeatureServiceManagerFactory Instance { get; } = new FeatureServiceManagerFactory();

        public FeatureServiceManager CurrentFeatureService { get; } = new FeatureServiceManager();
    }
}
