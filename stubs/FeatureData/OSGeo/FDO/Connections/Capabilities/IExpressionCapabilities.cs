// Stand-in for the feature data objects expression capabilities of a provider.
using OSGeo.FDO.Expression;

namespace OSGeo.FDO.Connections.Capabilities
{
    public interface IExpressionCapabilities
    {
        ExpressionType[] ExpressionTypes { get; }

        FunctionDefinitionCollection Functions { get; }
    }
}
