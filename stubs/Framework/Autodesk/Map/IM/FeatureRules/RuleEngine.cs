// Stand-in for the framework's feature rule engine of a connection: the rules attached to it, in memory.
using System.Collections.Generic;

namespace Autodesk.Map.IM.FeatureRules
{
    public class RuleEngine
    {
        private readonly List<IRuleEntity> rules = new List<IRuleEntity>();

        /// <summary>The attached rules, in the order they were attached.</summary>
        public IEnumerable<IRuleEntity> GetRules()
        {
            return rules.ToArray();
        }

        public void AttachRule(IRuleEntity rule)
        {
            rules.Add(rule);
        }

        /// <summary>Detaches every rule: edits then run no rule until rules are attached again.</summary>
        public void DetachRules()
        {
            rules.Clear();
        }
    }
}
