// Stand-in for the feature data objects API's IDescribeSchema: reads the schemas of a connection.
namespace OSGeo.FDO.Commands.Schema
{
    public interface IDescribeSchema : ICommand
    {
        /// <summary>The schema to describe; null for all.</summary>
        string SchemaName { get; set; }

        /// <summary>The classes to describe, by name or qualified ("Schema:Class"); all when none are named.</summary>
        OSGeo.FDO.Common.StringCollection ClassNames { get; set; }

        OSGeo.FDO.Schema.FeatureSchemaCollection Execute();
    }
}
