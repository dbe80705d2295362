/*
 * Precomputes, for every rule below the root, which positions in a map file's POI and way tag
 * tables its key test and its value test accept. It hands these per element kind, together with
 * the root, to a RuleLookup.
 */
using System.Collections.Generic;

namespace MyTrax.Model.MapVector.Rule
{
    /// <summary>
    /// Matches every rule once against the tag tables of a map file, so that elements are then
    /// matched by their tag ids.
    /// </summary>
    public class RuleOptimizer
    {
        private Rule root;

        public RuleOptimizer(Rule root)
        {
            this.root = root;
        }

        public RuleLookup BuildLookup(List<string> poiTags, List<string> wayTags)
        {
            Dictionary<RuleEntity, Dictionary<Rule, RuleTagIds>> tagIds = new Dictionary<RuleEntity, Dictionary<Rule, RuleTagIds>>();
            tagIds[RuleEntity.Node] = new Dictionary<Rule, RuleTagIds>();
            tagIds[RuleEntity.Way] = new Dictionary<Rule, RuleTagIds>();
            AddRules(root, poiTags, tagIds[RuleEntity.Node]);
            AddRules(root, wayTags, tagIds[RuleEntity.Way]);
            return new RuleLookup(root, tagIds);
        }

        /// <summary>
        /// Walks the tree depth first, so the root itself is never tested, only its descendants.
        /// Keys and values are recorded separately, each tag checked against both: a rule whose key
        /// test accepts tags 0 and 3 gets KeyIds [0, 3].
        /// </summary>
        private void AddRules(Rule parent, List<string> tags, Dictionary<Rule, RuleTagIds> byRule)
        {
            foreach (Rule rule in parent.SubRules)
            {
                RuleTagIds ids = new RuleTagIds();
                for (int id = 0; id < tags.Count; id++)
                {
                    if (rule.HasKey(tags[id])) ids.KeyIds.Add(id);
                    if (rule.HasValue(tags[id])) ids.ValueIds.Add(id);
                }
                byRule[rule] = ids;
                AddRules(rule, tags, byRule);
            }
        }
    }
}
