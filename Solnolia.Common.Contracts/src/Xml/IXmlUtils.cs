/*
 * Exposes two XML text checks to COM through a dual interface, so clients can call them through
 * the vtable or late-bound through IDispatch.
 */
using System;
using System.Runtime.InteropServices;

namespace Solnolia.Common.Contracts.Xml
{
    [ComVisible(true),
     Guid("6C6C7BFE-BCDE-4FBA-A6F0-E823D33DCD3F"),
     InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IXmlUtils
    {
        string CheckLoadXmlContent(string xmlContent);

        bool ContainsInvalidCharsForAttributes(string strContent);
    }
}
