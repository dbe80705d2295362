/*
 * Writes a small render theme into isolated storage and loads it with RuleReader. RuleOptimizer
 * then flattens it against fixed POI and way tag tables. The test checks which rules and drawing
 * instructions RuleLookup returns for each tag id and zoom. Tag ids are positions in the lists
 * passed to BuildLookup, so reordering wayTags or poiTags changes every id in the assertions.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using MyTrax.Model.MapVector.Rule;
using Xunit;

namespace MyTrax.Tests
{
    public class VectorRuleTests
    {
        /// <summary>
        /// A child rule is reached only when its parent's key, value and zoom-min also match. The
        /// tunnel rule's v="~|no" holds while no tunnel=yes tag is present, as the zoom 14 and 15
        /// checks show.
        /// </summary>
        private const string Style = @"<?xml version=""1.0"" encoding=""UTF-8""?>
<rendertheme xmlns=""http://mapsforge.org/renderTheme"" map-background=""#F8F8F8"">
  <rule e=""way"" k=""highway"" v=""*"" zoom-min=""10"">
    <rule e=""way"" k=""highway"" v=""primary|secondary"">
      <line stroke=""#FF0000"" stroke-width=""1.5"" stroke-linecap=""butt"" />
      <rule e=""way"" k=""tunnel"" v=""~|no"" zoom-min=""14"">
        <line stroke=""#000000"" stroke-width=""0.2"" stroke-dasharray=""4,2"" />
      </rule>
    </rule>
  </rule>
  <rule e=""node"" k=""amenity"" v=""pub"" zoom-min=""16"">
    <symbol src=""symbols/pub.png"" />
    <caption k=""name"" font-size=""10"" fill=""#000000"" dy=""-12"" />
  </rule>
</rendertheme>";

        [Fact]
        public void StyleFileMatchesWaysAndPoisByTagAndZoom()
        {
            using (IsolatedStorageFile iso = IsolatedStorageFile.GetUserStoreForApplication())
            {
                // The folder matches the path given to Load below, and the symbol src is resolved
                // against it.
                iso.CreateDirectory("vfiles\\styles");
                using (StreamWriter writer = new StreamWriter(iso.CreateFile("vfiles\\styles\\test.xml")))
                    writer.Write(Style);
            }
            Rule rules = new RuleReader().Load("vfiles\\styles\\test.xml");
            Assert.Equal("#F8F8F8", rules.MapBackground);

            var wayTags = new List<string> { "highway=primary", "tunnel=yes", "highway=track" };
            var poiTags = new List<string> { "amenity=bar", "amenity=pub" };
            RuleLookup lookup = new RuleOptimizer(rules).BuildLookup(poiTags, wayTags);

            // At zoom 14 with only highway=primary, both the primary rule and its tunnel child
            // apply, with the parent's instructions first.
            List<Instruction> primary = lookup.Combine(RuleEntity.Way, new List<int> { 0 }, 14).SelectMany(r => r.Instructions).ToList();
            Assert.Equal(new[] { "#FF0000", "#000000" }, primary.Select(i => i.Stroke));
            Assert.Equal(new[] { 1.5, 0.2 }, primary.Select(i => i.StrokeWidth));
            Assert.Equal(LineCap.Butt, primary[0].StrokeLineCap);
            Assert.Equal("4,2", primary[1].StrokeDashArray);
            // Zoom 13 is below the tunnel rule's zoom-min of 14. At 15, tag id 1 (tunnel=yes)
            // fails ~|no. Either way one rule is left; the outer highway rule has no instructions
            // and is not counted.
            Assert.Single(lookup.Combine(RuleEntity.Way, new List<int> { 0 }, 13));
            Assert.Single(lookup.Combine(RuleEntity.Way, new List<int> { 0, 1 }, 15));
            // Zoom 9 fails the outer zoom-min of 10.
            Assert.Empty(lookup.Combine(RuleEntity.Way, new List<int> { 0 }, 9));
            // highway=track passes the outer wildcard but not primary|secondary, so no rule with
            // instructions applies.
            Assert.False(lookup.HasRule(RuleEntity.Way, new List<int> { 2 }, 15));
            // Node id 0 is amenity=bar, which no rule names.
            Assert.Empty(lookup.Combine(RuleEntity.Node, new List<int> { 0 }, 17));

            List<Instruction> pub = lookup.Combine(RuleEntity.Node, new List<int> { 1 }, 17).Single().Instructions;
            // The relative src is joined to the style's folder, with its slash turned into a
            // backslash.
            Assert.Equal("vfiles\\styles\\symbols\\pub.png", ((Symbol)pub[0]).BitmapFile);
            Assert.Equal(-12, ((Caption)pub[1]).OffsetY);
            Assert.Empty(lookup.Combine(RuleEntity.Node, new List<int> { 1 }, 15));

            // The interpreter takes tag strings rather than ids, and yields the very same
            // instruction list object as the lookup.
            lookup.Interpreter.Zoom = 17;
            lookup.Interpreter.Interpret(RuleEntity.Node, new List<string> { "amenity=pub", "name=Anchor" });
            Assert.Same(pub, lookup.Interpreter.RulesResult.Single().Instructions);
        }
    }
}
