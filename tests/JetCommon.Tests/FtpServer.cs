using System;
using System.Diagnostics;
using System.IO;

namespace JetCommon.Tests
{
    // Deploy by FTP with explicit TLS to a vsftpd on 127.0.0.1 (Debian package vsftpd; the test
    // writes its config and certificate, trusts the certificate for Mono and runs the server itself).
    public sealed class FtpServer : IDisposable
    {
        public readonly string Dir = Path.Combine(Path.GetTempPath(), "jetcommon-ftp-" + Guid.NewGuid().ToString("N"));
        public string Upload => Path.Combine(Dir, "root", "upload");
        private readonly Process _server;

        public FtpServer() : this("127.0.0.1", true)
        {
        }

        internal FtpServer(string address, bool ssl, params string[] settings)
        {
            Directory.CreateDirectory(Upload);
            Run("chown", "ftp:ftp " + Upload);
            // The root is made read-only and only upload belongs to ftp, which is why stores to
            // "/" fail in the tests.
            Run("chmod", "555 " + Path.Combine(Dir, "root"));
            Run("openssl", $"req -x509 -newkey rsa:2048 -nodes -keyout {Dir}/key.pem -out {Dir}/cert.pem -days 2 -subj /CN=127.0.0.1 -addext subjectAltName=IP:127.0.0.1");
            Run("cert-sync", $"--user {Dir}/cert.pem");
            // The empty last entry of the first Join ends the fixed lines with '\n'. Each extra
            // settings line is then appended with its own '\n'.
            File.WriteAllText(Path.Combine(Dir, "vsftpd.conf"), string.Join("\n",
                "listen=YES", "listen_address=" + address, "background=NO", "anonymous_enable=YES", "local_enable=NO",
                "write_enable=YES", "anon_upload_enable=YES", "anon_mkdir_write_enable=YES", "anon_other_write_enable=YES",
                "anon_root=" + Path.Combine(Dir, "root"), "no_anon_password=YES", "pasv_min_port=40000", "pasv_max_port=40100",
                "ssl_enable=" + (ssl ? "YES" : "NO"), "allow_anon_ssl=YES", "require_ssl_reuse=NO", "ssl_ciphers=HIGH",
                "rsa_cert_file=" + Dir + "/cert.pem", "rsa_private_key_file=" + Dir + "/key.pem",
                "secure_chroot_dir=/var/run/vsftpd/empty", "seccomp_sandbox=NO", "") + string.Join("", Array.ConvertAll(settings, line => line + "\n")));
            // background=NO keeps vsftpd in the foreground, so _server is the server process
            // itself and Kill stops it.
            _server = Process.Start(new ProcessStartInfo("/usr/sbin/vsftpd", Path.Combine(Dir, "vsftpd.conf")) { UseShellExecute = false });
            // Nothing else checks that the server is listening; this half-second pause is the only
            // wait.
            System.Threading.Thread.Sleep(500);
        }

        private static void Run(string file, string args)
        {
            // Both output streams are read to the end before WaitForExit, so a full pipe cannot
            // stall the child process.
            using (var p = Process.Start(new ProcessStartInfo(file, args) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true }))
            {
                p.StandardOutput.ReadToEnd();
                p.StandardError.ReadToEnd();
                p.WaitForExit();
            }
        }

        public void Dispose()
        {
            if (!_server.HasExited)
                _server.Kill();
            _server.Dispose();
        }
    }
}
