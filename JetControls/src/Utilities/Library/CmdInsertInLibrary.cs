/*
 * Command that inserts one control, read from a native XML stream, into a library. Callers set
 * every property before Execute, and Execute disposes the Data stream. The XML is turned into
 * component data, checked against the creation limit, and made into a control. That control then
 * goes through a configuration dialog owned by ParentControl. On OK the add command runs before
 * the write command, so the saved library contains the new component. Errors are shown in a
 * message box instead of being traced.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Solnolia.Common.Components.CommandTaskHandler;
using Solnolia.Common.JetViewSystem.Library.Commands;
using Solnolia.Common.JetViewSystem.Library.DataClasses;
using Solnolia.Common.JetViewSystem.Library.LibraryManager;
using Solnolia.Controls.Dialogs.Library;
using Solnolia.Controls.GuiThread;

namespace Solnolia.Controls.Utilities.Library
{
    class CmdInsertInLibrary: Command
    {
        #region Internals

        /// <summary>
        /// Getters are private, so outside code can only assign these inputs.
        /// </summary>
        internal byte[] ImageData { private get; set; }
        internal MemoryStream Data { private get; set; }
        internal JVLibComposite Parent { private get; set; }
        internal LibMgrViewState LibMgrViewState { private get; set; }
        internal System.Windows.Forms.Control ParentControl { private get; set; }
        #endregion

        #region Overrides

        public override void Execute()
        {
            try
            {
                // The stream is disposed on every exit, including the early returns below.
                using (Data)
                {
                    string xml = GuiThread.GuiThread.GetJvsComponentXml(Data);

                    //check if adding of viewers to parent is currently allowed
                    // (demo version has limited number).
                    if (!LibMgrViewState.AllowDemoVersionCreation(Parent, xml))
                    {
                        return;
                    }


                    var newComponent = LibraryManager.Instance.CreateNewControl(
                        LibMgrViewState.CreateContext(), Parent, xml, ImageData, ParentControl);

                    var dlg = new JvLibControlConfiguration { LibMgrViewState = LibMgrViewState, Component = newComponent, IsAddNewObjectToLibrary = true };
                    if (dlg.ShowDialog(ParentControl) != System.Windows.Forms.DialogResult.OK)
                    {
                        return;
                    }

                    // The dialog may pick a different composite, and the library written is the
                    // one that composite belongs to.
                    var parent = dlg.NewParent;
                    newComponent.Parent = parent;
                    CommandHandler.AddComponents(parent, new List<JVLibComponent> { newComponent }, false).Execute();
                    CommandHandler.Write(parent.Library).Execute();
                }
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ParentControl, ex.Message, string.Empty,
                    System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }
        }

        #endregion
    }
}
