/*
 * Opens the STX and ISO add-event dialogs on new buttons in the shared host's projects, picks an
 * event and confirms. It then checks the new event's ID and, for STX, the macro created under it.
 * The "host" collection gives every class in it the same Host, and xUnit runs the tests of one
 * collection one after another.
 */
using System.Linq;
using System.Windows.Forms;
using Solnolia.Common.DataTypes.JetViewSystem;
using Solnolia.Controls.Dialogs.AddEventISO;
using Solnolia.Controls.UserControls.AddEvent;
using Solnolia.JetComponentFactory.Managed;
using Solnolia.JetComponentFactory.Native;
using Xunit;

namespace JetControls.Tests
{
    [Collection("host")]
    public class AddEventTests
    {
        private readonly Host _host;
        public AddEventTests(Host host) { _host = host; }

        /// <summary>
        /// Creates a Button object in the project's object pool.
        /// </summary>
        private static ObjectPoolItem NewButton(Solnolia.JVWorkspaceModel.Workspace.Project.JVProjectItem project)
        {
            return Host.Pool(project).CreateNewObject(NativeObjectType.Button, false);
        }

        // An event picked in the add-event dialog is added to the screen object (STX and ISO project).
        [Fact]
        public void AddEventDialogs_AddThePickedEventToTheObject()
        {
            ObjectPoolItem button = NewButton(_host.Stx);
            using (var dlg = new DlgStxAddEvent(button))
            {
                dlg.Show();
                // The STX dialog lists the button's events by name. Picking OnRelease at index 1
                // gives an event with ID 2.
                var events = Host.Find<ListBox>(dlg, l => l.Name == "listBoxEvents");
                Assert.Equal(new[] { "OnPress", "OnRelease" }, events.Items.Cast<object>().Select(i => i.ToString()));
                events.SelectedIndex = 1;
                // The & in "&OK" marks the button's keyboard mnemonic, so it is part of the text
                // being matched.
                Host.Find<Button>(dlg, b => b.Text == "&OK").PerformClick();
                Assert.False(dlg.Canceled);
                Assert.Equal(2, ((EventItem)dlg.NewEvent).ID);
                // the dialog's first macro entry, "<Create new Macro>", gives the event a new macro
                Assert.IsType<MacroItem>(Host.Pool(_host.Stx).GetNativeChildObjects(dlg.NewEvent).Single());
            }

            ObjectPoolItem isoButton = NewButton(_host.Iso);
            using (var dlg = new DlgISOAddEvent(isoButton))
            {
                dlg.Show();
                // The ISO dialog lists events in a ListView. Selecting its first item gives ID 1,
                // and OK is found by its DialogResult rather than its text.
                Host.Find<ListView>(dlg).Items[0].Selected = true;
                Host.Find<Button>(dlg, b => b.DialogResult == DialogResult.OK).PerformClick();
                Assert.Equal(1, ((EventItem)dlg.NewEvent).ID);
            }
        }
    }
}
