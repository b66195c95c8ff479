/*
 * Hosts a single property grid that fills the page; the grid is public so other code can choose
 * what it shows. A handler repaints the grid when the property displayed as Interface changes, so
 * values shown with it are drawn again.
 */
namespace Solnolia.JVDotNetApplications.Dialogs.Properties.JVER
{
    using Solnolia.Controls.UserControls.PropertyGrid;
    using System.ComponentModel;
    using System.Drawing;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;

    /// <summary>
    /// JVER property page
    /// </summary>
    [ComVisibleAttribute(false)]
    internal class UCPropertyPageJVER : UserControl
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components;

        /// <summary>
        /// JVER property grid
        /// </summary>
        public JVPropertyGridControl m_PropertyGridJVER;

        /// <summary>
        /// JVER property page constructor
        /// </summary>
        public UCPropertyPageJVER()
        {
            // Only creates and docks the grid; the object it displays is assigned through
            // m_PropertyGridJVER by other code.
            this.InitializeComponent();
        }        

        /// <summary>
        /// Property value (event) change method.
        /// </summary>
        /// <param name="s">object sender</param>
        /// <param name="eventArgs">object argument</param>
        private void m_PropertyGridJVER_PropertyValueChanged(object s, PropertyValueChangedEventArgs eventArgs)
        {
            // interface
            if (eventArgs.ChangedItem.PropertyDescriptor.DisplayName.Equals("Interface"))
            {
                // invalidate
                this.m_PropertyGridJVER.Invalidate();

                // update graphics
                this.m_PropertyGridJVER.Refresh();
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed</param>
        protected override void Dispose(bool disposing)
        {
            // The designer container is disposed only when disposing is true, and the base class
            // then releases the grid along with the other child controls.
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_PropertyGridJVER = new JVPropertyGridControl();
            this.SuspendLayout();

            // m_PropertyGridJVER
            this.m_PropertyGridJVER.Dock = DockStyle.Fill;
            this.m_PropertyGridJVER.Location = new Point(0, 0);
            this.m_PropertyGridJVER.Name = "m_PropertyGridJVER";
            this.m_PropertyGridJVER.Size = new Size(364, 220);
            this.m_PropertyGridJVER.TabIndex = 1;

            // UCPropertyPageJVER
            this.AutoScaleDimensions = new SizeF(6f, 13f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.m_PropertyGridJVER);
            this.Name = "UCPropertyPageJVER";
            this.Size = new Size(364, 220);
            this.ResumeLayout(false);
        }
    }
}
