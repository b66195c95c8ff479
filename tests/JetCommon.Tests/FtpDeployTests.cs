/*
 * Drives FluentFTPClient against the local vsftpd that the FtpServer class fixture starts once for
 * this class. Each test uploads a folder tree or a single file, then checks what lands under the
 * server's upload directory, the text passed to the message callback and the progress tuples.
 * Failures must arrive as "ERROR: Cannot upload ..." messages or a false return, since an
 * exception would fail the test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Solnolia.Common.Components.FtpClient;
using Xunit;

namespace JetCommon.Tests
{
    /// <summary>
    /// All tests share one server, so each uses its own source folder and target path.
    /// </summary>
    public class FtpDeployTests : IClassFixture<FtpServer>
    {
        private readonly FtpServer _ftp;

        public FtpDeployTests(FtpServer ftp)
        {
            _ftp = ftp;
        }

        [Fact]
        public void DoExecuteUploadsTheTreeAndReportsProgress()
        {
            // Sources sit in Dir next to root, outside the served tree, so they are not visible to
            // the server themselves.
            var source = Path.Combine(_ftp.Dir, "output");
            Directory.CreateDirectory(Path.Combine(source, "res"));
            File.WriteAllText(Path.Combine(source, "app.jor"), "object pool");
            File.WriteAllBytes(Path.Combine(source, "res", "logo.png"), new byte[2000]);
            var messages = new List<string>();
            var progress = new List<Tuple<int, int, int>>();

            // The progress callback receives three counts per report, and each report is stored as
            // a tuple for the check below.
            new FluentFTPClient("127.0.0.1", "anonymous", "", false, 5000)
                .DoExecute(source, "/upload/App", () => false, messages.Add, (all, current, errors) => progress.Add(Tuple.Create(all, current, errors)));

            Assert.Equal("object pool", File.ReadAllText(Path.Combine(_ftp.Upload, "App", "app.jor")));
            Assert.Equal(2000, new FileInfo(Path.Combine(_ftp.Upload, "App", "res", "logo.png")).Length);
            // Each message numbers the file and gives its remote path and size. 'object pool' is
            // 11 bytes; 2000 bytes / 1024 ≈ 1.95, shown as 2.0 KB.
            Assert.Equal(new[] { "(1) \"/upload/App/app.jor\" (11 Bytes)\n", "(2) \"/upload/App/res/logo.png\" (2.0 KB)\n" }, messages);
            // The second progress report must read two files of two, with no errors.
            Assert.Equal(Tuple.Create(2, 2, 0), progress[1]);
        }

        [Fact]
        public void DoExecuteReportsAMissingSourceFolderAndARejectedLoginAsErrors()
        {
            var source = Path.Combine(_ftp.Dir, "present");
            Directory.CreateDirectory(source);
            File.WriteAllText(Path.Combine(source, "app.jor"), "x");
            var messages = new List<string>();

            // The first call names a source folder that does not exist. The second logs in as a
            // user that vsftpd rejects, because local_enable=NO allows anonymous logins only. Each
            // call must add exactly one message, and no L folder may appear.
            new FluentFTPClient("127.0.0.1", "anonymous", "", false, 5000).DoExecute(Path.Combine(_ftp.Dir, "missing"), "/upload/M", () => false, messages.Add, null);
            new FluentFTPClient("127.0.0.1", "nobody", "wrong", false, 5000).DoExecute(source, "/upload/L", () => false, messages.Add, null);

            Assert.Equal(2, messages.Count);
            Assert.StartsWith("ERROR: Cannot upload /upload/M.", messages[0]);
            Assert.StartsWith("ERROR: Cannot upload /upload/L.", messages[1]);
            Assert.False(Directory.Exists(Path.Combine(_ftp.Upload, "L")));
        }

        [Fact]
        public void DoExecuteReportsAFileThatTheServerRefuses()
        {
            var source = Path.Combine(_ftp.Dir, "refused");
            Directory.CreateDirectory(source);
            File.WriteAllText(Path.Combine(source, "app.jor"), "x");
            var messages = new List<string>();

            // the server's root is not writable; the only progress report comes before the upload
            new FluentFTPClient("127.0.0.1", "anonymous", "", false, 5000).DoExecute(source, "/", () => false, messages.Add, null);

            // Only the presence of this error is checked, since the root is read-only (mode 555);
            // other messages may appear too.
            Assert.Contains(messages, m => m.StartsWith("ERROR: Cannot upload /app.jor."));
        }

        [Fact]
        public void SingleFileUploadFailsWithAMessageForAMissingTargetFolder()
        {
            var file = Path.Combine(_ftp.Dir, "single.txt");
            File.WriteAllText(file, "x");
            var messages = new List<string>();
            var client = new FluentFTPClient("127.0.0.1", "anonymous", "", false, 5000);

            // The first call adds no message. The second target lies in a folder absent from the
            // server root, and that call must fail with exactly one message.
            Assert.True(client.DoExecuteSingleFile(file, "/upload/single.txt", null, messages.Add, null));
            Assert.False(client.DoExecuteSingleFile(file, "/nowhere/single.txt", null, messages.Add, null));
            Assert.True(File.Exists(Path.Combine(_ftp.Upload, "single.txt")));
            Assert.StartsWith("ERROR: Cannot upload /nowhere/single.txt.", Assert.Single(messages));
        }

        [Fact]
        public void SingleFileUploadWithSslRefusesAServerWithoutTls()
        {
            var file = Path.Combine(_ftp.Dir, "secret.txt");
            File.WriteAllText(file, "x");
            var messages = new List<string>();

            using (var plain = new FtpServer("127.0.0.2", false))
            {
                Assert.False(new FluentFTPClient("127.0.0.2", "anonymous", "", false, 5000, true).DoExecuteSingleFile(file, "/upload/secret.txt", null, messages.Add, null));
                Assert.False(File.Exists(Path.Combine(plain.Upload, "secret.txt")));
            }
        }
    }
}
