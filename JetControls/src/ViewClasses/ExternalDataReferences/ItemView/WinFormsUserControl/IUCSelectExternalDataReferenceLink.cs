using System.Runtime.InteropServices;

namespace Solnolia.Controls.ViewClasses.ExternalDataReferences.ItemView.WinFormsUserControl
{
    /// <summary>
    /// COM interface of UCSelectExternalDataReferenceLink; the host only creates and docks the
    /// control.
    /// </summary>
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IUCSelectExternalDataReferenceLink
    {
    }
}
