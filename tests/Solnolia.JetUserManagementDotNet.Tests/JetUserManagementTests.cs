/*
 * Drives the user-management API from start to finish, answering its modal WinForms dialogs from a
 * timer. The timer picks up the topmost visible form and fills its named controls. Every test
 * opens its own project path, so the .jsr files of different tests never collide. A dialog answer
 * has to be queued before the blocking call that shows the dialog, because the timer only ticks
 * inside that dialog's modal message loop.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Solnolia.JetUserManagementDotNet.Tests
{
    // The .jsr file and the dialogs of Solnolia.JVDotNetApplications's user-management page, driven through JetUserManagement.
    public class JetUserManagementTests
    {
        /// <summary>
        /// xUnit builds a new class instance per test, so each test gets its own random folder and
        /// a fresh .jsr file.
        /// </summary>
        private readonly string _project =
            Path.Combine(Path.GetTempPath(), "jum" + Guid.NewGuid().ToString("N"), "P.jvp");

        private JetUserManagement Open()
        {
            // The folder must exist before LoadData, since the first load writes the .jsr file
            // next to the project path.
            Directory.CreateDirectory(Path.GetDirectoryName(_project));
            var jum = new JetUserManagement(_project);
            jum.LoadData();
            return jum;
        }

        // Runs act on the topmost form once the next dialog is shown.
        private static void OnDialog(Action<Form> act)
        {
            // A WinForms Timer ticks on the UI thread's message loop, so it fires while
            // ShowDialog's modal loop is running. It polls every 50 ms until a dialog appears.
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                var form = Application.OpenForms.Cast<Form>().LastOrDefault();
                // Until a visible form exists, the tick returns and polling continues.
                if (form == null || !form.Visible) return;
                // Stopping before act runs means a tick that comes while act opens another modal
                // box cannot fire the same handler twice.
                timer.Stop();
                timer.Dispose();
                act(form);
            };
            timer.Start();
        }

        private static void Fill(Form form, params string[] nameText)
        {
            // Takes control name and text in pairs; an odd count would index past the end of the
            // array.
            for (int i = 0; i < nameText.Length; i += 2)
                form.Controls[nameText[i]].Text = nameText[i + 1];
            ((Button)form.Controls["m_ButtonOK"]).PerformClick();
        }

        private static void LoginAdministrator(JetUserManagement jum)
        {
            OnDialog(f => Fill(f, "m_TextBoxPassword", ""));
            // Login shows its dialog and blocks. The answer queued just before fills the password
            // and clicks OK.
            Assert.True(jum.Login());
        }

        [Fact]
        public void CreateSaveLoad()
        {
            var jum = Open();
            Assert.True(File.Exists(Path.ChangeExtension(_project, ".jsr")));
            // A freshly created file holds exactly these two users, in this order.
            Assert.Equal(new[] { "Administrator", "Guest" }, jum.JetUserList.UserList.Select(u => u.Username));
            Assert.True(jum.IsAdministrator("Administrator"));
            jum.SimplifiedLogin = true;
            jum.SaveData();
            // A second instance reads the file from disk, so this proves the flag was persisted.
            Assert.True(Open().SimplifiedLogin);
        }

        [Fact]
        public void AddUser()
        {
            var jum = Open();
            LoginAdministrator(jum);
            OnDialog(f =>
            {
                ((ComboBox)f.Controls["m_ComboBoxLevel"]).SelectedIndex = 0;
                Fill(f, "m_TextBoxUserName", "Bob", "m_TextBoxPassword", "pw", "m_TextBoxPasswordConfirm", "pw");
            });
            Assert.True(jum.AddUser(out var bob));
            jum.SaveData();
            var saved = Open().JetUserList.UserList.Single(u => u.Username == "Bob");
            // The first entry in the level combo box (index 0) is saved as level 1.
            Assert.Equal(1u, saved.Level);
            Assert.True(saved.Login("pw"));
        }

        [Fact]
        public void ChangePasswordChecksTheOldOne()
        {
            var jum = Open();
            OnDialog(f => Fill(f, "m_TextBoxOldPassword", "", "m_TextBoxNewPassword", "new", "m_TextBoxNewPasswordConfirm", "new"));
            // Runs without a login. Afterwards the new password is accepted and the old one is
            // refused.
            Assert.True(jum.ChangePassword("Guest"));
            var guest = jum.JetUserList.UserList.Single(u => u.Username == "Guest");
            Assert.True(guest.Login("new"));
            Assert.False(guest.Login(""));
        }

        [Fact]
        public void EditLevelsAddsALevel()
        {
            var jum = Open();
            LoginAdministrator(jum);
            OnDialog(f =>
            {
                ((Button)f.Controls["m_ButtonAdd"]).PerformClick();
                ((Button)f.Controls["m_ButtonClose"]).PerformClick();
            });
            // After one Add and Close, the saved list reads 1, 2, 255, so the new level takes 2
            // and the list stays in ascending order.
            Assert.True(jum.EditLevels());
            jum.SaveData();
            Assert.Equal(new uint[] { 1, 2, 255 }, Open().JetLevelList.LevelList.Select(l => l.Level));
        }

        [Fact]
        public void LoginAndLogout()
        {
            var jum = Open();
            LoginAdministrator(jum);
            Assert.Equal("Administrator", jum.LoggedInUser.Username);
            jum.Logout();
            Assert.Null(jum.LoggedInUser);
        }

        [Fact]
        public void WrongPasswordDoesNotLogIn()
        {
            var jum = Open();
            OnDialog(f =>
            {
                // Queued before OK is clicked, because the wrong password opens a further message
                // box. Setting DialogResult closes that box so Login can return false.
                OnDialog(box => box.DialogResult = DialogResult.Cancel);
                Fill(f, "m_TextBoxPassword", "wrong");
            });
            Assert.False(jum.Login());
            Assert.Null(jum.LoggedInUser);
        }

        [Fact]
        public void RenamedUserKeepsPassword()
        {
            var jum = Open();
            LoginAdministrator(jum);
            OnDialog(f => Fill(f, "m_TextBoxNewPassword", "pw", "m_TextBoxNewPasswordConfirm", "pw"));
            Assert.True(jum.ChangePassword("Administrator"));
            var admin = jum.LoggedInUser;
            // Renaming the user keeps both the password and administrator rights, which are then
            // looked up under the new name.
            Assert.True(jum.ChangeUserName("Chief", admin));
            Assert.True(admin.Login("pw"));
            Assert.True(jum.IsAdministrator("Chief"));
        }

        [Fact]
        public void RenameToATakenNameIsRefused()
        {
            var jum = Open();
            LoginAdministrator(jum);
            // A name another user already holds makes ChangeUserName return false, and the
            // administrator keeps the old name.
            Assert.False(jum.ChangeUserName("Guest", jum.LoggedInUser));
            Assert.True(jum.IsAdministrator("Administrator"));
        }
    }
}
