#region


#endregion

namespace Solnolia.Controls.UserControls.MessageLogger
{
    partial class MessageLoggerCtrl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Wird beim Bereinigen ressourcen verwendeten.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden müssen, ansonsten False.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Komponenten-Designer generierter Code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.traceLoggerControl1 = new Solnolia.Controls.ViewClasses.Tracing.TraceLoggerControl();
            this.SuspendLayout();
            // 
            // traceLoggerControl1
            // 
            this.traceLoggerControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.traceLoggerControl1.Location = new System.Drawing.Point(0, 0);
            this.traceLoggerControl1.Name = "traceLoggerControl1";
            this.traceLoggerControl1.Size = new System.Drawing.Size(575, 272);
            this.traceLoggerControl1.TabIndex = 0;
            // 
            // MessageLoggerControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.traceLoggerControl1);
            this.Name = "MessageLoggerView";
            this.Size = new System.Drawing.Size(575, 272);
            this.ResumeLayout(false);
        }

        #endregion

        private Solnolia.Controls.ViewClasses.Tracing.TraceLoggerControl traceLoggerControl1;
    }
}
