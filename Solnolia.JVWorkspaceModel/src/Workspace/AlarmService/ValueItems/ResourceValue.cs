/*
 * Refers to a localized resource by its Id within a project, for use as an alarm value. Create and
 * CreateUnchecked build the item from text. Equals and the hash use only the Id, while ToString
 * and ToHeaderText look the Id up in the project's resource manager for whatever language is
 * active at the time of the call.
 */
namespace Solnolia.JVWorkspaceModel.Workspace.AlarmService.ValueItems
{
    using System;
    using System.Runtime.InteropServices;
    using System.Xml;
    using Common.Contracts.Enum;
    using Workspace.Project;

    [ComVisible(false)]
    public class ResourceValue : ValueItem, IEquatable<ResourceValue>
    {
        public const string XmlTypeName = "Resource";
        public const string DisplayTypeName = "Resource";

        /// <summary>
        /// Used only to resolve text in ToText and to carry over in Clone; equality ignores it.
        /// </summary>
        public JVProjectItem Project { get; private set; }

        public override string DisplayName
        {
            get { return DisplayTypeName; }
        }

        public override string TypeName
        {
            get { return XmlTypeName; }
        }

        private ResourceValue()
        {
        }

        public ResourceValue(JVProjectItem projectItem)
        {
            Project = projectItem;
        }

        public static ResourceValue CreateUnchecked(string text, JVProjectItem projectItem)
        {
            // Stores the text as the Id with no type check; blank text gives null.
            return string.IsNullOrWhiteSpace(text) == false ? new ResourceValue { Id = text, Project = projectItem } : null;
        }

        public static ResourceValue Create(string text, JVProjectItem projectItem)
        {
            if(string.IsNullOrWhiteSpace(text))
            {
                return null;
            }

            string value;
            // Prefixes the text with "Resource: " before CheckTypeInfo and returns null when that
            // check fails. The Id is the value that CheckTypeInfo hands back.
            if(!CheckTypeInfo(DisplayTypeName + ": " + text, DisplayTypeName, out value))
            {
                return null;
            }

            return new ResourceValue(projectItem) { Id = value };
        }

        public string Id { get; internal set; }

        public bool Equals(ResourceValue other)
        {
            if(null == other) return false;
            // Two items with the same Id are equal even when they belong to different projects.
            return ReferenceEquals(this, other) || Equals(other.Id, Id);
        }

        public override bool Equals(object obj)
        {
            if(null == obj) return false;
            if(ReferenceEquals(this, obj)) return true;
            return obj.GetType() == typeof(ResourceValue) && Equals((ResourceValue)obj);
        }

        public override int GetHashCode()
        {
            return Id == null ? 0 : Id.GetHashCode();
        }

        public override object Value { get { return this.Id; } }
        public override bool IsStaticValue { get { return true; } }

        public override void ReadXml(XmlNode myNode)
        {
            base.ReadXml(myNode);
            var element = myNode as XmlElement;
            if(null == element)
            {
                // Only an element can supply attributes through GetAttribute, so any other node
                // type is rejected.
                throw new InvalidCastException("XmlNode to XmlElement!");
            }
            // GetAttribute returns an empty string when Value is missing, so the Id is never null
            // after reading.
            this.Id = element.GetAttribute("Value");
        }

        public override ValueItem Clone()
        {
            // Cloning goes back through Create, so an item whose Id is blank clones to null.
            return Create(this.Id, Project);
        }

        public override string ToString()
        {
            return ToText(false);
        }

        public string ToHeaderText()
        {
            return ToText(true);
        }

        private string ToText(bool isHeaderText)
        {
            if(this.Value == null)
            {
                return String.Empty;
            }

            ResourceType resType;
            string result;
            int refs;

            // The lookup uses the Id as the key; the resource type and reference count it returns
            // are not used.
            if(Project.ResourceManager.GetResourceValueForActiveLanguage(this.Value.ToString(), out result, out resType, out refs))
            {
                if(isHeaderText)
                {
                    // Header text is the resolved text alone, without the display name and
                    // separator.
                    return result;
                }
                return DisplayName + TypeSeparator + result;
            }
            // A failed lookup gives an empty string instead of the raw Id.
            return String.Empty;
        }
    }
}
