/*
 * Wraps a ValueItem as a description, and equality, hashing and text all come from the wrapped
 * value. ReadFromXml accepts only a Description element: non-blank text becomes a string value,
 * and otherwise the first child is turned into a value item. WriteToXml appends a Description
 * element and lets the value write its own content into it.
 */
using System;
using System.Runtime.InteropServices;
using System.Xml;
using Solnolia.JVWorkspaceModel.Workspace.AlarmService.ValueItems;

namespace Solnolia.JVWorkspaceModel.Workspace.AlarmService
{
    [Serializable]
    [ComVisible(false)]
    public class Description : IEquatable<Description>
    {
        public const string XmlDescriptionElement = "Description";

        #region Constructor

        public Description() { }
        public Description(ValueItem value)
        {
            Value = value;
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Without a value, object's ToString supplies the type name.
        /// </summary>
        public override string ToString()
        {
            return Value == null ? base.ToString() : Value.ToString();
        }

        #endregion

        #region IEquatable<Description> Members

        public bool Equals(Description other)
        {
            if (other == null)
            {
                return false;
            }
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            // Values are compared with Equals(object, object), so two descriptions whose values
            // are both null are also equal.
            return Equals(other.Value, Value);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            // The runtime type must match exactly, so a derived description never equals a
            // Description.
            if (obj.GetType() != typeof (Description))
            {
                return false;
            }
            return Equals((Description) obj);
        }

        public override int GetHashCode()
        {
            // Matches Equals: a null value hashes to 0, and equal values hash alike through the
            // value's own GetHashCode.
            return Value != null ? Value.GetHashCode() : 0;
        }

        public Description Clone()
        {
            // Value must not be null. The copy wraps the result of the value's own Clone.
            return new Description(Value.Clone());
        }
        #endregion

        #region Properties

        public ValueItem Value { get; set; }
        #endregion

        #region Persistency

        public bool ReadFromXml(XmlNode myNode, Guid guidProject)
        {
            if (myNode == null)
            {
                return false;
            }
            if (!myNode.Name.Equals(XmlDescriptionElement, StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            // The project must exist before any value is built, and a missing project throws
            // instead of returning false.
            var project = Model.Instance.GetProjectFromGuid(guidProject);
            if(project== null)
            {
                throw new ApplicationException("Project not found");
            }

            var innerText = myNode.InnerText;
            // InnerText joins text from every descendant, so non-blank text anywhere below the
            // element takes the string branch. Empty or whitespace-only content falls through to
            // the child value.
            if (!String.IsNullOrWhiteSpace(innerText))
            {
                Value = StringValue.Create(innerText, project);
                return true;
            }
            // When ValueItem.Create gives null, Value becomes null and the read returns false.
            Value = ValueItem.Create(myNode.FirstChild, project);
            return Value != null;
        }

        public XmlElement WriteToXml(XmlElement parentElement)
        {
            if (parentElement == null || parentElement.OwnerDocument == null)
            {
                return null;
            }
            var myNode = parentElement.OwnerDocument.CreateElement(XmlDescriptionElement, parentElement.OwnerDocument.NamespaceURI);
            if (parentElement.AppendChild(myNode) == null)
            {
                return null;
            }
            // Returns null when Value is null or when its WriteXml gives null.
            if (Value != null && Value.WriteXml(myNode) != null)
            {
                // Value should write out all needed attributes
                return myNode;
            }
            return null;
        }

        #endregion
    }
}
