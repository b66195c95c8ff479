/*
 * Lets a property grid edit LED settings in a modal window. It wraps the LED settings user control
 * in a plain form built on the fly and shows that form through the grid's editor service. On OK it
 * returns the new settings read back from the control. The window's client size is restored from
 * application settings and saved back to them, so the last size the user chose is reused. Any
 * value that is not exactly a LED settings object is returned untouched.
 */
namespace Solnolia.JVDotNetApplications.Dialogs.Properties.JVER
{
    using Solnolia.JVDotNetApplications.Properties;
    using System;
    using System.ComponentModel;
    using System.Drawing.Design;
    using System.Windows.Forms;
    using System.Windows.Forms.Design;

    /// <summary>
    /// LED settings data editor
    /// </summary>
    internal class JVERDataLEDSettingsEditor : UITypeEditor
    {
        /// <summary>
        /// LED settings data editor constructor
        /// </summary>
        public JVERDataLEDSettingsEditor()
            : base()
        {
        }

        /// <summary>
        /// Get the editor style.
        /// </summary>
        /// <param name="context">more informations</param>
        /// <returns>editor style</returns>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            // Modal makes the grid offer a button that opens EditValue as a dialog.
            return UITypeEditorEditStyle.Modal;
        }

        /// <summary>
        /// Get the edit value.
        /// </summary>
        /// <param name="context">more informations</param>
        /// <param name="provider">more informations</param>
        /// <param name="value">more informations</param>
        /// <returns>edit value</returns>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // first check if the type is right
            if (value.GetType() != typeof(JVERData.LEDSettingsData))
            {
                // The check is for the exact type, so a derived type is also passed back
                // unchanged.
                return value;
            }

            // create an instance of the edit service
            IWindowsFormsEditorService edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
            // Without the editor service nothing is shown and the original value is returned.
            if (edSvc != null)
            {
                // create an instance of the editor
                DlgUCLEDSettings dlgElementList = new DlgUCLEDSettings((JVERData.LEDSettingsData)value);
                if (dlgElementList != null)
                {
                    // get LED settings editor form
                    Form formEditor = this.GetLEDSettingsEditor(dlgElementList);
                    if (formEditor != null)
                    {
                        // set position
                        formEditor.Text = dlgElementList.Text;
                        // The title comes from the user control's Text, which is set in its
                        // constructor.
                        formEditor.StartPosition = FormStartPosition.CenterParent;

                        // show dialog
                        if (edSvc.ShowDialog(formEditor).Equals(DialogResult.OK))
                        {
                            // get settings from my dialog
                            value = dlgElementList.GetData();

                            // set size
                            Settings.Default.DlgLEDSettings = formEditor.ClientSize;
                            // Saves the client size after OK only, so GetLEDSettingsEditor
                            // restores it next time; a cancelled dialog keeps the old size.
                            Settings.Default.Save();
                        }
                    }
                }
            }

            // This is the dialog's new object after OK, otherwise the value that was passed in, so
            // cancelling leaves the property unchanged.
            return value;
        }

        /// <summary>
        /// Create and get the LED settings editor.
        /// </summary>
        /// <param name="dlgUCLEDSettings">LED settings dialog</param>
        /// <returns>LED settings editor</returns>
        private Form GetLEDSettingsEditor(DlgUCLEDSettings dlgUCLEDSettings)
        {
            // A null control yields null, and EditValue then shows nothing.
            if (dlgUCLEDSettings != null)
            {
                Form formLEDSettings = new Form();
                if (formLEDSettings != null)
                {
                    // intialize form
                    formLEDSettings.ShowIcon = false;
                    // No taskbar entry, icon or minimize and maximize boxes; the control's Cancel
                    // button becomes the form's cancel button, so Escape closes with Cancel.
                    formLEDSettings.ShowInTaskbar = false;
                    formLEDSettings.MaximizeBox = false;
                    formLEDSettings.MinimizeBox = false;
                    formLEDSettings.Menu = null;

                    // set default dialog goup functionality
                    formLEDSettings.CancelButton = dlgUCLEDSettings.m_ButtonCancel;

                    // set size
                    formLEDSettings.ClientSize = dlgUCLEDSettings.MinimumSize;

                    // add control
                    dlgUCLEDSettings.Dock = DockStyle.Fill;
                    // Docking fills the form, so the control and its anchored grid and buttons
                    // resize with it.
                    formLEDSettings.Controls.Add(dlgUCLEDSettings);

                    // set size
                    formLEDSettings.ClientSize = dlgUCLEDSettings.MinimumSize;
                    // ClientSize was just set to the control's minimum, for example 230 by 220, so
                    // the outer Size at this moment, including borders and title bar, becomes the
                    // smallest size the user can shrink to.
                    formLEDSettings.MinimumSize = formLEDSettings.Size;
                    // The saved size is applied last, and the form's MinimumSize keeps a smaller
                    // saved value from shrinking it below the control's minimum.
                    formLEDSettings.ClientSize = Settings.Default.DlgLEDSettings;

                    // return form
                    return formLEDSettings;
                }
            }

            return null;
        }
    }
}
