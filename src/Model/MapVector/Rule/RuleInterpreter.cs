/*
 * Finds, for one element kind and the Zoom set beforehand, the rules under the root whose key and
 * value tests accept an element's tag strings. Each Interpret call replaces RulesResult with a
 * fresh list.
 */
using System.Collections.Generic;

namespace MyTrax.Model.MapVector.Rule
{
    /// <summary>
    /// Matches the rules against an element's tag strings at Zoom.
    /// </summary>
    public class RuleInterpreter
    {
        private Rule root;

        public int Zoom { get; set; }
        public List<Rule> RulesResult { get; private set; }

        public RuleInterpreter(Rule root)
        {
            this.root = root;
            RulesResult = new List<Rule>();
        }

        public void Interpret(RuleEntity entity, List<string> tags)
        {
            RulesResult = new List<Rule>();
            root.Collect(entity, Zoom, rule => rule.Matches(tags, rule.HasKey, rule.HasValue), RulesResult);
        }
    }
}
