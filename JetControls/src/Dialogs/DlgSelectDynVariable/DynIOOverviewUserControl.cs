using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace Solnolia.Controls.Dialogs.DlgSelectDynVariable
{
    /// <summary>
    /// Read-only list of the inputs and outputs a dynamic uses, taken from its InParam XML: one
    /// row per element that holds a value, named by its path below the root.
    /// </summary>
    public class DynIOOverviewUserControl : UserControl
    {
        private readonly ListView _listView = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, HeaderStyle = ColumnHeaderStyle.Nonclickable };

        public DynIOOverviewUserControl(string inParam)
        {
            _listView.Columns.Add("Name", 150);
            _listView.Columns.Add("Value", 200);
            Controls.Add(_listView);
            Size = new Size(360, 200);

            var doc = new XmlDocument();
            try
            {
                doc.LoadXml(inParam ?? string.Empty);
            }
            catch (XmlException)
            {
                return;
            }
            if (doc.DocumentElement != null)
            {
                AddRows(doc.DocumentElement, string.Empty);
            }
        }

        private void AddRows(XmlElement element, string path)
        {
            foreach (XmlAttribute attribute in element.Attributes)
            {
                _listView.Items.Add(new ListViewItem(new[] { path + "@" + attribute.Name, attribute.Value }));
            }
            bool hasChildElements = false;
            foreach (XmlNode child in element.ChildNodes)
            {
                if (child is XmlElement childElement)
                {
                    hasChildElements = true;
                    AddRows(childElement, path + childElement.Name + "/");
                }
            }
            if (!hasChildElements && path.Length > 0)
            {
                _listView.Items.Add(new ListViewItem(new[] { path.TrimEnd('/'), element.InnerText }));
            }
        }
    }
}
