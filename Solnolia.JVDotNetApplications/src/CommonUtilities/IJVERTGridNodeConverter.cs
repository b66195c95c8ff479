/*
 * Defines GridItemRangeKey, an enum of grid item attributes that is hidden from COM. It also
 * defines a COM-visible interface whose single method turns a node XML string into another string.
 */
using System.Runtime.InteropServices;

namespace Solnolia.JVDotNetApplications.CommonUtilities
{
    #region Grid Item Key
    
    [ComVisible(false)]
    public enum GridItemRangeKey
    {
        Height, Width, Type, Font, Text, Resource, BackColor, TextColor, Format, Checked, ListItemsLink, ListIndex, 
        ReadOnly, DynIO, DynColorChange, DynVisible, InputDialogProperties, UserLevelEnable
    }

    #endregion

    #region IJVERTGridNodeConverter

    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("AE57B8FB-4CB7-4733-B665-1BB78511945C")]
    public interface IJVERTGridNodeConverter
    {
        /// <summary>
        /// The fixed dispatch id 1 keeps late-bound COM callers reaching Convert by number.
        /// </summary>
        [DispId(1)]
        string Convert(string sNodeXml);
    }

    #endregion
}
