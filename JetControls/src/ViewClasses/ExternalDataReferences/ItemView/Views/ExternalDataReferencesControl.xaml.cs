/*
 * Hosts the external data references view and prepares OPC UA access when it is constructed. It
 * fixes the UI culture, loads the view, registers a process license, starts the shared application
 * instance, and hands that instance to the data repository through Run.
 */
using System;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Controls;

namespace Solnolia.Controls.ViewClasses.ExternalDataReferences.ItemView.Views
{
    public partial class ExternalDataReferencesControl : UserControl
    {
        public event Action<bool> ShowWaitCursor;

        public ExternalDataReferencesControl()
        {
            System.Threading.Thread.CurrentThread.CurrentUICulture = System.Globalization.CultureInfo.CreateSpecificCulture("en-US");

            InitializeComponent();

            // Any failure while registering the license is swallowed, so construction continues.
            try
            {
                NormeTra.UaBase.ApplicationLicenseManager.AddProcessLicenses(Assembly.GetExecutingAssembly(), "Properties.UALicense.lic");
            }
            catch (Exception)
            {
                // ignored
            }

            NormeTra.UaBase.ApplicationInstance.Default.Start(Run, NormeTra.UaBase.ApplicationInstance.Default);
            // Wait-cursor requests are forwarded only if a MainViewModel is already the
            // DataContext at construction.
            if (DataContext != null)
            {
                ((ViewModels.MainViewModel)DataContext).ShowWaitCursor += show => ShowWaitCursor?.Invoke(show);
            }
        }
        public void Run(Object userState)
        {
            NormeTra.UaBase.ApplicationInstance application = userState as NormeTra.UaBase.ApplicationInstance;
            DataModels.DataRepository.Instance.OpcUaApplicationInstance = application;
        }
    }
}
