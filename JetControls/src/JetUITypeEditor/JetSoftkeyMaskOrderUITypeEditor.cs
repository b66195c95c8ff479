/*
 * Paints a soft-key order icon next to the property value. Painting is offered only when the
 * edited object is an IPropertyTable whose orientation property holds a string. The icon is the
 * resource named by the value plus "_Horiz" or "_Vert", chosen from that orientation text.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using Solnolia.Common.Contracts.PropertyGrid;
using Solnolia.Controls.Properties;

namespace Solnolia.Controls.JetUITypeEditor
{
    public class JetSoftkeyMaskOrderUITypeEditor : UITypeEditor
    {
        public override bool GetPaintValueSupported(ITypeDescriptorContext context)
        {
            var provider = context.Instance as IPropertyTable;
            if (provider == null)
                return false;

            // GetPaintValueSupported and PaintValue read the same property, so painting is
            // switched off in exactly the cases where PaintValue would have nothing to draw.
            var magicProperty = provider.GetProperty(MagicPropertyName) as string;
            if (magicProperty == null)
                return false;

            return true;
        }

        public override void PaintValue(PaintValueEventArgs e)
        {
            var provider = e.Context.Instance as IPropertyTable;
            if (provider == null)
                return;

            var magicProperty = provider.GetProperty(MagicPropertyName) as string;
            if (magicProperty == null)
                return;

            // Orientation text containing "Right" or "Left" selects the vertical icon; anything
            // else selects the horizontal one. For a value "A" with orientation "Left", the
            // resource looked up is "A_Vert".
            string iconName = !magicProperty.Contains("Right") && !magicProperty.Contains("Left")
                ? (e.Value as string) + "_Horiz"
                : (e.Value as string) + "_Vert";
            using (var resource = Resources.ResourceManager.GetObject(iconName) as Bitmap)
            {
                // If the resource is missing, nothing is drawn and the cell stays empty.
                if (resource != null)
                    e.Graphics.DrawImage(resource, e.Bounds);
            }
        }

        private static string MagicPropertyName = @"Display.Display_Soft Key Orientation";
    }
}
