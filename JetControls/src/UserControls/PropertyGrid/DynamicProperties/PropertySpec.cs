namespace Solnolia.Controls.UserControls.PropertyGrid.DynamicProperties
{
    using System;
    using Solnolia.Controls.UserControls.PropertyGrid.PropertyBuffer.RowBuffer;

    /// <summary>
    /// A class used to create custom properties and columns with DynamicPropertyGrid.
    /// 
    /// Description: Stores information about a property or column that is not
    /// linked to an actual class property or clumn. Can either be supplied Attributes directly
    /// or by using an existing class's Attributes (see DynamicPropertyGrid constructor).
    /// </summary>
    public class PropertySpec
    {
        /// <summary>
        /// Constructor needed for serialization.
        /// </summary>
        internal PropertySpec()
        { }

        public PropertySpec(Row row, string name, Type type, string category)
            : this(row, name, type, category, null, null)
        {
            ExplicitUniqeID = "";
        }

        public PropertySpec(Row row, string name, Type type, string category, string description)
            : this(row, name, type, category, description, null)
        {
            ExplicitUniqeID = "";
        }

        /// <summary>
        /// Main constructor. Attributes starts as null rather than an empty array.
        /// SendNativeChangeEvent defaults to true, while SendManagedChangeEvent keeps its default
        /// of false.
        /// </summary>
        public PropertySpec(Row row, string name, Type type, string category, string description, object defaultValue)
        {
            Row = row;
            Name = name;
            Type = type;
            Category = category;
            Description = description;
            DefaultValue = defaultValue;
            Attributes = null;
            ExplicitUniqeID = "";
            SendNativeChangeEvent = true;
        }

        /// <summary>
        /// Only this overload sets the editor and converter type names; the other constructors
        /// leave them null.
        /// </summary>
        public PropertySpec(Row row, string name, Type type, string category, string description, object defaultValue, string editor, string typeConverter)
            : this(row, name, type, category, description, defaultValue)
        {
            ExplicitUniqeID = "";
            EditorTypeName = editor;
            ConverterTypeName = typeConverter;
            SendNativeChangeEvent = true;
        }

        /// <summary>
        /// Gets/sets the attributes of the property.
        /// </summary>
        public Attribute[] Attributes { get; set; }
        
        /// <summary>
        /// Method to add an attribute to the Attributes array.
        /// </summary>
        /// <param name="newAttribute">Attribute to add.</param>
        public void AddAttribute(Attribute newAttribute)
        {
            // Duplicates are not checked, so adding the same attribute twice stores it twice.
            if (newAttribute == null)
                throw new ArgumentNullException("newAttribute");

            // A new array is built instead of resizing in place, so an array read from Attributes
            // earlier is never modified.
            Attribute[] original = Attributes;
            Attribute[] newArray;

            // do the first initialize
            if (original == null)
                newArray = new Attribute[] { newAttribute };
            else
            {
                newArray = new Attribute[original.Length + 1];
                original.CopyTo(newArray, 0);
                newArray[original.Length] = newAttribute;
            }

            Attributes = newArray;
        }
        
        /// <summary>
        /// Gets or sets the Category attribute of the property.
        /// </summary>
        public string Category { get; internal set; }

        /// <summary>
        /// Gets/sets the fully qualified type name of a custom type converter associated
        /// with this property. Optional.
        /// </summary>
        public string ConverterTypeName { get; internal set; }

        /// <summary>
        /// Gets or sets the Default value of the property.
        /// </summary>
        public object DefaultValue { get; internal set; }
        
        /// <summary>
        /// Gets or sets the Description attribute of the property.
        /// </summary>
        public string Description { get; internal set; }

        /// <summary>
        /// Gets/sets the fully qualified type name of a custom editor associated
        /// with this property. Optional.
        /// </summary>
        public string EditorTypeName { get; internal set; }
        
        /// <summary>
        /// Gets or sets the Name of the property.
        /// </summary>
        public string Name { get; internal set; }

        /// <summary>
        /// Gets and sets the Type of the property.
        /// </summary>
        public Type Type { get; set; }

        /// <summary>
        /// Returns a unqiue ID for the property
        /// (useful when dynamically adding to a DynamicProperyGrid)
        /// </summary>
        public string UniqueID
        {
            get
            {
                // A non-empty explicit ID always wins over the derived one.
                if (!string.IsNullOrEmpty(ExplicitUniqeID))
                {
                    return ExplicitUniqeID;
                }
                // Category "Axis" and Name "Min" give "Axis.Min"; a null Category gives ".Min".
                // Two specs with the same category and name share an ID unless one of them sets
                // ExplicitUniqeID.
                return Category + "." + Name;
            }
        }

        public string ExplicitUniqeID { get; set; }
        public Row Row { get; internal set; }

        public bool SendNativeChangeEvent { get; set; }
        public bool SendManagedChangeEvent { get; set; }

        public object Tag { get; set; }
    }
}
