using System.Collections.Generic;

namespace MyTrax.Model.MapVector.Rule
{
    /// <summary>
    /// The rules matched by the tag ids of one map file (RuleOptimizer builds it), and the
    /// interpreter for matching by tag strings.
    /// </summary>
    public class RuleLookup
    {
        private Rule root;
        private Dictionary<RuleEntity, Dictionary<Rule, RuleTagIds>> tagIds;

        public RuleInterpreter Interpreter { get; private set; }

        public RuleLookup(Rule root, Dictionary<RuleEntity, Dictionary<Rule, RuleTagIds>> tagIds)
        {
            this.root = root;
            this.tagIds = tagIds;
            Interpreter = new RuleInterpreter(root);
        }

        public List<Rule> Combine(RuleEntity entity, List<int> ids, int zoom)
        {
            List<Rule> result = new List<Rule>();
            Dictionary<Rule, RuleTagIds> byRule = tagIds[entity];
            root.Collect(entity, zoom, rule => rule.Matches(ids, byRule[rule].KeyIds.Contains, byRule[rule].ValueIds.Contains), result);
            return result;
        }

        public bool HasRule(RuleEntity entity, List<int> ids, int zoom)
        {
            return Combine(entity, ids, zoom).Count > 0;
        }
    }

    /// <summary>
    /// The ids of the tags of a tag table that have a rule's key, and that have its key and value.
    /// </summary>
    public class RuleTagIds
    {
        public HashSet<int> KeyIds = new HashSet<int>();
        public HashSet<int> ValueIds = new HashSet<int>();
    }
}
