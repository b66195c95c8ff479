using System;
using System.Runtime.InteropServices;
using Solnolia.Common.Contracts.Enum;

namespace Solnolia.Common.Contracts.FileUtils
{
    /// <summary>
    /// Interface ET_SpecialFolder class COM
    /// </summary>
    [Guid("CB5FCB59-2198-4939-9CC1-FD6103D431D4")]
    [ComVisible( true )]
    [InterfaceType( ComInterfaceType.InterfaceIsIUnknown )]
    public interface IJetSpecialFolder
    {
        /// <summary>Returns the Special Folder of the given ID</summary>
        string GetFolder(FolderID folderID);

        /// <summary>Returns the current Folder, which will be used by jvi object</summary>
        string GetActualFolder();

        /// <summary>Sets the current Folder, which will be used by jvi object</summary>
        void SetActualFolder(string sFolder, bool bCreate);

        /// <summary>
        /// Paired with the setter below. Every change of this setting must be followed by
        /// IJetFileUtils.ResetFileWriteProtectionCache, whose cache depends on it.
        /// </summary>
        bool IsActualFolderRestrictedToProjectFolder();

        /// <summary>
        /// The interface is IUnknown-only, so it cannot be called late-bound, and member order is
        /// the vtable order.
        /// </summary>
        void SetActualFolderRestrictedToProjectFolder(bool bValue);
    }
}
