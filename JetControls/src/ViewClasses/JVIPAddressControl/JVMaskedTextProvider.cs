using System;
using System.Resources;

namespace Solnolia.Controls.ViewClasses.JVIPAddressControl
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
