/*
 * Runs AutoRun.exe under Mono in a fresh temporary folder, next to a stub wceload placed at
 * /Windows/wceload.exe. It then checks that every CAB file listed in AutoRun.dat was passed to the
 * stub, in the order the file lists them. Output finds the build folders of the other projects,
 * and the stub writes one log line for each call into the file named by WCELOAD_LOG.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

public class AutoRunTests
{
	/// <summary>
	/// Goes five levels up from the test's bin folder to the repository root, then down into the
	/// named project's bin folder with the same two folder names. For example,
	/// repo/tests/AutoRun.Tests/bin/Debug/net48 becomes repo/AutoRun/bin/Debug/net48.
	/// </summary>
	static string Output(string project)
	{
		DirectoryInfo bin = new FileInfo(typeof(AutoRunTests).Assembly.Location).Directory;
		return Path.GetFullPath(Path.Combine(bin.FullName, "../../../../..", project, "bin", bin.Parent.Name, bin.Name));
	}

	[Fact]
	public void InstallsTheCabFilesOfAutoRunDatInOrder()
	{
		string dir = Path.Combine(Path.GetTempPath(), "AutoRun.Tests." + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		foreach (string f in new[] { "AutoRun.exe", "AutoRun.exe.config", "OpenNETCF.dll", "libcoredll.so" })
			File.Copy(Path.Combine(Output("AutoRun"), f), Path.Combine(dir, f));
		// \Windows\wceload.exe is /Windows/wceload.exe here
		Directory.CreateDirectory("/Windows");
		// The overwrite flag is needed because /Windows outlives the temporary folder and keeps
		// the stub from earlier runs.
		File.Copy(Path.Combine(Output("stubs/wceload"), "wceload.exe"), "/Windows/wceload.exe", true);
		File.WriteAllText(Path.Combine(dir, "First.cab"), "1");
		File.WriteAllText(Path.Combine(dir, "Second.cab"), "2");
		File.WriteAllText(Path.Combine(dir, "AutoRun.dat"), "First.cab\nSecond.cab -silent\n");
		string log = Path.Combine(dir, "wceload.log");

		ProcessStartInfo psi = new ProcessStartInfo("mono", "AutoRun.exe") { WorkingDirectory = dir, UseShellExecute = false, RedirectStandardOutput = true };
		// MONO_IOMAP=all makes Mono map the Windows-style paths that AutoRun builds onto the Linux
		// file system.
		psi.EnvironmentVariables["MONO_IOMAP"] = "all";
		psi.EnvironmentVariables["WCELOAD_LOG"] = log;
		using (Process p = Process.Start(psi))
		{
			// Standard output is read to its end before waiting, so a full pipe cannot stall the
			// child process.
			string shown = p.StandardOutput.ReadToEnd();
			Assert.True(p.WaitForExit(60000));
			Assert.Contains("Installation of 2 CAB-Files successfully finished", shown);
		}
		// Each log line holds the arguments of one wceload call, separated by '|'. The "-silent"
		// after Second.cab does not show up in its line.
		Assert.Equal(new[] { "/delete|0|/noui|" + dir + "\\First.cab", "/delete|0|/noui|" + dir + "\\Second.cab" }, File.ReadAllLines(log));
		Directory.Delete(dir, true);
	}
}
