using System;
using System.Resources;

// The masked text's own Action, Direction and Selection, apart from the public enums of the
// same names in JVIPAddressControl.cs.
namespace Solnolia.Controls.ViewClasses.JVIPAddressControl.MaskedText
{
    /// <summary>
    /// This enum shares its name with System.Action inside this namespace.
    /// </summary>
    internal enum Action
    {
        None = 0,
        Trim,
        Home,
        End
    }

    /// <summary>
    /// Direction in which the masked text is processed.
    /// </summary>
    internal enum Direction
    {
        Forward = 0,
        Reverse
    }

    internal enum Selection
    {
        None = 0,
        All
    }
}
