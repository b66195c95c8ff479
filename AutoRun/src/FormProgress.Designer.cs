using System.Windows.Forms;

namespace AutoRun
{
	partial class FormProgress
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.progressBar = new System.Windows.Forms.ProgressBar();
			this.labelInstallation = new System.Windows.Forms.Label();
			this.timer = new System.Windows.Forms.Timer();
			this.SuspendLayout();
			// 
			// progressBar
			// 
			this.progressBar.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.progressBar.Location = new System.Drawing.Point(4, 70);
			this.progressBar.Name = "progressBar";
			this.progressBar.Size = new System.Drawing.Size(196, 20);
			// 
			// labelInstallation
			// 
			this.labelInstallation.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.labelInstallation.Location = new System.Drawing.Point(4, 9);
			this.labelInstallation.Name = "labelInstallation";
			this.labelInstallation.Size = new System.Drawing.Size(196, 51);
			this.labelInstallation.Text = "Installation of this Software could take a few minutes!";
			// 
			// timer
			// 
			this.timer.Enabled = true;
			this.timer.Interval = 200;
			this.timer.Tick += new System.EventHandler(this.timer_Tick);
			// 
			// FormProgress
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.BackColor = System.Drawing.Color.White;
			this.ClientSize = new System.Drawing.Size(203, 106);
			this.ControlBox = false;
			this.Controls.Add(this.labelInstallation);
			this.Controls.Add(this.progressBar);
			this.MinimizeBox = false;
			this.Name = "FormProgress";
			this.Text = "Install ...";
			this.TopMost = true;
			this.ResumeLayout(false);

		}

		#endregion

		private MainMenu mainMenu1;
		private ProgressBar progressBar;
		private Label labelInstallation;
		private Timer timer;
	}
}
