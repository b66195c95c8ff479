/*
 * Holds alarm text that can contain numbered placeholders in braces, such as {0}, each bound to a
 * nested ValueItem by its number. Create removes an optional type prefix, and both SetNestedValue
 * and ReadXml fill the map from index to nested item. WriteXml splits Text around the
 * placeholders, writing each text piece as a Text attribute and each nested item under its own
 * NestedValue element. Any nested value makes the string non-static.
 */
namespace Solnolia.JVWorkspaceModel.Workspace.AlarmService.ValueItems
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Globalization;
    using System.Runtime.InteropServices;
    using System.Text.RegularExpressions;
    using System.Xml;

    using Workspace.Project;

    [ComVisible(false)]
    public sealed class StringValue : ValueItem
    {
        internal const string XmlTypeName = "String";
        public const string DisplayTypeName = "String";

        private JVProjectItem Project { get; set; }

        /// <summary>
        /// A shared instance with empty text and no project.
        /// </summary>
        public static readonly StringValue Empty = Create(string.Empty, null);
        /// <summary>
        /// The match is lazy, so each brace pair matches separately: in "{1} and {2}" the group
        /// captures "1" and then "2". Text without digits, such as "{a}", also matches.
        /// </summary>
        private static readonly Regex ContainsDynamics = new Regex(@"\{(?<dynamicIndex>.*?)\}");

        public override string DisplayName
        {
            get { return DisplayTypeName; }
        }

        public override string TypeName
        {
            get { return XmlTypeName; }
        }

        private StringValue()
        {
        }

        public StringValue(JVProjectItem projectItem)
        {
            this.Project = projectItem;
        }

        internal static StringValue Create(string text, JVProjectItem projectItem)
        {
            if(null == text)
            {
                return null;
            }

            string val;
            // Keeps the value that CheckTypeInfo extracts when it accepts typed String text, and
            // otherwise the whole text. So any non-null text produces an item.
            return CheckTypeInfo(text, XmlTypeName, out val) ? new StringValue { Text = val, Project = projectItem } : new StringValue { Text = text, Project = projectItem };
        }

        public override string ToString()
        {
            return Value.ToString();
        }

        public string Text { get; set; }

        public override object Value
        {
            get { return Text; }
        }

        /// <summary>
        /// Returns true only when no nested values exist.
        /// </summary>
        public override bool IsStaticValue
        {
            get { return !HasNestedDynamics; }
        }

        #region XML
        public override void ReadXml(XmlNode myNode)
        {
            base.ReadXml(myNode);

            if(myNode.Attributes != null)
            {
                Text = myNode.Attributes["Value"].Value;
            }

            // The map is created even when no NestedValue children follow.
            if(NestedValues == null)
            {
                NestedValues = new Dictionary<uint, ValueItem>();
            }
            foreach(XmlNode node in myNode.ChildNodes)
            {
                // Skips children not named NestedValue (ignoring case), children with no content,
                // and children with no attributes.
                if(!node.Name.Equals("NestedValue", StringComparison.OrdinalIgnoreCase) ||
                    !node.HasChildNodes || node.Attributes == null)
                {
                    continue;
                }
                var idxNode = node.Attributes["Id"];
                uint index;
                if(idxNode == null ||
                   !uint.TryParse(idxNode.Value, out index))
                {
                    continue;
                }
                // Dictionary.Add throws ArgumentException when two NestedValue children carry the
                // same Id.
                NestedValues.Add(index, ValueItem.Create(node.FirstChild, this.Project));
            }
        }

        public override ValueItem Clone()
        {
            StringValue clone = Create(Text, Project);

            if(NestedValues != null)
            {
                foreach(KeyValuePair<uint, ValueItem> pair in NestedValues)
                {
                    // Nested items are cloned as well, so the copy shares no nested objects with
                    // the original.
                    clone.SetNestedValue(pair.Key, pair.Value.Clone());
                }
            }
            return clone;
        }

        private XmlElement CreateNestedElement(XmlElement parentElement, Group nestedValueGroup)
        {
            ValueItem valueItem = null;
            // Only a placeholder holding a plain number finds a nested item. "{x}" or an index
            // with nothing bound returns null, and that makes WriteXml fail.
            uint? index = ExtractSingleIndexFromString(nestedValueGroup.Value);
            if(index != null)
            {
                valueItem = GetNestedValue(index.Value);
            }

            if(valueItem == null)
            {
                return null;
            }

            XmlDocument doc = parentElement.OwnerDocument;
            if(doc == null)
            {
                return null;
            }
            var el = doc.CreateElement("NestedValue");
            el.SetAttribute("Id", index.Value.ToString(CultureInfo.InvariantCulture));
            // The nested item writes its XML into el before el is attached, and el is appended
            // only when that write returned an element.
            var newEl = valueItem.WriteXml(el);
            if(newEl != null)
            {
                return parentElement.AppendChild(el) as XmlElement;
            }
            return null;
        }

        public override XmlElement WriteXml(XmlNode parentNode)
        {
            var myNode = base.WriteXml(parentNode);
            if(myNode == null)
            {
                return null;
            }
            var ownerDoc = myNode.OwnerDocument;
            if(ownerDoc == null)
            {
                return null;
            }
            // With no nested values the whole Text stays in the base output and no placeholder
            // splitting happens.
            if(NestedValues == null || NestedValues.Count < 1)
            {
                return myNode;
            }

            // For example, with Text "A{0}B" the group for "0" has Index 2 and Length 1. "A" goes
            // on myNode, a NestedValue element is added for index 0, start becomes 4, and "B" then
            // goes on that NestedValue element.
            int start = 0;
            XmlElement su = myNode;
            foreach(Group group in EnumerableNestedValueGroup(Text))
            {
                // Group.Index points just after the opening brace, so subtracting one more leaves
                // the brace out of the text piece.
                su.SetAttribute("Text", Text.Substring(start, group.Index - start - 1));
                su = CreateNestedElement(myNode, group);
                if(su == null)
                {
                    Trace.WriteLine("Cannot create nested xmlelement");
                    return null;
                }
                // Adding one skips the closing brace after the placeholder.
                start = group.Index + group.Length + 1;
            }

            // Trailing text goes on the last NestedValue element; when no placeholder was written
            // there is no split to make.
            if(ReferenceEquals(su, myNode) == false && start < Text.Length)
            {
                su.SetAttribute("Text", Text.Substring(start));
            }
            return myNode;
        }
        #endregion

        public static IEnumerable<Group> EnumerableNestedValueGroup(string text)
        {
            // Blank text yields nothing.
            if(string.IsNullOrWhiteSpace(text))
            {
                yield break;
            }

            Match m = ContainsDynamics.Match(text);
            while(m.Success)
            {
                Group g = m.Groups["dynamicIndex"];
                if(g.Success)
                {
                    yield return g;
                }
                m = m.NextMatch();
            }
        }

        public static uint? ExtractSingleIndexFromString(string text)
        {
            uint idx;
            // Removes braces at both ends, so "{3}" and "3" both give 3, while "x" gives null.
            if(uint.TryParse(text.Trim('{', '}'), out idx))
            {
                return idx;
            }

            return null;
        }

        #region NestedValues
        private Dictionary<uint, ValueItem> NestedValues { get; set; }

        /// <summary>
        /// Setting an index that already exists replaces its item instead of throwing.
        /// </summary>
        public void SetNestedValue(uint index, ValueItem valueItem)
        {
            if(NestedValues == null)
            {
                NestedValues = new Dictionary<uint, ValueItem>();
            }

            ValueItem old;
            if(NestedValues.TryGetValue(index, out old))
            {
                NestedValues[index] = valueItem;
            }
            else
            {
                NestedValues.Add(index, valueItem);
            }
        }

        public bool HasNestedDynamics
        {
            get { return NestedValues != null && NestedValues.Count > 0; }
        }

        /// <summary>
        /// Yields from the live map, so changing nested values while enumerating throws
        /// InvalidOperationException.
        /// </summary>
        public IEnumerable<KeyValuePair<uint, ValueItem>> EnumerableNestedDynamics()
        {
            if(NestedValues != null)
            {
                foreach(var pair in NestedValues)
                {
                    yield return pair;
                }
            }
        }

        public ValueItem GetNestedValue(uint index)
        {
            if(NestedValues == null)
            {
                return null;
            }

            ValueItem valueItem;
            return NestedValues.TryGetValue(index, out valueItem) ? valueItem : null;
        }

        public void ClearNestedValues()
        {
            if(NestedValues == null)
            {
                return;
            }
            // Empties the map but keeps the instance, so HasNestedDynamics turns false.
            NestedValues.Clear();
        }
        #endregion
    }
}
