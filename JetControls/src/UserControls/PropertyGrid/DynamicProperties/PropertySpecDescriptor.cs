/*
 * Connects a PropertySpec and a PropertyTable to the property grid. The constructor turns the
 * spec's category, description, editor and converter type names, plus any extra attributes, into
 * the descriptor's attribute list. Values are read and written in a table under the spec's
 * UniqueID, while the descriptor's name is the spec's Name. Reset and serialization are turned
 * off.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;

namespace Solnolia.Controls.UserControls.PropertyGrid.DynamicProperties.PropertyBag
{
    /// <summary>
    /// Describes one PropertySpec of a PropertyTable to the grid: name, category, description,
    /// editor and converter come from the spec, the value from the table (PropertyBag).
    /// </summary>
    public class PropertySpecDescriptor : PropertyDescriptor
    {
        /// <summary>
        /// Fixed at construction. The attributes are derived from it only once.
        /// </summary>
        private readonly PropertySpec _spec;
        private readonly PropertyTable _bag;

        public PropertySpecDescriptor(PropertySpec spec, PropertyTable bag)
            : base(spec.Name, GetAttributes(spec))
        {
            _spec = spec;
            _bag = bag;
        }

        public PropertySpec PropertySpec
        {
            get { return _spec; }
        }

        /// <summary>
        /// The table the spec belongs to.
        /// </summary>
        public PropertyTable PropertyBag
        {
            get { return _bag; }
        }

        private static Attribute[] GetAttributes(PropertySpec spec)
        {
            List<Attribute> attributes = new List<Attribute>();
            // Null entries are left out so the grid keeps its defaults. The editor and converter
            // are given as type name strings and resolved by the component model.
            if (spec.Category != null)
                attributes.Add(new CategoryAttribute(spec.Category));
            if (spec.Description != null)
                attributes.Add(new DescriptionAttribute(spec.Description));
            if (spec.EditorTypeName != null)
                attributes.Add(new EditorAttribute(spec.EditorTypeName, typeof(UITypeEditor)));
            if (spec.ConverterTypeName != null)
                attributes.Add(new TypeConverterAttribute(spec.ConverterTypeName));
            // Extra attributes are added last. A ReadOnlyAttribute among them is what IsReadOnly
            // checks.
            if (spec.Attributes != null)
                attributes.AddRange(spec.Attributes);
            return attributes.ToArray();
        }

        public override Type ComponentType
        {
            get { return _bag.GetType(); }
        }

        public override bool IsReadOnly
        {
            // True only when the spec's attributes contain ReadOnlyAttribute(true). Without one,
            // the lookup returns the default attribute, which is not Yes.
            get { return ReadOnlyAttribute.Yes.Equals(Attributes[typeof(ReadOnlyAttribute)]); }
        }

        public override Type PropertyType
        {
            get { return _spec.Type; }
        }

        public override bool CanResetValue(object component)
        {
            // No value can be reset. With ShouldSerializeValue also false, the grid never shows a
            // value as changed from a default.
            return false;
        }

        public override void ResetValue(object component)
        {
        }

        public override bool ShouldSerializeValue(object component)
        {
            return false;
        }

        /// <summary>
        /// Reads from the given table when the grid passes one (several selected objects),
        /// otherwise from the owning table.
        /// </summary>
        public override object GetValue(object component)
        {
            return GetTable(component)[_spec.UniqueID];
        }

        public override void SetValue(object component, object value)
        {
            // Writes to the chosen table under UniqueID, then notifies the value-changed handlers
            // registered for this component.
            GetTable(component)[_spec.UniqueID] = value;
            OnValueChanged(component, EventArgs.Empty);
        }

        private PropertyTable GetTable(object component)
        {
            // Any component that is not a PropertyTable, null included, falls back to the owning
            // table.
            return component as PropertyTable ?? _bag;
        }
    }
}
