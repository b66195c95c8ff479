using System;

namespace Solnolia.JVWorkspaceModel.Workspace.AlarmService.ValueItems
{
    /// <summary>
    /// Byte-backed value kinds; None marks a missing value, and numbers must stay stable for stored
    /// data.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public enum ValueType : byte
    {
        /// <summary>
        /// No value
        /// </summary>
        None = 0,

        /// <summary>
        /// bool value
        /// </summary>
        Bool = 1,

        /// <summary>
        /// uint value
        /// </summary>
        UInt = 2,

        /// <summary>
        /// int value
        /// </summary>
        Int = 3,

        /// <summary>
        /// float value
        /// </summary>
        Float = 4,

        /// <summary>
        /// double value
        /// </summary>
        Double = 5,

        /// <summary>
        /// bool value
        /// </summary>
        Boolean = Bool,

        /// <summary>
        /// string value
        /// </summary>
        String = 6
    }
}
