/*
 * User control that shows a centred image between a top and a bottom text label, made to cover a
 * parent control. CreateSplashScreen builds one, fills it in and docks it over the parent.
 * RemoveSplashScreenCtrl later takes splash controls back out of that parent without disposing
 * them. The PictureBox is created lazily on first access to Image and fills the picture panel.
 */
namespace Solnolia.JVDotNetApplications.CommonViewClasses
{
   using System.ComponentModel;
   using System.Drawing;
   using System.Runtime.InteropServices;
   using System.Windows.Forms;

   [ComVisible(false)]
   public class SplashScreenControl : UserControl
    {
        private PictureBox _imageBox;
        private IContainer components;
        private Panel panelPicture;
        private Label labelTop;
        private Label labelBottom;

        public SplashScreenControl()
        {
            InitializeComponent();
         // Clears the placeholder texts set by InitializeComponent, so a label that is never set
         // shows nothing.
         labelTop.Text = string.Empty;
         labelBottom.Text = string.Empty;
      }

      private PictureBox GetPicturBox()
      {
         // The box is created only once, and both the getter and the setter of Image go through
         // here, so even reading Image creates it.
         if (_imageBox == null)
         {
            _imageBox = new PictureBox();
            _imageBox.SizeMode = PictureBoxSizeMode.CenterImage;
            panelPicture.Controls.Add(_imageBox);
            _imageBox.Dock = DockStyle.Fill;
         }
         return _imageBox;
      }

      public string TextOnTop
      {
         get
         {
            return labelTop.Text;
         }
         set
         {
            labelTop.Text = value;
         }
      }
      public string TextOnBottom
      {
         get
         {
            return labelBottom.Text;
         }
         set
         {
            labelBottom.Text = value;
         }
      }

      /// <summary>
      /// Exposes the label controls themselves, so callers can change font, colour or alignment as
      /// well as the text.
      /// </summary>
      public Label LabelOnTop
      {
         get
         {
            return labelTop;
         }
      }

      public Label LabelOnBottom
      {
         get
         {
            return labelBottom;
         }
      }

      public Image Image
        {
            get
            {
                return GetPicturBox().Image;
            }
            set
            {
                var pictureBox = GetPicturBox();
                pictureBox.Image = value;
            }
        }

      /// <summary>
      /// Create a SplashScreen and dock it into the given parent
      /// </summary>
      /// <seealso cref="RemoveSplashScreenCtrl(Control)"/>
      public static SplashScreenControl CreateSplashScreen(Control parent, string bottomText, string topText, Image image)
      {
         var ctrl = new SplashScreenControl();
         ctrl.TextOnBottom = bottomText;
         ctrl.TextOnTop = topText;
         ctrl.Image = image;

         // With a null parent, the control is returned filled in but is not shown anywhere.
         if (parent != null)
         {
            parent.Controls.Add(ctrl);
            ctrl.Dock = DockStyle.Fill;
            // BringToFront puts it above the parent's other children, so it covers them.
            ctrl.BringToFront();
            ctrl.Show();
         }
         return ctrl;
      }

      /// <summary>
      ///  Remove the "SplashScreenControl"
      /// </summary>
      /// <returns>
      /// The ctrl is not disposed. This is up to you. You call Remove (and undo the changes of <see cref="CreateSplashScreen(Control,string,string,Image)"/> )
      /// </returns>
      /// <seealso cref="CreateSplashScreen(Control,string,string,Image)"/>
      public static SplashScreenControl RemoveSplashScreenCtrl(Control parent)
      {
            if (parent == null)
            {
                return null;
            }

            SplashScreenControl ctrl = null;
            // Every SplashScreenControl child is removed, not just the first, and when several
            // exist only the last one found is returned.
            for (int i = 0; i < parent.Controls.Count; i++)
            {
                var found = parent.Controls[i] as SplashScreenControl;
                if (found != null)
                {
                    ctrl = found;
                    parent.Controls.RemoveAt(i);
                    // RemoveAt shifts later children down by one, so i steps back to check the
                    // control that moved into this slot. Example: with children [A, S1, S2], S1 is
                    // removed at i=1, i returns to 0, and the next pass finds S2 at index 1.
                    i--;
                }
            }

            return ctrl;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Designer layout on a 162 by 141 control: the picture panel is anchored to all four edges
        /// so it stretches with the control, and the labels are anchored to the top and bottom
        /// edges.
        /// </summary>
        private void InitializeComponent()
        {
         this.panelPicture = new System.Windows.Forms.Panel();
         this.labelTop = new System.Windows.Forms.Label();
         this.labelBottom = new System.Windows.Forms.Label();
         this.SuspendLayout();
         // 
         // panelPicture
         // 
         this.panelPicture.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
         this.panelPicture.Location = new System.Drawing.Point(30, 50);
         this.panelPicture.Margin = new System.Windows.Forms.Padding(30, 50, 30, 50);
         this.panelPicture.Name = "panelPicture";
         this.panelPicture.Size = new System.Drawing.Size(102, 41);
         this.panelPicture.TabIndex = 2;
         // 
         // labelTop
         // 
         this.labelTop.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
         this.labelTop.Location = new System.Drawing.Point(30, 11);
         this.labelTop.Name = "labelTop";
         this.labelTop.Size = new System.Drawing.Size(102, 38);
         this.labelTop.TabIndex = 3;
         this.labelTop.Text = "top Text";
         this.labelTop.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
         // 
         // labelBottom
         // 
         this.labelBottom.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
         this.labelBottom.Location = new System.Drawing.Point(30, 92);
         this.labelBottom.Name = "labelBottom";
         this.labelBottom.Size = new System.Drawing.Size(102, 37);
         this.labelBottom.TabIndex = 4;
         this.labelBottom.Text = "Bottom text";
         this.labelBottom.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
         // 
         // SplashScreenControl
         // 
         this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
         this.Controls.Add(this.labelBottom);
         this.Controls.Add(this.labelTop);
         this.Controls.Add(this.panelPicture);
         this.Name = "SplashScreenControl";
         this.Size = new System.Drawing.Size(162, 141);
         this.ResumeLayout(false);

        }
        #endregion
    }
}
