/*
 * COM dual interface of the variable grid, taking a parent window, a callback sink, object
 * selection by pointer and drag-drop XML requests.
 */
using System;
using System.Runtime.InteropServices;

namespace Solnolia.JVWorkspaceView.VariableView
{
	[ComVisible(true)]
	[Guid("3DE3C5B7-A71B-4E7A-81D3-88B8059172F4")]
	[InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IVariableGridView
	{
		void SetParentHandle(IntPtr hwndParent);
		void InitSink(IVariableGridViewSink sink);
		void BeforeUnload();
		void Select(IntPtr ptrObject);
		string GetDragDropXML(IntPtr ptrObject);
	}
}
