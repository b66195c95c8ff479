using System;
using System.Collections;
using System.Linq;
using System.Windows.Forms;
using Solnolia.Common.DataTypes.JetViewSystem;
using Solnolia.Controls.UserControls.PropertyGrid;
using Solnolia.JetComponentFactory.Managed;
using Xunit;

namespace JetControls.Tests
{
    [Collection("host")]
    public class PropertyGridTests : IPropertyGridSink
    {
        private readonly Host _host;
        public PropertyGridTests(Host host) { _host = host; }

        // L5: the host selects a variable of the project in the main frame's grid; its properties show,
        // and a value changed in the grid changes the pool object.
        [Fact]
        public void PropertyGrid_ChangesTheSelectedPoolObject()
        {
            var speed = (VariableItem)Host.Pool(_host.Stx).CreateNewObject(NativeObjectType.NumberVariable, false);
            using (var form = new Form())
            {
                var grid = new JVPropertyGridControl { Dock = DockStyle.Fill };
                form.Controls.Add(grid);
                form.Show();
                grid.SetSink(this);
                grid.SetNativeObjects(_host.Stx.Guid, new[] { (int)speed.RawObjectPtr }, true);

                var row = grid.PropGrid.VisibleRows.Single(r => r.Properties.Caption == "Group");
                grid.PropGrid.FocusedRow = row;
                grid.PropGrid.SetCellValue(row, "Drives");
            }
            Assert.Equal("Drives", speed.Group);
        }

        public void OnPropertyChange(int lCategory, string sCategory, IEnumerator enumObjectPtr, string sPropertyName, int dispid, object NewValue, object NewValue2, out int plResult) { plResult = 0; }
        public void OnBeforeObjectChange() { }
        public void OnEnablePropGrid(bool enable) { }
    }
}
