/*
 * Writes a minimal old-version workspace to disk: a project file, an object pool, a hardware tree
 * and the workspace file. It then starts the host on that workspace and checks that conversion ran
 * before the project was opened. The checks cover the project's platform, a tag index in the
 * object pool and the version written into the workspace file.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using Solnolia.Common.Contracts.Enum;
using Xunit;

namespace WorkspaceHost.Tests
{
    public class ConversionTests
    {
        // The host converts a workspace of an older version before it opens it, then opens the converted one.
        [Fact]
        public void OldWorkspace_IsConvertedWhenTheHostOpensIt()
        {
            string dir = Path.Combine(Path.GetTempPath(), "whconv-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(dir, "P1"));
            File.WriteAllText(Path.Combine(dir, "P1", "P1.jvp"), "<JetView-Project ProductVersion='5.6.0.0' PlatformID='22'>"
                + "<Item NodeName='Languages' /><Item NodeName='Resources' /><Item NodeName='Visualisation' /></JetView-Project>");
            File.WriteAllText(Path.Combine(dir, "P1", "P1.jop"), "<JVObjectPool Version='1' ProductVersion='5.6.0.0'><Objects>"
                + "<Object Class='COutputText' JVS-ID='1000'><PropertySheet Name='TextIOEx'><DynIOEx><DynIOItems><DynIOItem><Property Name='Tag'><Value>Speed[4]</Value></Property>"
                + "</DynIOItem></DynIOItems></DynIOEx></PropertySheet></Object></Objects></JVObjectPool>");
            File.WriteAllText(Path.Combine(dir, "P1", "P1.jhw"), "<JetViewSoft-Hardware-Tree><HardwareList /></JetViewSoft-Hardware-Tree>");
            string workspaceFile = Path.Combine(dir, "Plant.jvw");
            File.WriteAllText(workspaceFile, "<JetView-Workspace ProductVersion='5.6.0.0' ActiveProject='.\\P1\\P1.jvp'><Project Path='.\\P1\\P1.jvp' /></JetView-Workspace>");

            using (MainWindow window = new MainWindow())
            {
                // Start returns true only after the conversion and the opening of the converted
                // workspace have both succeeded.
                Assert.True(window.Start(workspaceFile));
                // The converted project has to report the JVERITISO platform.
                Assert.Equal(PlatformType.JVERITISO, window.Model.WorkspaceItem.Projects.Single().Platform);
                var pool = new XmlDocument();
                pool.Load(Path.Combine(dir, "P1", "P1.jop"));
                // Conversion strips the index from the tag: "Speed[4]" is rewritten as "Speed[]".
                Assert.Equal("Speed[]", pool.SelectSingleNode("//DynIOItem/Property[@Name='Tag']/Value").InnerText);
                // The workspace file is rewritten with the host's own version, in the
                // double-quoted form the XML writer produces.
                Assert.Contains("ProductVersion=\"5.7.2.7013\"", File.ReadAllText(workspaceFile));
                window.Close();
            }
        }
    }
}
