/*
 * Hosts the WPF part of the OPC-UA server picker. The constructor builds a view model from the
 * item being edited and the existing items, then forwards that view model's wait-cursor and
 * confirm requests to this control's own events. The scope name, discovery URL and selected
 * endpoint are read straight from the view model.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Solnolia.Controls.ViewClasses.ExternalDataReferences.Hardwaretree.ViewModels;
using Solnolia.JVWorkspaceModel.Hardware;
using System.Globalization;
using NormeTra.UaBase;
using DevExpress.Mvvm.POCO;

namespace Solnolia.Controls.ViewClasses.ExternalDataReferences.Hardwaretree.Views
{
    /// <summary>
    /// Interaction logic for SelectOpcUaServer.xaml
    /// </summary>
    public partial class SelectOpcUaServerControl : UserControl
    {
        public event Action<bool> ShowWaitCursor;
        public event Action<string, EndpointDescription> RequestOk;

        public SelectOpcUaServerControl(JVOpcUaEndpointItem selectedItem, List<JVOpcUaEndpointItem> listExistingItems)
        {
            // This sets en-US as the UI culture for the whole calling thread, not just this
            // control, before the view model and XAML are created.
            System.Threading.Thread.CurrentThread.CurrentUICulture = CultureInfo.CreateSpecificCulture("en-US");
            // The properties below cast DataContext back to SelectOpcUaServerViewModel, so
            // DataContext must stay that type.
            DataContext = ViewModelSource.Create(() => new SelectOpcUaServerViewModel(selectedItem, listExistingItems));

            ((SelectOpcUaServerViewModel)DataContext).ShowWaitCursor += show =>
            {
                // With no subscriber, the view model's request is dropped.
                if (ShowWaitCursor != null)
                {
                    ShowWaitCursor(show);
                }
            };

            ((SelectOpcUaServerViewModel)DataContext).RequestOk += (scopename, endpoint) =>
            {
                if (RequestOk != null)
                {
                    RequestOk(scopename, endpoint);
                }
            };

            // The DataContext is assigned before the XAML loads, so bindings find the view model
            // from the start.
            InitializeComponent();
        }

        public EndpointDescription SelectedEndpoint
        {
            get
            {
                var node = ((SelectOpcUaServerViewModel)DataContext).CurrentNode;
                // Returns null when no node is selected, so callers must check for null.
                return node != null ? node.EndpointDescription : null;
            }
        }

        public string ScopeName
        {
            get { return ((SelectOpcUaServerViewModel)DataContext).ScopeName; }
        }

        public string DiscoveryUrl
        {
            get { return ((SelectOpcUaServerViewModel)DataContext).DiscoveryUrl; }
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
        }
    }
}
