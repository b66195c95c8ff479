/*
 * Copies or moves library components into a target composite. A move goes straight to
 * LibraryManager.Move. A copy first has to pass AllowDemoVersionCopy. The result is false for
 * invalid input, for a refused copy, or for any exception, which is traced.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Controls;
using System.Windows.Forms; 
using Solnolia.Common.JetViewSystem.Library.DataClasses;
using Solnolia.Common.JetViewSystem.Library.LibraryManager;
using MessageBox = System.Windows.MessageBox;

namespace Solnolia.Controls.Utilities.Library
{
    [System.Runtime.InteropServices.ComVisible(false)]
    static class CopyOrMoveComponentsHandler
    {
        internal static bool CopyOrMoveComponents(JVLibComposite parentComponent, List<JVLibComponent> components, bool moveComponents, 
            LibMgrViewState libMgrViewState)
        {
            // All four arguments are checked, even though the move path never uses
            // libMgrViewState.
            if (parentComponent == null
                || components == null
                || components.Count < 1
                || libMgrViewState == null)
            {
                return false;
            }

            try
            {
                // Moves skip the copy limit check entirely.
                if (moveComponents)
                {
                    return LibraryManager.Instance.Move(parentComponent, components);
                }


                //check if copy of components to parent is currently allowed
                // (demo version has limited number),
                if (!libMgrViewState.AllowDemoVersionCopy(parentComponent, components))
                {
                    return false;
                }

                return LibraryManager.Instance.Copy(parentComponent, components);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.ToString());
                return false;
            }
        }



    }
}
