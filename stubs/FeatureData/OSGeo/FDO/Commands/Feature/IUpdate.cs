// Stand-in for the feature data objects API's IUpdate: sets the property values of the features of one class that meet the filter.
namespace OSGeo.FDO.Commands.Feature
{
    public interface IUpdate : ICommand
    {
        void SetFeatureClassName(string value);

        /// <summary>Sets the filter from its text.</summary>
        void SetFilter(string value);

        PropertyValueCollection PropertyValues { get; }

        /// <summary>The number of features updated.</summary>
        int Execute();
    }
}
