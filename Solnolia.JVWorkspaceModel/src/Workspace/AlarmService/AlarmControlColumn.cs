/*
 * Describes one column of an alarm control: its type, alignment, width, header value and
 * visibility, plus a modified flag. Each property setter stores a value only when it differs from
 * the current one and then sets Modified, which raises IsModified on the change from unmodified to
 * modified. ReadFromXml writes a Column element straight into the backing fields, so loading marks
 * nothing as modified, and WriteToXml produces the same layout. ToJvsXml emits a flatter layout in
 * which every value, the header included, is an attribute.
 */
using System;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.Contracts.Extensions;
using Solnolia.JVWorkspaceModel.Workspace.AlarmService.ValueItems;

namespace Solnolia.JVWorkspaceModel.Workspace.AlarmService
{
    /// <summary>
    /// Equality and hashing depend on Type alone, so two columns of the same type with different
    /// widths or headers compare equal, and lookups such as Contains treat them as the same column.
    /// </summary>
    [ComVisible(false)]
    public class AlarmControlColumn : IEquatable<AlarmControlColumn>
    {
        #region Constant Xml

        public const string XmlListElementName = "ColumnList";

        public const string XmlElementName = "Column";
        public const string XmlActivatedAttributeName = "Activated";
        public const string XmlHorizontalAlignAttributeName = "HAlign";
        public const string XmlWidthAttributeName = "Width";
        public const string XmlTypeAttributeName = "Type";
        public const string XmlHeaderTextElementName = "Header";

        #endregion

        #region Members

        private EventColumnType _type;
        private HorizontalAlignment _horizontalAlign;
        private uint _width;
        private ValueItem _header;
        private bool _activated;
        private bool _modified;

        #endregion

        #region Constructor

        public AlarmControlColumn()
        {
            // A new column starts with a clone of the empty string value rather than a null
            // header.
            _header = StringValue.Empty.Clone();
        }

        #endregion

        #region IEquatable<AlarmControlColumn> Members
        public bool Equals(AlarmControlColumn other)
        {
            if (other == null)
            {
                return false;
            }
            // Only the types are compared, so columns holding the same enum member are equal
            // whatever their other properties are.
            return ReferenceEquals(this, other) || Equals(other.Type, Type);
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
            // The runtime type must match exactly, so an instance of a derived class never equals
            // an AlarmControlColumn, even with the same Type.
            return obj.GetType() == typeof(AlarmControlColumn) && Equals((AlarmControlColumn)obj);
        }

        public override int GetHashCode()
        {
            // Hashes the same single field that Equals compares, so equal columns always produce
            // equal hash codes.
            return Type.GetHashCode();
        }
        #endregion

        #region Properties

        /// <summary>
        /// Reflects the type of the column in the referring alarm control.
        /// </summary>
        public EventColumnType Type
        {
            get { return _type; }
            set
            {
                if (_type == value)
                {
                    return;
                }
                _type = value;
                Modified = true;
            }
        }

        /// <summary>
        /// Aligns a columns header as well as the content inside this column
        /// </summary>
        public HorizontalAlignment HorizontalAlign
        {
            get { return _horizontalAlign; }
            set
            {
                if (_horizontalAlign == value)
                {
                    return;
                }
                _horizontalAlign = value;
                Modified = true;
            }
        }

        /// <summary>
        /// Width of the column inside the referring alarm-control
        /// </summary>
        public uint Width
        {
            get { return _width; }
            set
            {
                if (_width == value)
                {
                    return;
                }
                _width = value;
                Modified = true;
            }
        }

        /// <summary>
        /// Name of the colum itself
        /// </summary>
        public ValueItem Header
        {
            // If the field was ever set to null, the getter restores an empty string header, so
            // readers never see null.
            get { return _header ?? (_header = StringValue.Empty.Clone()); }
            set
            {
                // The field is repaired first because the comparison below calls Equals on it.
                if (_header == null)
                {
                    _header = StringValue.Empty.Clone();
                }

                if (_header.Equals(value))
                {
                    return;
                }
                _header = value;
                Modified = true;
            }
        }

        /// <summary>
        /// Sets the visiablity of the column inside the alarm control
        /// </summary>
        public bool Activated
        {
            get { return _activated; }
            set
            {
                if (_activated == value)
                {
                    return;
                }
                _activated = value;
                Modified = true;
            }
        }

        /// <summary>
        /// Returns a nice typename of the given column
        /// </summary>
        public string TypeName
        {
            get
            {
                return (Type).ToDescription();
            }
        }

        public bool Modified
        {
            get { return _modified; }
            set
            {
                // Assigning the current value returns here, so IsModified is not raised again
                // while the flag is already set.
                if (_modified == value)
                {
                    return;
                }

                _modified = value;
                OnModified();
            }
        }

        #endregion

        #region Events

        public event Action IsModified;

        private void OnModified()
        {
            // Fires only when the flag has just become true, and clearing Modified happens
            // silently. Example: changing Width from 100 to 120 raises IsModified, but a later
            // change from 120 to 140 does not, because Modified is already true and its setter
            // returns early.
            if (_modified && IsModified != null)
            {
                IsModified();
            }
        }

        #endregion

        #region Persistency

        /// <summary>
        /// Throws ArgumentException unless myNode is an XmlElement and guidProject names a known
        /// project. The attributes are converted with JVConvert and assigned to the fields,
        /// bypassing the setters, so neither Modified nor IsModified changes.
        /// </summary>
        public void ReadFromXml(XmlNode myNode, Guid guidProject)
        {
            var element = myNode as XmlElement;
            if (element == null)
            {
                throw new ArgumentException("Node is not of Type XmlElement!");
            }
                
            _horizontalAlign = JVConvert.ConvertTo<HorizontalAlignment>(element.GetAttribute(XmlHorizontalAlignAttributeName));
            _width = JVConvert.ConvertTo<uint>(element.GetAttribute(XmlWidthAttributeName));
            _type = JVConvert.ConvertTo<EventColumnType>(element.GetAttribute(XmlTypeAttributeName));
            _activated = JVConvert.ConvertTo<bool>(element.GetAttribute(XmlActivatedAttributeName));

            // The project is needed only to build the header value, but this lookup runs first and
            // throws even when there is no Header element.
            var project = Model.Instance.GetProjectFromGuid(guidProject);
            if (project == null)
            {
                throw new ArgumentException("Project not found by Guid");
            }
            // Header
            var node = element.SelectSingleNode("child::Header");
            if (node != null)
            {
                // A missing or empty Header element keeps the header the column already had. When
                // ValueItem.Create gives null for the first child, the empty string value is used
                // instead.
                if (node.HasChildNodes)
                {
                    _header = ValueItem.Create(node.FirstChild, project) ?? StringValue.Empty.Clone();
                }
            }
            // This check runs after all fields are assigned, so a column read with type None
            // throws but still holds the values read up to that point.
            if (Type == EventColumnType.None)
            {
                throw new ArgumentException("Invalid column value!");
            }
        }

        /// <summary>
        /// Returns null when the parent has no owner document. Otherwise it builds a Column
        /// element, appends it to the parent and returns it.
        /// </summary>
        public XmlElement WriteToXml(XmlElement parentElement)
        {
            // Incorrect Parameter
            if (parentElement.OwnerDocument == null)
            {
                return null;
            }

            // Access to XML
            var element = parentElement.OwnerDocument.CreateElement(XmlElementName);
            element.SetAttribute(XmlHorizontalAlignAttributeName, HorizontalAlign.ToString());
            // Width uses the invariant culture so the number reads back the same under any locale.
            // Alignment, type and the activated flag are written as their ToString names, which is
            // the text ReadFromXml hands to JVConvert.
            element.SetAttribute(XmlWidthAttributeName, Width.ToString(CultureInfo.InvariantCulture));
            element.SetAttribute(XmlTypeAttributeName, Type.ToString());
            element.SetAttribute(XmlActivatedAttributeName, Activated.ToString());
            if (Header != null)
            {
                // The header writes itself into a Header child element, which is what the
                // child::Header lookup in ReadFromXml finds.
                Header.WriteXml(element.AppendChild(parentElement.OwnerDocument.CreateElement(XmlHeaderTextElementName)));
            }
            return parentElement.AppendChild(element) as XmlElement;
        }

        #endregion

        #region Methods

        internal XElement ToJvsXml()
        {
            // A resource-backed header is written as the text from ToHeaderText. Any other header
            // uses its ToString form.
            var content = Header.ToString();

            var res = Header as ResourceValue;
            if (res != null)
            {
               content =  res.ToHeaderText();
            }

            // Unlike WriteToXml, the header becomes an attribute named Header, and type and
            // alignment go through ToValueString instead of ToString.
            return new XElement(XmlElementName, 
                new XAttribute(XmlTypeAttributeName, Type.ToValueString()),
                new XAttribute(XmlWidthAttributeName, Width),
                new XAttribute(XmlHeaderTextElementName, content),
                new XAttribute(XmlHorizontalAlignAttributeName, HorizontalAlign.ToValueString()));
        }

        public AlarmControlColumn Clone()
        {
            // Every initializer setter that moves a value away from its default raises Modified,
            // so the final Modified = false returns the copy to unmodified. No handler is attached
            // yet, so nothing is raised. The header object is assigned as is, so both columns
            // refer to the same ValueItem.
            return new AlarmControlColumn
            {
                Type = Type,
                Activated = Activated,
                Header = Header,
                HorizontalAlign = HorizontalAlign,
                Width = Width,
                Modified = false
            };
        }
        #endregion
    }
}
