/*
 * Loads a JetSym declaration export into TagDBFile and checks that JVTagDBCompilerHelper rewrites
 * DTAG tags naming '%[Namespace].Tag' into register, flag or string references. The helper finds
 * the database through JVWorkspaceItemDelegates.GetJVProjectItem, which the test points at a stub
 * project holding the loaded file. A second test loads a file with a missing closing tag, then an
 * empty path, and checks what reaches the trace event and the TraceLoggerListener singleton.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.ObjectPool;
using Solnolia.Common.Contracts.ObjectPoolItems;
using Solnolia.Common.Contracts.ResourceManagement;
using Solnolia.Common.Contracts.TagDB;
using Solnolia.Common.Contracts.Tracing;
using Solnolia.Common.Contracts.UserManagement;
using Solnolia.Common.Contracts.Workspace;
using Solnolia.Common.JetViewSystem.TagDbFile;
using Solnolia.Common.JetViewSystem.TagDbFile.CompilerHelper;
using Xunit;

namespace JetCommon.Tests
{
    // A tag database (JDE export) is loaded and the compiler helper resolves tag references to register sources.
    public class TagDatabaseTests
    {
        private const string Jde =
            "<JetSym-DeclarationExport FileVersion='3.3' Language='STX'><Project Name='Plant' Configuration='Release' Namespace='Plant'>" +
            "<Controller Type='253' Version='1' OldProtocol='0' TryTCP='1'><Interface Name='JetIP' Type='3' IPAddress='127.0.0.1' Timeout='2000' PortAddress='52000' /></Controller>" +
            "<STXItems Type='Scope' Name='Plant'><Item Type='Int' Name='Speed' Access='REGISTER' Address='1000' />" +
            "<Item Type='Float' Name='Temperature' Access='REGISTER' Address='1002' /><Item Type='Flag' Name='Running' Access='REGISTER' Address='10' />" +
            "<Item Type='String' Name='Message' Access='REGISTER' Address='1100' Length='20' /></STXItems></Project></JetSym-DeclarationExport>";

        /// <summary>
        /// Each call writes its own temp .jde. The trace handler is attached before Load so load
        /// problems reach it, and Load must return true even for the broken file.
        /// </summary>
        private static TagDBFile Load(string content, Action<string, JVTraceEventType> trace = null)
        {
            var path = Path.Combine(Path.GetTempPath(), "jetcommon-" + Guid.NewGuid().ToString("N") + ".jde");
            File.WriteAllText(path, content);
            var file = new TagDBFile(PlatformType.pfJVER_STX_PC);
            file.TraceNeeded += trace;
            Assert.True(file.Load(path));
            return file;
        }

        [Fact]
        public void LoadedTagsResolveToRegisterSources()
        {
            var file = Load(Jde);
            Assert.Equal("Plant", file.JetSymProjectNamespace);
            Assert.Equal("127.0.0.1", file.JVTagDBHardwareItem.IPAddress);
            Assert.True(file.JVTagDBHardwareItem.IsValid);

            var project = Guid.NewGuid();
            // The delegate is static, so this stub stays in place after the test; it answers only
            // for this test's project Guid.
            JVWorkspaceItemDelegates.GetJVProjectItem = guid => guid == project ? new Project(file) : null;
            var helper = new JVTagDBCompilerHelper();
            // Speed is an Int at 1000, so it becomes R1000 with no type attribute. Later calls
            // omit the project Guid and must still resolve.
            Assert.Equal("<JW:DTAG name='R1000'>", helper.GetTagSource("<JW:DTAG name='%[Plant].Speed'>", project));
            // A Float adds type='REAL', and a Flag becomes F10 with type='BOOL'.
            Assert.Equal("<JW:DTAG name='R1002' type='REAL'>", helper.GetTagSource("<JW:DTAG name='%[Plant].Temperature'>"));
            Assert.Equal("<JW:DTAG name='F10' type='BOOL'>", helper.GetTagSource("<JW:DTAG name='%[Plant].Running'>"));
            // The P in front of %[ is kept, giving PR1100 with the String's type='STRING'.
            Assert.Equal("<JW:DTAG name='PR1100' type='STRING'>", helper.GetTagSource("<JW:DTAG name='P%[Plant].Message'>"));
            // Existing attributes pass through: dim is kept, and an explicit type replaces the one
            // taken from the database.
            Assert.Equal("<JW:DTAG name='R1000' dim='[2][3]'>", helper.GetTagSource("<JW:DTAG name='%[Plant].Speed' dim='[2][3]'>"));
            Assert.Equal("<JW:DTAG name='R1002' type='INT'>", helper.GetTagSource("<JW:DTAG name='%[Plant].Temperature' type='INT'>"));
            // An unknown tag name or an unknown namespace gives null, not the unchanged input.
            Assert.Null(helper.GetTagSource("<JW:DTAG name='%[Plant].Missing'>"));
            Assert.Null(helper.GetTagSource("<JW:DTAG name='%[Other].Speed'>"));
        }

        // As far as JetCommon holds it: load problems reach the trace event and the message window listener.
        [Fact]
        public void BrokenFileIsTracedAndLeavesNoItems()
        {
            var traces = new List<string>();
            // Removing </STXItems> makes the XML malformed. The handler appends " (error)" to
            // Error-type messages so the assertion can check the severity.
            var file = Load(Jde.Replace("</STXItems>", ""), (message, type) => traces.Add(message + (type == JVTraceEventType.Error ? " (error)" : "")));
            // Either GetTagDBFileItemsDict reports failure or the dictionary it gives is empty.
            Assert.False(file.GetTagDBFileItemsDict(out var items) && items.Count > 0);
            Assert.Contains(traces, t => t.StartsWith("Xml parser error in Tag DB file") && t.EndsWith("(error)"));

            // Counting before and after allows for entries left in the singleton by other tests;
            // the empty path must add exactly one entry.
            int before = TraceLoggerListener.Instance.TraceItems.Count;
            Assert.False(new TagDBFile(PlatformType.pfJVER_STX_PC).Load(""));
            Assert.Equal(before + 1, TraceLoggerListener.Instance.TraceItems.Count);
        }

        /// <summary>
        /// Minimal project stub: GetTagDBFiles returns the loaded file, and every other member
        /// returns null, Guid.Empty or a default.
        /// </summary>
        private class Project : IJVProjectItem
        {
            private readonly ITagDBFile _file;
            public Project(ITagDBFile file) { _file = file; }
            public List<ITagDBFile> GetTagDBFiles() => new List<ITagDBFile> { _file };
            public string ProjectPath => null;
            public string ItemPath => null;
            public bool IsModified { get; set; }
            public IObjectPool ObjectPoolInterface => null;
            public IJVResourceItem SystemResourceInterface => null;
            public IResourceManager ResourceManagerInterface => null;
            public Guid Guid { get; set; }
            public PlatformType Platform { get; set; }
            public string GetTagDbHardwareDisplayText(string jetSymNamespace) => null;
            public Guid GetTagDbHardwareGuid(string jetSymNamespace) => Guid.Empty;
            public void NotificationPolicy_ObjectPoolItemReferenceChanged(IObjectPoolItem itemAdded, IObjectPoolItem itemRemoved) { }
            public IJetLevel GetGuestIJetLevel() => null;
        }
    }
}
