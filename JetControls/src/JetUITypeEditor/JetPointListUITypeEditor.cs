/*
 * Edits a polygon point list stored as an XML string: an InParam root holding PolyPointObject, an
 * optional MinPointCount and Points/Point elements with x and y attributes. EditValue switches the
 * thread to the invariant culture and calls InternalEditValue. That method parses the XML into a
 * BindingList of PointD, lets the user edit the list in a dialog or drop-down, then rewrites the
 * Points element in the same document and returns the document's XML. The property's
 * JetPlatformAttribute decides whether coordinates keep their fractions or are rounded to whole
 * numbers.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Xml;
using Solnolia.Common.Components.ComponentModel;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.Xml;
using Solnolia.Common.DataTypes.JetViewSystem;
using Solnolia.Common.JetViewSystem.Platforms;
using Solnolia.Controls.Dialogs.DlgEditPoints;

namespace Solnolia.Controls.JetUITypeEditor
{
    public class JetPointListUITypeEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        public override bool GetPaintValueSupported(ITypeDescriptorContext context)
        {
            return false;
        }

        /// <summary>
        /// This only has an effect in the drop-down branch below.
        /// </summary>
        public override bool IsDropDownResizable => true;

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            //set language to englisch to ensure that all double values use the decimal point instead of depending on the os cultures (in GER the decimal point is a comma)
            CultureInfo curCulture = Thread.CurrentThread.CurrentCulture;
            // Inside this call, any parsing or formatting that follows the current culture uses
            // '.' as the decimal separator. The finally block restores the caller's culture even
            // if editing throws.
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            try
            {
                return InternalEditValue(context, provider, value);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = curCulture;
            }
        }

        //normal edit function (check for invariant culture French/German editor fails when parsing doubles)
        public object InternalEditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            BindingList<PointD> pointList = new BindingList<PointD>();
            // This default applies when there is no incoming value or the XML has no MinPointCount
            // element.
            int minPointCount = 3;
            XmlNode inParamNode = null;
            XmlDocument doc = new XmlDocument();

            PropertyDescriptor descriptor = context.PropertyDescriptor;
            JetPlatformAttribute vectorPlatformAttribute = descriptor?.Attributes[typeof(JetPlatformAttribute)] as JetPlatformAttribute;
            PlatformType platformType = 0;
            if (vectorPlatformAttribute != null)
                platformType = vectorPlatformAttribute.Platform;
            // Vector platforms keep fractional coordinates; on other platforms they are rounded
            // below.
            bool hasVectorDisplay = PlatformIdentification.IsJVERSTXVectorPlatform(platformType);

            if (value != null)
            {
                // A non-null value must be well-formed XML, because LoadXml throws on anything
                // else. That exception passes out through EditValue after the culture has been
                // restored.
                doc.LoadXml(value.ToString());

                inParamNode = doc.SelectSingleNode("InParam");
                // If the InParam root or its PolyPointObject child is missing, the editor returns
                // null as the new value instead of the original string.
                if (inParamNode == null) return null;

                XmlNode polyNode = inParamNode.SelectSingleNode("PolyPointObject");
                if (polyNode == null) return null;

                XmlNode minPointsNode = inParamNode.SelectSingleNode("MinPointCount");
                if (minPointsNode != null)
                    minPointCount = minPointsNode.InnerText.toInt(2);

                var pointNodeList = inParamNode.SelectNodes("Points/Point");
                if (pointNodeList != null)
                {
                    foreach (XmlNode pointNode in pointNodeList)
                    {
                        double x = pointNode.ReadAttributeAsDouble("x", 0f);
                        double y = pointNode.ReadAttributeAsDouble("y", 0f);
                        if (hasVectorDisplay)
                        {
                            pointList.Add(new PointD(x, y));
                        }
                        else
                        {
                            // Math.Round uses banker's rounding by default, so 2.5 becomes 2 and
                            // 3.5 becomes 4. The whole number is then stored back as a double.
                            pointList.Add(new PointD((int) Math.Round(x), (int) Math.Round(y)));
                        }
                    }
                }
            }

            var editorService = (IWindowsFormsEditorService) provider.GetService(typeof(IWindowsFormsEditorService));
            UITypeEditorEditStyle style;
            if (editorService != null)
            {
                // The parameterless GetEditStyle forwards to the override above with a null
                // context. That override returns Modal, so the modal branch runs unless a derived
                // class changes it.
                style = GetEditStyle();
            }
            else
            {
                //no editor service - default to modal
                style = UITypeEditorEditStyle.Modal;
            }

            switch (style)
            {
                case UITypeEditorEditStyle.DropDown:
                {
                    // The drop-down path has no cancel: whatever Points the control holds when it
                    // closes are kept.
                    using (EditPointListUserControl editor = new EditPointListUserControl())
                    {
                        editor.Points = pointList;
                        editor.MinPointCount = minPointCount;
                        editor.IsVectorPlatform = hasVectorDisplay;

                        //edit value
                        editorService?.DropDownControl(editor);

                        //save value in xml
                        pointList = editor.Points;
                    }

                    break;
                }
                case UITypeEditorEditStyle.Modal:
                {
                    using (DlgEditPoints editor = new DlgEditPoints(pointList, hasVectorDisplay))
                    {
                        DialogResult result;

                        //edit value
                        if (editorService != null)
                        {
                            // Showing the dialog through the editor service parents it to the
                            // property grid's window.
                            result = editorService.ShowDialog(editor);
                        }
                        else
                        {
                            //no editor service - default to modal
                            editor.StartPosition = FormStartPosition.CenterScreen;
                            result = editor.ShowDialog();
                        }

                        //save value in xml
                        if (result == DialogResult.OK)
                        {
                            pointList = editor.Points;
                        }
                        else
                        {
                            // Cancelling returns the original string and leaves the XML untouched.
                            return value;
                        }
                    }
                    break;
                }
            }

            // An existing document keeps its other elements, such as PolyPointObject and
            // MinPointCount, and only the contents of Points are replaced.
            if (inParamNode != null)
            {
                //clear old entries
                XmlNode pointsNode = inParamNode.SelectSingleNode("Points");
                // RemoveAll removes the Points element's attributes as well as its child Point
                // elements.
                pointsNode?.RemoveAll();
            }
            else
            {
                //create new entry
                inParamNode = doc.CreateElement("InParam");
                var pointsNode = doc.CreateElement("Points");

                doc.AppendChild(inParamNode);
                inParamNode.AppendChild(pointsNode);
            }

            foreach (PointD point in pointList)
            {
                XmlNode pointNode = doc.CreateElement("Point");

                pointNode.WriteAttribute("x", point.X.toString());
                pointNode.WriteAttribute("y", point.Y.toString());

                // Each point is appended under the first InParam/Points element found in the
                // document.
                doc.SelectSingleNode("InParam/Points")?.AppendChild(pointNode);
            }

            // InnerXml serialises the whole document, including the elements this editor never
            // touched.
            value = doc.InnerXml.ToString();
            return value;
        }
    }
}
