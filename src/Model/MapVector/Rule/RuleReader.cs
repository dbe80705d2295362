/*
 * Loads a render theme from the application's isolated store into a tree of Rule objects. Load
 * reads the XML with line info, remembers the theme's folder and passes the root element to
 * ReadRules. ReadRules recurses through nested rule elements and sends every other child element
 * to ReadInstruction. ReadInstruction builds an instruction by reflection and fills its properties
 * from the element's attributes, so the folder has to be set before any instruction is read.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO.IsolatedStorage;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;

namespace MyTrax.Model.MapVector.Rule
{
    /// <summary>
    /// Reads a render theme (XML) from the isolated store: rule elements (e, k, v with '|' between
    /// alternatives, zoom-min, zoom-max) nest, and their other elements (area, caption, circle,
    /// line, lineSymbol, pathText, symbol) become instructions, each attribute set on the property
    /// of that name ("stroke-width" StrokeWidth, src, r, k, dx, dy as below).
    /// </summary>
    public class RuleReader
    {
        /// <summary>
        /// Attributes whose names differ from their property. All others are matched by dropping
        /// hyphens and ignoring case.
        /// </summary>
        private static readonly Dictionary<string, string> PropertyNames = new Dictionary<string, string>
        {
            { "src", "BitmapFile" }, { "r", "Radius" }, { "k", "TextKey" }, { "dx", "OffsetX" }, { "dy", "OffsetY" }
        };
        private string folder;

        public Rule Load(string fileName)
        {
            XDocument doc;
            using (IsolatedStorageFile isoFile = IsolatedStorageFile.GetUserStoreForApplication())
            using (IsolatedStorageFileStream stream = isoFile.OpenFile(fileName, System.IO.FileMode.Open))
            {
                doc = XDocument.Load(stream, LoadOptions.SetLineInfo);
            }
            // Keeps everything up to and including the last backslash, so 'themes\osm.xml' gives
            // 'themes\'. A name without a backslash gives an empty folder, and bitmap paths are
            // then used as given.
            folder = fileName.Substring(0, fileName.LastIndexOf('\\') + 1);
            Rule root = new Rule();
            root.MapBackground = (string)doc.Root.Attribute("map-background") ?? root.MapBackground;
            ReadRules(doc.Root, root);
            return root;
        }

        private void ReadRules(XElement element, Rule parent)
        {
            foreach (XElement child in element.Elements())
            {
                if (child.Name.LocalName == "rule")
                {
                    Rule rule = new Rule();
                    // Line numbers exist only because Load asked for SetLineInfo.
                    rule.RowInStyleFile = ((IXmlLineInfo)child).LineNumber;
                    rule.Element = (string)child.Attribute("e") ?? rule.Element;
                    // A missing k or v means '*', and 'a|b' becomes the list [a, b].
                    rule.Keys = new List<string>(((string)child.Attribute("k") ?? "*").Split('|'));
                    rule.Values = new List<string>(((string)child.Attribute("v") ?? "*").Split('|'));
                    // Absent zoom attributes leave the defaults of a new Rule.
                    rule.ZoomMin = (int?)child.Attribute("zoom-min") ?? rule.ZoomMin;
                    rule.ZoomMax = (int?)child.Attribute("zoom-max") ?? rule.ZoomMax;
                    // Children are read before the rule joins its parent, so every SubRules list
                    // keeps document order.
                    ReadRules(child, rule);
                    parent.SubRules.Add(rule);
                }
                else
                {
                    // Elements with no matching Instruction type come back as null and are
                    // dropped.
                    Instruction instruction = ReadInstruction(child);
                    if (instruction != null) parent.Instructions.Add(instruction);
                }
            }
        }

        private Instruction ReadInstruction(XElement element)
        {
            string name = element.Name.LocalName;
            // The element name with its first letter upper-cased names a type in Instruction's
            // namespace and assembly, e.g. lineSymbol gives LineSymbol.
            Type type = typeof(Instruction).Assembly.GetType(typeof(Instruction).Namespace + "." + char.ToUpperInvariant(name[0]) + name.Substring(1));
            if (type == null || !typeof(Instruction).IsAssignableFrom(type)) return null;
            Instruction instruction = (Instruction)Activator.CreateInstance(type);
            foreach (XAttribute attribute in element.Attributes())
            {
                string property;
                // stroke-width becomes strokewidth, which the case-insensitive lookup matches to
                // StrokeWidth. Attributes with no such property are skipped.
                if (!PropertyNames.TryGetValue(attribute.Name.LocalName, out property)) property = attribute.Name.LocalName.Replace("-", "");
                PropertyInfo info = type.GetProperty(property, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                if (info == null) continue;
                string value = attribute.Value;
                // Only for src: 'file:/symbols/a.png' loses its prefix and leading slash and
                // becomes symbols\a.png under the theme folder.
                if (property == "BitmapFile") value = folder + value.Replace("file:", "").TrimStart('/').Replace('/', '\\');
                // Enums parse without regard to case. Other values use the invariant culture, so
                // '1.5' is read with a dot whatever the device language.
                info.SetValue(instruction, info.PropertyType.IsEnum ? Enum.Parse(info.PropertyType, value, true) : Convert.ChangeType(value, info.PropertyType, CultureInfo.InvariantCulture));
            }
            return instruction;
        }
    }
}
