using System;
using System.IO;
using System.Linq;
using System.Threading;
using JetCommon.Tests;
using Solnolia.Common.Components.TagDBDataTypes;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.DataTypes.JetViewSystem;
using Solnolia.Common.JetViewSystem.Display;
using Solnolia.JetComponentFactory.Base;
using Solnolia.JVERCompilerDotNet.Items.Objects.Variables;
using Solnolia.JVWorkspaceModel.Workspace;
using Solnolia.JVWorkspaceModel.Workspace.Project;
using Xunit;

namespace WorkspaceHost.Tests
{
    public unsafe class BuildTests
    {
        static BuildTests()
        {
            // post-build and post-deployment commands run through "cmd /C": the stand-in in stubs/cmd
            string bin = Path.GetDirectoryName(typeof(BuildTests).Assembly.Location);
            Environment.SetEnvironmentVariable("PATH", Path.GetFullPath(Path.Combine(bin, "../../../../../stubs/cmd")) + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));
        }

        /// <summary>A new workspace with the project Line1 in the host's window.</summary>
        internal static JVProjectItem NewProject(MainWindow host, out string workspaceFile, bool addNeededMasks = false)
        {
            workspaceFile = Path.Combine(Path.GetTempPath(), "whb-" + Guid.NewGuid().ToString("N"), "Plant.jvw");
            Assert.True(host.Model.CreateNewWorkspace(workspaceFile));
            host.Model.CreateWorkspace(workspaceFile);
            return host.Model.WorkspaceItem.AddProject(Path.Combine(Path.GetDirectoryName(workspaceFile), "Line1", "Line1.jvp"),
                PlatformType.JVERSTXPC, JVDisplayTemplates.Items.First(), "Display1", false, addNeededMasks, true, true);
        }

        /// <summary>Waits until the text shows in the host's page "Build".</summary>
        internal static void WaitFor(MainWindow host, string text)
        {
            for (int i = 0; i < 300 && !host.BuildOutput.Text.Contains(text); i++)
            {
                Thread.Sleep(100);
                System.Windows.Forms.Application.DoEvents();
            }
        }

        // The host's Build (and the reopen of the object pool) on a saved project with a start mask (the host's
        // mask document and pool object) and a few objects writes the runtime files and reports in the page "Build".
        [Fact]
        public void Build_OfAReopenedProject_WritesTheRuntimeFiles_AndReportsToTheBuildWindow()
        {
            string workspaceFile;
            using (MainWindow maker = new MainWindow())
            {
                Assert.True(maker.Start(null));
                // the masks its platform needs and a start mask, made by the host as for the program's Add project
                JVProjectItem project = NewProject(maker, out workspaceFile, true);
                Assert.True(maker.Model.SetActiveMask(maker.Model.AddNewMask(project, project.VisuFolderItem,
                    Path.Combine(project.ProjectPath, "Start.jvi"), MaskType.DataMask, "Start", 100, JVDisplayType.ORIGINAL)));
                var pool = NativeComponents.GetObjectPoolMgr().GetProjectObjectPool(project.Guid);
                pool.CreateNewObject(NativeObjectType.FillStyle, false);
                pool.CreateNewObject(NativeObjectType.NumberVariable, false);
                project.ProjectUserOptions.CompilerOptions.PostBuildCommand = "echo built";
                project.ProjectUserOptions.Save(project.ItemPath, project.Platform);
                Assert.True(maker.Model.SaveWorkspace(true, true));
                maker.Close();
            }

            using (MainWindow host = new MainWindow())
            {
                Assert.True(host.Start(workspaceFile));
                JVProjectItem project = host.Model.GetActiveProject();
                Assert.True(host.Model.Compile(project));
                WaitFor(host, "End Post Build");

                string output = Path.Combine(project.ProjectPath, "output");
                Assert.True(File.Exists(Path.Combine(output, "Line1.jor")));
                Assert.True(File.Exists(Path.Combine(output, "JVER.xml")));
                Assert.DoesNotContain("<Error ", File.ReadAllText(Path.Combine(project.ProjectPath, "obj", "BuildResults.xml")));
                // the host's .jvd names the active display, which the build validates
                Assert.Contains("\nBuild finished. 0 Error(s), 0 Warning(s)", host.BuildOutput.Text);
                Assert.Contains("\nbuilt\n", host.BuildOutput.Text);
                host.Close();
            }
        }

        // A project whose per-user options file (.jpuo) is missing builds with the default options.
        [Fact]
        public void Build_OfAProjectWithoutItsUserOptionsFile_WritesTheRuntimeFiles()
        {
            using (MainWindow host = new MainWindow())
            {
                Assert.True(host.Start(null));
                JVProjectItem project = NewProject(host, out _, true);
                Assert.True(host.Model.SaveWorkspace(true, true));
                File.Delete(Path.ChangeExtension(project.ItemPath, ".jpuo"));

                Assert.True(host.Model.Compile(project));
                WaitFor(host, "Build finished");

                Assert.False(File.Exists(Path.ChangeExtension(project.ItemPath, ".jpuo")));
                Assert.True(File.Exists(Path.Combine(project.ProjectPath, "output", "Line1.jor")));
                host.Close();
            }
        }

        /// <summary>The build's tag source of a variable, here only to write the resident layout of a tag.</summary>
        private class ResidentLayout : VariableTagSource
        {
            public ResidentLayout() : base((VariableBase)null, (System.Xml.XmlNode)null) { }

            public string Of(StxBaseItem item) => CreateResidentDataTypeString(item);
        }

        // The resident layout that the build writes for a structure gives its 16-bit signed member the
        // 16-bit signed token, not the one-byte token of the byte after it; "+1" pads to the structure's end.
        [Fact]
        public void ResidentLayout_OfAStructure_GivesAnInt16MemberTheSixteenBitToken()
        {
            var structure = new StxStructItem(null) { StxAccessType = StxAccessType.WriteOnly, AbsoluteRegisterAddress = 10 };
            structure.Add(new StxInt16Item(null) { StxAccessType = StxAccessType.WriteOnly, AbsoluteRegisterAddress = 10 });
            structure.Add(new StxByteItem(null) { StxAccessType = StxAccessType.WriteOnly, AbsoluteRegisterAddress = 12 });

            Assert.Equal("db+1", new ResidentLayout().Of(structure));
        }
    }

    public class DeployTests : IClassFixture<FtpServer>
    {
        private readonly FtpServer _ftp;

        public DeployTests(FtpServer ftp)
        {
            _ftp = ftp;
        }

        // The host's Deploy uploads the project's output folder to the FTP target of its deployment settings
        // (anonymous login), shows the upload in the deployment window and runs the post-deployment step.
        [Fact]
        public void Deploy_UploadsTheOutputFolderByFtp_AndRunsThePostDeploymentStep()
        {
            using (MainWindow host = new MainWindow())
            {
                Assert.True(host.Start(null));
                JVProjectItem project = BuildTests.NewProject(host, out _);
                var options = project.ProjectUserOptions.DeploymentOptions;
                options.TargetType = DeploymentTargetType.FTP;
                options.FTPHostName = "127.0.0.1";
                options.FTPAnonymous = true;
                options.FTPLocalPath = "/upload/Line1";
                options.FTPTimeoutInMilliseconds = 5000;
                options.PostDeploymentCommand = "echo deployed";
                Directory.CreateDirectory(project.OutputFolder);
                File.WriteAllText(Path.Combine(project.OutputFolder, "Line1.jor"), "object pool");

                Assert.True(host.Model.Deploy(project));
                BuildTests.WaitFor(host, "End Post Deployment");

                Assert.Equal("object pool", File.ReadAllText(Path.Combine(_ftp.Upload, "Line1", "Line1.jor")));
                Assert.Contains("(1) \"/upload/Line1/Line1.jor\" (11 Bytes)\n", host.BuildOutput.Text);
                Assert.Contains("\ndeployed\n", host.BuildOutput.Text);
                host.Close();
            }
        }

        // The controller's FTP deployment in active mode, to a server that refuses passive mode, with an exclude
        // filter: the files are uploaded, except those whose name the filter matches.
        [Fact]
        public void DeployFolderByFtp_InActiveMode_LeavesOutTheExcludedFiles()
        {
            using (var activeOnly = new FtpServer("127.0.0.3", false, "pasv_enable=NO"))
            using (MainWindow host = new MainWindow())
            {
                Assert.True(host.Start(null));
                string source = Path.Combine(activeOnly.Dir, "output");
                Directory.CreateDirectory(source);
                File.WriteAllText(Path.Combine(source, "Line1.jor"), "object pool");
                File.WriteAllText(Path.Combine(source, "Line1.BAK"), "old");

                host.Controller.DepolyFolderByFTP("127.0.0.3", "anonymous", "", false, true, 5000, false, source, "/upload/Line1", "*.tmp; *.bak");

                Assert.Equal("object pool", File.ReadAllText(Path.Combine(activeOnly.Upload, "Line1", "Line1.jor")));
                Assert.False(File.Exists(Path.Combine(activeOnly.Upload, "Line1", "Line1.BAK")));
                host.Close();
            }
        }
    }
}
