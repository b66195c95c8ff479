/*
 * Carries one property grid entry: its category ID, name, display name, type, current value, flags
 * and the extra information that the builder and editors consume.
 */
namespace Solnolia.Controls.UserControls.PropertyGrid.PropertyBuffer.RowBuffer
{
    public class Row
    {
        /// <summary>
        /// The defaults give a text row with category -1. CategoryBuffer.GetCategoryName rejects
        /// that ID, so RowBuffer.AddRow refuses the row until a category ID is set.
        /// </summary>
        public Row()
        {
            Flags = PropertyFlags.FLAG_NONE;
            Dispid = -1;
            Type = PropertyType.TYPE_TEXT;
            Category = -1;
            SendNativeChangeEvent = true;
        }

        /// <summary>
        /// SendManagedChangeEvent and Tag keep their defaults of false and null.
        /// </summary>
        public Row(int nCategory, string sName, string sDisplayName, PropertyType nType, string sEnumList, object objCurrentValue,
                      int nDispid, PropertyFlags lFlags, string sDescription, object objExtraInfo)
        {
            Category = nCategory;
            Name = sName;
            DisplayName = sDisplayName;
            Type = nType;
            EnumList = sEnumList;
            ObjCurrentValue = objCurrentValue;
            Dispid = nDispid;
            Flags = lFlags;
            Description = sDescription;
            ObjExtraInfo = objExtraInfo;
            SendNativeChangeEvent = true;
        }

        public int Category { get; set; }

        public string Name { get; set; }

        public string DisplayName { get; set; }

        public PropertyType Type { get; set; }

        public string Description { get; set; }

        public object ObjCurrentValue { get; set; }

        public string EnumList { get; set; }

        public int Dispid { get; set; }

        public PropertyFlags Flags { get; set; }

        public object ObjExtraInfo { get; set; }

        public bool SendNativeChangeEvent { get; set; }

        public bool SendManagedChangeEvent { get; set; }

        public object Tag { get; set; }
    }
}
