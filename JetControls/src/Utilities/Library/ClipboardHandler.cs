/*
 * Puts selected library components on the Windows clipboard and pastes clipboard content into a
 * chosen library composite. Copying stores a JvDataObject under the "LibMgrClientDataObject"
 * format, and also the text of the first control in the selection. Pasting checks the formats in a
 * fixed order: managed XML, then native XML, then the library object. The two XML paths build one
 * new control through a configuration dialog, and the library object path hands the components to
 * CopyOrMoveComponentsHandler. _actClipboardSource is the state shared between copy and paste, and
 * _libMgrViewState comes only from the public constructor.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Solnolia.Common.JetViewSystem.Library.DataClasses;
using Solnolia.Common.JetViewSystem.Library.LibraryManager;
using Solnolia.Controls.Dialogs.Library;
using Solnolia.Controls.GuiThread;

namespace Solnolia.Controls.Utilities.Library
{
    [Serializable]
    [System.Runtime.InteropServices.ComVisible(false)]
    public class ClipboardHandler: MarshalByRefObject, IDisposable
    {
        private bool _disposed;
        /// <summary>
        /// Last object this instance put on the clipboard; a later paste reuses it when the
        /// clipboard holds an equal object.
        /// </summary>
        private JvDataObject _actClipboardSource;
        private LibMgrViewState _libMgrViewState;

        #region Constructors

        /// <summary>
        /// Leaves _libMgrViewState unset; only the public constructor supplies the state that the
        /// paste and create paths pass on.
        /// </summary>
        private ClipboardHandler()
        {
            
        }

        public ClipboardHandler(LibMgrViewState libMgrViewState)
        {
            _libMgrViewState = libMgrViewState;
        }

        #endregion

        #region Overriden

        /// <summary>
        /// Returning null gives the remoted object an infinite lease, so it is not collected while
        /// clients still hold proxies to it.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }
        #endregion

        #region Dispose

        /// <summary>
        /// Can be called more than once. It only drops references and leaves the clipboard content
        /// in place.
        /// </summary>
        public void Dispose()
        {
            if (_disposed)
                return;

            _disposed = true;

            _actClipboardSource = null;

            _libMgrViewState = null;
        }

        #endregion

        #region Clipboard

        /// <summary>
        /// Returns false for a null list or for any exception, which is traced. The cut flag
        /// travels inside the data object, so a later paste moves the components instead of copying
        /// them.
        /// </summary>
        public bool SetClipboardDataObject(List<JVLibComponent> selectedComponents, bool cutComponents)
        {
            try
            {
                if (selectedComponents == null)
                {
                    return false;
                }

                _actClipboardSource = new JvDataObject
                    {
                        Components = selectedComponents,
                        CuttedComponents = cutComponents
                    };

                var dataObject = new System.Windows.Forms.DataObject();
                
                // for drag and drop inside library
                dataObject.SetData("LibMgrClientDataObject", _actClipboardSource);

                // Only the first JVLibControl supplies text; with no control in the selection,
                // only the library object format is set.
                var control = selectedComponents.OfType<JVLibControl>().FirstOrDefault();
                if (control != null)
                {
                    string jvsComponentData = control.ControlData;

                    if (jvsComponentData.Length > 0)
                    {
                        dataObject.SetText(jvsComponentData);
                    }
                }

                // Passing false means the clipboard does not keep this data after the application
                // exits.
                Clipboard.SetDataObject(dataObject, false);

                return true;

            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// A clipboard holding several formats is handled by the first match in this order. A true
        /// result from the two XML paths means only that the path ran, because those methods return
        /// nothing and may exit early without adding a control.
        /// </summary>
        public bool GetClipboardDataObject(JVLibComposite selectedComposite, System.Windows.Forms.Control parentControl)
        {
            try
            {
                if (selectedComposite == null)
                    return false;

                if (Clipboard.ContainsData("JetViewSoft-DragInfo-Managed-XML"))
                {
                    PasteFromManaged(selectedComposite, parentControl);
                    return true;
                }
                else if (Clipboard.ContainsData("JetViewSoft-DragInfo-XML"))
                {
                    PasteFromJvs(selectedComposite, parentControl);
                    return true;
                }
                else if (Clipboard.ContainsData("LibMgrClientDataObject"))
                {
                    JvDataObject pasteData;
                    // A false result or an empty component list falls through to false without
                    // touching the library.
                    if (PasteFromLibMgr(out pasteData))
                    {
                        if (pasteData == null)
                            return false;

                        List<JVLibComponent> components = pasteData.Components.ToList();
                        if (components.Count < 1)
                            return false;

                        // CuttedComponents set by SetClipboardDataObject picks move (true) or copy
                        // (false).
                        return CopyOrMoveComponentsHandler.CopyOrMoveComponents(selectedComposite, components, pasteData.CuttedComponents, _libMgrViewState);
                    }
                }
                return false;
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Returns false only when the clipboard yields no JvDataObject; otherwise pasteData is
        /// never null. Equality with the cached source decides which of the two instances is used.
        /// </summary>
        private bool PasteFromLibMgr(out JvDataObject pasteData)
        {
            pasteData = null;

            var internalPasteData = (JvDataObject)System.Windows.Forms.Clipboard.GetData("LibMgrClientDataObject");
            if (internalPasteData == null)
                return false;

            if ((_actClipboardSource != null) && (_actClipboardSource.Equals(internalPasteData)))
            {
                // all information is available locally; use local data to avoid unnessasay desearialization and preservs actual locale.
                pasteData = _actClipboardSource;
            }
            else
            {
                // item was copied from external source (other Job?) in clipboard
                pasteData = internalPasteData;
            }

            return true;
        }

        /// <summary>
        /// The command takes ownership of the XML stream and disposes it in Execute; the preview
        /// image comes from the standard "Bitmap" format.
        /// </summary>
        private void PasteFromJvs(JVLibComposite selectedComposite, System.Windows.Forms.Control parentControl)
        {
            CmdInsertInLibrary insert = new CmdInsertInLibrary();
            insert.LibMgrViewState = _libMgrViewState;
            insert.Parent = selectedComposite;
            insert.ParentControl = parentControl;
            insert.Data = Clipboard.GetData("JetViewSoft-DragInfo-XML") as MemoryStream;
            insert.ImageData = JVLibControl.GetPictureData(Clipboard.GetData("Bitmap") as Bitmap);
            insert.Execute();
        }

        /// <summary>
        /// Prefers the PNG stream and falls back to the standard clipboard image; with neither,
        /// nothing is pasted and no dialog appears.
        /// </summary>
        private void PasteFromManaged(JVLibComposite selectedComposite, System.Windows.Forms.Control parentControl)
        {
            string dragdropstream = Clipboard.GetData("JetViewSoft-DragInfo-Managed-XML") as string;
            var memStream = Clipboard.GetData("PngMemoryStream") as MemoryStream;
            Image img = null;
            if (memStream != null)
                img = new Bitmap(memStream);

            if (img == null)
                img = Clipboard.GetImage();

            if(img == null)
                return;

            CreateControl(dragdropstream, img, selectedComposite, parentControl); 
        }

        #endregion

        #region Copy Methods

        /// <summary>
        /// Sends the drag-drop string as a BSTR to the GUI callback sink and receives component
        /// data back as another BSTR. The image is then re-encoded as PNG bytes. A zero pointer
        /// raises an exception that the catch below only traces, so the caller sees no failure.
        /// </summary>
        public void CreateControl(string dragDropStream, Image image, JVLibComposite parent, Control parentControl)
        {
            try
            {

                IntPtr retVal;
                retVal = GuiThread.GuiThread.JVSCallbackSink.getComponentStream(
                    System.Runtime.InteropServices.Marshal.StringToBSTR(dragDropStream));
                if (retVal.Equals(IntPtr.Zero))
                {
                    throw new ApplicationException("Cannot receive ComponentStream Pointer!");
                }
                string componentData = System.Runtime.InteropServices.Marshal.PtrToStringBSTR(retVal);
                // Freed only after PtrToStringBSTR has copied the content into a managed string.
                System.Runtime.InteropServices.Marshal.FreeBSTR(retVal);            //release ptr

                byte[] imageData;
                using (var ms = new MemoryStream())
                {
                    image.Save(ms, ImageFormat.Png);
                    imageData = ms.ToArray();
                }

                CreateNewControl(parent, componentData, imageData, parentControl);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.ToString());
            }
        }
        #endregion

        #region Create Control

        /// <summary>
        /// Returns silently for a null parent or blank component data. The control is created
        /// first; the dialog then chooses where it finally goes, and the library is saved only on
        /// OK.
        /// </summary>
        private void CreateNewControl(JVLibComposite parent, string componentData, byte[] imageData, System.Windows.Forms.Control parentControl)
        {
            if (parent == null)
                return;

            if (String.IsNullOrWhiteSpace(componentData))
                return;

            try
            {
                //check if adding of viewers to parent is currently allowed
                // (demo version has limited number).
                if (!_libMgrViewState.AllowDemoVersionCreation(parent, componentData))
                {
                    return;
                }

                var newComponent = LibraryManager.Instance.CreateNewControl(_libMgrViewState.CreateContext(), 
                    parent, componentData, imageData, parentControl);

                // we allow copy/move data from other libraries (eg example .jlx library)
                //  BUT we never allow to write into this libraries
                if ((newComponent.Library != null) && (newComponent.Library.IsReadOnly))
                {
                    return;
                }

                var dlg = new JvLibControlConfiguration { LibMgrViewState = _libMgrViewState, Component = newComponent, IsAddNewObjectToLibrary = true };
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    // The component takes the dialog's parent before it is added and saved, so it
                    // may land in a different composite than the one pasted onto.
                    newComponent.Parent = dlg.NewParent;
                    LibraryManager.Instance.AddControlAndSaveLibrary(dlg.NewParent, componentData, imageData, parentControl, newComponent);
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.ToString());
            }
        }

        #endregion
    }
}
