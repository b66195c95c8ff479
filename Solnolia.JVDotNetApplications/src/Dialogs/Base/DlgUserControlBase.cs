/*
 * Common base for the user controls hosted by DlgLoader. It holds the callback sink, exposes the
 * OK and Cancel buttons that the host form wires up, and closes its parent form with a given
 * result.
 */
using Solnolia.Common.COM;
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Solnolia.JVDotNetApplications.Dialogs.Base
{
    [ComVisible(false)]
    public class DlgUserControlBase : UserControl
    {
        protected IJVSCallbackSink m_CallbackSink;

        private IContainer m_components;


        public DlgUserControlBase()
        {
        }

        protected void SetComponents(System.ComponentModel.IContainer components)
        {
            m_components = components;
        }

        /// <summary>
        /// Only the first non-null sink is kept; a null sink and any later sinks are ignored.
        /// </summary>
        public virtual void SetCallbackSink(IJVSCallbackSink callbackObj)
        {
            try
            {
                if (callbackObj != null)
                {
                    if (m_CallbackSink == null)
                    {
                        m_CallbackSink = callbackObj;
                    }
                }
            }
            catch (Exception e)
            {
                MessageBox.Show("Pos2: " + e.ToString());
            }
        }
        /// <summary>
        /// Both buttons are null by default; overriding controls supply the buttons that DlgLoader
        /// makes the form's AcceptButton and CancelButton.
        /// </summary>
        public virtual IButtonControl OKButton { get { return null; } }
        public virtual IButtonControl CancelButton { get { return null; } }
        public override string Text { get { return "Unknow title"; } }

        public void OnOK()
        {
            SetDialogResultAndClose(DialogResult.OK);
        }

        public void OnCancel()
        {
            SetDialogResultAndClose(DialogResult.Cancel);
        }

        /// <summary>
        /// Returns false when the control has no parent form yet; SetDialogResultAndClose then
        /// skips Close as well.
        /// </summary>
        public bool SetDialogResult(DialogResult result)
        {
            if (ParentForm == null)
            {
                return false;
            }
            ParentForm.DialogResult = result;
            return true;
        }

        public bool SetDialogResultAndClose(DialogResult result)
        {
            if (!SetDialogResult(result))
            {
                return false;
            }
            ParentForm.Close();
            return true;
        }
    }
}
