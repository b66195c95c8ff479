/*
 * Wraps a JVDisplayTemplate as a WinForms list-view item whose large icon lives in one ImageList
 * shared by the whole class. The static constructor seeds that list with a 64-pixel placeholder at
 * the NoImage slot. CreateJVListViewItem loads the template's icon file from beside the template
 * file, scales it, appends it to the shared list and hands the resulting index to the private
 * constructor. When the icon file is absent it falls back to the placeholder. Dispose only records
 * a flag.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using Solnolia.Common.Components.Generics;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.JetViewSystem.Display;
using Solnolia.Common.JetViewSystem.Platforms;
using Solnolia.JVWorkspaceView.Properties;

namespace Solnolia.JVWorkspaceView.Common
{
	[ComVisible(false)]
	public class JVListViewItem : ListViewItem, IDisposable
	{
		/// <summary>
		/// Edge length in pixels of every ImageList entry; loaded icons and the placeholder are
		/// scaled to this square size.
		/// </summary>
		public static readonly int m_MaxImageSize = 64;
		public static readonly Bitmap[] m_StaticListViewImages = null;
		public static readonly StringBuilder m_ToolTipStringBuilder = null;
		/// <summary>
		/// Item image indices point into this shared list: the placeholder sits at index 0 and
		/// loaded icons are appended after it.
		/// </summary>
		public static readonly ImageList m_ImageList = null;
		public static readonly Color m_ControlBackgroundColor = Color.White;

        #region constructor & init
        private Image m_Image = null;
        private bool m_Disposed = false;
        private JVDisplayTemplate m_DisplayTemplate;

        //Erzeugen der ListViewItem aus dem JVDisplayTemplate.
        public static JVListViewItem CreateJVListViewItem(JVDisplayTemplate display)
        {
            // A null template yields no item instead of an exception.
            if (display == null)
                return null;
           
            try
            {
                lock (display)
                {
                    int imageIndex = -1;
                    Bitmap displayLargeIcon = null;
                    // The icon is looked up in the template file's own folder, e.g. folder "dir"
                    // and icon name "a.png" give "dir\a.png".
                    string largeIconFileName = Path.GetDirectoryName(display.FullFileName) + "\\" + display.LargeIconName;

                    //Display.LargeIconName muss lesbar sein.
                    if (File.Exists(largeIconFileName))
                    {
                        displayLargeIcon = (Bitmap)Image.FromFile(largeIconFileName);
                        displayLargeIcon = StaticFunctions.ScaleToFixedSize(displayLargeIcon, m_MaxImageSize, m_ControlBackgroundColor);
                        // Add returns the new image's position, so each created item with an icon
                        // appends its own entry; the first such item gets index 1.
                        imageIndex = m_ImageList.Images.Add(displayLargeIcon, Color.Empty);
                    }

                    //Wählen Sie Standard.
                    if (imageIndex < 0)
                        imageIndex = (int)StaticListViewImages.NoImage;

                    return new JVListViewItem(display, imageIndex, displayLargeIcon);
                }
            }
            catch (Exception ex)
            {
                // Every failure, including an unreadable image file, surfaces as
                // ApplicationException with the original exception text appended to its message.
                throw new ApplicationException("Unknown Error while creating of an JVListViewItem!" + Environment.NewLine
                + "See inner Exception for Details" + Environment.NewLine + ex.ToString());
            }
        }

        //Statischer Konstruktor.
        static JVListViewItem()
        {
            //Verwenden List Symbole als StaticListViewImages.
            m_StaticListViewImages = new Bitmap[1];
            // Slots follow the StaticListViewImages values, so those enum values double as
            // ImageList indices.
            m_StaticListViewImages[(int)StaticListViewImages.NoImage] = StaticFunctions.ScaleToFixedSize(Resources.NoDisplayImage, m_MaxImageSize, Color.White);
            m_ImageList = new ImageList();
            m_ImageList.ImageSize = new Size(m_MaxImageSize, m_MaxImageSize);
            m_ImageList.ColorDepth = ColorDepth.Depth16Bit;
            m_ImageList.Images.AddRange(m_StaticListViewImages);
            m_ToolTipStringBuilder = new StringBuilder(50);
        }

        private JVListViewItem()
        {
        }
        
        private JVListViewItem(JVDisplayTemplate display, int imageIndex, Bitmap image)
            : base(display.DisplayName, imageIndex)
        {
            m_DisplayTemplate = display;
            // Without a loaded icon the item keeps the shared placeholder bitmap.
            m_Image = image ?? m_StaticListViewImages[(int)StaticListViewImages.NoImage];
            // Name serves as the ListView item key and comes from the template's Name, while the
            // visible text is its DisplayName.
            Name = display.Name;
        }
        #endregion

        #region Properties
        public JVDisplayTemplate DisplayTemplate
		{
			get {return m_DisplayTemplate;}
		}
		#endregion
		#region Public Methods
		public void Dispose()
		{
			if (!m_Disposed)
			{
				m_Disposed = true;
			}
		}

		public bool IsDisposed
		{
			get {return m_Disposed;}
		}
        #endregion
    }
}
