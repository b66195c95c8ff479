using Solnolia.Controls.DevExpressExtensions.XtraEditors;
using DevExpress.XtraEditors;
using System.Windows.Forms;
using DevExpress.XtraEditors.Repository;
namespace Solnolia.Controls.UserControls.CustomProperty.Image
{
    partial class UCEditImage
    {
        /// <summary> 
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.OpenFileDialog _openFileDialog;
        private DevExpress.XtraEditors.ButtonEdit _buttonEditPath;
        private JVPictureEdit _pictureEdit;
        private LabelControl _labelControlResolution;
        private LabelControl _labelControlSize;

        /// <summary> 
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gel√∂scht werden sollen; andernfalls False.</param>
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
        /// Erforderliche Methode f√ºr die Designerunterst√ºtzung. 
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor ge√§ndert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this._openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this._buttonEditPath = new DevExpress.XtraEditors.ButtonEdit();
            this._labelControlResolution = new DevExpress.XtraEditors.LabelControl();
            this._labelControlSize = new DevExpress.XtraEditors.LabelControl();
            this._pictureEdit = new JVPictureEdit();
            ((System.ComponentModel.ISupportInitialize)(this._buttonEditPath.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._pictureEdit.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // _openFileDialog
            // 
            this._openFileDialog.Multiselect = true;
            // 
            // _buttonEditPath
            // 
            this._buttonEditPath.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._buttonEditPath.Location = new System.Drawing.Point(4, 170);
            this._buttonEditPath.Margin = new System.Windows.Forms.Padding(4);
            this._buttonEditPath.Name = "_buttonEditPath";
            this._buttonEditPath.Properties.AllowMouseWheel = false;
            this._buttonEditPath.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this._buttonEditPath.Properties.ValidateOnEnterKey = true;
            this._buttonEditPath.Properties.ButtonClick += this.ButtonEditPathPropertiesButtonClick;
            this._buttonEditPath.Size = new System.Drawing.Size(459, 20);
            this._buttonEditPath.TabIndex = 5;
            this._buttonEditPath.KeyPress += ButtonEditPathKeyPress;
            this._buttonEditPath.KeyUp += ButtonEditPathKeyUp;
            this._buttonEditPath.Validated += new System.EventHandler(this.ButtonEditPathValidated);
           
            // 
            // _labelControlResolution
            // 
            this._labelControlResolution.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this._labelControlResolution.Location = new System.Drawing.Point(4, 202);
            this._labelControlResolution.Margin = new System.Windows.Forms.Padding(4);
            this._labelControlResolution.Name = "_labelControlResolution";
            this._labelControlResolution.Size = new System.Drawing.Size(50, 13);
            this._labelControlResolution.TabIndex = 6;
            this._labelControlResolution.Text = "Resolution";
            // 
            // _labelControlSize
            // 
            this._labelControlSize.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this._labelControlSize.Location = new System.Drawing.Point(232, 202);
            this._labelControlSize.Margin = new System.Windows.Forms.Padding(4);
            this._labelControlSize.Name = "_labelControlSize";
            this._labelControlSize.Size = new System.Drawing.Size(19, 13);
            this._labelControlSize.TabIndex = 7;
            this._labelControlSize.Text = "Size";
            // 
            // _pictureEdit
            // 
            this._pictureEdit.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._pictureEdit.FileName = null;
            this._pictureEdit.Location = new System.Drawing.Point(4, 4);
            this._pictureEdit.Margin = new System.Windows.Forms.Padding(4);
            this._pictureEdit.Name = "_pictureEdit";
            this._pictureEdit.Properties.SizeMode = DevExpress.XtraEditors.Controls.PictureSizeMode.Squeeze;
            this._pictureEdit.Size = new System.Drawing.Size(459, 159);
            this._pictureEdit.TabIndex = 0;
            this._pictureEdit.UseThumbnail = false;
            this._pictureEdit.ImageChanged += new System.EventHandler(this.PictureEditImageChanged);
            this._pictureEdit.KeyPress += PictureEditKeyPress;
            this._pictureEdit.KeyUp += PictureEditKeyUp;
            // 
            // UCEditImage
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this._labelControlSize);
            this.Controls.Add(this._labelControlResolution);
            this.Controls.Add(this._buttonEditPath);
            this.Controls.Add(this._pictureEdit);
            this.Margin = new System.Windows.Forms.Padding(4);
            this.MinimumSize = new System.Drawing.Size(10, 10);
            this.Name = "UCEditImage";
            this.Size = new System.Drawing.Size(467, 222);
            ((System.ComponentModel.ISupportInitialize)(this._buttonEditPath.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._pictureEdit.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
