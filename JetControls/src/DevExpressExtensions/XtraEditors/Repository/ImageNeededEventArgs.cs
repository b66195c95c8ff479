/*
 * Carries any object to event handlers, which may set Image for it; Image starts as null.
 */
using System;
using System.Drawing;

namespace Solnolia.Controls.DevExpressExtensions.XtraEditors.Repository
{
    public class ImageNeededEventArgs : EventArgs
    {
        public Image Image { get; set; }
        public object Object { get; set;}

        public ImageNeededEventArgs(object o)
        {
            Object = o;
            Image = null;
        }
    }
}
