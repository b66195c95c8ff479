/*
 * Holds the rows of a dynamic property list as PropertySpecs and their values in a hashtable keyed
 * by UniqueID. When the grid asks for properties through ICustomTypeDescriptor, it gets a new
 * PropertySpecDescriptor for each spec on every call, and these read and write back into this
 * table. Every other descriptor query goes to TypeDescriptor with custom descriptors bypassed.
 * Drop-down lists are registered per UniqueID with SetValuesCollection, replaced only for
 * registered ids by UpdateValuesCollection, and returned by GetValuesCollection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using Solnolia.Common.Components.ComponentModel;
using Solnolia.Common.Contracts.PropertyGrid;
using Solnolia.Controls.UserControls.PropertyGrid.DynamicProperties.PropertyBag;

namespace Solnolia.Controls.UserControls.PropertyGrid.DynamicProperties
{
    /// <summary>
    /// The object a property grid shows for one native object: its rows as PropertySpecs, whose
    /// values are kept here by UniqueID. The grid reads them through ICustomTypeDescriptor, one
    /// PropertySpecDescriptor per spec; drop-down lists are kept by UniqueID as well and handed to
    /// JetStringListConverter.
    /// </summary>
    public class PropertyTable : IPropertyTable, ICustomTypeDescriptor, IJetTypeListConverterConformable
    {
        /// <summary>
        /// Values by UniqueID.
        /// </summary>
        protected Hashtable propValues = new Hashtable();

        /// <summary>
        /// Only ids registered through SetValuesCollection take part in UpdateValuesCollection.
        /// </summary>
        private readonly Dictionary<string, TypeConverter.StandardValuesCollection> _valuesCollections =
            new Dictionary<string, TypeConverter.StandardValuesCollection>();

        /// <summary>
        /// The order of this list is the order of the descriptors that GetProperties returns.
        /// </summary>
        private readonly List<PropertySpec> _properties = new List<PropertySpec>();

        public List<PropertySpec> Properties
        {
            get { return _properties; }
        }

        public Guid ProjectGuid { get; set; }

        /// <summary>
        /// The native object the table was built for.
        /// </summary>
        public IntPtr ObjectPtr { get; set; }

        public object this[string uniqueId]
        {
            // An unknown id reads as null. Assigning adds a value or overwrites the existing one.
            get { return propValues[uniqueId]; }
            set { propValues[uniqueId] = value; }
        }

        public object GetProperty(string key)
        {
            // Same lookup as the indexer, so a missing key also gives null.
            return propValues[key];
        }

        public void SetValuesCollection(string uniqueId, TypeConverter.StandardValuesCollection values)
        {
            // Adds a list for the id or overwrites the existing one, and this registers the id for
            // later updates.
            _valuesCollections[uniqueId] = values;
        }

        /// <summary>
        /// Replaces the list of a spec that has one; other ids are ignored.
        /// </summary>
        public void UpdateValuesCollection(string uniqueId, TypeConverter.StandardValuesCollection values)
        {
            // An id never passed to SetValuesCollection is ignored, so an update cannot add a
            // drop-down to a plain property.
            if (_valuesCollections.ContainsKey(uniqueId))
                _valuesCollections[uniqueId] = values;
        }

        public TypeConverter.StandardValuesCollection GetValuesCollection(string strName)
        {
            TypeConverter.StandardValuesCollection values;
            // Returns null for a null name or an unregistered id instead of throwing.
            return strName != null && _valuesCollections.TryGetValue(strName, out values) ? values : null;
        }

        #region ICustomTypeDescriptor

        public PropertyDescriptorCollection GetProperties()
        {
            return GetProperties(null);
        }

        /// <summary>
        /// The attribute filter is ignored and every spec is returned. Because descriptors are
        /// built anew on each call, changes to Properties appear on the next query.
        /// </summary>
        public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            List<PropertyDescriptor> descriptors = new List<PropertyDescriptor>(_properties.Count);
            foreach (PropertySpec spec in _properties)
                descriptors.Add(new PropertySpecDescriptor(spec, this));
            return new PropertyDescriptorCollection(descriptors.ToArray());
        }

        public AttributeCollection GetAttributes()
        {
            // The true argument stops TypeDescriptor from calling back into this custom
            // descriptor, which would otherwise recurse. The same holds for the other forwarding
            // methods below.
            return TypeDescriptor.GetAttributes(this, true);
        }

        public string GetClassName()
        {
            return TypeDescriptor.GetClassName(this, true);
        }

        public string GetComponentName()
        {
            return TypeDescriptor.GetComponentName(this, true);
        }

        public TypeConverter GetConverter()
        {
            return TypeDescriptor.GetConverter(this, true);
        }

        public EventDescriptor GetDefaultEvent()
        {
            return TypeDescriptor.GetDefaultEvent(this, true);
        }

        public PropertyDescriptor GetDefaultProperty()
        {
            // Returns null, so no property is marked as the default.
            return null;
        }

        public object GetEditor(Type editorBaseType)
        {
            return TypeDescriptor.GetEditor(this, editorBaseType, true);
        }

        public EventDescriptorCollection GetEvents()
        {
            return TypeDescriptor.GetEvents(this, true);
        }

        public EventDescriptorCollection GetEvents(Attribute[] attributes)
        {
            return TypeDescriptor.GetEvents(this, attributes, true);
        }

        public object GetPropertyOwner(PropertyDescriptor pd)
        {
            // The table itself owns every property, and it is the component that the descriptors'
            // GetValue and SetValue receive.
            return this;
        }

        #endregion
    }
}
