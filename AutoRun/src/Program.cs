using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using System.Runtime.InteropServices;

namespace AutoRun
{
	class Program
	{
		[DllImportAttribute("coredll.dll")]
		private static extern int MessageBox(IntPtr hWnd, String lpText, String lpCaption, uint uType);

		// Windows MessageBox Constants
		private const uint MB_OK = 0x00000000;
		private const uint MB_OKCANCEL = 0x00000001;
		private const uint MB_ABORTRETRYIGNORE = 0x00000002;
		private const uint MB_YESNOCANCEL = 0x00000003;
		private const uint MB_YESNO = 0x00000004;
		private const uint MB_RETRYCANCEL = 0x00000005;

		// MessageBox Return values
		private const int IDOK = 0x00000001;
		private const int IDCANCEL = 0x00000002;

		private static string g_ExecutingPath = null;
		private static FormProgress formProgress = null;
		private static Thread progressThread = null;

		static void Main(string[] args)
		{
			// exit application, if called with parameter "uninstall"
			if (args.Length > 0 && args[0].Equals("uninstall"))
				return;

			IntPtr mwh = IntPtr.Zero;

			// Find Window in other Process
			OpenNETCF.ToolHelp.ProcessEntry[] processes = OpenNETCF.ToolHelp.ProcessEntry.GetProcesses();
			System.Diagnostics.Process process;

			foreach (OpenNETCF.ToolHelp.ProcessEntry pe in processes)
			{
				// If several matching processes run, the last one found supplies the owner window
				// for the message boxes.
				if ((pe.ExeFile.CompareTo("JVERCE.exe") == 0) ||
					(pe.ExeFile.CompareTo("JVER_VGCE.exe") == 0) ||
					(pe.ExeFile.CompareTo("Visualisation.exe") == 0) ||
					(pe.ExeFile.CompareTo("VisualisationVG.exe") == 0))
				{
					process = Process.GetProcessById((int)pe.ProcessID);
					mwh = process.MainWindowHandle;
				}
			}
			// Stays true only while every line so far is marked -silent; once any line is not,
			// errors are reported.
			bool silent = true;
			try
			{
				StreamReader reader;
				string line;
				List<string> cabFilenames = new List<string>();

				g_ExecutingPath = Path.GetDirectoryName((Assembly.GetExecutingAssembly().GetModules()[0]).FullyQualifiedName);

				if (!File.Exists(g_ExecutingPath + "\\AutoRun.dat"))
				{
					MessageBox(mwh, "Couldn't find 'AutoRun.dat' for the Installation!", "Error", MB_OK);
					return;
				}

				reader = new StreamReader(File.Open(g_ExecutingPath + "\\AutoRun.dat", FileMode.Open));

				while ((line = reader.ReadLine()) != null)
				{
					cabFilenames.Add(line);
				}
				reader.Close();

				try
				{
					int i = 0;
					foreach (string cab in cabFilenames)
					{

						bool bSilent = false;
						string cabFile = "";
						string[] tokens;
						string Parameter;

						//Argument auseinandernehmen
						tokens = cab.Split(' ');

						//der erste Teil ist der Dateiname
						cabFile = tokens[0];

						//der optionale 2. Teil beschreibt ob auch bei einem Fehler abgebrochen wird, keine Ausgabe erfolgt;
						Parameter = "";
						// Any second token other than -silent is treated as no option, so the user
						// is asked.
						if (tokens.Length > 1)
							Parameter = tokens[1];

						//wenn der Parameter "-silent" angegeben ist, wird es so behandelt, als wäre "Yes" angegeben worden.
						if (Parameter.ToLower().CompareTo("-silent") == 0)
							bSilent = true;
						else
							silent = false;

						//Frage, ob das CAB File installiert werden soll
						if (bSilent || MessageBox(mwh, "Install " + cabFile + "? This could take a few minutes!", "Installation", MB_OKCANCEL) == IDOK)
						{
							//nächstes ausgewähltes CAB File installieren
							string arg;
							// Passes the package path in quotes so the system installer gets it as
							// one argument.
							arg = "/delete 0 /noui \"" + g_ExecutingPath + "\\" + cabFile + "\"";
							
							//Progress-Anzeige generieren
							progressThread = new Thread(new ThreadStart(ProgressThread));
							// A background thread does not keep the process alive if the loop ends
							// while the form is still up.
							progressThread.IsBackground = true;
							progressThread.Start();
							// Invoke below needs the form's window: wait for it, as a quick installer may end first.
							while (formProgress == null || !formProgress.IsHandleCreated) Thread.Sleep(10);

							Process result = Process.Start(new ProcessStartInfo("\\Windows\\wceload.exe", arg));
							
							// 1200000 ms is 20 minutes; an installer still running then is killed.
							result.WaitForExit(1200000); // wait for 20 minuten max!
							
							if (!result.HasExited)
								result.Kill();
							
							// close progress indicator
							try
							{
								// We could have exited because the CAB install blew up or the thread 
								// could have crashed, so the form may not exist
								formProgress.Invoke(new EventHandler(formProgress.CloseProgressForm));

								// We let the thread die peacefully.
								progressThread.Join(1000);

							}
							catch (ThreadStateException)
							{
								// we couldn't kill it gracefully, so terminate it
								progressThread.Abort();
							}
							finally
							{
								// Cleared so the next package's progress thread creates a fresh
								// form.
								formProgress = null;
							}
							
							// wait for the thread to die before proceeding... resolves
							// a form shutdown not happening soon enough
							progressThread.Join();
							progressThread = null;
							
							// Only installs with exit code 0 add to the count shown in the final
							// message.
							if (result.ExitCode == 0)
								i++;
							else
							{
								if (!bSilent)
								{
									IntPtr mwhLocal = IntPtr.Zero;
									MessageBox(mwhLocal, "Installation of " + cabFile + " failed " + result.ExitCode + "!", "Warning", MB_OK);
								}
							}
						}
					}

					// With no successful install nothing is shown here.
					if (i > 0)
						MessageBox(IntPtr.Zero, "Installation of " + i + " CAB-Files successfully finished", "Information", MB_OK);
				}
				catch (Exception e)
				{
					// Errors thrown while installing are dropped when every line read is silent.
					if (!silent)
						MessageBox(IntPtr.Zero, "Error in Installation: " + e.Message, "Error", MB_OK);
				}

			}
			catch (IOException e)
			{
				if (!silent)
					MessageBox(mwh, "Error while reading 'AutoRun.dat': " + e.Message, "Error", MB_OK);
			}
		}

		private static void ProgressThread()
		{
			// The form is created on this thread so that its message loop owns it; the main thread
			// reaches it only through Invoke.
			formProgress = new FormProgress();

			// since this may run indefinitely, we let the thread be canceled
			Application.Run(formProgress);
		}
	}
}
