// Stand-in for the map platform's expression editor capability set: what expressions and filters the data source allows.
using System.Collections.Generic;
using OSGeo.FDO.Connections.Capabilities;
using OSGeo.FDO.Expression;
using OSGeo.FDO.Filter;

namespace Autodesk.Gis.UI.ExpressionEditor
{
    public class ExtendedFdoCapability
    {
        public List<ExpressionType> ExpressionTypes { get; } = new List<ExpressionType>();

        public List<FunctionDefinition> FunctionDefinitions { get; } = new List<FunctionDefinition>();

        public List<ConditionType> ConditionTypes { get; } = new List<ConditionType>();

        public List<DistanceOperations> DistanceOperations { get; } = new List<DistanceOperations>();

        public List<SpatialOperations> SpatialOperations { get; } = new List<SpatialOperations>();

        /// <summary>The ways of selecting by a boundary that the class's provider supports.</summary>
        public List<SpatialOperationDefinition> DefinedSpatialOperations { get; } = new List<SpatialOperationDefinition>();
    }
}
