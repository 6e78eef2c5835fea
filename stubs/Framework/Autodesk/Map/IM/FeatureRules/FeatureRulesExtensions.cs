// Stand-in for the framework's feature rule access of a connection: one rule plug-in handler per connection.
using System.Runtime.CompilerServices;
using Autodesk.Map.IM.Data;

namespace Autodesk.Map.IM.FeatureRules
{
    public static class FeatureRulesExtensions
    {
        private static readonly ConditionalWeakTable<TBConnection, FeatureRulePlugInHandler> handlers = new ConditionalWeakTable<TBConnection, FeatureRulePlugInHandler>();

        public static FeatureRulePlugInHandler GetFeatureRulesPlugInHandler(this TBConnection connection)
        {
            return handlers.GetValue(connection, c => new FeatureRulePlugInHandler());
        }
    }
}
