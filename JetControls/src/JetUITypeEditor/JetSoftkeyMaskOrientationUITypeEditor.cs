/*
 * Paints the value of a soft-key orientation property as an image, using the value string itself
 * as the resource name. The image is stretched into the bounds the grid supplies, and no matching
 * resource leaves the cell blank.
 */
using System.Drawing;
using System.Drawing.Design;
using Solnolia.Controls.Properties;

namespace Solnolia.Controls.JetUITypeEditor
{
    public class JetSoftkeyMaskOrientationUITypeEditor : UITypeEditor
    {
        public override bool GetPaintValueSupported(System.ComponentModel.ITypeDescriptorContext context)
        {
            return true;
        }

        public override void PaintValue(PaintValueEventArgs e)
        {
            var iconName = e.Value as string;
            using (var resource = Resources.ResourceManager.GetObject(iconName) as Bitmap)
            {
                if (resource != null)
                    e.Graphics.DrawImage(resource, e.Bounds);
            }
        }
    }
}
