// Stand-in for the feature data objects API's IDescribeSchema: reads the schemas of a connection.
namespace OSGeo.FDO.Commands.Schema
{
    public interface IDescribeSchema : ICommand
    {
        /// <summary>The schema to describe; null for all.</summary>
        string SchemaName { get; set; }

        /// <summary>The classes to describe; empty for all.</summary>
        OSGeo.FDO.Common.StringCollection ClassNames { get; }

        OSGeo.FDO.Schema.FeatureSchemaCollection Execute();
    }
}
