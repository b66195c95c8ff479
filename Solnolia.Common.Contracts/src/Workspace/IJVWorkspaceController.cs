using System;
using Solnolia.Common.Contracts.COM;

using Solnolia.Common.Contracts.Enum;

namespace Solnolia.Common.Contracts.Workspace
{
    /// <summary>
    /// Dispose is redeclared here, so one public Dispose satisfies both this interface and
    /// IDisposable. The sink arrives as a raw IUnknown pointer.
    /// </summary>
    public interface IJVWorkspaceController : IComObjectLoader, IDisposable
    {
        void Initialize();
        void SetComSink( IntPtr iUnknownSinkPtr );
        void Dispose();

        #region Updates der View für neues Verhalten von .NET-Sichten
        void UpdateViews( ViewUpdateHint hint );
        void UpdateItem( IJVItemBase item );
        void InsertItem( Guid guidProject, long nParentTreeItemIdentifier, string sChildItemPath );
        /// <summary>
        /// Same pair as IJVView.RefreshObject and RefreshObject2: this one takes the object as a
        /// pointer, and RefreshViewItem2 takes it by Guid.
        /// </summary>
        void RefreshViewItem( IntPtr ptrObject, ViewUpdateHint hint );
        void RefreshViewItem2( Guid guidObject, ViewUpdateHint hint );
        #endregion


        #region Aktionen im Menü Datei

        /// <summary>Fragt Open Page / Frame ab. Wenn diese VBNet-Funktion false liefert, heißt dass, dass entsprechende Änderungen (Create New Page, Create New Frame, Add Existing Page, AddExternalFrame...?) nicht vorgenommen werden sollten</summary>
        bool CanCreateNewWorkspace();
        /// <summary>Informiert die dortigen Views und Controller über die neuen Änderungen.</summary>
        void CreateNewWorkspace();

        /// <summary>Fragt Open Page / Frame ab. Wenn diese VBNet-Funktion false liefert, heißt dass, dass entsprechende Änderungen (Create New Page, Create New Frame, Add Existing Page, AddExternalFrame...?) nicht vorgenommen werden sollten</summary>
        bool CanAddNewProject();
        /// <summary>Informiert die dortigen Views und Controller über die neuen Änderungen.</summary>
        void AddNewProject();

        void ImportISOObjectFile( string isoObjectFile);

        /// <summary>Gibt es für Shell:Open/JVS33-Dateien</summary>
        void ShellOpenProject( string sNewProjectName );
        /// <summary>Fügt neuen Ordner im Workspace hinzu</summary>
        void AddFolder( Guid guidParent);


        /// <summary>Fügt neue Ressource hinzu</summary>
        void AddResource( Guid guidProject);
        /// <summary>Fügt neuen Controller hinzu</summary>
        void AddController( Guid guidParent);
        /// <summary>Fügt neue Page hinzu</summary>
        void AddPage( Guid guidParent);

        /// <summary>Entfernt selektierte Datei</summary>
        void RemoveFile( Guid guidFileItem);
        #endregion

        #region Aktionen im Menü für Bearbeiten  (für CUT,COPY,PASTE kein Interface nötig. Nur später für UNDO/REDO)

        void SelectObjectContext(Guid guiProject, int[] context);
        /// <summary>
        /// maskName (without extension)
        /// </summary>
        bool ChangeMaskObjectName(Guid guidProject, Guid guidMask, string newFileNameWithoutExtension);
        /// <summary>
        /// Takes and returns raw pointers to native event objects, so their type cannot be checked
        /// on the managed side.
        /// </summary>
        IntPtr AddEvent(Guid guidProject, IntPtr ptrEventHolder);
        bool EditMacro(Guid guidProject, IntPtr ptrMacro);
        void ShowFindByNameDialog(FindDialogSearchIn searchIn);
        void FindByName(FindDialogSearchDirection searchDirection);
        void ReloadDialogConfiguration();
        #endregion

        #region....                              

        void ShowProperties(Guid guidItem);

        #endregion

        /// <summary>
        /// These members take a ViewType, and ObjectPoolWnd, Variable and VariableView all equal 2,
        /// so none of these calls can tell those views apart.
        /// </summary>
        bool CheckFileSaveEnabled( ViewType vt );

        Guid GetSelectedFileItem( ViewType vt );

        void SaveSelectedFileItem( ViewType vt );

        IntPtr GetSelectedObjectItem( ViewType vt );

        bool IsViewVisible( ViewType vt );

        #region BookmarkService IF

        bool HasBookmarks();

        void DoBookmarkToggle();

        void DoBookmarkNext( bool bDown );

        void DoDeleteAllBookmarks();

        void SetShowTooltip( ViewType vt, bool value );

        bool GetShowTooltip( ViewType vt );

        void ShowDocumentCompatibilityInfo(Guid guidProject);
        void UpdateDevice(IntPtr iUnknownSinkPtr );
        /// <summary>
        /// Bringt das Element Ein guidDocument im Projektmanager als ausgewähltes Element in
        /// den Focus. Das zugehörige Projekt wird selektiert.
        /// </summary>
        /// <param name="guidDocument">Guid of Workspace item to be looked for</param>
        void SelectWorkspaceItemForPropertyGrid(Guid guidDocument);

        void EditProjectHotkeys(Guid guidProject);

        void DepolyFolderByFTP(string HostName, string UserName, string Password, bool PassiveMode, bool Anonymous, int Timeout, bool UseSSL,
            string SourcePath, string TargetPath, string ExcludeFilter);

        /// <summary>
        /// Uses the same connection parameters as DepolyFolderByFTP, but for one file, and it
        /// returns a success result that the folder version lacks.
        /// </summary>
        bool DepolySingleFileByFTP(string HostName, string UserName, string Password, bool PassiveMode, bool Anonymous, int Timeout, bool UseSSL,
            string SourceFilePath, string TargetFilePath);
        #endregion
    }
}
