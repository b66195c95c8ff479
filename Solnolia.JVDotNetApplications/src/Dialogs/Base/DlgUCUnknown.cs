/*
 * Placeholder dialog body with an info label and a single OK button, which OKButton exposes to the
 * host. SetTypeString can replace the default message so that it names the resource type that
 * could not be shown.
 */
namespace Solnolia.JVDotNetApplications.Dialogs.Base
{
    using System;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;
    
    [ComVisible(false)]
    public partial class DlgUCUnknown : DlgUserControlBase
    {
        #region "Constructor"

        public DlgUCUnknown()
        {
            this.InitializeComponent();
            this.SetComponents(this.components);
        }

        #endregion

        #region "Member Functions"

        public void Dispose()
        {
            base.Dispose();
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        } 

        #endregion

        #region "Properties"

        public override IButtonControl OKButton
        {
            get
            {
                return this.btnOK;
            }
        }

        /// <summary>
        /// Overwrites the whole label text. For sType "Foo" the label reads Unknown dialog resource
        /// 'Foo' ! and a null sType leaves an empty name between the quotes.
        /// </summary>
        public void SetTypeString(String sType)
        {
            this.lblInfo.Text = "Unknown dialog resource '" + sType + "' !";
        }

        #endregion
    }
}
