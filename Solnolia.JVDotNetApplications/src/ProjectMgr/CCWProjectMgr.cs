/*
 * COM-visible entry point that native callers use to start and stop the .NET singletons. Both
 * calls pass on to JvSingletonHandler and swallow every exception, so a failure never reaches the
 * COM caller. Disposal first releases any tracked native window observers and then the singletons.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Solnolia.JVDotNetApplications.ProjectMgr.ControllerClasses;
using Solnolia.Controls.NativeWindows;
using Solnolia.Common.Components.Extensions;

namespace Solnolia.JVDotNetApplications.ProjectMgr
{
    [ComVisible(true), Guid("A5E11194-4F83-4ad3-B367-ACB0C51852DA")]
    [ClassInterface(ClassInterfaceType.None)]
    public class CCWProjectMgr : ICCWProjectMgr
    {
        /// <summary>
        /// Observers that are released before the singletons are disposed.
        /// </summary>
        private readonly List<NativeWindowObserver> _nativeWindows = new List<NativeWindowObserver>();
        #region Inherited from ICCWProjectMgr

        /// <summary>
        /// Create all DotNet singletons
        /// </summary>
        public void CreateDotNetSingletons(IntPtr nativeCallbackSinkPtr, bool bIsDemoVersion)
        {
            try
            {
                // Creates the handler once. Later calls keep the first instance and its demo flag.
                JvSingletonHandler.CreateSingletons(nativeCallbackSinkPtr, bIsDemoVersion);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Dispose all DotNet singletons
        /// </summary>
        public void DisposeDotNetSingletons(int waitForMs)
        {
            try
            {
                // Execute runs the lambda on the observers, disposing each one, and the list is
                // then cleared so a second call finds nothing.
                _nativeWindows.Execute(wnd =>
                    {
                        wnd.Dispose();
                    });

                _nativeWindows.Clear();

                JvSingletonHandler.DisposeDotNetSingletons(waitForMs);
            }
            catch (Exception)
            {
            }
        }
        #endregion
    }
}
