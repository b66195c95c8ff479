/*
 * A dialog for naming a new controller and picking its communication type. On load it fills a
 * single-select list with one entry per known interface ID that has a display name. Each entry is
 * tagged with its communication service template when one is found. The legacy TCP/IP entry is
 * preselected, and the first free "ControllerN" name is proposed. Changing the selection refreshes
 * a read-only description from the template. The OK handler validates the name and the selection
 * before the dialog may close, and the caller then reads the result through TryGetNewController.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Solnolia.Common.JetViewSystem.Hardware;
using Solnolia.Controls.Configuration;
using static Solnolia.Jet32DotNet.Jet32;

namespace Solnolia.Controls.Dialogs
{
    public class DlgAddNewHardwareController : StorableForm
    {
        /// <summary>
        /// Set in OnLoad to the preselected item, and used to restore a selection when OK is
        /// pressed with nothing selected. It stays null if the interface list has no legacy TCP/IP
        /// entry.
        /// </summary>
        private ListViewItem _defaultSelectedItem;
        /// <summary>
        /// Names already taken. This is the caller's list held by reference. The default-name
        /// search matches names exactly, while the OK check ignores case.
        /// </summary>
        private readonly List<string> _existingControllerNames;

        private IContainer components;
        private Button button_Cancel;
        private Button button_Ok;
        private Label label1;
        private TextBox textBox_ControllerName;
        private TextBox textBox1;
        private ListView listView_ControllerType;
        private ImageList imageList_ControllerType;
        private TextBox textBox_controllerDescription;

        public DlgAddNewHardwareController(List<string> existingControllerNames)
        {
            ShowInTaskbar = false;
            _existingControllerNames = existingControllerNames;
            InitializeComponent();
        }

        /// <summary>
        /// Call after the dialog closes. The typed name is returned even on failure. Success needs
        /// exactly one selected item whose Tag is a template, so an item whose template lookup
        /// failed yields false.
        /// </summary>
        public bool TryGetNewController(out string controllerName, out JVCommServiceTemplate commServiceTemplate)
        {
            controllerName = textBox_ControllerName.Text;
            commServiceTemplate = null;
            if (listView_ControllerType.SelectedItems.Count == 1)
            {
                commServiceTemplate = listView_ControllerType.SelectedItems[0].Tag as JVCommServiceTemplate;
            }
            return commServiceTemplate != null;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            listView_ControllerType.SmallImageList = imageList_ControllerType;
            listView_ControllerType.MultiSelect = false;
            listView_ControllerType.View = View.List;

            // IDs without a display-name mapping are traced as errors and skipped, so the list can
            // hold fewer items than interfaceIds.
            List<JET32INTERFACEDotNet> interfaceIds = JVCommServiceTemplates.InterfaceIDs;
            JVCommServiceTemplate commServiceTemplate = null;
            foreach (JET32INTERFACEDotNet id in interfaceIds)
            {
                string controllerTypeName;
                switch (id)
                {
                    case JET32INTERFACEDotNet.JET32INTERFACE_TCPIP_LEGACY:
                        controllerTypeName = "Jet32IP";
                        break;
                    case JET32INTERFACEDotNet.JET32INTERFACE_TCPIP_STX:
                        controllerTypeName = "Jet32STX";
                        break;
                    case JET32INTERFACEDotNet.JET32INTERFACE_COM:
                        controllerTypeName = "Jet32COM";
                        break;
                    default:
                        Trace.TraceError("Invalid controller interface type!");
                        continue;
                }
                var newItem = new ListViewItem(controllerTypeName, imageList_ControllerType.Images.IndexOfKey("Controller.png"));
                listView_ControllerType.Items.Add(newItem);
                // Tag is assigned only after this line, so a description refresh triggered by this
                // selection would find no template. The explicit UpdateDescription call below
                // fills the description once the tag is set.
                newItem.Selected = id == JET32INTERFACEDotNet.JET32INTERFACE_TCPIP_LEGACY;
                if (JVCommServiceTemplates.GetCommunicationServiceTemplate(id, out commServiceTemplate))
                {
                    newItem.Tag = commServiceTemplate;
                }

                if (newItem.Selected)
                {
                    UpdateDescription(newItem);
                    _defaultSelectedItem = newItem;
                }
            }

            // Tries N = 1, 2, … until "ControllerN" is not in the list. For example, with
            // Controller1 and Controller2 taken, it proposes Controller3. The Contains lookup uses
            // an exact string match.
            int i = 1;
            var controllerName = "Controller" + i.ToString(CultureInfo.InvariantCulture);
            while (_existingControllerNames.Contains(controllerName))
            {
                i++;
                controllerName = "Controller" + i.ToString(CultureInfo.InvariantCulture);
            }
            textBox_ControllerName.Text = controllerName;
            // The proposal is selected and focused so that typing replaces it.
            textBox_ControllerName.SelectAll();
            textBox_ControllerName.Focus();
        }

        private void ListViewControllerTypeSelectedIndexChanged(object sender, EventArgs e)
        {
            // Cleared first, so a deselection or an item without a description leaves the box
            // empty.
            textBox_controllerDescription.Text = "";
            if (listView_ControllerType.SelectedItems.Count == 1)
            {
                ListViewItem selItem = listView_ControllerType.SelectedItems[0];
                UpdateDescription(selItem);
            }
        }

        private void UpdateDescription(ListViewItem selItem)
        {
            var serviceTemplate = selItem.Tag as JVCommServiceTemplate;
            // Text is set only when the item has a template, the template yields property sub-type
            // entries, and those contain ID_DESCRIPTION. Otherwise the box keeps the empty text
            // set by the caller.
            if (serviceTemplate != null && serviceTemplate.TryGetCommServiceTemplates(JVCommServiceTemplate.eCSSubType.eCSSubTypeProperty, out var properties) && properties.TryGetValue("ID_DESCRIPTION", out var description))
            {
                textBox_controllerDescription.Text = description.Value;
            }
        }

        private void ButtonOkClick(object sender, EventArgs e)
        {
            // button_Ok carries DialogResult.OK from the designer, which would close the form on
            // click. Resetting to None keeps it open while the checks run in order: non-empty
            // name, unused name, exactly one type selected. Only the last line sets OK.
            DialogResult = DialogResult.None;
            // Only an empty name is rejected here; a name of spaces passes.
            if (string.IsNullOrEmpty(textBox_ControllerName.Text))
            {
                MessageBox.Show(this, "A Controller needs a name", "Invalid Controller Name",
                  MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                textBox_ControllerName.Focus();
                return;
            }

            var nameAlreadyInUse = false;

            foreach (string controllerName in _existingControllerNames)
            {
                // The ordinal ignore-case comparison means "CONTROLLER1" clashes with an existing
                // "Controller1".
                if (string.Compare(controllerName, textBox_ControllerName.Text, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    nameAlreadyInUse = true;
                }
            }

            if (nameAlreadyInUse)
            {
                MessageBox.Show(this,
                    string.Format("The Controller '{0}' is already in use",
                        textBox_ControllerName.Text),
                    "Invalid Controller Name",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Exclamation);
                textBox_ControllerName.Focus();
                textBox_ControllerName.SelectAll();
                return;
            }

            if (listView_ControllerType.SelectedItems.Count == 0)
            {
                MessageBox.Show(this, "Please select a Controller Type", "Invalid Controller Type",
                  MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                // The preselected default is restored, and its row is redrawn so the selection
                // shows at once.
                _defaultSelectedItem.Selected = true;
                listView_ControllerType.RedrawItems(_defaultSelectedItem.Index, _defaultSelectedItem.Index, false);
                listView_ControllerType.Focus();
                return;
            }

            if (listView_ControllerType.SelectedItems.Count > 1)
            {
                MessageBox.Show(this, "Please select only one Controller Type", "Invalid Controller Type",
                  MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                List<ListViewItem> itemsToRemove = new List<ListViewItem>();
                // Keeps the first selected item and deselects the rest. They are gathered into a
                // separate list first because clearing Selected changes SelectedItems while it is
                // being walked.
                for (int i = 0; i < listView_ControllerType.SelectedItems.Count; i++)
                {
                    if (i != 0)
                    {
                        itemsToRemove.Add(listView_ControllerType.SelectedItems[i]);
                    }
                }
                foreach (ListViewItem itemToRemove in itemsToRemove)
                {
                    itemToRemove.Selected = false;
                }
                // Redraws every row, since any of them may have lost its selection.
                listView_ControllerType.RedrawItems(0, listView_ControllerType.Items.Count - 1, false);
                listView_ControllerType.Focus();
                return;
            }

            DialogResult = DialogResult.OK;
        }

        private void ListViewControllerTypeMouseDoubleClick(object sender, MouseEventArgs e)
        {
            // A double-click runs the same validation. Because the handler sets the form's
            // DialogResult, a valid choice closes the dialog with OK.
            ButtonOkClick(this, EventArgs.Empty);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(DlgAddNewHardwareController));
            button_Cancel = new Button();
            button_Ok = new Button();
            label1 = new Label();
            textBox_ControllerName = new TextBox();
            textBox1 = new TextBox();
            listView_ControllerType = new ListView();
            imageList_ControllerType = new ImageList(components);
            textBox_controllerDescription = new TextBox();
            SuspendLayout();
            // 
            // button_Cancel
            // 
            button_Cancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            button_Cancel.DialogResult = DialogResult.Cancel;
            button_Cancel.Location = new Point(199, 210);
            button_Cancel.Name = "button_Cancel";
            button_Cancel.Size = new Size(75, 23);
            button_Cancel.TabIndex = 31;
            button_Cancel.Text = "Cancel";
            button_Cancel.UseVisualStyleBackColor = true;
            // 
            // button_Ok
            // 
            button_Ok.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            button_Ok.DialogResult = DialogResult.OK;
            button_Ok.Location = new Point(118, 210);
            button_Ok.Name = "button_Ok";
            button_Ok.Size = new Size(75, 23);
            button_Ok.TabIndex = 30;
            button_Ok.Text = "Ok";
            button_Ok.UseVisualStyleBackColor = true;
            button_Ok.Click += ButtonOkClick;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new Point(12, 9);
            label1.Name = "label1";
            label1.Size = new Size(38, 13);
            label1.TabIndex = 32;
            label1.Text = "Name:";
            // 
            // textBox_ControllerName
            // 
            textBox_ControllerName.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            textBox_ControllerName.Location = new Point(15, 25);
            textBox_ControllerName.Name = "textBox_ControllerName";
            textBox_ControllerName.Size = new Size(260, 20);
            textBox_ControllerName.TabIndex = 33;
            // 
            // textBox1
            // 
            textBox1.BorderStyle = BorderStyle.None;
            textBox1.Location = new Point(15, 51);
            textBox1.Name = "textBox1";
            textBox1.ReadOnly = true;
            textBox1.Size = new Size(257, 13);
            textBox1.TabIndex = 34;
            textBox1.Text = "Please select the type of the controller:";
            // 
            // listView_ControllerType
            // 
            listView_ControllerType.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            listView_ControllerType.HideSelection = false;
            listView_ControllerType.Location = new Point(12, 70);
            listView_ControllerType.MultiSelect = false;
            listView_ControllerType.Name = "listView_ControllerType";
            listView_ControllerType.Size = new Size(262, 96);
            listView_ControllerType.TabIndex = 35;
            listView_ControllerType.UseCompatibleStateImageBehavior = false;
            listView_ControllerType.View = View.SmallIcon;
            listView_ControllerType.SelectedIndexChanged += ListViewControllerTypeSelectedIndexChanged;
            listView_ControllerType.MouseDoubleClick += ListViewControllerTypeMouseDoubleClick;
            // 
            // imageList_ControllerType
            // 
            imageList_ControllerType.ImageStream = (ImageListStreamer)resources.GetObject("imageList_ControllerType.ImageStream");
            imageList_ControllerType.TransparentColor = Color.Transparent;
            imageList_ControllerType.Images.SetKeyName(0, "Controller.png");
            // 
            // textBox_controllerDescription
            // 
            textBox_controllerDescription.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            textBox_controllerDescription.Location = new Point(15, 172);
            textBox_controllerDescription.Multiline = true;
            textBox_controllerDescription.Name = "textBox_controllerDescription";
            textBox_controllerDescription.ReadOnly = true;
            textBox_controllerDescription.Size = new Size(260, 32);
            textBox_controllerDescription.TabIndex = 36;
            // 
            // DlgAddNewHardwareController
            // 
            AcceptButton = button_Ok;
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = button_Cancel;
            ClientSize = new Size(287, 242);
            Controls.Add(textBox_controllerDescription);
            Controls.Add(listView_ControllerType);
            Controls.Add(textBox1);
            Controls.Add(textBox_ControllerName);
            Controls.Add(label1);
            Controls.Add(button_Cancel);
            Controls.Add(button_Ok);
            FormBorderStyle = FormBorderStyle.SizableToolWindow;
            Name = "DlgAddNewHardwareController";
            StartPosition = FormStartPosition.CenterParent;
            Text = "Add New Controller";
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
