/*
 * A progress window, centered on the primary screen, whose timer cycles the bar from 0 to 100 and
 * wraps, and which pulls itself back to front whenever it loses focus. UpdateStatus and
 * CloseProgressForm can be called from other threads because they move their work onto the form's
 * own thread.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace AutoRun
{
	public partial class FormProgress : Form
	{
		internal delegate void DelegateUpdateStatus(int value);
		internal DelegateUpdateStatus dUpdateStatus;

		public FormProgress()
		{
			InitializeComponent();
			progressBar.Value = 0;
			dUpdateStatus = new DelegateUpdateStatus(UpdateStatus);
			// Example: a working area 240 wide and a form 203 wide give x = 120 - 101 = 19.
			this.Location = new Point((Screen.PrimaryScreen.WorkingArea.Width / 2) - (this.Width / 2), (Screen.PrimaryScreen.WorkingArea.Height / 2) - (this.Height / 2));
			this.LostFocus += new EventHandler(FormProgress_LostFocus);
		}

		private void FormProgress_LostFocus(object sender, EventArgs e)
		{
			this.BringToFront();
			this.Activate();
		}

		private void timer_Tick(object sender, EventArgs e)
		{
			// With the 200 ms interval, one sweep from 0 up to the reset takes about 20 seconds.
			if (progressBar.Value < 100)
				progressBar.Value += 1;
			else
				progressBar.Value = 0;
		}

		private void UpdateStatus(int value)
		{
			if (this.InvokeRequired)
				this.Invoke(this.dUpdateStatus, value);
			else
				this.progressBar.Value = value;
		}

		public void CloseProgressForm(Object sender, EventArgs e)
		{
			// Need to be safe because the form could be closed from a different thread
			if (this.InvokeRequired)
			{
				// The return keeps the calling thread from closing the form itself.
				this.Invoke(new EventHandler(CloseProgressForm));
				return;
			}
			this.Close();
		}
	}
}
