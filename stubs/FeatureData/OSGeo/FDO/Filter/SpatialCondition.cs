// Stand-in for the feature data objects API's spatial condition: a geometry property, a spatial operation and a geometry.
namespace OSGeo.FDO.Filter
{
    public class SpatialCondition : SearchCondition
    {
        internal static readonly string[] Keywords =
        {
            "CONTAINS", "CROSSES", "DISJOINT", "EQUALS", "INTERSECTS", "OVERLAPS", "TOUCHES", "WITHIN", "COVEREDBY", "INSIDE", "ENVELOPEINTERSECTS"
        };

        public SpatialCondition(string propertyName, SpatialOperations operation, Expression.Expression geometry)
            : this(new Expression.Identifier(propertyName), operation, geometry)
        {
        }

        public SpatialCondition(Expression.Identifier propertyName, SpatialOperations operation, Expression.Expression geometry)
        {
            PropertyName = propertyName;
            Operation = operation;
            Geometry = geometry;
        }

        public Expression.Identifier PropertyName { get; set; }

        public SpatialOperations Operation { get; set; }

        public Expression.Expression Geometry { get; set; }

        public override string ToString()
        {
            return PropertyName + " " + Keywords[(int)Operation] + " " + Geometry;
        }
    }
}
