/*
 * Tests the shared file and XML helpers against real files in a temporary folder. It covers
 * property sheets written and read back, relative and absolute paths, removal of read-only flags,
 * cleaning an output folder that has protected entries, version ordering, enum descriptions, and
 * the trace listener that feeds the message window. xUnit makes a new instance for each test, so
 * each test gets its own folder, and Dispose deletes it with everything inside.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Xml;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.Extensions;
using Solnolia.Common.Contracts.FileUtils;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.Contracts.Tracing;
using Solnolia.Common.Contracts.Xml;
using Solnolia.Common.ProductVersionInfo;
using Xunit;

namespace Solnolia.Common.Contracts.Tests
{
    public class ContractsTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "contracts-" + Guid.NewGuid().ToString("N"));

        public ContractsTests() { Directory.CreateDirectory(_dir); }

        public void Dispose() { Directory.Delete(_dir, true); }

        // Project files keep their settings as PropertySheet/Property/Value; written, saved and read back.
        [Fact]
        public void PropertySheetsRoundTripThroughFile()
        {
            var doc = new XmlDocument();
            doc.LoadXml("<JetView-Document><PropertySheets/></JetView-Document>");
            // The sheet is appended under PropertySheets, the root's first child. That is why the
            // path PropertySheets/PropertySheet[@Name='General']/ finds it after reloading.
            var sheet = doc.DocumentElement.FirstChild.CreateAndAppendPropertySheet("General");
            // The mask type is stored as the enum's integer text, which GetMaskTypeFromJVIDoc
            // turns back into SoftKeyMask.
            sheet.CreateAndAppendProperty("MaskType", ((int)MaskType.SoftKeyMask).ToString());
            sheet.SetPropertyValue("Width", "<640>", true);
            string file = Path.Combine(_dir, "mask.jvi");
            doc.SaveFormatted(file);

            var read = new XmlDocument();
            read.Load(file);
            // The angle brackets survive the save and the load, so the value is kept as text and
            // not parsed as markup.
            Assert.Equal("<640>", read.DocumentElement.GetXmlProperty("PropertySheets/PropertySheet[@Name='General']/", "Width"));
            Assert.True(XmlUtils.PropertyExists(read.DocumentElement, "MaskType"));
            Assert.Equal(MaskType.SoftKeyMask, JetFileUtils.GetMaskTypeFromJVIDoc(file));
            // A file that does not exist gives MaskType.Unknown instead of an exception.
            Assert.Equal(MaskType.Unknown, JetFileUtils.GetMaskTypeFromJVIDoc(Path.Combine(_dir, "missing.jvi")));
            read.DocumentElement.AddSizeAttribute(new System.Drawing.Size(640, 480));
            Assert.Equal(new System.Drawing.Size(640, 480), read.DocumentElement.GetSizeAttribute());
        }

        [Fact]
        public void PathsRelativeAndBack()
        {
            string project = Path.Combine(_dir, "proj");
            string mask = Path.Combine(_dir, "other", "m.jvi");
            Directory.CreateDirectory(project);
            // From the folder proj to other\m.jvi the path goes up one level and then down, giving
            // ..\other\m.jvi.
            string relative = project.RelativePathTo(mask);
            Assert.Equal(".." + Path.DirectorySeparatorChar + "other" + Path.DirectorySeparatorChar + "m.jvi", relative);
            // Both sides go through GetFullPath, so only the resolved location is compared and not
            // the spelling of the path.
            Assert.Equal(Path.GetFullPath(mask), Path.GetFullPath(JetFileUtils.MakeAbsolutePath(project, relative, true)));
        }

        [Fact]
        public void WriteProtectionIsFoundAndRemoved()
        {
            string file = Path.Combine(_dir, "ro.jvp");
            File.WriteAllText(file, "x");
            new FileInfo(file).IsReadOnly = true;
            // The first query sees the read-only flag. After the cache reset, the call with the
            // extra true argument reports the file as not protected, and the flag is also gone on
            // disk.
            Assert.True(JetFileUtils.IsFileWriteProtected(file, false));
            JetFileUtils.ResetFileWriteProtectionCache();
            Assert.False(JetFileUtils.IsFileWriteProtected(file, false, true));
            Assert.False(new FileInfo(file).IsReadOnly);
        }

        // The build cleans the output folder; a protected file in a sub folder stays, and the clean succeeds.
        [Fact]
        public void CleanDirectoryKeepsProtectedFilesInSubFolders()
        {
            string output = Path.Combine(_dir, "out");
            Directory.CreateDirectory(Path.Combine(output, "sub"));
            File.WriteAllText(Path.Combine(output, "old.bin"), "x");
            File.WriteAllText(Path.Combine(output, "sub", "keep.cfg"), "x");
            // Only keep.cfg is protected. The top-level old.bin is deleted while sub\keep.cfg
            // stays, and on failure the error text becomes the assertion message.
            var protectedEntries = new List<JetProtectedFileOrFolder> { new JetProtectedFileOrFolder("keep.cfg", JetProtectedFileOrFolder.ProtectedType.File) };
            Assert.True(JetFileUtils.CleanDirectory(output, protectedEntries, out string error), error);
            Assert.False(File.Exists(Path.Combine(output, "old.bin")));
            Assert.True(File.Exists(Path.Combine(output, "sub", "keep.cfg")));
        }

        [Fact]
        public void VersionsCompareByParts()
        {
            Assert.Equal(0, VersionMgr.CompareVersionString("5.7.2.7013", "5.7.2.7013"));
            Assert.True(VersionMgr.CompareVersionString("5.10", "5.9.9.9") > 0);
            Assert.True(VersionMgr.CompareVersionString("", "0.0.0.1") < 0);
        }

        // Descriptions are shown in lists and written to files; other spellings of a value give the same text.
        [Fact]
        public void EnumDescriptionsAndTheirValues()
        {
            Assert.Equal("ER-STX-VG (PC)", JVConvert.ToEnumDescription(PlatformType.JVERSTXPC));
            Assert.Equal("Standard Resource", ResourceFileType.User.ToDescription());
            Assert.Equal("Controller", DataSourceLocation.TagSource.ToEnumDescription());
            Assert.Equal("signed integer (4-Byte)", EnumExtensionsGeneric<NumberType>.ToDescription(NumberType.Int32));
            // The reverse lookup maps description text back to its field: Hardware Resource gives
            // hardwareResource.
            Assert.Equal(ResourceFileType.hardwareResource, "Hardware Resource".CreateFieldValueFromDescription<ResourceFileType>());
        }

        [Fact]
        public void TraceListenerCollectsMessagesForTheMessageWindow()
        {
            object added = null;
            // The handler keeps the last item passed to it. It is removed in finally because
            // Instance is shared and the subscription would otherwise outlive this test.
            Action<object, object> handler = (s, o) => added = o;
            TraceLoggerListener.Instance.OnAddItemHandler += handler;
            try
            {
                // A direct write raises OnAddItemHandler with a TraceItem that is not marked as a
                // system trace.
                TraceLoggerListener.Instance.WriteToMessageWindow(TraceEventType.Warning, 7, "file locked");
                var item = Assert.IsType<TraceItem>(added);
                Assert.Equal(TraceEventType.Warning, item.EventType);
                Assert.False(item.IsSystemTrace);
                // Through a TraceSource the listener keeps the source name and stores the format
                // and the arguments separately. Formatting them gives "save failed".
                var source = new TraceSource("Model", SourceLevels.All);
                source.Listeners.Add(TraceLoggerListener.Instance);
                source.TraceEvent(TraceEventType.Error, 1, "{0} failed", "save");
                Assert.Contains(TraceLoggerListener.Instance.TraceItems, i => i.Source == "Model" && string.Format(i.Format, i.Args) == "save failed");
            }
            finally
            {
                TraceLoggerListener.Instance.OnAddItemHandler -= handler;
            }
        }
    }
}
