// Stand-in for \Windows\wceload.exe, the Windows CE CAB installer: records each call's arguments
// (one line per call, arguments separated by '|') in the file named by WCELOAD_LOG, else wceload.log
// in the temp folder, and exits 0. Here it is found at /Windows/wceload.exe (MONO_IOMAP=all).
using System;
using System.IO;

namespace wceload
{
	static class Program
	{
		static int Main(string[] args)
		{
			string log = Environment.GetEnvironmentVariable("WCELOAD_LOG");
			if (string.IsNullOrEmpty(log))
				log = Path.Combine(Path.GetTempPath(), "wceload.log");
			File.AppendAllText(log, string.Join("|", args) + Environment.NewLine);
			return 0;
		}
	}
}
