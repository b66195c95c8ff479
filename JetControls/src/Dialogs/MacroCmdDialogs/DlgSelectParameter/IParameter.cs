/*
 * A parameter exposed as an untyped read-write value, with its type, its name and a preferred
 * size.
 */
using System;

using System.Runtime.InteropServices;
using System.Drawing;

namespace Solnolia.Controls.Dialogs.MacroCmdDialogs.DlgSelectParameter
{
    [ComVisible(false)]
    public interface IParameter
    {
        object Value { get; set; }
        Type ParameterType { get; }
        string ParameterName { get; }
        Size PreferedSize { get; }
    }
}
