using System;
using System.Collections.Generic;
using System.Xml;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.DataTypes.JetViewSystem.ExtendedInputAttribute;
using Solnolia.Controls.UserControls.CodePlaneOfCharacterRanges;
using Solnolia.Controls.UserControls.PropertyGrid.DynamicProperties.PropertyBag;

namespace Solnolia.Controls.JetUITypeEditor
{
    /// <summary>
    /// Drop-down editor of the allowed character ranges per code plane. The grid shows a static
    /// text, so the ranges are read from the row's current value (XML) and the edited list is
    /// returned and kept there as XML.
    /// </summary>
    public class JetCodePlaneOfCharacterRangeUITypeEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }

        public override bool IsDropDownResizable => true;

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            var descriptor = context == null ? null : context.PropertyDescriptor as PropertySpecDescriptor;
            if (descriptor == null || descriptor.PropertySpec.Row == null || !(provider.GetService(typeof(IWindowsFormsEditorService)) is IWindowsFormsEditorService service))
            {
                return value;
            }

            var row = descriptor.PropertySpec.Row;
            using (var editor = new UCCodePlaneOfCharacterRange())
            {
                editor.Init(ReadRanges(JVConvert.toString(row.ObjCurrentValue)));
                service.DropDownControl(editor);
                row.ObjCurrentValue = CodePlaneOfCharacterRange.ToXmlString(editor.GetCodePlaneOfCharRanges());
                return row.ObjCurrentValue;
            }
        }

        /// <summary>
        /// No or unreadable XML gives no ranges.
        /// </summary>
        private static List<CodePlaneOfCharacterRange> ReadRanges(string xml)
        {
            try
            {
                return string.IsNullOrWhiteSpace(xml) ? new List<CodePlaneOfCharacterRange>() : CodePlaneOfCharacterRange.ParseXml(xml) ?? new List<CodePlaneOfCharacterRange>();
            }
            catch (XmlException)
            {
                return new List<CodePlaneOfCharacterRange>();
            }
        }
    }
}
