using System;
using System.Collections;
using System.Linq;
using System.Windows.Forms;
using Solnolia.Controls.UserControls.PropertyGrid;
using Solnolia.Controls.UserControls.PropertyGrid.DynamicProperties;
using Xunit;

namespace JetControls.Tests
{
    [Collection("host")]
    public class PropertyGridTests : IPropertyGridSink
    {
        private readonly Host _host;
        private string _change;
        public PropertyGridTests(Host host) { _host = host; }

        // L5: the host fills the grid with the selected object's properties row by row; a value the user
        // changes goes back to the host with the row's category, id and the object.
        [Fact]
        public void PropertyGrid_SendsAChangedValueToTheHost()
        {
            using (var form = new Form())
            {
                var grid = new JVPropertyGridControl { Dock = DockStyle.Fill };
                form.Controls.Add(grid);
                form.Show();
                grid.SetSink(this);
                int category = grid.AddBufferedGridCategory("Data");
                grid.AddBufferedGridItem(category, "Caption", PropertyType.TYPE_TEXT, "", "Start", 101, 0, "Caption", null);
                grid.InitFromBuffer(_host.Stx.Guid, (IntPtr)0x1234);
                grid.ShowPropertyTables();

                var row = grid.PropGrid.VisibleRows.Single(r => r.Properties.Caption == "Caption");
                Assert.Equal("Start", grid.PropGrid.GetCellValue(row, 0));
                grid.PropGrid.FocusedRow = row;
                grid.PropGrid.SetCellValue(row, "Stop");
            }
            Assert.Equal("1 Data Caption 101 4660 Stop", _change);
        }

        public void OnPropertyChange(int lCategory, string sCategory, IEnumerator enumObjectPtr, string sPropertyName, int dispid, object NewValue, object NewValue2, out int plResult)
        {
            enumObjectPtr.MoveNext();
            _change = string.Join(" ", lCategory, sCategory, sPropertyName, dispid, enumObjectPtr.Current, NewValue);
            plResult = 0;
        }

        public void OnBeforeObjectChange() { }
        public void OnEnablePropGrid(bool enable) { }
    }
}
