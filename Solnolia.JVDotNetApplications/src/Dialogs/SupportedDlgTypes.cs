using System.Runtime.InteropServices;

namespace Solnolia.JVDotNetApplications.Dialogs
{
    #region enum PossibleFixedValTypes

    [ComVisible(false)]
    public enum PossibleFixedValTypes
    {
        None,
        String,             // doubled quotation marks for '"'
        /// <summary>
        /// Numeric entry allows digits with an optional "$", "0x" or "#" prefix.
        /// </summary>
        NaturalNumber,      // 0-9, begins with '$', '0x', '#' or none of it
        Number,             // +/-
        FractionNumber,     // +/-,.
        /// <summary>
        /// Used where no format check is applied, empty input included.
        /// </summary>
        AllTypesAllowed     // e.g. empty strings
    }

    #endregion enum PossibleFixedValTypes

    #region enum SupportedDlgTypes

    [ComVisible(false)]
    public enum SupportedDlgTypes
    {
        None,
        SelectCodeComponents                // P_EditActCom
    }

    #endregion enum SupportedDlgTypes
}
