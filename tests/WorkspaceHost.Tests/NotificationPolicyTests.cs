/*
 * Runs a round trip of a notification policy in two phases, each with its own MainWindow. The
 * first phase creates a workspace, a Linux project and its start mask. It then configures the
 * alarm dialog, adds one notification item with a trigger and saves. The second phase opens the
 * same workspace file, rebuilds the notification services, checks that settings and trigger came
 * back, and then compiles the project and inspects the output folder. InitProject must run after
 * the project's object pool exists, because both services are built over
 * project.ObjectPoolInterface.
 */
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
using Solnolia.Common.Components.CommunicationService;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.UserManagement;
using Solnolia.Common.JetViewSystem.Display;
using Solnolia.Common.DataTypes.JetViewSystem;
using Solnolia.JetComponentFactory.Base;
using Solnolia.JetComponentFactory.Managed;
using Solnolia.JVWorkspaceModel.Workspace;
using Solnolia.JVWorkspaceModel.Workspace.Project;
using Xunit;

namespace WorkspaceHost.Tests
{
    public unsafe class NotificationPolicyTests
    {
        /// <summary>
        /// What JetControls's UCNotificationPolicy.InitProject does for a JVER Linux project when the workspace or its
        /// object pool is loaded (the control itself hosts WPF, which does not load under Mono).
        /// </summary>
        private static void InitProject(JVProjectItem project)
        {
            var fileService = new VMFileReadWriteService();
            // The last delegate ignores its arguments.
            project.NotificationSettingsService = new VMNotificatonSettingsService(fileService, project, project.ObjectPoolInterface, (guid, readOnly) => { });
            // Settings are read before the items service is built, as the control does on load.
            project.NotificationSettingsService.ReadNotificationSettings();
            var converter = new ModelUiConverterService(new NotificationModelFactory(), new NotificationItemFactory(), new NotificationItemTriggerFactory(),
                new UiNotificationModelFactory(), new UiNotificationItemFactory(), new UiNotificationItemTriggerFactory());
            // The stub delegates keep things minimal: level lookup always fails with a null level,
            // text lookup returns false with an empty string, and the callback factory's second
            // delegate returns null.
            project.NotificationItemsService = new VMNotificationItemsService(fileService, project, project.ObjectPoolInterface, converter,
                guid => Solnolia.JVWorkspaceModel.Model.Instance.SetProjectModified(guid, true),
                CommunicationServiceUtils.Instance.GetObjectIDFromTagString, (uint level, out IJetLevel jetLevel) => { jetLevel = null; return false; },
                new NotificationPolicyCallbackFactory().Create((string id, out string text) => { text = string.Empty; return false; }, () => null));
            project.NotificationItemsService.ReadNotificationItems();
        }

        // A project on the JVER Linux platform keeps its notification settings (Notifications.xml) and items
        // (.jnp) when saved and opened again, and the host's Build compiles them into its output folder.
        [Fact]
        public void LinuxProject_SavesReloadsAndBuildsItsNotificationPolicy()
        {
            string workspaceFile = Path.Combine(Path.GetTempPath(), "whnp-" + Guid.NewGuid().ToString("N"), "Plant.jvw");
            using (MainWindow maker = new MainWindow())
            {
                // Starts the host with no workspace, so one can be created in code.
                Assert.True(maker.Start(null));
                Assert.True(maker.Model.CreateNewWorkspace(workspaceFile));
                maker.Model.CreateWorkspace(workspaceFile);
                // Adding the project also loads its object pool in the managed manager; the pool
                // lookup below depends on that.
                JVProjectItem project = maker.Model.WorkspaceItem.AddProject(Path.Combine(Path.GetDirectoryName(workspaceFile), "Line1", "Line1.jvp"),
                    PlatformType.JVERSTXVECTORLinux, JVDisplayTemplates.Items.First(), "Display1", false, true, true, true);
                // The start mask, made by the host as for the program's Add project.
                Assert.True(maker.Model.SetActiveMask(maker.Model.AddNewMask(project, project.VisuFolderItem,
                    Path.Combine(project.ProjectPath, "Start.jvi"), MaskType.DataMask, "Start", 100, JVDisplayType.ORIGINAL)));
                var pool = NativeComponents.GetObjectPoolMgr().GetProjectObjectPool(project.Guid);

                InitProject(project);
                var settings = project.NotificationSettingsService;
                var dialog = settings.GetDefaultDialogSettings();
                // This size is what the second phase expects to read back after reopening.
                dialog.WindowSize = new Size(320, 160);
                // The alarm window's styles that Solnolia.JVWorkspaceView gives a new project on a JVER Linux platform.
                dialog.FillAttribute = (FillStyleItem)pool.CreateNewObject(NativeObjectType.FillStyleItem, false);
                dialog.LineAttribute = (LineStyleItem)pool.CreateNewObject(NativeObjectType.LineStyleItem, false);
                dialog.FontAttribute = (FontItem)pool.CreateNewObject(NativeObjectType.FontItem, false);
                // Stores the edited dialog settings together with the default general settings.
                settings.SetNotificationSettings(new NotificationSettings(settings.GetDefaultGeneralSettings(), dialog));
                // The grid of the editor adds the row that its view model makes.
                var editor = new VMMain(new UiNotificationItemFactory(), (selected, modules, changed) => { });
                editor.SetModel(project.NotificationItemsService.GetNotificationItems());
                var row = new NewRowArgs();
                // The view model puts a new item, built by its item factory, into row.Item. The
                // test then adds a trigger and appends the item to Items itself, as the grid
                // would.
                editor.AddingNewRow(row);
                var item = (IUiNotificationItem)row.Item;
                item.TriggerItems.Add(new UiNotificationItemTrigger(NotificationTriggerType.Set, "1", NotificationTriggerComparer.Equal, "1", ""));
                editor.Items.Add(item);
                // The reopen below depends on this save writing both the settings and the items
                // file.
                Assert.True(maker.Model.SaveWorkspace(true, true));
                maker.Close();
            }

            using (MainWindow host = new MainWindow())
            {
                Assert.True(host.Start(workspaceFile));
                JVProjectItem project = host.Model.GetActiveProject();
                InitProject(project);
                // Reopening must restore the dialog size set before the save.
                Assert.Equal(new Size(320, 160), project.NotificationSettingsService.GetNotificationSettings().DialogSettings.WindowSize);
                // The trigger's source variable "1" must survive the save and reload.
                Assert.Equal("1", project.NotificationItemsService.GetNotificationItems().Items.Single().TriggerItems.Single().SourceVariable);

                // Compile returning true is not the end of the build. The test waits for the build
                // output text and then checks for zero errors.
                Assert.True(host.Model.Compile(project));
                BuildTests.WaitFor(host, "\nBuild finished");
                Assert.Contains("\nBuild finished. 0 Error(s)", host.BuildOutput.Text);
                string output = Path.Combine(project.ProjectPath, "output");
                // The compiled .jnp in the output folder carries the trigger's value 1.
                Assert.Contains("<Value>1</Value>", File.ReadAllText(Path.Combine(output, "Line1.jnp")));
                Assert.True(File.Exists(Path.Combine(output, "Notifications.xml")));
                host.Close();
            }
        }
    }
}
