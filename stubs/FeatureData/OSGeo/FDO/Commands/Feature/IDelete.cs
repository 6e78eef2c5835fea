// Stand-in for the feature data objects API's IDelete: deletes the features of one class that meet the filter.
namespace OSGeo.FDO.Commands.Feature
{
    public interface IDelete : ICommand
    {
        void SetFeatureClassName(string value);

        /// <summary>Sets the filter from its text.</summary>
        void SetFilter(string value);

        /// <summary>The number of features deleted.</summary>
        int Execute();
    }
}
