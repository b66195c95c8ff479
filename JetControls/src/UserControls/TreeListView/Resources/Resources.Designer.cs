namespace Solnolia.Controls.UserControls.TreeListView.Resources
{
    /// <summary>
    /// The tree's pictures (Leaf, Folder, FolderClosed, bookmark), read from the embedded
    /// Solnolia.Controls.UserControls.TreeListView.Resources.Resources.resources. Each access
    /// returns a new Bitmap.
    /// </summary>
    [global::System.Runtime.InteropServices.ComVisible(false)]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources()
        {
        }

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    resourceMan = new global::System.Resources.ResourceManager("Solnolia.Controls.UserControls.TreeListView.Resources.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static global::System.Drawing.Bitmap bookmark
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("bookmark", resourceCulture); }
        }

        internal static global::System.Drawing.Bitmap Folder
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("Folder", resourceCulture); }
        }

        internal static global::System.Drawing.Bitmap FolderClosed
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("FolderClosed", resourceCulture); }
        }

        internal static global::System.Drawing.Bitmap Leaf
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("Leaf", resourceCulture); }
        }
    }
}
