/*
 * Single-method COM dual interface: Show takes a project GUID and a native object pointer and
 * returns a bool.
 */
using System;
using System.Runtime.InteropServices;

namespace Solnolia.JVWorkspaceView.Views.ObjectLabelReferenceList
{
	[ComVisible(true)]
	[Guid("54B55BCA-457C-4908-8E66-6C41CCA02085")]
	[InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IObjectLabelReferenceListCtrl
	{

		// Suchen und Anzeigen
		bool Show(Guid guidProject, IntPtr nativeObjectPtr);
	}
}
