using System;
using System.Collections;
using System.Runtime.InteropServices;
using Solnolia.Common.Contracts.Enum;

namespace Solnolia.JVWorkspaceView.VariableView
{
	/// <summary>
	/// Callbacks raised by the variable view. Variables arrive as native pointers (IntPtr) together
	/// with the owning project guid.
	/// </summary>
	[ComVisible(true)]
	[Guid("32EB6172-1C69-45F6-8871-99B12BA73041")]
	[InterfaceType(ComInterfaceType.InterfaceIsDual )]
	public interface IVariableGridViewSink
	{
		//Verwenden's um den Parent zu setzen.
		void SetParent(IntPtr parent);

		//Anfordern von Variable Ansicht, um eine neue Variable zu erstellen.
		//das -> bool bSelectIntoPropGrid: wenn true, der Propertygrid soll die neue Variable anzeigen.
		void OnAddNewVariable(Guid projectGuid, JVSVarType type, bool bSelectIntoPropGrid);
		/// <summary>
		/// Items is an untyped IEnumerator over the variables to remove.
		/// </summary>
		void OnRemoveVariables(Guid projectGuid, IEnumerator Items);
		void OnDropFromExternalDataItems(Guid projectGuid, string sData);

		//Anfordern von Variable Ansicht, um eine Änderung Variable Name in "Display Structure Manager" zu aktualisieren.
		void OnVarNameChanged(Guid guidProject, IntPtr pVarPointer);
		//Anfordern von Variable Ansicht, um eine Änderung Variable ID in "Display Structure Manager" zu aktualisieren.
		void OnVarIDChanged(Guid guidProject, IntPtr pVarPointer);
		void OnShowReferences(Guid guidProject, IntPtr pVarPointer);
		//Informiert Variable Ansicht von der Änderung in den Propertygrid.
		void OnSelectionChanged(Guid guidProject, IntPtr pVarPointer );
		void OnRefreshPreview();
	}
}
