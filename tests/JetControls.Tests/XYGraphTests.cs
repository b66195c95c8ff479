using System.Linq;
using System.Windows.Forms;
using System.Xml;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using Solnolia.Controls.UserControls.PropertyGrid.XYGraphPropertyGridHelper;
using Solnolia.Controls.UserControls.XYGraph;
using Solnolia.Common.DataTypes.JetViewSystem;
using Xunit;

namespace JetControls.Tests
{
    [Collection("host")]
    public class XYGraphTests
    {
        private readonly Host _host;
        public XYGraphTests(Host host) { _host = host; }

        private XYGraphPropertyHelper NewGraph()
        {
            var pool = Host.Pool(_host.Stx);
            return new XYGraphPropertyHelper(pool.CreateNewObject(NativeObjectType.XYGraph, false).RawObjectPtr, pool, "");
        }

        // A new graph (no XML yet) has one item; Add item in the grid adds a second one and reports the item list to
        // the grid, which writes it to the graph.
        [Fact]
        public void XYGraphItems_AddToNewGraphIsReported()
        {
            var helper = NewGraph();
            string reported = null;
            helper.ItemListChanged += (sender, xml) => reported = xml;
            helper.AddNewItemToList();
            Assert.NotNull(reported);
            var doc = new XmlDocument();
            doc.LoadXml(reported);
            Assert.Equal(helper.ItemArray.Select(i => i.Name), doc.SelectNodes("//Items/Item").Cast<XmlElement>().Select(e => e.GetAttribute("Name")));
            Assert.Equal(2, helper.Count);
        }

        // The item list editor takes an item's own name back unchanged, or with another case, and gives it as the result.
        [Fact]
        public void XYGraphItemsEditor_KeepsOrRecasesAnItemsOwnName()
        {
            var helper = NewGraph();
            using (var form = new Form())
            {
                var editor = new UCXYGraphItemsEditor(helper);
                form.Controls.Add(editor);
                form.Show();
                var view = (GridView)Host.Find<GridControl>(editor).MainView;
                string name = helper[0].Name;
                foreach (string edited in new[] { name, name.ToUpperInvariant() })
                {
                    view.FocusedRowHandle = 0;
                    view.ShowEditor();
                    view.EditingValue = edited;
                    Assert.True(view.PostEditor());
                    view.CloseEditor();
                    Assert.Equal(edited, editor.Result[helper[0].UniqeId]);
                }
            }
        }
    }
}
