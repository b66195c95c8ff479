/*
 * Tests of the workspace model that build a workspace with one project through the model, change
 * it, then save, close and load it again and check what comes back from the files. NewProject and
 * SaveAndReopen bracket most tests: the first creates the workspace file, opens it in the model
 * and adds project P1, and the second runs the save, close and load cycle. Every test works in a
 * folder of its own from TestHost.NewFolder, but all of them act on the one Model that TestHost
 * exposes. Build and deployment output is gathered in TestHost's message lists, which the
 * post-build tests read under a lock while polling.
 */
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml;
using NormeTra.UaBase;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.Xml;
using Solnolia.Common.DataTypes.JetViewSystem;
using Solnolia.Common.DataTypes.Resources;
using Solnolia.Common.JetViewSystem.Display;
using Solnolia.Common.JetViewSystem.Hardware;
using Solnolia.JetComponentFactory.Base;
using Solnolia.JVWorkspaceModel.ResourceManagement;
using Solnolia.JVWorkspaceModel.Workspace;
using Solnolia.JVWorkspaceModel.Workspace.AlarmService.TreeNodeItems;
using Solnolia.JVWorkspaceModel.Workspace.AlarmService.ValueItems;
using Solnolia.JVWorkspaceModel.Workspace.Project;
using Xunit;
using static Solnolia.Jet32DotNet.Jet32;

namespace Solnolia.JVWorkspaceModel.Tests
{
    public class WorkspaceModelTests
    {
        /// <summary>
        /// Read from TestHost on each access, so these tests never hold a model instance of their
        /// own.
        /// </summary>
        private static Model Model => TestHost.Model;

        /// <summary>A new workspace (.jvw) in a new folder with a new project P1 on the test platform.</summary>
        private static JVProjectItem NewProject(out string workspaceFile, int platform = TestHost.Platform)
        {
            // Only the path is built here; the file is written by the next call.
            workspaceFile = Path.Combine(TestHost.NewFolder(), "Test.jvw");
            // CreateNewWorkspace has to succeed first, and only then does CreateWorkspace open it
            // as the model's WorkspaceItem, which the AddProject call below adds to.
            Assert.True(Model.CreateNewWorkspace(workspaceFile));
            Model.CreateWorkspace(workspaceFile);
            // The project goes to P1\P1.jvp below the workspace folder. Single() needs exactly one
            // display template and throws otherwise. The display is named "Display1", and later
            // tests look it up by that name.
            return Model.WorkspaceItem.AddProject(Path.Combine(Path.GetDirectoryName(workspaceFile), "P1", "P1.jvp"),
                (PlatformType)platform, JVDisplayTemplates.Items.Single(), "Display1", false, false, true, true);
        }

        /// <summary>Saves all, closes and opens the workspace again; returns its only project.</summary>
        private static JVProjectItem SaveAndReopen(string workspaceFile)
        {
            // Close runs after the save, so everything checked after the load is read back from
            // the files and not from the items still in memory.
            Assert.True(Model.SaveWorkspace(true, true));
            Model.CloseWorkspace();
            Assert.True(Model.LoadWorkspace(workspaceFile, false));
            // Single() also checks that the load yields exactly one project.
            return Model.WorkspaceItem.Projects.Single();
        }

        [Fact]
        public void NewWorkspaceWithProject_IsSavedAndOpenedAgain()
        {
            var project = NewProject(out var workspaceFile);
            var language = new ResourceLanguage(project.IsoLanguagesManager.GetIsoLanguageByName("German"), 1031, true);
            // The language item is added to Items directly, as the language dialog is not used,
            // and the project is then marked modified alongside it.
            project.LanguagesFolderItem.Items.Add(new JVLanguageItem(project.LanguagesFolderItem, language));
            project.IsModified = true;

            var reopened = SaveAndReopen(workspaceFile);

            Assert.Equal(project.Guid, reopened.Guid);
            // The reloaded project is the same object as the active project, so the load sets the
            // active project to it.
            Assert.Same(reopened, Model.WorkspaceItem.ActiveProject);
            Assert.Equal((PlatformType)TestHost.Platform, reopened.Platform);
            // The German language is only added and never set active, yet it is expected as the
            // active resource language after the load; 1031 is the locale id passed when it was
            // created.
            Assert.Equal("German", reopened.ActiveResourceLanguage.Name);
            Assert.Equal((uint)1031, reopened.ActiveResourceLanguage.LocaleId);
            Assert.Equal("Display1", reopened.HardwareItem.DisplayListItem.Items.Single().Name);
            // The save writes a file with each of these extensions next to the .jvp, and the
            // extension is passed as the failure message so that the missing one is named.
            foreach (var extension in new[] { ".jhw", ".jas", ".jsr", ".jfi", ".jpuo" })
                Assert.True(File.Exists(Path.ChangeExtension(reopened.ItemPath, extension)), extension);
        }

        [Fact]
        public void HardwareItems_AreSavedToTheHardwareFileAndReadBack()
        {
            var project = NewProject(out var workspaceFile);
            // The template of the IP interface, which the controller below is created from.
            Assert.True(JVCommServiceTemplates.GetCommunicationServiceTemplate(JET32INTERFACEDotNet.JET32_INTERFACE_IP, out var template));
            // The address is set through IPAddress and read back after the load through
            // IP_Address.
            Model.AddHardwareController(project, "PLC1", template).ControllerData.IPAddress = "10.0.0.7";
            // The server address appears twice, once as the connection's URL and once in the
            // endpoint description, which has no security.
            Model.AddOpcUaConnection(project, "Server1", "opc.tcp://host:4840",
                new EndpointDescription { EndpointUrl = "opc.tcp://host:4840", SecurityMode = MessageSecurityMode.None });
            Model.AddNewCamera(project, "Camera1", out _);

            var hardware = SaveAndReopen(workspaceFile).HardwareItem;

            var plc = hardware.DataSourceListItem.ControllerListItem.GetByName("PLC1");
            Assert.Equal("10.0.0.7", plc.ControllerData.IP_Address);
            Assert.Equal(JET32INTERFACEDotNet.JET32_INTERFACE_IP, plc.ControllerData.InterfaceTypeID);
            // PortSend shows "default" until ShowDefaultValueInProperties is set, and then it
            // shows the value behind it, 50000.
            Assert.Equal("default", plc.ControllerData.PortSend);
            plc.ControllerData.ShowDefaultValueInProperties = true;
            Assert.Equal("50000", plc.ControllerData.PortSend);
            // The cast and Single() require exactly one endpoint and that it is of this item type.
            var opcUa = (Hardware.JVOpcUaEndpointItem)hardware.DataSourceListItem.OpcUaEndpointListItem.Items.Single();
            Assert.Equal("Server1", opcUa.Name);
            Assert.Equal("opc.tcp://host:4840", opcUa.EndpointUrl);
            Assert.Equal("Camera1", hardware.CameraListItem.Items.Single().Name);
            // the compiler (Solnolia.JVERCompilerDotNet) reads the controller's settings from the saved file by DISPID
            Assert.Equal("10.0.0.7", XmlUtils.GetXmlPropertyValueByDispId(HardwareNode(hardware, "PLC1"), "ID_IPADDRESS"));
        }

        // A controller whose Guid attribute cannot be read is loaded with a new Guid, so the next save keeps it.
        [Fact]
        public void ControllerWithAnUnreadableGuid_IsLoadedAndSavedAgain()
        {
            // The controller is saved normally first, so a valid hardware file exists to be edited
            // on disk.
            var project = NewProject(out var workspaceFile);
            Assert.True(JVCommServiceTemplates.GetCommunicationServiceTemplate(JET32INTERFACEDotNet.JET32_INTERFACE_IP, out var template));
            Model.AddHardwareController(project, "PLC1", template).ControllerData.IPAddress = "10.0.0.7";
            Assert.True(Model.SaveWorkspace(true, true));
            Model.CloseWorkspace();
            var jhw = new XmlDocument();
            jhw.Load(project.HardwareItem.ItemPath);
            ((XmlElement)jhw.SelectSingleNode("JetViewSoft-Hardware-Tree/HardwareList/Hardware[@Name='PLC1']")).SetAttribute(ResXML.GUID, "PLC1");
            jhw.Save(project.HardwareItem.ItemPath);

            // The load has to succeed despite the bad attribute.
            Assert.True(Model.LoadWorkspace(workspaceFile, false));
            var hardware = Model.WorkspaceItem.Projects.Single().HardwareItem;
            // The save after the load has to succeed too, with the controller given a non-empty
            // Guid and still having its address in the file.
            Assert.True(hardware.SaveToFile(false));

            Assert.NotEqual(System.Guid.Empty, hardware.DataSourceListItem.ControllerListItem.GetByName("PLC1").Guid);
            Assert.Equal("10.0.0.7", XmlUtils.GetXmlPropertyValueByDispId(HardwareNode(hardware, "PLC1"), "ID_IPADDRESS"));
        }

        [Fact]
        public void ProjectWithoutHardwareFile_OpensWithEmptyHardwareAndSavesIt()
        {
            var project = NewProject(out var workspaceFile);
            Assert.True(Model.SaveWorkspace(true, true));
            Model.CloseWorkspace();
            // Only the hardware file is removed; the project file and the other files stay.
            File.Delete(Path.ChangeExtension(project.ItemPath, ".jhw"));

            Assert.True(Model.LoadWorkspace(workspaceFile, false));
            var hardware = Model.WorkspaceItem.Projects.Single().HardwareItem;

            // A project whose hardware file is missing loads with no displays at all, not even the
            // Display1 it was created with.
            Assert.Empty(hardware.DisplayListItem.Items);
            Assert.True(hardware.SaveToFile(false));
            // The save writes the hardware file again at the same path.
            Assert.True(File.Exists(hardware.ItemPath));
        }

        // Old displays (MT43, 430T) have no ServiceID in the hardware file; it is read from the .jvd by the display's name.
        [Fact]
        public void OldDisplayWithoutServiceId_IsLoadedFromTheDeviceFile()
        {
            var project = NewProject(out var workspaceFile);
            Assert.True(Model.SaveWorkspace(true, true));
            Model.CloseWorkspace();
            var jhw = new XmlDocument();
            jhw.Load(Path.ChangeExtension(project.ItemPath, ".jhw"));
            var display = (XmlElement)jhw.SelectSingleNode("JetViewSoft-Hardware-Tree/HardwareList/Hardware[@Name='Display1']");
            // The ServiceID is kept so that it can be moved into the .jvd below.
            string serviceId = display.GetAttribute("ServiceID");
            display.RemoveAttribute("ServiceID");
            // The renamed display contains an apostrophe, so the match between the two files must
            // hold for a name with a quote character in it.
            display.SetAttribute("Name", "Operator's panel");
            jhw.Save(Path.ChangeExtension(project.ItemPath, ".jhw"));
            var jvd = new XmlDocument();
            // A minimal device file with one ISO-Device whose Name matches the hardware entry and
            // which carries the removed ServiceID.
            var device = (XmlElement)jvd.AppendChild(jvd.CreateElement("JVS-ISO-Device-Manager")).AppendChild(jvd.CreateElement("ISO-Device"));
            device.SetAttribute("Name", "Operator's panel");
            device.SetAttribute("ServiceID", serviceId);
            jvd.Save(Path.ChangeExtension(project.ItemPath, ".jvd"));

            Assert.True(Model.LoadWorkspace(workspaceFile, false));

            var loaded = (Hardware.JVDisplayItem)Model.WorkspaceItem.Projects.Single().HardwareItem.DisplayListItem.Items.Single();
            Assert.Equal("Operator's panel", loaded.Name);
            // ServiceID_RelativePath is filled from the device file, since the hardware file no
            // longer has it.
            Assert.Equal(serviceId, loaded.ServiceID_RelativePath);
        }

        [Fact]
        public void ResourceTextsLanguagesUndoRedoCsvAndRuntimeIds_AreSaved()
        {
            var project = NewProject(out var workspaceFile);
            var file = Path.Combine(project.ProjectPath, "Texts.jrc");
            // A Standard resource file with English as its only and default language and no
            // resources yet.
            File.WriteAllText(file, "<JVResource ResourceFileType=\"Standard Resource\"><Languages><Language Name=\"English\" Code=\"en\" Default=\"True\"/></Languages><Resources/></JVResource>");
            var item = new JVResourceItem(project.ResourcesFolderItem, file) { ResourceFileType = ResourceFileType.Standard };
            project.ResourcesFolderItem.Items.Add(item);
            project.IsModified = true;
            var manager = project.ResourceManager;
            var resource = manager.GetResource(item.Guid);

            // The id is made from the file name and the upper-cased type name, here
            // "Texts::ID_BUTTON"; "Start" becomes its English text, as the undo step below shows.
            Assert.True(manager.GetPreallocatedResourceId("Texts", "Button", "Start", ResourceType.TEXT, out var id));
            Assert.Equal("Texts::ID_BUTTON", id);
            int runtimeId = manager.GetRuntimeId(id, false);
            // Runtime ids begin at MinimumJverId.
            Assert.True(runtimeId >= ResourceHandlingConstants.MinimumJverId);
            // a language is added as the resource grid does it
            resource.DataTableLanguages.Rows.Add("German", "de", false.ToString());
            // The languages table and the resources table are both extended: a row holding name,
            // code and the default flag as the string "False", then a column named after the
            // language.
            resource.DataTableResources.Columns.Add("German");
            var row = resource.DataTableResources.Rows.Find("ID_BUTTON");
            row["German"] = "Los";

            // The undo command is taken before the cell changes and the redo command after, so
            // Undo brings back "Start" and Redo brings back "Go"; reversing the order would record
            // the wrong states.
            var command = resource.AddUndoCommand(ResourceAction.GridRowCellUpdated);
            row["English"] = "Go";
            resource.AddRedoCommand(command);
            resource.Undo();
            Assert.Equal("Start", resource.DataTableResources.Rows.Find("ID_BUTTON")["English"]);
            resource.Redo();
            Assert.Equal("Go", resource.DataTableResources.Rows.Find("ID_BUTTON")["English"]);

            var csv = Path.Combine(project.ProjectPath, "Texts.csv");
            // Both languages are exported, and then German is changed in memory, so the import
            // after it can be seen to overwrite the cell with the file's "Los".
            Assert.True(manager.ResourceExportToCsv(item.Guid, new System.Collections.Generic.List<string> { "English", "German" }, csv, out var exportMessage), exportMessage);
            resource.DataTableResources.Rows.Find("ID_BUTTON")["German"] = "changed";
            Assert.True(manager.ResourceImportFromCsv(item.Guid, csv, out var importMessage), importMessage);
            Assert.Equal("Los", resource.DataTableResources.Rows.Find("ID_BUTTON")["German"]);

            // The resource has to be marked modified on its own, or its changes would not be part
            // of what the save writes.
            resource.IsModified = true;
            var reopened = SaveAndReopen(workspaceFile).ResourceManager;

            Assert.True(reopened.GetResourceValue(id, "German", out var value, out var type, out _), value);
            Assert.Equal("Los", value);
            Assert.Equal(ResourceType.TEXT, type);
            Assert.True(reopened.GetResourceValue(id, "English", out value, out _, out _), value);
            Assert.Equal("Go", value);
            // The runtime id of an id stays the same over a save and load, and the id is also
            // written to the .jfi file.
            Assert.Equal(runtimeId, reopened.GetRuntimeId(id, false));
            Assert.Contains(id, File.ReadAllText(Path.ChangeExtension(project.ItemPath, ".jfi")));
        }

        [Fact]
        public void AlarmServiceTree_IsSavedToTheJasFileAndLoadedWithTheObjectPool()
        {
            var project = NewProject(out var workspaceFile);
            var alarms = project.AlarmServiceFile;
            // Category, event and trigger are nested as Root, Motor, Overheat and Hot, which is
            // the full path checked after the load.
            var category = new CategoryItem(alarms) { Name = "Motor" };
            alarms.Root.InsertChild(category);
            var alarmEvent = new AlarmEventItem(alarms) { Name = "Overheat" };
            category.InsertChild(alarmEvent);
            alarmEvent.InsertChild(new TriggerItem(alarms)
            {
                Name = "Hot",
                Comparer = new TriggerComparer(TriggerComparerType.GreaterEqual, false),
                Trigger = ValueItem.Create("90", project)
            });

            // The reloaded tree is empty until the object pool is loaded.
            var reopened = SaveAndReopen(workspaceFile);
            // the host loads the object pool, which brings in the alarm service
            Assert.True(NativeComponents.GetObjectPoolMgr().LoadObjectPool(reopened.Guid));

            var motor = reopened.AlarmServiceFile.Root.GetDescendands<CategoryItem>().Single(category => category.Name == "Motor");
            var trigger = motor.GetDescendands<AlarmEventItem>().Single().GetDescendands<TriggerItem>().Single();
            Assert.Equal("Root/Motor/Overheat/Hot", trigger.GetFullPathName("/"));
            // The comparer is created with GreaterEqual and is expected back as GreaterOrEquals.
            Assert.Equal(TriggerComparerType.GreaterOrEquals, trigger.Comparer.Type);
            Assert.Equal(90u, ((NumericValue)trigger.Trigger).UIntValue);
        }

        // The copy gets its own filter: editing it leaves the source's filter as it was.
        [Fact]
        public void CopiedAlarmControlProperties_HaveTheirOwnFilter()
        {
            var alarms = NewProject(out _).AlarmServiceFile;
            var source = alarms.ModalAlarmList;
            // Source filter: priorities 1 to 3 and one selected category.
            source.Filter.SelectedPriorities = "1-3";
            source.Filter.SelectedItems.InsertChild(new CategoryItem(alarms) { Name = "Motor" });

            // CopyFrom gives the target a filter object of its own, so setting "5" on it leaves
            // the source at "1-3".
            alarms.NonModalAlarmList.CopyFrom(source);
            var filter = alarms.NonModalAlarmList.Filter;
            filter.SelectedPriorities = "5";

            Assert.Equal("1-3", source.Filter.SelectedPriorities);
            // The copied filter refers back to the control it belongs to, not to the source, and
            // it carries a copy of the selected items.
            Assert.Same(alarms.NonModalAlarmList, filter.AlarmControl);
            Assert.Equal("Motor", filter.SelectedItems.Children.Single().Name);
        }

        [Fact]
        public void TriggerComparerWithCompareNoCase_MatchesStringsThatDifferOnlyInCase()
        {
            var project = NewProject(out _);
            // Text that is not a number becomes a StringValue.
            var reset = ValueItem.Create("Off", project);
            var trigger = ValueItem.Create("OFF", project);

            Assert.IsType<StringValue>(reset);
            // The second argument of TriggerComparer switches off case: with it set, "Off" equals
            // "OFF", and without it they do not match.
            Assert.True(new TriggerComparer(TriggerComparerType.Equals, true).Match(reset, trigger));
            Assert.False(new TriggerComparer(TriggerComparerType.Equals, false).Match(reset, trigger));
        }

        // A .jas file that is no XML stays as it is when the object pool loads (the alarm control of the pool
        // was added to an empty alarm service, which was saved over the file).
        [Fact]
        public void UnreadableJasFile_IsNotOverwrittenWhenTheObjectPoolLoads()
        {
            var project = NewProject(out var workspaceFile);
            // An alarm control object in the pool, which makes loading the pool bring in the alarm
            // service.
            NativeComponents.GetObjectPoolMgr().GetProjectObjectPool(project.Guid).CreateNewObject(NativeObjectType.AlarmControl, false);
            Assert.True(Model.SaveWorkspace(true, true));
            Model.CloseWorkspace();
            var jas = Path.ChangeExtension(project.ItemPath, ".jas");
            // An opening tag with no closing tag, so the file cannot be parsed as XML.
            File.WriteAllText(jas, "<EventService>");

            Assert.True(Model.LoadWorkspace(workspaceFile, false));
            // The workspace and the pool both load despite the broken file, and the file is left
            // byte for byte as it was.
            Assert.True(NativeComponents.GetObjectPoolMgr().LoadObjectPool(project.Guid));

            Assert.Equal("<EventService>", File.ReadAllText(jas));
        }

        [Fact]
        public void PostBuildCommand_RunsWithTheMacrosReplaced_AndReportsToTheBuildWindow()
        {
            var project = NewProject(out _);
            // $(PROJECTNAME) is replaced by the project name, so the command prints "P1".
            project.ProjectUserOptions.CompilerOptions.PostBuildCommand = "echo $(PROJECTNAME)";
            // The list is cleared under the same lock that the reads use, because the post-build
            // step writes to it while the test polls.
            lock (TestHost.BuildMessages)
                TestHost.BuildMessages.Clear();

            // StartPostBuild returns before the command ends, so the loop waits for the end
            // message, checking up to 100 times at 100 ms each, about 10 seconds in all.
            Model.StartPostBuild(project.Guid);

            for (int i = 0; i < 100 && !Messages().Any(m => m.StartsWith("End Post Build")); i++)
                Thread.Sleep(100);
            var messages = Messages();
            // The first message begins with a line break before "Start Post Build"; Replace turns
            // that into the platform's newline so that the expected text matches.
            Assert.StartsWith("\r\nStart Post Build".Replace("\r\n", System.Environment.NewLine), messages.First());
            // the command's output
            Assert.Contains(messages, m => m.Trim() == "P1");
            Assert.StartsWith("End Post Build", messages.Last());
        }

        /// <summary>
        /// Returns an array copy taken under the lock, so callers can enumerate it while the list
        /// goes on growing; with no argument the build list is read. The lock is always taken on
        /// the build list, whichever list is copied.
        /// </summary>
        private static string[] Messages(List<string> window = null)
        {
            lock (TestHost.BuildMessages)
                return (window ?? TestHost.BuildMessages).ToArray();
        }

        [Fact]
        public void PostDeploymentAfterPostBuild_ReportsToTheDeploymentWindowOnly()
        {
            var project = NewProject(out _);
            project.ProjectUserOptions.CompilerOptions.PostBuildCommand = "echo built";
            project.ProjectUserOptions.DeploymentOptions.PostDeploymentCommand = "echo deployed";
            // The post-build step runs first and the test waits for its end, so its output is
            // already in the build list before the deployment starts.
            Model.StartPostBuild(project.Guid);
            for (int i = 0; i < 100 && !Messages().Any(m => m.StartsWith("End Post Build")); i++)
                Thread.Sleep(100);

            Model.StartPostDeployment(project.Guid);

            for (int i = 0; i < 100 && !Messages(TestHost.DeploymentMessages).Any(m => m.StartsWith("End Post Deployment")); i++)
                Thread.Sleep(100);
            Assert.Contains(Messages(TestHost.DeploymentMessages), m => m.Trim() == "deployed");
            // The deployment output and its end message reach the deployment list only, and never
            // the build list.
            Assert.DoesNotContain(Messages(), m => m.Trim() == "deployed" || m.StartsWith("End Post Deployment"));
        }

        [Fact]
        public void HardwareResource_KeepsATextPerDisplay_WhenSavedAndReadAgain()
        {
            // This test uses the ISO platform, whose project has a hardware resource.
            var project = NewProject(out var workspaceFile, TestHost.IsoPlatform);
            var resource = project.ResourceManager.GetResource(project.HardwareResource.Guid);
            // an id as the resource grid adds it: the id row, then one row per display
            resource.DataTableResourceIds.Rows.Add(ResourceType.TEXT.ToString(), "ID_TITLE", "");
            foreach (DataRow display in resource.DataTableDisplays.Rows)
            {
                var row = resource.DataTableResources.NewRow();
                // Each row is tied to its display through the display's Guid and name, both copied
                // from the displays table.
                row[ResResourceManagement.DISPLAYGUID] = display[ResResourceManagement.DISPLAYGUID];
                row[ResResourceManagement.DISPLAYNAME] = display[ResResourceManagement.DISPLAYNAME];
                row[ResXML.TYPE] = ResourceType.TEXT.ToString();
                row[ResXML.ID] = "ID_TITLE";
                row[ResXML.MAXLENGTH] = "";
                row["English"] = "Title";
                resource.DataTableResources.Rows.Add(row);
            }
            resource.IsModified = true;
            project.IsModified = true;

            // the host's device file names the active display
            File.WriteAllText(Path.ChangeExtension(project.ItemPath, ".jvd"), "<ISOCommunicationsDefinition><ProcessData>"
                + "<ProcessData ProcessDataType=\"17\" DDI=\"32\" SourceAddress=\"255\" Name=\"Display1\"/></ProcessData></ISOCommunicationsDefinition>");
            var reopened = SaveAndReopen(workspaceFile).ResourceManager;

            // The hardware resource is addressed by the project name plus "_Hardware", here
            // "P1_Hardware".
            Assert.True(reopened.GetResourceValue("P1_Hardware::ID_TITLE", "English", out var value, out _, out _), value);
            Assert.Equal("Title", value);
        }

        [Fact]
        public void HardwareResourceCsvImport_PutsEachLanguageColumnIntoItsLanguage()
        {
            var project = NewProject(out _, TestHost.IsoPlatform);
            var resource = project.ResourceManager.GetResource(project.HardwareResource.Guid);
            // a file of another project: its first language is unknown here, then English and German
            var csv = Path.Combine(project.ProjectPath, "Hardware.csv");
            // The file is written in UTF-16, and its first lines are the system info line, then
            // the displays line, then the header line with the languages.
            File.WriteAllLines(csv, new[]
            {
                $"{ResResourceManagement.CSV_SYSTEM_INFO} - {ResXML.PRODUCTVERSION}: 5.7.2.7013 - {ResXML.RESOURCEFILETYPE}: {resource.ResourceFileType}",
                $"{ResResourceManagement.DISPLAYS}\t\tDisplay1\tDisplay1\tDisplay1",
                $"{ResXML.TYPE}\t{ResXML.ID}\t{ResResourceManagement.MAXLENGTH}\tKlingon\tEnglish\tGerman",
                $"{ResourceType.TEXT}\tID_TITLE\t\t\"x\"\t\"Title\"\t\"Titel\"",
            }, System.Text.Encoding.Unicode);

            Assert.True(project.ResourceManager.ResourceImportFromCsv(project.HardwareResource.Guid, csv, out var message), message);

            var row = resource.DataTableResources.Select("ID = 'ID_TITLE'").Single();
            // Only the English and German cells are checked; the row is found by its ID column.
            Assert.Equal(new object[] { "Title", "Titel" }, new[] { row["English"], row["German"] });
        }

        [Theory]
        [InlineData("2.3.0.973", false)] // older than 2.3.0.974: refused
        [InlineData("3.0.1.1867", true)] // older than 3.0.1.1868: opened for conversion
        public void OpenProject_ChecksTheProductVersionOfTheProjectFile(string productVersion, bool opened)
        {
            var project = NewProject(out var workspaceFile);
            Assert.True(Model.SaveWorkspace(true, true));
            Model.CloseWorkspace();
            var projectFile = new XmlDocument();
            projectFile.Load(project.ItemPath);
            // Only the project file's ProductVersion is changed; the workspace file stays as it
            // was saved.
            projectFile.DocumentElement.SetAttribute("ProductVersion", productVersion);
            projectFile.Save(project.ItemPath);

            Assert.Equal(opened, Model.LoadWorkspace(workspaceFile, false));
            Assert.Equal(opened, Model.WorkspaceItem != null && Model.WorkspaceItem.Projects.Count() == 1);
            // a refused load ends the loading state too (it holds back the project-modified notifications)
            Assert.False(Model.IsLoading);
        }

        [Fact]
        public void ResourceLanguageMissingFromTheIsoList_BecomesAUserLanguageOfTheProject()
        {
            var project = NewProject(out _);
            var file = Path.Combine(project.ProjectPath, "Texts.jrc");
            // Klingon, with code tlh, is the default language but is not in the ISO list; German
            // is in it.
            File.WriteAllText(file, "<JVResource><Languages><Language Name=\"Klingon\" Code=\"tlh\" Default=\"True\"/><Language Name=\"German\" Code=\"de\"/></Languages><Resources/></JVResource>");
            var item = new JVResourceItem(project.ResourcesFolderItem, file);
            project.ResourcesFolderItem.Items.Add(item);

            // Reading UsedIsoLanguages is the only step between adding the item and the checks.
            var languages = item.UsedIsoLanguages;

            // The unknown language keeps its name and code and is marked user-defined, while
            // German is not.
            Assert.Equal(new[] { "Klingon:tlh:True", "German:de:False" }, languages.Select(l => $"{l.Name}:{l.Code}:{l.UserDefined}"));
            // A fresh manager built for the project file finds Klingon with code tlh, so the user
            // language belongs to the project and not just to one object.
            Assert.Equal("tlh", new IsoLanguageManagement.IsoLanguagesManager(project.ItemPath).GetIsoLanguageByName("Klingon").Code);
        }

        /// <summary>
        /// Reads the hardware file from disk, not from the items in memory, and returns the
        /// Hardware element with the given name, or null if there is none.
        /// </summary>
        private static XmlNode HardwareNode(Hardware.JVHardwareItem hardware, string controllerName)
        {
            var doc = new XmlDocument();
            doc.Load(hardware.ItemPath);
            return doc.SelectSingleNode($"JetViewSoft-Hardware-Tree/HardwareList/Hardware[@Name='{controllerName}']");
        }
    }
}
