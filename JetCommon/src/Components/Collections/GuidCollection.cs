/*
 * A list of Guids that also offers indexed reads through GetAt.
 */
using System;
using System.Collections.Generic;

namespace Solnolia.Common.Components.Collections
{
    public class GuidCollection : List<Guid>, IGuidCollection
    #region Inherit class
    {
        public Guid GetAt(int index)
        {
            return this[index];
        }
    }
    #endregion
}
