/*
 * Represents an alarm priority as a numeric Prio with a Name and a Description, and supports
 * equality, ordering, cloning and XML round-tripping. Id is an alias of Prio, so code that keys by
 * Id sees the same number. Equality and hashing use only Name and Prio. Ordering sorts by Prio
 * first and then by Name, which PriorityList relies on for its binary searches. The parameterless
 * constructor gives the placeholder values that EmptyPriority also holds, and ReadFromXml falls
 * back to those values when attributes are missing.
 */
using System;
using System.Globalization;
using Solnolia.Common.Components.Generics;
using Solnolia.Common.Contracts.AlarmService;

namespace Solnolia.JVWorkspaceModel.Workspace.AlarmService
{
    [Serializable]
    [System.Runtime.InteropServices.ComVisible(false)]
    public class Priority : IXmlNodeSerializable, IEmptyElement<Priority>, ITypedCloneable<Priority>, IComparable<Priority>, INameableIdObject, IEquatable<Priority>
    {
        /// <summary>
        /// Shared placeholder with Prio 0 and the default Name. IsEmptyElement compares against it
        /// by value, so any instance with those two values counts as empty, whatever its
        /// Description.
        /// </summary>
        public static readonly Priority EmptyPriority = new Priority();

        public Priority EmptyElement => EmptyPriority;

        public bool IsEmptyElement()
        {
            return Equals(EmptyElement);
        }

        public Priority()
        {
            Description = @"Description";
            Name = @"Priority";
        }

        public Priority(uint prio):this()
        {
            Prio = prio;
        }
        public string Name { get; set; }

        public uint Id
        {

            get { return Prio; }
            set
            {
                Prio = value;
            }
        }

        public uint Prio { get; set; }

        public string Description { get; set; }

        public bool Equals(Priority other)
        {
            if (other == null)
            {
                return false;
            }
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            // Description is not compared, so two priorities that differ only in Description are
            // equal; this agrees with GetHashCode.
            return Equals(other.Name, Name) && other.Prio == Prio;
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
            // The exact type check means an instance of a derived type is never equal through this
            // overload.
            if (obj.GetType() != typeof(Priority))
            {
                return false;
            }
            return Equals((Priority)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                return ((Name != null ? Name.GetHashCode() : 0) * 397) ^ Prio.GetHashCode();
            }
        }

        public override string ToString()
        {
            return Prio + @" " + Name;
        }

        public Priority Clone()
        {
            // ReSharper disable once UseObjectOrCollectionInitializer
            var clone = new Priority();
            clone.Prio = Prio;
            clone.Description = Description;
            clone.Name = Name;
            return clone;
        }

        /// <summary>
        /// Orders by Prio ascending, so 2 comes before 5; equal Prio values fall back to a
        /// current-culture comparison of Name.
        /// </summary>
        public int CompareTo(Priority other)
        {
            if (other.Prio < Prio)
            {
                return 1;
                
            }
            if (other.Prio > Prio)
            {
                return -1;
            }
            return String.Compare (Name, other.Name, StringComparison.CurrentCulture);
        }

        public bool ReadFromXml(System.Xml.XmlDocument doc, System.Xml.XmlNode myNode, Guid guidProject)
        {
            if (myNode == null || doc == null)
            {
                return false;
            }
            // Only an element whose name matches the type name, ignoring case, is read; for any
            // other element the object is left unchanged and false is returned.
            if (!myNode.Name.Equals(GetType().Name, StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }
            Name = AlarmXmlDocument.GetAttributeValueAsString(myNode, @"Name", EmptyPriority.Name);
            Prio = AlarmXmlDocument.GetAttributeValueAsUInt(myNode, @"Id", EmptyPriority.Prio);
            Description = AlarmXmlDocument.GetChildWithTextNode(myNode, @"Description");
            return true;
        }

        public System.Xml.XmlElement WriteToXml(System.Xml.XmlDocument doc, System.Xml.XmlElement parentElement, bool suppressWritingChildren)
        {
            if (parentElement == null)
            {
                return null;
            }

            var node = doc.CreateElement(GetType().Name, doc.NamespaceURI);
            node.SetAttribute(@"Name", Name);
            // The invariant culture keeps locale-specific formatting out of the number, so
            // ReadFromXml can parse it back.
            node.SetAttribute(@"Id", Prio.ToString(CultureInfo.InvariantCulture));
            // A null or empty Description writes no Description child.
            if (!string.IsNullOrEmpty(Description))
            {
                AlarmXmlDocument.WriteChildTextNode(node, @"Description", Description);
            }
            parentElement.AppendChild(node);
            return node;
        }
    }
}
