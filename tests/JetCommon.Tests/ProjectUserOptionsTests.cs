/*
 * Checks that SetLanguagesNotToDeploy with its save flag set writes the value to the .jpuo file
 * beside the project. A second ProjectUserOptions loaded from the same project must read back
 * "1031,1036".
 */
using System;
using System.IO;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.JetViewSystem;
using Xunit;

namespace JetCommon.Tests
{
    // The project's user options file (.jpuo beside the project).
    public class ProjectUserOptionsTests
    {
        [Fact]
        public void LanguagesNotToDeploySetWithSaveReachTheFile()
        {
            var project = Path.Combine(Path.GetTempPath(), "jetcommon-" + Guid.NewGuid().ToString("N") + ".jvp");
            // Only the .jpuo is seeded, holding an empty Deployment property sheet; the .jvp
            // itself is never written, and Load must still succeed.
            File.WriteAllText(Path.ChangeExtension(project, ".jpuo"), "<ProjectUserOptions><PropertySheet Name=\"Deployment\"/></ProjectUserOptions>");
            var options = new ProjectUserOptions();
            Assert.True(options.Load(project, PlatformType.pfJVER_PC));

            Assert.True(options.SetLanguagesNotToDeploy("1031,1036", true));

            var reloaded = new ProjectUserOptions();
            Assert.True(reloaded.Load(project, PlatformType.pfJVER_PC));
            Assert.Equal("1031,1036", reloaded.DeploymentOptions.LanguagesNotToDeploy);
        }
    }
}
