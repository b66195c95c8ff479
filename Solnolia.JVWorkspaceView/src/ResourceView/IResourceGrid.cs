/*
 * COM dual interface through which native code hosts a resource grid. InitGrid attaches it to a
 * resource, a project and a parent window. The other members drive undo and redo, add and delete
 * languages, and answer clipboard state queries.
 */
using System;
using System.Runtime.InteropServices;
using Solnolia.Common.Contracts.Enum;

namespace Solnolia.JVWorkspaceView.ResourceView
{
	[ComVisible(true)]
	[Guid("0CDAFBF9-2068-4A8C-8AAC-1F3D1FA57E09")]
	[InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IResourceGrid
	{
		void DisposeResourceGridControl();
		void InitGrid(Guid guidResource,Guid guidProject, IntPtr hwndParent);
		void UndoResource();
		void RedoResource();
		void AddLanguage();
		void DeleteLanguage();
		void RefreshResourceGrid();
		void CloseOpenEditor();
		string GetResourceNamespace();
		bool CanUndoResource();
		bool CanRedoResource();
		bool CanCopy();
		bool CanCut();
		bool CanPaste();
		bool CanDeleteLanguage();
	}
}
