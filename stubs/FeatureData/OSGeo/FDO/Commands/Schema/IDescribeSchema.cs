// Stand-in for the feature data objects API's IDescribeSchema: reads the schemas of a connection.
namespace OSGeo.FDO.Commands.Schema
{
    public interface IDescribeSchema : ICommand
    {
        /// <summary>The qualified classes ("Schema:Class") to describe; all when none are named.</summary>
        OSGeo.FDO.Common.StringCollection ClassNames { get; set; }

        OSGeo.FDO.Schema.FeatureSchemaCollection Execute();
    }
}
