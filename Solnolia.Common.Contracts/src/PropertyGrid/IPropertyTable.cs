/*
 * Key-based property lookup for a property grid, bound to one project Guid.
 */
using System;
using System.Runtime.InteropServices;

namespace Solnolia.Common.Contracts.PropertyGrid
{
    /// <summary>
    /// Dataservice for Propertygrid COM
    /// </summary>
    [ComVisible(false)]
    public interface IPropertyTable
    {
        object GetProperty(string key);

        Guid ProjectGuid { get; set; }
    }
}
