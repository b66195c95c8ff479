// Stand-in for the licence check of the OPC UA SDK base (NormeTra.UaBase): ApplicationLicense,
// ApplicationLicenseManager, ApplicationLicenseException and the licence dialog AboutDlg. Written from the calls in
// NormeTra.UaBase/NormeTra.UaClient/JetControls. This stand-in has no licence keys and can verify no licence: it always refuses. FindLicense finds
// none, CheckProductUri throws ApplicationLicenseException, AddProcessLicenses accepts nothing.
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace NormeTra.UaBase
{
    /// <summary>What a licence allows.</summary>
    public class ApplicationLicense
    {
        public bool ClientSDK { get; set; }
        public bool ServerSDK { get; set; }
        public string ProductUriClient { get; set; }
        public string ProductUriServer { get; set; }
        public bool IsTrial { get; set; }
        public DateTime ExpiryDate { get; set; }
    }

    /// <summary>Raised when the licence does not allow an operation.</summary>
    [Serializable]
    public class ApplicationLicenseException : Exception
    {
        public ApplicationLicenseException(string message) : base(message) { }
    }

    /// <summary>Finds and checks the licences of the process. This stand-in holds none.</summary>
    public static class ApplicationLicenseManager
    {
        /// <summary>Returns the licence issued by the given licence certificate; no licence can be verified here, so always null.</summary>
        public static ApplicationLicense FindLicense(string licenseCertificate)
        {
            Trace.Warning("No licence found: this SDK stand-in cannot verify licences.");
            return null;
        }

        /// <summary>Checks that a licence covers the product URI of the application; there is none, so this always throws.</summary>
        public static void CheckProductUri(ApplicationDescription application)
        {
            string productUri = application != null ? application.ProductUri : null;
            throw new ApplicationLicenseException("No valid licence for product URI '" + productUri + "': this SDK stand-in holds no licence.");
        }

        /// <summary>Adds the licences embedded in an assembly; none can be verified here, so this always throws.</summary>
        public static void AddProcessLicenses(Assembly assembly, string resourceName)
        {
            if (assembly == null) throw new ArgumentNullException("assembly");
            foreach (string name in assembly.GetManifestResourceNames())
            {
                if (name.EndsWith(resourceName, StringComparison.OrdinalIgnoreCase))
                {
                    throw new ApplicationLicenseException("The licence '" + name + "' cannot be verified by this SDK stand-in.");
                }
            }
            throw new ApplicationLicenseException("The licence resource '" + resourceName + "' was not found in " + assembly.GetName().Name + ".");
        }
    }

    /// <summary>Tells the user that the application runs without a valid licence.</summary>
    public class AboutDlg : Form
    {
        public AboutDlg(ApplicationLicense license)
        {
            Text = "OPC UA SDK licence";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MinimizeBox = false;
            MaximizeBox = false;
            ClientSize = new Size(420, 130);

            string text;
            if (license == null) text = "No valid licence was found. The OPC UA functions cannot connect to servers.";
            else if (license.IsTrial) text = "This is a trial licence.";
            else text = "The licence expires on " + license.ExpiryDate.ToShortDateString() + ".";

            Label label = new Label() { Text = text, Location = new Point(12, 12), Size = new Size(396, 70) };
            Button ok = new Button() { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(333, 95), Size = new Size(75, 23) };
            Controls.Add(label);
            Controls.Add(ok);
            AcceptButton = ok;
        }
    }
}
