// Stand-in for the feature data objects API's IFeatureReader: steps through selected features.
namespace OSGeo.FDO.Commands.Feature
{
    public interface IFeatureReader
    {
        bool ReadNext();

        void Close();
    }
}
