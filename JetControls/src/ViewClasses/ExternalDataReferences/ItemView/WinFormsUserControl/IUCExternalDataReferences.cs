/*
 * COM dual interface with two calls. One reports visibility changes, and the other opens a tag
 * database item by project and item Guid and returns a bool.
 */
using System;
using System.Runtime.InteropServices;

namespace Solnolia.Controls.ViewClasses.ExternalDataReferences.ItemView.WinFormsUserControl
{
    [ComVisible(true), Guid("8229F85E-CB0E-4639-A94E-B227B5BC1396"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IUCExternalDataReferences
    {
        void OnVisibilityChanged(bool isVisible);
        bool OpenTagDbFile(Guid guidProject, Guid guidTagDbItem);
    }
}
