/*
 * Points an alarm value at a tag: either a tag database entry identified by namespace and name, or
 * a communication service source string. The Create overloads try three routes in order. First
 * comes text that TagValidator already treats as a tag, then typed Tag text whose value is a tag,
 * then a lookup of that value as a tag database path in the project; each route fills Source,
 * Name, Namespace and IsTagDbTag. Value returns a value given to the two-string constructor if
 * there is one, and otherwise JdePath.
 */
namespace Solnolia.JVWorkspaceModel.Workspace.AlarmService.ValueItems
{
    using System;
    using System.Diagnostics;
    using System.Globalization;
    using System.Runtime.InteropServices;
    using Common.Contracts.TagDB;
    using Common.JetViewSystem.TagDbFile.CompilerHelper;
    using Workspace.Project;
    using Workspace.TagDbItems;

    using System.Xml;

    [ComVisible(false)]
    public class TagValue : ValueItem, IEquatable<TagValue>
    {
        public const string XmlTypeName = "Tag";
        public const string DisplayTypeName = "Tag";

        #region Members
        /// <summary>
        /// Set only by the two-string constructor, and it takes precedence over JdePath in Value.
        /// </summary>
        private string _sNewValue;
        private JVProjectItem _project;
        #endregion

        #region ValueItem members

        public override string DisplayName
        {
            get { return DisplayTypeName; }
        }

        public override string TypeName
        {
            get { return XmlTypeName; }
        }
        #endregion

        #region Constructors
        public TagValue()
        {
            
        }
        
        /// <summary>
        /// Builds a plain named tag with empty Source and Namespace that is not a tag database
        /// entry.
        /// </summary>
        public TagValue(string sName, string sValue)
        {
            _sNewValue = sValue;
            this.Name = sName;
            this.IsTagDbTag = false;
            this.Source = "";
            this.Namespace = "";
        }
        #endregion

        public static TagValue Create(JVTag jvTag, JVProjectItem project)
        {
            // The tag is parsed from the JVTag's source; a null result passes straight through.
            TagValue t = TagValue.Create(jvTag.Source, project);
            if(t == null)
            {
                return null;
            }

            if(!t.IsTagDbTag)
            {
                // Non-database tags take the JVTag's name in place of the source text; database
                // tags keep the name parsed from their source.
                t.Name = jvTag.Name;
            }
                
            return t;
        }

        public static TagValue Create(string text, JVProjectItem project)
        {
            if(string.IsNullOrWhiteSpace(text))
            {
                return null;
            }

            // A missing project is only logged, because only the database path lookup needs it,
            // and that lookup then fails.
            if(project == null)
            {
                Trace.WriteLine("TagValue.Create -> No project!");
            }

            var res = new TagValue { _project = project };

            if(TagValidator.IsTag(text))
            {
                if(!res.InitFromTag(text))
                {
                    return null;
                }
                return res;
            }

            string t;
            // Typed "Tag" text is unwrapped, then the value is tried first as a tag and then as a
            // tag database path.
            if(CheckTypeInfo(text, DisplayTypeName, out t))
            {
                if(TagValidator.IsTag(t))
                {
                    if(!res.InitFromTag(t))
                    {
                        return null;
                    }
                    return res;
                }
                if(res.InitFromTagDbMgrName(t))
                {
                    return res;
                }
            }
            Trace.WriteLine("TagValue.Create -> Failed to create Tag from: " + text);
            return null;
        }

        public override string ToString()
        {
            // Non-database tags print the type name, the separator and Name; database tags defer
            // to the base form.
            return IsTagDbTag == false ? TypeName + TypeSeparator + Name : base.ToString();
        }

        #region INIT
        private bool InitFromTag(string text)
        {
            // Tag database sources are checked first; anything else must be a communication
            // service source.
            if(TagDbTagValidator.IsTagDbSource(text))
            {
                return InitFromTagDbSource(text);
            }

            return CommServiceTagValidator.IsCommunicationServiceSource(text) && InitFromCommunicationSource(text);
        }

        private bool InitFromCommunicationSource(string text)
        {
            var match = CommServiceTagValidator.CommunicationServiceSourceValidator.Match(text);
            if(!match.Success)
            {
                Trace.WriteLine("TagValue.InitFromTag -> Text: " + text + " is  NO Communication Source");
                return false;
            }

            // For communication sources, Source and Name both hold the whole text, so JdePath is
            // that text as well.
            this.Source = text;
            this.Name = text;
            return true;
        }

        private bool InitFromTagDbSource(string text)
        {
            var match = TagDbTagValidator.TagDbSourceValidator.Match(text);
            if(!match.Success)
            {
                Trace.WriteLine("TagValue.InitFromTag -> Text: " + text + " is  NO TagDb Source");
                return false;
            }

            // This flag is set before the group checks below, but on failure Create discards the
            // whole item.
            this.IsTagDbTag = true;

            var group = TagDbTagValidator.GetNamespaceGroup(match);
            if(group == null || !group.Success)
            {
                Trace.WriteLine("TagValue.InitFromTagDbMgrSource -> Text: " + text + " Found no namesspace");
                return false;
            }

            var descrGroup = TagDbTagValidator.GetNameGroup(match);
            if(descrGroup == null || !descrGroup.Success)
            {
                Trace.WriteLine("TagValue.InitFromTagDbMgrSource -> Text: " + text + " Found no TagDescription");
                return false;
            }

            this.Namespace = group.Value;
            this.Name = descrGroup.Value;
            // Source is rebuilt from the parsed namespace and name rather than copied from the
            // input text.
            this.Source = CommServiceTagValidator.FromTagDbSource(this.Namespace, this.Name);

            if(string.IsNullOrWhiteSpace(Namespace) || string.IsNullOrWhiteSpace(Name))
            {
                Trace.WriteLine("TagValue.InitFromTagDbMgrSource -> Text: " + text + " Failed to init Tag");
            }

            return !string.IsNullOrWhiteSpace(Namespace) && !string.IsNullOrWhiteSpace(Name);
        }

        private bool InitFromTagDbMgrName(string value)
        {
            if(null == _project)
            {
                return false;
            }

            IStxBaseItem foundItem = _project.FindTagDbItemFromPath(value);

            if(foundItem != null)
            {
                // ComputeItem runs before Scope and the link are read.
                foundItem.ComputeItem();

                this.Namespace = foundItem.Scope.Name;
                this.Name = foundItem.GetTagDBLink(false);
                // IsTagDbTag is left unchanged here, so a tag made this way has the non-database
                // ToString, JdePath and WriteXml forms.
                this.Source = CommServiceTagValidator.FromTagDbSource(this.Namespace, this.Name);
                
                return true;
            }
                
            Trace.WriteLine("TagValue.InitFromTagDbMgrName -> Failed to find TagDBitem: " + value);

            return false;
        }
        #endregion

        #region IEquatable<TagValue>
        public bool Equals(TagValue other)
        {
            if(null == other) return false;
            if(ReferenceEquals(this, other)) return true;
            // Besides base equality, IsTagDbTag, Name and Namespace must all match; Source and the
            // constructor value are not compared.
            if(base.Equals(other))
            {
                if(other.IsTagDbTag.Equals(IsTagDbTag) && 
                   Equals(other.Name, Name))
                {
                    return Equals(other.Namespace, Namespace);
                }
            }
            return false;
        }

        public override bool Equals(object obj)
        {
            if(null == obj) return false;
            // The as cast lets a derived instance compare through the typed Equals.
            return ReferenceEquals(this, obj) || Equals(obj as TagValue);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                int hashCode = base.GetHashCode();
                // Multiplying by 397 mixes the fields, and unchecked lets overflow wrap instead of
                // throwing.
                hashCode = (hashCode*397) ^ (Name != null ? Name.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (Namespace != null ? Namespace.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ IsTagDbTag.GetHashCode();
                return hashCode;
            }
        }
        #endregion

        #region Returns
        public string Source { get; protected set; }
        public string Name { get; protected set; }
        public string Namespace { get; protected set; }
        public bool IsTagDbTag { get; protected set; }

        public string JdePath
        {
            get
            {
                // A database tag in namespace "Plant" named "Temp" gives "Plant.Temp"; any other
                // tag gives Name alone.
                return IsTagDbTag ? Namespace + "." + Name : Name;
            }
        }

        public override object Value { get { return _sNewValue ?? this.JdePath; } }
        /// <summary>
        /// Never static, so ValueComparer.CanCompare rejects any pair that includes a tag.
        /// </summary>
        public override bool IsStaticValue { get { return false; } }
        #endregion

        #region XML
        public override XmlElement WriteXml(XmlNode parentNode)
        {
            var node = base.WriteXml(parentNode);
            if(node == null)
            {
                return null;
            }

            // Source goes into the Value attribute with invariant culture.
            node.SetAttribute("Value", Convert.ToString(Source, CultureInfo.InvariantCulture));
            if(!IsTagDbTag)
            {
                // Only non-database tags store Name; database tags write only their Source.
                node.SetAttribute("Name", Name);
            }
            return node;
        }
        #endregion
    }
}
