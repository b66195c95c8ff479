using System;
using System.Runtime.InteropServices;

namespace Solnolia.Common.Contracts.VariableView
{
    /// <summary>Hint, den die View des Variableneditors bekommt</summary>
    [ComVisible(true)]
    [Guid("A965B80E-8F9A-4BA8-A5BB-9B986113870E")]
    public enum VarUpdateHint : Int32
    {
        /// <summary>
        /// The enum is COM-visible as Int32, so 0 must keep meaning UpdateAll.
        /// </summary>
        UpdateAll = 0,

        VariableValueChanged = 1
    }
}
