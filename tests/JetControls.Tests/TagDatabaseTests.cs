using System.IO;
using System.Linq;
using System.Threading;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.DataTypes.JetViewSystem;
using Solnolia.Controls.Dialogs.DlgSelectDynVariable.SelectSTXVariable;
using Solnolia.Controls.ViewClasses.ExternalDataReferences.ItemView.DataModels;
using Solnolia.Controls.ViewClasses.ExternalDataReferences.ItemView.ViewModels;
using Solnolia.JetComponentFactory.Managed;
using Solnolia.JVWorkspaceModel.Workspace;
using Xunit;

namespace JetControls.Tests
{
    [Collection("host")]
    public class TagDatabaseTests
    {
        private readonly Host _host;
        public TagDatabaseTests(Host host) { _host = host; }

        // Open on a tag database in the tree reaches UCExternalDataReferences.OpenTagDbFile (its WPF view does not load
        // under Mono), which finds the item and hands it to the view model: that makes its project the current one, also
        // when it is the active project and a project added after it is the current one. (A tag database with variables gets
        // a tab, whose item needs PresentationCore, which Mono lacks.)
        [Fact]
        public void OpenedTagDatabaseMakesItsProjectCurrent()
        {
            string jde = Path.Combine(_host.Folder, "Plant.jde");
            File.WriteAllText(jde, "<JetSym-DeclarationExport FileVersion='3.3' Language='STX'><Project Name='Plant' Namespace='Plant'><STXItems Type='Scope' Name='Plant'/></Project></JetSym-DeclarationExport>");
            var added = _host.Window.Model.AddTagDBFile(_host.Stx.VisuFolderItem, jde, true);
            _host.Window.Model.WorkspaceItem.ActiveProject = _host.Stx;
            try
            {
                // the view after the workspace loaded: its projects, the last one current
                var view = new MainViewModel();
                foreach (var project in _host.Window.Model.WorkspaceItem.Projects)
                    DataRepository.Instance.AddProject(project);
                Assert.Same(_host.Iso, view.CurrentProject.JVProjectItem);

                var item = (JVTagDbFileItem)_host.Window.Model.GetFileItemsByType(_host.Stx, WorkspaceItemType.JetFileTAE, true).Single(i => i.Guid == added.Guid);
                view.SelectedProjectOrJdeFile(_host.Stx, item.TagDBFile);
                Assert.Same(_host.Stx, view.CurrentProject.JVProjectItem);
            }
            finally
            {
                _host.Window.Model.WorkspaceItem.ActiveProject = _host.Iso;
                // The tag database is watched every second until its file is gone: it goes here, while the views are there
                // to hear of it, not with the host's folder after the window is closed (the deleted event then reached the
                // disposed workspace view on a pool thread and ended the test run while later test classes still ran).
                var watched = ((JVTagDbFileItem)_host.Window.Model.GetFileItemsByType(_host.Stx, WorkspaceItemType.JetFileTAE, true).Single(i => i.Guid == added.Guid)).TagDBFile;
                File.Delete(watched.FullFilePath);
                for (int i = 0; i < 50 && watched.FileExists; i++)
                    Thread.Sleep(100);
            }
        }

        // A member below a variable in the variable selection tree (an element of a controller array) is found
        // again from its saved path, ResultValue "@id - name->member" (the id kept its '@' and matched no variable).
        [Fact]
        public void SelectedMemberOfAVariableIsFoundFromItsPath()
        {
            var array = (ArrayVariableItem)Host.Pool(_host.Stx).CreateNewObject(NativeObjectType.ArrayVariable, false);
            array.SourceLocation = DataSourceLocation.Source;
            array.SourceVarType = Jet32DataTypes.Integer;
            array.SourceSize = 3;
            var root = new JVVarTreeNode(_host.Stx);
            JVVarTreeNode element = root.AddChild(array).Childs[1];
            Assert.StartsWith("@" + array.ObjectId + " - ", element.ResultValue);
            Assert.Same(element, root.FindSelection(element.ResultValue));
        }
    }
}
