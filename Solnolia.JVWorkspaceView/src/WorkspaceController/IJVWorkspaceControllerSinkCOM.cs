using System;
using System.Collections;
using System.Runtime.InteropServices;
using Solnolia.Common.Contracts.Deployment;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.Workspace;

namespace Solnolia.JVWorkspaceView.WorkspaceController
{
	/// <summary>
	/// Callback interface exposed to COM with IUnknown only. Member order is the binary layout, and
	/// inherited IJVWorkspaceControllerSink members are not in this vtable.
	/// </summary>
	[ComVisible(true)]
	[Guid("F4040099-BB50-4399-87EE-52FE0B5E4964")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IJVWorkspaceControllerSinkCOM : IJVWorkspaceControllerSink
	{
		// Wählen Sie ein Dokument selektiert wird.
		void OnDisplaySelected( Guid guidProject,string selecteDisplayName );

		//Öffnen ein Dokument von TreeView.
		//Document wird von Vorlage angefordert.
		void OnOpenDocument(Guid guidProject, string documentFile);

		//Öffnen einer Tag-Datenbank-Datei von Workspace Tree View angefordert.
		void OnOpenTagDBFile( Guid guidProject,Guid guidTagDBItem);

		//Die TreeViewAdv steurgt diese Meldung aus, wenn der Benutzer den Add New Projekt -Dialog erfolgreich von den Workspace View steurgt, und erfordert die Projekt in der Workspace hinzugefügt vertreten
		void OnAddNewProject(string projectFullFileName, string sDisplayTemplate, int platformId, bool bCreateNewWorkspace);

		//Informiert das TagsViewSink, dass das in der Vorlage ausgewählt Objekt geändert.
		void OnObjectSelectionChanged(Guid guidProject, Guid guidMask,IEnumerator context);

		//Informiert das TagsView dass das Objekt angeklickt wird.
		void OnEditObjectItem(Guid guidProject, Guid guidMask, IEnumerator context);

		//Informiert die Ansicht das neue Makro eingefügt wird in der Ecke Objekte.
		void OnAddMacroToEvent(Guid guidProject, IntPtr objectPtr, IntPtr eventPtr);
		void OnLoadObjectPool(Guid guidProject, ViewUpdateHint hint);

		//Informiert die TagsView, dass der Mauszeiger über dem Objekt bewegt.
		void OnMouseOverObjectItem(Guid guidProject, IntPtr objectPtr);

		//Benutzt um anzuzeigen die angeforderte ProzessViewSink.
		void OnShowDockingWindow(DockWndType dockWndType, bool bShow);

		//OnShowResourceIdUsage(): Unterstützt die ResourceView.
		//1. Modus(guidResource == Guid.Empty, objectPoolItems == Null):
		//		Projekt-Verzeichnis gibt, dass die ResourceView dekativiert wird.
		//2. Modus(guidResource != Guid.Empty, objectPoolItems != Null):
		//		Liste der gefunden ObjectPoolItems gibt, die die gegerenz Resource verwenden.
		//		WICHTIG: Da finden das IEnumerator ObjectPoolItems, wenn die Veranstaltung beendet ist, von der Resouce ist verschwunden !! 
		//		Diese Ausgabe muss gestoppt werden, wann die Veranstaltung geschlossen wird !!
		void OnShowResourceIdUsage(Guid guidProject, Guid guidResource, string resourceNamspaceAndId, IEnumerator objectPoolItems);

		//Informiert die ResourceView, dass seine Informationen aktualisiert werden sollte, da sich die ResourceFile änderte.
		void OnRefreshResourceGrid(Guid guidProject, Guid guidResource);

		//Alle Editoren, geöffnete das Makro editieren, werden geschlossen.
		void OnRefreshMacroEditors(IntPtr macroPtr);
		/// <summary>
		/// The only member here that returns a value; all others are notifications.
		/// </summary>
		bool IsViewDocked(ViewType vt);
		void OnShowHardwareVariableReferences(string hardwareName, Guid guidHardware, Guid guidProject, IEnumerator references);
		/// <summary>
		/// Mask, object, proxy and variable arrive as raw native pointers; EndPoint is a plain
		/// string.
		/// </summary>
		void OnAddDynamicToComponent(Guid guidProject, IntPtr MaskPtr, IntPtr ObjectPtr, IntPtr ProxyPtr, IntPtr VariablePtr, DynamicType dynType, string EndPoint);

		//Event-Handler-Methode für die Anforderung für die Suche eines Objekts anhand seines Namens.
		//</Summary>
		//<param name="FindObjectByNameData"> Der Parameter wird in der Methode nicht verwendet.</param>
		void OnFindObjectByName(IJVFindObjectByNameData findObjectByNameData);

		//Veranstaltung, signalisiert, dass die Bereitstellungsoptionen vom Benutzer geändert wurden.
		//</Summary>
		//<param name="options"> Die geänderten Optionen.</param>
		void OnDeploymentOptionsChanged(IDeploymentOptions options);
		/// <summary>
		/// The edited hotkeys arrive as one XML string.
		/// </summary>
		void OnFinishedEditProjectHotkeys(Guid guidProject, string sXMLResult);
		/// <summary>
		/// Counterpart of OnObjectSelectionChanged for several selected objects.
		/// </summary>
		void OnObjectMultiSelectionChanged(Guid guidProject, Guid guidMask, IEnumerator selectedObjects);
		/// <summary>
		/// The new name comes before the old one. Swapping the arguments still compiles but
		/// reverses the rename.
		/// </summary>
		void OnFolderNameChanged(Guid guidProject, string sNewFolderName, string sOldFolderName);
	}
}
