/*
 * A COM-visible, IUnknown-based interface with fixed dispatch ids. Native code uses it to create
 * the .NET singletons, passing a pointer to its callback sink and a demo flag, and later to
 * dispose them.
 */
using Solnolia.JVDotNetApplications.Dialogs;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing.Design;
using System.Runtime.InteropServices;

namespace Solnolia.JVDotNetApplications.ProjectMgr
{
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("CF61F6A9-EE2E-4e28-BCE5-F39AFCFA5CFF")]
    public interface ICCWProjectMgr
    {
        [DispId(1)]
        void CreateDotNetSingletons(IntPtr nativeCallbackSinkPtr, bool bIsDemoVersion);
        [DispId(2)]
        void DisposeDotNetSingletons(int waitForMs);
    }
}
