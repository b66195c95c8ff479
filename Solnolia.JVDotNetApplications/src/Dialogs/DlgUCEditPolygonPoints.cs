/*
 * Edits polygon points as an XML round trip through the callback sink. OnLoad parses the sink's
 * parameter into _doc, reads MinPointCount and the Points/Point entries, and hands them to the
 * editor as a BindingList. On OK, BtnOKClick clears the Points element of that same document and
 * fills it again from the editor. It then writes the whole document back, so any other children of
 * InParam survive unchanged. Cancel writes nothing.
 */
namespace Solnolia.JVDotNetApplications.Dialogs
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;
    using System.Xml;
    using Solnolia.Common.Contracts.Conversion;
    using Solnolia.Common.Contracts.Xml;
    using Solnolia.Common.DataTypes.JetViewSystem;
    using Solnolia.Controls.Dialogs.DlgEditPoints;
    using Solnolia.JVDotNetApplications.Dialogs.Base;

    /// <summary>
    /// Edits the points of a polygon. The dialog parameter is the InParam XML of the polygon
    /// (Points/Point with x and y, optional MinPointCount); OK hands it back with the Points
    /// element rewritten.
    /// </summary>
    [ComVisible(false)]
    public class DlgUCEditPolygonPoints : DlgUserControlBase
    {
        private EditPointListUserControl _editor;
        private Button btnOK;
        private Button btnCancel;
        /// <summary>
        /// Created in OnLoad and reused on OK. The points are rewritten into the original document,
        /// so elements other than Points are kept.
        /// </summary>
        private XmlDocument _doc;

        public DlgUCEditPolygonPoints()
        {
            _editor = new EditPointListUserControl
            {
                Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right,
                Location = new Point(3, 3),
                Size = new Size(294, 262)
            };
            btnOK = new Button
            {
                Anchor = AnchorStyles.Bottom | AnchorStyles.Right,
                DialogResult = DialogResult.OK,
                Location = new Point(141, 271),
                Size = new Size(75, 23),
                Text = "OK"
            };
            btnOK.Click += BtnOKClick;
            btnCancel = new Button
            {
                Anchor = AnchorStyles.Bottom | AnchorStyles.Right,
                DialogResult = DialogResult.Cancel,
                Location = new Point(222, 271),
                Size = new Size(75, 23),
                Text = "Cancel"
            };
            Controls.AddRange(new Control[] { _editor, btnOK, btnCancel });
            MinimumSize = new Size(300, 200);
            Size = new Size(300, 297);
        }

        public override IButtonControl OKButton
        {
            get { return btnOK; }
        }

        public override IButtonControl CancelButton
        {
            get { return btnCancel; }
        }

        public override string Text
        {
            get { return "Edit polygon points"; }
        }

        protected override void OnLoad(EventArgs e)
        {
            if (m_CallbackSink == null)
            {
                throw new ApplicationException("DlgUCEditPolygonPoints: Cannot open dialog with no Sink");
            }

            _doc = new XmlDocument();
            string param = m_CallbackSink.GetDlgParam();
            // With no parameter, the default document has an empty Points element. The editor then
            // starts with zero points and a MinPointCount of 3.
            _doc.LoadXml(string.IsNullOrEmpty(param) ? "<InParam><Points/></InParam>" : param);

            var points = new BindingList<PointD>();
            // If the root element is not InParam, nothing is read: the editor gets an empty list
            // and its MinPointCount is left as it was.
            XmlNode inParamNode = _doc.SelectSingleNode("InParam");
            if (inParamNode != null)
            {
                XmlNode minPointsNode = inParamNode.SelectSingleNode("MinPointCount");
                // With no MinPointCount element the editor requires 3 points. Otherwise the
                // element's text goes through toInt with 2 as its argument. For example,
                // <MinPointCount>4</MinPointCount> gives 4.
                _editor.MinPointCount = minPointsNode != null ? minPointsNode.InnerText.toInt(2) : 3;

                // Only Point elements directly under InParam/Points are read, in document order,
                // and that order becomes the polygon order.
                foreach (XmlNode pointNode in inParamNode.SelectNodes("Points/Point"))
                {
                    // 0f is passed as the value for a missing x or y attribute.
                    points.Add(new PointD(pointNode.ReadAttributeAsDouble("x", 0f), pointNode.ReadAttributeAsDouble("y", 0f)));
                }
            }
            // Assigned once the list is complete, so the editor receives all points together.
            _editor.Points = points;

            base.OnLoad(e);
        }

        private void BtnOKClick(object sender, EventArgs e)
        {
            // With no InParam root, OK writes nothing back and the sink keeps its old parameter.
            XmlNode inParamNode = _doc.SelectSingleNode("InParam");
            if (inParamNode == null)
            {
                return;
            }

            XmlNode pointsNode = inParamNode.SelectSingleNode("Points");
            if (pointsNode == null)
            {
                // A missing Points element is created as the last child of InParam.
                pointsNode = inParamNode.AppendChild(_doc.CreateElement("Points"));
            }
            // XmlNode.RemoveAll drops the old Point children and also any attributes on Points
            // itself.
            pointsNode.RemoveAll();

            foreach (PointD point in _editor.Points)
            {
                XmlNode pointNode = pointsNode.AppendChild(_doc.CreateElement("Point"));
                pointNode.WriteAttribute("x", point.X.toString());
                pointNode.WriteAttribute("y", point.Y.toString());
            }

            // The whole document goes back to the sink. Two edited points therefore become
            // InParam/Points holding two Point elements, each with x and y, next to any untouched
            // siblings such as MinPointCount.
            m_CallbackSink.SetDlgParam(_doc.OuterXml);
        }
    }
}
