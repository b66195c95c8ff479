using System.Runtime.InteropServices;

namespace Solnolia.JVDotNetApplications.LibMgrClient.ViewClasses
{
    /// <summary>
    /// COM interface of the library client view control, which the native host embeds as an
    /// ActiveX control; the host calls no methods of its own on it.
    /// </summary>
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface ILibraryClientView
    {
    }
}
