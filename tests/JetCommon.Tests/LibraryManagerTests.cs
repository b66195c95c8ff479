/*
 * Walks the LibraryManager singleton through one scenario in a temporary user library folder:
 * replace the default library, create a library holding one control, save, export and re-import
 * it, search by keyword, rename, and remove the control. The manager and its state are singletons.
 * The test therefore sets TestFakeModuleFileName and UserLibraryPath before Initialize, and the
 * whole scenario runs as a single test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Solnolia.Common.Contracts.FileUtils;
using Solnolia.Common.DataTypes.Jvs;
using Solnolia.Common.JetViewSystem.Library.DataClasses;
using Solnolia.Common.JetViewSystem.Library.LibraryManager;
using Xunit;

namespace JetCommon.Tests
{
    // Component library through the LibraryManager singleton (JetCommon.dll.config beside the test).
    public class LibraryManagerTests
    {
        /// <summary>
        /// Two objects, a CButton and a CProxy; the CountJvsObjects check below expects only one of
        /// them to be counted.
        /// </summary>
        private const string ControlData = "<JVS-Control><Objects><Object Class=\"CButton\" /><Object Class=\"CProxy\" /></Objects></JVS-Control>";

        [Fact]
        public void CreateSaveReloadExportImportAndFindByKeyword()
        {
            var dir = Path.Combine(Path.GetTempPath(), "jetcommon-lib-" + Guid.NewGuid().ToString("N"));
            JVSpecialFolder.TestFakeModuleFileName = Path.Combine(Path.GetDirectoryName(typeof(LibraryManagerTests).Assembly.Location), "host.exe");
            var manager = LibraryManager.Instance;
            LibraryManagerState.Instance.UserLibraryPath = dir;
            // UserLibraryPath is set before Initialize, so libraries are read from and saved to
            // the new temp folder.
            manager.Initialize();
            var context = new JvsContext { Author = "Tester", Company = "Test" };

            // after the default library was removed, the one made anew is handed out
            Assert.True(manager.Remove(context, new List<JVLibComponent> { manager.DefaultLibrary }));
            Assert.Null(manager.DefaultLibrary);
            // GetOrCreateDefaultLibrary must return exactly one library, the same instance
            // DefaultLibrary now returns.
            var created = Assert.Single(manager.GetOrCreateDefaultLibrary());
            Assert.NotNull(created);
            Assert.Same(manager.DefaultLibrary, created);

            Assert.True(manager.CreateNewLibrary("Pumps", context, null));
            var library = manager.Libraries.Single(l => l.Name == "Pumps");
            var control = manager.CreateNewControl(context, library, ControlData, new byte[] { 1, 2, 3 }, null);
            control.Name = "Valve";
            control.UserType = "Pump";
            manager.AddControlAndSaveLibrary(library, ControlData, null, null, control);
            Assert.True(File.Exists(library.File.FilePathName));
            // Of the two objects in ControlData, CountJvsObjects(40) must count one.
            Assert.Equal(1, control.CountJvsObjects(40));

            var exported = Path.Combine(dir, "export.jlib");
            Assert.True(manager.ExportLibrary(library, exported));
            Assert.True(manager.ImportLibrary(exported, "Imported", context));
            var imported = manager.Libraries.Single(l => l.Name == "Imported");
            // The imported library's children may appear later, so SpinWait polls for the Valve
            // control instead of checking once.
            Assert.True(SpinWait(() => imported.GetEnumerableChildren().OfType<JVLibControl>().Any(c => c.Name == "Valve")));

            // The search runs over descendants of the library, which is still named Pumps at this
            // point.
            var found = manager.GetKeywordSet("Valve").GetMatchedDescendants<JVLibComponent>(library).ToList();
            Assert.Contains(found, c => c.Name == "Valve");
            Assert.Empty(manager.GetKeywordSet("Motor").GetMatchedDescendants<JVLibComponent>(library));
            // A quoted keyword ends at its closing quote.
            Assert.Empty(manager.GetKeywordSet("'Motor'").GetMatchedDescendants<JVLibComponent>(library));

            // a library renamed to a free name is saved under it, and no file is left under its old name
            var oldFile = library.File.FilePathName;
            // oldFile was read before this call because library.File reports the new name
            // afterwards.
            manager.ChangeComponentName(context, library, "Valves");
            Assert.Equal("Valves", library.Name);
            Assert.True(File.Exists(library.File.FilePathName));
            Assert.False(File.Exists(oldFile));

            // removing a control reports success and takes it out of its library
            Assert.True(manager.Remove(context, new List<JVLibComponent> { control }));
            Assert.DoesNotContain(control, library.GetEnumerableChildren());
        }

        private static bool SpinWait(Func<bool> condition)
        {
            // Polls up to 100 times at 100 ms, about ten seconds, then checks once more so a
            // success after the last sleep still counts.
            for (int i = 0; i < 100 && !condition(); i++)
                System.Threading.Thread.Sleep(100);
            return condition();
        }
    }
}
