using System.Linq;
using System.Xml;
using Solnolia.Controls.UserControls.PropertyGrid.XYGraphPropertyGridHelper;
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
    }
}
