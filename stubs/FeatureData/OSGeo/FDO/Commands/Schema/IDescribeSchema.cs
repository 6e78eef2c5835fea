// Stand-in for the feature data objects API's IDescribeSchema: reads the schemas of a connection.
namespace OSGeo.FDO.Commands.Schema
{
    public interface IDescribeSchema : ICommand
    {
        OSGeo.FDO.Schema.FeatureSchemaCollection Execute();
    }
}
