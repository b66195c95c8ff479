// Stand-in for OpenNETCF.ToolHelp.ProcessEntry (the Windows CE ToolHelp process snapshot of the OpenNETCF library):
// lists this machine's running processes with the members AutoRun calls.
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace OpenNETCF.ToolHelp
{
	public class ProcessEntry
	{
		private ProcessEntry(string exeFile, uint processID)
		{
			ExeFile = exeFile;
			ProcessID = processID;
		}

		/// <summary>File name of the process's program, e.g. "JVERCE.exe".</summary>
		public string ExeFile { get; }

		public uint ProcessID { get; }

		/// <summary>A snapshot of the running processes; one that ends while it is taken is left out.</summary>
		public static ProcessEntry[] GetProcesses()
		{
			List<ProcessEntry> entries = new List<ProcessEntry>();
			foreach (Process p in Process.GetProcesses())
			{
				try
				{
					// ProcessName is the program's file name without ".exe" (Mono gives a managed program's own name)
					entries.Add(new ProcessEntry(p.ProcessName + ".exe", (uint)p.Id));
				}
				catch (InvalidOperationException)
				{
				}
			}
			return entries.ToArray();
		}
	}
}
