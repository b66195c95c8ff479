using System;
using System.Drawing;
using System.Windows.Forms;
using Solnolia.Controls.Configuration;
using Solnolia.JetComponentFactory.Managed;
using Solnolia.JVWorkspaceModel;

namespace Solnolia.Controls.UserControls.AddEvent
{
    /// <summary>
    /// Adds an event to a screen object of a non-ISO project through UCStxAddEvent, offering the
    /// events the object type allows. NewEvent is the created event unless Canceled.
    /// </summary>
    public class DlgStxAddEvent : StorableForm
    {
        private readonly UCStxAddEvent _ucStxAddEvent = new UCStxAddEvent();

        public DlgStxAddEvent(ObjectPoolItem objectPoolItem)
        {
            Canceled = true;
            var buttonOK = new Button { Text = "&OK", Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
            var buttonCancel = new Button { Text = "&Cancel", DialogResult = DialogResult.Cancel, Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
            _ucStxAddEvent.Location = new Point(12, 12);
            _ucStxAddEvent.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            Controls.Add(_ucStxAddEvent);
            Controls.Add(buttonOK);
            Controls.Add(buttonCancel);
            ClientSize = new Size(_ucStxAddEvent.Width + 24, _ucStxAddEvent.Height + 59);
            buttonOK.Location = new Point(ClientSize.Width - 174, ClientSize.Height - 35);
            buttonCancel.Location = new Point(ClientSize.Width - 93, ClientSize.Height - 35);
            AcceptButton = buttonOK;
            CancelButton = buttonCancel;
            MinimizeBox = MaximizeBox = ShowIcon = ShowInTaskbar = false;
            Text = Properties.Resources.Add_Event;

            buttonOK.Click += (s, e) => TakeEvent();
            _ucStxAddEvent.OkAction += (s, e) => TakeEvent();

            var project = Model.Instance.GetProjectFromGuid(objectPoolItem.ObjectPool_.GetProjectGuid());
            int defaultEventId;
            var possibleEventIds = Model.Instance.GetPossibleEventIDs(objectPoolItem, out defaultEventId);
            _ucStxAddEvent.Init(project, objectPoolItem, possibleEventIds, defaultEventId);
        }

        public bool Canceled { get; private set; }

        public ObjectPoolItem NewEvent
        {
            get { return _ucStxAddEvent.NewEvent; }
        }

        private void TakeEvent()
        {
            if (!_ucStxAddEvent.OnOkClicked())
            {
                return;
            }
            Canceled = false;
            DialogResult = DialogResult.OK;
        }
    }
}
