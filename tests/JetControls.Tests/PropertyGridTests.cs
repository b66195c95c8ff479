using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using Solnolia.Common.Contracts.Color;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.Workspace;
using Solnolia.Common.DataTypes.JetViewSystem;
using Solnolia.Common.DataTypes.Resources;
using Solnolia.Controls.UserControls.PropertyGrid;
using Solnolia.Controls.UserControls.TreeListView.Tree;
using Solnolia.JetComponentFactory.Managed;
using Solnolia.JetComponentFactory.Native;
using Solnolia.JVWorkspaceModel;
using Solnolia.JVWorkspaceModel.Workspace;
using Solnolia.JVWorkspaceView.WorkspaceView;
using Xunit;

namespace JetControls.Tests
{
    [Collection("host")]
    public class PropertyGridTests
    {
        private readonly Host _host;
        public PropertyGridTests(Host host) { _host = host; }

        private void SetValue(string caption, object value)
        {
            JVPropertyGridControl grid = _host.Window.PropertyGrid;
            var row = grid.PropGrid.VisibleRows.Single(r => r.Properties.Caption == caption);
            grid.PropGrid.FocusedRow = row;
            grid.PropGrid.SetCellValue(row, value);
        }

        private object Value(string caption)
        {
            return _host.Window.PropertyGrid.PropGrid.GetCellValue(_host.Window.PropertyGrid.PropGrid.VisibleRows.Single(r => r.Properties.Caption == caption), 0);
        }

        // The host shows the selected pool objects in its docked grid: a variable with its properties, a button row
        // by row from its native ones (the button of a mask selected in the workspace tree); a value changed in the grid
        // changes the pool object, and the saved pool holds a button's new name and colour (another object's name is
        // refused: the grid shows the name again).
        [Fact]
        public unsafe void PropertyGrid_ChangesTheSelectedPoolObjects()
        {
            _host.Window.Show();
            ObjectPool pool = Host.Pool(_host.Stx);
            var speed = (VariableItem)pool.CreateNewObject(NativeObjectType.NumberVariable, false);
            _host.Window.PropertyGridSink.ShowObjects(_host.Window.PropertyGrid, _host.Stx.Guid, new[] { speed.RawObjectPtr });
            SetValue("Group", "Drives");
            Assert.Equal("Drives", speed.Group);

            ObjectPoolItem button = pool.CreateNewObject(NativeObjectType.Button, false);
            ObjectPoolItem other = pool.CreateNewObject(NativeObjectType.Button, false);
            ((INativeBaseObject*)button.RawObjectPtr)->SetProperty("Button/BackColor", 0);
            JVFileItem mask = Model.Instance.AddNewMask(_host.Stx, _host.Stx.VisuFolderItem, Path.Combine(Path.GetDirectoryName(_host.Stx.ItemPath), "Panel" + ResFile.EXT_JVI),
                MaskType.DataMask, "Panel", 30001, JVDisplayType.DefaultDisplay);
            Model.Instance.InitAllProjectMasks(_host.Stx.Guid);
            ((INativeBaseObject*)mask.RawObjectPtr)->AddChild((INativeBaseObject*)button.RawObjectPtr);
            // the button's node, found as the host finds it in the tree it updates, is selected in the workspace tree
            _host.Window.Controller.UpdateViews(ViewUpdateHint.WorkspaceLoaded);
            _host.Window.Controller.SelectObjectContext(_host.Stx.Guid, new[] { (int)mask.RawObjectPtr, (int)button.RawObjectPtr });
            var tree = (TreeViewAdv)typeof(JVWorkspaceView).GetField("_treeView", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(_host.Window.WorkspaceView);
            var node = tree.SelectedNode;
            tree.SelectedNode = null;
            tree.SelectedNode = node;
            SetValue("Name", other.Name);
            Assert.NotEqual(other.Name, ((INativeBaseObject*)button.RawObjectPtr)->GetName());
            Assert.Equal(((INativeBaseObject*)button.RawObjectPtr)->GetName(), Value("Name"));
            SetValue("Name", "Start");
            SetValue("BackColor", new JetColor(Color.Lime));
            Assert.True(_host.Window.Model.SaveWorkspace(true, true));

            XmlDocument jop = new XmlDocument();
            jop.Load(Path.ChangeExtension(_host.Stx.ItemPath, "jop"));
            Assert.Equal("65280", jop.SelectSingleNode("//Object[@ObjectName='Start']/PropertySheet[@Name='Button']/Property[@Name='BackColor']/Value").InnerText);
        }
    }
}
