using System;
using System.Collections.Generic;

namespace MyTrax.Model.MapVector.Rule
{
    /// <summary>
    /// A rule of a render theme: it applies to an element ("node", "way" or "any") at zoom levels
    /// ZoomMin to ZoomMax with a tag whose key is in Keys and value in Values ("*" any, "~" also
    /// when no tag has the key); then its instructions draw it and its sub-rules are tried.
    /// The root holds the theme's top rules and MapBackground.
    /// </summary>
    public class Rule
    {
        public string MapBackground { get; set; }
        public List<Instruction> Instructions { get; set; }
        public List<Rule> SubRules { get; set; }
        public int RowInStyleFile { get; set; }
        public string Element { get; set; }
        public List<string> Keys { get; set; }
        public List<string> Values { get; set; }
        public int ZoomMin { get; set; }
        public int ZoomMax { get; set; }

        public Rule()
        {
            MapBackground = "#FFFFFF";
            Instructions = new List<Instruction>();
            SubRules = new List<Rule>();
            Element = "any";
            Keys = new List<string> { "*" };
            Values = new List<string> { "*" };
            ZoomMin = 0;
            ZoomMax = 127;
        }

        public bool IsFor(RuleEntity entity, int zoom)
        {
            return (Element == "any" || Element == (entity == RuleEntity.Node ? "node" : "way")) && zoom >= ZoomMin && zoom <= ZoomMax;
        }

        /// <summary>
        /// Tags are "key=value" strings.
        /// </summary>
        public bool HasKey(string tag)
        {
            return Keys[0] == "*" || Keys.Contains(tag.Split('=')[0]);
        }

        public bool HasValue(string tag)
        {
            return HasKey(tag) && (Values[0] == "*" || Values.Contains(tag.Substring(tag.IndexOf('=') + 1)));
        }

        public bool Matches<T>(IEnumerable<T> tags, Func<T, bool> hasKey, Func<T, bool> hasValue)
        {
            bool keyFound = false;
            foreach (T tag in tags)
            {
                if (hasValue(tag)) return true;
                keyFound |= hasKey(tag);
            }
            return !keyFound && Values.Contains("~");
        }

        /// <summary>
        /// Adds the matching rules that draw (have instructions or no sub-rules) in style file order.
        /// </summary>
        public void Collect(RuleEntity entity, int zoom, Func<Rule, bool> matches, List<Rule> result)
        {
            foreach (Rule rule in SubRules)
            {
                if (rule.IsFor(entity, zoom) && matches(rule))
                {
                    if (rule.Instructions.Count > 0 || rule.SubRules.Count == 0) result.Add(rule);
                    rule.Collect(entity, zoom, matches, result);
                }
            }
        }
    }
}
