using System;
using System.Runtime.InteropServices;

namespace Solnolia.Common.Components.Collections
{
    [ComVisible(true)]
    public interface IGuidCollection
    {
        Guid GetAt(int index);
    }
}
