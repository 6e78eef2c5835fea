// Stand-in for the feature data objects API's IInsert: adds a feature of one class with the property values.
namespace OSGeo.FDO.Commands.Feature
{
    public interface IInsert : ICommand
    {
        void SetFeatureClassName(string value);

        PropertyValueCollection PropertyValues { get; }

        /// <summary>The number of features inserted.</summary>
        int Execute();
    }
}
