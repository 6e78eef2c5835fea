// Stand-in for the framework's feature rule plug-in handler of a connection: its rule engine.
namespace Autodesk.Map.IM.FeatureRules
{
    public class FeatureRulePlugInHandler
    {
        public RuleEngine Engine { get; } = new RuleEngine();
    }
}
