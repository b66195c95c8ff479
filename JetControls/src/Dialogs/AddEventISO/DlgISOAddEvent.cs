/*
 * Hosts the event-picking user control in a resizable dialog and hands out the event it created.
 */
using Solnolia.Controls.Configuration;
using Solnolia.JetComponentFactory.Managed;

namespace Solnolia.Controls.Dialogs.AddEventISO
{
    public partial class DlgISOAddEvent : StorableForm
    {
        #region Construction and Destruction
        /// <summary>
        /// Builds the controls without loading any events, so code outside the class must pass an
        /// item.
        /// </summary>
        private DlgISOAddEvent()
        {
            InitializeComponent();
        }

        public DlgISOAddEvent(ObjectPoolItem objectPoolItem)
        {
            InitializeComponent();
            dlgUCAddEvent1.Init(objectPoolItem);
        }
        #endregion

        #region Properties
        /// <summary>
        /// New Event to add or edit
        /// </summary>
        public ObjectPoolItem NewEvent => dlgUCAddEvent1.NewEvent;
        #endregion
    }
}
