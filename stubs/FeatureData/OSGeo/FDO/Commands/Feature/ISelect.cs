// Stand-in for the feature data objects API's ISelect: reads the features of one class.
namespace OSGeo.FDO.Commands.Feature
{
    public interface ISelect : IBaseSelect
    {
        IFeatureReader Execute();
    }
}
