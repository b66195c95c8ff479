/*
 * This interface is for property structs that supply their own single-line display text.
 */
using System.Runtime.InteropServices;
// ReSharper disable UnusedMemberInSuper.Global

namespace Solnolia.JVDotNetApplications.Dialogs.Properties
{
    #region IPropertiesDataStruct

    [ComVisible(false)]
    internal interface IPropertiesDataStruct
    {
        string DisplayText();
    }

    #endregion IPropertiesDataStruct
}
