// Stand-in for the feature data objects API's IApplySchema: creates or replaces a schema in the data store.
namespace OSGeo.FDO.Commands.Schema
{
    public interface IApplySchema : ICommand
    {
        OSGeo.FDO.Schema.FeatureSchema FeatureSchema { get; set; }

        void Execute();
    }
}
