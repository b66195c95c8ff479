using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Solnolia.Common.JetViewSystem.Library.DataClasses;
using Solnolia.Controls.Configuration;
using Solnolia.JetComponentFactory.Managed;

namespace Solnolia.Controls.Dialogs
{
    /// <summary>
    /// Renames a macro and changes its object id. The id must be a number that no other object of
    /// the pool uses.
    /// </summary>
    public class DlgEditMacroSettings : StorableForm
    {
        private readonly ObjectPool _objectPool;
        private readonly uint _oldObjectId;
        private readonly TextBox _textBoxName = new TextBox { Location = new Point(90, 12), Width = 180 };
        private readonly TextBox _textBoxObjectId = new TextBox { Location = new Point(90, 40), Width = 180 };

        public DlgEditMacroSettings(ObjectPool objectPool, string name, uint objectId)
        {
            _objectPool = objectPool;
            _oldObjectId = objectId;
            _textBoxName.Text = name;
            _textBoxObjectId.Text = objectId.ToString(CultureInfo.InvariantCulture);
            Controls.Add(new Label { Text = "Name:", Location = new Point(12, 15), AutoSize = true });
            Controls.Add(new Label { Text = "Object ID:", Location = new Point(12, 43), AutoSize = true });
            Controls.Add(_textBoxName);
            Controls.Add(_textBoxObjectId);
            var buttonOK = new Button { Text = "&OK", Location = new Point(114, 74) };
            var buttonCancel = new Button { Text = "&Cancel", DialogResult = DialogResult.Cancel, Location = new Point(195, 74) };
            buttonOK.Click += OnButtonOKClick;
            Controls.Add(buttonOK);
            Controls.Add(buttonCancel);
            AcceptButton = buttonOK;
            CancelButton = buttonCancel;
            ClientSize = new Size(284, 109);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = MaximizeBox = ShowIcon = ShowInTaskbar = false;
            Text = "Macro Settings";
        }

        public string NewName { get; private set; }

        public uint NewObjectId { get; private set; }

        private void OnButtonOKClick(object sender, EventArgs e)
        {
            string errorMsg;
            uint objectId;
            if (!ComponentNameHandler.IsValidComponentName(_textBoxName.Text.Trim(), "Macro", out errorMsg))
            {
                MessageBox.Show(this, errorMsg, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            if (!uint.TryParse(_textBoxObjectId.Text.Trim(), NumberStyles.None, CultureInfo.InvariantCulture, out objectId)
                || (objectId != _oldObjectId && _objectPool != null && _objectPool.GetObjectPoolItemById(objectId) != null))
            {
                MessageBox.Show(this, "The object ID must be a number that no other object uses.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            NewName = _textBoxName.Text.Trim();
            NewObjectId = objectId;
            DialogResult = DialogResult.OK;
        }
    }
}
