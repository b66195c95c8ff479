/*
 * Shows the current resource namespace read-only and offers every other namespace known to the
 * resource manager to swap it with. Pressing OK performs the exchange right away through the
 * resource manager, so callers only need to check for an OK result. The dialog closes with OK only
 * when that call succeeds; otherwise the error is shown and the dialog stays open.
 */
using System.Windows.Forms;
using Solnolia.JVWorkspaceModel.ResourceManagement;

namespace Solnolia.JVWorkspaceView.ResourceView
{
    public partial class DlgExchangeResourceNamespaces : Form
    {
        private readonly ResourceManager _resourceManager = null;

        public string ExchangeWithNamespace => _comboBoxEditExchangeWithNamespace.SelectedItem.ToString();

        public DlgExchangeResourceNamespaces(ResourceManager resourceManager, string currentNamespace)
        {
            InitializeComponent();

            _resourceManager = resourceManager;

            _textEditCurrentNamespace.Text = currentNamespace;
            _comboBoxEditExchangeWithNamespace.Properties.Items.AddRange(resourceManager.ResourceNamespaces);
            // The current namespace is taken out of the choices so it cannot be exchanged with
            // itself.
            _comboBoxEditExchangeWithNamespace.Properties.Items.Remove(currentNamespace);
            _comboBoxEditExchangeWithNamespace.Properties.Sorted = true;
            _comboBoxEditExchangeWithNamespace.SelectedIndex = 0;
        }

        private void SimpleButtonOkClick(object sender, System.EventArgs e)
        {
            if (_comboBoxEditExchangeWithNamespace.SelectedItem == null)
            {
                MessageBox.Show(this, "No namespace is selected to exchange with.");
                // The OK button has no preset DialogResult, so setting None here keeps the dialog
                // open and lets the user choose again.
                DialogResult = DialogResult.None;
                return;
            }

            if (_resourceManager.ExchangeResourceNamespaces(_textEditCurrentNamespace.Text,
                _comboBoxEditExchangeWithNamespace.SelectedItem.ToString(), out string errorMessage))
            {
                DialogResult = DialogResult.OK;
            }
            else
            {
                MessageBox.Show(this, errorMessage);
                DialogResult = DialogResult.None;
            }
        }
    }
}
