// Stand-in for the framework's feature rule: one rule the rule engine runs on a connection's feature edits.
namespace Autodesk.Map.IM.FeatureRules
{
    public interface IRuleEntity
    {
        string Name { get; }
    }
}
