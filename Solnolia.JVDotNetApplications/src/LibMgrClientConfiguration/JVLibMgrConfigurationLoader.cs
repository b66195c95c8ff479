/*
 * Exposes the library manager settings view to COM clients through ComWindowLoader. The base class
 * asks for the user control and the host form, and this loader supplies a JVLibMgrConfiguration
 * and a borderless form that is visible at start. BringWindowToFront and SaveConfiguration forward
 * to the view's UI thread without waiting.
 */
using Solnolia.Controls.GuiThread;
using Solnolia.JVDotNetApplications.ComInterfaces;
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Solnolia.JVDotNetApplications.LibMgrClientConfiguration
{
    [ComVisible(true)]
    [Guid("12943208-C545-4952-97D3-E4FF9A0F001D")]
    [ClassInterface(ClassInterfaceType.None)]
    public class JVLibMgrConfigurationLoader : ComWindowLoader, ILibMgrClientConfigLoader
    {
        /// <summary>
        /// Set in CreateAndInitUserDefinedControl. It stays null if the view constructor throws,
        /// which makes the forwarding methods do nothing.
        /// </summary>
        JVLibMgrConfiguration m_ConfigurationView;

        public JVLibMgrConfigurationLoader()
            : base()
        {
        }

        /// <summary>
        /// Creates the library manager configuration view as the user defined control.
        /// </summary>
        /// <param name="userdefinedControl"></param>
        protected override void CreateAndInitUserDefinedControl(ref Control userdefinedControl)
        {
            try
            {
                // The view is shown in its form; the host decides when the form becomes visible.
                m_ConfigurationView = new JVLibMgrConfiguration(true);
                userdefinedControl = m_ConfigurationView;
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine(e.ToString());
                // On failure the base class still runs in finally, receiving null instead of a
                // control.
                userdefinedControl = null;
            }
            finally
            {
                base.CreateAndInitUserDefinedControl(ref userdefinedControl);
            }
        }

        protected override Boolean InitApplicationBaseForm(out IJVApplicationBaseForm form, string appText, ApplicationBaseFormTypes type)
        {
            // The caller's appText and type are ignored; the title and VisibleAtStart are fixed
            // here.
            if (!base.InitApplicationBaseForm(out form, "Library Manager Configuration", ApplicationBaseFormTypes.VisibleAtStart))
                return false;

            // now set some properties for the configuration view
            form.GetWindowsForm().FormBorderStyle = FormBorderStyle.None;

            return true;
        }

        public void BringWindowToFront()
        {
            // Forwards only when called off the view's UI thread and a handle exists. BeginInvoke
            // returns at once, and a call made on the UI thread itself does nothing.
            if (m_ConfigurationView != null && m_ConfigurationView.IsHandleCreated && m_ConfigurationView.InvokeRequired)
            {
                Action bringFrontActionInvoker = new Action(m_ConfigurationView.BringWindowToFront);
                m_ConfigurationView.BeginInvoke(bringFrontActionInvoker);
            }
        }

        public void SaveConfiguration()
        {
            if (m_ConfigurationView != null && m_ConfigurationView.IsHandleCreated && m_ConfigurationView.InvokeRequired)
            {
                Action saveActionInvoker = new Action(m_ConfigurationView.SaveConfiguration);
                m_ConfigurationView.BeginInvoke(saveActionInvoker);
            }
        }
    }
}
