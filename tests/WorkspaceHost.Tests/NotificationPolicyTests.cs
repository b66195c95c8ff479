using System;
using System.Drawing;
using System.IO;
using System.Linq;
using DevExpress.Mvvm.Xpf;
using NotificationPolicy_Contracts.Models;
using NotificationPolicy_Contracts.UiModels;
using NotificationPolicy_Impl.Callback;
using NotificationPolicy_Impl.Converter;
using NotificationPolicy_Impl.Models;
using NotificationPolicy_Impl.UiModels;
using NotificationPolicy_Impl.ViewModels;
using NotificationPolicyCompiler_Impl;
using Solnolia.Common.Components.CommunicationService;
using Solnolia.Common.Contracts.Compiler;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.UserManagement;
using Solnolia.Common.JetViewSystem.Display;
using Solnolia.Common.JetViewSystem.Platforms;
using Solnolia.JVWorkspaceModel.Workspace.Project;
using Xunit;

namespace WorkspaceHost.Tests
{
    public class NotificationPolicyTests : IObjectValidator, IMessageHandler, IImageHandler
    {
        /// <summary>
        /// What 002's UCNotificationPolicy.InitProject does for a JVER Linux project when the workspace or its
        /// object pool is loaded (the control itself hosts WPF, which does not load under Mono).
        /// </summary>
        private static void InitProject(JVProjectItem project)
        {
            var fileService = new VMFileReadWriteService();
            project.NotificationSettingsService = new VMNotificatonSettingsService(fileService, project, project.ObjectPoolInterface, (guid, readOnly) => { });
            project.NotificationSettingsService.ReadNotificationSettings();
            var converter = new ModelUiConverterService(new NotificationModelFactory(), new NotificationItemFactory(), new NotificationItemTriggerFactory(),
                new UiNotificationModelFactory(), new UiNotificationItemFactory(), new UiNotificationItemTriggerFactory());
            project.NotificationItemsService = new VMNotificationItemsService(fileService, project, project.ObjectPoolInterface, converter,
                guid => Solnolia.JVWorkspaceModel.Model.Instance.SetProjectModified(guid, true),
                CommunicationServiceUtils.Instance.GetObjectIDFromTagString, (uint level, out IJetLevel jetLevel) => { jetLevel = null; return false; },
                new NotificationPolicyCallbackFactory().Create((string id, out string text) => { text = string.Empty; return false; }, () => null));
            project.NotificationItemsService.ReadNotificationItems();
        }

        // W14: a project on the JVER Linux platform keeps its notification settings (Notifications.xml) and items
        // (.jnp) when saved and opened again, and the build's policy compiler writes both to its output folder.
        [Fact]
        public void LinuxProject_SavesReloadsAndCompilesItsNotificationPolicy()
        {
            string workspaceFile = Path.Combine(Path.GetTempPath(), "whnp-" + Guid.NewGuid().ToString("N"), "Plant.jvw");
            using (MainWindow window = new MainWindow())
            {
                Assert.True(window.Start(null));
                Assert.True(window.Model.CreateNewWorkspace(workspaceFile));
                window.Model.CreateWorkspace(workspaceFile);
                JVProjectItem project = window.Model.WorkspaceItem.AddProject(Path.Combine(Path.GetDirectoryName(workspaceFile), "Line1", "Line1.jvp"),
                    PlatformType.JVERSTXVECTORLinux, JVDisplayTemplates.Items.First(), "Display1", false, false, true, true);
                Assert.True(JVPlatformMgr.GetPlatformTemplate(project.PlatformType).IsNotificationPolicyEnabled());
                InitProject(project);
                var settings = project.NotificationSettingsService;
                var dialog = settings.GetDefaultDialogSettings();
                dialog.WindowSize = new Size(320, 160);
                settings.SetNotificationSettings(new NotificationSettings(settings.GetDefaultGeneralSettings(), dialog));

                // The grid of the editor adds the row that its view model makes.
                var editor = new VMMain(new UiNotificationItemFactory(), (selected, modules, changed) => { });
                editor.SetModel(project.NotificationItemsService.GetNotificationItems());
                var row = new NewRowArgs();
                editor.AddingNewRow(row);
                var item = (IUiNotificationItem)row.Item;
                item.TriggerItems.Add(new UiNotificationItemTrigger(NotificationTriggerType.Set, "Speed", NotificationTriggerComparer.Equal, "1", ""));
                editor.Items.Add(item);
                Assert.True(window.Model.SaveWorkspace(true, true));
                window.Model.CloseWorkspace();

                Assert.True(window.Model.LoadWorkspace(workspaceFile, true));
                project = window.Model.WorkspaceItem.Projects.Single();
                InitProject(project);
                Assert.Equal(new Size(320, 160), project.NotificationSettingsService.GetNotificationSettings().DialogSettings.WindowSize);
                var loaded = project.NotificationItemsService.GetNotificationItems().Items.Single();
                Assert.Equal("Speed", loaded.TriggerItems.Single().SourceVariable);

                // As 006 Compiler.CompileNotificationPolicy calls it during the build.
                string output = project.ProjectPath + "output/";
                Directory.CreateDirectory(output);
                Assert.True(new NPCompilerFactory().Create(project.ItemPath, output, this, this, this, null, null).Execute());
                Assert.Contains("<Value>Speed</Value>", File.ReadAllText(output + "Line1.jnp"));
                Assert.True(File.Exists(output + "Notifications.xml"));
                window.Close();
            }
        }

        private class Result : IValidatorResult, IRuntimeTriggerValue
        {
            public int ErrorCode { get; set; }
            public bool Succeeded => ErrorCode == 0;
            public bool IsOPVariable { get; set; }
            public string Value { get; set; }
            public uint BitMask { get; set; }
            public int StructureItemAccessPathRID { get; set; }
        }

        public IValidatorResult Validate(ValidatorType type, uint objectId) => new Result();
        public IRuntimeTriggerValue ValidateSourceValue(string sourceValue) => new Result { Value = sourceValue };
        public IValidatorResult ValidateJetLevel(uint level) => new Result();
        public IValidatorResult ValidateResourceId(string resourceId, out int id) { id = 0; return new Result(); }
        public bool CreateResizedCopyOfImage(uint objectId, Size size) => true;
        public void ShowInfo(string message) { }
        public void ShowWarning(int messageCode, params object[] paramList) { }
        public void ShowError(int messageCode, params object[] paramList) => Assert.Fail("error " + messageCode);
    }
}
