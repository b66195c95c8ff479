/*
 * Runs a command line through cmd /C in a hidden window with standard output redirected. Each
 * output line is republished as a numbered NewLineReceived event with a null sender.
 * DoExecuteCommand stores the working directory in a static field that ExecuteCommand reads, so it
 * must be set first. ExecuteCommand resets the shared line counter to zero for every run. A
 * startup exception becomes an error line plus a line naming the command, and an end line is
 * raised afterwards either way.
 */
using System;
using System.Diagnostics;

namespace Solnolia.Common.Components.Process
{
    public class ExecuteProcess
    {
        public enum PostStepType
        {
            Unknown,
            Build,
            Deployment
        }

        public static event EventHandler<ExecuteProcessNewLineEventArgs> NewLineReceived;

        /// <summary>
        /// Shared by the error, output and end lines of a run, so their numbers form one sequence
        /// starting at 1; overlapping runs share it too.
        /// </summary>
        private static int _lineCount;
        private static string _workingDirectory;
        public static void DoExecuteCommand(PostStepType type, string commandLine, bool waitForFinish, string doneMessage, string workingDirectory)
        {
            _workingDirectory = workingDirectory;
            try
            {
                ExecuteCommand(commandLine, waitForFinish);
            }
            catch (Exception ex)
            {
                var eh1 = NewLineReceived;
                if (eh1 != null)
                {
                    _lineCount++;
                    eh1(null, new ExecuteProcessNewLineEventArgs(_lineCount, "Error: " + ex.Message + Environment.NewLine));

                    _lineCount++;
                    string commandName;
                    switch (type)
                    {
                        case PostStepType.Build:
                            commandName = "Post Build Command: ";
                            break;
                        case PostStepType.Deployment:
                            commandName = "Post Deploy Command: ";
                            break;
                        default:
                            commandName = "Post Step Command: ";
                            break;
                    }
                    eh1(null, new ExecuteProcessNewLineEventArgs(_lineCount, commandName + commandLine + Environment.NewLine));
                }
            }
            var eh2 = NewLineReceived;
            if (eh2 != null)
            {
                // With waitForFinish false, output lines arrive on other threads and can be
                // numbered and raised after this end line.
                _lineCount++;
                string doneText;
                switch (type)
                {
                    case PostStepType.Build:
                        doneText = "End Post Build";
                        break;
                    case PostStepType.Deployment:
                        doneText = "End Post Deployment";
                        break;
                    default:
                        doneText = "End Post Step";
                        break;
                }
                eh2(null, new ExecuteProcessNewLineEventArgs(_lineCount, doneText + Environment.NewLine));
            }
        }

        private static void ExecuteCommand(string commandLine, bool waitForFinish)
        {
            _lineCount = 0;
            ProcessStartInfo procStartInfo =
                new ProcessStartInfo("cmd", "/C " + commandLine)
                {
                    WindowStyle = ProcessWindowStyle.Hidden,
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    CreateNoWindow = true,
                    WorkingDirectory = _workingDirectory
                };

            System.Diagnostics.Process proc = System.Diagnostics.Process.Start(procStartInfo);
            // Process.Start can return null when no new process is started; then no output is read
            // and nothing waits.
            if (proc != null)
            {
                // The handler is attached before BeginOutputReadLine so no line is missed; each
                // line then arrives on a thread pool thread.
                proc.OutputDataReceived += ProcessOutputHandler;
                proc.BeginOutputReadLine();
                if (waitForFinish)
                {
                    // WaitForExit without a timeout also waits for the asynchronous output
                    // handlers to finish, so every line is raised before the end line.
                    proc.WaitForExit();
                    proc.Close();
                }
            }
        }

        private static void ProcessOutputHandler(object sendingProcess, DataReceivedEventArgs outLine)
        {
            // Drops empty lines, including the null Data that marks end of stream, and cmd banner
            // lines; these neither raise events nor advance the counter.
            if (string.IsNullOrEmpty(outLine.Data))
                return;
            if (outLine.Data.StartsWith("Microsoft Windows [Version "))
                return;
            if (outLine.Data.StartsWith("Copyright (c) ") && outLine.Data.Contains("Microsoft Corporation."))
                return;
            _lineCount++;

            EventHandler<ExecuteProcessNewLineEventArgs> eh = NewLineReceived;
            if (eh != null)
            {
                eh(null, new ExecuteProcessNewLineEventArgs(_lineCount, outLine.Data));
            }
        }
    }
}
