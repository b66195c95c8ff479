// Stand-in for the installation helpers of the OPC UA SDK base (NormeTra.UaBase) that NormeTra.UaBase ApplicationInstance uses
// for /install, /uninstall and /service: AccountInfo, AccessRule, AccessRight, AccessUtils, FirewallUtils,
// HttpAccessRule, SslCertificateBinding, ServiceInstaller, StartMode, and the ServerBase that a server application
// derives from. Written from the calls in NormeTra.UaBase. File permissions are set through the .NET access control API and
// services are started through ServiceController; firewall rules, HTTP URL reservations, SSL bindings and service
// registration are operating system settings that this stand-in does not make: those calls report BadNotSupported
// or false, which NormeTra.UaBase logs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security.AccessControl;
using System.Security.Principal;
using System.ServiceProcess;

namespace NormeTra.UaBase
{
    /// <summary>A user or group account.</summary>
    public class AccountInfo
    {
        private readonly SecurityIdentifier m_sid;

        private AccountInfo(SecurityIdentifier sid) { m_sid = sid; }

        public string Sid { get { return m_sid.Value; } }

        /// <summary>Finds an account by SID ("S-1-5-32-545") or name; null if it does not exist.</summary>
        public static AccountInfo Create(string name)
        {
            if (String.IsNullOrEmpty(name)) return null;
            try
            {
                if (name.StartsWith("S-", StringComparison.OrdinalIgnoreCase)) return new AccountInfo(new SecurityIdentifier(name));
                return new AccountInfo((SecurityIdentifier)new NTAccount(name).Translate(typeof(SecurityIdentifier)));
            }
            catch (SystemException)
            {
                return null;
            }
        }

        public IdentityReference GetIdentityReference() { return m_sid; }

        public override string ToString() { return m_sid.Value; }
    }

    /// <summary>The rights an account gets on the files of the application.</summary>
    public enum AccessRight
    {
        None,
        Run,
        Administer
    }

    public class AccessRule
    {
        public IdentityReference Identity { get; set; }
        public AccessRight Right { get; set; }
    }

    /// <summary>Sets file and directory permissions.</summary>
    public static class AccessUtils
    {
        /// <summary>Grants each rule's account read and execute (Run) or full control (Administer) on the file or directory.</summary>
        public static void SetAccessRules(string path, IList<AccessRule> rules, bool isFile)
        {
            if (isFile)
            {
                FileSecurity security = File.GetAccessControl(path);
                foreach (AccessRule rule in rules) security.AddAccessRule(new FileSystemAccessRule(rule.Identity, ToRights(rule.Right), AccessControlType.Allow));
                File.SetAccessControl(path, security);
            }
            else
            {
                DirectorySecurity security = Directory.GetAccessControl(path);
                foreach (AccessRule rule in rules)
                {
                    security.AddAccessRule(new FileSystemAccessRule(rule.Identity, ToRights(rule.Right), InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit, PropagationFlags.None, AccessControlType.Allow));
                }
                Directory.SetAccessControl(path, security);
            }
        }

        private static FileSystemRights ToRights(AccessRight right)
        {
            return right == AccessRight.Administer ? FileSystemRights.FullControl : FileSystemRights.ReadAndExecute;
        }
    }

    /// <summary>Firewall rules for the application's ports: not available in this stand-in.</summary>
    public static class FirewallUtils
    {
        public static bool CheckFirewallAccess(string executablePath, IList<string> baseAddresses)
        {
            throw new StatusException(StatusCodes.BadNotSupported, "Firewall configuration is not available in this SDK stand-in.");
        }

        public static void SetFirewallAccess(string applicationName, string executablePath, IList<string> baseAddresses)
        {
            throw new StatusException(StatusCodes.BadNotSupported, "Firewall configuration is not available in this SDK stand-in.");
        }

        public static void RemoveFirewallAccess(string executablePath, IList<string> baseAddresses)
        {
            throw new StatusException(StatusCodes.BadNotSupported, "Firewall configuration is not available in this SDK stand-in.");
        }
    }

    /// <summary>An SSL certificate bound to an address and port.</summary>
    public class SslCertificateBinding
    {
        public IPAddress IPAddress { get; set; }
        public ushort Port { get; set; }
        public string Thumbprint { get; set; }
        public Guid ApplicationId { get; set; }
    }

    /// <summary>HTTP URL reservations and SSL bindings: not available in this stand-in.</summary>
    public static class HttpAccessRule
    {
        public static void SetAccessRules(Uri url, IList<AccessRule> rules, bool failIfInUse)
        {
            throw new StatusException(StatusCodes.BadNotSupported, "HTTP URL reservations are not available in this SDK stand-in.");
        }

        public static void SetSslCertificateBinding(SslCertificateBinding binding)
        {
            throw new StatusException(StatusCodes.BadNotSupported, "SSL certificate bindings are not available in this SDK stand-in.");
        }

        /// <summary>No binding is known here.</summary>
        public static SslCertificateBinding FindSslCertificateBinding(Uri url) { return null; }

        public static void DeleteSslCertificateBinding(IPAddress address, ushort port)
        {
            throw new StatusException(StatusCodes.BadNotSupported, "SSL certificate bindings are not available in this SDK stand-in.");
        }

        /// <summary>Reports that no HTTPS certificate is bound for the URL.</summary>
        public static StatusCode CheckForHttpsCertificate(ICertificate certificate, Uri url)
        {
            return new StatusCode(StatusCodes.BadNotSupported, "No SSL certificate binding for {0}.", url);
        }
    }

    /// <summary>How a service starts.</summary>
    public enum StartMode
    {
        Auto,
        Manual,
        Disabled
    }

    /// <summary>Windows services of the application.</summary>
    public static class ServiceInstaller
    {
        /// <summary>Registering services is not available in this stand-in: returns false.</summary>
        public static bool InstallService(string executablePath, string serviceName, string displayName, string description, StartMode startMode, string userName, string password, ref bool delayedAutoStart)
        {
            Trace.Error("Installing the service {0} is not available in this SDK stand-in.", serviceName);
            return false;
        }

        /// <summary>Removing services is not available in this stand-in: returns false.</summary>
        public static bool UnInstallService(string serviceName)
        {
            Trace.Error("Uninstalling the service {0} is not available in this SDK stand-in.", serviceName);
            return false;
        }

        /// <summary>Starts an installed service; false if it cannot be started.</summary>
        public static bool StartService(string serviceName)
        {
            try
            {
                using (ServiceController controller = new ServiceController(serviceName))
                {
                    if (controller.Status != ServiceControllerStatus.Running) controller.Start();
                    return true;
                }
            }
            catch (Exception e)
            {
                Trace.Error(e, "Could not start the service {0}.", serviceName);
                return false;
            }
        }
    }

    /// <summary>The base of a server application; started and stopped by ApplicationInstance.</summary>
    public abstract class ServerBase
    {
        /// <summary>Starts the server with its application (an ApplicationInstance).</summary>
        public abstract void Start(object application);

        public abstract void Stop();
    }
}
