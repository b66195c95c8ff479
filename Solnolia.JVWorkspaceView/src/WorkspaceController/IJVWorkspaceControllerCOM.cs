using System;
using System.Runtime.InteropServices;
using Solnolia.Common.Contracts.COM;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.Workspace;

namespace Solnolia.JVWorkspaceView.WorkspaceController
{
	/// <summary>
	/// IUnknown-only interface with no IDispatch, so callers bind by vtable. Member order is the
	/// binary layout, so new members belong at the end. Members of the inherited interfaces are not
	/// part of this vtable.
	/// </summary>
	[ComVisible(true)]
	[Guid("321F2EA6-424E-4177-9594-88F8A73D563D")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IJVWorkspaceControllerCOM : IJVWorkspaceController, IComObjectLoader, IDisposable
	{
		void Initialize();
		/// <summary>
		/// Takes a raw IUnknown pointer for the native sink.
		/// </summary>
		void SetComSink(IntPtr iUnknownSinkPtr);
		/// <summary>
		/// Declared again so Dispose is reachable from COM, because the inherited IDisposable
		/// member is not in this vtable.
		/// </summary>
		void Dispose();

		void UpdateViews(ViewUpdateHint hint);
		void UpdateItem(IJVItemBase item);
		/// <summary>
		/// C# long marshals as a 64-bit integer, so the native declaration of
		/// nParentTreeItemIdentifier must be 64-bit too.
		/// </summary>
		void InsertItem(Guid guidProject,long nParentTreeItemIdentifier,string sChildItemPath );

		//Diese Methode aktualisiert den Inhalt eines Workspace Views.
		//ptrObject: das -> IntPtr ist entweder IUnknown * (nativer Grid Row) oder <see cref="Solnolia.Common.JetViewSystem.Workspace.NativeObjectInfo"/> 
		void RefreshViewItem(IntPtr ptrObject, ViewUpdateHint hint);
		//Diese Methode aktualisiert den Inhalt eines Workspace Views.
		void RefreshViewItem2(Guid guidObject, ViewUpdateHint hint);

		#region UI-Handling
		/// <summary>
		/// Each Can... query pairs with the action declared right after it.
		/// </summary>
		bool CanCreateNewWorkspace();
		void CreateNewWorkspace();
		bool CanAddNewProject();
		void AddNewProject();
		void ImportISOObjectFile(string isoObjectFile);
		void ShellOpenProject(string sNewProjectName);
		/// <summary>
		/// guidParent names the item the new folder, controller or page is added under.
		/// </summary>
		void AddFolder(Guid guidParent);
		void AddResource(Guid guidProject);
		void AddController(Guid guidParent);
		void AddPage(Guid guidParent);
		void RemoveFile(Guid guidFileItem);
		void ShowProperties(Guid guidItem);		//zeigt Eigenschaften vom TreeView und von variable Ansicht

		//Prüft, ob ein bestimmtes Dokumenttyp gespeichert oder Vorlage als kann.
		bool CheckFileSaveEnabled(ViewType vt);

		//<summary>
		//Gibt den GUID der aktuell aktiven Datei zurück im TreeView (dh. die mit Fokus).
		//Gibt Empty-Guid, wenn kein Element existiert oder aktiviert.
		//</ summary>
		Guid GetSelectedFileItem(ViewType vt);

		//<summary>
		//Speichert die entsprechende Datei, indem ihr Dokument.
		//</ summary>
		void SaveSelectedFileItem(ViewType vt);

	 IntPtr GetSelectedObjectItem(ViewType vt);
	bool IsViewVisible(ViewType vt);

		//Zeigt einen Info-Dialog mit der unterstützten Version an.
		//<param name="guidProject">GUID des Projekts, daher die Informationen extrahiert werden können.</param>
		void ShowDocumentCompatibilityInfo( Guid guidProject );
		/// <summary>
		/// For DoBookmarkNext, bDown true steps downward and false steps upward.
		/// </summary>
		bool HasBookmarks();
		void DoBookmarkToggle();
		void DoBookmarkNext(bool bDown);
		void DoDeleteAllBookmarks();
		/// <summary>
		/// Tooltip visibility is set and read separately for each view type.
		/// </summary>
		void SetShowTooltip(ViewType vt, bool value);
		bool GetShowTooltip(ViewType vt);
		
		//Wählt im Projekt den Objektkontext für die PropertiesView. context -> Liste von Indizes, die auf die entsprechenden Objekte zeigen.
		//erster Index: Das Array enthält die Indizes der Vorlage's( ProjectTemplateItem.IndexOfScreenTemplate).
		//zweiter Index: enthält der Masken Index.
		//dritter Index: enthält Objekt-Index(geerbter Index).
		void SelectObjectContext(Guid guiProject, int[] context);

		//Ändern der Objektname-Mask.
		//<param name="guidProject">Projekt-GUID, wo die Masken -Datei existiert.</param>
		//<param name="guidMask">GUID der Masken-Datei, deren Namen zu ändern</param>
		//<param name="newFileNameWithoutExtension">Der neue Dateiname.</param>
		//<returns> True, wenn der Name des Objekts geändert wurde, sonst false.</returns>
		bool ChangeMaskObjectName(Guid guidProject, Guid guidMask, string newFileNameWithoutExtension);

		//Wird benutzt auf Grundlage von der ScriptingEditView/LogikPrgView.
		IntPtr AddEvent(Guid guidProject, IntPtr ptrEventHolder);
		
		//Bearbeitet ein Makro, in dem die Macro Editor von Vorlage.
		//<param name="guidProject">GUID des Projekts, die dieses Makro gehört.</param>
		//<param name="ptrMacro">Zeiger auf das zu bearbeitende Makro</param>
		//<returns> true, wenn das Makro erfolgreich bearbeiten, false, wenn geändert wurde, nicht, da bereits eine andere Editor für das Makro geöffnet ist.</returns>
		bool EditMacro(Guid guidProject, IntPtr ptrMacro);
		/// <summary>
		/// The search scope goes to the dialog call; FindByName takes only the direction.
		/// </summary>
		void ShowFindByNameDialog(FindDialogSearchIn searchIn);
		void FindByName(FindDialogSearchDirection searchDirection);
		void ReloadDialogConfiguration();
		/// <summary>
		/// Like SetComSink, this takes a raw IUnknown pointer.
		/// </summary>
		void UpdateDevice(IntPtr iUnknownSinkPtr);
		#region Vertrieb-Interface:

		//<summary>
		//Verwenden Sie diese Methode, um Dokument an den TreeView zu synchronisieren. (TreeView wählt Knoten lokalisiert ,um das Dokument)
		//</ summary>
		//<param name="guidDocument">guidDocument Guid des Dokuments in der passenden Projekt zu synchronisieren.</param>
		void SelectWorkspaceItemForPropertyGrid(Guid guidDocument);
		#endregion
		void EditProjectHotkeys(Guid guidProject);
		#endregion
		#region FTP deployment
		/// <summary>
		/// Diese Methode bereitstellt den Verzeichnisinhalt der <c>SourcePath</c>-Ordner mit FTP.
		/// </summary>
		/// <param name="HostName">Hostname ohne Präfix ftp: //</param>
		/// <param name="UserName">Benutzer Name für FTP-Client</param>
		/// <param name="Password">Passwort für den FTP-Client</param>
		/// <param name="PassiveMode">passiven Modus für FTP verwenden</param>
		/// <param name="Anonymous">Anonymous Anmeldung für FTP verwenden</param>
		/// <param name="Timeout">Zeitsperre für den FTP Betrieb im Weg -> Millisekunden</param>
		/// <param name="UseSSL">true, wenn die SSL-Verbindung verwendet wird -oder false, wenn nicht.</param>
		/// <param name="SourcePath">Lokaler Pfad der bereitzustellenden Ordner</param>
		/// <param name="TargetPath">absoluten oder relativen Pfad im Verzeichnis auf dem FTP-Server lokalisiert</param>
		/// <param name="ExcludeFilter">Eine Liste mit Vorlagen im Bereich t Quellpfad zu ignorieren, getrennt durch Semicolon zum Beispiel: * .abc; * .def</param>
		void DepolyFolderByFTP(string HostName, string UserName, string Password, bool PassiveMode, bool Anonymous, int Timeout, bool UseSSL, string SourcePath, string TargetPath, string ExcludeFilter);

		/// <summary>
		/// Diese Methode stellt den Inhalt einer Datei mit FTP.
		/// </summary>
		/// <param name="HostName">Hostname ohne Präfix ftp: //</param>
		/// <param name="UserName">Benutzer Name für FTP-Client</param>
		/// <param name="Password">Passwort für den FTP-Client</param>
		/// <param name="PassiveMode">passiven Modus für FTP verwenden</param>
		/// <param name="Anonymous">Anonymous Anmeldung für FTP verwenden</param>
		/// <param name="Timeout">Zeitsperre für den FTP Betrieb im Weg -> Millisekunden</param>
		/// <param name="UseSSL">true, wenn die SSL-Verbindung verwendet wird -oder false, wenn nicht.</param>
		/// <param name="SourceFilePath">Lokaler Pfad der Datei</param>
		/// <param name="TargetFilePath">absoluten oder relativen Pfad für Datei auf dem FTP-Server</param>
		/// <returns>true, wenn der Vertrieb erfolgreich abgeschlossen wurde, oder false, wenn nicht.</returns>
		bool DepolySingleFileByFTP(string HostName, string UserName, string Password, bool PassiveMode, bool Anonymous, int Timeout, bool UseSSL, string SourceFilePath, string TargetFilePath);
		#endregion //FTP deployment
	}
}
