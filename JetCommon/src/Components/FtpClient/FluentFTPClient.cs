/*
 * Uploads a local directory tree, or a single file, to an FTP server through FluentFTP, reporting
 * each file and each failure as text and progress as counts through caller callbacks. DoExecute
 * sets the exclude patterns, counts the files to send and connects. DoExecuteHelper then walks one
 * directory at a time, files first and then subdirectories, sharing the client, the patterns and
 * the counters kept in fields. Each new client gets the stored host, credentials and timeout.
 * FtpState is a separate holder for an FtpWebRequest, a file name, an exception and a status, with
 * an event to signal completion.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using FluentFTP;


namespace Solnolia.Common.Components.FtpClient
{
    public class FluentFTPClient {
        private readonly string _HostName, _UserName, _Password;
        private readonly int _Timeout;
        private readonly bool _UseSsl, _PassiveMode;
        /// <summary>
        /// Empty until DoExecute builds it, so IsExcluded matches nothing before a run.
        /// </summary>
        private Regex[] _ExcludePatterns = new Regex[0];

        /// <summary>
        /// Progress is reported as (all, current, errors): the total is the non-excluded file count
        /// under the root, and current rises before each upload, so failed files are counted in it
        /// too.
        /// </summary>
        private int _CountAllFiles, _CountCurrentFiles;
        private int _CountError;

        public FluentFTPClient(string HostName, string UserName, string Password, bool Anonymous, int Timeout, bool UseSsl = false, bool PassiveMode = true) {
            _HostName = HostName;
            _UserName = UserName;
            _Password = Password;
            _Timeout = Timeout;
            _UseSsl = UseSsl;
            _PassiveMode = PassiveMode;

            _CountAllFiles = 0;
            _CountCurrentFiles = 0;
            _CountError = 0;

            // Anonymous login is FTP's user "anonymous" (RFC 1635), overriding whatever
            // credentials were passed in.
            if (Anonymous) {
                _UserName = "anonymous";
                _Password = "anonymous";
            }
        }

        /// <summary>
        /// Walks sourcePath recursively and uploads every file below targetPath, except files whose
        /// name matches a pattern of excludeFilter (separated by semicolons, for example
        /// "*.abc;*.def"); any exception, including connect failure, ends the run and is reported
        /// through actionMessage.
        /// </summary>
        public void DoExecute(string sourcePath, string targetPath, Func<bool> funcRequestShouldAbort, Action<string> actionMessage, Action<int, int, int> actionProgress, string excludeFilter = null) {
            try {
                var diRoot = new DirectoryInfo(sourcePath);
                // Each pattern's * and ? are wildcards over the whole file name; case is ignored.
                _ExcludePatterns = (excludeFilter ?? "").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
                    .Select(p => new Regex("^" + Regex.Escape(p.Trim()).Replace(@"\*", ".*").Replace(@"\?", ".") + "$", RegexOptions.IgnoreCase)).ToArray();
                // The patterns above turn "*.abc" into ^.*\.abc$ and "a?c" into ^a.c$, so abc
                // matches but abbc does not; a missing sourcePath throws here, before any
                // connection, and the catch reports it.
                _CountAllFiles = diRoot.GetFiles("*", SearchOption.AllDirectories).Count(fi => !IsExcluded(fi));

                using (var client = new global::FluentFTP.FtpClient(_HostName, _UserName, _Password)) {
                    // Explicit TLS is requested on every client; Connect decides whether it is
                    // required.
                    client.Config.EncryptionMode = FtpEncryptionMode.Explicit;
                    client.Config.ConnectTimeout = _Timeout;

                    Connect(client);

                    DoExecuteHelper(client, diRoot, targetPath, funcRequestShouldAbort, actionMessage, actionProgress);

                    // Skipped if anything above throws; the using block still disposes the client.
                    client.Disconnect();


                }

            } catch (Exception ex) {
                Console.WriteLine(ex);
                // The message names the root targetPath, whichever step failed.
                actionMessage?.Invoke(UploadErrorMessage(targetPath, ex));
            }
        }

        /// <summary>
        /// The deployment window's line for a failed upload to target.
        /// </summary>
        private static string UploadErrorMessage(string target, Exception ex) {
            return "ERROR: Cannot upload " + target + ". Info: " + ex.Message + "\n";
        }

        /// <summary>
        /// Whether the file's name matches one of the exclude patterns of the run.
        /// </summary>
        private bool IsExcluded(FileInfo fi) {
            return _ExcludePatterns.Any(p => p.IsMatch(fi.Name));
        }

        /// <summary>
        /// With UseSsl the connection must be explicit TLS; AutoConnect would fall back to plain
        /// FTP when TLS fails. The data connection is passive or active as PassiveMode says; it is
        /// set after connecting, as AutoConnect loads a profile with its own.
        /// </summary>
        private void Connect(global::FluentFTP.FtpClient client) {
            if (_UseSsl)
                client.Connect();
            else
                client.AutoConnect();
            client.Config.DataConnectionType = _PassiveMode ? FtpDataConnectionType.AutoPassive : FtpDataConnectionType.AutoActive;
        }

        private void DoExecuteHelper(global::FluentFTP.FtpClient client, DirectoryInfo diCurrent, string targetPath, Func<bool> funcRequestShouldAbort, Action<string> actionMessage, Action<int, int, int> actionProgress) {
            // The abort callback is polled on entry, before each file and before the
            // subdirectories; aborting returns quietly, and DoExecute then disconnects as usual.
            if (funcRequestShouldAbort?.Invoke() == true) {
                return;
            }

            // Normalizes to forward slashes with a trailing slash, so site\img becomes site/img/,
            // and a subdirectory css is then passed down as site/img/css.
            targetPath = targetPath.Replace("\\", "/");

            if (!targetPath.EndsWith("/")) {
                targetPath += "/";
            }

            var diFiles = diCurrent.GetFiles("*");
            foreach (var fi in diFiles) {
                if (funcRequestShouldAbort?.Invoke() == true) {
                    break;
                }

                if (IsExcluded(fi)) {
                    continue;
                }

                _CountCurrentFiles++;

                // Emits a line such as (3) "site/a.txt" (1.5 KB) before the upload begins.
                actionMessage?.Invoke("(" + _CountCurrentFiles + ") \"" + targetPath + fi.Name + "\" " + GetFormatedFileSize(fi) + "\n");
                actionProgress?.Invoke(_CountAllFiles, _CountCurrentFiles, _CountError);

                try {
                    // Overwrites the remote file, creates missing remote folders and throws if
                    // verification fails; a failure is counted and reported, and the walk goes on
                    // with the next file.
                    client.UploadFile(fi.FullName, targetPath + fi.Name, FtpRemoteExists.Overwrite, true, FtpVerify.OnlyVerify | FtpVerify.Throw, progress => { });
                } catch (Exception ex) {
                    _CountError++;
                    actionMessage?.Invoke(UploadErrorMessage(targetPath + fi.Name, ex));
                }
            }

            if (funcRequestShouldAbort?.Invoke() == true) {
                return;
            }

            // Each subdirectory is uploaded below targetPath under its own name, depth first.
            var diSubs = diCurrent.GetDirectories();
            foreach (var di in diSubs) {
                DoExecuteHelper(client, di, targetPath + di.Name, funcRequestShouldAbort, actionMessage, actionProgress);
            }
        }

        /// <summary>
        /// Connects just for this one file, and returns false after reporting through actionMessage
        /// on any failure, a failed connection included.
        /// </summary>
        public bool DoExecuteSingleFile(string sourceFilePath, string targetFilePath, Func<bool> funcRequestShouldAbort, Action<string> actionMessage, Action<int, int, int> actionProgress) {

            try {

                using (var client = new global::FluentFTP.FtpClient(_HostName, _UserName, _Password)) {
                    client.Config.EncryptionMode = FtpEncryptionMode.Explicit;
                    client.Config.ConnectTimeout = _Timeout;

                    Connect(client);

                    client.UploadFile(sourceFilePath, targetFilePath, FtpRemoteExists.Overwrite, true, FtpVerify.OnlyVerify | FtpVerify.Throw, null);

                    client.Disconnect();
                }


            } catch (Exception ex) {
                actionMessage?.Invoke(UploadErrorMessage(targetFilePath, ex));
                return false;
            }

            return true;
        }

        private string GetFormatedFileSize(FileInfo fi) {
            // The limits are strictly greater than: 1536 bytes gives (1.5 KB), 1048576 bytes stays
            // (1024.0 KB), and 2621440 gives (2.50 MB); the comma replacement yields a dot in
            // cultures that write decimals with a comma.
            if (fi.Length > 1048576) {
                return string.Format("({0:F2} {1})", fi.Length / (1048576f), "MB").Replace(",", ".");
            }

            if (fi.Length > 1024) {
                return string.Format("({0:F1} {1})", fi.Length / (1024f), "KB").Replace(",", ".");
            }

            return string.Format("({0:F0} {1})", fi.Length, "Bytes").Replace(",", ".");
        }
    }

    // ReSharper disable once UnusedType.Global
    public class FtpState {
        /// <summary>
        /// Created unsignaled, so a waiter on OperationComplete blocks until Set is called.
        /// </summary>
        private readonly System.Threading.ManualResetEvent _wait;
        private System.Net.FtpWebRequest _request;
        private string _fileName;
        private Exception _operationException;
        private string _status;

        public FtpState() {
            _wait = new System.Threading.ManualResetEvent(false);
        }

        public System.Threading.ManualResetEvent OperationComplete => _wait;

        public System.Net.FtpWebRequest Request { get => _request; set => _request = value; }

        public string FileName { get => _fileName; set => _fileName = value; }

        public Exception OperationException { get => _operationException; set => _operationException = value; }

        public string StatusDescription { get => _status; set => _status = value; }
    }
}
