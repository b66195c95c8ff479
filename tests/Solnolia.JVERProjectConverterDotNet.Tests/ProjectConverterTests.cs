using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.FileUtils;
using Solnolia.Common.DataTypes.JetViewSystem;
using Xunit;

namespace Solnolia.JVERProjectConverterDotNet.Tests
{
    public class ProjectConverterTests
    {
        // The paths of the install folders are kept once found, so all tests share one install root.
        private static readonly string _root = Path.Combine(Path.GetTempPath(), "jverconv-" + Guid.NewGuid().ToString("N"));

        public ProjectConverterTests()
        {
            // A program below a JetView\bin\ folder is its own install root. Its Templates folder
            // holds the system resource template that IsConversionNeeded compares the projects with,
            // and the (here empty) platform templates folder that a conversion loads.
            JVSpecialFolder.TestFakeModuleFileName = Path.Combine(_root, "JetView", "bin", "Program", "JetViewSoft.exe");
            var folders = new JetSpecialFolder();
            Directory.CreateDirectory(folders.GetFolder(FolderID.TEMPLATE_PLATFORMS));
            string jver = folders.GetFolder(FolderID.TEMPLATES);
            Directory.CreateDirectory(jver);
            File.WriteAllText(Path.Combine(jver, "JVER.jrc"), "<JVResource ProductVersion='5.7.2.7013'><Resources /></JVResource>");
        }

        /// <summary>A workspace with one project (by default ISO: platform 22, JVERITISO) saved by the given version.</summary>
        private static string CreateWorkspace(string folder, string version, string objectPoolContent, string platform = "22", string projectItems = "")
        {
            string dir = Path.Combine(_root, folder);
            Directory.CreateDirectory(Path.Combine(dir, "P1"));
            File.WriteAllText(Path.Combine(dir, "P1", "P1.jvp"), $"<JetView-Project ProductVersion='{version}' PlatformID='{platform}'>{projectItems}</JetView-Project>");
            File.WriteAllText(Path.Combine(dir, "P1", "P1.jop"), $"<JVObjectPool Version='1' ProductVersion='{version}'><Objects>{objectPoolContent}</Objects></JVObjectPool>");
            string workspace = Path.Combine(dir, "Plant.jvw");
            File.WriteAllText(workspace, $"<JetView-Workspace ProductVersion='{version}' ActiveProject='.\\P1\\P1.jvp'><Project Path='.\\P1\\P1.jvp' /></JetView-Workspace>");
            return workspace;
        }

        // A workspace of an older version is checked and converted when it is opened.
        [Fact]
        public void OldWorkspaceIsConvertedWhenOpened()
        {
            string code = Convert.ToBase64String(Encoding.Unicode.GetBytes("x := Speed[4];"));
            string workspace = CreateWorkspace("Old", "5.6.0.0",
                "<Object Class='COutputText' JVS-ID='1000'><PropertySheet Name='TextIOEx'><DynIOEx><DynIOItems><DynIOItem><Property Name='Tag'><Value>Values[10]</Value></Property></DynIOItem></DynIOItems></DynIOEx></PropertySheet></Object>" +
                $"<Object Class='CMacro' JVS-ID='2000'><PropertySheet Name='Macros'><Property Name='LocalVars'><Value>a[3] : INT</Value></Property><Property Name='Code'><Value>{code}</Value></Property></PropertySheet></Object>");

            var converter = new CJVERProjectConverter();
            Assert.True(converter.IsConversionNeeded(workspace, out ConversionType type));
            Assert.Equal(ConversionType.updateRemoveTagDbArraySize, type);

            string directory = Path.GetDirectoryName(workspace);
            Assert.True(converter.DoConvert(true, workspace, ref directory, type));
            Assert.Equal(workspace, directory);

            var pool = new XmlDocument();
            pool.Load(Path.Combine(_root, "Old", "P1", "P1.jop"));
            Assert.Equal("Values[]", pool.SelectSingleNode("//DynIOItem/Property[@Name='Tag']/Value").InnerText);
            Assert.Equal("a[] : INT", pool.SelectSingleNode("//Property[@Name='LocalVars']/Value").InnerText);
            Assert.Equal("x := Speed[];", Encoding.Unicode.GetString(Convert.FromBase64String(pool.SelectSingleNode("//Property[@Name='Code']/Value").InnerText)));

            // The old state is kept in a backup next to the workspace folder, the steps in a log.
            Assert.Single(Directory.GetFiles(_root, "Plant_Backup_*.zip"));
            converter.GetMessageCounters(out _, out int errors, out int exceptions, out string log);
            Assert.Equal(0, errors + exceptions);
            Assert.True(File.Exists(log));
            // The converted workspace carries the current version, so it is not converted again.
            Assert.False(new CJVERProjectConverter().IsConversionNeeded(workspace, out _));
        }

        // A project whose object pool cannot be read leaves the conversion unfinished, and that
        // is reported as a failure, not as success.
        [Fact]
        public void ConversionOfAProjectWithoutObjectPoolFails()
        {
            string workspace = CreateWorkspace("NoPool", "5.6.0.0", string.Empty);
            File.Delete(Path.Combine(_root, "NoPool", "P1", "P1.jop"));

            var converter = new CJVERProjectConverter();
            Assert.True(converter.IsConversionNeeded(workspace, out ConversionType type));
            string directory = Path.GetDirectoryName(workspace);
            Assert.False(converter.DoConvert(true, workspace, ref directory, type));
        }

        // Outside ISO, a project needs a working set: an Application mask in its visualisation
        // folder. Older projects have no such folder at all. The conversion adds the mask, and
        // the next check finds it.
        [Fact]
        public void ProjectWithoutApplicationMaskGetsAWorkingSet()
        {
            string old = CreateWorkspace("NoVisu", "5.7.2.7013", string.Empty, "12");
            Assert.True(new CJVERProjectConverter().IsConversionNeeded(old, out ConversionType type));
            Assert.Equal(ConversionType.updateAddNeededWorkingset, type);

            string workspace = CreateWorkspace(Path.Combine("Masks", "DataMask"), "5.7.2.7013", "<Object Class='CDataMask' JVS-ID='1'><PropertySheet Name='Model'><Property Name='Path'><Value>.\\M1.jvi</Value></Property></PropertySheet></Object>");
            string project = Path.Combine(_root, "Masks", "DataMask", "P1");
            File.WriteAllText(Path.Combine(project, "P1.jvp"), "<JetView-Project ProductVersion='5.7.2.7013' PlatformID='12' StartPage='.\\M1.jvi'><Item NodeName='Visualisation'><Item Path='.\\M1.jvi' /></Item></JetView-Project>");
            File.WriteAllText(Path.Combine(project, "M1.jvi"), "<JetView-Document><PropertySheets><PropertySheet Name='General'><Property Name='MaskType'><Value>1</Value></Property></PropertySheet></PropertySheets></JetView-Document>");
            var converter = new CJVERProjectConverter();
            Assert.True(converter.IsConversionNeeded(workspace, out type));
            string directory = Path.GetDirectoryName(workspace);
            converter.DoConvert(true, workspace, ref directory, type);
            Assert.False(new CJVERProjectConverter().IsConversionNeeded(workspace, out _));
        }

        // A project item whose file is gone does not keep the resource file of a later mask from
        // being converted along with the project (VT5: platform 72).
        [Fact]
        public void ResourceOfAMaskAfterAMissingItemIsConverted()
        {
            string workspace = CreateWorkspace("MissingItem", "3.5.0.0", string.Empty, "72",
                "<Item Path='.\\Logo.bmp' /><Item Path='.\\M1.jvi' ResourcePath='.\\R1.jrc' />");
            string project = Path.Combine(_root, "MissingItem", "P1");
            File.WriteAllText(Path.Combine(project, "M1.jvi"), "<JetView-Document ProductVersion='3.5.0.0' />");
            File.WriteAllText(Path.Combine(project, "R1.jrc"), "<JVResource ProductVersion='3.5.0.0'><Resources /></JVResource>");

            var converter = new CJVERProjectConverter();
            Assert.True(converter.IsConversionNeeded(workspace, out ConversionType type));
            string directory = Path.GetDirectoryName(workspace);
            converter.DoConvert(true, workspace, ref directory, type);

            // The log names each converted file as a source, in upper case.
            converter.GetMessageCounters(out _, out _, out _, out string log);
            Assert.Contains("Source file: " + Path.Combine(project, "R1.jrc").ToUpper(), File.ReadAllText(log));
        }

        // The conversion to multiple displays of a project whose display names a logic device that
        // has no file goes on past that display and finishes.
        [Fact]
        public void MultidisplayConversionGoesOnPastADisplayWithoutItsDevice()
        {
            CreateWorkspace("NoDevice", "5.7.2.7013", string.Empty, "18");
            string project = Path.Combine(_root, "NoDevice", "P1", "P1.jvp");
            // the template of the platform whose macro commands the conversion reads
            var folders = new JetSpecialFolder();
            File.WriteAllText(Path.Combine(folders.GetFolder(FolderID.TEMPLATE_PLATFORMS), "STXVECTOR.xml"), "<JetView-Configuration PlatformID='55' Name='STXVECTOR' />");
            Solnolia.Common.JetViewSystem.Platforms.JVPlatformMgr.ReloadPlatforms();
            File.WriteAllText(Path.ChangeExtension(project, ".jvd"), "<JVS-ISO-Device-Manager><ISO-Device Name='Display1' ServiceID='Missing' /></JVS-ISO-Device-Manager>");

            // the message box at the end, which offers the conversion log, is closed
            EventHandler closeMessageBox = (s, e) => Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm")?.Close();
            Application.Idle += closeMessageBox;
            Assert.True(new CJVERProjectConverter().DoConvertJVERSTXVector2STXVectorMultidisplay(project, PlatformType.JVERSTXVECTORLinux));
            Application.Idle -= closeMessageBox;
        }

        // The version ranges: a project of the current version needs nothing, one from before the
        // object oriented format only the mandatory conversion to it.
        [Fact]
        public void VersionDecidesTheConversion()
        {
            string current = CreateWorkspace("Current", "5.7.2.7013", string.Empty);
            Assert.False(new CJVERProjectConverter().IsConversionNeeded(current, out ConversionType none));
            Assert.Equal(ConversionType.none, none);

            string old = CreateWorkspace("BeforeOO", "3.5.0.0", string.Empty);
            Assert.True(new CJVERProjectConverter().IsConversionNeeded(old, out ConversionType type));
            Assert.Equal(ConversionType.noneOOProjectsToOOProjects, type);
        }
    }
}
